/*
 * Saves set-off lines and reloads them, and picks ledger items on them. The first test saves a
 * line, then opens a fresh session to read it back by key and to query it through its computed
 * members. The second test, in a data space, picks one ledger item, clears it and picks another,
 * then checks the movement the line holds. Both tests set the static in-memory flag before opening
 * any session.
 */
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>A set-off line kept in the store: reloaded in a new session, its persistent aliases compute the rest.</summary>
    [Collection("SupervisorCore")]
    public class ZapocetTests
    {
        [Fact]
        public void SetOffLineReloadedInANewSessionComputesWhatRemainsAndIsFoundByItsAlias()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                // The amount remaining before is 1200 and the set-off amount is 450, so 1200 − 450
                // gives the expected 750 after.
                var radek = new RadekZapoctu(session) { CastkaZbyvaPred = 1200m };
                radek.Zapocist = true;
                radek.Castka = 450m;
                session.Save(radek);
                oid = radek.Oid;
            }

            // A new session loads the line from the store instead of reusing the object from the
            // first session.
            using (var session = SupervisorCore.GetSession())
            {
                var radek = session.GetObjectByKey<RadekZapoctu>(oid);

                Assert.Equal(750m, radek.CastkaZbyvaPo);
                Assert.True(radek.Zapocist);
                // The criteria name Zapocist and CastkaZbyvaPo, and the parameter 750 is bound to
                // the question mark.
                var nalezene = new XPCollection<RadekZapoctu>(session, CriteriaOperator.Parse("Zapocist And CastkaZbyvaPo = ?", 750m));
                Assert.Contains(nalezene, x => x.Oid == oid);
            }
        }

        [Fact]
        public void LedgerItemClearedAndPickedAgainGetsALiveMovement()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The validation type is added to the proxy before the data space is created.
            SupervisorCore.Proxy.AddType(typeof(RadekZapoctuValidace));
            using (var prostor = new DatovyProstor<VzajemnyZapocet>((string)null))
            {
                var s = prostor.Session;
                var prvni = new PolozkaSaldokonta(s) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, VariabilniSymbol = "2026301", CastkaPredpis = 300m };
                var druha = new PolozkaSaldokonta(s) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, VariabilniSymbol = "2026302", CastkaPredpis = 400m };
                var radek = new RadekZapoctu(s);

                radek.PolozkaSalda = prvni;
                // The movement made for the first item is kept to check later that it was deleted.
                var puvodni = radek.PohybSaldokonta;
                radek.PolozkaSalda = null;
                // Clearing and then picking the second item must delete the first movement and
                // give a live one for the second item.
                radek.PolozkaSalda = druha;

                Assert.True(puvodni.IsDeleted);
                Assert.NotNull(radek.PohybSaldokonta);
                Assert.False(radek.PohybSaldokonta.IsDeleted);
                Assert.Same(druha, radek.PohybSaldokonta.PolozkaSalda);
            }
        }
    }
}
