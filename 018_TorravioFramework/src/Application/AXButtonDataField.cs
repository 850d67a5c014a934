/*
 * Control type with a display name attribute and a settable DropDownMenu reference; its
 * constructor only forwards the form and optional name to AXControl.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Torravio.Framework.Application
{
    [System.ComponentModel.DisplayName("Tla\u010d\u00edtko")]
    public class AXButtonDataField : AXControl
    {

        public AXButtonDataField(AXForm form, string name = null)
            : base(form, name)
        {
            
            
        }

        public AXMenu DropDownMenu { get; set; }

 
    }
}
