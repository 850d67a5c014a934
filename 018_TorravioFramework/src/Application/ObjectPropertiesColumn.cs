/*
 * A column type that only adds a constructor taking a form and an optional name to AXColumnBase.
 */
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Torravio.Framework.Application
{
	public class ObjectPropertiesColumn : AXColumnBase
	{
        public ObjectPropertiesColumn(AXForm form, string name = null) : base(form, name) { }
    }
}
