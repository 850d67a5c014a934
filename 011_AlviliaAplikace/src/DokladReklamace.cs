/*
 * Defines a task named DokladReklamace with the caption "Reklamace", whose GetFormInternal builds
 * a new FormDokladReklamace bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladReklamace : Uloha
    {
        public DokladReklamace()
        {
            Name = "DokladReklamace";
            Caption = "Reklamace";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladReklamace(this);
        }
    }
}
