/*
 * Binds transfer-slip templates to ChovaniSablon. Its NastavHledacek override only forwards to the
 * base, so lookups behave as for any template.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaPrevodka))]
    public class CHovaniSablonaPrevodka : ChovaniSablon
    {
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }

}
