/*
 * Adds nothing to its base PravaKDatum; the constructor only passes the data space through.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class PravakServisu : PravaKDatum
    {
        public PravakServisu(AXSpace dataSpace) : base(dataSpace)
        {
        }
    }
}
