// Stand-in for DevExpress.XtraGrid.Controls.FindControl (DevExpress isn't served): the find panel of a
// column view: a text box whose text becomes the view's find filter.
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Controls
{
    public class FindControl : UserControl
    {
        public FindControl(ColumnView view, object properties)
        {
            View = view;
            FindEdit = new XtraEditors.MRUEdit { Dock = DockStyle.Fill };
            FindButton = new XtraEditors.SimpleButton { Text = "Find", Dock = DockStyle.Right };
            ClearButton = new XtraEditors.SimpleButton { Text = "Clear", Dock = DockStyle.Right };
            Controls.Add(FindEdit);
            Controls.Add(FindButton);
            Controls.Add(ClearButton);
            FindButton.Click += (s, e) => View.ApplyFindFilter(FindEdit.Text);
            ClearButton.Click += (s, e) => { FindEdit.Text = ""; View.ApplyFindFilter(""); };
            Height = 26;
        }

        public ColumnView View { get; }

        public XtraEditors.MRUEdit FindEdit { get; }

        public XtraEditors.SimpleButton FindButton { get; }

        public XtraEditors.SimpleButton ClearButton { get; }

        /// <summary>
        /// AllowAutoApply is kept but not read here: the filter applies only on Find or Clear,
        /// while DevExpress also applies it as the user types.
        /// </summary>
        public bool AllowAutoApply { get; set; } = true;
    }
}
