/*
 * Spreadsheet control that only turns on ForceGetValueWheneverDSChanged, so it rereads its value
 * whenever the data source changes.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [DisplayName("Sešit")]
    public class AXSpreadSheetControl : AXControl
    {
        public AXSpreadSheetControl(AXForm form, string name = null)
            : base(form, name)
        {
            this.ForceGetValueWheneverDSChanged = true;
        }
    }
}
