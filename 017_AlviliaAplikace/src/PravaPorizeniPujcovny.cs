/*
 * Access rights for rental acquisition documents, with no changes to the base rights.
 */
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PorizeniPujcovna))]
    public class PravaPorizeniPujcovny : PravaKDokladu
    {
        public PravaPorizeniPujcovny(AXSpace dataSpace) : base(dataSpace) { }
    }
}
