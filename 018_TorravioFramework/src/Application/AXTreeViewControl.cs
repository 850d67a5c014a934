/*
 * Tree view over a column view, described by a Parent member path and a Key column. GetKey falls
 * back to "Oid" for view data sources and to "This" otherwise. InsertChild creates a new object of
 * the bound collection's class and links it to the focused row through the Parent member.
 */
using System;
using DevExpress.Xpo;
using DevExpress.XtraTreeList.Columns;

namespace Torravio.Framework.Application
{
	public class AXTreeViewControl : AXColumnsView
	{
		public AXTreeViewControl(AXForm form, string name = null)
			: base(form, name)
		{
		}

		public string GetParent()
		{
			if (Parent != null)
			{
				return this.Parent;
			}

			return null;
		}

		string _Parent;

		[AXSerializable]
		public string Parent
		{
			get
			{
				return this.GetMemberValue("Parent", ref _Parent);
			}
			set
			{
				this.SetMemberValue("Parent", value, ref _Parent);
			}
		}

		/// <summary>
		/// An explicit Key wins. Otherwise, an AXViewDataSource keys on "Oid" and any other source
		/// on "This".
		/// </summary>
		public string GetKey()
		{
			if (Key != null)
			{
				return this.Key;
			}

			if (this.Viewer.DataSource is AXViewDataSource)
			{
				return "Oid";
			}
			else
			{
				return "This";
			}
		}

		string _Key;

		[AXSerializable]
		public string Key
		{
			get
			{
				return this.GetMemberValue("Key", ref _Key);
			}
			set
			{
				this.SetMemberValue("Key", value, ref _Key);
			}
		}

		/// <summary>
		/// Does nothing unless Parent is set, the focused row is an AXDataObject, Data is an
		/// XPBaseCollection and DataSpace is set.
		/// </summary>
		public void InsertChild()
		{
			if (this.Parent != null)
			{
				if (this.FocusedDataObject is AXDataObject)
				{
					var focusedobj = this.FocusedDataObject as AXDataObject;

					if (this.Data is XPBaseCollection && this.DataSpace != null)
					{
						var col = (XPBaseCollection)this.Data;

						// The object is built by a constructor that takes the form's session; a
						// result that is not an AXDataObject is discarded.
						var newobj = Activator.CreateInstance(col.GetObjectClassInfo().ClassType, this.Form.DataSpace.Session) as AXDataObject;
						if (newobj != null)
						{
							// Every "!" is stripped from Parent to get the member name, so
							// "!Owner" sets Owner on the new object to the focused row.
							newobj.SetValue(this.Parent.Replace("!", ""), focusedobj);
							col.BaseAdd(newobj);
						}
					}
				}
			}
		}
	}
}
