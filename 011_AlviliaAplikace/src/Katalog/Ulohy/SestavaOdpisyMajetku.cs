/*
 * Defines a task with a fixed caption that supplies its form through GetFormInternal.
 */
using DevExpress.Spreadsheet;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaOdpisyMajetku : Uloha
    {
        public SestavaOdpisyMajetku()
        {
            Caption = "Odpisy majetku";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a new form, because no instance is cached here.
            return new FormSestavaOdpisyMajetku();
        }
    }
}
