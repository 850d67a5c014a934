/*
 * Task that sets its caption and returns a new FormSestavaNabidky each time its form is requested.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaNabidky : Uloha
    {
        public SestavaNabidky()
        {
            this.Caption = "Přehled nabídek";

        }
        protected override object GetFormInternal()
        {
            return new FormSestavaNabidky();
        }

    }

}
