/*
 * Reacts to changes on UcetniVykaz objects. Every change forces the object to validate again. When
 * a change to Definice completes, it copies Vykaz from the definition, picks a default UcetniRok
 * if none is set, and resets the month range. Errors from unhandled exceptions that are not tied
 * to a property are cleared while the object is not deleted. PropertiesToValidate names the five
 * properties covered by validation.
 */
using System;
using Torravio.Framework;
using System.Collections.ObjectModel;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(UcetniVykaz))]
    public class UcetniVykazValidace : AXDataRule<UcetniVykaz>
    {
        public UcetniVykazValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(UcetniVykaz data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            data.ForceObjectValidation();

            // The defaults below are filled only on the ChangeCompleted reason, so intermediate
            // change notifications do not trigger them.
            if (e.Reason == IAXObjectChangedReasonEnum.ChangeCompleted && e.PropertyName == nameof(data.Definice))
            {
                if (data.Definice!=null)
                {
                    data.Vykaz = data.Definice.Vykaz;
                    if (data.UcetniRok == null)
                    {
                        DateTime dnes = DateTime.Today;
                        // Months 1–6 pick the previous year and months 7–12 pick the current year.
                        // For example, month 6 of year Y gives Y-1, and month 7 gives Y.
                        int vychoziRok = (dnes.Month <= 6) ? (dnes.Year - 1) : dnes.Year;
                        // Takes the first UcetniRok whose DatumOd falls in that year, or null if
                        // none exists. It runs only when UcetniRok is empty, so a year the user
                        // already chose is kept.
                        data.UcetniRok = 
                            data.Session.Query<UcetniRok>()
                            .Where(x=> x.DatumOd.Year == vychoziRok)
                            .FirstOrDefault();
                    }
                        
                    // This overwrites any months the user entered on every Definice change.
                    // Rozvaha gets MesicOd 0 and every other kind gets 1.
                    data.MesicDo = 12;
                    if (data.Definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
                        data.MesicOd = 0;
                    else
                        data.MesicOd = 1;
                }
            }
            // The error is dropped only for a live object and an exception not bound to a
            // property. Property-level errors and errors on deleted objects are left in place.
            if (e.Reason == IAXObjectChangedReasonEnum.UnhandledException && e.PropertyName == null && !data.IsDeleted)
            {
                e.Error = null;
            }
        }

        public override Collection<string> PropertiesToValidate => new Collection<string>()
        {
            nameof(UcetniVykaz.Definice),
            nameof(UcetniVykaz.UcetniRok),
            nameof(UcetniVykaz.MesicOd),
            nameof(UcetniVykaz.MesicDo),
            nameof(UcetniVykaz.Zaokrouhleni),
        };
    }
}
