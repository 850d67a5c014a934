/*
 * Defines a task named DokladPlanPrace with the caption "Plán práce", whose GetFormInternal builds
 * a new generic Forms.FormDoklad typed to PlanPrace on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladPlanPrace : Uloha
    {
        public DokladPlanPrace()
        {
            Name = "DokladPlanPrace";
            Caption = "Plán práce";
        }
        protected override object GetFormInternal()
        {
            return new Forms.FormDoklad<PlanPrace>(this);
        }
    }
}
