// Stand-in for DevExpress.XtraGrid.Views.Grid.Customization.CustomizationForm (DevExpress isn't served):
// the column chooser of a grid view, a small form listing the hidden columns.
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Views.Grid.Customization
{
    public class CustomizationForm : Form
    {
        public CustomizationForm(GridView view)
        {
            View = view;
            Text = "Customization";
            var list = new ListBox { Dock = DockStyle.Fill };
            list.Items.AddRange(view.Columns.Where(c => !c.Visible).Cast<object>().ToArray());
            list.DoubleClick += (s, e) => { if (list.SelectedItem is Columns.GridColumn c) { c.Visible = true; list.Items.Remove(c); } };
            Controls.Add(list);
        }

        public GridView View { get; }
    }
}
