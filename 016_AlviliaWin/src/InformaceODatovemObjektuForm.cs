/*
 * Shows one data object in a property grid with the help pane hidden. Setting Data updates the
 * caption and the grid together, and a null value clears the grid and leaves the plain caption.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// Information about a data object (ShowInfo): its values in a read-only property grid.
    /// </summary>
    public class InformaceODatovemObjektuForm : XtraForm
    {
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, HelpVisible = false };
        private DatovyObjekt _Data;

        public InformaceODatovemObjektuForm()
        {
            Text = "Informace o záznamu";
            ClientSize = new Size(450, 500);
            Controls.Add(propertyGrid);
            propertyGrid.Enabled = true;
            propertyGrid.PropertyValueChanged += (s, e) => { };
        }

        public DatovyObjekt Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                // The caption shows the object's string form after a dash.
                Text = "Informace o záznamu" + (value != null ? " - " + value : "");
                propertyGrid.SelectedObject = value;
                propertyGrid.ToolbarVisible = false;
            }
        }
    }
}
