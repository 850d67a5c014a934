/*
 * Limits the bank-account lookup on bank-document templates to accounts whose Subjekt is the
 * licence owner's company. Every lookup, including this one, then goes on to the base template
 * behaviour.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaBankovniDoklad))]
    public class CHovaniSablonaBankovniDoklad : ChovaniSablon
    {
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "BankovniUcet")
            {
                info.Criteria = new BinaryOperator("Subjekt.Oid", SupervisorKlasikCore.FirmaMajiteleLicence.Oid);
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
