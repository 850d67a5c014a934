/*
 * Hosts a map control whose image layer shows Azure Maps road-label tiles.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraMap;

namespace Alvilia.Win;

public partial class AdresaVMapeControl : XtraUserControl
{
    public AdresaVMapeControl()
    {
        InitializeComponent();
    }
}
