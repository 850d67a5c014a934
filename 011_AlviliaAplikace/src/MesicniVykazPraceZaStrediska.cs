/*
 * Shows a monthly PohybPrace book for the employees of one Stredisko, using the same month, year
 * and combined month-year controls as the single-employee report. Month and year changes rebuild
 * the combined date. Its handler and a change of Stredisko both call UpdateData, which sets the
 * collection criteria to the Stredisko's employees and the chosen month. GetReportData returns the
 * base items together with the selected Stredisko.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Linq;


namespace Alvilia.Aplikace
{
    public class MesicniVykazPraceZaStrediska : Forms.FormKniha<PohybPrace>
    {
        private AXLookUpControl zamestnanecLookUpControl;

        private AXMonthControl mesicMonthControl;

        private AXSpinControl rokMonthControl;

        private AXDateTimeDataField mesicrokControl;
        public MesicniVykazPraceZaStrediska(AXFormTask task = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();


            // This lookup holds a Stredisko; it starts empty, and only admins can edit it.
            zamestnanecLookUpControl = new AXLookUpControl(this, "zamestnanecLookUpControl");
            zamestnanecLookUpControl.DataMemberInfo = typeof(Stredisko);
            zamestnanecLookUpControl.Caption = "Středisko";
            zamestnanecLookUpControl.Data = null;
            zamestnanecLookUpControl.EditableBase = Uzivatel.PrihlasenehyUzivatel.IsAdmin;
            zamestnanecLookUpControl.DataChanged += zamestnanecLookUpControl_DataChanged;
            this.Add(zamestnanecLookUpControl);

            mesicMonthControl = new AXMonthControl(this, "mesicMonthControl");
            mesicMonthControl.DataMemberInfo = typeof(int);
            mesicMonthControl.Caption = "Měsíc";
            mesicMonthControl.Data = DateTime.Today.AddMonths(-1).Month;
            mesicMonthControl.DataChanged += mesicMonthControl_DataChanged;
            this.Add(mesicMonthControl);

            rokMonthControl = new AXSpinControl(this, "rokMonthControl");
            rokMonthControl.DataMemberInfo = typeof(int);
            rokMonthControl.Caption = "Rok";
            rokMonthControl.Data = DateTime.Today.AddMonths(-1).Year;
            rokMonthControl.DataChanged += rokMonthControl_DataChanged;
            this.Add(rokMonthControl);

            mesicrokControl = new AXDateTimeDataField(this, "mesicrokMonthControl");

            mesicrokControl.DataMemberInfo = typeof(DateTime);
            mesicrokControl.Caption = "Měsíc";
            mesicrokControl.Data = DateTime.Today.AddMonths(-1);
            mesicrokControl.Mask = "MMMM yyyy";
            this.Add(mesicrokControl);
            // After all controls are added, the lookup is set to the logged-in employee's
            // Stredisko; its handler is already subscribed at this point, so the assignment leads
            // to UpdateData.
            zamestnanecLookUpControl.Data = DataSpace.Session.GetObjectByKey<Stredisko>(Zamestnanec.OidStrediskaPrihlasenehoZamestnance);
            mesicrokControl.Data = DateTime.Now.AddMonths(-1);
            // The handler is attached only after the combined field holds the previous month, so
            // the Init assignments above do not go through it.
            mesicrokControl.DataChanged += rokMonthControl_DataChanged;
        }

        private void zamestnanecLookUpControl_DataChanged(object sender, EventArgs e)
        {
            UpdateData();
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
      
        }

        private void mesicMonthControl_DataChanged(object sender, EventArgs e)
        {
            // Setting the combined field reloads the data through its DataChanged.
            mesicrokControl.Data = new DateTime(Convert.ToInt32(rokMonthControl.Data), Convert.ToInt32(mesicMonthControl.Data), 1);
        }

        /// <summary>
        /// A year change rebuilds the combined date on day 1 of the chosen month; a change coming
        /// from the combined field reloads.
        /// </summary>
        private void rokMonthControl_DataChanged(object sender, EventArgs e)
        {
            if (sender == rokMonthControl)
                mesicrokControl.Data = new DateTime(Convert.ToInt32(rokMonthControl.Data), Convert.ToInt32(mesicMonthControl.Data), 1);
            else
                UpdateData();
        }

        private void UpdateData()
        {
            // An empty combined field counts as DateTime.MinValue, the first month of year 1.
            DateTime? datum = mesicrokControl.Data as DateTime?;
            if (datum == null)
                datum = DateTime.MinValue;
            var prvniho = new DateTime(datum.Value.Year, datum.Value.Month, 1);
         
            // Without a Stredisko in the lookup, the criteria are left as they were.
            if (zamestnanecLookUpControl.Data is Stredisko)
            {
                // The employees' oids are matched against Subjekt, together with the window from
                // the 1st of the month to the 1st of the next.
                var zams = ((Stredisko)zamestnanecLookUpControl.Data).Zamestnanci.Select(z => z.Oid);

                this.Collection.Criteria = new DevExpress.Data.Filtering.InOperator("Subjekt", zams) & new BinaryOperator("Od", prvniho, BinaryOperatorType.GreaterOrEqual) &
                   new BinaryOperator("Od", prvniho.AddMonths(1), BinaryOperatorType.Less);
            }
        }

        public override IList GetReportData(string reportName = null)
        {
            ArrayList data = new ArrayList();
            // Casting an empty lookup yields a null Stredisko rather than throwing.
            data.Add(new { Polozky = base.GetReportData(), Stredisko = (Stredisko)zamestnanecLookUpControl.Data });
            return data;
        }

    }
}
