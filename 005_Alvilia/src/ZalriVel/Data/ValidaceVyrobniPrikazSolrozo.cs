/*
 * Validation proxy for VyrobniPrikaz that adds nothing to VyrobniPrikazValidace and only forwards
 * the data space to the base constructor.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System.Net.Http;

namespace Alvilia.ZalriVel.Data
{
    [AXProxy(typeof(VyrobniPrikaz))]
    public class ValidaceVyrobniPrikazSolrozo : VyrobniPrikazValidace
    {
        public ValidaceVyrobniPrikazSolrozo(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
    }
}
