/*
 * Payroll-sheet task that creates a new FormMzdoveListy on each GetFormInternal call.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class MzdoveListy : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormMzdoveListy();
        }
    }
}
