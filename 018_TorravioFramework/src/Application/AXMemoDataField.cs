/*
 * A memo text control that adds only a constructor and designer attributes to AXControl.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [ToolboxItem(typeof(AXMemoDataField))]
    [DisplayName("Text memo")]

    public class AXMemoDataField : AXControl
    {
        public AXMemoDataField(AXForm form,string name=null):base(form,name)
        {
        }

    }
}
