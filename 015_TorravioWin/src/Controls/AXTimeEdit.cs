/*
 * Binds a DevExpress time editor to a framework data component through an edit binder and takes
 * its edit mask from the component. Setting a null component clears the binder. Otherwise the mask
 * is applied at once if the component is already loaded, and again whenever it reports a Mask
 * change or a reset.
 */
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps TimeEdit control
/// </summary>
public class AXTimeEdit : TimeEdit, IAXReadOnly, IAXControl
{
	private AXDataComponent _XComponent;
	private AXBinder _Binder;
	public AXTimeEdit()
	{
	}

	public AXLayoutItemControl LayoutItem { get; set; }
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
				Binder = null;
				return;
			}
			Binder = new AXBaseEditBinder(this, value);
			if (value.IsLoaded)
			{
				value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Setting));
			}
			value.ObjectChanged += value_PropertyChanged;
		}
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
		if (AXComponent != null)
		{
			var mask = AXComponent.GetMask();
			// An empty or whitespace mask falls back to "t", the .NET short time pattern.
			Properties.EditMask = !string.IsNullOrWhiteSpace(mask) ? mask : "t";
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
