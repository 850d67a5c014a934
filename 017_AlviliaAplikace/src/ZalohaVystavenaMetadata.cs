/*
 * Provides naming metadata for ZalohaVystavena: the PravniSubjektJmeno member gets the caption
 * "Název odběratele", and every other member is delegated to DokladMetadataBase.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(ZalohaVystavena))]
    public class ZalohaVystavenaMetadata : DokladMetadataBase<ZalohaVystavena>
    {
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            if(propertyName == _PopisaneProperties.PravniSubjektJmeno) {
                return new PopisNazvu("Název odběratele");
            }
            return base.DejNazvyClenuDat(propertyName);
        }
    }
}
