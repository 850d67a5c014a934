/*
 * Binds a DevExpress check button to a framework data component holding a bool, and passes clicks
 * to the component when it is a check button control. Data changes set the checked state, and the
 * button reloads the data when it becomes visible. Buttons that share a parent and a group index
 * of 0 or more form one exclusive group: checking one sets the others' data to false, and the
 * checked one is shown in bold.
 */
using DevExpress.XtraEditors;
using Torravio.Win.Interfaces;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps CheckButton control
/// </summary>
public class AXCheckButton : CheckButton, IAXReadOnly, IAXControl
{
	private AXDataComponent _XComponent;
	private AXBinder _Binder;
	public AXLayoutItemControl LayoutItem { get; set; }

	public void BeginDataUpdate()
	{
		SuspendLayout();
	}
	public void EndDataUpdate()
	{
		ResumeLayout();
	}
	public AXCheckButton()
	{
		// Subscribed once in the constructor, unlike the handlers attached in the AXComponent
		// setter.
		Click += new System.EventHandler(AXCheckButton_Click);
		VisibleChanged += new System.EventHandler(AXCheckButton_VisibleChanged);
	}
	void AXCheckButton_VisibleChanged(object sender, System.EventArgs e)
	{
		// Refreshing on becoming visible picks up data that was set while the button was hidden.
		if (Visible && _XComponent != null)
		{
			UpdateData();
		}
	}

	void AXCheckButton_Click(object sender, System.EventArgs e)
	{
		if (_XComponent is AXCheckButtonControl)
		{
			((AXCheckButtonControl)_XComponent).Click();
		}
	}
	public virtual void AfterShown()
	{
		IsShown = true;
	}
	public bool IsShown { get; set; }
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
			CheckedChanged += new System.EventHandler(AXCheckButton_CheckedChanged);
			_XComponent.DataChanged += _XComponent_DataChanged;
			if (_XComponent.IsLoaded)
			{
				value_PropertyChanged(value, new IAXObjectChangedEventArgs(value, IAXObjectChangedReasonEnum.Setting));
			}
			value.ObjectChanged += value_PropertyChanged;
		}
	}
	private void UpdateData()
	{
		if(_XComponent.Data is bool)
		{
			bool b = (bool)_XComponent.Data;
			Checked = b;
			// PerformClick raises Click, so a true value also runs the component's Click action
			// through AXCheckButton_Click.
			if (b)
				this.PerformClick();

			if (this.GroupIndex > -1)
			{
				if(b)
				{
					Appearance.Font = new System.Drawing.Font(Appearance.Font, System.Drawing.FontStyle.Bold);
				}
				else
				{
					Appearance.Font = new System.Drawing.Font(Appearance.Font, System.Drawing.FontStyle.Regular);
				}
			}

		}
	}
	void _XComponent_DataChanged(object sender, System.EventArgs e)
	{
		UpdateData();
	}
	void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
	{
		if (AXComponent is AXCheckButtonControl)
		{
			var axcontrol = (AXCheckButtonControl)AXComponent;
			// Caption, image and group index are applied again on every change notification,
			// whatever property changed.
			GroupIndex = axcontrol.GroupIndex;
			Text = axcontrol.GetCaption();
			this.Image = axcontrol.SmallImage;
		}
	}
	void AXCheckButton_CheckedChanged(object sender, System.EventArgs e)
	{
		if (_XComponent != null)
		{
			_XComponent.Data = Checked;
		}
		if (GroupIndex > -1)
		{
			if (Checked && Parent != null)
			{
				// Example: buttons A and B share a parent and group 2. Checking A sets B's Data to
				// false, and B's DataChanged handler then unchecks it.
				foreach(Control c in Parent.Controls)
				{
					if(c is AXCheckButton)
					{
						var chk = (AXCheckButton)c;
						if(chk.GroupIndex == GroupIndex && c != this)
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

	public bool ReadOnly { get; set; }
}
