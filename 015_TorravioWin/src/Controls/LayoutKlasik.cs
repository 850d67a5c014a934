/*
 * Extends a DevExpress data layout control into the form layout surface: it adds a context menu
 * for customization mode, arrow-key focus handling, a name-keyed registry of AXLayoutItemControl
 * items, fade transitions around bulk updates, and drag-and-drop of data fields. The constructor
 * runs InitializeComponent, which builds the transition manager and hooks MouseDown. It then runs
 * Init, which sets serialization, focus and text options and hooks the keyboard and layout-load
 * events. Every item added afterwards passes through ItemAdded into the items dictionary, which
 * FindByName, FindByModelName and Repair read and which Clear and Dispose empty. The menu handlers
 * act on SelectedItems and choose what to do by comparing the clicked item's caption text, so
 * captions built in LayoutKlasik_PopupMenuShowing must match the strings the handlers compare.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.XtraLayout;
using DevExpress.Utils.Menu;
using System.IO;
using System.ComponentModel;
using System.Linq;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Torravio.Win.Dialogs;
using DevExpress.Utils;
using DevExpress.XtraLayout.Dragging;
using DevExpress.XtraLayout.HitInfo;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraLayout.Helpers;
using DevExpress.Utils.Animation;
using DevExpress.XtraDataLayout;
using DevExpress.Utils.Serializing;


namespace Torravio.Win.Controls
{
    /// <summary>
    /// The two Create overrides supply a custom implementor and make every tabbed group this
    /// control creates an AXTabbedControlGroup, which Vygenerovat1_click relies on when it casts
    /// the group returned by Root.AddTabbedGroup.
    /// </summary>
    public class LayoutKlasik : DataLayoutControl
    {
        public bool IsTabChanging = false;

        /// <summary>
        /// Owning form. VygenerovatRadu_click and Vymazat_click add and remove data fields through
        /// it, so it must be set before those menu commands run. It is hidden from designer
        /// serialization and the property grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
        public AXForm AXSite { get; set; }

        /// <summary>
        /// InitializeComponent must run before Init because it creates transitionManager1.
        /// ItemAdded is subscribed last, so only items added after construction reach RegisterItem
        /// automatically.
        /// </summary>
        public LayoutKlasik()
        {
            InitializeComponent();
            Init();
            ItemAdded += LayoutKlasik_ItemAdded;
        }

        /// <summary>
        /// Runs from the constructor and again from RestoreSetting. Each event is unsubscribed
        /// before it is subscribed, so repeated calls leave exactly one handler attached.
        /// </summary>
        private void Init()
        {
            //Zachovat vlastni padding skupiny
            OptionsSerialization.RestoreAppearanceItemCaption = true;
            // These restore flags make a loaded layout apply its stored item and group padding,
            // spacing and caption appearance instead of the values set in code.
            OptionsSerialization.RestoreLayoutItemPadding = true;
            OptionsSerialization.RestoreLayoutItemSpacing = true;
            OptionsSerialization.RestoreLayoutGroupAppearanceGroup = true;
            OptionsSerialization.RestoreGroupPadding = true;
            OptionsSerialization.RestoreGroupSpacing = true;
            OptionsSerialization.RestoreRootGroupPadding = true;
            OptionsSerialization.RestoreRootGroupSpacing = true;
            OptionsSerialization.RestoreTabbedGroupPadding = true;
            OptionsSerialization.RestoreTabbedGroupSpacing = true;
            // Tab page appearance is the one appearance that is not taken from a loaded layout.
            OptionsSerialization.RestoreAppearanceTabPage = false;
            // The control scales by its own DPI setting, a 96 DPI baseline in Dpi mode set below,
            // rather than taking the parent's scale factor.
            OptionsView.UseParentAutoScaleFactor = false;
            OptionsCustomizationForm.ShowPropertyGrid = true;
            OptionsFocus.EnableAutoTabOrder = true;
            OptionsView.EnableIndentsInGroupsWithoutBorders = true;
            OptionsFocus.EnableAutoTabOrder = true;
            // Tab order skips group frames, read-only editors and tabbed group headers. When a tab
            // page is activated, focus moves into a control on that page.
            OptionsFocus.AllowFocusGroups = false;
            OptionsFocus.AllowFocusReadonlyEditors = false;
            OptionsFocus.AllowFocusTabbedGroups = false;
            OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            OptionsView.HighlightDisabledItem = false;
            this.PopupMenuShowing -= LayoutKlasik_PopupMenuShowing;
            this.PopupMenuShowing += LayoutKlasik_PopupMenuShowing;
            // Items stored in a layout file that do not exist in the current control are dropped
            // on load instead of being recreated.
            OptionsSerialization.DiscardOldItems = true;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            // Captions sit 10 pixels from their editors, and caption widths are aligned within
            // each group.
            OptionsItemText.TextToControlDistance = 10;
            OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;

            Keyboard.KeyDown -= Keyboard_KeyDown;
            Keyboard.KeyDown += Keyboard_KeyDown;
            BeforeLoadLayout -= LayoutKlasik_BeforeLoadLayout;
            BeforeLoadLayout += LayoutKlasik_BeforeLoadLayout;
        }

        /// <summary>
        /// A stored layout with an empty version string loads without its item caption appearance.
        /// The flag stays false for every later load until Init runs again through RestoreSetting.
        /// </summary>
        private void LayoutKlasik_BeforeLoadLayout(object sender, DevExpress.Utils.LayoutAllowEventArgs e)
        {
            if (e.PreviousVersion == "")
            {
                OptionsSerialization.RestoreAppearanceItemCaption = false;
            }
        }

        /// <summary>
        /// Pressing Left while the caret is at position 0 of a TextEdit moves focus to the previous
        /// item instead of doing nothing. For example, with the caret at 0 FocusPrevious is called,
        /// while with the caret at 3 the editor moves the caret itself.
        /// </summary>
        private void Keyboard_KeyDown(Keys key)
        {
            if (key == Keys.Left && this.ContainsFocus)
            {
                Control focusControl = null;
                // Only direct child controls are scanned. ContainsFocus also matches a child whose
                // inner control holds focus, and the first match wins.
                foreach(Control c in Controls)
                {
                    if (c.ContainsFocus)
                    {
                        focusControl = c;
                        break;
                    }
                }
                // FocusHelper is cast to AXFocusHelper, so the implementor's focus helper must be
                // of that type.
                if (focusControl is TextEdit && ((TextEdit)focusControl).SelectionStart == 0)
                {
                    ((AXFocusHelper)FocusHelper).FocusPrevious();
                }
            }
        }

        /// <summary>
        /// Descends through first items only. Root, then a first-item group A, then a first-item
        /// control item X yields X.Control. The result is null when a group is empty or its first
        /// item is neither a control item nor a group.
        /// </summary>
        private Control FindFirstControl(LayoutGroup g)
        {
            if (g.Items.Count > 0)
            {
                BaseLayoutItem item1 = g.Items[0];
                if (item1 != null) { 
                    if (item1 is LayoutControlItem)
                    {
                        return ((LayoutControlItem)item1).Control;
                    }
                    else if (item1 is LayoutGroup)
                    {
                        return FindFirstControl((LayoutGroup)item1);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Starts a fade transition that captures the current look, unless the customization form
        /// is open. Pair it with EndUpdateEx after the changes.
        /// </summary>
        public void BeginUpdateEx()
        {
            if (CustomizationForm == null || !CustomizationForm.Visible)
            {
                transitionManager1.StartTransition(this);
            }
        }
        /// <summary>
        /// Ends the transition only if one is running, so calling this after BeginUpdateEx skipped
        /// the transition does nothing.
        /// </summary>
        public void EndUpdateEx()
        {
            if (transitionManager1.IsTransition)
            {
                transitionManager1.EndTransition();
            }
        }
        /// <summary>
        /// The sender is the item that was just added, not this control.
        /// </summary>
        private void LayoutKlasik_ItemAdded(object sender, EventArgs e)
        {
            RegisterItem(sender);
        }

        /// <summary>
        /// Registry of AX layout items keyed by Name. Items of other types are never stored. Both
        /// Clear overloads and Dispose empty it.
        /// </summary>
        private Dictionary<string, AXLayoutItemControl> items = new Dictionary<string, AXLayoutItemControl>();
        
        /// <summary>
        /// For duplicate names the first item is kept and later items with the same name cannot be
        /// found by name. A null Name makes the dictionary lookup throw.
        /// </summary>
        public void RegisterItem(object item)
        {
            if (item is AXLayoutItemControl)
            {
                AXLayoutItemControl axitem = (AXLayoutItemControl)item;
                if (!items.ContainsKey(axitem.Name))
                {
                    items.Add(axitem.Name, axitem);
                }
            }
        }
        /// <summary>
        /// Call this after a layout is loaded from XML. Hidden AX items get a single-space caption.
        /// Then each tab page of a tabbed group placed directly in Root aligns captions with its
        /// children. Tabbed groups nested deeper are not changed.
        /// </summary>
        public void AfterXml()
        {
            foreach (object item in Items)
            {
                if (item is AXLayoutItemControl && !((AXLayoutItemControl)item).Visible)
                {
                    ((AXLayoutItemControl)item).Text= " ";
                }
            }

            foreach (object item in Root.Items)
            {
                if (item is TabbedControlGroup)
                {
                    TabbedControlGroup t = (TabbedControlGroup)item;
                    foreach (LayoutControlGroup item2 in t.TabPages)
                    {
                        item2.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignWithChildren;
                    }
                }
            }
        }

        /// <summary>
        /// Root.AddTabbedGroup and other internal group creation go through this override, so the
        /// returned groups can be cast to AXTabbedControlGroup.
        /// </summary>
        public override TabbedGroup CreateTabbedGroup(LayoutGroup parent)
        {
            return new AXTabbedControlGroup(parent);
        }
        public bool IsBusy { get; set; } = false;
        /// <summary>
        /// Reattaches registered items that are not hidden but have lost their parent, using the
        /// group named by ParentName. For example, an item with ParentName "grpA" and Parent null
        /// gets grpA as its parent. If no item has that name, or the match is not a group, the item
        /// stays detached.
        /// </summary>
        public void Repair()
        {
            foreach (AXLayoutItemControl item in items.Values)
            {
                if (!item.IsHidden && item.Parent == null)
                {
                    BaseLayoutItem parent = Items.FindByName(item.ParentName);
                    if (parent is LayoutGroup)
                    {
                        item.Parent = (LayoutGroup)parent;
                    }
                }
            }
        }

        public IAXPaneContainer PaneContainer { get; set; }

        /// <summary>
        /// Calls SetControl on every AX item inside SuspendLayout and BeginUpdate, so the layout is
        /// recalculated once at EndUpdate instead of once per item.
        /// </summary>
        public void TestControlsCreation()
        {
            SuspendLayout();
            BeginUpdate();
            foreach (BaseLayoutItem item in Items)
            {
                if (item is AXLayoutItemControl)
                {
                    ((AXLayoutItemControl)item).SetControl();
                }
            }
            EndUpdate();
            ResumeLayout();
        }

        /// <summary>
        /// The registry is emptied before the base removes items, so FindByName cannot return
        /// removed items.
        /// </summary>
        public override void Clear()
        {
            items.Clear();
            base.Clear();
        }
        public override void Clear(bool clearHiddenItems, bool disposeControls)
        {
            items.Clear();
            base.Clear(clearHiddenItems, disposeControls);
        }
        /// <summary>
        /// Releases objects this control holds: the keyboard subscription, the transition manager,
        /// the menu item, the drag item and the drag frame window. It does this before base
        /// disposal, and drops PaneContainer afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Keyboard.KeyDown -= Keyboard_KeyDown;
                items.Clear();
                if (transitionManager1 != null)
                {
                    transitionManager1.Dispose();
                    transitionManager1 = null;
                }
                if (SelectedControl4Menu != null)
                {
                    SelectedControl4Menu.Dispose();
                    SelectedControl4Menu = null;
                }
                if (newDragItem != null)
                {
                    newDragItem.Dispose();
                    newDragItem = null;
                }
                if (window != null)
                {
                    window.Dispose();
                    window = null;
                }
            }
            base.Dispose(disposing);

            if (disposing)
            {
                PaneContainer = null;
            }
        }
        protected override LayoutControlImplementor CreateILayoutControlImplementorCore()
        {
            return new MyLayoutControlImplementor(this);
        }

        /// <summary>
        /// Builds a single fade transition bound to this control and registers it with the manager.
        /// BeginInit/EndInit and SuspendLayout/ResumeLayout(false) bracket the setup so it is
        /// applied as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            Transition transition1 = new Transition();
            FadeTransition fadeTransition1 = new FadeTransition();
            transitionManager1 = new TransitionManager();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            
            this.transitionManager1.FrameCount = 500;
            this.transitionManager1.FrameInterval = 500;
            this.transitionManager1.ShowWaitingIndicator = false;
            transition1.Control = this;
            transition1.TransitionType = fadeTransition1;
            transition1.WaitingIndicatorProperties.ShowCaption = false;
            this.transitionManager1.Transitions.Add(transition1);

            AllowDrop = true;

            MouseDown += new System.Windows.Forms.MouseEventHandler(this.layoutControl2_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
        }
        /// <summary>
        /// Created in InitializeComponent and owned here. Dispose releases it and sets it to null.
        /// </summary>
        internal DevExpress.Utils.Animation.TransitionManager transitionManager1;
        /// <summary>
        /// Disposed in Dispose when it is non-null. This class never assigns it.
        /// </summary>
        public BaseLayoutItem SelectedControl4Menu = null;

        /// <summary>
        /// Runs only in customization mode. Extra submenus appear according to the item types in
        /// the selection. A check mark shows only when every selected item is of the submenu's type
        /// and has that setting, so a selection mixing a group and a control item leaves the group
        /// options unchecked.
        /// </summary>
        private void LayoutKlasik_PopupMenuShowing(object sender, DevExpress.XtraLayout.PopupMenuShowingEventArgs e)
        {
            if (EnableCustomizationMode)
            {
                // Right-clicking a tab header selects that tab page. This happens only when the
                // group under the pointer holds exactly one item and that item is a tabbed group.
                if (e.HitInfo.IsTabbedGroup && e.HitInfo.TabPageIndex >= 0)
                {
                    LayoutGroup g = GetGroupAtPoint(e.Point);
                    if (g.Items.Count == 1 && g.Items[0] is TabbedControlGroup)
                    {
                        ((TabbedControlGroup)g.Items[0]).TabPages[e.HitInfo.TabPageIndex].Selected = true;
                    }
                }

                if (SelectedItems.Any(x => x is LayoutControlGroup))
                {
                    e.Menu.Items.Add(new DXMenuCheckItem("Zobrazovat okraje skupiny", SelectedItems.All(g => g is LayoutControlGroup && ((LayoutControlGroup)g).GroupBordersVisible), null, new EventHandler(border_click)));
                    DXSubMenuItem o = new DXSubMenuItem("Zarovnání popisů skupiny");
                    e.Menu.Items.Add(o);
                    // Caption texts here must equal the strings compared in optionitemtext_click,
                    // otherwise the click changes nothing.
                    o.Items.Add(new DXMenuCheckItem("Použit nastavení nadřizené skupiny", SelectedItems.All(g => g is LayoutControlGroup && ((LayoutControlGroup)g).OptionsItemText.TextAlignMode == TextAlignModeGroup.UseParentOptions), null, new EventHandler(optionitemtext_click)));
                    o.Items.Add(new DXMenuCheckItem("Lokální", SelectedItems.All(g => g is LayoutControlGroup && ((LayoutControlGroup)g).OptionsItemText.TextAlignMode == TextAlignModeGroup.AlignLocal), null, new EventHandler(optionitemtext_click)));
                    o.Items.Add(new DXMenuCheckItem("Automatická", SelectedItems.All(g => g is LayoutControlGroup && ((LayoutControlGroup)g).OptionsItemText.TextAlignMode == TextAlignModeGroup.AlignWithChildren), null, new EventHandler(optionitemtext_click)));
                }

                if (SelectedItems.Any(x => x is LayoutControlItem))
                {
                    DXSubMenuItem d = new DXSubMenuItem("Velikost textů");
                    e.Menu.Items.Add(d);
                    // Here "Automatická" maps to UseParentOptions and "Lokální" to AutoSize,
                    // unlike the group submenu. Each submenu has its own handler, so the shared
                    // captions do not clash.
                    d.Items.Add(new DXMenuCheckItem("Automatická", SelectedItems.All(g => g is LayoutControlItem && ((LayoutControlItem)g).TextAlignMode == TextAlignModeItem.UseParentOptions), null, new EventHandler(textalign_click)));
                    d.Items.Add(new DXMenuCheckItem("Lokální", SelectedItems.All(g => g is LayoutControlItem && ((LayoutControlItem)g).TextAlignMode == TextAlignModeItem.AutoSize), null, new EventHandler(textalign_click)));
                    d.Items.Add(new DXMenuCheckItem("Vlastní", SelectedItems.All(g => g is LayoutControlItem && ((LayoutControlItem)g).TextAlignMode == TextAlignModeItem.CustomSize), null, new EventHandler(textalign_click)));
                }

                // Same condition as the block above, which adds a second submenu for size
                // constraints.
                if (SelectedItems.Any(x => x is LayoutControlItem))
                {
                    DXSubMenuItem d = new DXSubMenuItem("Omezení velikosti");
                    e.Menu.Items.Add(d);
                    d.Items.Add(new DXMenuCheckItem("Automatické", SelectedItems.All(g => g is LayoutControlItem && ((LayoutControlItem)g).SizeConstraintsType == SizeConstraintsType.Default), null, new EventHandler(textconstraint_click)));
                    d.Items.Add(new DXMenuCheckItem("Vlastní", SelectedItems.All(g => g is LayoutControlItem && ((LayoutControlItem)g).SizeConstraintsType == SizeConstraintsType.Custom), null, new EventHandler(textconstraint_click)));
                }

                if (SelectedItems.Any(x => x is TabbedControlGroup))
                {
                    DXSubMenuItem d = new DXSubMenuItem("Zobrazovat záložky");
                    e.Menu.Items.Add(d);
                    // Both tab submenus share tabbed_click, which tells them apart only by
                    // caption.
                    d.Items.Add(new DXMenuItem("Ano", new EventHandler(tabbed_click)));
                    d.Items.Add(new DXMenuItem("Ne", new EventHandler(tabbed_click)));

                    DXSubMenuItem o = new DXSubMenuItem("Pozice záložek");
                    e.Menu.Items.Add(o);
                    o.Items.Add(new DXMenuItem("Nahoře", new EventHandler(tabbed_click)));
                    o.Items.Add(new DXMenuItem("Vlevo", new EventHandler(tabbed_click)));
                    o.Items.Add(new DXMenuItem("Vpravo", new EventHandler(tabbed_click)));
                    o.Items.Add(new DXMenuItem("Dole", new EventHandler(tabbed_click)));
                }

                if (SelectedItems.Any())
                {
                    DXSubMenuItem d = new DXSubMenuItem("Odsazeni vnitřní");
                    e.Menu.Items.Add(d);
                    // Check marks reflect only the right-clicked item's padding and spacing, while
                    // padding_click and spacing_click apply the chosen value to every selected
                    // item.
                    d.Items.Add(new DXMenuCheckItem("0", e.HitInfo.Item.Padding.All == 0, null, new EventHandler(padding_click)));
                    d.Items.Add(new DXMenuCheckItem("2", e.HitInfo.Item.Padding.All == 2, null, new EventHandler(padding_click)));
                    d.Items.Add(new DXMenuCheckItem("5", e.HitInfo.Item.Padding.All == 5, null, new EventHandler(padding_click)));
                    d.Items.Add(new DXMenuCheckItem("10", e.HitInfo.Item.Padding.All == 10, null, new EventHandler(padding_click)));

                    d = new DXSubMenuItem("Odsazeni vnější");
                    e.Menu.Items.Add(d);
                    d.Items.Add(new DXMenuCheckItem("0", e.HitInfo.Item.Spacing.All == 0, null, new EventHandler(spacing_click)));
                    d.Items.Add(new DXMenuCheckItem("2", e.HitInfo.Item.Spacing.All == 2, null, new EventHandler(spacing_click)));
                    d.Items.Add(new DXMenuCheckItem("5", e.HitInfo.Item.Spacing.All == 5, null, new EventHandler(spacing_click)));
                    d.Items.Add(new DXMenuCheckItem("10", e.HitInfo.Item.Spacing.All == 10, null, new EventHandler(spacing_click)));

                    e.Menu.Items.Add(new DXMenuItem("Vymazat", new EventHandler(Vymazat_click), Supervisor.SmallImages["Remove"]));
                }
                // These entries appear in customization mode whether or not anything is selected.
                // BeginGroup puts a separator before them.
                e.Menu.Items.Add(new DXMenuItem("Zrušit odsazení hlavní skupiny", new EventHandler(rootpaddingdelete_click)) { BeginGroup = true});
                e.Menu.Items.Add(new DXMenuItem("Automaticky vygenerovat prvky formuláře", new EventHandler(Vygenerovat_click)));
                e.Menu.Items.Add(new DXMenuItem("Přidat řadu", new EventHandler(VygenerovatRadu_click)));
                e.Menu.Items.Add(new DXMenuItem("Automaticky vygenerovat akce formuláře", new EventHandler(Vygenerovat1_click)));
            }
        }

        /// <summary>
        /// Adds a text field bound to "Rada.Rada" on the FocusedData of the form's first
        /// FocusedDataDataSource. If there is no such source, the field has a null data source. It
        /// then hides the caption of the layout item bound to the field "Cislo", if there is one.
        /// </summary>
        private void VygenerovatRadu_click(object sender, EventArgs e)
        {
            AXForm site = AXSite;
            AXTextDataField txt = new AXTextDataField(AXSite, null) { DataSource = (AXSite.DataSources.Where(x => x is FocusedDataDataSource).FirstOrDefault() as FocusedDataDataSource)?.FocusedData, FieldName = "Rada.Rada" };
            txt.Caption = "Číslo dokladu";
            site.Add(txt);
            AXLayoutItemControl c = Items.FirstOrDefault(x => x is AXLayoutItemControl && ((AXLayoutItemControl)x).DataField?.FieldName == "Cislo") as AXLayoutItemControl;
            if (c != null)
            {
                c.TextVisible = false;
            }
        }

        /// <summary>
        /// "Vlastní" switches to custom constraints with MaxSize 0,0, which DevExpress treats as no
        /// upper limit, and MinSize 1,1. "Automatické" restores default constraints and leaves the
        /// sizes as they are.
        /// </summary>
        private void textconstraint_click(object sender, EventArgs e)
        {
            if (sender is DXMenuCheckItem)
            {
                string s = ((DXMenuCheckItem)sender).Caption;
                foreach (LayoutControlItem item in (from x in SelectedItems where x is LayoutControlItem select x as LayoutControlItem))
                {
                    if (s == "Vlastní")
                    {
                        item.SizeConstraintsType = SizeConstraintsType.Custom;
                        item.MaxSize = new System.Drawing.Size(0, 0);
                        item.MinSize = new System.Drawing.Size(1, 1);
                    }
                    if (s == "Automatické")
                    {
                        item.SizeConstraintsType = SizeConstraintsType.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the chosen caption alignment mode to every selected group. Selected items that
        /// are not groups are ignored.
        /// </summary>
        private void optionitemtext_click(object sender, EventArgs e)
        {
            if (sender is DXMenuCheckItem)
            {
                string s = ((DXMenuCheckItem)sender).Caption;
                foreach (LayoutControlGroup item in (from x in SelectedItems where x is LayoutControlGroup select x as LayoutControlGroup))
                {
                    if (s == "Použit nastavení nadřizené skupiny")
                    {
                        item.OptionsItemText.TextAlignMode = TextAlignModeGroup.UseParentOptions;
                    }
                    if (s == "Lokální")
                    {
                        item.OptionsItemText.TextAlignMode = TextAlignModeGroup.AlignLocal;
                    }
                    if (s == "Automatická")
                    {
                        item.OptionsItemText.TextAlignMode = TextAlignModeGroup.AlignWithChildren;
                    }
                }
            }
        }

        private void textalign_click(object sender, EventArgs e)
        {
            if (sender is DXMenuCheckItem)
            {
                string s = ((DXMenuCheckItem)sender).Caption;
                foreach (LayoutControlItem item in (from x in SelectedItems where x is LayoutControlItem select x as LayoutControlItem))
                {
                    if (s == "Vlastní")
                    {
                        item.TextAlignMode = TextAlignModeItem.CustomSize;
                    }
                    if (s == "Lokální")
                    {
                        item.TextAlignMode = TextAlignModeItem.AutoSize;
                    }
                    if (s == "Automatická")
                    {
                        item.TextAlignMode = TextAlignModeItem.UseParentOptions;
                    }
                }
            }
        }
        /// <summary>
        /// Clears only Root's own padding and spacing. Nested groups are not changed.
        /// </summary>
        private void rootpaddingdelete_click(object sender, EventArgs e)
        {
            Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
            Root.Spacing = new DevExpress.XtraLayout.Utils.Padding(0);
        }

        /// <summary>
        /// Any caption sets HeaderOrientation to Horizontal on every selected tabbed group,
        /// including the "Ano" and "Ne" captions that control header visibility.
        /// </summary>
        private void tabbed_click(object sender, EventArgs e)
        {
            if (sender is DXMenuItem)
            {
                string s = ((DXMenuItem)sender).Caption;
                foreach (TabbedControlGroup item in (from x in SelectedItems where x is TabbedControlGroup select x as TabbedControlGroup))
                {
                    if (s == "Ne")
                    {
                        item.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                    }
                    if (s == "Ano")
                    {
                        item.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
                    }
                    if (s == "Nahoře")
                    {
                        item.TextLocation = Locations.Top;
                    }
                    if (s == "Vlevo")
                    {
                        item.TextLocation = Locations.Left;
                    }
                    if (s == "Vpravo")
                    {
                        item.TextLocation = Locations.Right;
                    }
                    if (s == "Dole")
                    {
                        item.TextLocation = Locations.Bottom;
                    }
                    item.HeaderOrientation = TabOrientation.Horizontal;
                }
            }
        }
        /// <summary>
        /// Toggles each group separately instead of applying one value. One bordered and one
        /// borderless group swap states.
        /// </summary>
        private void border_click(object sender, EventArgs e)
        {
            foreach (LayoutControlGroup item in (from x in SelectedItems where x is LayoutControlGroup select x as LayoutControlGroup))
            {
                LayoutGroup g = (LayoutGroup)item;
                g.GroupBordersVisible = !g.GroupBordersVisible;
            }
        }

        /// <summary>
        /// Applies to every selected item regardless of type. Captions are compared as text, so
        /// only 0, 2, 5 and 10 have any effect.
        /// </summary>
        private void spacing_click(object sender, EventArgs e)
        {
            if (sender is DXMenuCheckItem)
            {
                string s = ((DXMenuCheckItem)sender).Caption;
                foreach (BaseLayoutItem item in SelectedItems)
                {
                    if (s == "0")
                    {
                        item.Spacing = new DevExpress.XtraLayout.Utils.Padding(0);
                    }
                    if (s == "2")
                    {
                        item.Spacing = new DevExpress.XtraLayout.Utils.Padding(2);
                    }
                    if (s == "5")
                    {
                        item.Spacing = new DevExpress.XtraLayout.Utils.Padding(5);
                    }
                    if (s == "10")
                    {
                        item.Spacing = new DevExpress.XtraLayout.Utils.Padding(10);
                    }
                }
            }
        }
        /// <summary>
        /// Same scheme as spacing_click, but sets inner padding.
        /// </summary>
        private void padding_click(object sender, EventArgs e)
        {
            if (sender is DXMenuCheckItem)
            {
                string s = ((DXMenuCheckItem)sender).Caption;
                foreach (BaseLayoutItem item in SelectedItems)
                {
                    if (s == "0")
                    {
                        item.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
                    }
                    if (s == "2")
                    {
                        item.Padding = new DevExpress.XtraLayout.Utils.Padding(2);
                    }
                    if (s == "5")
                    {
                        item.Padding = new DevExpress.XtraLayout.Utils.Padding(5);
                    }
                    if (s == "10")
                    {
                        item.Padding = new DevExpress.XtraLayout.Utils.Padding(10);
                    }
                }
            }
        }
        private void Vygenerovat_click(object sender, EventArgs e)
        {
            SupervisorWin.GenerateLayout(this);
        }

        /// <summary>
        /// Reuses the first visible tabbed group or adds a new one to Root. Each hidden AX item
        /// then goes onto its own tab page, titled with its data field caption, with its own
        /// caption hidden. HiddenItems is copied with ToList because AddItem moves items out of it
        /// during the loop. Hidden items of other types stay hidden.
        /// </summary>
        private void Vygenerovat1_click(object sender, EventArgs e)
        {
            AXTabbedControlGroup g = (AXTabbedControlGroup)Items.FirstOrDefault(x => x is TabbedControlGroup && x.Visible);
            if (g == null)
            {
                g =(AXTabbedControlGroup)Root.AddTabbedGroup();
            }
            foreach (BaseLayoutItem item in HiddenItems.Cast<BaseLayoutItem>().ToList())
            {
                if (item is AXLayoutItemControl)
                {
                    AXLayoutItemControl i = (AXLayoutItemControl)item;
                    i.TextVisible = false;
                    LayoutControlGroup t = g.AddTabPage();
                    t.Text = i.DataField?.Caption;
                    t.AddItem(i);
                }
            }
        }
        /// <summary>
        /// Builds a new list by scanning Items on every access. Each call is therefore a snapshot,
        /// and Vymazat_click can remove items while it enumerates.
        /// </summary>
        public IEnumerable<BaseLayoutItem> SelectedItems
        {
            get
            {
                List<BaseLayoutItem> l = new List<BaseLayoutItem>();
                foreach (BaseLayoutItem c in Items)
                {
                    if (c.Selected)
                    {
                        l.Add(c);
                    }
                }
                return l.AsEnumerable();
            }
        }

        /// <summary>
        /// An AX item with a data field is removed through the form by RemoveEx. Any other item is
        /// removed from its parent group, and an item without a parent is left in place.
        /// </summary>
        private void Vymazat_click(object sender, EventArgs e)
        {
            foreach (BaseLayoutItem item in SelectedItems)
            {
                if (item is AXLayoutItemControl && ((AXLayoutItemControl)item).DataField != null)
                {
                    AXSite.RemoveEx(((AXLayoutItemControl)item).DataField);
                }
                else if (item.Parent != null)
                {
                    item.Parent.Remove(item);
                }
            }
        }



        /// <summary>
        /// Does nothing once the control is disposed. IsSerializing stays true only while the XML
        /// is written and is reset in finally even if serialization throws.
        /// </summary>
        public void Serialize(Stream stream)
        {
            if (!IsDisposed)
            {
                IsSerializing = true;
                try
                {
                    Update();
                    LayoutXmlSerialization.Serialize(this, stream);
                }
                finally
                {
                    IsSerializing = false;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool IsSerializing { get; set; } = false;

        /// <summary>
        /// The customization form seen as a drag manager. It is null when that form is absent or
        /// does not implement IDragManager.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        IDragManager DragManager { get { return this.CustomizationForm as IDragManager; } }

        /// <summary>
        /// Records the layout control item under the pointer, or null when the pointer is over
        /// anything else. Dispose later disposes it.
        /// </summary>
        private void layoutControl2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var hitInfo = this.CalcHitInfo(new Point(e.X, e.Y));
            newDragItem = hitInfo.Item as LayoutControlItem;
            if (hitInfo is TabbedGroupHitInfo)
            {
                TabbedGroupHitInfo t = (TabbedGroupHitInfo)hitInfo;
            }
        }
        /// <summary>
        /// Replaces the dragged item with a new AXLayoutItemControl bound to the field resolved
        /// from the drag source and field name. If resolving the field throws, the error is shown
        /// and the new item is dropped without a field. An item with no owner or parent is dropped
        /// as a wild item, and one already in a layout is moved.
        /// </summary>
        private void layoutControl2_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            DragManager.IsDragging = true;

            if (DragManager.DragItem != null && DragManager.DragDataSource != null)
            {
                LayoutControlItem item = DragManager.DragItem;
                if (DragManager.IsDragging)
                {
                    try
                    {
                        item = new AXLayoutItemControl();
                        ((AXLayoutItemControl)item).DataField = AXForm.GetDataFieldByMember(DragManager.DragDataSource, DragManager.DragFieldName);
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.ShowException(ex, LogSeverityEnum.Error, null);
                    }
                }
                // Chains onto the controller last built by UpdateDragHelper during DragOver.
                dragController = new LayoutItemDragController(item, dragController);
                if (DragManager.DragItem.Owner == null || DragManager.DragItem.Parent == null)
                {
                    dragController.DragWildItem();
                }
                else
                {
                    dragController.Drag();
                }
            }
            // Cleanup runs whether or not anything was dropped. Parent must be non-null for the
            // cursor reset.
            DragManager.IsDragging = false;
            HideDragHelper();

            Parent.Cursor = Cursors.Default;
            DragManager.DragItem = null;
        }


        private LayoutControlItem newDragItem = null;
        /// <summary>
        /// Created on first use by the DragFrameWindow property and disposed in Dispose.
        /// </summary>
        private DragFrameWindow window = null;
        /// <summary>
        /// Rebuilt on every drag-over position and cleared on DragEnter, so a drop uses the latest
        /// pointer position.
        /// </summary>
        private LayoutItemDragController dragController = null;

        private void layoutControl2_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            dragController = null;
            ShowDragHelper();
        }

        private void layoutControl2_DragLeave(object sender, EventArgs e)
        {
            HideDragHelper();
        }

        /// <summary>
        /// Drag event coordinates are in screen space. UpdateDragHelper converts them to client
        /// coordinates.
        /// </summary>
        private void layoutControl2_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (DragManager != null)
            {
                UpdateDragHelper(new Point(e.X, e.Y));
                e.Effect = DragDropEffects.Copy;
                DragManager.SetDragCursor(e.Effect);
            }
        }

        private void layoutControl2_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected DragFrameWindow DragFrameWindow
        {
            get
            {
                if (window == null)
                {
                    window = new DragFrameWindow(this);
                }
                return window;
            }
        }

        /// <summary>
        /// Skips showing the frame only when a drag manager exists but has no drag item. With no
        /// drag manager at all, the frame is shown.
        /// </summary>
        protected void ShowDragHelper()
        {
            if (DragManager != null && DragManager.DragItem == null)
            {
                return;
            }
            DragFrameWindow.Visible = true;
        }

        protected void HideDragHelper()
        {
            DragFrameWindow.Reset();
            DragFrameWindow.Visible = false;
        }

        /// <summary>
        /// Computes a controller for the client point against Root. The frame window uses it to
        /// mark the drop position.
        /// </summary>
        protected void UpdateDragHelper(Point p)
        {
            if (DragManager == null || DragManager.DragItem == null)
            {
                return;
            }

            p = PointToClient(p);
            dragController = new LayoutItemDragController(null, Root, new Point(p.X, p.Y));
            DragFrameWindow.DragController = dragController;
        }

        /// <summary>
        /// Looks up the registry only, so items that never passed through RegisterItem return null.
        /// </summary>
        public AXLayoutItemControl FindByName(string name)
        {
            AXLayoutItemControl item;
            if (items.TryGetValue(name, out item))
            {
                return item;
            }
            return null;
        }
        /// <summary>
        /// Prepends NamePrefix before the lookup, so the name "X" is searched as NamePrefix + "X".
        /// </summary>
        public AXLayoutItemControl FindByModelName(string name)
        {
            AXLayoutItemControl item;
            if (items.TryGetValue(AXLayoutItemControl.NamePrefix + name, out item))
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// Re-running Init also sets RestoreAppearanceItemCaption back to true after
        /// LayoutKlasik_BeforeLoadLayout has cleared it.
        /// </summary>
        public void RestoreSetting()
        {
            Init();
        }
    }
}
