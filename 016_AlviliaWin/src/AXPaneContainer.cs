/*
 * Hosts one pane of a form as a DevExpress layout: it builds the layout lazily, gives each data
 * component of the pane one layout item, and keeps the pane model and the on-screen layout in
 * step. Setting Form and Pane subscribes to their events and to the pane's session object changes,
 * so model changes reach names, captions, visibility, tabs, read-only state and focus, and
 * disposal detaches them again. Loading happens once, through AXLoad and UpdateControl, when the
 * control loads or becomes visible in a shown container; the stored XML layout is restored first
 * and the pane's components are then matched to its items by name. Before the pane is serialized,
 * the current layout, tab and visibility are written back to it, and XmlLayout restores layouts
 * through a chain of fallbacks.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using Torravio.Win.Containers;
using Torravio.Win.Controls;
using Torravio.Win.Interfaces;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Helpers;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraTab;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Alvilia.Win
{
    /// <summary>
    /// Implements both the pane-container and the activation contracts; activation is only
    /// forwarded to child controls of the layout.
    /// </summary>
    public class AXPaneContainer : XtraUserControl, IAXPaneContainer, IAXActivable
    {
        private bool _Active;
        private AXForm _Form;
        private AXPane _Pane;

        /// <summary>
        /// Plain stored flag; Activate and Deactivate neither read nor change it.
        /// </summary>
        public bool Active
        {
            get
            {
                return _Active;
            }
            set
            {
                _Active = value;
            }
        }

        /// <summary>
        /// Forwards activation to each layout child that is itself activable; nothing happens while
        /// hidden or before a container is assigned.
        /// </summary>
        public void Activate()
        {
            if (Visible && FormContainer != null)
            {
                foreach (Control control in AXLayout.Controls)
                {
                    if (control is IAXActivable)
                    {
                        ((IAXActivable)control).Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of Activate, with the same visibility and container conditions.
        /// </summary>
        public void Deactivate()
        {
            if (Visible && FormContainer != null)
            {
                foreach (Control control in AXLayout.Controls)
                {
                    if (control is IAXActivable)
                    {
                        ((IAXActivable)control).Deactivate();
                    }
                }
            }
        }

        /// <summary>
        /// The parameterless constructor leaves Form, Pane and FormContainer null, so loading and
        /// read-only updates do nothing until they are assigned.
        /// </summary>
        public AXPaneContainer()
        {
            InitializeComponent();
        }

        public static Color DetailPanelColor = Color.FromArgb(243, 243, 243);

        public AXPaneContainer(AXPane pane, AXFormContainer container)
        {
            InitializeComponent();
            // Form is set before Pane because the Pane setter can change Visible, which may load
            // the pane and create the layout, and the layout takes the current Form as its site at
            // creation; FormContainer must also exist before that visibility change for
            // OnVisibleChanged to act.
            Form = pane.Form;
            FormContainer = container;
            Pane = pane;
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Loads the pane and finishes showing it when it becomes visible inside a container that
        /// is already shown; while the container is being disposed, visibility changes are ignored.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (FormContainer != null)
            {
                if (!FormContainer.IsDisposing)
                {
                    if (Visible && FormContainer.IsShown)
                    {
                        LoadIfNeeded();
                        AfterShown();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the one-time load, then copies this control's visibility back onto the pane model
        /// once the container is shown.
        /// </summary>
        private void LoadIfNeeded()
        {
            AXLoad();
            if (FormContainer != null && FormContainer.IsShown && Pane != null)
            {
                Pane.Visible = Visible;
            }
        }

        /// <summary>
        /// Load is also attempted when the control is first loaded; AXLoad's flags make a second
        /// trigger do nothing.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AXLoad();
        }

        /// <summary>
        /// Explicit interface version: requests focus with insertNewRow true and reports whether
        /// focus actually landed inside this control.
        /// </summary>
        bool IAXPaneContainer.Focus()
        {
            FocusInternal(true);
            return ContainsFocus;
        }

        /// <summary>
        /// Scans layout items in order and picks the first whose bound member's data type equals
        /// the data's type; a null data and an item with no data type also compare equal. The match
        /// is scrolled into view and, for a viewer, asked to locate the data; any match returns
        /// true even when it is not a viewer.
        /// </summary>
        bool TryFindObjectToSelect(IAXDataDescription data)
        {
            foreach (BaseLayoutItem item in AXLayout.Items)
            {
                if (item is AXLayoutItemControl)
                {
                    AXLayoutItemControl layChild = (AXLayoutItemControl)item;
                    if (layChild.DataField?.MemberMetadata?.DataType == data?.DataType)
                    {
                        AXLayout.FocusHelper.PlaceItemIntoView(layChild);
                        if (layChild.Control is AXViewerControlWin)
                        {
                            ((AXViewerControlWin)layChild.Control).FindData(data);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        internal void FocusInternal(bool insertNewRow)
        {
            // Focus work runs only once the parent form has a handle, and is marshalled to its UI
            // thread with a synchronous Invoke; the read-only refresh at the end runs in every
            // case.
            if (ParentForm?.IsHandleCreated == true)
            {
                ParentForm.Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    // Before focusing, the tab name saved in the pane is reselected in the tabbed
                    // root.
                    if (TabbedRoot != null)
                    {
                        UpdateSelectedTab(Pane.SelectedTabName);
                    }

                    var form = this.Form as Alvilia.Aplikace.Forms.FormData;
                    var readonlyRadek = false;
                    if (form != null)
                    {
                        // A bank-document row counts as read-only for focusing when the key of the
                        // object waiting to be focused equals the Oid of the row's
                        // PohybSaldokonta; a row whose PohybSaldokonta has Oid 42, with an
                        // ObjectToBeFocused of key 42, skips all focusing.
                        var focusedDataObject = form.FocusedDataObject as RadekBankovnihoDokladu;
                        if (focusedDataObject != null
                            && form.ObjectToBeFocused != null
                            && focusedDataObject.PohybSaldokonta?.Oid == (int)form?.ObjectToBeFocused.Key)
                        {
                            readonlyRadek = true;
                        }
                    }

                    if (!(form != null && form.ReadOnly || readonlyRadek))
                    {
                        switch (Form)
                        {
                            case FormNastenka _:
                                {
                                    // For a dashboard form, focus goes to the first non-dashboard
                                    // form in the same window. It is used only if that form is a
                                    // FormData and not a FormSestava.
                                    if (!(FormContainer?.ParentAXForm is AXFormHlavniRibbon site))
                                    {
                                        // Returning here ends only the invoked delegate; the
                                        // read-only refresh after it still runs.
                                        return;
                                    }

                                    // Containers are taken in the order the main ribbon window
                                    // lists them.
                                    var containers = site.FormContainers.Select(x => x.FormContainer);
                                    var f = containers.FirstOrDefault(x => !(x is Alvilia.Aplikace.Forms.FormNastenka));
                                    var focused = f?.Form is FormNastenka ? null : f?.Form;
                                    var view = focused is FormSestava ? null : (focused as FormData);
                                    if (view == null)
                                    {
                                        return;
                                    }

                                    // A data source matches only when its data type is the
                                    // view's.
                                    var viewers = Pane.Controls.OfType<AXDataSource>().Where(x => view != null && x.DataType == view.DataType);
                                    // Only the first matching data source of the pane is used.
                                    var viewer = viewers.FirstOrDefault();



                                    if (viewer != null)
                                    {
                                        // The first layout item bound to that data source ends the
                                        // search, whether or not its control is a viewer, so a
                                        // second item on the same source is never tried.
                                        foreach (BaseLayoutItem item in AXLayout.Items)
                                        {
                                            if (item is AXLayoutItemControl)
                                            {
                                                AXLayoutItemControl viewControl = (AXLayoutItemControl)item;
                                                if (viewControl.DataField != null)
                                                {
                                                    if (viewControl.DataField.DataSource == viewer)
                                                    {
                                                        if (viewControl.Control is AXViewerControlWin)
                                                        {
                                                            // The view's focused object comes from its collection (FormData has
                                                            // no setter): with none, the viewer just takes the focus.
                                                            if (view.FocusedDataObject != null)
                                                            {
                                                                ((AXViewerControlWin)viewControl.Control).FindData(view.FocusedDataObject);
                                                            }

                                                            ((AXViewerControlWin)viewControl.Control).Focus();
                                                        }
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                            // Other forms focus the editor of the pane's remembered focused
                            // control when that control has an item in this layout; without a
                            // match nothing is focused.
                            default:
                                {
                                    if (Pane.FocusedControl != null)
                                    {
                                        // The layout item that shows the pane's focused control
                                        // gives its editor the focus.
                                        AXLayout.Items.OfType<AXLayoutItemControl>().FirstOrDefault(x => x.DataField == Pane.FocusedControl)?.Control?.Focus();
                                    }

                                    break;
                                }
                        }
                    }
                }));
            }

            // Invoke waits for the delegate, so read-only state is refreshed after the focus
            // change has finished.
            UpdateReadOnly();
        }

        /// <summary>
        /// IsLoading blocks re-entry while UpdateControl runs; IsLoaded makes AXLoad a one-time
        /// operation for the life of the control.
        /// </summary>
        private bool IsLoading, IsLoaded = false;

        public bool IsBeingUpdated;

        /// <summary>
        /// Refreshes the read-only state of each item without restyling it.
        /// </summary>
        public void UpdateReadOnly()
        {
            UpdateReadOnly(false);
        }

        /// <summary>
        /// Re-entry guard: a read-only refresh triggered while another is still walking the items
        /// is dropped, not queued.
        /// </summary>
        private bool readonlyupdating;
        /// <summary>
        /// Runs only when a container is assigned and has finished showing, the parent form has a
        /// handle, this control is alive and the form has loaded; a null container makes the first
        /// test false and skips everything. With appearance true each item is restyled too, which
        /// is what session object changes ask for.
        /// </summary>
        public void UpdateReadOnly(bool appearance)
        {
            if (!readonlyupdating)
            {
                if (FormContainer?.IsShowing == false)
                {
                    if (ParentForm?.IsHandleCreated == true && !IsDisposed && Form.IsLoaded)
                    {
                        readonlyupdating = true;
                        // Items are touched only once the layout control has its own handle; the
                        // guard is released either way.
                        if (AXLayout?.IsHandleCreated == true)
                        {
                            foreach (BaseLayoutItem item in AXLayout.Items)
                            {
                                var axlChild = item as AXLayoutItemControl;
                                if (axlChild != null)
                                {
                                    axlChild.UpdateReadOnly();
                                    if (appearance)
                                    {
                                        axlChild.UpdateAppearance2();
                                    }
                                }
                            }
                        }
                        readonlyupdating = false;
                    }
                }
            }
        }

        #region IAXPaneContainer Members

        /// <summary>
        /// Swapping the pane moves every subscription from the old pane to the new one: its
        /// property changes, its control collection, its pre-serialization hook and the object
        /// changes of its form's session. Assigning the same pane again does nothing, and null only
        /// detaches.
        /// </summary>
        public AXPane Pane
        {
            get
            {
                return _Pane;
            }
            set
            {
                if (_Pane == value)
                {
                    return;
                }

                if (_Pane != null)//old event
                {
                    _Pane.ObjectChanged -= new IAXObjectChangedHandler(_Pane_ObjectChanged);
                    _Pane.Controls.CollectionChanged -= new NotifyCollectionChangedEventHandler(DataFields_CollectionChanged);
                    _Pane.BeforeSerialization -= new EventHandler(_Form_BeforeSerialization);
                    // Detaches from the session reached through the old pane's form as it stands
                    // at this moment.
                    _Pane.Form.DataSpace.Session.ObjectChanged -= new ObjectChangeEventHandler(Session_ObjectChanged);
                }

                _Pane = value;

                if (_Pane != null)//new event
                {
                    _Pane.ObjectChanged += new IAXObjectChangedHandler(_Pane_ObjectChanged);
                    _Pane.Controls.CollectionChanged += new NotifyCollectionChangedEventHandler(DataFields_CollectionChanged);
                    _Pane.BeforeSerialization += new EventHandler(_Form_BeforeSerialization);
                    _Pane.Form.DataSpace.Session.ObjectChanged += new ObjectChangeEventHandler(Session_ObjectChanged);
                    // The control takes the pane's name and visibility; the visibility change may
                    // itself trigger loading through OnVisibleChanged.
                    Name = _Pane.Name;
                    // This is the pane model's own LoadIfNeeded, not this control's.
                    value.LoadIfNeeded();

                    Visible = value.Visible;
                }
            }
        }

        /// <summary>
        /// Any object change in the session can alter what is editable, so read-only state and item
        /// appearance are both refreshed.
        /// </summary>
        void Session_ObjectChanged(object sender, ObjectChangeEventArgs e)
        {
            UpdateReadOnly(true);
        }

        /// <summary>
        /// Mirrors single pane properties onto the UI: name onto the control, caption onto the
        /// hosting dock panel if there is one, visibility through the container, and the selected
        /// tab caption onto the tabbed groups.
        /// </summary>
        void _Pane_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AXPane.Name))
            {
                Name = _Pane.Name;
            }

            if (e.PropertyName == nameof(AXPane.Caption) && Panel != null)
            {
                Panel.Text = _Pane.Caption;
            }

            // Visibility is not set directly; the container decides how to show or hide this pane.
            if (e.PropertyName == nameof(AXPane.Visible))
            {
                FormContainer.SetPaneVisibility(this);
            }

            if (e.PropertyName == nameof(AXPane.SelectedTabCaption))
            {
                // Every tabbed group, including ones with hidden headers, selects the page whose
                // caption matches.
                foreach (var item in AXLayout.Items.Where(x => x is AXTabbedControlGroup).Cast<AXTabbedControlGroup>())
                {
                    item.UpdateSelectedPageByCaption(Pane.SelectedTabCaption);
                }
            }
        }

        #endregion

        /// <summary>
        /// Like Pane, re-subscribes from the old form to the new one; FormData forms also report
        /// changes of the focused object and of the object to be focused, both routed to the same
        /// handler.
        /// </summary>
        public AXForm Form
        {
            get
            {
                return _Form;
            }
            set
            {
                if (_Form == value)
                {
                    return;
                }

                if (_Form != null)
                {
                    _Form.SerializationImported -= new EventHandler(_Form_SerializationImported);
                    if (_Form is FormData)
                    {
                        ((FormData)_Form).FocusedDataObjectChanged -= new EventHandler(AXPaneContainer_FocusedDataObjectChanged);
                        ((FormData)_Form).ObjectToBeFocusedChanged -= new EventHandler(AXPaneContainer_FocusedDataObjectChanged);
                    }
                    _Form.ReadOnlyChanged -= new EventHandler(_Form_ReadOnlyChanged);
                }

                _Form = value;

                if (_Form != null)
                {
                    _Form.SerializationImported += new EventHandler(_Form_SerializationImported);

                    if (_Form is FormData)
                    {
                        ((FormData)_Form).FocusedDataObjectChanged += new EventHandler(AXPaneContainer_FocusedDataObjectChanged);
                        ((FormData)_Form).ObjectToBeFocusedChanged += new EventHandler(AXPaneContainer_FocusedDataObjectChanged);
                    }
                    _Form.ReadOnlyChanged += new EventHandler(_Form_ReadOnlyChanged);
                }
            }
        }

        /// <summary>
        /// A change of the form's read-only state re-runs focusing, which skips focusing on a
        /// read-only form and then refreshes item read-only state.
        /// </summary>
        private void _Form_ReadOnlyChanged(object sender, EventArgs e)
        {
            FocusInternal(false);
        }

        /// <summary>
        /// Focus changes are followed only for FormDoklad and FormKarta; other form types ignore
        /// them.
        /// </summary>
        private void AXPaneContainer_FocusedDataObjectChanged(object sender, EventArgs e)
        {
            if (Form is FormDoklad || Form is FormKarta)
            {
                FocusInternal(false);
            }
        }

        /// <summary>
        /// Rebuilds the layout after a serialization import; UpdateControl works only while the
        /// pane is not yet initialized, so an import after a successful build changes nothing here.
        /// </summary>
        void _Form_SerializationImported(object sender, EventArgs e)
        {
            UpdateControl();
        }

        /// <summary>
        /// Walks up the parent chain starting at this control. At each step a DockPanel parent
        /// whose dock manager is sited in a container of type T yields that container; otherwise
        /// the current control is returned if it is a T. Reaching a control with no parent returns
        /// default before that control is checked, so a T without a parent is not found.
        /// </summary>
        private T FindFormContainer<T>(Control control = null) where T : Control
        {
            if (control == null)
            {
                control = this;
            }

            if (control.Parent == null)
            {
                return default(T);
            }

            if (control.Parent is DockPanel dockPanel)
            {
                // A dock panel counts only through its dock manager's site container, and that
                // test comes before the control itself is checked.
                if (dockPanel.DockManager.Site != null && dockPanel.DockManager.Site.Container is T)
                {
                    return (T)(object)dockPanel.DockManager.Site.Container;
                }
            }

            if (control is T)
            {
                return (T)control;
            }

            return FindFormContainer<T>(control.Parent);
        }

        /// <summary>
        /// Dock panel found by the parent walk, or null when the walk finds none.
        /// </summary>
        public DockPanel Panel
        {
            get
            {
                return FindFormContainer<DockPanel>();
            }
        }

        public IAXFormContainer FormContainer { get; set; }

        /// <summary>
        /// Set once the pane has run its first show pass; AfterShown does nothing while it is true.
        /// </summary>
        public bool IsShown { get; set; }

        /// <summary>
        /// First-show work runs once, only when this control is visible and its container is shown.
        /// It loads the pane, calls AfterShown on each IAXControl child, and calls AfterShown2 only
        /// when the container is no longer in its showing phase; otherwise that step waits for a
        /// later AfterShown2 call.
        /// </summary>
        public void AfterShown()
        {
            if (Visible && FormContainer.IsShown && !IsShown)
            {
                IsShown = true;
                LoadIfNeeded();

                foreach (Control ctrl in AXLayout.Controls)
                {
                    // AXUlohaContainerExteded children are excluded here because they get
                    // AfterShown2 instead.
                    if (ctrl is IAXControl && !(ctrl is AXUlohaContainerExteded))
                    {
                        ((IAXControl)ctrl).AfterShown();
                    }
                }

                if (!FormContainer.IsShowing)
                {
                    AfterShown2();
                }
            }
        }

        /// <summary>
        /// Completes showing: AXUlohaContainerExteded children get AfterShown2 while visible,
        /// IsShown is set even when hidden, and a FormNastenka without a serialization gets a
        /// centred hint label as an always-visible layout item.
        /// </summary>
        public void AfterShown2()
        {
            if (Visible)
            {
                foreach (Control ctrl in AXLayout.Controls)
                {
                    if (ctrl is AXUlohaContainerExteded)
                    {
                        ((AXUlohaContainerExteded)ctrl).AfterShown2();
                    }
                }
            }

            IsShown = true;

            var fn = this.Form as FormNastenka;
            if (fn != null)
            {
                if (fn.Serialization == null)
                {
                    var item = AXLayout.AddItem();
                    item.Control = new LabelControl()
                    {
                        Text = "Nástenku vyberte z možnosti v nástojové liště"
                    };
                    item.ContentHorzAlignment = DevExpress.Utils.HorzAlignment.Center;
                    item.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
                    item.Visibility = LayoutVisibility.Always;
                }
            }
        }

        private void SetDataToControls()
        {
            if (!Visible)
            {
                return;
            }
        }

        /// <summary>
        /// Builds the pane once, and only for the main pane or a visible pane. IsLoading blocks
        /// re-entry during the build, and IsLoaded is set afterwards even when UpdateControl caught
        /// a failure, so AXLoad does not retry.
        /// </summary>
        public void AXLoad()
        {
            if (Pane != null)
            {
                if (Pane.IsMainPane || Pane.Visible)
                {
                    if (!IsLoaded && !IsLoading)
                    {
                        IsLoading = true;
                        UpdateControl();
                        IsLoading = false;
                        IsLoaded = true;
                    }
                }
            }
        }

        /// <summary>
        /// First tabbed group whose tab header is not explicitly hidden; a Default or True header
        /// both qualify. Null when none exists, which turns tab selection into a no-op.
        /// </summary>
        public AXTabbedControlGroup TabbedRoot
        {
            get
            {
                return AXLayout.Items.FirstOrDefault(x => x is AXTabbedControlGroup group && group.ShowTabHeader != DefaultBoolean.False) as AXTabbedControlGroup;
            }
        }

        /// <summary>
        /// Writes the on-screen state back into the pane just before it is serialized: each bound
        /// component takes its item's visibility, and the pane takes the selected tab, the layout
        /// XML and its own visibility. A pane that has not loaded is skipped, so a layout that was
        /// never built does not replace the stored one. The layout is held in update mode meanwhile
        /// and refreshed once at the end.
        /// </summary>
        void _Form_BeforeSerialization(object sender, EventArgs e)
        {
            if (Form != null)
            {
                if (IsLoaded)
                {
                    AXLayout.BeginUpdate();

                    if (AXLayout != null && AXLayout.Items != null)
                    {
                        foreach (BaseLayoutItem item in AXLayout.Items)
                        {
                            var axlChild = item as AXLayoutItemControl;

                            if (axlChild != null)
                            {
                                if (axlChild.DataField != null)
                                {
                                    // Hiding an item in the customization form is thus stored on
                                    // its component as well.
                                    axlChild.DataField.Visible = item.Visible;
                                }
                            }
                        }
                    }

                    // XmlLayout is null only after disposal; the stored tab and layout then stay
                    // as they are.
                    if (XmlLayout != null)
                    {
                        Pane.SelectedTabName = SelectedTabName;
                        Pane.Layout = XmlLayout;
                    }

                    Pane.Visible = Visible;

                    FormContainer.UpdateRelativeSize();

                    AXLayout.EndUpdate();
                    AXLayout.Refresh();
                }
            }
        }

        /// <summary>
        /// Keeps layout items in step with the pane's component collection: added components get
        /// items, removed ones are hidden and dropped. Other actions, such as Replace or Reset, are
        /// not handled.
        /// </summary>
        void DataFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddAXComponents(e.NewItems);
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                RemoveDataControls(e.OldItems);
            }
        }

        /// <summary>
        /// Lazily creates a single-page tab control with a hidden header, docked to fill this
        /// control; its page hosts the layout when WhiteBackground is set.
        /// </summary>
        public XtraTabControl TabControl
        {
            get
            {
                if (_TabControl == null)
                {
                    _TabControl = new XtraTabControl();
                    var AXtabPage = new XtraTabPage();
                    ((System.ComponentModel.ISupportInitialize)(_TabControl)).BeginInit();
                    _TabControl.SuspendLayout();
                    _TabControl.Location = new System.Drawing.Point(134, 104);
                    _TabControl.Dock = DockStyle.Fill;
                    _TabControl.Name = "xtraTabControl1";
                    _TabControl.SelectedTabPage = AXtabPage;
                    _TabControl.ShowHeaderFocus = DevExpress.Utils.DefaultBoolean.False;
                    _TabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                    _TabControl.Size = new System.Drawing.Size(300, 300);
                    _TabControl.TabIndex = 1;
                    _TabControl.TabPages.AddRange(new XtraTabPage[] {
                AXtabPage});
                    _TabControl.Visible = true;
                    // 
                    // xtraTabPage1
                    // 
                    AXtabPage.Name = "xtraTabPage1";
                    AXtabPage.Size = new System.Drawing.Size(294, 294);
                    AXtabPage.Text = "xtraTabPage1";
                    this.Controls.Add(_TabControl);
                    ((System.ComponentModel.ISupportInitialize)(_TabControl)).EndInit();
                    _TabControl.ResumeLayout(false);
                }

                return _TabControl;
            }
        }

        /// <summary>
        /// Parent for the layout: the tab page when WhiteBackground is on, otherwise this control.
        /// It is read once, when AXLayout is first created, so the layout does not move if
        /// WhiteBackground changes later.
        /// </summary>
        public Control LayoutContainer
        {
            get
            {
                if (WhiteBackground)
                {
                    return TabControl.SelectedTabPage;
                }
                else
                {
                    return this;
                }
            }
        }

        public bool WhiteBackground
        {
            get
            {
                return _WhiteBackground;
            }
            set
            {
                _WhiteBackground = value;
            }
        }

        /// <summary>
        /// Created on first access and kept for the control's life. It is bound to this container
        /// and to the Form current at creation, allows drag and drop, registers NastaveniUlohyForm
        /// as its customization form, uses zero root padding and fills LayoutContainer.
        /// </summary>
        public LayoutKlasik AXLayout
        {
            get
            {
                if (_AXLayout == null)
                {
                    _AXLayout = new LayoutKlasik();
                    _AXLayout.SuspendLayout();
                    _AXLayout.PaneContainer = this;
                    _AXLayout.AXSite = Form;
                    _AXLayout.AllowDrop = true;
                    _AXLayout.Name = "AXLayout";
                    _AXLayout.OptionsCustomizationForm.ShowPropertyGrid = true;
                    _AXLayout.OptionsView.EnableIndentsInGroupsWithoutBorders = true;
                    _AXLayout.OptionsView.UseSkinIndents = false;
                    _AXLayout.TabStop = false;
                    _AXLayout.Text = "layoutKlasik1";

                    _AXLayout.RegisterUserCustomizationForm(typeof(NastaveniUlohyForm));
                    _AXLayout.Enabled = true;
                    _AXLayout.OptionsView.IsReadOnly = DevExpress.Utils.DefaultBoolean.False;
                    _AXLayout.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
                    LayoutContainer.Controls.Add(_AXLayout);
                    _AXLayout.Dock = DockStyle.Fill;
                    AXLayout.ResumeLayout(false);
                }

                return _AXLayout;
            }
        }

        /// <summary>
        /// Nesting depth of BeginUpdate; only the outermost pair suspends and resumes the layout
        /// and its children.
        /// </summary>
        int isupdating = 0;
        /// <summary>
        /// Freezes the layout on the first call: IAXControl children start a data update and other
        /// children suspend layout. Nested calls only count, so Begin, Begin, End, End freezes once
        /// and thaws on the last End.
        /// </summary>
        public void BeginUpdate()
        {
            if (isupdating == 0)
            {
                AXLayout.BeginUpdate();
                foreach (Control control in AXLayout.Controls)
                {
                    var ctrl = control as IAXControl;
                    if (ctrl != null)
                    {
                        ctrl.BeginDataUpdate();
                    }
                    else
                    {
                        control.SuspendLayout();
                    }
                }
            }

            ++isupdating;
        }

        /// <summary>
        /// Ignored when no update is open; on a disposed control the count stays unchanged and
        /// nothing is resumed. When the count reaches zero, children are resumed with the same
        /// split as in BeginUpdate and the layout is released last.
        /// </summary>
        public void EndUpdate()
        {
            if (isupdating > 0)
            {
                if (!IsDisposed)
                {
                    --isupdating;
                    if (isupdating == 0)
                    {
                        foreach (Control control in AXLayout.Controls)
                        {
                            var ctrl = control as IAXControl;
                            if (ctrl != null)
                            {
                                ctrl.EndDataUpdate();
                            }
                            else
                            {
                                control.ResumeLayout();
                            }
                        }

                        AXLayout.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// A null name keeps the current tab; otherwise the tabbed root, if any, selects the page
        /// with that name.
        /// </summary>
        void UpdateSelectedTab(string selectedTabName)
        {
            if (selectedTabName == null)
            {
                return;
            }

            if (TabbedRoot != null)
            {
                TabbedRoot.UpdateSelectedPageByName(selectedTabName);
            }
        }

        /// <summary>
        /// Name of the tabbed root's selected page, or null without a tabbed root; it is saved into
        /// the pane before serialization.
        /// </summary>
        public string SelectedTabName
        {
            get
            {
                if (TabbedRoot != null)
                {
                    return TabbedRoot.SelectedTabPageName;
                }

                return null;
            }
        }

        /// <summary>
        /// Marks for full serialization only components that are also loaded AXViewerControl
        /// instances; other components are left as they are.
        /// </summary>
        private void NastavVsechnyTabulkyKSerializaci(IEnumerable controls)
        {
            foreach (object control in controls)
            {
                if (control is AXComponent component)
                {
                    if (control is AXViewerControl viewer && viewer.IsLoaded)
                    {
                        component.SerializeAllProperties = true;
                    }
                }
            }
        }

        /// <summary>
        /// Switches the pane to serializing only changed properties while still forcing
        /// SelectedTabName, then returns the forms nested in it.
        /// </summary>
        internal IEnumerable<AXForm> NastavPanelKUzivatelskemuNastaveni()
        {
            Pane.SerializeAllProperties = false;
            Pane.SerializationInfo.ForcePropertySerialization(nameof(AXPane.SelectedTabName));
            return DejVnoreneFormy();
        }

        /// <summary>
        /// Collects the form of each AXUlohaContainerExteded child whose FormContainer is an
        /// UlohaContainer; other children are skipped, and the list is empty when none qualify.
        /// </summary>
        internal IEnumerable<AXForm> DejVnoreneFormy()
        {
            var v = new List<AXForm>();

            foreach (var control in AXLayout.Controls.OfType<Control>())
            {
                if (control is AXUlohaContainerExteded ulohaContainer)
                {
                    if (ulohaContainer.FormContainer is UlohaContainer container)
                    {
                        v.Add(container.Form);
                    }
                }
            }

            return v;
        }

        /// <summary>
        /// Oids of the nested forms' serializations that are Serializace with a Uzivatel set and
        /// Vychozi true; children without a container, a form or such a serialization add nothing.
        /// </summary>
        internal IEnumerable<int> DejSerializaceVnorenychFormu()
        {
            var v = new List<int>();

            foreach (var control in AXLayout.Controls.OfType<Control>())
            {
                if (control is AXUlohaContainerExteded ulohaContainer)
                {
                    var container = ulohaContainer.FormContainer;
                    if (container != null
                        && container.Form != null
                        && container.Form.Serialization is Serializace s)
                    {
                        if (s.Uzivatel != null && s.Vychozi)
                        {
                            v.Add(s.Oid);
                        }
                    }
                }
            }

            return v;
        }

        /// <summary>
        /// Builds the layout once per successful initialization, for the main pane or a visible
        /// pane. The flag is set first so a nested call does nothing, and it is reset when an
        /// exception is caught so a later call can try again; the exception is reported, not
        /// rethrown.
        /// </summary>
        public virtual void UpdateControl(bool onlyinit = false)
        {
            if (Pane != null)
            {
                if (Pane.IsMainPane || Pane.Visible)
                {
                    try
                    {
                        if (!initialized)
                        {
                            AXLayout.BeginUpdate();
                            try
                            {
                            initialized = true;

                            var name = UserLookAndFeel.Default.ActiveSkinName;
                            // In whiteboard mode the main pane of the main window gets the white
                            // tab-page host, provided its container's parent form exposes
                            // ThisForm.
                            if (SupervisorCore.Whiteboard && Pane.IsMainPane && (ParentForm as AXFormHlavniRibbon) == SupervisorWin.MainForm)
                            {
                                if (FormContainer?.ParentAXForm?.ThisForm != null)
                                {
                                    WhiteBackground = true;
                                }
                            }
                            SupervisorCore.ShowTime("form layout loading");

                            AXLayout.Dock = DockStyle.Fill;
                            // Assigning XmlLayout restores the stored layout, with its own
                            // fallbacks, before components are added, so AddAXComponents can find
                            // the restored items by name and bind them.
                            XElement layout = Pane.GetLayout();
                            if (layout != null)
                            {
                                XmlLayout = layout;
                            }

                            SupervisorCore.ShowTime("form layout loaded");

                            AddAXComponents(Pane.Controls);
                            // A pane with no stored layout (its form has no definition yet) shows its controls as they come.
                            if (layout == null)
                                foreach (var item in AXLayout.HiddenItems.OfType<AXLayoutItemControl>().ToList())
                                    item.RestoreFromCustomization();

                            SupervisorCore.ShowTime("controls updated");

                            // The tab saved in the pane is selected only once the items exist.
                            UpdateSelectedTab(Pane.SelectedTabName);

                            var n = this.AXLayout.Items.Count;
                            // Any item still without a data field, such as one restored from the
                            // layout whose component is not in the pane, is dropped. The loop runs
                            // over a copy because removal changes Items.
                            foreach (BaseLayoutItem item in AXLayout.Items.ToList())
                            {
                                var axlChild = item as AXLayoutItemControl;
                                if (axlChild != null)
                                {
                                    if (axlChild.DataField == null)
                                    {
                                        // An item in a group is removed from it and disposed; an
                                        // item without a parent is looked up in the hidden list
                                        // instead.
                                        if (axlChild.Parent != null)
                                        {
                                            axlChild.Parent.Remove(axlChild);
                                            axlChild.Dispose();
                                        }
                                        else
                                        {
                                            var hiddenIndex = GetHiddenIndex(axlChild);
                                            if (hiddenIndex > -1)
                                            {
                                                AXLayout.HiddenItems.RemoveAt(hiddenIndex);
                                            }
                                        }
                                    }
                                }
                            }

                            }
                            finally
                            {
                                AXLayout.EndUpdate();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        initialized = false;
                        SupervisorCore.ShowException(e);
                    }
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Position of the item in the hidden-items list by linear search, or -1 when it is not
        /// there.
        /// </summary>
        public int GetHiddenIndex(BaseLayoutItem item)
        {
            int index = 0;
            foreach (BaseLayoutItem hiddenItem in AXLayout.HiddenItems)
            {
                if (hiddenItem == item)
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>
        /// Ensures one layout item per data component in the list, and does nothing while the
        /// layout is busy. Nested panes are skipped. Unless init is true, an item is looked up by
        /// the prefixed component name; a missing one is created, and for an AXControl it is named,
        /// bound and parked in the hidden items. Found items are rebound and, if they have no
        /// parent, moved to the hidden items.
        /// </summary>
        public void AddAXComponents(IEnumerable list, bool init = false)
        {
            if (!AXLayout.IsBusy)
            {
                // Each element is cast as the loop runs, so a list holding anything that is not an
                // IAXDataComponent throws here.
                foreach (IAXDataComponent dataChild in list)
                {
                    if (dataChild is AXPane)
                    {
                        continue;
                    }

                    AXLayoutItemControl axlChild = null;
                    string childName = AXLayoutItemControl.NamePrefix + dataChild.Name;

                    if (!init)
                    {
                        axlChild = AXLayout.FindByName(childName);
                    }

                    if (axlChild == null)
                    {
                        // A new item gets two-pixel padding; for a component that is not an
                        // AXControl it stays unnamed, unbound and outside the hidden list.
                        axlChild = new AXLayoutItemControl() { Padding = new DevExpress.XtraLayout.Utils.Padding(2) };

                        axlChild.BeginInit();
                        if (dataChild is AXControl)
                        {
                            axlChild.Name = childName;
                            AXLayout.AddToHiddenItems(axlChild);
                            axlChild.DataField = (AXControl)dataChild;
                        }

                        axlChild.EndInit();
                    }
                    else
                    {
                        if (dataChild is AXControl)
                        {
                            axlChild.DataField = (AXControl)dataChild;
                        }

                        if (axlChild.Parent == null)
                        {
                            AXLayout.AddToHiddenItems(axlChild);
                        }
                    }

                    // Found and new items are registered alike.
                    AXLayout.RegisterItem(axlChild);
                }
            }
        }

        /// <summary>
        /// For each removed component, hides its item to customization, takes its editor out of the
        /// layout and deletes the item from the hidden list. Components without an item are
        /// ignored.
        /// </summary>
        void RemoveDataControls(IEnumerable list)
        {
            foreach (IAXDataComponent dataChild in list)
            {
                var axlChild = this.AXLayout.Items.FindByName(AXLayoutItemControl.NamePrefix + dataChild.Name) as AXLayoutItemControl;

                if (axlChild != null)
                {
                    AXLayoutItemControl chi = (AXLayoutItemControl)axlChild;

                    chi.HideToCustomization();

                    // Only the editor is removed from the layout's controls; the component itself
                    // is not touched.
                    this.AXLayout.Controls.Remove(chi.Control);

                    // The search stops at the item; if the item is absent, the index equals the
                    // count and nothing is deleted.
                    int i = 0;
                    foreach (BaseLayoutItem item in this.AXLayout.HiddenItems)
                    {
                        if (item == chi)
                        {
                            break;
                        }

                        i++;
                    }

                    if (AXLayout.HiddenItems.Count > i)
                    {
                        AXLayout.HiddenItems.RemoveAt(i);
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XElement XmlLayout
        {
            // Serializes the live layout into XML. Every element whose name attribute equals Font
            // is stripped, searching again from the top after each removal, so no font settings
            // stay in the returned layout. A disposed control yields null.
            get
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (!IsDisposed)
                    {
                        // The application version stamp travels with the serialized layout.
                        AXLayout.LayoutVersion = SupervisorCore.ApplicationVersion.ToString();
                        AXLayout.Serialize(ms);
                        ms.Seek(0, SeekOrigin.Begin);

                        var r = XmlReader.Create(ms);
                        r.MoveToContent();
                        var doc = XElement.Load(r);
                        var f = doc.Descendants().FirstOrDefault(x => x.Attributes().FirstOrDefault(y => y.Name == "name")?.Value == "Font");

                        while (f != null)
                        {
                            f.Remove();
                            f = doc.Descendants().FirstOrDefault(x => x.Attributes().FirstOrDefault(y => y.Name == "name")?.Value == "Font");
                        }

                        return doc;
                    }
                }

                return null;
            }
            // Restores in stages. The current layout is captured as a fallback, then the new one
            // is cleaned of invalid sizes and restored. If that fails, the fallback is restored,
            // or the layout is cleared when there is none, and the pane takes whatever results; a
            // second failure clears the layout, and a third is only logged.
            set
            {
                XElement fallbackLayout = null;
                try
                {
                    fallbackLayout = XmlLayout;
                    RestoreXmlLayout(LayoutXmlSizeMigration.RemoveInvalidSizes(value, out var invalidSizes));
                    // Writing the cleaned layout back keeps the removal of invalid sizes in the
                    // pane.
                    if (invalidSizes.Count > 0 && Pane != null)
                    {
                        Pane.Layout = XmlLayout;
                    }
                }
                catch (Exception exception)
                {
                    SupervisorCore.LogException(new InvalidDataException($"Failed to restore layout for pane '{Pane?.Name ?? Name}'.", exception));

                    try
                    {
                        if (fallbackLayout != null)
                        {
                            RestoreXmlLayout(fallbackLayout);
                        }
                        else
                        {
                            AXLayout.Clear();
                        }

                        if (Pane != null)
                        {
                            Pane.Layout = XmlLayout;
                        }
                    }
                    catch (Exception fallbackException)
                    {
                        SupervisorCore.LogException(new InvalidDataException($"Failed to restore default layout for pane '{Pane?.Name ?? Name}'.", fallbackException));

                        try
                        {
                            AXLayout.Clear();
                            if (Pane != null)
                            {
                                Pane.Layout = XmlLayout;
                            }
                        }
                        catch (Exception finalFallbackException)
                        {
                            SupervisorCore.LogException(finalFallbackException);
                        }
                    }
                }
                finally
                {
                    // Runs after success and after every fallback alike.
                    AXLayout.OptionsView.EnableTransparentBackColor = false;
                }
            }
        }

        /// <summary>
        /// Copies the element into a memory stream through an XmlWriter, which is disposed before
        /// the rewind so its content is flushed, then restores the layout from that stream and runs
        /// its post-load step.
        /// </summary>
        private void RestoreXmlLayout(XElement layout)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (var reader = layout.CreateReader())
                {
                    reader.MoveToContent();
                    using (XmlWriter writer = XmlWriter.Create(ms))
                    {
                        writer.WriteNode(reader, true);
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    AXLayout.RestoreLayoutFromStream(ms);
                    AXLayout.AfterXml();
                }
            }
        }

        /// <summary>
        /// Returns a new focus list holding only layout control items whose control is not an
        /// AXLabelWinControl; the incoming list is left unchanged.
        /// </summary>
        ArrayList FocusHelper_FilterFocusList(object sender, FocusHelperBase.FilterFocusListEventArgs e)
        {
            ArrayList newList = new ArrayList();

            foreach (object item in e.FocusList)
            {
                if (item is LayoutControlItem && !(((LayoutControlItem)item).Control is AXLabelWinControl))
                {
                    newList.Add(item);
                }
            }

            return newList;
        }

        public void ShowCustomizationForm()
        {
            if (AXLayout != null)
            {
                AXLayout.ShowCustomizationForm();
            }
        }

        public Control ThisControl
        {
            get
            {
                return this;
            }
        }

        private void AXtabPage_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// After a reload only read-only state is refreshed; layout and bindings stay as they are.
        /// </summary>
        public void OnAfterReload()
        {
            UpdateReadOnly();
        }

        /// <summary>
        /// Root minimum size widened by the root's spacing on each side; 200 by 100 with a spacing
        /// of 2 all round gives 204 by 104.
        /// </summary>
        public Size MinSize
        {
            get
            {
                var root = AXLayout.Root;
                Size ms = root.MinSize;
                AXLayout.GetPreferredSize(Size.Empty);

                return new Size(
                    ms.Width + root.Spacing.Left + root.Spacing.Right,
                    ms.Height + root.Spacing.Top + root.Spacing.Bottom);
            }
        }

        /// <summary>
        /// Looks up the layout item by the model control's name and returns its editor, or null
        /// when none matches.
        /// </summary>
        public Control GetModelControl(AXControl control)
        {
            AXLayoutItemControl item;

            if (AXLayout != null)
            {
                item = AXLayout.FindByModelName(control.Name);
                if (item != null)
                {
                    return item.Control;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a row in one viewer: the focused control if it is a viewer, else the viewer
        /// containing focus, else the first visible viewer in control order. The chosen viewer
        /// takes focus before inserting; with no viewer nothing happens.
        /// </summary>
        public void InsertRow()
        {
            Console.WriteLine("inser");
            var ctrl = AXLayout.FocusHelper.FindFocusedControl();
            if (ctrl is AXViewerControlWin)
            {
                ((AXViewerControlWin)ctrl).InsertRow();
                return;
            }

            AXViewerControlWin ctrlToInsert = null;

            foreach (Control control in AXLayout.Controls.OfType<Control>())
            {
                if (control is AXViewerControlWin viewer)
                {
                    if (control.Visible && ctrlToInsert == null)
                    {
                        ctrlToInsert = viewer;
                    }

                    // Focus overrides visibility: a viewer containing focus wins over a visible
                    // one picked earlier and ends the search.
                    if (control.ContainsFocus == true)
                    {
                        ctrlToInsert = viewer;
                        break;
                    }
                }
            }

            if (ctrlToInsert != null)
            {
                ctrlToInsert.Focus();
                ctrlToInsert.InsertRow();
            }
        }

        /// <summary>
        /// Designer setup: double buffering on and a default size of 666 by 505 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            DoubleBuffered = true;
            Name = "AXPaneContainer";
            Size = new Size(666, 505);
            ResumeLayout(false);
        }

        /// <summary>
        /// Clearing Pane and Form runs their setters, which detach every handler attached to the
        /// pane, its session and the form, so those objects no longer call into this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The pane and form are detached whenever disposing.
            if (disposing)
            {
                Pane = null;
                Form = null;
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components = null;

        private bool _WhiteBackground = false;

        /// <summary>
        /// Backing storage for AXLayout; null until the getter first builds the layout.
        /// </summary>
        public LayoutKlasik _AXLayout { get; set; }

        /// <summary>
        /// Backing storage for TabControl; null until the getter first creates it.
        /// </summary>
        public XtraTabControl _TabControl { get; set; }
        /// <summary>
        /// Set while UpdateControl's one-time build is running or has succeeded; reset when it
        /// fails.
        /// </summary>
        private bool initialized;
    }
}
