/*
 * Builds a monthly work report form for one employee over PohybPrace records. Month and year
 * changes are folded into a combined month-year field, and changes to that field call UpdateData.
 * UpdateData filters by employee and by the month, from its first day up to the first day of the
 * next, and then enables loading. GetReportData reads the same controls again and adds the shift
 * fund and a carried-over hour difference. MesicniVykazPraceUloha opens the form.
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
    public class MesicniVykazPrace : Forms.FormCiselnik<PohybPrace>
    {

        private AXLookUpControl zamestnanecLookUpControl;

        private AXMonthControl mesicMonthControl;

        private AXSpinControl rokMonthControl;

        private AXDateTimeDataField mesicrokControl;


        public MesicniVykazPrace(AXFormTask task = null, AXSpace space = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            // Loading stays off until UpdateData has put the employee and month filter in place
            // and switches it on.
            this.Collection.LoadingEnabled = false;

            zamestnanecLookUpControl = new AXLookUpControl(this, "zamestnanecLookUpControl");
            zamestnanecLookUpControl.DataMemberInfo = typeof(Zamestnanec);
            zamestnanecLookUpControl.Caption = "Zaměstnanec";
            // Defaults to the logged-in employee; only admins can edit the lookup, and only their
            // changes reload the data.
            zamestnanecLookUpControl.Data = DataSpace.Session.GetObjectByKey<Zamestnanec>(Zamestnanec.OidPrihlasenehoZamestnance);
            zamestnanecLookUpControl.EditableBase = Uzivatel.PrihlasenehyUzivatel.IsAdmin;
            zamestnanecLookUpControl.DataChanged += zamestnanecLookUpControl_DataChanged;
            this.Add(zamestnanecLookUpControl);

            mesicMonthControl = new AXMonthControl(this, "mesicMonthControl");
            mesicMonthControl.DataMemberInfo = typeof(int);
            mesicMonthControl.Caption = "Měsíc";
            // Month and year both default to the previous month, so January yields December of the
            // year before.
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
            mesicrokControl.Data = DateTime.Today;
            mesicrokControl.Mask = "MMMM yyyy";
            mesicrokControl.DataChanged += rokMonthControl_DataChanged;
            this.Add(mesicrokControl);
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
           
            // Resets the combined field to the previous month once the form has loaded; the
            // handler subscribed in Init sends such changes to UpdateData.
            mesicrokControl.Data = DateTime.Now.AddMonths(-1);
        }

        private void zamestnanecLookUpControl_DataChanged(object sender, EventArgs e)
        {
            if (Uzivatel.PrihlasenehyUzivatel.IsAdmin)
                UpdateData();
        }

        private void mesicMonthControl_DataChanged(object sender, EventArgs e)
        {
                // Setting the combined field reloads the data through its DataChanged.
                mesicrokControl.Data = new DateTime(Convert.ToInt32(rokMonthControl.Data), Convert.ToInt32(mesicMonthControl.Data), 1);
        }

        /// <summary>
        /// Shared by the year spinner and the combined field and told apart by sender: a year
        /// change rebuilds the combined date on day 1 of the chosen month, and any other sender
        /// reloads. A month outside 1 to 12 makes the DateTime constructor throw.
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
            // An empty combined field falls back to DateTime.MinValue, giving the first day of
            // year 1 as the month start.
            DateTime? datum = mesicrokControl.Data as DateTime?;
            if (datum == null)
                datum = DateTime.MinValue;
            // Truncates to day 1, so a value on the 17th of a month filters from the 1st of that
            // month up to, but not including, the 1st of the next.
            var prvniho = new DateTime(datum.Value.Year, datum.Value.Month, 1);

            // Anything other than a Zamestnanec in the lookup, null included, falls back to the
            // logged-in employee.
            int zamOid = (zamestnanecLookUpControl.Data is Zamestnanec) ? ((Zamestnanec)zamestnanecLookUpControl.Data).Oid : Zamestnanec.OidPrihlasenehoZamestnance;
            this.Collection.Filters.AddSystemFilter("axParametrySestavy", new BinaryOperator("Subjekt.Oid", zamOid) & 
                new BinaryOperator("Od", prvniho, DevExpress.Data.Filtering.BinaryOperatorType.GreaterOrEqual) &
                new BinaryOperator("Od", prvniho.AddMonths(1), DevExpress.Data.Filtering.BinaryOperatorType.Less));

            this.Collection.LoadingEnabled = true;
        }

        public override IList GetReportData(string reportName = null)
        {
            DateTime? datum = mesicrokControl.Data as DateTime?;
            if (datum == null)
                datum = DateTime.MinValue;
            var prvniho = new DateTime(datum.Value.Year, datum.Value.Month, 1);
            var mesic = prvniho.Month;
            var rok = prvniho.Year;
            int zamOid = (zamestnanecLookUpControl.Data is Zamestnanec) ? ((Zamestnanec)zamestnanecLookUpControl.Data).Oid : Zamestnanec.OidPrihlasenehoZamestnance;
            var zaokrouhleni = this.DataSpace.Session.Query<ZamestnanecMesic>().FirstOrDefault(z => z.Mesic == mesic && z.Rok == rok && z.Zamestnanec.Oid == zamOid);
            // Uses AddMonths(-1) for the previous month, so for January it looks up month 12 of
            // the prior year.
            var zaokrouhljePrev = this.DataSpace.Session.Query<ZamestnanecMesic>().FirstOrDefault(z => z.Mesic == prvniho.AddMonths(-1).Month && z.Rok == prvniho.AddMonths(-1).Year && z.Zamestnanec.Oid == zamOid);

            var odecteno = this.DataSpace.Session.Query<PracovniSmena>().Where(s => s.ZakladniDobaOd >= prvniho && 
                    s.ZakladniDobaOd < prvniho.AddMonths(1) && s.Zamestnanec.Oid == zamOid) .Sum(s => s.DenniFond);

            // Sums the hours reported without NV over the same shifts whose DenniFond makes up
            // odecteno.
            double odERP = 0;
            foreach (var smena in this.DataSpace.Session.Query<PracovniSmena>().Where(s => s.ZakladniDobaOd >= prvniho &&
                   s.ZakladniDobaOd < prvniho.AddMonths(1) && s.Zamestnanec.Oid == zamOid))
                  {
                      odERP = odERP + smena.VykaznoBezNV.TotalHours;
                  }

            // Takes the previous month's carry-over, subtracts this month's carry-over, adds the
            // reported hours and subtracts the fund; a missing ZamestnanecMesic row counts as 0.
            // For example, 5 - 3 + 170 - 168 gives 4 hours.
            float odecet = Convert.ToSingle(((zaokrouhljePrev == null ? 0 : zaokrouhljePrev.PrevodHodin.TotalHours) - (zaokrouhleni == null ? 0 : zaokrouhleni.PrevodHodin.TotalHours) + odERP - odecteno));


        
            ArrayList data = new ArrayList();
            // Returns a single row holding the base report items plus the fund and the difference
            // as TimeSpans.
            data.Add(new { Polozky = base.GetReportData(), Fond = TimeSpan.FromHours(odecteno), Odecet = TimeSpan.FromHours(odecet) });
            return data;
        }

    }

    public class MesicniVykazPraceUloha : Uloha
    {
        public MesicniVykazPraceUloha()
        {
            this.Caption = "Měsíční výkaz směn";
        }

        protected override object GetFormInternal()
        {
            return new MesicniVykazPrace(this);
        }
    }
}
