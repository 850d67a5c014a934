/*
 * Limits the bank-account lookup on payment-order templates to accounts owned by the licence
 * owner's company, then passes every lookup on to ChovaniSablon.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaPrikazKUhrade))]
    public class CHovaniSablonaPrikazKUhrade : ChovaniSablon
    {
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "BankovniUcet")
            {
                // FirmaMajiteleLicence must be set here, because its Oid is read directly.
                info.Criteria = new BinaryOperator("Subjekt.Oid", SupervisorKlasikCore.FirmaMajiteleLicence.Oid);
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
