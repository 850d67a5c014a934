/*
 * Defines a task named DokladVykazPrace with the caption "Výkaz práce", whose GetFormInternal
 * builds a new generic Forms.FormDoklad typed to VykazPrace on every call.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class DokladVykazPrace : Uloha
    {
        public DokladVykazPrace()
        {
            Name = "DokladVykazPrace";
            Caption = "Výkaz práce";
        }
        protected override object GetFormInternal()
        {
            return new Forms.FormDoklad<VykazPrace>(this);
        }
    }
}
