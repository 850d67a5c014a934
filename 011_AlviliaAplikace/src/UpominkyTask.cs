/*
 * Task captioned Upomínky pohledávek that sets no Name and builds a fresh UpominkyForm whenever
 * its form is requested.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class UpominkyTask : Uloha
    {

        public UpominkyTask()
        {
            this.Caption = "Upomínky pohledávek";
        }

        protected override object GetFormInternal()
        {
            return new UpominkyForm();
        }
    }
}
