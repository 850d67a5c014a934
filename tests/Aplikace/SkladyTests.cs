/*
 * Calls stock logic directly with plain numbers, using little or no store. It covers
 * Prevodka.RozdelCastkuRozborky, KopirovaniSeriiObjednavky.PripravCisla, SkladovaKartaStav.skladem
 * and the warehouse order of an Objednavka. The image test reaches the non-public static
 * BLSklady.StahniExterniObrazky by reflection and only checks that the download finishes within
 * ten seconds.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Stock rules that rest on plain numbers: the cost split of a disassembly, the serial numbers of
    /// copied order lines, what the managed warehouse counts as available for an order and when the
    /// download of external images stops.
    /// </summary>
    [Collection("SupervisorCore")]
    public class SkladyTests
    {
        [Fact]
        public void DisassemblyCostIsSplitByWeightsAndTheLastShareTakesTheRest()
        {
            // Each of three equal weights is worth 33.333…, and the first two shares come out as
            // 33.33. The last share takes 100 − 66.66 = 33.34, so the sum stays exactly 100.
            decimal[] castky = Prevodka.RozdelCastkuRozborky(100m, new[] { 1m, 1m, 1m });

            Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, castky);
            Assert.Equal(100m, castky.Sum());
        }

        [Fact]
        public void DisassemblyRefusesAWeightThatIsNotPositive()
        {
            // A zero weight anywhere in the list makes the split throw ArgumentException.
            Assert.Throws<ArgumentException>(() => Prevodka.RozdelCastkuRozborky(100m, new[] { 2m, 0m }));
        }

        [Fact]
        public void CopiedSeriesCountUpFromTheTemplateKeepingItsWidth()
        {
            // The trailing number 009 + 1 = 10 is padded back to three digits, and the prefix is
            // kept: AB010, AB011, AB012.
            Assert.Equal(new[] { "AB010", "AB011", "AB012" }, KopirovaniSeriiObjednavky.PripravCisla("AB009", 3));
            // Here 9 + 1 needs two digits, so the template's width is a minimum and not a limit.
            Assert.Equal(new[] { "10" }, KopirovaniSeriiObjednavky.PripravCisla("9", 1));
        }

        [Fact]
        public void ASerialNumberWithoutTrailingDigitsCannotBeCopied()
        {
            // With no trailing digits there is nothing to count up, and the call throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => KopirovaniSeriiObjednavky.PripravCisla("ABC", 2));
        }

        [Fact]
        public void StockOnALocationReservedForAnotherOrderIsHeldBack()
        {
            // The card has a balance of 10 with 2 already used. It also holds 3 units on a
            // location tied to order 7 and 4 units on one tied to order 5.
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

            // For order 5: 10 − 2 − 3 held for order 7 = 5. For order 7: 10 − 2 − 4 held for order
            // 5 = 4.
            Assert.Equal(5, karta.skladem(5));
            Assert.Equal(4, karta.skladem(7));
        }

        [Fact]
        public void AnOrderIsPickedFromItsBlockedWarehouseElseItsOwnOneFirst()
        {
            // Warehouses 1, 2 and 3 are available. The order's only line asks for warehouse 2, and
            // picking from other warehouses is allowed.
            var wms = new BLRizenySklad.RizenySkladState { dostupneSklady = new[] { 1, 2, 3 } };
            var objednavka = new BLRizenySklad.RizenySkladState.Objednavka
            {
                wms = wms,
                lzeVybavitZJinychSkladu = true,
                pozadavky = new[] { new BLRizenySklad.RizenySkladState.Pozadavek { skladoid = 2 } },
            };

            // The line's own warehouse comes first, then the remaining available warehouses in
            // dostupneSklady order.
            Assert.Equal(new[] { 2, 1, 3 }, objednavka.skladyZeKterychLzeVybavitObjednavku.ToArray());

            // Once skladBlokace is set, that warehouse replaces the whole list.
            objednavka.skladBlokace = 3;
            Assert.Equal(new[] { 3 }, objednavka.skladyZeKterychLzeVybavitObjednavku.ToArray());
        }

        [Fact]
        public void AFullBatchOfExternalImagesThatAreAllAlreadyDownloadedEndsTheDownload()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var slozka = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "obrazky-" + Guid.NewGuid());
            using (var session = SupervisorCore.GetSession())
            {
                // A file of the URL kind whose version points at a local address. The file already
                // sits in the version's folder before the download starts.
                var soubor = new Soubor(session) { Nazev = "foto", Pripona = "jpg", Umisteni = Soubor.UmisteniSouboruEnum.URL };
                var verze = new VerzeSouboru(session) { Soubor = soubor, Url = "http://localhost:9/foto.jpg" };
                session.Save(new object[] { soubor, verze });
                // The record's folder already holds its file from an earlier run.
                var guidSlozka = System.IO.Path.Combine(slozka, verze.GUID.GUID.ToString());
                System.IO.Directory.CreateDirectory(guidSlozka);
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(guidSlozka, "foto.jpg"), new byte[] { 1 });
            }

            // The method is found among non-public static members by its (int, string) signature.
            var stahni = typeof(BLSklady).GetMethod("StahniExterniObrazky", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(int), typeof(string) }, null);
            // The call runs on the thread pool with a bounded wait, so a download that never ends
            // fails the test instead of hanging it. There is one record and 1 is passed as the int
            // argument, so the single batch is full and all of its files already exist.
            var beh = Task.Run(() => (Task)stahni.Invoke(null, new object[] { 1, slozka }));

            Assert.True(beh.Wait(TimeSpan.FromSeconds(10)));
            // The temporary folder is removed together with the file written into it.
            System.IO.Directory.Delete(slozka, true);
        }
    }
}
