using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Alvilia.Win
{
    /// <summary>
    /// The design of a form's actions (the main window's "Návrh akcí"): the menu of the active form in a property
    /// grid, edited in place.
    /// </summary>
    public class FormNavrhuAkci : XtraForm
    {
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
        private AXForm _Form;

        public FormNavrhuAkci()
        {
            Text = "Návrh akcí";
            ClientSize = new Size(500, 600);
            Controls.Add(propertyGrid);
        }

        public AXForm Form
        {
            get { return _Form; }
            set
            {
                _Form = value;
                propertyGrid.SelectedObject = value?.Menu;
                Text = "Návrh akcí" + (value != null ? " - " + value.Caption : "");
            }
        }
    }
}
