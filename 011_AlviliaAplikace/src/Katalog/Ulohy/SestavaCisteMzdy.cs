/*
 * Defines a task that sets its display caption and supplies its own report form.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaCisteMzdy : Uloha
    {
        public SestavaCisteMzdy()
        {
            base.Caption = "Sestava čisté mzdy";
        }

        protected override object GetFormInternal()
        {
            // Each call creates a new form instance, with none kept for reuse.
            return new FormSestavaCisteMzdy();
        }
    }
}
