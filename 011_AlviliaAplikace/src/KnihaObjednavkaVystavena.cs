/*
 * Task named KnihaObjednavkaVystavena whose caption depends on SupervisorKlasikCore.Projekt2010;
 * each form request returns a FormKniha over ObjednavkaVystavena records given this task.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaObjednavkaVystavena : Uloha
    {
        public KnihaObjednavkaVystavena()
        {
            this.Name = "KnihaObjednavkaVystavena";
            this.Caption = SupervisorKlasikCore.Projekt2010 ? "Objednávky" : "Objednávky vystavené";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<ObjednavkaVystavena>(this);
        }
    }

}
