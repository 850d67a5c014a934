/*
 * Defines a task captioned for the disposal of long-term assets, whose form getter returns a new
 * FormSestavaVyrazeniMajetku on every call.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVyrazeniMajetku : Uloha
    {
        #region .ctor
        public SestavaVyrazeniMajetku()
        {
            Caption = "Vyřazení dlouhodobého majetku";
        }
        #endregion
        #region GetFormInternal
        protected override object GetFormInternal()
        {
            return (new FormSestavaVyrazeniMajetku());
        }
        #endregion
    }
}
