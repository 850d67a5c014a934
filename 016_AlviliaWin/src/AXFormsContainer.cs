/*
 * Hosts one form container at a time inside a WinForms user control, optionally next to a side
 * menu of the form's saved serializations, which sits either in the left split panel or in a
 * flyout. Construction can register the control with a parent ribbon window and then adds the
 * first form. A menu selection or a serialization-change request runs the form's task again,
 * carries parameters over from the old form, and swaps in a new UlohaContainerWithRibbon behind a
 * slide-fade transition. Window-level members such as captions, update batching and IsShown are
 * forwarded to the parent IAXWinForm.
 */
#region inc

using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Win;
using Torravio.Win.Containers;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Animation;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

#endregion inc

namespace Alvilia.Win
{
    public class AXFormsContainer : XtraUserControl, IAXDocumentManager, IAXWinForm, IAXActivable
    {
        /// <summary>
        /// Measured text used for both the baseline and the current font in FontRatio, so changing
        /// it changes every computed ratio.
        /// </summary>
        public static string _fontRatioTestString = "abcdefghchijklmnopqrstuvwxy 0123456789!?:-)(";
        /// <summary>
        /// Shared by all instances: the last computed width and height scale of the default font
        /// against a 10 pt Segoe UI baseline, starting at 1×1.
        /// </summary>
        public static SizeF _fontRatio = new SizeF(1, 1);

        /// <summary>
        /// Host control picked once by Panel and never reset here, so the side-menu decision made
        /// on first access holds for the control's lifetime.
        /// </summary>
        Control control;

        Rectangle IAXWinForm.ClientRectangle { get { return base.ClientRectangle; } }

        public AXFormsContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Font that _fontRatio was last computed for; a default font with a different name or size
        /// triggers remeasuring.
        /// </summary>
        public static Font _fontRatioFont = null;
        /// <summary>
        /// Baseline size, measured once and reused for every later ratio.
        /// </summary>
        public static SizeF? _fontRatioDefaultFontSize = null;

        /// <summary>
        /// Set by AddContainer from the task name; it only has effect if it is set before Panel is
        /// first read.
        /// </summary>
        internal bool issidemenu = false;
        public int OKButtonHeight = 0;

        /// <summary>
        /// The parent must be set before AddForm, because the new container is built with
        /// ParentWinForm as its ribbon window.
        /// </summary>
        public AXFormsContainer(AXForm form, IAXWinForm winForm)
        {
            InitializeComponent();
            ParentWinForm = winForm;
            if (winForm is AXFormHlavniRibbon)
            {
                ((AXFormHlavniRibbon)winForm).FormContainers.Add(this);
            }

            AddForm(form);
        }

        private void Default_StyleChanged(object sender, EventArgs e)
        {
            LookAndFeel.SetSkinStyle(UserLookAndFeel.Default.ActiveSkinName);
        }

        /// <summary>
        /// Places a newly built container into Panel and sets up its side menu. issidemenu is
        /// computed first, so a first read of Panel here picks the split panel for tasks whose name
        /// contains "Analyza". Settings load before the menu is updated, and forms that cannot
        /// change serialization get only Panel2 and no menu from here.
        /// </summary>
        internal void AddContainer(UlohaContainerWithRibbon ulohaContainerWithRibbon)
        {
            var form = ulohaContainerWithRibbon.Form;
            issidemenu = form?.Task?.Name?.Contains("Analyza") == true;
            Panel.Controls.Add(ulohaContainerWithRibbon);
            ulohaContainerWithRibbon.BringToFront();
            form.LoadSetting(null);
            if (form.CanBeSerializationChanged)
                UpdateMenu(form);
            else
                splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel2;
        }


