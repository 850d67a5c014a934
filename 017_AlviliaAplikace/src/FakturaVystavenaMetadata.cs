/*
 * Supplies display captions for issued-invoice properties: four properties get fixed Czech labels,
 * and any other property name falls back to the base document metadata.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(FakturaVystavena))]
    public class FakturaVystavenaMetadata : DokladMetadataBase<FakturaVystavena>
    {
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            // Names are matched exactly through nameof, so renaming a property keeps its caption
            // attached.
            return propertyName switch
            {
                nameof(FakturaVystavena.DatumPorizeni) => "Vystavena",
                nameof(FakturaVystavena.JeZuctovan) => "Zaúčtována?",
                nameof(FakturaVystavena.PravniSubjekt) => "Odběratel",
                nameof(FakturaVystavena.PravniSubjektJmeno) => "Název odběratele",
                _ => base.DejNazvyClenuDat(propertyName),
            };
        }
    }
}
