/*
 * Hosts one task form and adds design-time tools and document-number selection around it. When the
 * global design mode is on, a small button appears; clicking it opens a radial menu that shows
 * where the settings came from, opens customization, or saves settings. If the hosted form is a
 * FormEditovatelneData, its ZadostOAkci requests open a modal number-selection dialog on the UI
 * thread. A request that arrives before the window handle exists is stored and replayed in
 * AfterShown2. AfterLoad makes the subscriptions, and Dispose removes the design-mode subscription
 * and releases the lazily created button, timer and menu.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Torravio.Framework;
using Alvilia.Aplikace;
using Torravio.Framework.Application;
using Torravio.Win;
using Torravio.Win.Containers;
using Torravio.Win.Controls;
using Alvilia.Aplikace.Forms;


using Alvilia.Win.Forms;

using NameValueCollection = System.Collections.Generic.Dictionary<string, object>;
using System.Collections;


#pragma warning disable CS0108

namespace Alvilia.Win
{
    // reprezentuje jednu úlohu

    public class UlohaContainer : AXFormContainer
    {
        #region nasledujici pouziti popupMenuControl je vyuzito tam, 
        //kde je volano zobrazeni kontextove nabidky
        private SimpleButton _DesignerButton;
        /// <summary>
        /// Creates the button on first access and adds it to Controls, with its visibility taken
        /// from the design mode. Without ParentAXForm.ThisForm it sits in the top-right corner,
        /// anchored right: for a 300-pixel-wide container it goes to (284, 0). Otherwise it sits at
        /// (0, 0), anchored left.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton DesignerButton
        {
            get
            {
                if (_DesignerButton == null)
                {
                    _DesignerButton = new SimpleButton();
                    _DesignerButton.Size = new Size(16, 16);
                    if (ParentAXForm?.ThisForm == null)
                    {
                        // The field is already assigned at this point, so reading DesignerButton
                        // returns it instead of creating another button.
                        _DesignerButton.Location = new Point(this.Width - DesignerButton.Width, 0);
                        _DesignerButton.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
                    }
                    else
                    {
                        DesignerButton.Location = new Point(0, 0);
                        _DesignerButton.Anchor = (AnchorStyles.Left | AnchorStyles.Top);
                    }
                    _DesignerButton.Image = Supervisor.GetSmallImage("Technology");
                    _DesignerButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
                    _DesignerButton.Name = "popupContainerEdit1";
                    // Making the container transparent is a side effect of the button's first
                    // access, not of construction.
                    this.BackColor = Color.Transparent;
                    // UpdateDesignerMode reads DesignerButton, which now returns the field set
                    // above, so visibility follows SupervisorKlasikWin.ModNavrhu from the start.
                    UpdateDesignerMode();
                    _DesignerButton.Click += popupContainerEdit1_ButtonClick;
                    Controls.Add(DesignerButton);
                    _DesignerButton.StyleController = null;
                    _DesignerButton.BorderStyle = BorderStyles.UltraFlat;
                    // Bringing the button to the front keeps it above the task's other child
                    // controls that were added earlier.
                    DesignerButton.BringToFront();
                }
                return _DesignerButton;

            }
        }


        private System.Windows.Forms.Timer _DesignerTimer;
        /// <summary>
        /// Created on demand with a 5000 ms interval. Each new instance gets its Tick handler,
        /// because the tick handler discards the old instance.
        /// </summary>
        private System.Windows.Forms.Timer DesignerTimer
        {
            get
            {
                if (_DesignerTimer == null)
                {
                    _DesignerTimer = new System.Windows.Forms.Timer();
                    _DesignerTimer.Interval = 5000;
                    _DesignerTimer.Tick += _DesignerTimer_Tick;
                }
                return _DesignerTimer;
            }
        }

        /// <summary>
        /// Acts as a one-shot timer: the first tick unsubscribes, stops and drops the timer, so the
        /// next DesignerTimer access builds a fresh one. A button shown by AXLayout_MouseEnter
        /// therefore disappears about five seconds later.
        /// </summary>
        private void _DesignerTimer_Tick(object sender, EventArgs e)
        {
            if (_DesignerTimer != null)
            {
                _DesignerTimer.Tick -= _DesignerTimer_Tick;
                _DesignerTimer.Stop();
            }

            _DesignerTimer = null;
            // The button is hidden even while design mode stays on; UpdateDesignerMode or another
            // mouse enter makes it visible again.
            DesignerButton.Visible = false;
        }


        #endregion
        /// <summary>
        /// True while the number-selection dialog is open. A second queued request that runs during
        /// the modal loop sees it and returns without opening another dialog.
        /// </summary>
        private bool vybiramcislo=false;
        /// <summary>
        /// Holds a ZadostOAkci state that arrived before the handle existed. Only the last one is
        /// kept, and AfterShown2 replays it once and then clears it.
        /// </summary>
        private TypPraceSDatyEnum? typakcepohendlecreated = null;

        public UlohaContainer():base()
        {

        }
        public UlohaContainer(AXFormTask task, AXSpace session=null, IAXSerialization serialization=null) : base(task,session,serialization)

        {
        }

        public UlohaContainer(AXForm form) :
            base(form)
        {

        }

        protected override void UpdateSerializationsControl()
        {
            base.UpdateSerializationsControl();
        }

        /// <summary>
        /// nova metoda vraci formular
        /// </summary>
        /// <returns></returns>
        public override Type GetCustomizationForm()
        {
            // Only the type of NastaveniUlohyForm is returned, not an instance.
            return typeof(NastaveniUlohyForm);
        }

        /// <summary>
        /// Zobrazeni dialogu pro specifikaci filtru
        /// </summary>
        public override void ShowDatasourceFilter()
        {
            // Only FormCiselnik forms get the filter dialog; for any other form the call does
            // nothing.
            if (Form is FormCiselnik)
            {
                using (Torravio.Win.Forms.AXFilterForm form = new Torravio.Win.Forms.AXFilterForm())
                {
                    SupervisorKlasikWin.CenterOnOwnerScreen(form, ParentForm);
                    form.ShowDialog();
                }
            }
        }



        /// <summary>
        /// Makes the form and each AXViewerControl among its components serialize all properties.
        /// Each flag's SerializationInfo entry is set to true. Children are not included through
        /// the form's own flag, which is set to false.
        /// </summary>
        public void NastavUzivatelskeNastaveni()
        {
            Form.SerializeAllPropertiesIncludedChildren = false;
            Form.SerializationInfo[nameof(Form.SerializeAllPropertiesIncludedChildren)] = true;
            Form.SerializeAllProperties = true;
            Form.SerializationInfo[nameof(Form.SerializeAllProperties)] = true;

            foreach (var c in Form.Components)
            {
                if (c is Torravio.Framework.Application.AXViewerControl)
                {
                    var vc = (AXViewerControl)c;
                    vc.SerializeAllProperties = true;
                    vc.SerializationInfo[nameof(vc.SerializeAllProperties)] = true;

                }
            }
        }

        /// <summary>
        /// Pairs the form with the forms collected from each AXPaneContainer pane; panes of other
        /// types are skipped. NastavPanelKUzivatelskemuNastaveni runs during the loop, but Union is
        /// deferred and drops duplicates, so the combined sequence is built only when Item2 is
        /// enumerated. With no panes, Item2 is empty.
        /// </summary>
        internal Tuple<AXForm, IEnumerable<AXForm>> DejNastaveni()
        {
            IEnumerable<AXForm> net = new List<AXForm>();
            foreach (IAXPaneContainer con in Panes)
            {
                if (con is AXPaneContainer)
                {
                    AXPaneContainer pc = (AXPaneContainer)con;
                    net = net.Union(pc.NastavPanelKUzivatelskemuNastaveni());
                }
            }

            return new Tuple<AXForm, IEnumerable<AXForm>>(Form, net);

        }


        /// <summary>
        /// The first call also creates the button through the DesignerButton getter.
        /// </summary>
        private void UpdateDesignerMode()
        {
            //aplikují se navrhovací prvky
            DesignerButton.Visible = SupervisorKlasikWin.ModNavrhu;
        }

        /// <summary>
        /// The subscriptions are made only on the first load. The IsLoaded check runs before
        /// base.AfterLoad, so it sees the state from before this load. ZadostOAkci is wired only
        /// when the form is a FormEditovatelneData.
        /// </summary>
        public override void AfterLoad()
        {
            if (!IsLoaded)
            {               
                UpdateDesignerMode();
                SupervisorKlasikWin.ModNavrhuZmenen += SupervisorKlasikWin_ModNavrhuZmenen;
                var knoe = Form as Alvilia.Aplikace.Forms.FormEditovatelneData;
                if (knoe != null)
                {
                    knoe.ZadostOAkci += formDoklad_ZadostOAkci;
                }
            }
            base.AfterLoad();
        }
        /// <summary>
        /// In design mode this shows the button and starts the five-second timer that hides it
        /// again.
        /// </summary>
        private void AXLayout_MouseEnter(object sender, EventArgs e)
        {

            if (SupervisorKlasikWin.ModNavrhu)
            {
                DesignerButton.Visible = true;
                DesignerTimer.Start();
            }

        }

        private void UlohaContainer_MouseEnter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The base runs first, so the form is shown by the time a deferred request is replayed;
        /// the stored state is then cleared so it runs only once.
        /// </summary>
        public override void AfterShown2()
        {
            base.AfterShown2();
            if (typakcepohendlecreated.HasValue)
                formDoklad_ZadostOAkci(this, typakcepohendlecreated.Value);
            typakcepohendlecreated = null;
        }

        /// <summary>
        /// Pokud požadavek tohoto typu byl poslán dříve, než se formulář uživateli zobrazil, dojde k poslání požadavku až po zobrazení.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="veStavu"></param>
        private void formDoklad_ZadostOAkci(object sender, Alvilia.Aplikace.TypPraceSDatyEnum veStavu)
        {
            // With a handle, the work is queued through BeginInvoke to run later on the UI thread.
            // Without one, only veStavu is stored, for AfterShown2. The queued work checks for
            // reentry and disposal, shows the dialog and calls Porid unless it is cancelled. It
            // then interrupts an unfinished NaRade form, reactivates the window and queues the
            // focus and OnDataLoaded calls.
            if (this.IsHandleCreated)
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    // Pending messages are processed before the checks below, so they see the
                    // state after those messages.
                    Application.DoEvents();
                    if (this.vybiramcislo)
                        return;
                    var forma = Form;
                    var fed = forma as Alvilia.Aplikace.Forms.FormEditovatelneData;
                    if (fed == null || IsDisposed)
                        return;
                    // The flag is set before ShowDialog because the modal loop pumps messages, and
                    // that can run another queued request.
                    vybiramcislo = true;

                    using (AXVyberCislaDokladuWinForm f = new AXVyberCislaDokladuWinForm()) //Modal Dialog
                    {
                        f.ProStav = veStavu;
                        // betprev keeps the form from before the dialog, because the dialog may
                        // put a different form into f.FormDoklad, which is read back after it
                        // closes.
                        var betprev = fed;// na porovnani, jestli bylo neco zadano
                        f.FormDoklad = fed;
                        SupervisorCore.HideWaitForm(); //skryti waidtu
                        var br = this.ParentForm;
                        if (br != null)
                        {
                            f.StartPosition = FormStartPosition.CenterParent; //modal dialog
                            // When the container has a ParentForm, the dialog is owned by it and
                            // centered on it; otherwise it is centered on the owner screen with no
                            // owner.
                            f.ShowDialog(br);
                        }
                        else
                        {
                            SupervisorKlasikWin.CenterOnOwnerScreen(f, null);
                            f.ShowDialog();
                        }

                        // Porid runs only when the user did not cancel the dialog.
                        if (!f.Cancelled)
                        {
                            f.Porid();
                            System.Windows.Forms.Application.DoEvents();
                        }

                        forma = f.FormDoklad;
                        fed = forma as Alvilia.Aplikace.Forms.FormEditovatelneData;
                        // Example: if the resulting form is still NaRade with no DataSRadou,
                        // nothing was selected, so the form from before the dialog, betprev, is
                        // interrupted with Prerusit(false).
                        if (fed != null && fed.StavEditace == TypPraceSDatyEnum.NaRade && fed.DataSRadou == null)
                        {//pokud byla prerusena uloha, tak ji ukonci
                            
                            betprev.Prerusit(false);

                        }



                    }
                    // The top-level form is activated first. Focusing the first container of an
                    // AXFormHlavniRibbon and calling OnDataLoaded on the post-dialog form are
                    // queued through p.BeginInvoke, so they run after the activation messages.
                    var p = FindForm();
                    if (p != null)
                    {
                        p.Activate();
                        if (p.IsHandleCreated)
                            p.BeginInvoke(new MethodInvoker(() =>
                            {
                                (((p as AXFormHlavniRibbon)?.FormContainers.FirstOrDefault())?.FormContainer as UlohaContainer)?.FocusControl();
                                fed?.OnDataLoaded();
                            }));
                    }
                    // Clearing the flag lets the next request open the dialog again.
                    vybiramcislo = false;
                })
                );
            else
                typakcepohendlecreated = veStavu;

        }

        /// <summary>
        /// The design-mode event is unsubscribed, so later mode changes do not reach this
        /// container. The button, timer and menu are each detached where they have handlers,
        /// disposed and set to null only if they were created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SupervisorKlasikWin.ModNavrhuZmenen -= SupervisorKlasikWin_ModNavrhuZmenen;
                if (_DesignerButton != null)
                {
                    _DesignerButton.Click -= popupContainerEdit1_ButtonClick;
                    _DesignerButton.Dispose();
                    _DesignerButton = null;
                }
                if (_DesignerTimer != null)
                {
                    _DesignerTimer.Tick -= _DesignerTimer_Tick;
                    _DesignerTimer.Dispose();
                    _DesignerTimer = null;
                }

                _DesignerMenu?.Dispose();
                _DesignerMenu = null;

            }
            base.Dispose(disposing);

        }

        /// <summary>
        /// A global design-mode change only re-syncs the button's visibility.
        /// </summary>
        private void SupervisorKlasikWin_ModNavrhuZmenen(object sender, EventArgs e)
        {
            UpdateDesignerMode();
        }


        /// <summary>
        /// The menu opens at the container's center, converted to screen coordinates; for a 400×300
        /// container that is the client point (200, 150).
        /// </summary>
        private void popupContainerEdit1_ButtonClick(object sender, EventArgs e)
        {

            DesignerMenu.ShowPopup(PointToScreen(new Point(this.Width / 2, this.Height / 2)), true);

        }

        /// <summary>
        /// Any open beacon is hidden first. For an IAXDataDescription, the behavior registered for
        /// its DataType supplies a detail for its Key; a new AXBeaconClient holding that detail
        /// fills the flyout panel, the panel is sized to it and it opens at e.Point. The base
        /// method runs whenever the data is a description, even when there is no detail; any other
        /// data shows nothing.
        /// </summary>
        protected override void ShowBeacon(object sender, AXBeaconShowArgs e)
        {
            HideBeacon();
            IAXDataDescription description = e.Data as IAXDataDescription;
            if (description != null)
            {
                IAXInteractive ai = sender as IAXInteractive;
                var cinnost = ChovaniAplikace.DejChovaniDatVAplikaci(description.DataType);
                if (cinnost != null)
                {
                    DetailniNahledDat detail = cinnost.DejDetailDat(ai, description.Key);
                    if (detail != null)
                    {
                        AXBeaconClient beaconClient = new AXBeaconClient();
                        beaconClient.DetailDat = detail;

                        // Clearing first leaves exactly one beacon client in the panel.
                        flyoutPanelControl1.Controls.Clear();
                        flyoutPanelControl1.Controls.Add(beaconClient);

                        flyoutPanelControl1.FlyoutPanel.ClientSize = beaconClient.ClientSize;
                        flyoutPanelControl1.FlyoutPanel.ShowBeakForm(e.Point);
                    }
                }
                base.ShowBeacon(sender, e);
            }
        }

        protected override void HideBeacon()
        {
            // Ensure that the panel is hidden.
            flyoutPanelControl1.FlyoutPanel.HideBeakForm();
        }

        /// <summary>
        /// The caption goes to the main ribbon window only when this container is that window's
        /// FormContainer, so nested containers do not overwrite it.
        /// </summary>
        protected override void UpdateCaption()
        {
            base.UpdateCaption();
            var me = GetMostParent(this);
            if (me is AXFormHlavniRibbon)
            {
                if (((AXFormHlavniRibbon)me).FormContainer == this)
                    ((AXFormHlavniRibbon)me).FormCaption = Form.GetCaption();
            }

        }

        /// <summary>
        /// Walks Parent links recursively up to the root. For a container in a panel on a form it
        /// returns the form, and a control with no parent returns itself.
        /// </summary>
        protected Control GetMostParent(Control control)
        {
            if (control.Parent != null)
                return GetMostParent(control.Parent);
            else
                return control;
        }

        public override void UpdateControl()
        {
            base.UpdateControl();
        }


        #region --- container hlavní metody


        /// <summary>
        /// The global flag chooses between the constructor form and a property initializer that
        /// also docks the pane container to fill.
        /// </summary>
        public override IAXPaneContainer GetPaneContainer(AXPane pane)
        {
            if (AXFormsContainer.IsNewWayOfFormCreation)
            {
                return new AXPaneContainer(pane, this);
            }
            else
                return new AXPaneContainer { Form = Form, Pane = pane, FormContainer = this, Dock = DockStyle.Fill };
        }

        /// <summary>
        /// The main pane is built with a null pane, and then the form itself is set as its Pane.
        /// </summary>
        public override IAXPaneContainer GetMainPane()
        {
            IAXPaneContainer p = GetPaneContainer(null);
            p.Pane = Form;
            return p;
        }

        #endregion




        /// <summary>
        /// Modal dialog for saving the settings under a name; UzivatelskyMod is true only when
        /// SupervisorCore.UserMode is User. The dialog is centered on ParentForm if there is one,
        /// otherwise on the owner screen.
        /// </summary>
        public override void ShowSettingSaveAsDialog()
        {
            using (UlozitNastaveniJakoForm2 f = new UlozitNastaveniJakoForm2())
            {
                f.WinContainer = this;
                f.UzivatelskyMod = SupervisorCore.UserMode == SupervisorCore.UserTypeEnum.User ? true : false;
                var br = this.ParentForm;
                if (br != null)
                {
                    f.StartPosition = FormStartPosition.CenterParent; //modal dialog
                    f.ShowDialog(br);
                }
                else
                {
                    SupervisorKlasikWin.CenterOnOwnerScreen(f, null);
                    f.ShowDialog();
                }
            }
        }




        protected override void BeforeFormSerialization()
        {
            base.BeforeFormSerialization();

        }


        #region kontextove menu pro navrhovani
        /// <summary>
        /// Created in DesignerMenu on first access and disposed in Dispose.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RadialMenu _DesignerMenu;

        /// <summary>
        /// The point (Width / 2, Height / 2) is passed as it stands, without a screen conversion.
        /// </summary>
        private void popupContainerEdit1_EditValueChanged(object sender, EventArgs e)
        {
            DesignerMenu.ShowPopup(new System.Drawing.Point(Width / 2, Height / 2));
        }

        /// <summary>
        /// Builds the radial menu on BarManager once, with ten buttons. Info, Nastavení and Uložit
        /// have their own handlers; the other seven all go to Akce_ItemClick.
        /// </summary>
        DevExpress.XtraBars.Ribbon.RadialMenu DesignerMenu
        {
            get
            {
                if (_DesignerMenu == null)
                {
                    _DesignerMenu = new DevExpress.XtraBars.Ribbon.RadialMenu(BarManager);
                    _DesignerMenu.Glyph = Torravio.Framework.Supervisor.GetLargeImage("Technology");
                    DevExpress.XtraBars.BarButtonItem barButtonItem = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem.Caption = "Info";
                    barButtonItem.Glyph = Torravio.Framework.Supervisor.GetSmallImage("Info");
                    barButtonItem.ItemClick += Info_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem);
                    DevExpress.XtraBars.BarButtonItem barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem2.Caption = "Nastavení";
                    barButtonItem2.Glyph = Torravio.Framework.Supervisor.GetSmallImage("Customization");
                    barButtonItem2.ItemClick += Sett_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem2);
                    DevExpress.XtraBars.BarButtonItem barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem3.Caption = "Uložit";
                    barButtonItem3.Glyph = Torravio.Framework.Supervisor.GetSmallImage("Save");
                    barButtonItem3.ItemClick += Save_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem3);
                    DevExpress.XtraBars.BarButtonItem barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem4.Caption = "Formuláře";                    
                    barButtonItem4.ItemClick += Akce_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem4);
                    DevExpress.XtraBars.BarButtonItem barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem5.Caption = "Jiná nastavení";
                    barButtonItem5.ItemClick += Akce_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem5);
                    DevExpress.XtraBars.BarButtonItem barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem6.Caption = "Akce";
                    barButtonItem6.Glyph = Torravio.Framework.Supervisor.GetSmallImage("Akce");
                    barButtonItem6.ItemClick += Akce_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem6);
                    DevExpress.XtraBars.BarButtonItem barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem7.Caption = "Import";
                    barButtonItem7.Glyph = Torravio.Framework.Supervisor.GetSmallImage("Import");
                    barButtonItem7.ItemClick += Akce_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem7);
                    DevExpress.XtraBars.BarButtonItem barButtonItem8 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem8.Caption = "Export";
                    barButtonItem8.Glyph = Torravio.Framework.Supervisor.GetSmallImage("Export");
                    barButtonItem8.ItemClick += Akce_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem8);
                    DevExpress.XtraBars.BarButtonItem barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem9.Caption = "Import z Azure";
                    barButtonItem9.Glyph = Torravio.Framework.Supervisor.GetSmallImage("");
                    barButtonItem9.ItemClick += Akce_ItemClick; ;
                    _DesignerMenu.AddItem(barButtonItem9);
                    DevExpress.XtraBars.BarButtonItem barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
                    barButtonItem10.Caption = "Export do Azure";
                    barButtonItem10.Glyph = Torravio.Framework.Supervisor.GetSmallImage("");
                    barButtonItem10.ItemClick += Akce_ItemClick;
                    _DesignerMenu.AddItem(barButtonItem10);
                }
                return _DesignerMenu;
            }
        }

        private void Akce_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            
            
        }


        /// <summary>
        /// The popup is hidden before the modal save dialog opens, so the two are not shown
        /// together.
        /// </summary>
        private void Save_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DesignerMenu.HidePopup();

            ShowSettingSaveAsDialog();


        }

        /// <summary>
        /// The popup is hidden, then the customization form opens with the arguments false and
        /// null.
        /// </summary>
        private void Sett_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DesignerMenu.HidePopup();
            ShowCustomizationForm(false, null);

        }

        /// <summary>
        /// The settings' PopisPuvodu is shown only when the form's Serialization is an
        /// Alvilia.Aplikace.Serializace. A null Form, null serialization or another type gives the
        /// no-settings message.
        /// </summary>
        private void Info_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DesignerMenu.HidePopup();
            var ser = Form?.Serialization as Alvilia.Aplikace.Serializace;
            if (ser != null)
            {
                SupervisorCore.ShowDialogMessage(ser.PopisPuvodu, "Původ nastavení");
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Formulář nemá přiřazené nastavení.", "Původ nastavení");
            }
        }

        /// <summary>
        /// Sets DPI scaling, a margin of 6 and a padding of 4. flyoutPanelControl1 is set up
        /// between BeginInit and EndInit, and layout is suspended while the values are applied.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)this.flyoutPanelControl1).BeginInit();
            base.SuspendLayout();
            // 
            // UlohaContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "UlohaContainer";
            this.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            ((System.ComponentModel.ISupportInitialize)this.flyoutPanelControl1).EndInit();
            base.ResumeLayout(false);
        }

        #endregion
    }
}
