/*
 * Gives FakturaDosla members their display names, with a fixed label for PravniSubjektJmeno and
 * every other property falling back to the base metadata.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(FakturaDosla))]
    public class FakturaDoslaMetadata : DokladMetadataBase<FakturaDosla>
    {


        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            if (propertyName == "PravniSubjektJmeno")
            {
                return "Název dodavatele";
            }

            return base.DejNazvyClenuDat(propertyName);
        }
    }
}
