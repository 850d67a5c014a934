/*
 * Supplies Czech display names for five receipt properties (date of receipt, creation time, posted
 * flag, supplier and supplier name), attached to Prijemka through the AXProxy attribute.
 */
using System.Xml.Serialization;

using Torravio.Framework;


using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Prijemka))]
    public class PrijemkaMetadata : DokladMetadataBase<Prijemka>
    {
        #region Utility methods
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            if (propertyName == "Datum")
                return "Datum příjmu";
            if (propertyName == "DatumPorizeni")
                return "Pořízena";
            if (propertyName == "JeZuctovan")
                return "Zaúčtována?";
            if (propertyName == "PravniSubjekt")
                return "Dodavatel";
            if (propertyName == "PravniSubjektJmeno")
                return "Název dodavatele";
            // Any other property name falls back to the labels of the base document metadata.
            return base.DejNazvyClenuDat(propertyName);
        }
        #endregion
    }
}
