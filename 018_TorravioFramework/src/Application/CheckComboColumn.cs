/*
 * A lookup column type that adds nothing to AXLookupColumn beyond its constructor.
 */
namespace Torravio.Framework.Application
{
    public class CheckComboColumn : AXLookupColumn
    {
        public CheckComboColumn(AXForm form, string name = null) : base(form, name) { }
    }
}
