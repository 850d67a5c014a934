/*
 * Gives delivery notes Czech display labels and narrows their edit rights. DodaciListMetadata
 * renames four properties and passes every other name to the base. DodaciListRights makes the type
 * read-only once an invoice is linked, and the package list read-only once any package has a
 * positive PackageID and a label URL.
 */
using Torravio.Framework;
using DevExpress.Data;
using DevExpress.XtraPrinting.Native;
using System.Security.Cryptography;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(DodaciList))]
    public class DodaciListMetadata : DokladMetadataBase<DodaciList>
    {
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(DodaciList.DatumPorizeni): return "Vystaven";
                case nameof(DodaciList.JeZuctovan): return "Zaúčtován?";
                case nameof(DodaciList.PravniSubjekt): return "Odběratel";
                case nameof(DodaciList.PravniSubjektJmeno): return "Název odběratele";
                default: return base.DejNazvyClenuDat(propertyName);
            }
        }
    }

    [AXProxy(typeof(DodaciList))]
    class DodaciListRights : PravaKDokladu
    {
        public DodaciListRights(AXSpace dataSpace) : base(dataSpace)
        { }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is DodaciList dl)
            {
                // Once Faktura is set, Typ can only be read.
                if (propertyName == nameof(DodaciList.Typ)
                    && dl.Faktura is not null) return RightEnum.READ;

                // One qualifying package locks the whole collection, and here an empty but
                // non-null LabelURL still counts.
                if (propertyName == nameof(DodaciList.Balikobot) 
                    && dl.Balikobot.Any(x => x.PackageID > 0 && x.LabelURL is not null)) return RightEnum.READ;
            }
            return base.GetDataRightEnum(propertyName, data);
        }

        protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
        {
            // Adds no rule of its own, so every decision goes to the base.
            return base.HasCustomDataRight(rightType, data);
        }

    }
}
