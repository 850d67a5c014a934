using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>The main window's navigation, and a task's list, card and save as a user clicks through them.</summary>
    [Collection("SupervisorCore")]
    public class DesktopMainWindowTests
    {
        [Fact]
        public void TheNavigationListsTheTasksAndACompanyAndAPersonTypedOnNewCardsAreSavedAndListed()
        {
            using var desktop = new SpustenyDesktop();
            var okno = desktop.Program.HlavniOkno;
            var menu = desktop.BocniMenu;
            var polozky = Uzly(menu.Nodes).Select(x => x.Text).ToList();
            Assert.Contains("Produkty", polozky);
            Assert.Contains("Bankovní doklady", polozky);

            Klikni(menu, "Firmy");
            var kniha = Assert.IsAssignableFrom<FormData>(okno.ActivatedForm);
            Assert.Equal(typeof(Firma), kniha.DataType);
            // Its columns as wide as the program sets them (AXGridColumn.UpdateWidth), more than the window holds: a scroll bar.
            var mrizka = (System.Windows.Forms.DataGridView)Najdi(okno, c => c is System.Windows.Forms.DataGridView);
            Assert.All(mrizka.Columns.Cast<System.Windows.Forms.DataGridViewColumn>(), x => Assert.Equal(((AXGridColumn)x.Tag).AXColumn.Width * ((AXGridColumn)x.Tag).View.GridControl.DeviceDpi / 96, x.Width));
            Assert.True(Prvky(mrizka).OfType<System.Windows.Forms.HScrollBar>().Single().Visible);
            Assert.True(mrizka.ColumnHeadersVisible && mrizka.RowHeadersVisible, "the list shows its column headers and row indicator");

            var karta = Nova(okno, "Nový firma");
            Napis(karta, "Nazev", "Beta a.s.");
            Napis(karta, "Ico", "25596641");
            Klikni(karta, "Uložit a zavřít");

            using (var session = SupervisorCore.GetSession())
                Assert.Equal("25596641", session.Query<Firma>().Single(x => x.Nazev == "Beta a.s.").Ico);
            // The list shows it with its name and IČO.
            var tabulka = (System.Windows.Forms.DataGridView)Najdi(okno, c => c is System.Windows.Forms.DataGridView);
            Assert.True(ZobrazujeRadek(tabulka, "Beta a.s.", "25596641"));
            // A right click on a column header opens the program's column menu (its items hide the row indicator and the column headers, and leave server mode) and doesn't sort.
            var sloupec = (AXGridColumn)tabulka.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().First(x => x.Visible).Tag;
            var razeni = sloupec.SortOrder;
            KlikniVTabulce(tabulka, -1, "Možnosti", "Tabulka", "Zobrazovat navigační sloupec");
            Assert.Equal(razeni, sloupec.SortOrder);
            Assert.False(tabulka.RowHeadersVisible);
            KlikniVTabulce(tabulka, -1, "Možnosti", "Tabulka", "Serverový mód");
            Assert.False(((AXListDataSource)kniha.Tabulka.DataSource).EnableServerMode, "the list leaves server mode");
            KlikniVTabulce(tabulka, -1, "Možnosti", "Tabulka", "Zobrazovat hlavičku sloupců");
            Assert.False(tabulka.ColumnHeadersVisible, "the column headers go");

            // Osoby → "Nový osoba": the person typed on its card is saved and listed.
            Klikni(menu, "Osoby");
            var osoba = Nova(okno, "Nový osoba");
            Napis(osoba, "Jmeno", "Jan");
            Napis(osoba, "Prijmeni", "Novak");
            Klikni(osoba, "Uložit a zavřít");
            var osoby = (System.Windows.Forms.DataGridView)Najdi(okno, c => c is System.Windows.Forms.DataGridView);
            Assert.True(ZobrazujeRadek(osoby, "Jan", "Novak"));

            // Nastavení → Účetní roky → "Nový ucetni rok": the year typed on its card is saved and listed.
            Klikni(menu, "Účetní roky");
            var rok = Nova(okno, "Nový ucetni rok");
            // The card offers the year after the last one (the new database has 2020), its dates filled; the user types its name and code.
            Napis(rok, "Rok", "21");
            Napis(rok, "Nazev", "2021");
            Klikni(rok, "Uložit a zavřít");
            var roky = (System.Windows.Forms.DataGridView)Najdi(okno, c => c is System.Windows.Forms.DataGridView);
            Assert.True(ZobrazujeRadek(roky, "21", "2021"));
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void TheMainWindowsReminderCheckShowsTheUsersDueReminder()
        {
            using var desktop = new SpustenyDesktop();
            var okno = desktop.Program.HlavniOkno;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                var pripominka = new Pripominka(session) { Uzivatel = session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele), Cas = DateTime.Now.AddMinutes(-5), Aktivni = true, Text = "Zavolat dodavateli" };
                pripominka.Save();
                oid = pripominka.Oid;
            }

            // The main window's reminder check (its timer, here after 0.1 s) shows the user's due reminders and notes when it showed them.
            okno.ZacniSledovatPripominky(100);
            try
            {
                desktop.Pockej(() => System.Windows.Forms.Application.OpenForms.OfType<PripominkaForm>().Any());
            }
            finally
            {
                okno.ZastavSledovaniPripominek();
                foreach (var formular in System.Windows.Forms.Application.OpenForms.OfType<PripominkaForm>().ToList())
                    formular.Close();
            }
            using (var session = SupervisorCore.GetSession())
                Assert.NotEqual(DateTime.MinValue, session.GetObjectByKey<Pripominka>(oid).CasPoslednihoPripomenuti);
        }
    }
}
