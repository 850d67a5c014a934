using System;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Accounting documents in a session of the in-memory store: the totals of a received invoice
    /// from its VAT lines, the header check of an issued invoice, and the working days a leave takes.
    /// </summary>
    [Collection("SupervisorCore")]
    public class UcetniDokladyTests
    {
        [Fact]
        public void ReceivedInvoiceTotalsItsVatLinesWithoutTheReverseChargeTax()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zakladni = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba };
                var prenesena = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, JePrenesenaDanovaPovinnost = true };
                var faktura = new FakturaDosla(session) { ZpusobPorizeni = ZpusobPorizeniFDEnum.Zápis_DPH };
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = zakladni, ZakladCM = 1000m, DanOdpocetCM = 210m });
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = prenesena, ZakladCM = 500m, DanOdpocetCM = 105m });

                faktura.PrepoctiSouctyDPH();

                // The reverse-charge tax is not paid to the supplier, so only 210.00 counts; the
                // invoice entered by its VAT lines gets a line that carries the whole base.
                Assert.Equal(1500m, faktura.CastkaBezDPH);
                Assert.Equal(210m, faktura.CastkaDPH);
                Assert.Equal(1500m, faktura.Radky.Sum(x => x.Castka));
            }
        }

        [Fact]
        public void IssuedInvoiceWithoutPaymentMethodIsRefused()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var faktura = new FakturaVystavena(session) { KurzMeny = 1 };

                var chyby = FakturaVystavenaValidace.ChybyPovinnychUdajuHlavicky(faktura).ToList();

                Assert.Contains("Nazadán způsob úhrady", chyby);
                Assert.DoesNotContain("Nazadán kurz měny", chyby);
            }
        }

        [Fact]
        public void LeaveTakesWeekdaysWithoutHolidaysOrOnlyThePlannedShifts()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var bezSmen = new Osoba(session);
                var seSmenami = new Osoba(session);
                var stedryDen = new StatniSvatek(session) { Datum = new DateTime(2026, 12, 24), Nazev = "Štědrý den" };
                var svatek = new StatniSvatek(session) { Datum = new DateTime(2026, 12, 25), Nazev = "1. svátek vánoční" };
                var smena = new PracovniSmena(session) { Subjekt = seSmenami, ZakladniDobaOd = new DateTime(2027, 1, 4, 6, 0, 0), DenniFond = 8 };
                var volno = new PracovniSmena(session) { Subjekt = seSmenami, ZakladniDobaOd = new DateTime(2027, 1, 5, 6, 0, 0), DenniFond = 0 };
                session.Save(new object[] { bezSmen, seSmenami, stedryDen, svatek, smena, volno });

                var dny = new PracovniDnyDovolene(session, new[] { bezSmen.Oid, seSmenami.Oid }, new DateTime(2026, 12, 1), new DateTime(2027, 1, 31));

                // 21.–27. 12.: five weekdays, two of them holidays.
                Assert.Equal(3m, dny.SumaDnu(bezSmen.Oid, new DateTime(2026, 12, 21), new DateTime(2026, 12, 27), false));
                // 4.–8. 1.: the month has shifts, so only the 4th with its working-time fund counts.
                Assert.Equal(1m, dny.SumaDnu(seSmenami.Oid, new DateTime(2027, 1, 4), new DateTime(2027, 1, 8), false));
            }
        }
    }
}
