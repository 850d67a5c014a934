/*
 * A task that sets its caption in the constructor and returns a new TreximaForm bound to itself.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class Trexima : Uloha
    {
        public Trexima()
        {
            Caption = "Statistické zjišťování ISPV";
        }

        protected override object GetFormInternal()
        {
            return new TreximaForm(this);
        }
    }
}
