using System.Drawing;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Win.Controls;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Tato třída slouží k umožnění zobrazování parametrů v reportu
    /// </summary>
    public partial class AXParametersControl : DevExpress.XtraEditors.XtraUserControl
    {
        #region Constructors

        /// <summary>
        /// Vytvoří novou instanci třídy AXParametersControl.
        /// </summary>
        public AXParametersControl()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Předpokládám že pokud existuje dlouhý control tak vždy bude až na konci
        /// </summary>
        bool ContainsLongControl;
        /// <summary>
        /// AXForm dialogu parametrů.
        /// </summary>
        AXForm _Form;

        #endregion

        #region Properties
        /// <summary>
        /// AXForm dialogu parametrů.
        /// </summary>
        public AXForm Form
        {
            get
            {
                return this._Form;
            }
            set
            {
                // Assigning the same form again does not rebuild the items.
                if (this._Form == value)
                {
                    return;
                }
                this._Form = value;
                this.UpdateControl();
            }
        }

        /// <summary>
        /// Vytvoří controly potřebné pro zobrazování parametrů na dialogu.
        /// </summary>
        private void UpdateControl()
        {
            // Batches the layout changes, so the group is laid out once at EndUpdate rather than
            // after each added item.
            this.layoutControl1.BeginUpdate();
            // Adds one layout item per control on the form's main pane, in pane order.
            foreach (AXControl item in this.Form.MainPane.Controls)
            {
                AXLayoutItemControl itemControl = new AXLayoutItemControl();

                // An AXCheckedLookUpControl is treated as a long control and widens MinSize.
                if (item is AXCheckedLookUpControl)
                {
                    ContainsLongControl = true;
                }
                this.layoutControl1.Root.AddItem(itemControl);
                itemControl.DataField = item;
            }
            this.layoutControl1.EndUpdate();
        }

        /// <summary>
        /// Adds 150 to the root's minimum width when a long control is present. For example, a
        /// 300×200 minimum is reported as 450×200. The height is always taken unchanged.
        /// </summary>
        public Size MinSize
        {
            get
            {
                if (ContainsLongControl)
                {
                    return new Size(this.layoutControl1.Root.MinSize.Width + 150, this.layoutControl1.Root.MinSize.Height);
                }
                return this.layoutControl1.Root.MinSize;
            }
        }
        #endregion
    }
}
