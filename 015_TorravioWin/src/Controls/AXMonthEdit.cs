/*
 * Shows a month picker as a drop-down list of twelve month names in calendar order, bound to a
 * framework data component that holds the month number. The list index is one less than the stored
 * value in both directions, so index 0 stores 1 and a stored 12 selects the last entry.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps ComboBoxEdit control as a month picker
/// </summary>
public class AXMonthEdit : ComboBoxEdit, IAXReadOnly, IAXControl
{
	private AXDataComponent _XComponent;
	private AXBinder _Binder;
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
	public void BeginDataUpdate()
	{
		BeginAcceptEditValue();
	}
	public void EndDataUpdate()
	{
		EndAcceptEditValue();
	}
	public AXLayoutItemControl LayoutItem { get; set; }
	public AXMonthEdit()
	{
		Properties.Items.AddRange(new object[]{"leden",
																						 "únor",
																						 "březen",
																						 "duben",
																						 "květen",
																						 "červen",
																						 "červenec",
																						 "srpen",
																						 "září",
																						 "říjen",
																						 "listopad",
																						 "prosinec"});
		// Twelve rows show the whole list without scrolling.
		Properties.DropDownRows = 12;

		this.SelectedIndexChanged += AXMonthEdit_SelectedIndexChanged;
	}
	public virtual void AfterShown()
	{
		IsShown = true;
	}
	public bool IsShown { get; set; }
	void AXMonthEdit_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (AXComponent != null)
		{
			// Example: picking the third entry (index 2) stores 3. If the selection is cleared,
			// SelectedIndex is -1 and 0 is stored.
			AXComponent.Data = SelectedIndex + 1;
		}
	}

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
			// Called before the null check because SetValue checks for a null component itself.
			SetValue();
			if (value == null)
			{
				return;
			}
			_XComponent.DataChanged += _XComponent_DataChanged;
			if (value.IsLoaded)
			{
				value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Setting));
			}
			value.ObjectChanged += value_PropertyChanged;
		}
	}
	private void SetValue()
	{
		// Data that is not an int, including null, leaves the current selection unchanged.
		if (AXComponent != null && AXComponent.Data is int)
		{
			SelectedIndex = (int)AXComponent.Data - 1;
		}
	}
	void _XComponent_DataChanged(object sender, EventArgs e)
	{
		SetValue();
	}
	void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
	{
		if(AXComponent != null && e.IsResetOrPropertyName("Mask"))
		{
			ApplyMask();
		}
	}
	/// <summary>
	/// Switches the read-only flag of the editor's properties. The IAXReadOnly implementation below
	/// uses the editor's ReadOnly property instead.
	/// </summary>
	public bool AXReadOnly
	{
		get
		{
			return Properties.ReadOnly;
		}
		set
		{
			if (Properties.ReadOnly == value)
			{
				return;
			}
			Properties.ReadOnly = value;
		}
	}
	private void ApplyMask()
	{
		var component = AXComponent;
	}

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
