/*
 * List data source that turns a collection of column descriptions, Properties, into an XPO view
 * over ClassInfo's class. Any change to Properties calls UpdateData(false, false), so the data is
 * rebuilt whenever columns change. UpdateView and AddProperty fill Properties from grid columns or
 * member names, and CreateDataList adds the key column and, where present, ObjectType.Oid.
 * CreateDataList then builds an AXView in server mode or a plain XPView otherwise. With
 * CustomQuery on, every property is used as given and no data description is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework.Application
{
    public class AXViewDataSource : AXListDataSource, IAXCriteriaProvider, IAXInteractive
    {
        public AXViewDataSource(AXForm form, string name = null)
			: base(form, name)
		{

		}

		protected override bool EnableServerModeInternal
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A custom query yields no description. ViewRecord rows are wrapped in UrceniDat, and
		/// other data goes to the base.
		/// </summary>
		public override IAXDataDescription GetAXDataDescription(object data)
		{
			if (this.CustomQuery == true)
			{
				return null;
			}

			if (data is ViewRecord)
			{
				return new UrceniDat((ViewRecord)data);
			}
			else
			{
				return base.GetAXDataDescription(data);
			}
		}

		/// <summary>
		/// The handler subscribed here is what makes column changes rebuild the data.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			this._Properties = new AXKnihaProperties(this.Form, "Properties") { ElementsDefaultName = "Property" };
			this._Properties.kniha = this;
			this._Properties.Caption = "Sloupce";
			this._Properties.CollectionChanged += _Properties_CollectionChanged;
		}

		/// <summary>
		/// Clears the columns so the properties loaded next replace them instead of adding to them.
		/// </summary>
		public override void OnLoading()
		{
			base.OnLoading();

			this.Properties.Clear();
		}

        private void _Properties_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
			UpdateData(false,false);
        }

        /// <summary>
        /// Unsubscribes before disposing, so disposing the collection cannot call back into
        /// UpdateData.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && _Properties != null)
			{
				this._Properties.CollectionChanged -= _Properties_CollectionChanged;
				this._Properties.Dispose();
				this._Properties = null;
			}

			base.Dispose(disposing);
		}

		bool _CustomQuery;

		[AXSerializable]
		[AXBindable("CustomQuery")]
		public bool CustomQuery
		{
			get
			{
				return GetMemberValue("CustomQuery", ref _CustomQuery);
			}
			set
			{
				SetMemberValue("CustomQuery", value, ref _CustomQuery);
			}
		}

		AXKnihaProperties _Properties;

		/// <summary>
		/// Reading the collection first runs LoadIfNeeded, so the first access can start loading.
		/// </summary>
		[AXSerializable]
		public AXKnihaProperties Properties
		{
			get
			{
				this.LoadIfNeeded();
				return _Properties;
			}
			set
			{
				_Properties = value;
			}
		}

		/// <summary>
		/// The previous AXView is disposed before it is replaced.
		/// </summary>
		protected override void BeforeDataChanged()
		{
			if (this.Data is AXView)
			{
				((AXView)this.Data).Dispose();
			}

			base.BeforeDataChanged();
		}

		public override object CreateDataList(bool forceDataLoading)
		{
			if (this.CustomQuery == false)
			{
				// The update bracket, closed with EndUpdate(false), keeps the columns added here
				// from raising a Reset, which would call UpdateData through the CollectionChanged
				// handler.
				this.Properties.BeginUpdate();
				// Adds a column for the class's key property unless some column's FieldName
				// already names it.
				if (this.Properties.Any(x => x.ClassInfo.KeyProperty.Name == x.FieldName) == false)
				{
					this.Properties.Add(new AXKnihaProperty(this.Form) { FieldName = this.ClassInfo.KeyProperty.Name });
				}

				// Adds ObjectType.Oid once, but only when the class has an ObjectType member.
				if (this.ClassInfo.Members.Any(x => x.Name == "ObjectType"))
				{
					if (this.Properties.Any(x => x.FieldName == "ObjectType.Oid") == false)
					{
						this.Properties.Add(new AXKnihaProperty(this.Form) { FieldName = "ObjectType.Oid" });
					}
				}
				this.Properties.EndUpdate(false);
			}

			// When no column is fetched, no view is built and null is returned.
			if (this.Properties.Count(x => x.Fetch == true) > 0)
			{
				// must not be in using
				if (this.EnableServerMode == true)
				{
					// The view is keyed on "Oid", and asynchronous key loading is enabled only
					// when the form has no parent form.
					AXView view = new AXView((DevExpress.Xpo.Session)this.Form.DataSpace, ClassInfo.ClassType, "Oid")
					{
						SynchronizingObject = Form.SynchronizingObject,
						asyncKeysLoading = Form?.ParentForm == null,
					};

					view.Criteria = GetCriteria();
					view.Properties.Clear();

					List<ViewProperty> properties = new List<ViewProperty>();

					foreach (var prop in Properties)
					{
						// && binds tighter than ||, so with CustomQuery every property is added,
						// even one with a duplicate alias. Otherwise a property needs a non-blank
						// expression, a valid path and an alias not yet used. Of two properties
						// aliased "Name", only the first is added.
						if (this.CustomQuery == true || string.IsNullOrWhiteSpace(prop.GetExpression()) == false && prop.IsValidPath == true && properties.Any(x => x.Name == prop.GetAlias()) == false)
						{
							properties.Add(new ViewProperty(prop.GetAlias(), prop.Sorting, prop.GetExpression(), prop.IsGrouped, prop.Fetch));
						}

						// For a dotted name, Metadata.IsFulltext can return a keywords column
						// name. That column is added once, neither grouped nor fetched.
						if (prop.Name?.Contains(".") == true)
						{
                            string keywords = Metadata?.IsFulltext(prop.Name);
                            if (keywords != null)
                            {
                                if (properties.Any(x => x.Name == keywords) == false)
                                {
                                    properties.Add(new ViewProperty(keywords, prop.Sorting, keywords, false, false));
                                }
                            }
                        }
					}

					view.Properties.AddRange(properties.ToArray());
					view.SemaphoreData = AXBehaviour.GetSemaphoreData(this, view);
					return view;
				}
				else
				{
					// Unlike the server-mode branch, this branch neither filters duplicate aliases
					// nor adds fulltext columns.
					XPView tbl = new XPView((DevExpress.Xpo.Session)this.Form.DataSpace, ClassInfo);
					tbl.Criteria = GetCriteria();

					tbl.Properties.Clear();

					List<ViewProperty> properties = new List<ViewProperty>();

					foreach (var prop in this.Properties)
					{
						if (this.CustomQuery == true || string.IsNullOrWhiteSpace(prop.GetExpression()) == false && prop.IsValidPath == true)
						{
							properties.Add(new ViewProperty(prop.GetAlias(), prop.Sorting, prop.GetExpression(), prop.IsGrouped, prop.Fetch));
						}
					}

					tbl.Properties.AddRange(properties.ToArray());
					return tbl;
				}
			}

			return null;
		}

		/// <summary>
		/// Only bound columns are used, adding both FieldName and FieldName2. When ClassInfo is
		/// null, nothing is added, but the update is still closed without a Reset.
		/// </summary>
		public void UpdateView(AXColumnsView gridview)
		{
			this.Properties.BeginUpdate();

			if (ClassInfo != null)
			{
				foreach (AXColumnBase column in gridview.Columns.Where(x => x.UnboundType == DevExpress.Data.UnboundColumnType.Bound))
				{
					this.AddProperty(column.FieldName, column);

					if (column.FieldName2 != null)
					{
						this.AddProperty(column.FieldName2, column);
					}
				}
			}
			this.Properties.EndUpdate(false);
		}

		/// <summary>
		/// Skips a name whose alias already exists and wraps the name in brackets, so
		/// "Customer.Name" becomes "[Customer.Name]". Errors are shown through ShowException, not
		/// rethrown.
		/// </summary>
		void AddProperty(string propertyName, AXColumnBase column)
		{
			if (string.IsNullOrWhiteSpace(propertyName) == false)
			{
				foreach (AXKnihaProperty item in this.Properties)
				{
					if (item.GetAlias() == propertyName)
					{
						return;
					}
				}

				try
				{
                    this.Properties.Add(new AXKnihaProperty(this.Form) { Kniha = this, Expression = "[" + propertyName + "]", Column = column });
				}
				catch (Exception ex)
				{
					ex.ShowException();
				}
			}
		}

		/// <summary>
		/// Returns the existing property with that alias, or a newly added one. It returns null for
		/// a blank name or when adding fails.
		/// </summary>
		public AXKnihaProperty AddProperty(string propertyName)
		{
			if (string.IsNullOrWhiteSpace(propertyName) == false)
			{
				foreach (AXKnihaProperty item in this.Properties)
				{
					if (item.GetAlias() == propertyName)
					{
						return item;
					}
				}

				try
				{
					AXKnihaProperty newprop = new AXKnihaProperty(this.Form) { Kniha = this, Expression = "[" + propertyName + "]" };
					this.Properties.Add(newprop);
					return newprop;
				}
				catch (Exception ex)
				{
					ex.ShowException();
				}
			}

			return null;
		}

		/// <summary>
		/// Null whenever Data is not an XPView.
		/// </summary>
		public XPView View
		{
			get
			{
				return Data as XPView;
			}
		}

		public void CallBack(object sender, AXInteractionEventArgs e)
		{
		}
	}
}
