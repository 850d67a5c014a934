/*
 * Grants per-property rights for VyuctovaniDVS, and any other data falls through to the base
 * rules. Once a settlement has rows, its year and period become read-only.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

[AXProxy(typeof(VyuctovaniDVS))]
internal class VyuctovaniDVSRights(AXSpace dataSpace) : PravaKDatum(dataSpace)
{
    protected override RightEnum GetDataRightEnum(string
        propertyName = null, object data = null)
    {
        if (data is VyuctovaniDVS v)
        {
            RightEnum r;

            // Without rows the object is view-only except for Rok, DatumOd and DatumDo. With rows
            // the result flips, and everything but those three allows Change and Delete.
            if (v.Radky.Count == 0)
            {
                r = RightEnum.View;
                if (propertyName == nameof(VyuctovaniDVS.Rok) ||
                    propertyName == nameof(VyuctovaniDVS.DatumOd) ||
                    propertyName == nameof(VyuctovaniDVS.DatumDo))
                    r = RightEnum.Change | RightEnum.Delete;
            }
            else
            {
                r = RightEnum.Change | RightEnum.Delete;
                if (propertyName == nameof(VyuctovaniDVS.Rok) ||
                    propertyName == nameof(VyuctovaniDVS.DatumOd) ||
                    propertyName == nameof(VyuctovaniDVS.DatumDo))
                    r = RightEnum.View;
            }

            return r;
        }

        return base.GetDataRightEnum(propertyName, data);
    }
}
