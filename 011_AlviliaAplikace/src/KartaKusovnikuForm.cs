/*
 * Card form over Kusovnik objects that adds nothing to FormKarta. Its constructor forwards the
 * optional task, and Init only calls the base.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Alvilia.Aplikace
{
    public class KartaKusovnikuForm : FormKarta<Kusovnik>
    {
        public KartaKusovnikuForm(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
        }

    }
}
