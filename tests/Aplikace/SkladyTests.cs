using System;
using System.Linq;
using Alvilia.Aplikace;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Stock rules that rest on plain numbers: the cost split of a disassembly, the serial numbers of
    /// copied order lines and what the managed warehouse counts as available for an order.
    /// </summary>
    public class SkladyTests
    {
        [Fact]
        public void DisassemblyCostIsSplitByWeightsAndTheLastShareTakesTheRest()
        {
            decimal[] castky = Prevodka.RozdelCastkuRozborky(100m, new[] { 1m, 1m, 1m });

            Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, castky);
            Assert.Equal(100m, castky.Sum());
        }

        [Fact]
        public void DisassemblyRefusesAWeightThatIsNotPositive()
        {
            Assert.Throws<ArgumentException>(() => Prevodka.RozdelCastkuRozborky(100m, new[] { 2m, 0m }));
        }

        [Fact]
        public void CopiedSeriesCountUpFromTheTemplateKeepingItsWidth()
        {
            Assert.Equal(new[] { "AB010", "AB011", "AB012" }, KopirovaniSeriiObjednavky.PripravCisla("AB009", 3));
            Assert.Equal(new[] { "10" }, KopirovaniSeriiObjednavky.PripravCisla("9", 1));
        }

        [Fact]
        public void ASerialNumberWithoutTrailingDigitsCannotBeCopied()
        {
            Assert.Throws<InvalidOperationException>(() => KopirovaniSeriiObjednavky.PripravCisla("ABC", 2));
        }

        [Fact]
        public void StockOnALocationReservedForAnotherOrderIsHeldBack()
        {
            var karta = new BLRizenySklad.RizenySkladState.SkladovaKartaStav
            {
                zustatek = 10,
                jizByloPouzito = 2,
                zustatkyNaLokacich = new[]
                {
                    new BLRizenySklad.RizenySkladState.SkladovaKartaLokace { objednavka = 7, zustatek = 3 },
                    new BLRizenySklad.RizenySkladState.SkladovaKartaLokace { objednavka = 5, zustatek = 4 },
                },
            };

            Assert.Equal(5, karta.skladem(5));
            Assert.Equal(4, karta.skladem(7));
        }

        [Fact]
        public void AnOrderIsPickedFromItsBlockedWarehouseElseItsOwnOneFirst()
        {
            var wms = new BLRizenySklad.RizenySkladState { dostupneSklady = new[] { 1, 2, 3 } };
            var objednavka = new BLRizenySklad.RizenySkladState.Objednavka
            {
                wms = wms,
                lzeVybavitZJinychSkladu = true,
                pozadavky = new[] { new BLRizenySklad.RizenySkladState.Pozadavek { skladoid = 2 } },
            };

            Assert.Equal(new[] { 2, 1, 3 }, objednavka.skladyZeKterychLzeVybavitObjednavku.ToArray());

            objednavka.skladBlokace = 3;
            Assert.Equal(new[] { 3 }, objednavka.skladyZeKterychLzeVybavitObjednavku.ToArray());
        }
    }
}
