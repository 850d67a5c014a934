/*
 * Subclass of Zakazka that adds no members and only passes its session to the base constructor.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
    public class ZakazkaSolrozo : Zakazka
    {
        public ZakazkaSolrozo(Session session) : base(session)
        {
        }
    }
}
