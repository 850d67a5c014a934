using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Received orders in a session of the in-memory store: the quick e-mail of the order book fills the
    /// message the e-mail form has already created instead of adding a second one.
    /// </summary>
    [Collection("SupervisorCore")]
    public class ObjednavkyDosleTests
    {
        [Fact]
        public void TheQuickEmailFillsTheMessageTheFormCreated()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var objednavka = new ObjednavkaDosla(session) { HS_Obj = "E-1042" };
                var zprava = new EmailovaZprava(session);

                var vysledek = DatovyObjekt.OdesliEmail(objednavka, null, null,
                    x => "Informace o Vaší objednávce č. " + x.HS_Obj, zprava, objednavka);

                Assert.Same(zprava, vysledek);
                Assert.Equal("Informace o Vaší objednávce č. E-1042", zprava.Nazev);
                Assert.Same(objednavka, zprava.VazbaNaDoklad);
                Assert.True(zprava.OdeslatPresSMTPBranu);
            }
        }
    }
}
