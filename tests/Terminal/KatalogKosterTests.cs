/*
 * Connects to a separate database and seeds a product type with code 30 and a product of that
 * type. It then applies a loading strategy to Produkt.Typ2 on the shared session dictionary and
 * queries products by their type's code through a TS session. The product must still be found with
 * its Typ2 readable. The finally block restores the system session, takes the change off the
 * dictionary's member and reconnects to the database the process used before.
 */
using System.Linq;
using System.Reflection;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Terminal
{
    /// <summary>
    /// The terminal's casings catalogue (katalogKEX) finds the casing the host seeds, also after a data space's loading
    /// strategy has delayed the product's Typ2 in the sessions' dictionary.
    /// </summary>
    [Collection("SupervisorCore")]
    public class KatalogKosterTests
    {
        [Fact]
        public void ACasingIsFoundByItsTypeAfterALoadingStrategyDelayedTheType()
        {
            var server = SupervisorCore.ServerName;
            var database = SupervisorCore.DatabaseName;
            // The member info is kept so the finally block can take the DelayedAttribute off it,
            // since the session dictionary is shared with later tests.
            var typ2 = SupervisorCore.SessionDictionary.GetClassInfo(typeof(Produkt)).GetMember(nameof(Produkt.Typ2));
            // The process's system session stays on the database it was first opened on.
            var systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", BindingFlags.NonPublic | BindingFlags.Static);
            var systemSession = systemova.GetValue(null);
            try
            {
                new SupervisorKlasikCore().ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "localhost", "KatalogKoster", null, null,
                    DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                using (var session = SupervisorCore.GetSession())
                {
                    var kostry = new Typ2Produktu(session) { Kod = "30", Nazev = "Kostry" };
                    kostry.Save();
                    new Produkt(session) { Kod = "K315", Nazev = "Kostra 315/80 R22,5", Typ2 = kostry }.Save();
                }
                new DataLoadingStrategy(SupervisorCore.SessionDictionary).SetStrategy(typeof(Produkt), nameof(Produkt.Typ2), -1, false);

                using (var session = SupervisorCore.GetTSSession())
                {
                    // Filters across the reference on the type's code, 30 or 40. Only K315 has a
                    // type, and its code is 30, so exactly one product is expected.
                    var kostry = session.Query<Produkt>().Where(x => x.Typ2 != null && (x.Typ2.Kod == "30" || x.Typ2.Kod == "40")).ToList();
                    Assert.Equal("K315", Assert.Single(kostry).Kod);
                    Assert.Equal("30", kostry[0].Typ2.Kod);
                }
            }
            finally
            {
                systemova.SetValue(null, systemSession);
                typ2.RemoveAttribute(typeof(DelayedAttribute));
                // The connection is closed before reconnecting to the saved server and database.
                SupervisorCore.DisconnectFromDatabase();
                new SupervisorKlasikCore().ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null,
                    DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
            }
        }
    }
}