        IAXWinForm _ParentWinForm;
        public IAXWinForm ParentWinForm
        {
            get { return _ParentWinForm; }
            // Handlers are attached only when the window is still hidden at assignment; for an
            // already visible window NavigateFromMenuAsync runs the shown sequence itself.
            set
            {
                _ParentWinForm = value;
                if (!_ParentWinForm.ThisForm.Visible)
                {
                    _ParentWinForm.ThisForm.Shown += ThisForm_Shown;
                    _ParentWinForm.ThisForm.SizeChanged += ThisForm_SizeChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors the parent window's maximized state into the loaded form: Maximized gives true,
        /// Normal gives false, and Minimized is ignored, keeping the earlier value. ParentForm here
        /// is the WinForms form that contains this control, not ParentWinForm.
        /// </summary>
        private void ThisForm_SizeChanged(object sender, EventArgs e)
        {
            if (FormContainer?.Form?.IsLoaded == true && ParentForm != null && ParentForm.WindowState != FormWindowState.Minimized)
            {
                FormContainer.Form.Maximizied = ParentForm.WindowState == FormWindowState.Maximized;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs the late shown step on the hosted container once the parent reports it is shown,
        /// skipping a control that is disposed or being disposed, then refreshes the side menu.
        /// </summary>
        private void ThisForm_Shown(object sender, EventArgs e)
        {
            if (FormContainer != null && ParentWinForm.IsShown)
            {
                var uc = FormContainer as UlohaContainer;
                if (uc != null)
                {
                    if (!FormContainer.Control.Disposing && !FormContainer.Control.IsDisposed)
                        uc.AfterShown2();
                }

                if (bocniMenu != null)
                    bocniMenu.MyRefresh();
            }
        }

        /// <summary>
        /// Runs the shown callbacks, then activates this container only if the parent ribbon has no
        /// other activated container; otherwise this one is deactivated, so only one stays active.
        /// </summary>
        internal void ShowContainer()
        {
            if (FormContainer != null && !FormContainer.Control.Disposing && !FormContainer.Control.IsDisposed)
            {
                FormContainer.BeforeAfterShown();
                FormContainer.AfterShown();
                var hment = ParentWinForm as AXFormHlavniRibbon;
                if (hment != null && hment.ActivatedContainer != null && hment.ActivatedContainer != this)
                {
                    Deactivate();
                    return;
                }
                Activate();
            }
        }

        /// <summary>
        /// Side menu, created lazily by UpdateMenu and detached in Dispose.
        /// </summary>
        SerializaceBocniMenu bocniMenu;

        /// <summary>
        /// Creates the menu on first use and places it in the flyout when the form cannot change
        /// serialization, otherwise in the left split panel; that placement is not revisited later.
        /// Each call refreshes the entries and sets visibility by their count: with
        /// PocetSerializaci 1 only Panel2 shows, with 3 and a changeable form both panels show and
        /// focus moves to the current serialization's Oid.
        /// </summary>
        void UpdateMenu(AXForm form)
        {
            if (form != null)
            {
                if (bocniMenu == null)
                {
                    bocniMenu = new SerializaceBocniMenu();
                    bocniMenu.Form = form;
                    bocniMenu.FormContainer = this;
                    bocniMenu.Dock = DockStyle.Fill;

                    bocniMenu.Navigated += bocniMenu_Navigated;
                    if (!form.CanBeSerializationChanged)
                    {
                        splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel2;
                        flyoutPanelControl1.Controls.Add(bocniMenu);
                    }
                    else
                    {
                        splitContainerControl1.Panel1.Controls.Add(bocniMenu);
                    }

                }
                if (form != null)
                {
                    bocniMenu.UpdateMenu();
                    if (bocniMenu.PocetSerializaci < 2)
                    {
                        splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel2;
                    }
                    else
                    {
                        if (form.CanBeSerializationChanged)
                        {
                            splitContainerControl1.PanelVisibility = SplitPanelVisibility.Both;
                        }
                        if (form.Serialization is Serializace) { bocniMenu.SetFocusToOid(((Serializace)form.Serialization).Oid); }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while the left panel is hidden; the menu is refreshed both before and after
        /// the popup opens.
        /// </summary>
        public void FlyMenuIn()
        {
            if (splitContainerControl1.PanelVisibility == SplitPanelVisibility.Panel2)
            {
                UpdateMenu();
                flyoutPanel1.ShowPopup();
                UpdateMenu();
            }
        }

        /// <summary>
        /// With both panels visible nothing happens.
        /// </summary>
        public void FlyMenuOut()
        {
            if (splitContainerControl1.PanelVisibility == SplitPanelVisibility.Panel2)
            {
                flyoutPanel1.HidePopup();
            }
        }

        /// <summary>
        /// Does nothing when no container is hosted.
        /// </summary>
        public void UpdateMenu()
        {
            if (FormContainer != null)
                UpdateMenu(FormContainer.Form);
        }

        /// <summary>
        /// Both layout calls require a hosted container.
        /// </summary>
        public void BeginLayout()
        {
            FormContainer.BeginLayout();
        }

        public void EndLayout()
        {
            FormContainer.EndLayout();
        }

        /// <summary>
        /// On first read picks the host: the split container's Panel2, with the split shown, for
        /// side-menu tasks, and otherwise this control, with the split hidden. All transitions and
        /// the flyout are retargeted to that host, so animations and popups follow wherever
        /// containers are placed.
        /// </summary>
        public Control Panel
        {
            get
            {
                if (control == null)
                {
                    if (issidemenu)
                    {
                        control = splitContainerControl1.Panel2;
                        splitContainerControl1.Visible = true;
                    }
                    else
                    {
                        control = this;
                        splitContainerControl1.Visible = false;
                    }
                    foreach (ITransition item in transitionManager1.Transitions)
                    {
                        item.Control = control;
                    }
                    flyoutPanel1.OwnerControl = control;
                }
                return control;
            }
        }

        public void AddForm(AXForm form)
        {
            AddForm(form, false);
        }
        /// <summary>
        /// Covers forms added before the handle existed: their sync object is set once the handle
        /// is created.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            FormContainer?.Form?.SetSyncObject(this);
        }
        /// <summary>
        /// Builds the replacement container for the form. The current one is read first and is
        /// disposed and removed from Panel only after the new one exists. Without a handle, setting
        /// the sync object waits for OnHandleCreated.
        /// </summary>
        public UlohaContainerWithRibbon AddForm(AXForm form, bool changingSerialization)
        {
            if (IsHandleCreated)
            {
                form.SetSyncObject(this);
            }
            var uc = FormContainer as UlohaContainerWithRibbon;
            UlohaContainerWithRibbon ret = new UlohaContainerWithRibbon(form, this, ParentWinForm as AXFormHlavniRibbon);
            if (uc != null)
            {
                uc.Dispose();
                Panel.Controls.Remove(uc);
            }
            return ret;
        }

        /// <summary>
        /// The first call only records the default font, so the ratio stays 1×1 until the default
        /// font's name or size later differs. Example: a test string that measures 240×20 in the
        /// new font and 200×16 at baseline gives a ratio of 1.2×1.25.
        /// </summary>
        public SizeF FontRatio
        {
            get
            {
                if (_fontRatioFont == null)
                    _fontRatioFont = AppearanceObject.DefaultFont;
                if (AppearanceObject.DefaultFont.Name != _fontRatioFont.Name || AppearanceObject.DefaultFont.Size != _fontRatioFont.Size)
                {
                    if (!_fontRatioDefaultFontSize.HasValue)
                        _fontRatioDefaultFontSize = CreateGraphics().MeasureString(_fontRatioTestString, new Font("Segoe UI", 10f));
                    _fontRatioFont = AppearanceObject.DefaultFont;
                    SizeF newSize = CreateGraphics().MeasureString(_fontRatioTestString, _fontRatioFont);
                    _fontRatio = new SizeF(newSize.Width / _fontRatioDefaultFontSize.Value.Width, newSize.Height / _fontRatioDefaultFontSize.Value.Height);
                }
                return _fontRatio;
            }
        }

        /// <summary>
        /// Deletes the focused data object of a card form and closes the form; other forms and
        /// other focused objects are left alone.
        /// </summary>
        void Delete_Click(object sender, EventArgs e)
        {
            if (FormContainer != null && FormContainer.Form is FormKarta)
            {
                FormKarta fk = (FormKarta)FormContainer.Form;
                if (fk.FocusedDataObject is DatovyObjekt)
                {
                    ((DatovyObjekt)fk.FocusedDataObject).Delete();
                    fk.Close(true, false);
                }
            }
        }

        /// <summary>
        /// Menu selections go through the same navigation path that serialization changes use.
        /// </summary>
        async void bocniMenu_Navigated(object sender, IAXNavigationEventArgs e)
        {
            await NavigateFromMenuAsync(e);
        }

        /// <summary>
        /// Replaces the hosted form with one produced by running the selected task. Nothing happens
        /// unless the task is an AXFormTask and the old form agrees to close. The transition is
        /// started on Panel before the swap.
        /// </summary>
        private async Task NavigateFromMenuAsync(IAXNavigationEventArgs e)
        {
            var task = e.SelectedTask as AXFormTask;
            if (task == null)
                return;

            var oldForm = FormContainer?.Form;
            if (oldForm == null || !oldForm.QueryClose())
                return;

            transitionManager1.StartTransition(Panel);
            try
            {
                // Parameters, when given, are passed as one named parameter "parameters", for
                // example "serializace=A" from ZmenSerializaci.
                var form = e.Parameters != null
                    ? await task.RunEx(new NamedParameter() { Name = "parameters", Value = e.Parameters })
                    : await task.RunEx();

                // Set before the null check so that callers such as ZmenSerializaci receive the
                // new form, or null when the task produced none.
                e.Form = form;
                if (form == null)
                    return;

                (form as FormEditovatelneData)?.BezDialoguPorizeniPoZobrazeni = true;

                // Copies every readable and writable property marked with ParameterAttribute from
                // the old form, so the new form starts with the same values.
                foreach (var p in form.GetType().GetProperties())
                {
                    if (p.CanRead && p.CanWrite && Torravio.Framework.AXExtensionsCore.GetCustomAttribute<ParameterAttribute>(p) != null)
                    {
                        p.SetValue(form, p.GetValue(oldForm));
                    }
                }

                // Old parameters are added only where the new form lacks them, so values supplied
                // by the task run take precedence; ToArray iterates over a snapshot.
                foreach (var p in oldForm.Parameters.ToArray())
                {
                    form.Parameters.SetParameterIfNotExists(p.Name, p.Value);
                }

                // donotdeactivate is true only while AddForm runs and is reset in finally even if
                // AddForm throws.
                var hr = ParentForm as AXFormHlavniRibbon;
                if (hr != null)
                    hr.donotdeactivate = true;
                UlohaContainerWithRibbon ucwr;
                try
                {
                    ucwr = AddForm(form, true);
                }
                finally
                {
                    if (hr != null)
                        hr.donotdeactivate = false;
                }

                ucwr.Activate();

                // A window that is already visible raises no further Shown event, so the shown
                // callbacks run here in the same order as on first display.
                if (ParentWinForm.ThisForm.Visible)
                {
                    ucwr.BeforeAfterShown();
                    ucwr.AfterShown();
                    ucwr.AfterShown2();
                    Activate();
                }
            }
            finally
            {
                // The transition ends on every path, including a null form or a task that throws.
                transitionManager1.EndTransition();
                Supervisor.DoEvents();
            }
        }

        /// <summary>
        /// Delegates to the WinForms parent form when it is a document manager; otherwise the call
        /// does nothing.
        /// </summary>
        public void RemoveForm(AXForm form)
        {
            if (ParentForm is IAXDocumentManager)
            {
                ((IAXDocumentManager)ParentForm).RemoveForm(form);
            }
        }

        /// <summary>
        /// Activates the current container whichever form is passed.
        /// </summary>
        public void ActivateForm(AXForm form)
        {
            ((IAXActivable)FormContainer).Activate();
        }

        public Form ThisForm
        {
            get { return ParentWinForm?.ThisForm; }
        }

        /// <summary>
        /// Forwarded with animate always false; nothing happens without a parent window.
        /// </summary>
        public void BeginUpdate(bool showWaitWindow, string caption = null, string description = null, bool animate = false)
        {
            ParentWinForm?.BeginUpdate(showWaitWindow, caption, description, false);
        }

        public void EndUpdate(bool forceEndUpdate = false)
        {
            ParentWinForm?.EndUpdate(forceEndUpdate);
        }

        /// <summary>
        /// Caption and document properties forward to the parent window; without one, getters
        /// return null and setters are ignored.
        /// </summary>
        public string FormCaption
        {
            get { return ParentWinForm?.FormCaption; }
            set { if (ParentWinForm != null) { ParentWinForm.FormCaption = value; } }
        }

        public Image DocumentImage { get => ParentWinForm?.DocumentImage; set { if (ParentWinForm != null) ParentWinForm.DocumentImage = value; } }
        public Color? DocumentColor { get => ParentWinForm?.DocumentColor; set { if (ParentWinForm != null) ParentWinForm.DocumentColor = value; } }
        public string DocumentCaption { get => ParentWinForm?.DocumentCaption; set { if (ParentWinForm != null) ParentWinForm.DocumentCaption = value; } }

        /// <summary>
        /// Requires ParentWinForm to be set.
        /// </summary>
        public void SetClientRectangle(Rectangle rectangle, bool isCentered)
        {
            ParentWinForm.SetClientRectangle(rectangle, isCentered);
        }

        IAXFormContainer _FormContainer;
        /// <summary>
        /// Assigning the same container does nothing. Otherwise the serialization-change handler
        /// moves from the old form to the new one and the new control is docked to fill. Assigning
        /// null only unhooks, which Dispose relies on.
        /// </summary>
        public IAXFormContainer FormContainer { get => _FormContainer; set { if (_FormContainer == value) return; if (_FormContainer != null && _FormContainer.Form != null) _FormContainer.Form.ChangeSerializationRequest -= Form_ChangeSerializationRequest; _FormContainer = value; if (_FormContainer != null) { if (_FormContainer.Form != null) _FormContainer.Form.ChangeSerializationRequest += Form_ChangeSerializationRequest; _FormContainer.Control.Dock = DockStyle.Fill; } } }
        public AXForm Form { get { return FormContainer?.Form; } }
        /// <summary>
        /// Forwards to the static setting on AXFormContainer.
        /// </summary>
        public static bool IsNewWayOfFormCreation { get { return AXFormContainer.IsNewWayOfFormCreation; } }

        /// <summary>
        /// Answers a form's request to change its serialization by navigating and handing the
        /// resulting form back through the event args.
        /// </summary>
        private async Task Form_ChangeSerializationRequest(object sender, AXChangeSerializationEventArgs e)
        {
            e.Form = await ZmenSerializaci(e.Serialization?.Name);
        }

        /// <summary>
        /// Runs the hosted form's own task again with "serializace=" plus the name, so "A" gives
        /// "serializace=A"; a null name runs it without parameters. Returns the new form, or null
        /// when nothing is hosted or navigation stopped without a form.
        /// </summary>
        public async Task<AXForm> ZmenSerializaci(string serializace)
        {
            if (FormContainer != null && FormContainer.Form != null)
            {
                IAXNavigationEventArgs args;
                if (serializace != null)
                {
                    args = new IAXNavigationEventArgs() { SelectedTask = FormContainer.Form.Task, Parameters = "serializace=" + serializace };
                }
                else
                {
                    args = new IAXNavigationEventArgs() { SelectedTask = FormContainer.Form.Task };
                }
                await NavigateFromMenuAsync(args);
                return args.Form;
            }
            return null;
        }

        /// <summary>
        /// False when no form is hosted.
        /// </summary>
        public bool Active
        {
            get
            {
                if (FormContainer?.Form == null)
                    return false;
                return FormContainer.Form.Active;
            }
        }

        /// <summary>
        /// A null container makes this a no-op; a container that is not IAXActivable throws
        /// InvalidCastException.
        /// </summary>
        public void Activate()
        {
            ((IAXActivable)FormContainer)?.Activate();
        }

        public void Deactivate()
        {
            ((IAXActivable)FormContainer)?.Deactivate();
        }

        private void stromovaNavigace_Navigated(object sender, IAXNavigationEventArgs e)
        {

        }

        /// <summary>
        /// True only when a parent exists and reports it is shown.
        /// </summary>
        public bool IsShown => ParentWinForm?.IsShown == true;

        private void searchControl1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns a materialized list of the sorted serializations for the hosted form's
        /// serialization type, or null when nothing is hosted.
        /// </summary>
        internal IEnumerable<Serializace> DejSerializace()
        {
            if (FormContainer != null && FormContainer.Form != null)
            {
                return Serializace.DejSerazeneSerializaceUlohy(FormContainer.Form.SerializationType).ToList();
            }
            return null;
        }

        /// <summary>
        /// Switches by the serialization's Nazev; null returns null without navigating.
        /// </summary>
        internal async Task<AXForm> ZmenSerializaci(Serializace serializace)
        {
            if (serializace != null)
            {
                return await ZmenSerializaci(serializace.Nazev);
            }
            return null;
        }

        #region dispose

        /// <summary>
        /// Unhooks the menu before disposing it and clears FormContainer last, which also removes
        /// the serialization-change handler from the hosted form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UserLookAndFeel.Default.StyleChanged -= Default_StyleChanged;

                if (bocniMenu != null)
                {
                    bocniMenu.Navigated -= bocniMenu_Navigated;
                    bocniMenu.FormContainer = null;
                    bocniMenu.Form = null;
                    bocniMenu.Dispose();//menu musi dispose protoze se v nm drzi reference na FormContainer
                }
                bocniMenu = null;
                if (components != null)
                {
                    components.Dispose();
                }
                FormContainer = null;
            }
            base.Dispose(disposing);
        }

        #endregion dispose

        #region inicializace 

        /// <summary>
        /// Owns the transition manager and is disposed along with this control.
        /// </summary>
        System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer layout: the transition and the flyout first target Panel2 and are retargeted
        /// when Panel is first read. The transition uses a fade-out push with 100 frames at a frame
        /// interval of 500.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var transition1 = new Transition();
            var slideFadeTransition1 = new SlideFadeTransition();
            splitContainerControl1 = new SplitContainerControl();
            flyoutPanel1 = new FlyoutPanel();
            flyoutPanelControl1 = new FlyoutPanelControl();
            transitionManager1 = new TransitionManager(components);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel2).BeginInit();
            splitContainerControl1.Panel2.SuspendLayout();
            splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel1).BeginInit();
            flyoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanelControl1).BeginInit();
            SuspendLayout();
            // 
            // splitContainerControl1
            // 
            splitContainerControl1.Dock = DockStyle.Fill;
            splitContainerControl1.Location = new Point(0, 0);
            splitContainerControl1.Margin = new Padding(9);
            splitContainerControl1.Name = "splitContainerControl1";
            // 
            // 
            // 
            splitContainerControl1.Panel1.CaptionLocation = DevExpress.Utils.Locations.Bottom;
            splitContainerControl1.Panel1.ShowCaption = true;
            splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // 
            // 
            splitContainerControl1.Panel2.Controls.Add(flyoutPanel1);
            splitContainerControl1.Panel2.Text = "Panel2";
            splitContainerControl1.Size = new Size(2362, 1806);
            splitContainerControl1.SplitterPosition = 514;
            splitContainerControl1.TabIndex = 0;
            splitContainerControl1.Text = "splitContainerControl1";
            // 
            // flyoutPanel1
            // 
            flyoutPanel1.Controls.Add(flyoutPanelControl1);
            flyoutPanel1.Location = new Point(459, 237);
            flyoutPanel1.Margin = new Padding(9);
            flyoutPanel1.Name = "flyoutPanel1";
            flyoutPanel1.Options.AnchorType = PopupToolWindowAnchor.Top;
            flyoutPanel1.Options.CloseOnOuterClick = true;
            flyoutPanel1.Options.HorzIndent = 15;
            flyoutPanel1.Options.VertIndent = 15;
            flyoutPanel1.OptionsButtonPanel.ButtonPanelHeight = 45;
            flyoutPanel1.OwnerControl = splitContainerControl1.Panel2;
            flyoutPanel1.Size = new Size(412, 432);
            flyoutPanel1.TabIndex = 0;
            // 
            // flyoutPanelControl1
            // 
            flyoutPanelControl1.BorderStyle = BorderStyles.NoBorder;
            flyoutPanelControl1.Dock = DockStyle.Fill;
            flyoutPanelControl1.FlyoutPanel = flyoutPanel1;
            flyoutPanelControl1.Location = new Point(0, 0);
            flyoutPanelControl1.Margin = new Padding(9);
            flyoutPanelControl1.Name = "flyoutPanelControl1";
            flyoutPanelControl1.Size = new Size(412, 432);
            flyoutPanelControl1.TabIndex = 0;
            // 
            // transitionManager1
            // 
            transitionManager1.FrameCount = 100;
            transitionManager1.FrameInterval = 500;
            transitionManager1.ShowWaitingIndicator = false;
            // 
            // transition1
            // 
            transition1.Control = splitContainerControl1.Panel2;
            slideFadeTransition1.Parameters.EffectOptions = PushEffectOptions.FadeOut;
            transition1.TransitionType = slideFadeTransition1;
            transition1.WaitingIndicatorProperties.Caption = "";
            transitionManager1.Transitions.Add(transition1);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(splitContainerControl1);
            DoubleBuffered = true;
            Margin = new Padding(9);
            Name = "AXFormsContainer";
            Size = new Size(2362, 1806);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel1).EndInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1.Panel2).EndInit();
            splitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainerControl1).EndInit();
            splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)flyoutPanel1).EndInit();
            flyoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)flyoutPanelControl1).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// The left panel holds the menu when serialization can change; Panel2 hosts containers for
        /// side-menu tasks and carries the flyout.
        /// </summary>
        private SplitContainerControl splitContainerControl1;
        private FlyoutPanel flyoutPanel1;
        private FlyoutPanelControl flyoutPanelControl1;
        /// <summary>
        /// Animates container swaps in NavigateFromMenuAsync.
        /// </summary>
        private TransitionManager transitionManager1;
        #endregion inicializace
    }
}
