/*
 * Binds a DevExpress spin editor to a framework data component through an edit binder, limited to
 * whole numbers and taking its range and numeric mask from the component. When the static IsTouch
 * flag is on, the default spin buttons are hidden and wide minus and plus buttons are placed on
 * the left and right for touch input.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps SpinEdit control
/// </summary>
public class AXSpinEdit : SpinEdit, IAXReadOnly, IAXControl
{ 
	private AXDataComponent _XComponent;
	private AXBinder _Binder;
	/// <summary>
	/// Read only in the constructor, so it must be set before the editors are created. Changing it
	/// later does not affect editors that already exist.
	/// </summary>
	public static bool IsTouch { get; set; }
	/// <summary>
	/// Set only in touch mode; otherwise both stay null.
	/// </summary>
	private EditorButton plusbutton { get; }
	private EditorButton minusbutton { get; }
	public AXSpinEdit()
	{
		Properties.IsFloatValue = false;
		if (IsTouch)
		{
			this.Properties.SpinStyle = DevExpress.XtraEditors.Controls.SpinStyles.Vertical;
			var buttonwidth = 40;
			this.minusbutton = new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Left)
			{ Width = buttonwidth, IsLeft = true };
			this.plusbutton = new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Right)
			{ Width = buttonwidth };
			// Hides the built-in spin button so that only the two wide buttons remain.
			this.Properties.Buttons[0].Visible = false;
			this.Properties.Buttons.Add(minusbutton);
			this.Properties.Buttons.Add(plusbutton);
		}
	}
	protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
	{
		base.OnClickButton(buttonInfo);
		// The base handler runs first, then each press moves Value by one.
		if (buttonInfo.Button == plusbutton)
			Value++;
		if (buttonInfo.Button == minusbutton)
			Value--;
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
	public override object EditValue
	{
		get
		{
			// The stored value is a decimal but is returned as an int, so 7m becomes 7.
			if(base.EditValue is decimal)
				return Convert.ToInt32(base.EditValue);
			return base.EditValue;
		}
		set
		{
			base.EditValue = value;
		}
		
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
			if (value == null)
			{
				// Clearing the component also drops the binder.
				Binder = null;
				return;
			}
			Binder = new AXBaseEditBinder(this, value);
			if(value.IsLoaded)
			{
				value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Setting));
			}
			value.ObjectChanged += value_PropertyChanged;
		}
	}
	void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
	{
		if (AXComponent is AXSpinControl)
		{
			var axcontrol = (AXSpinControl)AXComponent;
			// The mask is applied again only on a Mask change or a reset, but the range is copied
			// on every notification.
			if (e.IsResetOrPropertyName("Mask"))
			{
				ApplyMask();
			}
			Properties.MaxValue = axcontrol.MaxValue;
			Properties.MinValue = axcontrol.MinValue;
		}
	}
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
		if (AXComponent != null)
		{
			var mask = AXComponent.GetMask();
			// The component's mask string is used as a numeric mask and also as the display
			// format.
			Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			Properties.Mask.EditMask = mask;
			Properties.Mask.UseMaskAsDisplayFormat = true;
		}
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
