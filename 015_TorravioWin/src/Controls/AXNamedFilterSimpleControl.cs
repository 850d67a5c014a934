/*
 * Pairs a check box with a two-choice combo box, both docked left, as one auto-sized row.
 */
using DevExpress.XtraEditors;
using System.Drawing;

namespace Torravio.Win.Controls {
    public partial class AXNamedFilterSimpleControl : XtraUserControl {
        public AXNamedFilterSimpleControl() {
            InitializeComponent();
        }

        /// <summary>
        /// The minimum size is the two editors' widths side by side, with the combo box's height.
        /// </summary>
        public override Size MinimumSize {
            get {
                return new Size(checkEdit1.Width + comboBoxEdit1.Width, comboBoxEdit1.Height);
            }
            set => base.MinimumSize = value;
        }
    }
}
