/*
 * Hosts an AXForm model inside a WinForms user control and lays out the model's panes in two
 * nested DevExpress split containers: the main pane goes in the inner container's first panel,
 * "before main" panes in its second panel, and "after main" panes in the outer container's second
 * panel. Assigning Form subscribes to the model's events, and those events drive caption updates,
 * pane rebuilding, activation, window state and visibility. Showing follows a fixed chain:
 * DataLoaded calls AfterShownInternal, which runs AfterLoad (settings, toolbar, caption and panes,
 * once per container) and then AfterShownInvoker (pane and form AfterShown, then AfterShown2).
 * Splitter moves write pane sizes back into the model through UpdateRelativeSize, except while
 * SetPaneVisibility is moving the splitters itself. A lazily created BackgroundWorker runs the
 * asyncfce delegate and reports completion to the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Containers;
using DevExpress.Skins;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;

namespace Torravio.Win.Containers
{
    /// <summary>
    /// Derived classes supply the actual pane controls by overriding GetPaneContainer; the base
    /// implementation returns null, and AddPanes and SetDockPanel use whatever it returns.
    /// </summary>
    public class AXFormContainer : XtraUserControl, IAXFormContainer, IAXActivable
    {
        /// <summary>
        /// Signature of the work run on the background worker; the worker instance is passed in so
        /// the work can report progress or check for cancellation on it.
        /// </summary>
        public delegate void WorkerFceHandler(BackgroundWorker worker);

        private IAXDocumentManager _DocumentManager;
        private AXForm _form;
        /// <summary>
        /// Created on first read of UlohaAsyncWorker and released by assigning null to that
        /// property or by Dispose.
        /// </summary>
        private BackgroundWorker _UlohaAsyncWorker = null;
        /// <summary>
        /// Null means never assigned: the JeEditovan getter reads null as false, and the setter
        /// raises OnJeEditovanChanged on the first assignment even when the value is false.
        /// </summary>
        private bool? _JeEditovan = null;
        private int _PaneSpacing = 2;
        Control _DetailSplitter = null;

        /// <summary>
        /// Null whenever no form is assigned.
        /// </summary>
        public AXFormTask Task => Form?.Task;

        public static bool IsNewWayOfFormCreation = true;
        public static bool AnimateControlLoading = false;

        /// <summary>
        /// Static, so it applies to every container; when set, a model turning invisible does not
        /// hide the parent window.
        /// </summary>
        public static bool IsBeingDesigned = false;
        /// <summary>
        /// Set by the model's OnBeginReload event and cleared by OnAfterReload.
        /// </summary>
        public bool IsBeingReloaded = false; // formulář se naèítá z nastavení !
        public bool IsBeingUpdated = false;

        public static Color? ToolbarBackColor;
        public static Color? ToolbarForeColor;

        public bool IsNacitan;

        public Control Control => this;

        /// <summary>
        /// Creates the control without a model; Form must be assigned later before panes or
        /// captions can be built.
        /// </summary>
        public AXFormContainer()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Form is assigned before Init, so the setter can run an uninitialized model and subscribe
        /// to its events before the splitter handlers are wired.
        /// </summary>
        public AXFormContainer(AXForm form)
        {
            InitializeComponent();
            Form = form;
            Init();
        }

        /// <summary>
        /// Runs the task and blocks the calling thread on the returned task until the form is
        /// available, so construction does not finish until RunEx has completed.
        /// </summary>
        public AXFormContainer(AXFormTask task, AXSpace session = null, IAXSerialization serialization = null)
        {
            InitializeComponent();
            Form = task.RunEx(session, serialization).GetAwaiter().GetResult();
            Init();
        }

        /// <summary>
        /// The container owns the assigned model: it subscribes to the model's events and disposes
        /// the model when it is replaced or when the container is disposed.
        /// </summary>
        public AXForm Form
        {
            get { return _form; }
            set
            {
                // Handlers are detached and the old form is disposed only when a different form
                // is assigned.
                if (_form != null && _form != value)
                {
                    // Unsubscribing before Dispose keeps the old model from calling back into this
                    // container once a new model is attached.
                    _form.Closed -= AXSite_Closed;
                    _form.BeforeSerialization -= _AXSite_BeforeSerialization;
                    _form.Validate -= _AXSite_Validate;
                    _form.OnBeginReload -= _AXSite_OnBeginReload;
                    _form.OnAfterReload -= _AXSite_OnAfterReload;
                    _form.BeforeSerialization -= _Form_BeforeSerialization;
                    _form.AfterLoaded -= _Form_AfterLoaded;
                    _form.OnSuspendLayout -= _AXSite_OnSuspendLayout;
                    _form.OnResumeLayout -= _AXSite_OnResumeLayout;
                    _form.ObjectChanged -= _AXSite_ObjectChanged;
                    _form.Panes.CollectionChanged -= Panes_CollectionChanged;
                    _form.CaptionChanged -= _Form_CaptionChanged;
                    _form.BeaconShowRequest -= ShowBeacon;
                    _form.BeaconHideRequest -= _Form_BeaconHideRequest;
                    _form.Activated -= _Form_Activated;
                    if (_form.DefaultDataSource != null) _form.DefaultDataSource.CustomFilter -= DefaultDataSource_ShowCustomFilter;

                    // Disposing here means a model handed to another container and then replaced
                    // here is no longer usable.
                    _form.Dispose();
                }
                // Assigning the same instance again does nothing; assigning null after a model
                // disposes the old one and leaves the container empty.
                if (_form != value)
                {
                    _form = value;
                    if (value != null)
                    {
                        // The model is run before the handlers are attached, so events it raises
                        // during Run do not reach this container.
                        if (value.IsInitialized == false)
                            value.Run();

                        _form.Closed += AXSite_Closed;
                        _form.BeforeSerialization += _AXSite_BeforeSerialization;
                        _form.Validate += _AXSite_Validate;
                        _form.OnBeginReload += _AXSite_OnBeginReload;
                        _form.OnAfterReload += _AXSite_OnAfterReload;
                        _form.BeforeSerialization += _Form_BeforeSerialization;
                        _form.AfterLoaded += _Form_AfterLoaded;
                        _form.OnSuspendLayout += _AXSite_OnSuspendLayout;
                        _form.OnResumeLayout += _AXSite_OnResumeLayout;
                        _form.ObjectChanged += _AXSite_ObjectChanged;
                        _form.Panes.CollectionChanged += Panes_CollectionChanged;
                        _form.CaptionChanged += _Form_CaptionChanged;
                        _form.BeaconShowRequest += ShowBeacon;
                        _form.BeaconHideRequest += _Form_BeaconHideRequest;
                        _form.Activated += _Form_Activated;
                        _form.DataLoaded += _Form_DataLoaded;

                        // CustomFilter is hooked only if the data source exists at assignment
                        // time; a data source created later is not hooked.
                        if (_form.DefaultDataSource != null) _form.DefaultDataSource.CustomFilter += DefaultDataSource_ShowCustomFilter;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the model finishes loading data: hides the wait window, completes the show
        /// sequence, refreshes read-only state of each pane, then posts the final steps to the
        /// message queue.
        /// </summary>
        private void _Form_DataLoaded(object sender, EventArgs e)
        {
            // Read before posting so the posted code uses the parent window that was present at
            // load time.
            var rb = ParentForm as IAXWinForm;

            SupervisorCore.HideWaitForm();

            AfterShownInternal();

            foreach (Controls.IAXPaneContainer pane in Panes) pane.UpdateReadOnly();

            // Without a window handle BeginInvoke cannot be used, so the posted steps are skipped
            // entirely.
            if (IsHandleCreated)
            {
                ResumeLayout();

                // Posting lets these steps run after the current load handler returns; any
                // exception, including one from the awaited AfterShownAsync, is caught below and
                // logged.
                BeginInvoke(new MethodInvoker(async () =>
                {
                    try
                    {
                        // Only continues when the hosting window implements IAXWinForm and has
                        // already been shown.
                        if (rb != null && rb.IsShown)
                        {
                            // Messages and focus are handled only for a top-level model; a model
                            // nested in another model leaves that to its parent.
                            if (Form?.ParentForm == null)
                            {
                                Form?.ShowMessageIfAny();

                                FocusControl();

                                Form frm = ParentForm;

                                RibbonForm rbf = frm as RibbonForm;

                                // The border effect is switched off only while it is still
                                // Default, so this happens at most once per window; failures in
                                // that posted step are ignored.
                                if (rbf != null && rbf.FormBorderEffect == FormBorderEffect.Default && rbf.IsHandleCreated)
                                    rbf.BeginInvoke(new MethodInvoker(() =>
                                    {
                                        try
                                        {
                                            rbf.FormBorderEffect = FormBorderEffect.None;

                                            SupervisorCore.ShowTime("glow");
                                        }
                                        catch { }
                                    }));

                                if (Form != null) await Form.AfterShownAsync();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                    }
                }));
            }
        }

        /// <summary>
        /// Mirrors the model's Active flag onto this container and its panes.
        /// </summary>
        private void _Form_Activated(object sender, EventArgs e)
        {
            if (Form != null)
            {
                if (Form.Active) Activate();
                else Deactivate();
            }
        }

        private void _Form_BeaconHideRequest(object sender, EventArgs e)
        {
            HideBeacon();
        }

        /// <summary>
        /// Hooks for beacon display; empty here and meant to be overridden.
        /// </summary>
        protected virtual void ShowBeacon(object sender, AXBeaconShowArgs e)
        {
        }

        protected virtual void HideBeacon()
        {
        }

        private void DefaultDataSource_ShowCustomFilter(object sender, EventArgs e)
        {
            ShowDatasourceFilter();
        }

        public virtual void ShowDatasourceFilter()
        {
        }

        private void _Form_CaptionChanged(object sender, EventArgs e)
        {
            UpdateCaption();
        }

        /// <summary>
        /// Only a Reset rebuilds the pane list; Add, Remove and Replace notifications leave the
        /// current layout unchanged.
        /// </summary>
        private void Panes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                AddPanes(_form?.Panes);
        }

        /// <summary>
        /// Pane containers in the order of the model's panes; cleared and refilled by AddPanes.
        /// </summary>
        public List<Controls.IAXPaneContainer> Panes = new List<Controls.IAXPaneContainer>();

        public int PaneSpacing
        {
            get { return _PaneSpacing; }
            set { _PaneSpacing = value; }
        }

        public Control DetailSplitter => _DetailSplitter;

        /// <summary>
        /// Rebuilds Panes from the model. With one pane, both split containers are hidden and the
        /// pane fills this control. With several, for example a main pane, a BeforeMainPane and an
        /// AfterMainPane, they go to splitContainerControl2.Panel1, splitContainerControl2.Panel2
        /// and splitContainerControl1.Panel2 respectively, and a pane with neither dock stays
        /// directly on this control.
        /// </summary>
        private void AddPanes(IList panes)
        {
            // Cleared first, so a null or empty list leaves Panes empty.
            Panes.Clear();

            if (panes == null) return;

            // Each item is cast to AXPane; any other item type throws InvalidCastException.
            foreach (AXPane pane in panes)
            {
                // The pane is loaded before its container is created, so GetPaneContainer sees a
                // loaded pane.
                pane.LoadIfNeeded();
                var container = GetPaneContainer(pane);

                Panes.Add(container);

                // The count is of the whole list, so this branch applies only to a model with
                // exactly one pane.
                if (panes.Count == 1)
                {
                    splitContainerControl1.Visible = false;
                    splitContainerControl2.Visible = false;
                    Controls.Add(container.ThisControl);

                    MainPane = container;
                }
                else if (pane.IsMainPane)
                {
                    splitContainerControl2.Panel1.Controls.Add(container.ThisControl);

                    MainPane = container;
                }
                else
                {
                    // A non-main pane's control starts with the model's Visible value.
                    container.ThisControl.Visible = pane.Visible;

                    // Added to this control first; the dock checks below move it into a split
                    // panel, since adding a control to another collection takes it out of its
                    // current parent.
                    Controls.Add(container.ThisControl);

                    if (pane.Dock == AXPane.AXPaneDockingEnum.BeforeMainPane)
                        splitContainerControl2.Panel2.Controls.Add(container.ThisControl);
                    if (pane.Dock == AXPane.AXPaneDockingEnum.AfterMainPane)
                        splitContainerControl1.Panel2.Controls.Add(container.ThisControl);

                    // On low-resolution screens the split layout is left as it is; otherwise
                    // splitter sizes and visibility are applied without a transition.
                    if (!SupervisorWin.IsLowResolution)
                        SetPaneVisibility(container, false);
                }
            }
        }

        /// <summary>
        /// Called by each constructor after InitializeComponent; both splitters' moved events go to
        /// the same handler so either move updates the stored sizes.
        /// </summary>
        public virtual void Init()
        {
            splitContainerControl2.SplitterMoving += SplitContainerControl2_SplitterMoving;
            splitContainerControl1.SplitterMoved += SplitContainerControl1_SplitterPositionChanged1;
            splitContainerControl2.SplitterMoved += SplitContainerControl1_SplitterPositionChanged1;
            splitContainerControl1.SplitGroupPanelCollapsed += SplitContainerControl1_SplitGroupPanelCollapsed;
        }

        private void SplitContainerControl1_SplitGroupPanelCollapsed(object sender, SplitGroupPanelCollapsedEventArgs e)
        {
            UpdateRelativeSize();
        }

        private void SplitContainerControl2_SplitterMoving(object sender, SplitMovingEventArgs e)
        {
        }

        /// <summary>
        /// F11 while focus is inside this control inserts a row in the main pane.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (ContainsFocus)
            {
                if (e.KeyCode == Keys.F11)
                {
                    MainPane?.InsertRow();
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Runs before the focused child gets the key, so the model can consume any key first.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == 0x0100) // WM_KEYDOWN
            {
                // WParam holds the virtual-key code; as Keys its name, such as "F11", is what the
                // model receives.
                Keys keyCode = (Keys)(int)m.WParam;

                // When the model reports the key handled, returning true stops it from reaching
                // the focused control.
                if (Form?.KeyPressed(keyCode.ToString()) ?? false)
                    return true;

                // F11 is consumed here even on a read-only form, where no row is inserted.
                if (keyCode == Keys.F11)
                {
                    if (Form?.ReadOnly == false)
                        MainPane?.InsertRow();

                    return true;
                }
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// True while SetPaneVisibility moves the splitters, so those moves are not written back as
        /// user sizes.
        /// </summary>
        private bool splitterchanging = false;

        private void SplitContainerControl1_SplitterPositionChanged1(object sender, EventArgs e)
        {
            if (!splitterchanging)
                UpdateRelativeSize();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                AXForm frm1 = Form?.ParentForm;
            }
        }

        public virtual void OnJeEditovanChanged(bool jeEditovan)
        {
        }

        private void UpdateColors()
        {
        }

        /// <summary>
        /// Looks up a named color in the common skin of the default look and feel.
        /// </summary>
        public static Color GetColorByName(string name)
        {
            return CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default)
                .Colors[name];
        }        

        /// <summary>
        /// Navrací toolbar. Není-li použit, pak null
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual DevExpress.XtraBars.BarManager BarManager => null;

        /// <summary>
        /// Ve formuláøi není samozøejmì toolbar, je to v MDI
        /// </summary>
        public virtual void UpdateToolBar()
        {
        }

        public virtual void Nacti(AXSpace session = null)
        {
        }

        protected virtual void UpdateSerializationsControl()
        {
        }

        public virtual Type GetCustomizationForm()
        {
            return null;
        }

        /// <summary>
        /// A blank pane name opens the main pane's customization form; otherwise the first pane
        /// with a matching name opens its own, and an unknown name does nothing.
        /// </summary>
        public void ShowCustomizationForm(bool panesLayout = false, string paneName = null)
        {
            if (string.IsNullOrWhiteSpace(paneName))
            {
                MainPane.ShowCustomizationForm();
                return;
            }

            foreach (var pane in Panes)
            {
                if (pane.Pane.Name == paneName)
                {
                    pane.ShowCustomizationForm();
                    return;
                }
            }
        }

        /// <summary>
        /// Factory for pane controls, overridden by derived containers.
        /// </summary>
        public virtual Controls.IAXPaneContainer GetPaneContainer(AXPane pane) { return null; }
        public virtual Controls.IAXPaneContainer GetMainPane() { return null; }

        /// <summary>
        /// Set by AddPanes to the single pane or to the pane flagged IsMainPane.
        /// </summary>
        public Controls.IAXPaneContainer MainPane { get; set; }

        /// <summary>
        /// Triggered by the model's own Closed event, so the model is not asked to close again.
        /// </summary>
        private void AXSite_Closed(object sender, EventArgs e)
        {
            CloseInternal(false);
        }

        public bool IsShown { get; set; }

        /// <summary>
        /// Loads each pane, then repeats the show sequence only if the container has not yet been
        /// shown.
        /// </summary>
        public virtual void AfterShown()
        {
            foreach (var container in Panes)
                container.AXLoad();

            DoAfterShown();
        }

        /// <summary>
        /// A wait indicator is wanted only when a parent window exists.
        /// </summary>
        public virtual bool ShowWaitIndicator => ParentAXForm?.ThisForm != null;

        public void BeforeAfterShown()
        {
        }

        /// <summary>
        /// AfterLoad always runs first; the show steps follow only if the container is not
        /// mid-show, the model has not been shown and the control is not disposing.
        /// </summary>
        internal void AfterShownInternal()
        {
            AfterLoad();

            if (Form != null && !IsShowing && !Form.IsShown && !Disposing)
            {
                AfterShownInvoker.Invoke();
            }
        }

        /// <summary>
        /// Runs the action synchronously on the calling thread.
        /// </summary>
        protected void MyInvoke(Action a)
        {
            a();
        }

        /// <summary>
        /// A new delegate is built on each read. It runs only while no data loading is in progress
        /// on the model. IsShown is set before any pane work so re-entrant calls skip the body, and
        /// IsShowing brackets the steps so CloseInternal, BeginUpdate and EndUpdate ignore calls
        /// made meanwhile.
        /// </summary>
        public MethodInvoker AfterShownInvoker => new MethodInvoker(
         () =>
         {
             if (Form != null && !Form.IsShown && !Disposing && !IsDisposed && Form != null && Form.IsDataLoadingCounter == 0)
             {
                 if (!IsShown)
                 {
                     IsShowing = true;

                     IsShown = true;

                     if (Form != null && Form.IsDataLoadingCounter == 0)
                     {
                         // Only visible panes get AfterShown; hidden panes are skipped.
                         foreach (var pane in Panes)
                         {
                             if (pane.ThisControl.Visible)
                                 pane.AfterShown();
                         }

                         MyInvoke(new Action(() =>
                         {
                             Form?.AfterShown();

                             SupervisorCore.ShowTime("axform shown");

                             // AfterShown2 and hiding the wait window happen only when this
                             // container sits in the application's main form.
                             if (ParentForm == SupervisorWin.MainForm)
                             {
                                 AfterShown2();
                             }

                             MyInvoke(new Action(() =>
                             {
                                 if (ParentForm == SupervisorWin.MainForm)
                                 {
                                     HideWaitForm();
                                 }

                                 IsShowing = false;
                             }));
                         }));
                     }
                 }

                 // Runs whenever the outer checks pass, including when the container was already
                 // shown.
                 ResumeLayout();
             }
         }
        );

        /// <summary>
        /// Finishes visible panes, then sizes the "after main" side panel.
        /// </summary>
        public virtual void AfterShown2()
        {
            foreach (var pane in Panes)
            {
                if (pane.ThisControl.Visible)
                    pane.AfterShown2();
            }

            updatesidepanel();
        }

        /// <summary>
        /// Focuses the main pane only when no data is loading, the model is top-level and a parent
        /// window exists.
        /// </summary>
        public void FocusControl()
        {
            if (Form != null && Form.IsDataLoadingCounter == 0 && Form.ParentForm == null)
            {
                if (ParentAXForm?.ThisForm != null)
                {
                    MainPane?.Focus();
                }
            }
        }

        /// <summary>
        /// Once shown, further calls are ignored.
        /// </summary>
        private void DoAfterShown()
        {
            if (!IsShown)
                Tick();
        }

        private void Tick()
        {
            AfterShownInternal();
        }

        /// <summary>
        /// Stops the timer before retrying, so each start of the timer gives one retry of the show
        /// sequence.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.Timer)
            {
                System.Windows.Forms.Timer timer = (System.Windows.Forms.Timer)sender;
                timer.Enabled = false;
                timer.Stop();

                Tick();
            }
        }

        public bool IsLoaded => _IsLoaded;

        public void EndLoading()
        {
        }

        /// <summary>
        /// LoadIfNeeded runs on every call, but settings, toolbar, caption and panes are loaded
        /// only on the first call that has a model; _IsLoaded then blocks repeats.
        /// </summary>
        public virtual void AfterLoad()
        {
            Form?.LoadIfNeeded();

            if (!IsLoaded && Form != null)
            {
                Form.LoadSetting();

                UpdateSerializationsControl();

                // Manual start position makes Windows Forms use the form's Location instead of a
                // centering rule; a model flagged as centered or parent-centered keeps its start
                // position.
                if (ParentAXForm != null && ParentAXForm.ThisForm != null && !Form.IsCentered && !Form.IsParentCentered)
                    ParentAXForm.ThisForm.StartPosition = FormStartPosition.Manual;

                UpdateToolBar();

                UpdateCaption();

                UpdateControl();

                // AfterLoaded events from the model rebuild the control only once this flag is
                // set.
                _IsLoaded = true;
            }
        }

        private void SetDataAfterShown()
        {
        }

        private void repositoryItemLookUpEdit1_EditValueChanged(object sender, EventArgs e)
        {
        }

        public void Close() => CloseInternal();

        /// <summary>
        /// Ignored until the container has been shown and while the show sequence is running. When
        /// the model raised the close itself, closeForm is false; in both cases a parent acting as
        /// document manager drops the model.
        /// </summary>
        private void CloseInternal(bool closeForm = true)
        {
            if (IsShown && !IsShowing)
            {
                if (closeForm)
                    Form?.Close();

                if (ParentAXForm is IAXDocumentManager)
                    ((IAXDocumentManager)ParentAXForm).RemoveForm(Form);
            }
        }

        /// <summary>
        /// Releases the worker through the setter, which unhooks and disposes it.
        /// </summary>
        public void BeforeDisposing()
        {
            if (_UlohaAsyncWorker != null)
                UlohaAsyncWorker = null;
        }

        public bool IsDisposing => _IsDisposing;

        /// <summary>
        /// Created on first read with progress reporting enabled; the setter only accepts null,
        /// which unhooks and disposes the worker, and ignores any non-null value.
        /// </summary>
        public BackgroundWorker UlohaAsyncWorker
        {
            get
            {
                if (_UlohaAsyncWorker == null)
                {
                    _UlohaAsyncWorker = new BackgroundWorker();
                    _UlohaAsyncWorker.WorkerReportsProgress = true;

                    _UlohaAsyncWorker.DoWork += _UlohaAsyncWorker_DoWork;

                    _UlohaAsyncWorker.ProgressChanged += _UlohaAsyncWorker_ProgressChanged;

                    _UlohaAsyncWorker.RunWorkerCompleted += _UlohaAsyncWorker_RunWorkerCompleted;
                }
                return _UlohaAsyncWorker;
            }
            set
            {
                if (value == null && _UlohaAsyncWorker != null)
                {
                    _UlohaAsyncWorker.DoWork -= _UlohaAsyncWorker_DoWork;

                    _UlohaAsyncWorker.ProgressChanged -= _UlohaAsyncWorker_ProgressChanged;

                    _UlohaAsyncWorker.RunWorkerCompleted -= _UlohaAsyncWorker_RunWorkerCompleted;

                    _UlohaAsyncWorker.Dispose();

                    _UlohaAsyncWorker = null;
                }
            }
        }

        /// <summary>
        /// Must be assigned before the worker is started; DoWork calls it with the worker.
        /// </summary>
        public WorkerFceHandler asyncfce;

        /// <summary>
        /// Volá se po asynchronní operaci, VIRTUÁLNÌ. Specificky pro každý form
        /// </summary>
        public virtual void AfterWorkDone()
        {
        }

        /// <summary>
        /// Tells the model whether the work was cancelled, then calls the per-container hook.
        /// </summary>
        private void _UlohaAsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Form != null)
                Form.OnAsyncOperationCompleted(e.Cancelled);

            AfterWorkDone();
        }

        private void _UlohaAsyncWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// BackgroundWorker raises DoWork on a thread-pool thread, so asyncfce must not touch
        /// controls directly.
        /// </summary>
        private void _UlohaAsyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            asyncfce(UlohaAsyncWorker);
        }

        /// <summary>
        /// Zda je editován
        /// </summary>
        public bool JeEditovan
        {
            get
            {
                if (_JeEditovan == null) return false;
                return _JeEditovan.Value;
            }
            // Raises OnJeEditovanChanged only on a real change. Example: from null, setting false
            // raises with false; setting false again returns early; setting true raises with true.
            set
            {
                if (_JeEditovan != null && _JeEditovan.Value == value) return;

                _JeEditovan = value;

                OnJeEditovanChanged(value);
            }
        }

        protected Collection<IAXDataSource> _IDataSourceControls = null;

        /// <summary>
        /// Built once on first read from the direct child controls that implement IAXDataSource;
        /// nested controls and children added later are not included.
        /// </summary>
        protected Collection<IAXDataSource> IDataSourceControls
        {
            get
            {
                if (_IDataSourceControls == null)
                {
                    _IDataSourceControls = new Collection<IAXDataSource>();

                    foreach (Control c in Controls)
                    {
                        if (c is IAXDataSource)
                        {
                            IAXDataSource ids = (IAXDataSource)c;

                            _IDataSourceControls.Add(ids);
                        }
                    }
                }

                return _IDataSourceControls;
            }
        }

        private IAXWinForm _ParentForm;

        private void ThisForm_Shown(object sender, EventArgs e)
        {
            DoAfterShown();
        }

        public IAXWinForm ParentAXForm { get => _ParentForm; set => _ParentForm = value; }

        private void barButtonItem3_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowCustomizationForm();
        }

        private void barButtonItem12_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowCustomizationForm();
        }

        private void barButtonItem2_ItemClick_2(object sender, ItemClickEventArgs e)
        {
        }

        public virtual void ShowSettingSaveAsDialog()
        {
        }

        private void barButtonItem4_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowSettingSaveAsDialog();
        }

        /// <summary>
        /// Marks the model active, then activates each pane container that implements IAXActivable.
        /// </summary>
        public void Activate()
        {
            if (Form != null)
            {
                Form.Active = true;
            }

            foreach (var item in Panes)
            {
                if (item is IAXActivable)
                    ((IAXActivable)item).Activate();
            }
        }

        /// <summary>
        /// Like Activate, this goes through Panes, so panes placed inside the split panels are
        /// reached too.
        /// </summary>
        public void Deactivate()
        {
            if (Form != null)
            {
                Form.Active = false;
            }

            foreach (var item in Panes)
            {
                if (item is IAXActivable)
                    ((IAXActivable)item).Deactivate();
            }
        }

        public IAXDocumentManager DocumentManager { get => _DocumentManager; set => _DocumentManager = value; }

        /// <summary>
        /// On a dock panel becoming visible, its ID is matched against the GUID strings of the
        /// model's panes, and the matching pane gets its container attached.
        /// </summary>
        private void dockManager1_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            if (e.Visibility == DockVisibility.Visible)
            {
                AXPane pane = Form.Panes.FirstOrDefault(x => x.GUID == e.Panel.ID.ToString());

                if (pane != null)
                {
                    DockPanel panel = e.Panel;
                    SetDockPanel(pane, panel);
                }
            }
        }

        /// <summary>
        /// A panel that already holds a pane container is left unchanged, so repeated visibility
        /// changes reuse it. Otherwise the container fills the panel, which gets a ControlContainer
        /// if it has none, and is updated and loaded.
        /// </summary>
        private void SetDockPanel(AXPane pane, DockPanel panel)
        {
            Controls.IAXPaneContainer pane1 = GetPaneContainerInPanel(panel);

            if (pane1 == null)
            {
                pane1 = GetPaneContainer(pane);

                panel.Name = pane.Name;

                panel.Text = pane.Caption;

                if (panel.ControlContainer == null)
                    panel.Controls.Add(new ControlContainer());

                pane1.ThisControl.Dock = DockStyle.Fill;

                panel.ControlContainer.Controls.Add(pane1.ThisControl);

                pane1.UpdateControl(false);

                pane1.AXLoad();
            }
        }

        /// <summary>
        /// Returns the first pane container in the panel's ControlContainer, or null when there is
        /// none.
        /// </summary>
        protected Controls.IAXPaneContainer GetPaneContainerInPanel(DockPanel panel)
        {
            if (panel.ControlContainer != null)
            {
                foreach (var item in panel.ControlContainer.Controls)
                {
                    if (item is Controls.IAXPaneContainer)
                    {
                        return (Controls.IAXPaneContainer)((Control)item);
                    }
                }
            }

            return null;
        }

        public bool IsShowing { get; set; }

        /// <summary>
        /// An empty size when no main pane exists.
        /// </summary>
        public Size MinSize => MainPane?.MinSize ?? new Size();

        /// <summary>
        /// A model control without a pane is looked up in the main pane; otherwise in the container
        /// whose Pane is the same object. Null when no such container exists.
        /// </summary>
        public Control GetModelControl(AXControl control)
        {
            Controls.IAXPaneContainer paneContainer;

            if (control.Pane == null)
                paneContainer = MainPane;
            else
                paneContainer = Panes.FirstOrDefault(x => x.Pane == control.Pane);

            return paneContainer?.GetModelControl(control);
        }

        /// <summary>
        /// Nastaví skrytí/zobrazení pane jako datové
        /// </summary>
        public void SetPaneVisibility(Controls.IAXPaneContainer pane)
        {
            SetPaneVisibility(pane, true);
        }

        /// <summary>
        /// Nastaví skrytí/zobrazení pane jako datové
        /// </summary>
        public void SetPaneVisibility(Controls.IAXPaneContainer pane, bool smoothing)
        {
            // Splitter moves made here are not written back to the model while this guard is set.
            splitterchanging = true;

            // The outer container keeps its first panel (main area) fixed and the inner one its
            // second panel (the "before main" pane).
            splitContainerControl1.FixedPanel = SplitFixedPanel.Panel1;
            splitContainerControl2.FixedPanel = SplitFixedPanel.Panel2;

            if (smoothing)
                transitionManager1.StartTransition(this);

            // The model pane's Visible value decides the layout and the control's visibility.
            bool visible = pane.Pane.Visible;

            if (pane.Pane.Dock == AXPane.AXPaneDockingEnum.BeforeMainPane)
            {
                if (visible)
                {
                    // Example: horizontal orientation with a stored Width of 0 gives both panel
                    // minimums 150 and a splitter position of 150; a stored Width of 320 gives
                    // 320. Vertical orientation uses Height the same way.
                    if (Form.Orientation == AXForm.DetailOrientationEnum.Horizontal)
                    {
                        int ws = 150;

                        splitContainerControl2.Panel1.MinSize = ws;
                        splitContainerControl2.Panel2.MinSize = ws;

                        int width = pane.Pane.Width;

                        splitContainerControl2.SplitterPosition = (width == 0) ? ws : width;
                    }
                    else
                    {
                        int ws = 150;

                        splitContainerControl2.Panel1.MinSize = ws;
                        splitContainerControl2.Panel2.MinSize = ws;

                        int height = pane.Pane.Height;

                        splitContainerControl2.SplitterPosition = (height == 0) ? ws : height;
                    }
                }
                // A hidden "before main" pane collapses the inner container to its first panel
                // without changing the stored size.
                splitContainerControl2.PanelVisibility = visible ? SplitPanelVisibility.Both : SplitPanelVisibility.Panel1;
            }

            if (pane.Pane.Dock == AXPane.AXPaneDockingEnum.AfterMainPane)
            {
                // The "after main" side panel is sized through updatesidepanel, which posts the
                // change to the message queue.
                updatesidepanel(pane.Pane);
            }

            pane.ThisControl.Visible = visible;

            if (smoothing)
                transitionManager1.EndTransition();

            splitterchanging = false;
        }

        /// <summary>
        /// Without an argument, the first "after main" pane is used. Example: a DPI-independent
        /// container width of 1200 and a pane Width of 300 give 900, converted back with the false
        /// flag; a Width of 0 uses 150 and gives 1050. With no such pane, only Panel1 is shown.
        /// </summary>
        private void updatesidepanel(AXPane pane = null)
        {
            if (pane == null)
                pane = Panes.FirstOrDefault(x => x.Pane.Dock == AXPane.AXPaneDockingEnum.AfterMainPane)?.Pane;

            // Nothing happens without a window handle, since the work is posted with BeginInvoke.
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    if (pane?.Visible == true)
                    {
                        int ws = 150;

                        splitContainerControl1.Panel2.MinSize = ws;

                        var width = pane.Width;

                        splitContainerControl1.SplitterPosition = (splitContainerControl1.Width.ToDpiIndependent(DeviceDpi) - (width == 0 ? ws : width)).ToDpiIndependent(DeviceDpi, false);
                    }
                    splitContainerControl1.PanelVisibility = (pane?.Visible == true) ? SplitPanelVisibility.Both : SplitPanelVisibility.Panel1;
                }));
            }
        }

        /// <summary>
        /// Aktualizuje relativní velikost, která je uložena v layoutu.
        /// A specificky pro váhu detailu
        /// </summary>
        public void UpdateRelativeSize()
        {
            foreach (var item in Panes)
            {
                if (item.Pane.Visible)
                {
                    if (item.Pane.Dock == AXPane.AXPaneDockingEnum.BeforeMainPane)
                    {
                        if (Form.Orientation == AXForm.DetailOrientationEnum.Horizontal)
                        {
                            item.Pane.Width = splitContainerControl2.SplitterPosition;
                        }
                        else
                        {
                            item.Pane.Height = splitContainerControl2.SplitterPosition;
                        }
                    }

                    // A zero panel width is skipped, so a collapsed side panel keeps the last
                    // stored width.
                    if (item.Pane.Dock == AXPane.AXPaneDockingEnum.AfterMainPane && splitContainerControl1.Panel2.Width != 0)
                    {
                        item.Pane.Width = (splitContainerControl1.Panel2.Width).ToDpiIndependent(DeviceDpi);
                    }
                }
            }

            // Ends any transition still running after a splitter change.
            if (transitionManager1.IsTransition)
                transitionManager1.EndTransition();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        private bool _IsLoaded = false;

        private bool _IsDisposing = false;

        /// <summary>
        /// Releases the worker, splitter and components, then base.Dispose disposes the child
        /// controls, and the model is disposed last. _IsDisposing is true only while this runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _IsDisposing = true;

                ParentAXForm = null;

                if (_UlohaAsyncWorker != null)
                {
                    _UlohaAsyncWorker.DoWork -= _UlohaAsyncWorker_DoWork;

                    _UlohaAsyncWorker.ProgressChanged -= _UlohaAsyncWorker_ProgressChanged;

                    _UlohaAsyncWorker.RunWorkerCompleted -= _UlohaAsyncWorker_RunWorkerCompleted;

                    _UlohaAsyncWorker.Dispose();

                    _UlohaAsyncWorker = null;
                }

                if (_DetailSplitter != null)
                {
                    _DetailSplitter.Dispose();
                    _DetailSplitter = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }

                base.Dispose(disposing);

                if (_form != null)
                {
                    _form.Dispose();
                    _form = null;
                }

                _IsDisposing = false;
            }
            else
                base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevExpress.Utils.FlyoutPanel flyoutPanel1;
        protected DevExpress.Utils.FlyoutPanelControl flyoutPanelControl1;
        private DevExpress.Utils.Animation.TransitionManager transitionManager1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.Animation.Transition transition1 = new DevExpress.Utils.Animation.Transition();
            DevExpress.Utils.Animation.FadeTransition fadeTransition1 = new DevExpress.Utils.Animation.FadeTransition();
            this.flyoutPanel1 = new DevExpress.Utils.FlyoutPanel();
            this.flyoutPanelControl1 = new DevExpress.Utils.FlyoutPanelControl();
            this.transitionManager1 = new DevExpress.Utils.Animation.TransitionManager(this.components);
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            ((System.ComponentModel.ISupportInitialize)(this.flyoutPanel1)).BeginInit();
            this.flyoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.flyoutPanelControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
            this.splitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel2)).BeginInit();
            this.splitContainerControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // flyoutPanel1
            // 
            this.flyoutPanel1.Controls.Add(this.flyoutPanelControl1);
            this.flyoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flyoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.flyoutPanel1.Name = "flyoutPanel1";
            this.flyoutPanel1.OptionsButtonPanel.ButtonPanelHeight = 45;
            this.flyoutPanel1.OwnerControl = this;
            this.flyoutPanel1.Size = new System.Drawing.Size(225, 225);
            this.flyoutPanel1.TabIndex = 3;
            // 
            // flyoutPanelControl1
            // 
            this.flyoutPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flyoutPanelControl1.FlyoutPanel = this.flyoutPanel1;
            this.flyoutPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.flyoutPanelControl1.Margin = new System.Windows.Forms.Padding(4);
            this.flyoutPanelControl1.Name = "flyoutPanelControl1";
            this.flyoutPanelControl1.Size = new System.Drawing.Size(225, 225);
            this.flyoutPanelControl1.TabIndex = 0;
            // 
            // transitionManager1
            // 
            this.transitionManager1.FrameCount = 50;
            this.transitionManager1.FrameInterval = 100;
            this.transitionManager1.ShowWaitingIndicator = false;
            transition1.Control = this;
            transition1.TransitionType = fadeTransition1;
            this.transitionManager1.Transitions.Add(transition1);
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(3, 3);
            this.splitContainerControl1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.splitContainerControl2);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            this.splitContainerControl1.Size = new System.Drawing.Size(1460, 1010);
            this.splitContainerControl1.SplitterPosition = 169;
            this.splitContainerControl1.TabIndex = 4;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // splitContainerControl2
            // 
            this.splitContainerControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl2.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl2.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainerControl2.Name = "splitContainerControl2";
            // 
            // splitContainerControl2.Panel1
            // 
            this.splitContainerControl2.Panel1.MinSize = 200;
            this.splitContainerControl2.Panel1.Text = "Panel1";
            // 
            // splitContainerControl2.Panel2
            // 
            this.splitContainerControl2.Panel2.Text = "Panel2";
            this.splitContainerControl2.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            this.splitContainerControl2.Size = new System.Drawing.Size(1460, 1010);
            this.splitContainerControl2.SplitterPosition = 826;
            this.splitContainerControl2.TabIndex = 0;
            this.splitContainerControl2.Text = "splitContainerControl2";
            // 
            // AXFormContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.flyoutPanel1);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AXFormContainer";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(1466, 1016);
            ((System.ComponentModel.ISupportInitialize)(this.flyoutPanel1)).EndInit();
            this.flyoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.flyoutPanelControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
            this.splitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).EndInit();
            this.splitContainerControl2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        public bool SupressWindowLocationSetting;

        /// <summary>
        /// Posted from the Visible change so it runs after the parent window is shown; it asks the
        /// container registered as the parent window's FormContainer to focus its grid.
        /// </summary>
        private void dq()
        {
            (ParentAXForm.FormContainer as AXFormContainer)?.TryToFocus();
        }


        /// <summary>
        /// Starts the focus search at the main pane's control.
        /// </summary>
        public void TryToFocus()
        {
            TryToFocus(MainPane.ThisControl);
        }

        /// <summary>
        /// Follows the chain of children that contain focus down to the first AXViewerControlWin
        /// and activates its grid. Example: main pane, then a panel holding focus, then a viewer
        /// returns true; a focused chain without a viewer returns false.
        /// </summary>
        private bool TryToFocus(Control control)
        {
            if (control is Controls.AXViewerControlWin)
            {
                ((Controls.AXViewerControlWin)control).ActivateGrid(false);

                return true;
            }

            foreach (Control control1 in control.Controls)
            {
                if (control1 is Control)
                {
                    if (control1.ContainsFocus)
                        return TryToFocus(control1);
                }
            }

            return false;
        }

        public bool Shown = false;

        private void _Form_BeforeSerialization(object sender, EventArgs e)
        {
            BeforeFormSerialization();
        }

        /// <summary>
        /// Ignored until AfterLoad has completed and a parent window is set; then caption and panes
        /// are rebuilt.
        /// </summary>
        private void _Form_AfterLoaded(object sender, EventArgs e)
        {
            if (ParentAXForm != null && IsLoaded)
            {
                UpdateControl();
            }
        }
       
        private void _AXSite_OnAfterReload(object sender, EventArgs e)
        {
            IsBeingReloaded = false;
            
            EndLoading();
        }
        private void _AXSite_OnResumeLayout(object sender, EventArgs e)
        {
        }

        private void _AXSite_OnSuspendLayout(object sender, AXForm.AXFormSuspendLayoutEventArgs e)
        {
        }

        /// <summary>
        /// Reacts to model property changes: focus requests, detail orientation (also on reset),
        /// maximized state and visibility. Property names are compared as written, including
        /// "Maximizied".
        /// </summary>
        private void _AXSite_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == "ObjectToBeFocused")
            {
                FocusControl();
            }

            if (e.IsResetOrPropertyName(new string[] { "Orientation" }))
            {
                splitContainerControl2.Horizontal = Form.Orientation == AXForm.DetailOrientationEnum.Horizontal;    
            }

            if (e.IsPropertyChanged("Maximizied") && ParentForm != null && Form != null)
            {
                ParentForm.WindowState = Form.Maximizied ? FormWindowState.Maximized : FormWindowState.Normal;
            }

            // Visibility changes count only after the model has been shown and while a parent
            // window exists.
            if (e.IsPropertyChanged("Visible") && ParentForm != null && Form.IsShown)
            {
                if (Form.Visible)
                {
                    if (IsHandleCreated)
                    {
                        ParentForm.Show();
                  
                        if (IsHandleCreated)
                            BeginInvoke(new MethodInvoker(dq));
                    }
                }
                else
                {
                    // Hiding applies only to a top-level model and never while designing.
                    if (!IsBeingDesigned && Form.ParentForm == null)
                        ParentAXForm?.ThisForm?.Hide();
                }
            }
        }

        /// <summary>
        /// Shows and activates the parent window when one exists.
        /// </summary>
        private void _AXSite_Shown(object sender, EventArgs e)
        {
            if (ParentAXForm != null && ParentAXForm.ThisForm != null)
            {
                ParentAXForm.ThisForm.Show();

                ParentAXForm.ThisForm.Activate();
            }
        }

        private void _AXSite_OnBeginReload(object sender, EventArgs e)
        {
            IsBeingReloaded = true;
        }
        
        /// <summary>
        /// Only acts after the container is shown and outside the show sequence; each pane is told
        /// to begin updating.
        /// </summary>
        public void BeginUpdate(bool showWaitWindow = true, string caption = null, string description = null)
        {
            if (IsShown && !IsShowing)
            {
                IsBeingUpdated = true;

                foreach (var item in Panes)
                {
                    item.BeginUpdate();
                }
            }
        }

        /// <summary>
        /// Same guard as BeginUpdate, so calls before the first show are ignored on both sides.
        /// </summary>
        public void EndUpdate()
        {
            if (IsShown && !IsShowing)
            {
                IsBeingUpdated = true;

                foreach (var item in Panes)
                {
                    item.EndUpdate();
                }
            }
        }

        /// <summary>
        /// BeginLayout and EndLayout pass to every pane without the shown checks that BeginUpdate
        /// and EndUpdate apply.
        /// </summary>
        public void BeginLayout()
        {
            foreach (var pane in Panes)
            {
                pane.BeginUpdate();
            }
        }

        public void EndLayout()
        {
            foreach (var pane in Panes)
            {
                pane.EndUpdate();
            }
        }

        /// <summary>
        /// ContainerControl.Validate validates the focused control; its result is not passed back
        /// to the model.
        /// </summary>
        private void _AXSite_Validate(object sender, EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Caption first, then the pane layout rebuilt from the model.
        /// </summary>
        public virtual void UpdateControl()
        {
            if (Form != null)
            {
                UpdateCaption();

                AddPanes(Form.Panes);
            }
        }

        /// <summary>
        /// Nested models put their task caption, or their own caption when there is no task, into
        /// the form caption and clear the document caption. Top-level models set a translated task
        /// caption only when a task exists, plus the document caption, color and image.
        /// </summary>
        protected virtual void UpdateCaption()
        {
            if (ParentAXForm != null)
               if (Form != null)
            {
                if (Form.IsNested)
                {
                    ParentAXForm.FormCaption = Form.Task == null ? Form.GetCaption() : Form.Task.Caption;
                    ParentAXForm.DocumentCaption = null;
                }
                else
                {
                    AXForm frm = Form;

                    if (frm.Task != null)
                        ParentAXForm.FormCaption = SupervisorCore.Translate(Form.Task.Caption);

                    ParentAXForm.DocumentCaption = frm.GetCaption();
                    ParentAXForm.DocumentColor = frm.GetColor();
                    ParentAXForm.DocumentImage = frm.GetImage();
                }
            }
        }

        public void ShowWaitForm()
        {
            SupervisorCore.ShowWaitWindow();
        }

        public void HideWaitForm()
        {
            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Reads the model's flag, so a model must be assigned.
        /// </summary>
        public bool Active => Form.Active;

        private void _AXSite_BeforeSerialization(object sender, EventArgs e)
        {
            BeforeFormSerialization();
        }


        /// <summary>
        /// Toto je provedeno každému paru form + container před serializací
        /// </summary>
        protected virtual void BeforeFormSerialization()
        {
            // Stores the parent window's client size and position in the model in 96-DPI units.
            // Example: at DeviceDpi 144 the factor is 0.667, so a client height of 900 is stored
            // as 600. A parent window is required here.
            if (Form != null && ParentAXForm.ThisForm != null)
            {
                // 96 is the Windows base DPI, so at 96 the factor is 1 and values are stored
                // unchanged.
                double autosize = (96.0d / DeviceDpi);

                Form.Height = Convert.ToInt32(autosize * ( ParentAXForm.ClientRectangle.Size.Height));
                Form.Width = Convert.ToInt32(autosize * (ParentAXForm.ClientRectangle.Size.Width));

                Form.Top = Convert.ToInt32(autosize * (ParentAXForm.ThisForm.Top));
                Form.Left = Convert.ToInt32(autosize * (ParentAXForm.ThisForm.Left));

                Form.Maximizied = ParentAXForm.ThisForm.WindowState == FormWindowState.Maximized;
            }
        }
    }
}
