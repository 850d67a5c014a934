/*
 * Data rule attached to IntrastatDovoz that presets a new report's period and version when the
 * report is loaded, and refuses validation while the period is unset.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.ObjectModel;
using System.Linq;


namespace Alvilia.Aplikace
{

    [AXProxy(typeof(IntrastatDovoz))]
    public class IntrastatDovozValidace : AXDataRule<IntrastatDovoz>
    {


        public IntrastatDovozValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        public override void OnChanged(IntrastatDovoz data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.Loaded && data.IsNew)
            {
                // Reports default to the previous month: in January, AddMonths(-1) yields
                // December, so the year drops by one as well.
                int zaRok = DateTime.Today.AddMonths(-1).Year;
                int zaMesic = DateTime.Today.AddMonths(-1).Month;

                data.KalendarniRok = zaRok;
                data.KalendarniMesic = zaMesic;

                // The next version for that period is the highest stored Verze plus one, or 1 when
                // none exists; for example, stored versions 1 and 2 give 3.
                var stanovisko = data.Session.Query<IntrastatDovoz>()
                    .Where(x => x.KalendarniRok == zaRok && x.KalendarniMesic == zaMesic)
                    .OrderByDescending(x => x.Verze).FirstOrDefault();

                if (stanovisko == null) data.Verze = 1;
                else data.Verze = stanovisko.Verze + 1;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.Validate)
            {
                // Zero in either field means the period was never set.
                if (data.KalendarniRok == 0 || data.KalendarniMesic == 0)
                {
                    e.Error = "Nezadáno období pro hlášení Intrastat";
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get { return new Collection<string> { "Obdobi", "TypObdobi" }; }
        }    
    }
}
