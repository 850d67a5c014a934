/*
 * Defines a task whose caption is set in the constructor and whose form is a ZapoctovyListForm.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Zápočtový list
    /// </summary>
    public class ZapoctovyList : Uloha
    {
        public ZapoctovyList()
        {
            Caption = "Zápočtový list";
        }


        protected override object GetFormInternal()
        {
            // Each call creates a new form, given this task instance.
            return new ZapoctovyListForm(this);
        }
    }
}
