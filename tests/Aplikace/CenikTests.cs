/*
 * Checks that Cenik.DejCenuPolozky returns a product's price when asked for mid-morning on the
 * last day of the price period. The product, period and price are saved in one session, and the
 * lookup runs in that same session.
 */
using System;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// A product's price from a price list, looked up for a moment within the list's period.
    /// </summary>
    [Collection("SupervisorCore")]
    public class CenikTests
    {
        [Fact]
        public void APriceListPeriodGivesItsPriceAllDayOnItsLastDay()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var cenik = new Cenik(session) { Kod = "CEN-BREZEN" };
                // PlatnyDo is a bare date, so it holds midnight at the start of the period's last
                // day.
                var obdobi = new CenikNaObdobi(session) { Cenik = cenik, PlatnyOd = new DateTime(2031, 3, 1), PlatnyDo = new DateTime(2031, 3, 31) };
                var produkt = new Produkt(session) { Kod = "CEN-LAMPA", Nazev = "Lampa" };
                var cena = new CenaProduktu(session) { CenikNaObdobi = obdobi, Cena = 249m };
                produkt.Ceny.Add(cena);
                session.Save(new object[] { cenik, obdobi, produkt, cena });

                // 10:30 lies after PlatnyDo's midnight, so the price is found only if the end is
                // compared by whole day.
                Assert.Equal(249m, Cenik.DejCenuPolozky(session, produkt, cenik, new DateTime(2031, 3, 31, 10, 30, 0)));
            }
        }
    }
}
