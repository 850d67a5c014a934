/*
 * Adds no members to SablonaDokladu and only forwards its Session to the base constructor.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona výdejky")]
    public class SablonaVydejka : SablonaDokladu
    {
        public SablonaVydejka(Session session) : base(session) { }
    }
}
