/*
 * Exercises SupervisorKlasikCore over the in-memory store. It covers Login against a stored user,
 * the rename of task names reached through SupervisorCore.GetNewName, and the matching rules of
 * Serializace.ExactQuery. Tests that change process-wide state, either the signed-in user
 * environment or SupervisorCore.ApplicationSupervisor, put it back in finally because the
 * SupervisorCore collection shares that state.
 */
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The business layer's supervisor: signing a user in against the users in the in-memory store, and the
    /// names of tasks carried over from older versions.
    /// </summary>
    [Collection("SupervisorCore")]
    public class SupervisorKlasikCoreTests
    {
        [Fact]
        public void LoginSignsInTheUserOfThatNameOnlyWithHisPassword()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                // The password mixes upper and lower case, so the next check can differ from it
                // only in case.
                var uzivatel = new Uzivatel(session) { Name = "novak.login", Password = "Tajne-1" };
                session.Save(uzivatel);
                oid = uzivatel.Oid;
            }
            var supervisor = new SupervisorKlasikCore();
            try
            {
                // Only the case of one letter differs, and the login is refused, so the password
                // comparison is case-sensitive.
                Assert.False(supervisor.Login("novak.login", "tajne-1"));
                // The correct password with an unknown user name is refused as well.
                Assert.False(supervisor.Login("svoboda.login", "Tajne-1"));
                // Failed logins must not leave the stored user's oid in the user environment.
                Assert.NotEqual(oid, SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele);

                Assert.True(supervisor.Login("novak.login", "Tajne-1"));
                Assert.Equal(oid, SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele);
                Assert.Equal("novak.login", Uzivatel.PrihlasenehyUzivatel.Name);
            }
            finally
            {
                // Clears the process-wide user environment that the successful login filled.
                SupervisorKlasikCore.ResetProcessUserEnvironment();
            }
        }

        [Fact]
        public void ATaskNameOfAnOlderVersionIsLookedUpUnderItsNewName()
        {
            var previous = SupervisorCore.ApplicationSupervisor;
            // GetNewName is called with this supervisor installed, and the previous supervisor is
            // restored in finally.
            SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
            try
            {
                // An old task name maps to its new one, and a name that is already current comes
                // back unchanged.
                Assert.Equal("knihaEmailovaZprava", SupervisorCore.GetNewName("KnihaEmailu"));
                Assert.Equal("knihaFakturaVystavena", SupervisorCore.GetNewName("knihaFakturaVystavena"));
            }
            finally
            {
                SupervisorCore.ApplicationSupervisor = previous;
            }
        }

        [Fact]
        public void AStoredLayoutIsFoundByNameClassVariantKindAndUser()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var uzivatel = new Uzivatel(session) { Name = "dvorak.sestavy" };
                var podnikova = new Serializace(session) { Nazev = "Faktura#1", Trida = "tisk.ex", Varianta = "FV" };
                // The four layouts share name and class and differ by system flag, owner and
                // variant.
                var systemova = new Serializace(session) { Nazev = "Faktura#1", Trida = "tisk.ex", Varianta = "FV", Systemove = true };
                var uzivatelska = new Serializace(session) { Nazev = "Faktura#1", Trida = "tisk.ex", Varianta = "FV", Uzivatel = uzivatel };
                var jinaVarianta = new Serializace(session) { Nazev = "Faktura#1", Trida = "tisk.ex", Varianta = "FP" };
                session.Save(new object[] { uzivatel, podnikova, systemova, uzivatelska, jinaVarianta });

                // With true and no user, only the layout that is neither system nor owned by a
                // user matches.
                Assert.Equal(new[] { podnikova }, Serializace.ExactQuery("Faktura#1", "tisk.ex", "FV", true, null, session).ToArray());
                // With false, the system layout is selected instead.
                Assert.Equal(new[] { systemova }, Serializace.ExactQuery("Faktura#1", "tisk.ex", "FV", false, null, session).ToArray());
                // Passing a user name selects that user's own layout.
                Assert.Equal(new[] { uzivatelska }, Serializace.ExactQuery("Faktura#1", "tisk.ex", "FV", true, "dvorak.sestavy", session).ToArray());
                // The overload without flag and user returns all three layouts of variant FV and
                // leaves out the FP one.
                Assert.Equal(3, Serializace.ExactQuery("Faktura#1", "tisk.ex", "FV", session).Count());
            }
        }
    }
}
