using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework.Application;

namespace Alvilia.Win
{
    /// <summary>
    /// The settings of a form part (ShowSettingForm for anything but a table view): its properties in a property
    /// grid, edited in place.
    /// </summary>
    public class NastaveniFormuControl : XtraUserControl
    {
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };

        public NastaveniFormuControl()
        {
            Controls.Add(propertyGrid);
        }

        public IAXSerializable SerializableControl
        {
            get { return propertyGrid.SelectedObject as IAXSerializable; }
            set { propertyGrid.SelectedObject = value; }
        }
    }
}
