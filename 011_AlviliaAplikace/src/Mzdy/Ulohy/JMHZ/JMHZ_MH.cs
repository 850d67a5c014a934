/*
 * Registers the monthly JMHZ report task under its caption and opens JMHZ_MHForm bound to this
 * task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public class JMHZ_MH : Uloha
    {
        public JMHZ_MH()
        {
            Caption = "JMHZ - měsíční hlášení";
        }

        protected override object GetFormInternal()
        {
            return new JMHZ_MHForm(this);
        }
    }
}
