/*
 * Supplies display captions for Vydejka: Datum, DatumPorizeni, JeZuctovan, PravniSubjekt and
 * PravniSubjektJmeno get their own captions, matched by exact property name. Every other property
 * falls back to the DokladMetadataBase captions.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Vydejka))]
    public class VydejkaMetadata : DokladMetadataBase<Vydejka>
    {
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            if (propertyName == "Datum")
            {
                return "Datum výdeje";
            }
            if (propertyName == "DatumPorizeni")
            {
                return "Pořízena";
            }
            if (propertyName == "JeZuctovan")
            {
                return "Zaúčtována?";
            }
            if (propertyName == "PravniSubjekt")
            {
                return "Odběratel";
            }
            if (propertyName == "PravniSubjektJmeno")
            {
                return "Název odběratele";
            }

            return base.DejNazvyClenuDat(propertyName);
        }
    }
}
