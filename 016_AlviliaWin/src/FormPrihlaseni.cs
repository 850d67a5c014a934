/*
 * Collects the login details in a two-column grid. On "Přihlásit" it takes one snapshot of them
 * through Argumenty, optionally creates the database, and then starts the framework for the user
 * asynchronously. On success the prepared main window is shown and the login closes with
 * prihlaseno set. Otherwise a message or the exception is shown and the form stays open for
 * another try. OnFormClosed reads prihlaseno, so the flag must be set before Close is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Alvilia.Win
{
    /// <summary>
    /// The desktop application's login (SupervisorKlasikWin.ShowLoginForm): connection type, server, database,
    /// user and password; with "Založit novou databázi" the database is first created by
    /// <see cref="PomocnikSpousteniSystemu.ZalozDatabazi"/>. A successful login opens the main window that
    /// <see cref="PomocnikSpousteniSystemu"/> prepares; closing the login without one ends the application.
    /// </summary>
    public class FormPrihlaseni : XtraForm
    {
        private readonly ComboBoxEdit typPripojeni = new ComboBoxEdit();
        private readonly TextEdit server = new TextEdit(), databaze = new TextEdit(), uzivatel = new TextEdit(), heslo = new TextEdit();
        private readonly CheckEdit zalozitDatabazi = new CheckEdit();
        private readonly SimpleButton prihlasit = new SimpleButton(), zrusit = new SimpleButton();
        private bool prihlaseno;

        public FormPrihlaseni()
        {
            Text = "Přihlášení";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(420, 260);

            TableLayoutPanel mrizka = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            mrizka.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            mrizka.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(mrizka);

            // The first entry is preselected, and the chosen text is what Argumenty passes on as
            // DatabaseType.
            typPripojeni.Properties.Items.AddRange(new object[] { "MS SQL", "MS AZURE", "SQL CE", "POSTGRE SQL", "POSTGRE SQL HISTORICKÝ" });
            typPripojeni.EditValue = "MS SQL";
            heslo.Properties.UseSystemPasswordChar = true;
            (string popis, Control editor)[] radky =
            {
                ("Typ připojení", typPripojeni), ("Server", server), ("Databáze", databaze), ("Uživatel", uzivatel), ("Heslo", heslo)
            };
            // The grid fills row by row, two cells per row, so each label lands in the first
            // column and its editor in the second, giving five rows for these five pairs.
            foreach (var radek in radky)
            {
                radek.editor.Name = radek.popis;
                radek.editor.Dock = DockStyle.Fill;
                mrizka.Controls.Add(new Label { Text = radek.popis, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
                mrizka.Controls.Add(radek.editor);
            }

            zalozitDatabazi.Text = "Založit novou databázi";
            zalozitDatabazi.Dock = DockStyle.Fill;
            // An empty label takes the first cell so the check box lines up under the editors in
            // the second column.
            mrizka.Controls.Add(new Label());
            mrizka.Controls.Add(zalozitDatabazi);

            prihlasit.Text = "Přihlásit";
            zrusit.Text = "Zrušit";
            // Right-to-left flow puts the first control added at the right edge, so Zrušit is
            // rightmost and Přihlásit sits to its left.
            FlowLayoutPanel tlacitka = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(zrusit);
            tlacitka.Controls.Add(prihlasit);
            mrizka.Controls.Add(tlacitka);
            mrizka.SetColumnSpan(tlacitka, 2);

            AcceptButton = prihlasit;
            CancelButton = zrusit;
            prihlasit.Click += Prihlasit_Click;
            zrusit.Click += (s, e) => Close();
        }

        /// <summary>The login as typed: connection, database, user and the user library of the settings.</summary>
        public TorravioStartupArguments Argumenty => new TorravioStartupArguments
        {
            DatabaseType = Convert.ToString(typPripojeni.EditValue),
            Server = server.Text,
            Database = databaze.Text,
            ApplicationUserName = uzivatel.Text,
            ApplicationPassword = heslo.Text,
            UserLibraryName = Properties.Settings.Default.Knihovna
        };

        private async void Prihlasit_Click(object sender, EventArgs e)
        {
            // Argumenty builds a new object from the editors on every read, so one snapshot keeps
            // the values of this attempt consistent.
            var argumenty = Argumenty;
            var pomocnik = new PomocnikSpousteniSystemu(argumenty.DatabaseType, argumenty.Server, argumenty.Database, argumenty.UserLibraryName);
            // Disabled during the awaited start so a second click cannot begin a parallel login;
            // finally re-enables it on every path.
            prihlasit.Enabled = false;
            try
            {
                // Runs synchronously before the login; if it throws, the catch shows the error and
                // no login is attempted.
                if (zalozitDatabazi.Checked)
                {
                    pomocnik.ZalozDatabazi(argumenty.ApplicationUserName, argumenty.ApplicationPassword, argumenty.DatabaseUserName, argumenty.DatabasePassword);
                }

                // Needs both a true result and a prepared main window; if either is missing,
                // control falls through to the failure message.
                if (await pomocnik.SpustFrameworkUzivateleAsync(argumenty.ApplicationUserName, argumenty.ApplicationPassword, null, null,
                        argumenty.DatabaseUserName, argumenty.DatabasePassword, null, zalozitDatabazi.Checked, argumenty.UserLibraryName)
                    && pomocnik.FormKZobrazeni != null)
                {
                    // Set before Close, because Close raises OnFormClosed at once and the flag
                    // must already be true there.
                    prihlaseno = true;
                    pomocnik.FormKZobrazeni.Show();
                    Close();
                    return;
                }

                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Přihlášení se nezdařilo."), Text);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                prihlasit.Enabled = true;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (!prihlaseno)
            {
                SupervisorKlasikWin.ZkontrolujStavOken();
            }
        }
    }
}
