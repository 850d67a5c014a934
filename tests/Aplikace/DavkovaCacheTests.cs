/*
 * Checks that preloading DavkovaCacheCiselnikuDokladu for a data space and a list of ZIP codes
 * lets an address rule find the district and region from memory. A region, district and ZIP code
 * are saved first in a separate session. The cache is then attached, and the address rule resolves
 * the ZIP code through it.
 */
using System;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The batch cache of code lists: districts and regions of the given ZIP codes are read once when
    /// the cache is attached, and lookups are then answered from memory.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DavkovaCacheTests
    {
        [Fact]
        public void AnAddressInTheBatchGetsItsDistrictFromTheLoadedZipCodes()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int okresOid, krajOid;
            using (var ciselniky = SupervisorCore.GetSession())
            {
                var kraj = new Kraj(ciselniky);
                var okres = new Okres(ciselniky) { Kraj = kraj };
                var psc = new PSC(ciselniky) { Psc = "11000", Okres = okres };
                ciselniky.Save(new object[] { kraj, okres, psc });
                okresOid = okres.Oid;
                krajOid = kraj.Oid;
            }
            using (var prostor = new DatovyProstor<PostovniAdresa>((string)null))
            {
                var session = prostor.Session;

                // The ZIP code is given with a space, as written on the address, yet it must match
                // the stored '11000'. The cache is disposed when the block ends.
                using (var cache = DavkovaCacheCiselnikuDokladu.Prednacti(prostor, new[] { "110 00" }, new int[0], DateTime.Today, DateTime.Today))
                {
                    var adresa = new PostovniAdresa(session) { PSC = "110 00" };
                    PostovniAdresaRules.NactiOkresAKrajPodlePsc(adresa);

                    Assert.Equal(okresOid, adresa.Okres?.Oid);
                    Assert.Equal(krajOid, adresa.Kraj?.Oid);
                    // One hit and no additional lookups show that the district came from the
                    // preloaded data.
                    Assert.Equal(1, cache.PocetZasahu);
                    Assert.Equal(0, cache.PocetDoplnujicichVyhledani);
                }
            }
        }
    }
}
