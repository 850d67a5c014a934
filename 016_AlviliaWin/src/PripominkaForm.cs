/*
 * Shows the given reminders in a read-only grid with time and text columns and lets the user
 * switch off the focused one. UkazPripominky loads the reminders, records the current time on
 * each, saves them, binds the list to the grid and shows the form without blocking. One session,
 * kept in a field, serves both the load and the later saves from Vypnout, and Dispose closes it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// The reminders that fell due (found by KontrolaPripominekIDokumentu): their time and text; showing them marks
    /// them as reminded, and "Vypnout" ends the chosen ones.
    /// </summary>
    public class PripominkaForm : XtraForm
    {
        private readonly GridControl grid = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView view = new GridView();
        private readonly SimpleButton simpleButtonVypnout = new SimpleButton { Text = "Vypnout" };
        private readonly SimpleButton simpleButtonZavrit = new SimpleButton { Text = "Zavřít", DialogResult = DialogResult.Cancel };
        private Session session;

        public PripominkaForm()
        {
            Text = "Připomínky";
            ClientSize = new Size(600, 300);
            grid.MainView = view;
            view.OptionsBehavior.Editable = false;
            view.Columns.AddVisible(nameof(Pripominka.Cas), "Čas");
            view.Columns.AddVisible(nameof(Pripominka.Text), "Text");
            // Right-to-left flow puts the first added button, Zavřít, at the right edge, with
            // Vypnout to its left.
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZavrit);
            tlacitka.Controls.Add(simpleButtonVypnout);
            Controls.Add(grid);
            Controls.Add(tlacitka);
            simpleButtonVypnout.Click += simpleButtonVypnout_Click;
            simpleButtonZavrit.Click += (s, e) => Close();
            CancelButton = simpleButtonZavrit;
        }

        /// <summary>Shows the reminders with the given keys and stamps them as reminded now.</summary>
        public void UkazPripominky(int[] oids)
        {
            // The session is kept open so that simpleButtonVypnout_Click can still save the same
            // loaded objects.
            session = SupervisorCore.GetSession();
            // Keys with no matching reminder are skipped, and an empty array leaves the grid
            // empty.
            var pripominky = session.Query<Pripominka>().Where(x => oids.Contains(x.Oid)).ToList();
            foreach (var p in pripominky)
            {
                p.CasPoslednihoPripomenuti = DateTime.Now;
                p.Save();
            }
            grid.DataSource = pripominky;
            Show();
        }

        private void simpleButtonVypnout_Click(object sender, EventArgs e)
        {
            // With no focused row, for example in an empty grid, the click does nothing.
            if (view.GetFocusedRow() is Pripominka p)
            {
                p.Aktivni = false;
                p.Save();
                (grid.DataSource as System.Collections.IList)?.Remove(p);
                grid.RefreshDataSource();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                session?.Dispose();
            base.Dispose(disposing);
        }
    }
}
