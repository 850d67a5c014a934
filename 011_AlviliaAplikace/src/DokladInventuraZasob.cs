/*
 * Defines a task named DokladInventuraZasob with the caption "Inventura zasob", whose
 * GetFormInternal builds a new FormDokladInventuraZasob bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladInventuraZasob : Uloha
    {
        public DokladInventuraZasob()
        {
            Name = "DokladInventuraZasob";
            Caption = "Inventura zasob";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladInventuraZasob(this);
        }
    }
}
