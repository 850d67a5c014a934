/*
 * Builds the minimum records for issuing an invoice in an in-memory store: document type,
 * accounting year, number series, an administrator user, a cash payment method and the owner
 * company with its seat. The test then logs in and creates a one-line invoice in the FI series. It
 * recalculates the invoice, exports it into a fresh temporary folder and reads the file back, in
 * that order. The records are saved in one session and reloaded by Oid in the DatovyProstor
 * session.
 */
using System;
using System.IO;
using System.Linq;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    /// <summary>
    /// An issued invoice exported to an ISDOC file the way the program sends it (ISDOC.ExportFaktury) and read
    /// back by the import's reader (ISDOC.LoadInvoice) keeps its number, totals, VAT summary and lines.
    /// </summary>
    [Collection("SupervisorCore")]
    public class ISDOCTests
    {
        [Fact]
        public void IssuedInvoiceExportedToIsdocReadsBackWithItsNumberAndTotals()
        {
            // Switched on before the first session below is opened.
            SupervisorCore.UseInMemoryDataStore = true;
            // ??= keeps an implementation that another test in the same collection has already
            // set.
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            // The validation types for the issued invoice and its lines are registered with the
            // proxy before any invoice is created.
            foreach (var typ in new[] { typeof(FakturaVystavenaValidace), typeof(RadekFakturyVystaveneValidace) })
                SupervisorCore.Proxy.AddType(typ);
            int oidRady, oidUhrady;
            using (var s = SupervisorCore.GetSession())
            {
                // This DataInfo wraps the XPObjectType of FakturaVystavena and serves as the
                // document type of the FI series.
                var typFaktury = new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(FakturaVystavena).Assembly.GetName().Name, typeof(FakturaVystavena).FullName) };
                var rok = new UcetniRok(s) { Rok = "2032", DatumOd = new DateTime(2032, 1, 1), DatumDo = new DateTime(2032, 12, 31) };
                var rada = new RadaDokladu(s) { Rada = "FI", CisloOd = 1, CisloDo = 999, TypDokladu = typFaktury, UcetniRok = rok };
                var role = new Role(s) { Nazev = "Fakturace ISDOC", JeAdministrator = true };
                var uzivatel = new Uzivatel(s) { Name = "isdoc", Password = "heslo", Role = role };
                var hotove = new ZpusobUhrady(s) { Kod = "HOT", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Hotově };
                var majitel = new Firma(s) { Nazev = "Torravio s.r.o.", Ico = "12345678", Dic = "CZ12345678" };
                majitel.VychoziVazba.Sidlo = new PostovniAdresa(s) { Obec = "Brno", Ulice = "Masarykova", PSC = "60200" };
                // Everything is saved in one call, including the XPObjectType, the seat address
                // and the default link that the Firma depends on.
                s.Save(new object[] { typFaktury.XPObjectType, typFaktury, rok, rada, role, uzivatel, hotove, majitel.Sidlo, majitel.VychoziVazba, majitel });
                // The Oids are copied out because these objects belong to a session that is
                // disposed before the invoice is created.
                oidRady = rada.Oid;
                oidUhrady = hotove.Oid;
            }
            Assert.True(new SupervisorKlasikCore().Login("isdoc", "heslo"));
            // The supplier identification read back at the end, 12345678, matches both this
            // licence ICO and the owner Firma's Ico.
            SupervisorKlasikCore.ProstrediUzivatele.IcoMajiteleLicence = "12345678";

            // A GUID in the folder name keeps runs from sharing a folder.
            string adresar = Path.Combine(Path.GetTempPath(), "isdoc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(adresar);
            using (var prostor = new DatovyProstor<FakturaVystavena>("test"))
            {
                var faktura = Doklad.Poridit<FakturaVystavena>(prostor.Session.GetObjectByKey<RadaDokladu>(oidRady));
                faktura.ZpusobUhrady = prostor.Session.GetObjectByKey<ZpusobUhrady>(oidUhrady);
                var dph = new SkupinaDPH(prostor.Session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, JePovinnost = true };
                // Two units at 500 with 21 % VAT give 1000 without tax, 210 tax and 1210 with tax,
                // which are the totals asserted after the read-back.
                faktura.Radky.Add(new RadekFakturyVystavene(prostor.Session) { Mnozstvi = 2, Cena = 500m, SkupinaDPH = dph });
                faktura.PrepoctiDoklad();

                // ExportFaktury returns true on success and gives the written file's path through
                // soubor.
                Assert.True(ISDOC.ExportFaktury(faktura.Oid, out string soubor, null, "1", adresar, null, faktura));

                ISDOCNet.Invoice nactena;
                using (var stream = File.OpenRead(soubor))
                    nactena = ISDOC.LoadInvoice(stream);

                Assert.Equal(faktura.EvidencniCisloDD, nactena.ID);
                // The first number of the FI series, which starts at 1, comes out as "1".
                Assert.Equal("1", nactena.ID);
                Assert.Equal(1000m, nactena.LegalMonetaryTotal.TaxExclusiveAmount);
                Assert.Equal(1210m, nactena.LegalMonetaryTotal.TaxInclusiveAmount);
                // The payable amount is the total with tax plus the invoice's rounding amount,
                // whatever the recalculation set it to.
                Assert.Equal(1210m + faktura.CastkaZaokrouhleni, nactena.LegalMonetaryTotal.PayableAmount);
                var sazba = Assert.Single(nactena.TaxTotal.TaxSubTotal);
                Assert.Equal(1000m, sazba.TaxableAmount);
                Assert.Equal(210m, sazba.TaxAmount);
                Assert.Equal(21m, sazba.TaxCategory.Percent);
                var radek = Assert.Single(nactena.InvoiceLines);
                Assert.Equal(2m, radek.InvoicedQuantity.Value);
                Assert.Equal("12345678", nactena.AccountingSupplierParty.Party.PartyIdentification.ID);
            }
            Directory.Delete(adresar, true);
        }
    }
}
