/*
 * Binds a DevExpress simple button to a framework data component, showing the component's caption,
 * image and enabled state and refreshing them when the component reports changes. When the
 * component is a button field with a non-empty drop-down menu, a click opens a popup menu built
 * from the menu's visible items instead of raising the normal click. The popup needs a bar
 * manager: the form's ribbon manager is used when there is one, and otherwise the control creates
 * its own once and keeps it.
 */
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
using DevExpress.XtraBars;
using System.Linq;
using DevExpress.XtraBars.Ribbon;
namespace Torravio.Win.Controls;
/// <summary>
/// Wraps SimpleButton control
/// </summary>
public class AXButtonControl : SimpleButton, IAXControl
{
	/// <summary>
	/// Rebuilt each time the drop-down opens, after the previous instance is disposed.
	/// </summary>
	private PopupMenu dropDownMenu;
	/// <summary>
	/// Created only when the form has no ribbon. This control owns it, so Dispose releases it.
	/// </summary>
	private DevExpress.XtraBars.BarManager ownedMenuManager;
	/// <summary>
	/// Manager for the current popup and its items, either the ribbon's or ownedMenuManager.
	/// Dispose only clears this reference and does not dispose it.
	/// </summary>
	private DevExpress.XtraBars.BarManager activeMenuManager;

	private AXDataComponent _AXComponent;
	private AXBinder _Binder;
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			this.dropDownMenu?.Dispose();
			this.dropDownMenu = null;
			this.ownedMenuManager?.Dispose();
			this.ownedMenuManager = null;
			this.activeMenuManager = null;
		}
		// Runs even when disposing is false, so the ObjectChanged handler is removed from the
		// component in both cases.
		AXComponent = null;
		base.Dispose(disposing);
	}
	protected override void OnClick(System.EventArgs e)
	{
		if (AXComponent is AXButtonDataField)
		{
			var axComponent = (AXButtonDataField)AXComponent;
			var ddmenu = axComponent.DropDownMenu;
			if (ddmenu?.Items.Count > 0)
			{
				// Returning here skips base.OnClick, so Click subscribers do not fire when the
				// menu opens.
				this.ShowDropDownMenu(ddmenu);
				return;
			}
		}
		base.OnClick(e);
	}
	private void ShowDropDownMenu(AXMenu menu)
	{
		// Looked up on every opening, so a ribbon added to the form later is picked up.
		this.activeMenuManager = (this.FindForm() as RibbonForm)?.Ribbon?.Manager;
		if (this.activeMenuManager == null)
		{
			if (this.ownedMenuManager == null)
			{
				this.ownedMenuManager = new DevExpress.XtraBars.BarManager() { Form = this.FindForm() };
			}
			this.activeMenuManager = this.ownedMenuManager;
		}
		this.dropDownMenu?.Dispose();
		this.dropDownMenu = new PopupMenu(this.activeMenuManager);
		foreach (var item in menu.GetItems().Where(x => x.Visible))
			this.dropDownMenu.AddItem(this.CreateDropDownItem(item)).BeginGroup = item.BeginGroup;
		// Point (0, Height) in client coordinates is the button's bottom-left corner, so the menu
		// opens directly below the button.
		this.dropDownMenu.ShowPopup(PointToScreen(new System.Drawing.Point(0, Height)));
	}
	private BarItem CreateDropDownItem(AXMenuItem item)
	{
		// Recursive: a nested menu becomes a sub-item holding its own visible items, to any depth,
		// and every other item becomes a button.
		if (item is AXMenu)
		{
			var axmenu = (AXMenu)item;
			var group = new BarSubItem(this.activeMenuManager, item.GetCaption())
			{ Enabled = item.Enabled, Glyph = item.SmallImage };
			foreach (var subitem in axmenu.GetItems().Where(x => x.Visible))
				group.AddItem(this.CreateDropDownItem(subitem)).BeginGroup = subitem.BeginGroup;
			return group;
		}
		else
		{
			// The menu item is kept in Tag so the click handler can reach it through the clicked
			// bar item.
			var button = new BarButtonItem(this.activeMenuManager, item.GetCaption()) { Enabled = item.Enabled, Glyph = item.SmallImage, Tag = item };
			button.ItemClick += (sender, e) => (e.Item.Tag as AXMenuItem)?.Click();
			return button;
		}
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
			return _AXComponent;
		}
		set
		{
			if (_AXComponent == value)
			{
				return;
			}
			// Unhook from the old component before switching, so its changes no longer reach this
			// button.
			if (_AXComponent != null)
			{
				_AXComponent.ObjectChanged -= value_PropertyChanged;
			}
			_AXComponent = value;
			if (_AXComponent != null)
			{
				// Each non-null component gets a new binder, and UpdateControl then shows its
				// current state at once.
				Binder = new AXBinder(this, value);
				_AXComponent.ObjectChanged += value_PropertyChanged;
				UpdateControl();
			}
		}
	}
	void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
	{
		// Only these properties, or a reset, change what the button shows.
		if (e.IsResetOrPropertyName("Caption", "LargeImage", "Enabled"))
		{
			UpdateControl();
		}
	}
	private void UpdateControl()
	{
		if (AXComponent is AXButtonDataField)
		{
			var field = (AXButtonDataField)AXComponent;
			Text = AXComponent.GetCaption();
			// With SVG images on, the image comes from ImageName as a 16x16 SVG and LargeImage is
			// ignored. Without them, LargeImage is shown to the left of the caption.
			if (SupervisorWin.UseSVGImages)
			{
				var s = field.ImageName;
				if (field.ImageName != null)
				{
					ImageOptions.ImageUri = new DevExpress.Utils.DxImageUri(SvgImagesHelper.ToSvgUri(s));
					ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
					AutoWidthInLayoutControl = true;
					AllowFocus = false;
				}
			}
			else
			{
				Image = field.LargeImage;
				if (Image != null)
				{
					ImageLocation = ImageLocation.MiddleLeft;
					AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
				}
			}
			this.Enabled = AXComponent.Enabled;
		}
	}
}
