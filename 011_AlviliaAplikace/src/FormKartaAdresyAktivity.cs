/*
 * Card form over PostovniZprava records, whose only own code is a constructor that passes the
 * optional task to FormKarta.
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
    public class FormKartaAdresyAktivity : FormKarta<PostovniZprava>
    {

        public FormKartaAdresyAktivity(AXFormTask task = null) : base(task) { }

    }
}
