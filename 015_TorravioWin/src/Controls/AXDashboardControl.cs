/*
 * Hosts a DevExpress widget view dashboard built by the designer.
 */
using DevExpress.XtraEditors;

namespace Torravio.Win.Controls
{
    public partial class AXDashboardControl : XtraUserControl
    {
        public AXDashboardControl()
        {
            InitializeComponent();
        }
    }
}
