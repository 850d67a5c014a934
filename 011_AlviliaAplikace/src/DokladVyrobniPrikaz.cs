/*
 * Defines a task named dokladVyrobniPrikaz with the caption "Výrobní příkaz", whose
 * GetFormInternal builds a new FormDokladVyrobniPrikaz bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class dokladVyrobniPrikaz : Uloha
    {
        public dokladVyrobniPrikaz()
        {
            Name = "dokladVyrobniPrikaz";
            Caption = "Výrobní příkaz";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladVyrobniPrikaz(this);
        }
    }
}
