using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;

namespace Alvilia.Win
{
    public partial class AXFormHlavniRibbon
    {
    }
}
