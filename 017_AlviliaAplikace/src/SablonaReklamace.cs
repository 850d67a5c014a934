/*
 * Adds no members to SablonaDokladu and only forwards its Session to the base constructor.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona reklamace")]
    public class SablonaReklamace : SablonaDokladu
    {
        public SablonaReklamace(Session session) : base(session) { }

    }

}
