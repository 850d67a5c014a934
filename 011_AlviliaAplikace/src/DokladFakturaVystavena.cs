/*
 * Defines a task named DokladFakturaVystavena with the caption "Faktura vystavená", whose
 * GetFormInternal builds a new FormDokladFakturaVystavena bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladFakturaVystavena : Uloha
    {
        public DokladFakturaVystavena()
        {
            Name = "DokladFakturaVystavena";
            Caption = "Faktura vystavená";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladFakturaVystavena(this);
        }
    }
}
