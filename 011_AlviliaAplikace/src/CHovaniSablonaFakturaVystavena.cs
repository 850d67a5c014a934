/*
 * Narrows two lookups on issued-invoice templates before the base behaviour runs. Bank accounts
 * are limited to those of the licence owner's company. Cash-desk series are limited to document
 * series of the PokladniDoklad type.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaFakturaVystavena))]
    public class CHovaniSablonaFakturaVystavena : ChovaniSablon
    {
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "BankovniUcetHodnota")
            {
                // The null-conditional passes null into the criterion when no licence owner
                // company is set.
                info.Criteria = new BinaryOperator("Subjekt.Oid", SupervisorKlasikCore.FirmaMajiteleLicence?.Oid);
            }

            if (jakoClen == "RadaPokladnyHodnota")
            {
                info.Criteria = new BinaryOperator("TypDokladu.Oid", SupervisorKlasikCore.DejKlicDataInfa(typeof(PokladniDoklad)));
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
