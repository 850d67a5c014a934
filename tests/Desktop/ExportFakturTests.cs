using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Win.Controls;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>Faktury vystavené → Export of the invoice chosen in the list, to Pohoda and to ISDOC; an ISDOC file read into a received invoice.</summary>
    [Collection("SupervisorCore")]
    public class ExportFakturTests
    {
        /// <summary>An issued invoice in March (the VAT tests' months stay as they are); the book's list positioned on it.</summary>
        private static FormKnihaFakturVystavenych VybranaFaktura(SpustenyDesktop desktop, out FakturaVystavena faktura)
        {
            Fakturace.Zaloz((typeof(FakturaVystavena), "FU", 501));
            using (var prostor = new DatovyProstor<FakturaVystavena>())
            {
                faktura = Fakturace.Vystav(prostor, "FU", 3, (1000m, "21"));
                // Paid by transfer to the company's account the user picks on the invoice.
                faktura.BankovniUcet = new BankovniUcet(prostor.Session) { Cislo = "2900123456", KodBanky = "2010" };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            return Fakturace.Kniha(desktop, faktura.Cislo);
        }

        /// <summary>
        /// The list's context menu (a right click on the invoice's row) Export → "Export do POHODY" into the folder set for it
        /// (path code ExportFV_POHODA): the data pack holds the invoice, its number, date, customer, row and totals.
        /// </summary>
        [Fact]
        public void TheInvoiceChosenInTheBookIsExportedToAPohodaDataPack()
        {
            using var desktop = new SpustenyDesktop();
            string slozka = Path.Combine(Path.GetTempPath(), "pohoda-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            using (var s = SupervisorCore.GetSession())
            {
                foreach (var cesta in s.Query<CestaKSouboru>().Where(x => x.Kod == "ExportFV_POHODA").ToList()) cesta.Delete();
                new CestaKSouboru(s) { Kod = "ExportFV_POHODA", Cesta = slozka }.Save();
            }
            try
            {
                var kniha = VybranaFaktura(desktop, out var faktura);
                SpustenyDesktop.KlikniVTabulce(kniha, "Export", "Export do POHODY");

                Assert.Equal("Export do XML Pohody byl dokončen.", desktop.Program.Hlaseni.Last());
                XNamespace inv = "http://www.stormware.cz/schema/version_2/invoice.xsd", typ = "http://www.stormware.cz/schema/version_2/type.xsd";
                var doklad = Assert.Single(XDocument.Load(Directory.GetFiles(slozka).Single()).Descendants(inv + "invoice"));
                string Hodnota(XNamespace ns, string prvek) => (string)doklad.Descendants(ns + prvek).Single();
                // Its number, date, customer, row and the row's amounts.
                Assert.Equal(faktura.Cislo.ToString(), Hodnota(typ, "numberRequested"));
                Assert.Equal(faktura.DUZP.ToString("yyyy-MM-dd"), Hodnota(inv, "dateTax").Substring(0, 10));
                Assert.Equal(("Odběratel s.r.o.", "12345678"), (Hodnota(typ, "company"), Hodnota(typ, "ico")));
                Assert.Equal("Zboží 21", Hodnota(inv, "text"));
                Assert.Equal((1000m, 210m), ((decimal)doklad.Descendants(typ + "price").Single(), (decimal)doklad.Descendants(typ + "priceVAT").Single()));
                Assert.Equal(1210m, (decimal)doklad.Descendants(typ + "priceHighSum").Single());
            }
            finally
            {
                Directory.Delete(slozka, true);
            }
        }

        /// <summary>
        /// Export → "Export do ISDOC", Uložit in its dialog (the folder set for it, path code isdoc_export): the invoice's
        /// ISDOC file; Faktury došlé → new received invoice → "Import ISDOC", the file picked: the invoice read from it.
        /// </summary>
        [Fact]
        public void TheInvoiceChosenInTheBookIsExportedToIsdocAndTheFileReadIntoAReceivedInvoice()
        {
            using var desktop = new SpustenyDesktop();
            Fakturace.Zaloz((typeof(FakturaDosla), "FD", 1));
            string slozka = Path.Combine(Path.GetTempPath(), "isdoc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            using (var s = SupervisorCore.GetSession())
            {
                foreach (var cesta in s.Query<CestaKSouboru>().Where(x => x.Kod == "isdoc_export").ToList()) cesta.Delete();
                new CestaKSouboru(s) { Kod = "isdoc_export", Cesta = slozka }.Save();
                // The seller is the program's own company (the licence owner's IČO), with its seat in the address book.
                var majitel = s.Query<Firma>().First(x => x.Ico == SupervisorKlasikCore.IcoMajiteleLicence);
                majitel.VychoziVazba.Sidlo ??= new PostovniAdresa(s) { Obec = "Brno", Ulice = "Masarykova", PSC = "60200" };
                s.Save(new object[] { majitel.Sidlo, majitel.VychoziVazba, majitel });
            }
            try
            {
                var kniha = VybranaFaktura(desktop, out var faktura);
                using (Obsluha.Stiskni("Uložit"))
                    SpustenyDesktop.KlikniVTabulce(kniha, "Export", "Export do ISDOC");
                string soubor = Directory.GetFiles(slozka).Single();
                Assert.Equal(faktura.ThisString + ".ISDOC", Path.GetFileName(soubor));
                // The file's total VAT is the sum of its VAT rows.
                XNamespace isdoc = ISDOCNet.Invoice.IsdocNamespace;
                var dan = XDocument.Load(soubor).Root.Element(isdoc + "TaxTotal");
                Assert.Equal(210m, (decimal)dan.Element(isdoc + "TaxAmount"));
                Assert.Equal((decimal)dan.Element(isdoc + "TaxAmount"), dan.Elements(isdoc + "TaxSubTotal").Sum(x => (decimal)x.Element(isdoc + "TaxAmount")));

                var form = Obsluha.Novy<FormDokladFakturaDosla>(desktop.Otevri("KnihaFakturDoslych"), typeof(FakturaDosla));
                using (Obsluha.VyberSoubor(soubor, "Open"))
                    SpustenyDesktop.Klikni(form, "Import ISDOC");
                // The card shows what was read, each field under its caption.
                var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == form);
                string Pole(string nazev) => SpustenyDesktop.Prvky(okno).OfType<BaseEdit>().Single(x => ((x as AXTextEdit)?.AXComponent ?? (x as AXHledacekEdit)?.AXComponent)?.FieldName == nazev).Text;
                Assert.Equal(new[] { "Odběratel s.r.o.", faktura.EvidencniCisloDD, "1210.00" }, new[] { "Subjekt", "EvidencniCisloDD", "CastkaPredpis" }.Select(Pole));
                Assert.Subset(SpustenyDesktop.Prvky(okno).OfType<Label>().Where(x => x.Visible).Select(x => x.Text).ToHashSet(), new HashSet<string> { "Subjekt", "Ev.číslo DD", "Částka předpis" });
            }
            finally
            {
                Directory.Delete(slozka, true);
            }
        }
    }
}
