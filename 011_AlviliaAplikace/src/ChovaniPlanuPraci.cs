/*
 * Adjusts key lookup and loading for PlanPrace. A PozadavekNaPraci whose Doklad is a PlanPrace
 * resolves to that plan's Oid. A new plan takes its Zakazka from the object focused in the calling
 * form.
 */
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;

using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PlanPrace))]
    public class ChovaniPlanuPraci : ChovaniDatVAplikaci
    {
        public override object DejKlicObjektu(IAXDataDescription data)
        {
            if (data is PozadavekNaPraci ppr)
            {
                if (ppr.Doklad is PlanPrace pp)
                {
                    return pp.Oid;
                }
            }
            // Other data, and requests without a PlanPrace, use the base key.
            return base.DejKlicObjektu(data);
        }

        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            if (data is PlanPrace pp && pp.IsNew)
            {
                // před načtením nového plánu práce, kde nebylo definováno číslo zakázky, je potřeba nastavit zakázku z formuláře, ze kterého se plán spouští
                if (veFormu as FormData is FormData fd && fd.FocusedDataObject is Zakazka zak)
                {
                    // Only a saved Zakazka is used, because an unsaved one cannot be found by key.
                    if (!zak.IsNew)
                    {
                        // The order is fetched again into the plan's own Session, because XPO
                        // rejects references between objects of different sessions.
                        pp.Zakazka = pp.Session.GetObjectByKey<Zakazka>(zak.Oid);
                    }
                }
            }

            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
        }

    }
}
