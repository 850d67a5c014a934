/*
 * Supplies display metadata for Firma objects. The image name comes unchanged from the base class.
 * The caption of the sales-preview member is built from the configured month count, and every
 * other member keeps its base caption.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Metadatad pro <see cref="Firma"/>
    /// </summary>
    [AXProxy(typeof(Firma))]
    public class FirmaMetadata : SubjektMetaDataBase<Firma>
    {
        /// <inheritdoc cref="IAXMetadata.GetImageName"/>
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            return base.GetImageName(propertyName, data);
        }


        /// <inheritdoc cref="Metadata.DejNazvyClenuDat"/>
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Firma.ProdejeNahled):
                    // The caption follows the current month count. For example, a count of 6 gives
                    // "Prodeje za 6 měsíců".
                    return $"Prodeje za {Firma.PocetMesicuNahledProdeju} měsíců";
                default:
                    return base.DejNazvyClenuDat(propertyName);
            }
        }
    }
}
