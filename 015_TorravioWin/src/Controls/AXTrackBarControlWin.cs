/*
 * Binds a DevExpress track bar to a framework data component through an edit binder. When the
 * component is a track bar control, the bar takes its minimum, maximum and tick spacing from it.
 * Any change notification from the component applies these limits again.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps TrackBarControl control
/// </summary>
public class AXTrackBarControlWin : TrackBarControl, IAXReadOnly, IAXControl
{
	private AXDataComponent _XComponent;
	private AXBinder _Binder;
	public AXTrackBarControlWin()
	{
		// Labels, ticks on both sides and a value tooltip show the position while dragging, and
		// the bar does not take focus.
		Properties.ShowLabels = true;
		Properties.TickStyle = TickStyle.Both;
		Properties.ShowValueToolTip = true;
		Properties.AllowFocused = false;
		MouseUp += AXTrackBarControlWin_MouseUp;
	}

	private void AXTrackBarControlWin_MouseUp(object sender, MouseEventArgs e)
	{
		// Runs the editor's validation when the mouse button is released after a drag.
		DoValidate();
	}

	public void BeginDataUpdate()
	{
		SuspendLayout();
	}
	public void EndDataUpdate()
	{
		ResumeLayout();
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
			// Limits come from the new component before its binder is created.
			UpdateControl();
			Binder = new AXBaseEditBinder(this, value);
			if (value != null)
			{
				value.ObjectChanged += value_PropertyChanged;
			}
		}
	}
	void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
	{
		if(AXComponent != null)
		{
			UpdateControl();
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
	private void UpdateControl()
	{
		if (AXComponent is AXTrackBarControl)
		{
			var axcontrol = (AXTrackBarControl)AXComponent;
			Properties.Maximum = axcontrol.Maximum;
			Properties.Minimum = axcontrol.Minimun;
			// Here the component's Step sets only the spacing of the tick marks.
			Properties.TickFrequency = axcontrol.Step;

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
