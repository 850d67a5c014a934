using System;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog.Ulohy;
using Alvilia.Win;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The side menu's Účetnictví: a general accounting document with its entries, posted on save; the account
    /// turnovers of a month from a posted issued invoice and such a document.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DesktopUcetnictviTests
    {
        /// <summary>Obecné účetní doklady → new document dated in the month → its entries: a debit line and its credit line with the amount → Uložit.</summary>
        private static FormObecnyDoklad Zauctuj(SpustenyDesktop desktop, int mesic, string md, string dal, decimal castka)
        {
            Fakturace.Zaloz((typeof(ObecnyUcetniDoklad), "UD", 1));
            var form = Obsluha.Novy<FormObecnyDoklad>(desktop.Otevri("KnihaObecnychDokladu"), typeof(ObecnyUcetniDoklad));
            var doklad = form.Doklad;
            doklad.Datum = new DateTime(Fakturace.Rok, mesic, 5);
            // The entries typed in the card's grid: a line with the debit account, then under it its counter-line with the credit account and the amount.
            SpustenyDesktop.Radek(form, ("Účet MD", md));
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
            using (Obsluha.Az(() => Application.OpenForms.OfType<AXVyberCislaDokladuWinForm>().FirstOrDefault(x => x.Visible),
                vyber => SpustenyDesktop.Prvky(vyber).OfType<Button>().Single(x => x.Text == "OK").PerformClick()))
            {
                SpustenyDesktop.Klikni(form, "Opravit");
                desktop.Pockej(() => form.StavEditace == TypPraceSDatyEnum.Oprava);
            }
            Assert.Equal((ulozeny, "UD"), (form.Doklad.Oid, form.Doklad.Rada.Rada));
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

            var obraty = Assert.IsType<FormSestavaObratyUctu>(desktop.Otevri("SestavaObratyUctu"));
            obraty.ZvolenaVarianta = "Součty za účet, protiúčet";
            var mesic = obraty.DataSpace.Query<UcetniMesic>().Single(x => x.UcetniRok.Rok == Fakturace.Rok.ToString() && x.Cislo == 8);
            obraty.Components.OfType<AXLookUpControl>().Single(x => x.Name == "hledacekMesicOd").Data = mesic;
            obraty.Components.OfType<AXLookUpControl>().Single(x => x.Name == "hledacekMesicDo").Data = mesic;
            obraty.Components.OfType<AXButtonDataField>().Last(x => x.Caption == "Vybrat").Click();

            object Hodnota(object radek, string nazev) => radek.GetType().GetProperty(nazev).GetValue(radek);
            var radky = obraty.Data.Cast<object>().Select(x => ((string)Hodnota(x, "ucet"), (string)Hodnota(x, "protiucet"), (decimal)Hodnota(x, "md"), (decimal)Hodnota(x, "dal")));
            Assert.Equal(new[] { ("221000", "604000", 500m, 0m), ("311000", "343121", 210m, 0m), ("311000", "604000", 1000m, 0m), ("343121", "311000", 0m, 210m), ("604000", "221000", 0m, 500m), ("604000", "311000", 0m, 1000m) },
                radky.OrderBy(x => x.Item1).ThenBy(x => x.Item2));
        }
    }
}
