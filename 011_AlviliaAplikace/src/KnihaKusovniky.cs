/*
 * Task whose Name is the accented KnihaKusovníky; every form request creates a new
 * KnihaKusovnikyForm with a null task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KnihaKusovniky : Uloha
    {
        public KnihaKusovniky()
        {
            this.Name = "KnihaKusovníky";
            this.Caption = "Kusovníky";
        }

        protected override object GetFormInternal()
        {
            return new KnihaKusovnikyForm(null);
        }
    }
}
