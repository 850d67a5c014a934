using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Komunikace;

namespace Alvilia.Win
{
    /// <summary>
    /// The choice among several companies that ARES found by name (RunAction "NactiAres"): the user picks one
    /// and <see cref="Ico"/> gives its IČO; closing without a choice leaves it null.
    /// </summary>
    public class AresForm : XtraForm
    {
        private readonly GridControl grid = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView view = new GridView();
        private readonly SimpleButton vybrat = new SimpleButton { Text = "Vybrat" };
        private readonly SimpleButton zrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };

        public AresForm()
        {
            Text = "Výběr subjektu z ARES";
            ClientSize = new Size(720, 400);

            grid.MainView = view;
            view.OptionsBehavior.Editable = false;
            view.Columns.AddVisible(nameof(ARES.AresFirma.Nazev), "Název");
            view.Columns.AddVisible(nameof(ARES.AresFirma.Ico), "IČO");
            view.Columns.AddVisible(nameof(ARES.AresFirma.Dic), "DIČ");
            view.Columns.AddVisible(nameof(ARES.AresFirma.AdresaTextem), "Adresa");
            view.DoubleClick += (s, e) => Vyber();

            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(zrusit);
            tlacitka.Controls.Add(vybrat);
            Controls.Add(grid);
            Controls.Add(tlacitka);

            vybrat.Click += (s, e) => Vyber();
            AcceptButton = vybrat;
            CancelButton = zrusit;
        }

        /// <summary>The companies found (the list ARES returned).</summary>
        public object Firmy
        {
            get { return grid.DataSource; }
            set { grid.DataSource = value; }
        }

        /// <summary>The IČO of the chosen company, or null when none was chosen.</summary>
        public string Ico { get; private set; }

        private void Vyber()
        {
            if (view.GetFocusedRow() is ARES.AresFirma firma)
            {
                Ico = firma.Ico;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
