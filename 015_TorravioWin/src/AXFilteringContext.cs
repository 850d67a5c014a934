/*
 * DevExpress user control whose only setup is the designer's InitializeComponent.
 */
using DevExpress.XtraEditors;

namespace Torravio.Win
{
    public partial class AXFilteringContext : XtraUserControl
    {
        public AXFilteringContext()
        {
            InitializeComponent();
        }
    }
}
