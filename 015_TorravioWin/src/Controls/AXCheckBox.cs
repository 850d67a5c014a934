/*
 * Binds a DevExpress check editor to a framework data component holding a bool, copying changes
 * both ways and applying the component's caption and radio group index. Check boxes that share a
 * parent and a group index of 0 or more act as radio buttons: checking one sets the others' data
 * to false, and the checked one is drawn in bold.
 */
using System;
using Torravio.Win.Interfaces;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using System.Windows.Forms;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps CheckEdit control
/// </summary>
public class AXCheckBox : DevExpress.XtraEditors.CheckEdit, IAXReadOnly, IAXControl
{
	private object _Value;
	private AXDataComponent _XComponent;
	private AXBinder _Binder;
	public AXCheckBox()
	{
	}
	public void BeginDataUpdate()
	{
		BeginAcceptEditValue();
	}
	public void EndDataUpdate()
	{
		EndAcceptEditValue();
	}
	public AXBinder Binder
	{
		get
		{
			return _Binder;
		}
		set
		{
			_Binder = value;
		}
	}
	public AXLayoutItemControl LayoutItem { get; set; }

	public virtual void AfterShown()
	{
		IsShown = true;
	}
	public bool IsShown { get; set; }
	public AXDataComponent AXComponent
	{
		get
		{
			return _XComponent;
		}
		set
		{
			if (_XComponent == value)
			{
				return;
			}

			_XComponent = value;
			this.EditValue = null;
			// Attached before UpdateData, so loading the first value also writes it back to Data
			// and, when it is true, clears the grouped siblings.
			EditValueChanged += AXCheckButton_CheckedChanged;
			UpdateData();
			_XComponent.DataChanged += _XComponent_DataChanged;
			// A component that is already loaded gets its caption and group index at once. Later
			// changes arrive through ObjectChanged.
			if (value.IsLoaded)
			{
				value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Setting));
			}
			value.ObjectChanged += value_PropertyChanged;
		}
	}
	public object Value
	{
		get
		{
			return _Value;
		}
		set
		{
			if (_Value == value)
			{
				return;
			}
			_Value = value;
			this.EditValue = value;
		}
	}
	private void UpdateData()
	{
		// Data that is not a bool, including null, leaves the editor unchanged.
		if (_XComponent.Data is bool)
		{
			bool b = (bool)_XComponent.Data;
			this.EditValue = b;

			if (Properties.RadioGroupIndex > -1)
			{
				if (b)
				{
					// Bold marks the selected member of a radio group. Each time, a new Font is
					// built from the current one.
					Properties.Appearance.Font = new System.Drawing.Font(this.Properties.Appearance.Font, System.Drawing.FontStyle.Bold);
				}
				else
				{
					Properties.Appearance.Font = new System.Drawing.Font(this.Properties.Appearance.Font, System.Drawing.FontStyle.Regular);
				}
			}

		}
	}
	void _XComponent_DataChanged(object sender, EventArgs e)
	{
		UpdateData();
	}
	void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
	{
		if (AXComponent is AXCheckBoxControl)
		{
			var axcontrol = (AXCheckBoxControl)AXComponent;
			Properties.RadioGroupIndex = axcontrol.GroupIndex;
			if (axcontrol.ShowLabel)
			{
				Text = axcontrol.GetCaption();
			}
			else
			{
				this.Text = null;
			}
		}
	}
	void AXCheckButton_CheckedChanged(object sender, EventArgs e)
	{
		if (_XComponent != null)
		{
			_XComponent.Data = Checked;
		}
		if (Properties.RadioGroupIndex > -1)
		{
			if(Checked && Parent != null)
			{
				// Example: boxes A, B and C share a parent and group 1. Checking B sets the Data
				// of A and C to false, and their DataChanged handlers then uncheck them.
				foreach(Control c in Parent.Controls)
				{
					if(c is AXCheckBox)
					{
						var chk = (AXCheckBox)c;
						if(chk.Properties.RadioGroupIndex == Properties.RadioGroupIndex && c != this)
						{
							if(chk.AXComponent != null)
							{
								chk.AXComponent.Data = false;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps the interface flag onto the editor's own ReadOnly property.
	/// </summary>
	bool IAXReadOnly.ReadOnly
	{
		get
		{
			return ReadOnly;
		}

		set
		{
			ReadOnly = value;
		}
	}
}
