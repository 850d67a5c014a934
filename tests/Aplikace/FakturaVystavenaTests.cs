/*
 * Builds issued invoices in the shared in-memory store and checks their numbering, totals and
 * refused save. It also covers nearby invoice functions: the DMS import protocol, spreading an
 * amount over years, the EPC payment text and reading a Fakturoid line. The first fact first
 * prepares the business layer: a helper implementation set only if none exists, the two validation
 * types registered with the proxy, an invoice series within an accounting year, and a logged-in
 * administrator. It then creates the invoice from that series inside a data space, whose Save is
 * where validation refuses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// An issued invoice as the program makes one: numbered from its series in a data space, totalled by its
    /// own rules, and refused on saving while its payment method is empty.
    /// </summary>
    [Collection("SupervisorCore")]
    public class FakturaVystavenaTests
    {
        [Fact]
        public void InvoiceIsNumberedFromItsSeriesTotalledWithVatAndRefusedWithoutPaymentMethod()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // What the start gives the business layer: its platform helper and the invoice's rules (the start
            // registers every rule of the application supervisor's assemblies); a user of a role logs in.
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            foreach (var typ in new[] { typeof(FakturaVystavenaValidace), typeof(RadekFakturyVystaveneValidace) })
                SupervisorCore.Proxy.AddType(typ);
            int oidRady;
            using (var s = SupervisorCore.GetSession())
            {
                // The series is tied to the invoice type through a DataInfo over an XPObjectType
                // named by the invoice class's assembly and full name.
                var typFaktury = new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(FakturaVystavena).Assembly.GetName().Name, typeof(FakturaVystavena).FullName) };
                var rok = new UcetniRok(s) { Rok = "2026", DatumOd = new DateTime(2026, 1, 1), DatumDo = new DateTime(2026, 12, 31) };
                // Invoice numbers from 1 to 999 in the 2026 accounting year. The first invoice of
                // this unused series is expected to get number 1.
                var rada = new RadaDokladu(s) { Rada = "FV", CisloOd = 1, CisloDo = 999, TypDokladu = typFaktury, UcetniRok = rok };
                var role = new Role(s) { Nazev = "Fakturace", JeAdministrator = true };
                var uzivatel = new Uzivatel(s) { Name = "fakturant", Password = "heslo", Role = role };
                s.Save(new object[] { typFaktury.XPObjectType, typFaktury, rok, rada, role, uzivatel });
                oidRady = rada.Oid;
            }
            // The login must succeed for the saved user and password before the data space is
            // opened.
            Assert.True(new SupervisorKlasikCore().Login("fakturant", "heslo"));

            using (var prostor = new DatovyProstor<FakturaVystavena>("test"))
            {
                var rada = prostor.Session.GetObjectByKey<RadaDokladu>(oidRady);
                // The invoice is created from the series in the data space's session; the
                // assertion checks that an invoice came back.
                var faktura = Doklad.Poridit<FakturaVystavena>(rada);
                Assert.NotNull(faktura);
                var dph = new SkupinaDPH(prostor.Session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba };
                faktura.Radky.Add(new RadekFakturyVystavene(prostor.Session) { Mnozstvi = 2, Cena = 500m, SkupinaDPH = dph });

                // Two pieces at 500.00 give 1000.00 without VAT, and 21 % of that is 210.00.
                faktura.PrepoctiDoklad();

                Assert.Equal(1, faktura.Cislo);
                Assert.Equal(1000m, faktura.CastkaBezDPH);
                Assert.Equal(210m, faktura.CastkaDPH);

                // No payment method is set, so Save returns false. The data space keeps the
                // exception, whose message names způsob úhrady.
                Assert.False(prostor.Save());
                Assert.Contains("způsob úhrady", prostor.Exception?.Message);
            }
        }

        [Fact]
        public void DmsImportReportsErrorsWhenAnInvoiceOfTheFileIsAlreadyInTheErp()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var s = SupervisorCore.GetSession())
            {
                // Invoice 9100 is already in the store before the import runs.
                var importovana = new FakturaVystavena(s) { Cislo = 9100 };
                s.Save(importovana);
            }
            var soubor = Path.GetTempFileName();
            File.WriteAllText(soubor, "<DATA />");
            try
            {
                // Invoice 9100 was imported before and is refused; the next one, 9200, goes through.
                string protokol = "";
                // The file holds only an empty DATA root. The protocol gets one entry per invoice
                // number, and the result is false because 9100 fails.
                bool vseProbehlo = ChovaniFakturyVystavene.ImportFakturzDMS(new List<int> { 9100, 9200 }, soubor, ref protokol);

                Assert.Contains("FV9100 - chyba:faktura v ERP již existuje", protokol);
                Assert.Contains("FV9200 - OK", protokol);
                Assert.False(vseProbehlo);
            }
            finally
            {
                // The temporary file is deleted whether the assertions pass or not.
                File.Delete(soubor);
            }
        }

        [Fact]
        public void AYearlyAccrualOfAPeriodWithinOneYearKeepsTheWholeAmountOnTheLineWithNoZeroPricedLine()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using var prostor = new DatovyProstor<FakturaVystavena>("test");
            var faktura = new FakturaVystavena(prostor.Session);
            var radek = new RadekFakturyVystavene(prostor.Session) { Text = "Nájem", Mnozstvi = 1, Cena = 1200m };
            faktura.Radky.Add(radek);

            // "Počet let" 1 from 1 January sets "Datum do" to 1 January of the next year: the period is the one year 2026.
            using var dialog = new DialogCasoveRozliseni { fv = faktura, rfv = radek, typdokladu = faktura, DataSpace = prostor };
            string protokol = "";
            // The rows are one year, 1200.00 as the amount, and the period from 1 January 2026 to
            // 1 January 2027.
            dialog.ProvedRozpisRoky(1, 1200m, new DateTime(2026, 1, 1), new DateTime(2027, 1, 1), faktura, ref protokol);

            // The invoice must still hold exactly its one line, at 1200.00, with no zero-priced
            // line added.
            var zapsany = Assert.Single(faktura.Radky);
            Assert.Equal(1200m, zapsany.Cena);
        }

        [Fact]
        public void TheEpcPaymentCodeCarriesTheIbanWithoutSpacesAndTheMessageAsPaymentText()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var s = SupervisorCore.GetSession())
            {
                var ucet = new BankovniUcet(s) { IBAN = "AT61 1904 3002 3457 3201" };
                var mena = new Mena(s) { ISOKod = "EUR" };

                // The EPC text is split at newline characters: index 6 holds the IBAN with its
                // spaces removed, and index 7 the currency followed by the amount with two
                // decimals.
                string[] radky = SpolecneFunkce.DejEpcQrKodPlatby(ucet, "Dílna Rybář", "Záloha na regál", 120m, mena, "").Split('\n');

                Assert.Equal("AT611904300234573201", radky[6]);
                Assert.Equal("EUR120.00", radky[7]);
                // Line 11 is the text the payer's bank shows; line 12 is a note to the payer's app.
                Assert.Equal(11, radky.Length);
                Assert.Equal("Záloha na regál", radky[10]);
            }
        }

        [Fact]
        public void AFakturoidInvoiceLineWithAFractionalVatRateIsReadWithItsRate()
        {
            // The JSON rate of 20.5 must come through as 20.5.
            var radek = Newtonsoft.Json.JsonConvert.DeserializeObject<Alvilia.Komunikace.FakturoidInvoiceLineDto>("{\"name\":\"Konzultace\",\"quantity\":1.0,\"vat_rate\":20.5}");

            Assert.Equal(20.5, radek.VatRate);
        }
    }
}
