/*
 * Data source whose data is its own form. It exposes the form's properties marked with
 * AXBindableAttribute as item properties and reports the form's name as the list name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Torravio.Framework.Application
{
    public class AXSiteDataSource : AXDataSource
	{
		public AXSiteDataSource(AXForm form)
			: base(form, null)
		{
			this.Data = form;
		}

		protected override void Init()
		{

		}

		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			var result = TypeDescriptor.GetProperties(this.Form, new Attribute[] { new AXBindableAttribute() });

			return result;
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.Form.Name;
		}
	}
}
