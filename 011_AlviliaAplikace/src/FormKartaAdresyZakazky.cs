/*
 * Card form over Zakazka records; its constructor only forwards the optional task to FormKarta.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKartaAdresyZakazky : FormKarta<Zakazka>
    {

        public FormKartaAdresyZakazky(AXFormTask task = null) : base(task) { }

    }
}
