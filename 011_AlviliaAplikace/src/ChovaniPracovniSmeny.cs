/*
 * Sets how the Zbyva field of a PracovniSmena is displayed. Any nonzero remaining time shows as
 * Critical and exactly zero as Warning. Other fields and data go to the base.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PracovniSmena))]
    public class ChovaniPracovniSmeny : ChovaniDatVAplikaci
    {
        public override AXForm.AXInfoEnumType DejVzhledPrvku(DatovyObjekt data, string fieldName, AXDataComponent forControl)
        {
            if (data is PracovniSmena smn)
            {
                if (fieldName == "Zbyva")
                {
                    // TotalMinutes is fractional, so 0.5 and -15 both give Critical and only
                    // exactly 0 gives Warning.
                    if (smn.Zbyva.TotalMinutes > 0)
                    {
                        return AXForm.AXInfoEnumType.Critical;
                    }
                    else if (smn.Zbyva.TotalMinutes < 0)
                    {
                        return AXForm.AXInfoEnumType.Critical;
                    }
                    else
                    {
                        return AXForm.AXInfoEnumType.Warning;
                    }
                }
            }


            return base.DejVzhledPrvku(data, fieldName, forControl);
        }
    }
}
