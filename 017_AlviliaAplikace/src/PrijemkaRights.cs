/*
 * Access rights for Prijemka reuse the document rights of PravaKDokladu unchanged, bound to the
 * given data space.
 */
using Torravio.Framework;


using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Prijemka))]
    internal class PrijemkaRights : PravaKDokladu
    {
        #region Constructors
        public PrijemkaRights(AXSpace dataSpace) : base(dataSpace) { }
        #endregion
    }
}
