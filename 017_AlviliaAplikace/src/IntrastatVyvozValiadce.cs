/*
 * Does for export Intrastat reports (IntrastatVyvoz) what the import rule does for imports, during
 * validation. A new report with no period defaults to the previous calendar month. It is numbered
 * one above the highest stored version for that same year and month, or 1 if there is none. A
 * report that still lacks a year or month gets an error message.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(IntrastatVyvoz))]
    public class IntrastatVyvozValiadce : AXDataRule<IntrastatVyvoz>
    {
        public IntrastatVyvozValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public override void OnChanged(IntrastatVyvoz data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.DocumentValidating)
            {
                if (data.IsNew)
                {
                    // aktualni mesic je defaultni kalendarni mesic pro hlaseni, protoze se podava za minuly mesic atd.
                    // pokud je napr. unor (2021 02 14) podava se leden (2021 01)
                    if (data.KalendarniRok == 0 && data.KalendarniMesic == 0)
                    {
                        // Year and month come from the same shift. In February 2021 this gives
                        // 2021 and 1, in January 2021 it gives 2020 and 12.
                        data.KalendarniRok = DateTime.Today.AddMonths(-1).Year;
                        data.KalendarniMesic = DateTime.Today.AddMonths(-1).Month;
                    }

                    // najit verzi, pokud existuje

                    var existujiciVerze = data.Session.Query<IntrastatVyvoz>().
                        Where(x => x.KalendarniRok == data.KalendarniRok && x.KalendarniMesic == data.KalendarniMesic).
                        OrderByDescending(x => x.KalendarniRok).
                        ThenByDescending(x => x.KalendarniMesic).
                        ThenByDescending(x => x.Verze).
                        FirstOrDefault();

                    if (existujiciVerze == null)
                    {
                        data.Verze = 1;
                    }
                    else
                    {
                        // With stored versions 1 and 4 for the period, the new report becomes
                        // version 5.
                        data.Verze = existujiciVerze.Verze + 1;
                    }
                }
            }

            // Runs for every report being validated, new or not, after the defaults above have had
            // their chance to fill the period.
            if (e.Reason == IAXObjectChangedReasonEnum.DocumentValidating)
            {
                // Resetting first means a report that was corrected after an earlier failed check
                // no longer carries the old error.
                e.Error = null;
                if (data.KalendarniRok == 0 || data.KalendarniMesic == 0)
                {
                    e.Error = "Nezadáno období pro hlášení Intrastat";
                }
            }

        }

        #region Vlastnosti
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string> { "Obdobi", "TypObdobi" };
            }
        }
        #endregion
    }

}
