/*
 * Checks how the terminal's per-invoice payment state changes when a payment is recorded, when a
 * storno is made, and when an abort leaves the result unconfirmed. Each test builds its own
 * StavPlatbyTerminalu, so the cases share no state.
 */
using Alvilia.Komunikace;
using Alvilia.Win;
using Xunit;

namespace Torravio.Tests.Terminal
{
    /// <summary>The payment state the terminal keeps per invoice between runs of its payment dialog.</summary>
    public class StavPlatbyTerminaluTests
    {
        [Fact]
        public void PartialApprovalCountsWhatTheTerminalApprovedAndAStornoTakesItBack()
        {
            var stav = new StavPlatbyTerminalu();
            var odpoved = new PlatebniOdpoved { Castka = 600m, ReferenceProStorno = "R1" };

            stav.NastavPosledniTransakci(odpoved, 600m);
            // ZaznamenejPlatbu is given 1000 while the response's Castka is 600, and the total
            // counts 600: the amount the response carries, not the amount passed in.
            stav.ZaznamenejPlatbu(odpoved, 1000m);

            Assert.Equal(600m, stav.CelkemZaplaceno);
            Assert.True(stav.ZaplacenoUspesne);
            Assert.Same(odpoved, stav.UhradaProStorno);

            // ZaznamenejStorno returns the amount taken back (600), and then the total, the
            // success flag and the storno reference are all cleared.
            Assert.Equal(600m, stav.ZaznamenejStorno());
            Assert.Equal(0m, stav.CelkemZaplaceno);
            Assert.False(stav.ZaplacenoUspesne);
            Assert.Null(stav.ReferenceProStorno);
        }

        [Fact]
        public void AnUnconfirmedAbortLeavesTheResultUnverifiedUntilTheLastTransactionIsKnown()
        {
            var stav = new StavPlatbyTerminalu();

            stav.OznacNejistyVysledek();
            Assert.False(stav.VysledekOveren);

            // Called with no second argument after OznacNejistyVysledek, this makes the result
            // verified and gives the amount for a storno. No payment is recorded, so
            // UhradaProStorno stays null, unlike the first test.
            stav.NastavPosledniTransakci(new PlatebniOdpoved { Castka = 250m, ReferenceProStorno = "R2" });
            Assert.True(stav.VysledekOveren);
            Assert.Equal(250m, stav.CastkaProStorno);
            Assert.Null(stav.UhradaProStorno);
        }
    }
}
