using System;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog.Ulohy;
using Alvilia.Win;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The side menu's Účetnictví: a general accounting document with its entries, posted on save; the account
    /// turnovers of a month from a posted issued invoice and such a document.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DesktopUcetnictviTests
    {
        /// <summary>Obecné účetní doklady → new document dated in the month → Popis typed → its entries: a debit line and its credit line with the amount → Uložit.</summary>
        private static FormObecnyDoklad Zauctuj(SpustenyDesktop desktop, int mesic, string md, string dal, decimal castka)
        {
            Fakturace.Zaloz((typeof(ObecnyUcetniDoklad), "UD", 1));
            var form = Obsluha.Novy<FormObecnyDoklad>(desktop.Otevri("KnihaObecnychDokladu"), typeof(ObecnyUcetniDoklad));
            var doklad = form.Doklad;
            doklad.Datum = new DateTime(Fakturace.Rok, mesic, 5);
            SpustenyDesktop.Napis(form, "Popis", "Pokladna do banky");
            // The entries typed in the card's grid: a line with the debit account, then under it its counter-line with the credit account and the amount.
            SpustenyDesktop.Radek(form, ("Účet MD", md));
            var mrizka = Prvky(RadkyKarty(form).GridControl).OfType<DataGridView>().Single();
            // A click in the filled Účet MD cell opens its editor; Escape closes it and the cell keeps its account.
            mrizka.Focus();
            mrizka.CurrentCell = mrizka.Rows[0].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == "Účet MD").Index];
            mrizka.BeginEdit(true);
            Pumpuj(300);
            Stiskni("{Escape}");
            Assert.Null(RadkyKarty(form).ActiveEditor);
            Assert.StartsWith(md, Convert.ToString(mrizka.CurrentCell.FormattedValue));
            // A click in the line's Účet Dal cell (no editor opens there), then Return: the focus goes on to the next column the user may edit.
            mrizka.CurrentCell = mrizka.Rows[0].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == "Účet Dal").Index];
            mrizka.BeginEdit(true);
            mrizka.Focus();
            Stiskni("{Return}");
            Assert.Empty(desktop.Program.Hlaseni);
            Assert.Equal("Částka CM", RadkyKarty(form).FocusedColumn.Caption);
            SpustenyDesktop.Radek(form, ("Účet Dal", dal), ("Částka CM", castka.ToString()));
            SpustenyDesktop.Klikni(form, "Uložit");
            return form;
        }

        [Fact]
        public void AGeneralDocumentWithItsEntriesIsPostedWhenSaved()
        {
            using var desktop = new SpustenyDesktop();
            var form = Zauctuj(desktop, 7, "504000", "221000", 300m);

            Assert.Empty(desktop.Program.Hlaseni);
            using (var session = SupervisorCore.GetSession())
            {
                var doklad = session.GetObjectByKey<ObecnyUcetniDoklad>(form.Doklad.Oid);
                Assert.True(doklad.JeZuctovan);
                Assert.Equal(new[] { ("504000", StranaObratuUctuEnum.MD, 300m, 7), ("221000", StranaObratuUctuEnum.Dal, 300m, 7) },
                    doklad.UcetniZapisy.OrderBy(x => x.Radek).Select(x => (x.Ucet.Kod, x.Strana, x.Castka, x.UcetniMesic.Cislo)));
            }

            // "Opravit" on the saved document opens the series picker; its OK takes the chosen series: the document (no number typed) opens to edit.
            Assert.Equal(TypPraceSDatyEnum.Zobrazeni, form.StavEditace);
            int ulozeny = form.Doklad.Oid;
            desktop.Oprav(form);
            Assert.Equal((ulozeny, "UD"), (form.Doklad.Oid, form.Doklad.Rada.Rada));
            // The entries' bar offers "Přidat záznam" at once.
            Assert.True(Polozky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == form)).Single(x => x.Text == "Přidat záznam").Enabled);

            // The document reopened from the list shows the typed Popis.
            var znovu = (AXForm)ChovaniAplikace.OpravData(typeof(ObecnyUcetniDoklad), desktop.Otevri("KnihaObecnychDokladu"), ulozeny);
            SpustenyDesktop.Pumpuj();
            Assert.Equal("Pokladna do banky", Precti(znovu, "Popis"));
        }

        [Fact]
        public void TheAccountTurnoversOfTheMonthSumThePostedInvoiceAndTheGeneralDocument()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(FakturaVystavena), "FU", 501));
            int oid;
            using (var prostor = new DatovyProstor<FakturaVystavena>())
                oid = Fakturace.Vystav(prostor, "FU", 8, (1000m, "21")).Oid;
            // Faktury vystavené → the invoice opened to edit → Zaúčtovat → Uložit.
            var faktura = (AXForm)ChovaniAplikace.OpravData(typeof(FakturaVystavena), desktop.Otevri("KnihaFakturVystavenych"), oid);
            SpustenyDesktop.Pumpuj();
            SpustenyDesktop.Klikni(faktura, "Zaúčtovat");
            Assert.Empty(desktop.Program.Hlaseni);
            SpustenyDesktop.Klikni(faktura, "Uložit");
            Zauctuj(desktop, 8, "221000", "604000", 500m);
            Assert.Empty(desktop.Program.Hlaseni);

            // Účetní obraty (a window of its own, enlarged): Varianta and the months picked, Vybrat counts the sums, Náhled shows them.
            var obraty = Assert.IsType<FormSestavaObratyUctu>(desktop.Otevri("SestavaObratyUctu"));
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == obraty);
            okno.Size = new System.Drawing.Size(1400, 1100);
            ((AXComboBoxEdit)Najdi(okno, c => c.Name == "ComboVarianty")).EditValue = "Součty za účet, protiúčet";
            foreach (var mesic in new[] { "hledacekMesicOd", "hledacekMesicDo" })
            {
                var hledacek = (AXHledacekEdit)Najdi(okno, c => c.Name == mesic);
                Prvky(hledacek).OfType<Button>().Single(x => ((EditorButton)x.Tag).Kind == ButtonPredefines.Combo).PerformClick();
                Pumpuj();
                Klikni(((HledacekPopUpControl)hledacek.Properties.PopupControl).Grid, Fakturace.Rok + " August");
            }
            obraty.Components.OfType<AXButtonDataField>().Last(x => x.Caption == "Vybrat").Click();
            Pumpuj(300);
            Assert.Equal("6 vět", Najdi(okno, c => c.Name == "PopisPoctu").Text);

            obraty.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Náhled").Click();
            desktop.Pockej(() => Application.OpenForms.OfType<AXReportViewerForm>().Any(x => x.Visible));
            var nahled = Application.OpenForms.OfType<AXReportViewerForm>().Single(x => x.Visible);
            var radky = ((DataGridView)Najdi(nahled, c => c is DataGridView)).Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)).Trim()).ToList();
            nahled.Close();
            Assert.Equal(new[] { "Součty za účet, protiúčet", "221000 604000 500 0", "311000 343121 210.00 0", "311000 604000 1000 0", "343121 311000 0 210.00", "604000 221000 0 500", "604000 311000 0 1000" },
                radky.Take(1).Concat(radky.Skip(1).OrderBy(x => x)));
        }

        [Fact]
        public void AfterARenumberingTheFormPreparesAgain()
        {
            using var desktop = new SpustenyDesktop("Precislovani");
            Fakturace.Zaloz((typeof(ObecnyUcetniDoklad), "UP", 1));
            int prvni, druhy;
            using (var prostor = new DatovyProstor<ObecnyUcetniDoklad>())
            {
                var rada = prostor.Session.Query<RadaDokladu>().Single(x => x.Rada == "UP");
                var a = Doklad.Poridit<ObecnyUcetniDoklad>(rada);
                a.Datum = new DateTime(Fakturace.Rok, 8, 20);
                var b = Doklad.Poridit<ObecnyUcetniDoklad>(rada);
                b.Datum = new DateTime(Fakturace.Rok, 8, 10);
                Assert.True(prostor.Save(), prostor.Exception?.Message);
                (prvni, druhy) = (a.Oid, b.Oid);
            }
            // Přečíslování dokladů: the type and year picked (the series follows), Připravit, Přečíslovat.
            var form = Assert.IsType<PrecislovaniDokladuForm>(desktop.Otevri("PrecislovaniDokladuTask"));
            var pole = form.Components.OfType<AXLookUpControl>().ToList();
            pole.Single(x => x.Caption == "Typ dokladu").Data = SupervisorKlasikCore.DejDataInfo(typeof(ObecnyUcetniDoklad), form.DataSpace.Session);
            pole.Single(x => x.Caption == "Rok").Data = form.DataSpace.Session.Query<UcetniRok>().Single(x => x.Rok == Fakturace.Rok.ToString());
            var pripravit = form.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Připravit");
            pripravit.Click();
            Pumpuj(300);
            form.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Přečíslovat").Click();
            Pumpuj(300);
            Assert.Equal(new[] { "OK" }, desktop.Program.Hlaseni);
            using (var session = SupervisorCore.GetSession())
            {
                Assert.Equal(Fakturace.Rok * 1000 + 2, session.GetObjectByKey<Doklad>(prvni).Cislo);
                Assert.Equal(Fakturace.Rok * 1000 + 1, session.GetObjectByKey<Doklad>(druhy).Cislo);
            }
            // The form is open for the next renumbering: its inputs and Připravit again.
            Assert.True(pripravit.Enabled);
            Assert.True(pole.Single(x => x.Caption == "Řada dokladů").Enabled);
        }

        [Fact]
        public void AnOffsetWithALineAddedByHandIsSpreadWithoutAnError()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(VzajemnyZapocet), "VZ", 1));
            // A new offset document, its series picked with OK → a line added by hand, with no balance item → Započíst.
            FormVzajemnyZapocet form;
            using (Obsluha.Az(() => Application.OpenForms.OfType<AXVyberCislaDokladuWinForm>().FirstOrDefault(x => x.Visible),
                vyber => Prvky(vyber).OfType<Button>().Single(x => x.Text == "OK").PerformClick()))
            {
                form = Assert.IsType<FormVzajemnyZapocet>(desktop.Otevri("DokladVzajemnyZapocet"));
                desktop.Pockej(() => form.Doklad != null);
            }
            var zapocet = (VzajemnyZapocet)form.Doklad;
            zapocet.Radky.Add(new RadekZapoctu(zapocet.Session));
            SpustenyDesktop.Klikni(form, "Započíst");

            Assert.Empty(desktop.Program.Hlaseni);
            Assert.Null(Assert.Single(zapocet.Radky).PolozkaSalda);
        }
    }
}
