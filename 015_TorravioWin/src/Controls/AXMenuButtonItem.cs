/*
 * A bar button that mirrors an application menu item. Assigning AXMenuItem copies the item's
 * enabled state and hint, and a click is passed on to the item's Click. When the bar manager's
 * form is an AXViewerControlWin, the focused object is synchronized first, and if that fails the
 * click is dropped.
 */
using DevExpress.XtraBars;

namespace Torravio.Win.Controls {
  public class AXMenuButtonItem : BarButtonItem {
    public AXMenuButtonItem() {
      this.Init();
    }

    public AXMenuButtonItem(BarManager manager, string caption) : base(manager, caption) {
      this.Init();
    }

    public AXMenuButtonItem(BarManager manager, string caption, int imageIndex) : base(manager, caption, imageIndex) {
      this.Init();
    }

    public AXMenuButtonItem(BarManager manager, string caption, int imageIndex, BarShortcut shortcut) : base(manager, caption, imageIndex, shortcut) {
      this.Init();
    }

    public Torravio.Framework.Application.AXMenuItem AXMenuItem {
      get {
        return this._AXMenuItem;
      }
      set {
        this._AXMenuItem = value;
        // Enabled and hint are copied only when the item is assigned, and value must not be null
        // because its members are read here.
        this.Enabled = value.Enabled;
        this.Hint = (value.GetHint() ?? string.Empty);
      }
    }

    protected override void Dispose(bool disposing) {
      this._AXMenuItem = null;
      base.Dispose(disposing);
    }

    public void Init() {
      // Every constructor calls Init, so the click handler is attached whichever constructor was
      // used.
      this.ItemClick += AXMenuButtonItem_ItemClick;
    }

    private void AXMenuButtonItem_ItemClick(object sender, ItemClickEventArgs e) {
      if (this.AXMenuItem != null) {
        var viewer = this.Manager?.Form as AXViewerControlWin;
        if (viewer != null && !viewer.SynchronizeFocusedObjectBeforeAction())
          return;
        this.AXMenuItem.Click();
      }
    }

    private Torravio.Framework.Application.AXMenuItem _AXMenuItem;
  }
}
