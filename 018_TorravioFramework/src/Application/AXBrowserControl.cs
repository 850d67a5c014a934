/*
 * Control type with a display name attribute whose constructor only forwards the form and optional
 * name to AXControl; it adds no members.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Torravio.Framework.Application
{
    [System.ComponentModel.DisplayName("Web prohl\u00ed\u017ee\u010d")]
    public class AXBrowserControl : AXControl
    {
        public AXBrowserControl(AXForm form, string name = null)
            : base(form, name)
        {
            
            
        }

 
    }
}
