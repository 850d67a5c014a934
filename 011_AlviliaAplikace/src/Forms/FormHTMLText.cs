/*
 * Displays a single property of records of DataType in a browser control. OnRunning builds a
 * client-side view data source for that type with only this property as a column, focuses the
 * first loaded record, and binds the browser to the focused record's field. Both controls are
 * excluded from serialization.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;

namespace Alvilia.Aplikace.Forms
{

	public class FormHTMLText : FormData
	{
		// Fields
		private Type _DataType;

		/// <summary>
		/// The same name serves as the view column and the browser field.
		/// </summary>
		private String PropertyName { get; set; }
		// Methods
		public FormHTMLText(Type dataType, string propertyName, AXFormTask task = null)
			: base(dataType, task)
		{
			this._DataType = dataType;
			PropertyName = propertyName;
		}

		protected override Type GetDataTypeBase()
		{
			return base.GetDataTypeBase();
		}

		public override void OnRunning(params object[] args)
		{
			base.OnRunning(args);
			AXViewDataSource xds = new AXViewDataSource(this, "datasource");
			xds.EnableServerMode = false;
			xds.CanBeSerialized = false;
			xds.SetFirstDataFocusedWhenLoaded = true;
			base.Collection = xds;
			Add(Collection);
			Collection.ClassInfo = DataSpace.Session.GetClassInfo(DataType);
			((AXViewDataSource)Collection).AddProperty(this.PropertyName);

			AXBrowserControl browser = new AXBrowserControl(this, "browser");
			browser.CanBeSerialized = false;
			// Binding to FocusedData makes the browser follow whichever record is focused.
			browser.DataSource = Collection.FocusedData;
			browser.FieldName = this.PropertyName;
			browser.Visible = true;
			browser.BorderVisible = false;			
			Add(browser);
		}
	}
}
