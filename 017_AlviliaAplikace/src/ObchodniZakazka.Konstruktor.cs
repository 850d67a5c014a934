/*
 * Subclass of Zakazka whose only constructor takes a DevExpress.Xpo Session and passes it to the
 * base.
 */
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Obchodní zakázka")]
    public class ObchodniZakazka : Zakazka
    {
        public ObchodniZakazka(Session session) : base(session) { }
    }
}
