/*
 * Defines a task for recalculating averages for employment relationships. Opening it builds a
 * PrepocetPrumeruForm bound to the task.
 */
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace.Mzdy
{
    public class PrepocetPrumeruTask : Uloha
    {
        public PrepocetPrumeruTask()
        {
            Caption = "Přepočet průměrů pro pracovněprávní vztahy";
        }

        protected override object GetFormInternal()
        {
            return new PrepocetPrumeruForm(this);
        }
    }
}
