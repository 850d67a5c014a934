/*
 * Chart control with a bindable XML layout and a link to a viewer control on the same form. The
 * link is serialized only as the viewer's name, through PivotName, and is resolved back to the
 * control when that name is set.
 */
using System.Xml.Linq;
using System.ComponentModel;

namespace Torravio.Framework.Application
{
	[DisplayName("Graf")]
    public class AXSimpleGraphControl : AXControl
    {
        public AXSimpleGraphControl(AXForm form, string name = null)
            : base(form, name)
        {

        }

        AXViewerControl _Pivot;
        XElement _Layout;

        [XmlNastavitelnaProperty]
        [AXBindable("Layout")]
        public XElement Layout
        {
            get
            {
                return GetMemberValue("Layout", ref _Layout);
            }
            set
            {
                SetMemberValue("Layout", value, ref _Layout);
            }
        }

        /// <summary>
        /// The getter returns null when no pivot is set. The setter looks the name up in the form's
        /// components and assigns it only when it resolves to an AXViewerControl. A null name, or a
        /// component of another kind, leaves Pivot unchanged.
        /// </summary>
        [AXSerializable]
        public string PivotName
        {
            get
            {
                if (this.Pivot != null)
                {
                    return this.Pivot.Name;
                }
                return null;
            }
            set
            {
                AXComponent component;

                if (value != null)
                {
                    component = this.Form.Components[value] as AXControl;
                    if (component is AXViewerControl)
                    {
                        this.Pivot = (AXViewerControl)component;
                    }
                }
            }
        }

        [AXBindable("Pivot")]
        public AXViewerControl Pivot
        {
            get
            {
                return GetMemberValue("Pivot", ref _Pivot);
            }
            set
            {
                
                SetMemberValue("Pivot", value, ref _Pivot);
            }
        }
    }
}
