/*
 * A column type that only adds a form-and-name constructor to AXColumnBase.
 */
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public class RichTextColumn : AXColumnBase
    {
        public RichTextColumn(AXForm form, string name = null) : base(form, name) { }
    }
}
