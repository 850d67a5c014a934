/*
 * Opens a non-dialog list form of ZamestnanecRok rows for one year, chosen in a spin box, with
 * three action buttons. When the form runs, a system filter named "filtrkvybaveni" limits the data
 * source to Rok equal to the spin box value, and "Vybrat data" adds that same named filter again
 * with the current value. "Doplnit data" and "Přepočíst daň" walk the grid's current rows and pass
 * each one that has PozadujeRocniZuctovani set to true to BLMzdyZalnovio. Prefetching loads each
 * row's Zamestnanec reference along with the rows.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Graphics;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
	public class RocniZuctovaniDaneZestnanceold : Uloha
	{
		public RocniZuctovaniDaneZestnanceold()
		{
            Caption = "Roční zúčtování zálohové daně";
        }

		protected override object GetFormInternal()
		{
			return new RocniZuctovaniDaneZestnanceFormold(this);
		}
	}

	public class RocniZuctovaniDaneZestnanceFormold : FormCiselnik<ZamestnanecRok>
	{
        private AXSpinControl SpinRok;

        private AXButtonDataField ButtonVybrat;

        private AXButtonDataField ButtonNacist;
        private AXButtonDataField ButtonVypocist;

        /// <summary>
        /// Assigned only by ButtonVybrat_Clicked, which builds a fresh collection over
        /// DatovyProstor.
        /// </summary>
        [Parameter]
        public XPCollection<ZamestnanecRok> colZamRok;

        public RocniZuctovaniDaneZestnanceFormold(AXFormTask task = null) : base(task) { }

        /// <summary>
        /// Returning false makes the form open as a non-dialog window.
        /// </summary>
        public override bool? DecideIsDialog()
        {
            return false;
        }

        protected override void Init()
        {
            base.Init();

            this.SpinRok = new AXSpinControl(this, "SpinRok");
            this.SpinRok.DataMemberInfo = typeof(int);
            this.SpinRok.Caption = "Rok";
            // The default is today's year minus one, so the previous calendar year.
            this.SpinRok.Data = DateTime.Today.AddYears(-1).Year;
            this.Add(this.SpinRok);
            this.ButtonVybrat = new AXButtonDataField(this, null)
            {
                Name = "ButtonVybrat"
            };
            this.ButtonVybrat.Caption = "Vybrat data";
            this.ButtonVybrat.Clicked += this.ButtonVybrat_Clicked;
            this.Add(this.ButtonVybrat);
            this.ButtonNacist = new AXButtonDataField(this, null)
            {
                Name = "ButtonNacist"
            };
            this.ButtonNacist.Caption = "Doplnit data";
            this.ButtonNacist.Clicked += this.ButtonNacist_Clicked;
            this.Add(this.ButtonNacist);
            this.ButtonVypocist = new AXButtonDataField(this, null)
            {
                Name = "ButtonVypocist"
            };
            this.ButtonVypocist.Caption = "Přepočíst daň";
            this.ButtonVypocist.Clicked += this.ButtonVypocist_Clicked;
            this.Add(this.ButtonVypocist);
        }
        public override bool? GuessReadOnly()
        {
            return null;
        }

        private void ButtonVypocist_Clicked(object sender, EventArgs e)
        {
            // Nothing happens unless the grid's data is an XPCollection; OfType also skips any row
            // that is not a ZamestnanecRok.
            if (this.Tabulka.Data is XPCollection kol)
            {
                
                // Rows whose PozadujeRocniZuctovani is not true are skipped, and each selected row
                // is recalculated one at a time in grid order.
                foreach (var item in from x  in kol.OfType<ZamestnanecRok>() where x.PozadujeRocniZuctovani==true select x)
                {
                    BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(item, null);
                }
            }
        }
        public override void OnPrefetching(XPBaseCollection data)
		{
			base.OnPrefetching(data);
			// Loading Zamestnanec together with the rows saves a separate fetch of the employee
			// for each row later.
			data.PreFetch(new[] { "Zamestnanec" });
		}

        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            if (this.Tabulka.Data is XPCollection kol)
            {
                
                // Uses the same row selection as the recalculation button but fills the inputs for
                // the annual settlement instead.
                foreach (var item in from x  in kol.OfType<ZamestnanecRok>() where x.PozadujeRocniZuctovani==true select x)
                {
                    BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(item);
                }
            }
        }

        /// <summary>
        /// The year is read from the spin box when the form runs, so the initial filter uses the
        /// previous-year default unless the value has already been changed.
        /// </summary>
        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            ((Torravio.Framework.Application.AXDataSource)this.Collection).Filters.AddSystemFilter("filtrkvybaveni", DevExpress.Data.Filtering.CriteriaOperator.Parse("Rok==?", Convert.ToInt32(this.SpinRok.Data)));
        }
        private void ButtonVybrat_Clicked(object sender, EventArgs e)
        {
            // Builds a new collection over the whole data space and only stores it in colZamRok;
            // the grid source is not replaced, its year filter is set to the chosen year.
            this.colZamRok = new XPCollection<ZamestnanecRok>(this.DatovyProstor);
            ((Torravio.Framework.Application.AXDataSource)this.Collection).Filters.AddSystemFilter("filtrkvybaveni", DevExpress.Data.Filtering.CriteriaOperator.Parse("Rok==?", Convert.ToInt32(this.SpinRok.Data)));
        }

        public override string GetCaption()
		{
			return "Roční zúčtování zálohové daně";
		}
	}
    
}
