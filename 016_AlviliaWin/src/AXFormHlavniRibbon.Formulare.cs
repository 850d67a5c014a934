/*
 * Hosts forms inside the main ribbon window. Each form lives in an AXFormsContainer placed on a
 * navigation page, and that container's ribbon toolbar page is merged into the shared ribbon.
 * AddForm obtains a page from GetFormsContainer and shows it through AddPage. UpdateRibbon adds,
 * swaps or reuses the toolbar page for a container, and RemoveForm undoes the ribbon page,
 * navigation page and container registration in one BeginUpdate/EndUpdate bracket. The state
 * shared between these methods is the FormContainers list, the navigation page Tag that points to
 * its container, and the riboontobeupdated pending request. The rest handles captions, skin
 * colour, menus and ribbon button commands on the activated form's settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;


using Torravio.Framework;
using Alvilia.Aplikace;
using DevExpress.Utils;
using Torravio.Win.Ribbon;
using Torravio.Win;
using System.Reflection;
using Alvilia.Win.Forms;
using DevExpress.XtraBars.Navigation;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;

namespace Alvilia.Win
{
    public partial class AXFormHlavniRibbon : DevExpress.XtraBars.Ribbon.RibbonForm, Torravio.Win.IAXWinMainForm
    {
        /// <summary>
        /// Aktualizuje stránku pásu karet - 
        /// </summary>
        internal void UpdateRibbon(UlohaContainerWithRibbon cont, UlohaContainerWithRibbon contToReplace = null)
        {
            // Layout stays suspended for the whole merge, and every exit path resumes it,
            // including the early return below.
            ribbon.SuspendLayout();

            // On the main form, a merge requested before the window is shown, or while a post-show
            // task is pending, is only recorded. The field is overwritten, so only the latest
            // pending pair survives.
            if (IsMainForm && (TaskToBeRunAfterShown != null || !IsShown))
            {
                riboontobeupdated = new Tuple<UlohaContainerWithRibbon, UlohaContainerWithRibbon>(cont, contToReplace);
                ribbon.ResumeLayout();
                return;
            }

            // From here this call does the merge itself, so any recorded request is dropped.
            riboontobeupdated = null;

            AXRibbonToolbarPage occ = null;

            // Reached only on a non-main form, because the main form with a pending task returned
            // above, so all its pages are discarded.
            if (TaskToBeRunAfterShown != null)
            {
                ribbon.Pages.Clear();
            }

            // Looks for the existing page to reuse or replace. The first case is a page of the
            // same task that has no container yet and has matching arguments; it is adopted, bound
            // to cont's parent container, and marked for replacement by cont's own page.
            foreach (DevExpress.XtraBars.Ribbon.RibbonPage y in Ribbon.Pages)
            {
                var x = y as AXRibbonToolbarPage;

                if (x == null)
                {
                    continue;
                }

                if (x.Uloha == cont.Task && x.FormContainer == null)
                {
                    if (ArgsEquals(x.Args, cont.Form?.Parameters))
                    {
                        x.FormContainer = cont.ParentAXForm as AXFormsContainer;

                        contToReplace = cont;

                        occ = x;
                        break;
                    }
                }

                // Otherwise a page counts only if its container's inner container is cont or
                // contToReplace. If both were already known, the loop stops; if contToReplace was
                // null, cont becomes the container to replace, so a found page always ends up with
                // contToReplace set.
                if (x.FormContainer?.FormContainer != cont)
                {
                    if (contToReplace == null)
                        continue;
                    if (x.FormContainer?.FormContainer != contToReplace)
                        continue;
                }

                occ = x;

                if (contToReplace != null)
                    break;

                contToReplace = cont;
                break;
            }


            // Entered when no page was found, which appends a page, or when a page was found,
            // which replaces it. A container without its own toolbar page merges nothing.
            if (occ == null || contToReplace != null)
            {
                if (cont.ToolbarPage != null)
                {
                    if (occ != null)
                        occ.Groups.Clear();

                    // Swapping needs the found page to still be in the ribbon. With occ null this
                    // test is false and the else branch appends cont's page.
                    if (contToReplace != null && ribbon.Pages.Any(x => x == occ))
                    {
                        if (occ != cont.ToolbarPage)
                        {
                            // The index is taken before the old page is released, so the new page
                            // takes exactly the old page's slot.
                            var index = Ribbon.Pages.IndexOf(occ);

                            contToReplace.ReleaseToolbarPage(occ);

                            {
                                var oldToolbarPage = occ;

                                var newToolbarPage = cont.ToolbarPage;

                                // Task, arguments and the caption flag move to the new page, so a
                                // later lookup by task and ArgsEquals still finds this slot.
                                newToolbarPage.Uloha = oldToolbarPage.Uloha;

                                newToolbarPage.Args = oldToolbarPage.Args;

                                newToolbarPage.PreserveSavedCaption = oldToolbarPage.PreserveSavedCaption;

                                if (newToolbarPage.PreserveSavedCaption)
                                {
                                    newToolbarPage.Text = oldToolbarPage.Text;
                                }

                                // The new page is detached from any collection that holds it
                                // before it is inserted at the old index.
                                newToolbarPage.Collection?.Remove(newToolbarPage);

                                Ribbon.Pages.Insert(index, newToolbarPage);

                                occ = newToolbarPage;

                                // Disposal of the old page is posted to run after the current
                                // message finishes, not done while the ribbon is mid-update. It is
                                // skipped if the form or the page has already been disposed.
                                this.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                                {
                                    if (this.IsDisposed || oldToolbarPage.IsPageDisposed)
                                    {
                                        return;
                                    }

                                    oldToolbarPage.Collection?.Remove(oldToolbarPage);

                                    oldToolbarPage.Dispose();
                                }));
                            }
                        }
                    }
                    else
                    {
                        // The new-page case appends cont's own toolbar page at the end of the
                        // ribbon.
                        if (occ == null)
                            occ = cont.ToolbarPage;

                        occ.Collection?.Remove(occ);

                        Ribbon.Pages.Add(occ);
                    }

                    // Groups are renamed by position starting at "1", and only the last group may
                    // minimize. For example, three groups become "1", "2", "3", with AllowMinimize
                    // set on "3".
                    int targetGroupIndex = 1;

                    foreach (DevExpress.XtraBars.Ribbon.RibbonPageGroup item1 in occ.Groups)
                    {
                        item1.Name = targetGroupIndex.ToString();


                        if (targetGroupIndex == occ.Groups.Count)
                        {
                            item1.AllowMinimize = true;
                        }

                        targetGroupIndex++;
                    }

                    cont.RibbonPageMerged = true;
                }
            }

            // A dialog form gets a minimized ribbon instead of a selected page.
            if (cont.Form?.IsDialog ?? false)
            {
                ribbon.Minimized = true;
            }
            else
            {
                ribbon.SelectedPage = occ;

                foreach (DevExpress.XtraBars.Ribbon.RibbonPage page in Ribbon.Pages)
                {
                    page.Visible = true;
                }
            }

            ribbon.ResumeLayout();
        }

        /// <summary>
        /// Zajistí aby se aktualizovaný Ribbon zobrazil
        /// </summary>
        public void UpdateFormToSeeTheRibbon()
        {

        }




        public Torravio.Win.IAXDocumentManager DocumentManager => this;

        public Form ThisForm => this;

        /// <summary>
        /// Inicializuje aktualizaci - dočasně deaktivuje vykreslování atp.
        /// </summary>
        public void BeginUpdate(bool showWaitWindow, string caption = null, string description = null, bool animate = false)
        {
            // The transition is started before layout is suspended. EndUpdate ends it only if one
            // is running.
            if (animate)
            {
                transitionManager1.StartTransition(this);
            }

            // Suspends the form, then the ribbon. EndUpdate resumes them in reverse order, so each
            // call must be paired with EndUpdate.
            SuspendLayout();

            this.Ribbon.SuspendLayout();

            if (showWaitWindow)
            {
                SupervisorCore.ShowWaitWindow(caption, description);
            }
        }
        /// <summary>
        /// Zaktualizuje manažer tak aby se ihned zobrzilo vše co je v jednotlivých FormContainerech
        /// </summary>
        public void EndUpdate(bool forceEndUpdate = false)
        {
            // The wait window is hidden on every call, even if BeginUpdate did not show one.
            SupervisorCore.HideWaitForm();

            // forceEndUpdate is passed as ResumeLayout's performLayout argument, so true makes the
            // pending layout run at once.
            this.Ribbon.ResumeLayout(forceEndUpdate);


            ResumeLayout(forceEndUpdate);

            if (transitionManager1.IsTransition)
            {
                transitionManager1.EndTransition();
            }
        }


        /// <summary>
        /// The value is translated first. On the main form, or when blank, the caption becomes a
        /// single space. For example, setting "Faktury" on a secondary window shows its
        /// translation.
        /// </summary>
        public string FormCaption
        {
            get => Ribbon.ApplicationDocumentCaption;
            set
            {
                value = Torravio.Framework.SupervisorCore.Translate(value);

                if (IsMainForm || string.IsNullOrWhiteSpace(value))
                {
                    Ribbon.ApplicationDocumentCaption = " ";
                }
                else
                {
                    Ribbon.ApplicationDocumentCaption = value;
                }
            }
        }


        /// <summary>
        /// Writes are ignored and reads always return null.
        /// </summary>
        public System.Drawing.Image DocumentImage { get => null; set { } }


        /// <summary>
        /// The getter reports the skin mask colour, but the setter writes it only for skins whose
        /// name contains "Office" or equals "Whiteprint". Other skins get the caption background
        /// instead, so a read may not return what was set. A null value changes nothing.
        /// </summary>
        public Color? DocumentColor
        {
            get
            {
                return barAndDockingController1.LookAndFeel.SkinMaskColor;
            }
            set
            {
                if (value != null)
                {
                    var c = new Torravio.Framework.HSLColor(value.Value);

                    c.Luminosity = 180;
                    var actSkinName = DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveSkinName;

                    if (actSkinName.Contains("Office") || actSkinName == "Whiteprint")
                    {
                        barAndDockingController1.LookAndFeel.SkinMaskColor = value.Value;
                    }
                    else
                    {
                        barAndDockingController1.AppearancesRibbon.FormCaption.BackColor = value.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Picks black or white text for a background by perceived brightness. White (255,255,255)
        /// gives a = 0, so black; pure blue (0,0,255) gives a ≈ 0.886, so white. The result is
        /// always opaque.
        /// </summary>
        private Color ContrastColor(Color color)
        {


            int d = 0;

            // Counting the perceptive luminance - human eye favors green color... 
            double a = 1 - (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;

            if (a < 0.5)
                d = 0; // bright colors - black font
            else
                d = 255; // dark colors - white font

            return Color.FromArgb(d, d, d);
        }

        /// <summary>
        /// Blanked like FormCaption, and also when the translated value equals the current
        /// FormCaption, so the same text is not shown twice.
        /// </summary>
        public string DocumentCaption
        {
            get => Ribbon.ApplicationCaption;
            set
            {
                value = Torravio.Framework.SupervisorCore.Translate(value);

                if (IsMainForm || string.IsNullOrWhiteSpace(value) || value == FormCaption)
                {
                    Ribbon.ApplicationCaption = " ";
                }
                else
                {
                    Ribbon.ApplicationCaption = value;
                }
            }
        }

        public IAXFormContainer FormContainer { get; set; }

        /// <summary>
        /// Each registered container must have a non-null inner container, or enumerating this
        /// throws.
        /// </summary>
        public IEnumerable<AXForm> Forms => FormContainers.Select(x => x.FormContainer.Form);

        public AXForm ActivatedForm => ActivatedContainer?.Form;

        /// <summary>
        /// The active container is found through the selected navigation page's Tag. The result is
        /// null when no page is selected or the Tag is something else.
        /// </summary>
        public AXFormsContainer ActivatedContainer => this.Navigation.SelectedPage?.Tag as AXFormsContainer;

        public void AddForm(AXForm form)
        {
            AddForm(form, false);
        }

        /// <summary>
        /// These overloads are empty, so their calls in AddContainer and AddPage have no effect.
        /// </summary>
        private void SuspendLayout(AXFormsContainer cont)
        {
        }
        private void ResumeLayout(AXFormsContainer cont)
        {
        }

        /// <summary>
        /// A null form is ignored. A non-main window holds only one form, so its container list is
        /// cleared first.
        /// </summary>
        public void AddForm(AXForm form, bool postponeShowing)
        {
            if (form != null)
            {
                string name = form.Task?.Name?.ToLower();

                if (!IsMainForm)
                {
                    FormContainers.Clear();
                }

                // A dialog form turns this window into a plain dialog window: hidden ribbon and
                // status bar, normal caption font, taskbar button and minimize/maximize boxes,
                // then a ribbon re-initialization with the new style.
                if (form.IsDialog)
                {
                    this.RibbonVisibility = DevExpress.XtraBars.Ribbon.RibbonVisibility.Hidden;
                    ribbon.IsDialogForm = true;
                    StatusBar.Visible = false;
                    barAndDockingController1.AppearancesRibbon.FormCaption.FontSizeDelta = 0;
                    barAndDockingController1.AppearancesRibbon.FormCaption.FontStyleDelta = FontStyle.Regular;
                    base.ShowInTaskbar = true;
                    base.MinimizeBox = true;
                    base.MaximizeBox = true;
                    ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2019;
                    Ribbon.ForceInitialize();
                }

                NavigationPage page;

                // The IsNewWayOfFormCreation flag decides whether the form goes into
                // GetFormsContainer. When the flag is set, the container is neither registered nor
                // given the form here.
                if (AXFormsContainer.IsNewWayOfFormCreation)
                {
                    page = GetFormsContainer(true, form);
                }
                else
                {
                    page = GetFormsContainer(true);
                }


                var container1 = page.Tag as AXFormsContainer;


                if (container1 != null)
                {
                    if (!AXFormsContainer.IsNewWayOfFormCreation)
                    {
                        FormContainers.Add(container1);
                    }

                    if (!AXFormsContainer.IsNewWayOfFormCreation)
                    {
                        container1.AddForm(form);
                    }

                    // The page is added without being selected.
                    AddPage(page, container1, false);
                }

                if (form is Alvilia.Aplikace.Forms.FormData fd)
                {
                    var f = fd.FormJakoHledacek;
                }
            }
        }

        /// <summary>
        /// A fresh container is always created, so whatever the caller passes is replaced. The
        /// page's Tag points back to the container, which is how ActivatedContainer and RemoveForm
        /// find it.
        /// </summary>
        private void AddContainer(AXFormsContainer container)
        {
            container = new Alvilia.Win.AXFormsContainer();
            SuspendLayout(container);

            container.ParentWinForm = this;
            container.Dock = DockStyle.Fill;


            DevExpress.XtraBars.Navigation.NavigationPage page = new DevExpress.XtraBars.Navigation.NavigationPage();
            page.Controls.Add(container);
            page.Tag = container;

            FormContainers.Add(container);

            AddPage(page, container);
        }

        private void AddPage(DevExpress.XtraBars.Navigation.NavigationPage page, AXFormsContainer container, bool selectpage = true)
        {
            Navigation.Pages.Add(page);

            if (selectpage)
                Navigation.SelectedPage = page;


            // On the main form with a handle, pending messages are pumped and the container is
            // shown on a later message. BeginInvoke needs a created handle, so otherwise the
            // container is shown at once.
            if (IsMainForm && IsHandleCreated)
            {
                System.Windows.Forms.Application.DoEvents();

                void m()
                {
                    container.ShowContainer();
                }

                this.BeginInvoke(new System.Windows.Forms.MethodInvoker(m));
            }
            else
            {
                container.ShowContainer();
            }

            ResumeLayout(container);

            UpdateStatusText();
        }

        /// <summary>
        /// Reverses AddForm for the container holding the form and does nothing if none holds it.
        /// </summary>
        public void RemoveForm(AXForm form)
        {
            if (form != null)
            {
                var cont = FormContainers.FirstOrDefault(x => x.FormContainer?.Form == form);

                if (cont != null)
                {
                    // A secondary window about to lose its only container closes instead, unless
                    // it is already closing. In that case it is hidden and the cleanup below still
                    // runs.
                    if (!isclosing && this != SupervisorWin.MainForm && FormContainers.Count <= 1)
                    {
                        this.Close();
                        return;
                    }

                    if (this != SupervisorWin.MainForm && FormContainers.Count <= 1)
                    {
                        this.Hide();
                    }

                    // This flag stays set for the whole removal, from before the first page change
                    // until after EndUpdate.
                    this.donotdeactivate = true;

                    this.BeginUpdate(false);

                    // Only the first ribbon page bound to this container is removed and disposed.
                    foreach (DevExpress.XtraBars.Ribbon.RibbonPage item in Ribbon.Pages)
                    {
                        if (item is AXRibbonToolbarPage)
                        {
                            var xx = (AXRibbonToolbarPage)item;

                            if (xx?.FormContainer == cont)
                            {
                                Ribbon.Pages.Remove(xx);

                                xx.Dispose();
                                break;
                            }
                        }
                    }

                    // The navigation page is found by its Tag, then removed and disposed before
                    // the container itself is unregistered and disposed.
                    var xxpage = Navigation.Pages.FirstOrDefault(x => x.Tag == cont);
                    if (xxpage != null)
                    {
                        Navigation.Pages.Remove(xxpage);
                        xxpage.Dispose();
                    }

                    FormContainers.Remove(cont);

                    cont.Dispose();

                    GC.Collect();

                    // Forced so the layout suspended by BeginUpdate runs immediately after the
                    // removals.
                    this.EndUpdate(forceEndUpdate: true);

                    this.donotdeactivate = false;
                }
            }
        }

        /// <summary>
        /// An unknown form is ignored. Activation goes through AktivujPouzeContainer.
        /// </summary>
        public void ActivateForm(AXForm form)
        {
            var cont = FormContainers.FirstOrDefault(x => x.FormContainer.Form == form);
            if (cont != null)
            {
                AktivujPouzeContainer(cont);
            }
        }

        /// <summary>
        /// Works only when the selected ribbon page is an AXRibbonToolbarPage, and opens the design
        /// picker for that page's inner container, sized to its minimum and centred on this window.
        /// </summary>
        private void barButtonItem3_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var page = ribbon.SelectedPage as AXRibbonToolbarPage;

            if (page != null)
            {
                using (var ff = new AXDialogVyberuNavrhu())
                {
                    ff.FormContainer = page.FormContainer.FormContainer;

                    ff.ClientSize = ff.FormMinSize;

                    ff.StartPosition = FormStartPosition.CenterParent;

                    ff.ShowDialog(this);
                }
            }

        }

        /// <summary>
        /// Same dialog, switched to choosing settings by VyberNastaveni.
        /// </summary>
        private void barButtonItem4_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var page = ribbon.SelectedPage as AXRibbonToolbarPage;

            if (page != null)
            {
                using (var ff = new AXDialogVyberuNavrhu())
                {
                    ff.VyberNastaveni = true;
                    ff.FormContainer = page.FormContainer.FormContainer;

                    ff.ClientSize = ff.FormMinSize;

                    ff.StartPosition = FormStartPosition.CenterParent;

                    ff.ShowDialog(this);
                }
            }
        }


        /// <summary>
        /// The form's current XML is copied into its settings object before Serializace.Ulozit is
        /// called. Without a settings object, a message is shown and nothing is saved.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ActivatedForm != null)
            {
                if (ActivatedForm.Serialization == null)
                {
                    SupervisorCore.ShowDialogMessage("Nelze uložit neexistující nastavení", "");
                    return;
                }

                ActivatedForm.Serialization.XmlSerialization = ActivatedForm.XMLSerialization;

                Serializace.Ulozit(false);
            }
        }

        /// <summary>
        /// Opens the save-as dialog for the activated form's settings.
        /// </summary>
        private void barButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ActivatedForm != null)
            {
                using (UlozitNastaveniJakoForm ff = new UlozitNastaveniJakoForm() { SerializableControl = ActivatedForm })
                {
                    ff.StartPosition = FormStartPosition.CenterParent;
                    ff.ShowDialog(this);
                }
            }
        }

        private void barButtonNastaveni_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            UkazFormNastaveniProgramu();
        }

        /// <summary>
        /// Only a Serializace settings object is uploaded, after its XML is refreshed from the
        /// form.
        /// </summary>
        private void barButtonItem6_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ActivatedForm != null)
            {
                if (ActivatedForm.Serialization is Serializace)
                {
                    var s = ActivatedForm.Serialization as Serializace;
                    s.XmlSerialization = ActivatedForm.XMLSerialization;
                    s.NahratNaAzure(true);
                }
            }
        }

        /// <summary>
        /// Opens the Azure dialog in download mode for the activated form.
        /// </summary>
        private void barButtonItem7_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ActivatedForm != null)
            {
                using (AzureForm ff = new AzureForm() { SourceObject = ActivatedForm, Typ = AzureForm.AzureFormEnum.Stahnout })
                {
                    ff.StartPosition = FormStartPosition.CenterParent;
                    ff.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// After a Yes answer the form is closed and the settings cache cleared, even if the delete
        /// threw and its exception was shown.
        /// </summary>
        private void barButtonItem10_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ActivatedForm != null)
            {
                if (ActivatedForm.Serialization is Serializace)
                {
                    var z = SupervisorCore.ShowDialogMessage("Přejete si opravdu vymazat nastavení úlohy?", "Dotaz", SupervisorCore.AXDialogButtons.YesNo);

                    if (z == Torravio.Framework.SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        try
                        {
                            ((Serializace)ActivatedForm.Serialization).Delete();
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.ShowException(ex);
                        }

                        ActivatedForm.Close(true);

                        Serializace.VymazCacheSerializaci();
                    }

                }
            }
        }

        /// <summary>
        /// The filter is built from the task name. For task "Faktury" the first filter matches
        /// "*Faktury*.xml". The chosen file becomes a new settings object named "Základní" for that
        /// task, the task runs with it, and the session is disposed only after the awaited run.
        /// </summary>
        private async void barButtonItem9_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (ActivatedForm != null)
            {
                using (OpenFileDialog fd = new OpenFileDialog() { Filter = $"Soubor nastavení úlohy systému NetKlasik ({ActivatedForm.Task?.Name}.xml)|*{ActivatedForm.Task?.Name}*.xml|All xml (*.xml)|*.xml|All Files (*.*)|*.*" })
                {
                    var x = fd.ShowDialog();
                    if (x == System.Windows.Forms.DialogResult.OK)
                    {
                        var t = ActivatedForm.Task;
                        if (t != null)
                        {
                            using (var session = GetSession())
                            {
                                Serializace s = new Serializace(session);

                                s.XmlSerialization = System.Xml.Linq.XElement.Load(fd.FileName);
                                s.Trida = ActivatedForm.SerializationType;
                                s.Name = "Základní";

                                var form = await t.RunEx(s);

                                // The second argument is false only for FormCiselnik and FormKniha
                                // results.
                                SupervisorKlasikWin.UkazForm(form, !(form is Alvilia.Aplikace.Forms.FormCiselnik || form is Alvilia.Aplikace.Forms.FormKniha));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The hamburger menu is used when the setting asks for it or the screen is low resolution.
        /// It is built only on the first click, guarded by menuvytvoreno, and the flyout is sized
        /// to it; later clicks just show the flyout.
        /// </summary>
        private void ribbon_ApplicationButtonClick(object sender, EventArgs e)
        {
            if (Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.HamburgerMenu || Torravio.Win.SupervisorWin.IsLowResolution)
            {
                if (!menuvytvoreno)
                {
                    menuvytvoreno = true;

                    var m = new HamburgerMenu() { Dock = DockStyle.Fill };
                    m.Menu = SupervisorKlasikCore.DejStromoveMenu()?.Items.FirstOrDefault();
                    m.Navigated += this.stromovyNavigacniPane1_Navigated;
                    m.Load();


                    this.flyoutPanelControl1.Controls.Add(m);



                    this.flyoutPanelControl1.FlyoutPanel.ClientSize = m.PreferredSize;
                }

                flyoutPanel1.ShowPopup(true);
            }
            else
            {
                using (OAplikaciForm ff = new OAplikaciForm())
                {
                    ff.StartPosition = FormStartPosition.CenterParent;
                    ff.ShowDialog(this);
                }
            }
        }



        /// <summary>
        /// The dialog is sized to the control's own size before docking, then the control is
        /// initialized. It is shown modally and disposed by the using block.
        /// </summary>
        private static void UkazFormNastaveniProgramu()
        {
            using (var x = new DevExpress.XtraEditors.XtraForm() { Text = "Podnikové nastavení" })
            {
                var nastavovaciUserControl = new NastaveniProgramuControl();

                x.ClientSize = nastavovaciUserControl.Size;
                x.Controls.Add(nastavovaciUserControl);
                nastavovaciUserControl.Dock = DockStyle.Fill;
                nastavovaciUserControl.Visible = true;

                nastavovaciUserControl.Init();

                SupervisorKlasikWin.CenterOnOwnerScreen(x);

                x.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern as the company settings dialog, but the window keeps its default size.
        /// </summary>
        private static void UkazFormNastaveniUzivatele()
        {
            using (var x = new DevExpress.XtraEditors.XtraForm() { Text = "Uživatelské nastavení" })
            {
                var nastavovaciUserControl = new NastaveniUzivateleForm();

                x.Controls.Add(nastavovaciUserControl);
                nastavovaciUserControl.Dock = DockStyle.Fill;
                nastavovaciUserControl.Visible = true;

                nastavovaciUserControl.Init();

                SupervisorKlasikWin.CenterOnOwnerScreen(x);

                x.ShowDialog();
            }
        }

        private void barButtonItem13_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SpustFormVRezimu(SupervisorCore.UserTypeEnum.Designer);
        }


        /// <summary>
        /// Opens the activated form's task again in the given user mode by running an action with
        /// query-style parameters. For task "Faktury" and settings "Moje" the string is
        /// "nazevUlohy=Faktury&amp;serializace=Moje&amp;vRezimu=" followed by the mode's integer
        /// value. The result is shown only if it is an AXForm.
        /// </summary>
        private void SpustFormVRezimu(SupervisorCore.UserTypeEnum rezim)
        {
            if (ActivatedForm != null)
            {
                var nazevSerializace = ActivatedForm.Serialization?.Name;
                var nazevUlohy = ActivatedForm.Task?.Name;

                Alvilia.Aplikace.Akce a = new Alvilia.Aplikace.AkceSpusteniAkce();

                var r = a.SpustAkci(null, Alvilia.Aplikace.AkceSpusteniAkce.TypAkceEnum.FormUloha, new NamedParameter() { Name = "parameters", Value = $"nazevUlohy={nazevUlohy}&serializace={nazevSerializace}&vRezimu={(int)rezim}" });
                if (r is AXForm) ((AXForm)r).Show();
            }
        }

        private void barButtonItem11_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SpustFormVRezimu(SupervisorCore.UserTypeEnum.Projektant);
        }

        /// <summary>
        /// Překreslí menu podle stromové struktury
        /// </summary>
        public void ReloadMenu()
        {
            var menu = SupervisorKlasikCore.DejStromoveMenu();
            stromovyNavigacniPane1?.Nacti(menu);

            var menu1 = menu?.Items.FirstOrDefault();

            var controls = sidePanel1?.Controls.OfType<HamburgerMenu>()
                ?? Enumerable.Empty<HamburgerMenu>();

            var controls1 = flyoutPanelControl1?.Controls.OfType<HamburgerMenu>()
                ?? Enumerable.Empty<HamburgerMenu>();

            foreach (var control in controls.Concat(controls1))
            {
                control.Menu = menu1;
                control.Load();
            }
        }


        /// <summary>
        /// Queues the menu reload onto this window's message loop. BeginInvoke needs a live handle,
        /// so the call is skipped before the handle exists, and disposal is checked again when the
        /// queued call runs.
        /// </summary>
        private void ValidaceSestaveni_MenuUlozeno(Sestaveni sestaveni)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            this.BeginInvoke(new System.Action(() =>
            {
                if (!this.IsDisposed)
                {
                    this.ReloadMenu();
                }
            }));
        }

        /// <summary>
        /// A page without a form returns its stored arguments. Otherwise the form's parameters are
        /// parsed from their string form, and serializace is set to the current settings name when
        /// it is not blank. For example, "a=1" with settings "Moje" yields a=1 plus
        /// serializace=Moje.
        /// </summary>
        private static string DejParametryUlohyPoStartu(AXRibbonToolbarPage page)
        {
            var form = page.FormContainer?.Form;
            if (form == null)
            {
                return page.Args;
            }

            var parameters = NamedParameters.Parse(NamedParameters.ToString(form.Parameters));
            if (!string.IsNullOrWhiteSpace(form.Serialization?.Name))
            {
                parameters.SetParameter("serializace", form.Serialization.Name, createIfNotExist: true);
            }

            return NamedParameters.ToString(parameters);
        }

        /// <summary>
        /// A blank caption, or one equal (ignoring case) to the local name of the task's automatic
        /// data type, gives the task's own caption. Any other caption is kept.
        /// </summary>
        private static string DejPopisekUlohyPoStartu(string caption, Uloha uloha)
        {
            var lokalniPopisek = uloha.DataTypAutomatickeUlohy?.GetLocalName();
            if (string.IsNullOrWhiteSpace(caption) || string.Equals(caption, lokalniPopisek, StringComparison.OrdinalIgnoreCase))
            {
                return uloha.Caption;
            }

            return caption;
        }

        /// <summary>
        /// Adds serializace only when the arguments lack it and the caption differs from the task
        /// caption. The first of the task's sorted settings whose name or label equals the caption,
        /// ignoring case, is used. For example, caption "Moje" matching the label of settings "S1"
        /// adds serializace=S1; with no match the arguments come back unchanged.
        /// </summary>
        private static string DoplnSerializaciUlohyPoStartu(string args, string caption, Uloha uloha)
        {
            var parameters = NamedParameters.Parse(args);
            if (!string.IsNullOrWhiteSpace(parameters.TryGetParameter<string>("serializace"))
                || string.Equals(caption, uloha.Caption, StringComparison.OrdinalIgnoreCase))
            {
                return args;
            }

            var serializace = Serializace.DejSerazeneSerializaceUlohy(uloha.Name)
                .FirstOrDefault(x => string.Equals(x.Nazev, caption, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(x.Popisek, caption, StringComparison.OrdinalIgnoreCase));

            if (serializace == null)
            {
                return args;
            }

            parameters.SetParameter("serializace", serializace.Nazev, createIfNotExist: true);
            return NamedParameters.ToString(parameters);
        }

        /// <summary>
        /// Converts the parameters to their string form and compares through the string overload.
        /// UpdateRibbon uses this to match a page's Args to a form.
        /// </summary>
        private static bool ArgsEquals(string args, NamedParameters parameters)
        {
            return ArgsEquals(args, NamedParameters.ToString(parameters));
        }

    }
}
