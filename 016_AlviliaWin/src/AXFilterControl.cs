/*
 * Lets the user edit a named filter's criteria in a DevExpress FilterControl, with the column tree
 * built from XPO class metadata. Setting DataSource binds the inner control to a non-loading
 * XPCollection of the filter's data type and replaces its columns with MyFilteredColumn instances.
 * Setting Filter then pushes the stored criteria into the editor. Changes made in the inner
 * control are re-raised as this control's FilterChanged. Columns cover only members marked with
 * AXBindableAttribute, and child columns for references and collections are built lazily through
 * the same AXSpace.
 */
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Win.Controls;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
	public class AXFilterControl : XtraUserControl, IAXFiltrControl, IAXActiveEditorProvider
	{
		IAXNamedFiltersProvider _DataSource = null;
		AXNamedFilter _Filter = null;
		private System.ComponentModel.IContainer components = null;
		private FilterControl filterControl1;
		public AXFilterControl()
		{
			InitializeComponent();
			filterControl1.FilterChanged += new FilterChangedEventHandler(filterControl1_FilterChanged);
			filterControl1.CreateCriteriaCustomParse += new EventHandler<CreateCriteriaCustomParseEventArgs>(filterControl1_CreateCriteriaCustomParse);
			filterControl1.CreateCriteriaParseContext += FilterControl1_CreateCriteriaParseContext;
		}

		private void FilterControl1_CreateCriteriaParseContext(object sender, CreateCriteriaParseContextEventArgs e)
		{

		}

		void filterControl1_CreateCriteriaCustomParse(object sender, CreateCriteriaCustomParseEventArgs e)
		{
		}
		void filterControl1_FilterChanged(object sender, FilterChangedEventArgs e)
		{
			// The inner event is forwarded with plain EventArgs, so subscribers read the new
			// criteria through FilterCriteria.
			if (FilterChanged != null)
				FilterChanged(this, new EventArgs());
		}
		#region IAXFiltrControl Members

		public event EventHandler FilterChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public AXNamedFilter Filter
		{
			get { return _Filter; }
			set
			{
				// Assigning the same instance does nothing. Assigning null only clears the field:
				// the criteria already shown stay in the inner control and no event fires.
				if (_Filter == value)
					return;
				_Filter = value;
				if (_Filter != null)
				{
					filterControl1.FilterCriteria = _Filter.Filter;
					if (FilterChanged != null)
						FilterChanged(this, new EventArgs());
				}
			}
		}

		public CriteriaOperator FilterCriteria
		{
			get { return filterControl1.FilterCriteria; }
		}

		public FilterColumnCollection FilterColumns
		{
			get { return filterControl1.FilterColumns; }
		}

		public IAXNamedFiltersProvider DataSource
		{
			get { return _DataSource; }
			set
			{
				_DataSource = value;
				// A null provider, or one with null Filters, leaves the inner control's source and
				// columns unchanged. Filters must be an AXNamedFilter for the casts below to
				// succeed.
				if (_DataSource != null && _DataSource.Filters != null)
				{
					// Column order is set by CreateColumns, so the control's own sorting is
					// switched off.
					filterControl1.SortFilterColumns = false;
					// LoadingEnabled = false gives the control a typed source without fetching any
					// rows.
					filterControl1.SourceControl = new XPCollection(((AXNamedFilter)_DataSource.Filters).DataType) { LoadingEnabled = false };
					// Passing this control lets each column's lookup editor reach DataSource
					// later.
					filterControl1.SetFilterColumnsCollection(MyFilteredColumn.CreateColumns(_DataSource.Form.DataSpace, ((AXNamedFilter)_DataSource.Filters).DataType, this, null));
				}
			}
		}

		#endregion
		#region IAXActiveEditorProvider Members

		public BaseEdit ActiveEditor
		{
			get { return filterControl1.ActiveEditor; }
		}

		#endregion



		public object GetCurrentDataObject()
		{
			return null;
		}

		public void SetCurrentDataObject(object value)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				// These resets run only when components is non-null. Resetting Filter to null
				// raises nothing, and a null DataSource leaves the inner columns in place.
				Filter = null;
				DataSource = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.filterControl1 = new FilterControl();
			this.SuspendLayout();
			this.filterControl1.AllowAggregateEditing = FilterControlAllowAggregateEditing.AggregateWithCondition;
			this.filterControl1.AllowCustomExpressions = DevExpress.Utils.DefaultBoolean.True;
			this.filterControl1.Cursor = Cursors.Arrow;
			this.filterControl1.Dock = DockStyle.Fill;
			this.filterControl1.Location = new Point(0, 0);
			this.filterControl1.Name = "filterControl1";
			this.filterControl1.NodeSeparatorHeight = 2;
			this.filterControl1.ShowCustomFunctions = DevExpress.Utils.DefaultBoolean.True;
			this.filterControl1.ShowDateTimeFunctions = DateTimeFunctionsShowMode.Advanced;
			this.filterControl1.ShowGroupCommandsIcon = true;
			this.filterControl1.ShowOperandTypeIcon = true;
			this.filterControl1.Size = new Size(486, 576);
			this.filterControl1.TabIndex = 0;
			this.filterControl1.Text = "filterControl1";
			this.filterControl1.UseMenuForOperandsAndOperators = true;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.filterControl1);
			this.Margin = new Padding(4);
			this.Name = "AXFilterControl";
			this.Size = new Size(486, 576);
			this.ResumeLayout(false);
		}
	}
	/// <summary>
	/// Describes one XPO member as a filter column, taking its caption and type from class metadata
	/// rather than from the property descriptor.
	/// </summary>
	public class MyFilteredColumn : DataColumnInfoFilterColumn
	{
		AXSpace Session;
		XPClassInfo ClassInfo;
		AXFilterControl FilterControl;
		/// <summary>
		/// This is looked up by FieldName on every access, so it fails once Dispose has cleared
		/// ClassInfo.
		/// </summary>
		XPMemberInfo MemberInfo {
			get
			{
				return ClassInfo.GetMember(this.FieldName);
			}
		}
		/// <summary>
		/// The base flag is whether the member is a collection, so descriptor.Name must be a member
		/// of classInfo.
		/// </summary>
		public MyFilteredColumn(AXSpace session, PropertyDescriptor descriptor, XPClassInfo classInfo, AXFilterControl ep, IBoundProperty parent)
			: base(new DataColumnInfo(descriptor, true), classInfo.GetMember(descriptor.Name).IsCollection)
		{
			this.Session = session;
			this.ClassInfo = classInfo;
			this.FilterControl = ep;
			this.Parent = parent;
		}
		public override void Dispose()
		{
			this.Session = null;
			this.ClassInfo = null;
			this.FilterControl = null;
			base.Dispose();
		}
		/// <summary>
		/// A collection member's children are columns of its element class, and any other member's
		/// are columns of its own type. The parent is left null here and set by Children.
		/// </summary>
		FilterColumnCollection CreateMyColumns()
		{
			FilterColumnCollection result;
			if (MemberInfo.IsCollection)
			{
				result = CreateColumns(this.Session, MemberInfo.CollectionElementType.ClassType, this.FilterControl, null);
			}
			else
			{
				result = CreateColumns(this.Session, MemberInfo.MemberType, this.FilterControl, null);
			}
			return result;
		}
		/// <summary>
		/// Returns an empty collection when the session has no class info for dataType. A property
		/// becomes a column only if it has AXBindableAttribute with FilterOrder above zero and is
		/// persistent, aliased or a collection.
		/// </summary>
		internal static FilterColumnCollection CreateColumns(AXSpace session, Type dataType, AXFilterControl editor, IBoundProperty parent)
		{
			FilterColumnCollection columns = new FilterColumnCollection();
			XPClassInfo info = session.Session.GetClassInfo(dataType);
			if (info != null)
			{
				using (XPCollection list = new XPCollection(session, dataType) { LoadingEnabled = false })
				{
					PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(list);
					var df = new Dictionary<PropertyDescriptor, int>();
					foreach (PropertyDescriptor descriptor in properties)
					{
						XPMemberInfo mi = info.FindMember(descriptor.Name);
						if (mi != null)
						{
							if (mi.HasAttribute(typeof(AXBindableAttribute)))
							{
								AXBindableAttribute attr = mi.GetAttributeInfo(typeof(AXBindableAttribute)) as AXBindableAttribute;
								if (attr.FilterOrder > 0)
								{

									if (mi.IsPersistent || mi.IsAliased || mi.IsCollection)
									{
										df.Add(descriptor, attr.FilterOrder);
									}
								}
							}
						}
					}
					// The sort key is a string made of the order followed by the display name.
					// FilterOrder 10 therefore sorts before 2, because "10Name" precedes "2Name",
					// and equal orders fall back to the display name.
					foreach (var des in df.OrderBy(x => x.Value.ToString() + x.Key.DisplayName))
					{

						columns.Add(new MyFilteredColumn(session, des.Key, info, editor, parent));
					}
				}
			}
			return columns;
		}

		public override string ColumnCaption
		{
			get { return MemberInfo.DisplayName; }
		}
		public override RepositoryItem ColumnEditor
		{
			get
			{
				// A reference column with children gets a lookup editor built from the member type
				// and the owning control's DataSource form. This needs both FilterControl and its
				// DataSource to be set.
				if (HasChildren)
					return new AXRepositoryItemHledacek() { EditorProvider = FilterControl, LookupInfoProvider = new FiltrLookUp(this.ColumnType, FilterControl.DataSource.Filters.Form, FilterControl) };
				return base.ColumnEditor;
			}
		}
		public override Type ColumnType
		{
			get { return MemberInfo.MemberType; }
		}
		public override bool AllowItemCollectionEditor
		{
			get
			{
				return base.AllowItemCollectionEditor;
			}
		}
		public override DevExpress.Data.Filtering.Helpers.FilterColumnClauseClass ClauseClass
		{
			get
			{
				return base.ClauseClass;
			}
		}
		public override Image Image
		{
			get
			{
				return null;
			}
		}
		List<IBoundProperty> _Children = null;
		public override List<IBoundProperty> Children
		{
			get
			{
				// The list is built once and cached. A member that is neither a reference nor a
				// collection gets an empty list.
				if (_Children == null)
				{
					List<IBoundProperty> tmp = new List<IBoundProperty>();
					if (MemberInfo.ReferenceType != null || MemberInfo.IsCollection)
					{
						foreach (FilterColumn p in CreateMyColumns())
						{
							p.Parent = this;
							tmp.Add(p);
						}
					}
					_Children = tmp;
				}
				return _Children;
			}
		}
		public override bool HasChildren
		{
			get
			{
				// A collection fills Children but never reports them here, so it is shown as an
				// aggregate (see IsAggregate) rather than as an expandable reference.
				return !MemberInfo.IsCollection && Children.Count > 0;
			}
		}
		public override bool IsAggregate
		{
			get
			{
				return MemberInfo != null && MemberInfo.IsCollection;
			}
		}
		public override bool IsList
		{
			get
			{
				return base.IsList;
			}
		}
	}
}
