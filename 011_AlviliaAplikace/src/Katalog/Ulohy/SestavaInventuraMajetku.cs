/*
 * Registers a report task with a fixed caption; on each request for its form it builds a new
 * FormSestavaInventuraMajetku.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaInventuraMajetku : Uloha
    {
        public SestavaInventuraMajetku()
        {
            this.Caption = "Inventura majetku";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaInventuraMajetku();
        }
    }
}
