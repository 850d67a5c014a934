/*
 * Card form over Doklad records; its constructor only passes the optional task to FormKarta, which
 * supplies all behaviour.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTab;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKartaAdresyDokladu : FormKarta<Doklad>
    {

        public FormKartaAdresyDokladu(AXFormTask task = null) : base(task) { }

    }
}
