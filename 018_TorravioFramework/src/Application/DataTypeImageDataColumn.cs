/*
 * A data column type that adds nothing to AXColumnBase beyond its constructor.
 */
namespace Torravio.Framework.Application
{
    public class DataTypeImageDataColumn : AXColumnBase
    {
        public DataTypeImageDataColumn(AXForm form, string name = null) : base(form, name) { }
    }
}
