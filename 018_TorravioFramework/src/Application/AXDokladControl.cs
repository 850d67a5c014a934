/*
 * Control that adds nothing beyond AXControl except its constructor and the DisplayName label
 * attribute.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework.Core;
using System.ComponentModel;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
    [DisplayName("Řada dokladu")]
    public class AXDokladControl : AXControl
    {
        public AXDokladControl(AXForm form, string name = null) : base(form, name)
        {
        }
    }
}
