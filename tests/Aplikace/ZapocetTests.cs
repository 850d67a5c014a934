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
                var radek = new RadekZapoctu(session) { CastkaZbyvaPred = 1200m };
                radek.Zapocist = true;
                radek.Castka = 450m;
                session.Save(radek);
                oid = radek.Oid;
            }

            using (var session = SupervisorCore.GetSession())
            {
                var radek = session.GetObjectByKey<RadekZapoctu>(oid);

                Assert.Equal(750m, radek.CastkaZbyvaPo);
                Assert.True(radek.Zapocist);
                var nalezene = new XPCollection<RadekZapoctu>(session, CriteriaOperator.Parse("Zapocist And CastkaZbyvaPo = ?", 750m));
                Assert.Contains(nalezene, x => x.Oid == oid);
            }
        }
    }
}
