/*
 * A serializable collection of conditional formatting entries that belongs to a form.
 */
namespace Torravio.Framework.Application
{
    public class AXViewFormats : AXSerializialbleCollection<AXConditionalFormatting>
    {
        public AXViewFormats(AXForm form, string name = null) : base(form, name) { }
    }
}
