/*
 * Shows Serializace records in a read-only grid with Nazev, Trida and Varianta columns, loaded
 * through an AXView on an XPO Session. The toolbar items narrow the records by class and by
 * program version. Nastav must be called first: it picks the session source, builds the view,
 * binds the grid and fills or hides the version items. Each toolbar change then calls NastavFiltr,
 * which rebuilds the criteria from DejFiltr and refreshes the grid.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraBars;
using System;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraEditors;

namespace Alvilia.Win
{
    public partial class ContainerSerializaci : XtraUserControl
    {
        public ContainerSerializaci()
        {
            InitializeComponent();
        }

        public GridView Grid
        {
            get
            {
                return gridView1;
            }
        }

        private void FormSerializaci_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Set only by Nastav; it chooses the REST session source and whether version filtering
        /// applies.
        /// </summary>
        private bool Nebe { get; set; }

        /// <summary>
        /// Trida is the class to match while the Filtr check item is on; a change takes effect at
        /// the next NastavFiltr.
        /// </summary>
        public String Trida { get; set; }

        public String Varianta { get; set; }

        /// <summary>
        /// This is the first entry of the version list, and choosing it leaves versions unfiltered
        /// because DejFiltrVerze compares against this text.
        /// </summary>
        public String BezVerzeText = "Bez filtru na verzi";

        Session Session { get; set; }

        private void NastavFiltrPodleTridyAVarianty()
        {

        }
        AXView DataSource { get; set; }
        private void CreateSession()
        {
            if (Nebe)
            {
                Session = SupervisorKlasikCore.VytvorSessionNebe(Aplikace.SupervisorKlasikCore.TypNebeEnum.REST, null);
            }
            else
            {
                Session = SupervisorCore.GetSession();
            }
        }

        private void CreateDataSource()
        {
            CreateSession();
            // The view is keyed by Oid and gets the three properties that the grid columns bind to
            // by field name.
            DataSource = new AXView(Session, typeof(Serializace), "Oid");
            DataSource.Properties.IsVisibleDefault = true;
            DataSource.AddProperty("Nazev");
            DataSource.AddProperty("Trida");
            DataSource.AddProperty("Varianta");
            
        }

        public void Nastav(bool jeNebe)
        {
            Nebe = jeNebe;
            CreateSession();
            CreateDataSource();
            gridControl1.DataSource = DataSource;
            // Outside Nebe the version items are hidden, and DejFiltrVerze returns null there
            // anyway.
            if (jeNebe)
            {
                NastavVerze();
            }
            else
            {
                barCheckItem2.Visibility = BarItemVisibility.Never;
                barListItem1.Visibility = BarItemVisibility.Never;
            }
        }

        private CriteriaOperator DejFiltrVerze() 
        {
            CriteriaOperator filtr = null;
            if (Nebe)
            {
                int index = barListItem1.ItemIndex;
                // After NastavVerze, index 0 is BezVerzeText and -1 means nothing is selected; any
                // other entry keeps records whose Verze is less than or equal to that string.
                if (index >= 0 && barListItem1.Strings[index] != BezVerzeText)
                {
                    filtr = new BinaryOperator("Verze", barListItem1.Strings[index], BinaryOperatorType.LessOrEqual);
                }
            }

            return filtr;
        }

        private CriteriaOperator DejFiltrTridy()
        {
            CriteriaOperator filtr = null;
            // Varianta narrows only together with Trida, so with Trida null nothing is filtered
            // even if Varianta is set.
            if (barCheckItem1.Checked && Trida != null)
            {
                filtr = new BinaryOperator("Trida", Trida);
                if (Varianta != null)
                {
                    filtr &= new BinaryOperator("Varianta", Varianta);
                }
            }

            return filtr;
        }

        private CriteriaOperator DejJinyFiltr()
        {
            return null;
        }

        public CriteriaOperator DejFiltr()
        {
            // The & operator drops null parts, so with no active part the result is null and no
            // filter applies.
            return DejFiltrVerze() & DejFiltrTridy() & DejJinyFiltr();
        }


        private void NastavFiltr()
        {
            // Needs the DataSource built by Nastav.
            DataSource.Criteria = DejFiltr();
            gridControl1.RefreshDataSource();
        }
        private void barCheckItem1_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            NastavFiltr();
        }

        private void NastavVerze()
        {
            barListItem1.Strings.Clear();
            barListItem1.Strings.Add(BezVerzeText);
            // Only versions with ExistujeLicence true are listed after BezVerzeText, in the order
            // the query returns them.
            var udalostSeZamki = from x in Session.Query<VerzeProgramu>()
                                  where x.ExistujeLicence == true
                                  select new { verze = x.VerzeJakoText, poradi = x.VerzeJakoCislo };
            foreach (var u in udalostSeZamki)
            {
                barListItem1.Strings.Add(u.verze);
            }
        }

        private void barCheckItem2_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            NastavFiltr();
        }

        private void barListItem1_ListItemClick(object sender, ListItemClickEventArgs e)
        {
            NastavFiltr();
        }
        
        private void gridControl1_Click(object sender, EventArgs e)
        {

        }
    }
}
