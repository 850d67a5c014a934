/*
 * Task named KartaKusovniku, captioned Kusovník; every form request creates a new
 * KartaKusovnikuForm with no task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaKusovniku : Uloha
    {
        public KartaKusovniku()
        {
            this.Name = "KartaKusovniku";
            this.Caption = "Kusovník";
        }

        protected override object GetFormInternal()
        {
            return new KartaKusovnikuForm();
        }
    }
}
