/*
 * Text control with one serialized, bindable property, NullText, read and written through
 * GetMemberValue and SetMemberValue. Its backing field starts as null until set.
 */
using System.ComponentModel;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraLayout;
using System.Linq.Expressions;
using DevExpress.Xpo;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
    [DisplayName("Text")]
    public class AXTextDataField : AXControl
    {
        public AXTextDataField(AXForm form, string name = null)
            : base(form, name)
        {

        }

        string _NullText;

        [AXSerializable]
        [AXBindable("NullText")]
        public string NullText
        {
            get
            {
                return GetMemberValue("NullText", ref _NullText);
            }
            set
            {
                SetMemberValue("NullText", value, ref _NullText);
            }
        }
    }
}
