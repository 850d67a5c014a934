/*
 * Defines a task named DokladVzajemnyZapocet with the caption "Vzájemný zápočet", whose
 * GetFormInternal builds a new FormVzajemnyZapocet bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladVzajemnyZapocet : Uloha
    {
        public DokladVzajemnyZapocet()
        {
            Name = "DokladVzajemnyZapocet";
            Caption = "Vzájemný zápočet";
        }
        protected override object GetFormInternal()
        {
            return new FormVzajemnyZapocet(this);
        }
    }
}
