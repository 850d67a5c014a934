/*
 * Lookup control for several values; its IsDataChanged returns true for any value, so every value
 * counts as a change.
 */
namespace Torravio.Framework.Application
{
    [System.ComponentModel.DisplayName("Hledáček pro více hodn.")]
    public class AXCheckedLookUpControl : AXLookUpControl

    {
        public AXCheckedLookUpControl(AXForm form , string name = null) : base(form, name)
        {
            
        }
        public override bool IsDataChanged(object value)
        {
            return true;
        }
    }
}
