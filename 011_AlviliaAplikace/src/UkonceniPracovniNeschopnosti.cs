/*
 * A task that sets its display caption and supplies its own form on request.
 */
using Torravio.Model;

namespace Alvilia.Aplikace
{
    public class UkonceniPracovniNeschopnosti : Uloha
    {

        public UkonceniPracovniNeschopnosti()
        {
            Caption = "Ukončení pracovní neschopnosti";

        }

        protected override object GetFormInternal()
        {
            // Passes this task to the form, tying the form to the task that created it.
            return new UkonceniPracovniNeschopnostiForm(this);
        }

    }
}
