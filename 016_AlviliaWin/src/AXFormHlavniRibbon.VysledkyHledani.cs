/*
 * Main ribbon window logic for startup focus, the status-bar accounting-year chooser, system-wide
 * search, data-change alerts and task navigation. A search runs a grouped XPO query on a worker
 * task and builds a VysledekHledani1 tree. In that tree each data-type node holds one empty
 * placeholder child per matching record, and VysledekHledani1.NactiHodnoty fills those children
 * later. The finished tree is bound to treeList1 and shown in the active popup editor.
 * PozadovanyFiltr, PosledniHledanyFiltr and HledamVSystemu are shared between overlapping search
 * calls, so only the newest filter's result is displayed. Navigation first looks for a page
 * already open for the task before it gets or builds one, or calls Naviguj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Win;
using Torravio.Win.Containers;
using Torravio.Win.Controls;
using Torravio.Win.Ribbon;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    public partial class AXFormHlavniRibbon : RibbonForm, IAXWinMainForm, IAXWinForm, IAXDocumentManager
    {
        private enum VysledekKontrolyProgramu
        {
            OK,
            Restart,
            Ukoncit
        }

        /// <summary>
        /// Exposes the base form's client area through the IAXWinForm interface.
        /// </summary>
        System.Drawing.Rectangle IAXWinForm.ClientRectangle
        {
            get { return base.ClientRectangle; }
        }

        private void PoZobrazeni()
        {
            // Only an editable-data form in the first container can hold back the glow step; any
            // other form type, or no container, gives null here.
            var e = FormContainers.FirstOrDefault()?.FormContainer?.Form as FormEditovatelneData;
            // An editable form only passes once it has a focused record; a form still without one
            // skips the block on this call.
            if (e == null || e.FocusedDataObject != null)
            {
                // The effect is switched to Glow inside this block, so the message, focus and
                // wait-form hiding run only while the effect is still Default.
                if (FormBorderEffect == FormBorderEffect.Default)
                {
                    e?.ShowMessageIfAny();
                    (FormContainers.FirstOrDefault()?.FormContainer as Torravio.Win.Containers.AXFormContainer)?.FocusControl();

                    FormBorderEffect = FormBorderEffect.Glow;

                    Supervisor.ShowTime("glow");
                    Supervisor.HideWaitForm();
                }
            }

            // Only the main form reports the shown event to the platform supervisor, but every
            // form selects its page afterwards.
            if (IsMainForm)
            {
                SupervisorCore.PlatformSuperVisor.OnAfterShown();
            }
            SelectPageAfterShown();
        }

        private static bool IsAsSkype
        {
            get;
            set;
        } = true;

        #region << Vyhledavani >>

        /// <summary>
        /// Counts the nodes an iteration visits. It descends only into expanded nodes and lets the
        /// iteration go on only while a node is visible, which gives the number of rows the tree
        /// actually shows.
        /// </summary>
        private class PocetViditelnychUzluOperace : TreeListOperation
        {
            public int Count { get; private set; }

            public override bool NeedsVisitChildren(TreeListNode node)
            {
                return node.Expanded;
            }
            public override bool CanContinueIteration(DevExpress.XtraTreeList.Nodes.TreeListNode node)
            {
                return node.Visible;
            }

            public override void Execute(TreeListNode node)
            {
                Count += 1;
            }
        }
        #endregion

        #region << Moje metody >>

        #region << Indexy >>

        /// <summary>
        /// Builds one check item for the year menu. It is checked when its oid equals the current
        /// accounting year's Oid, and it is never checked when no current year is set.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem NajdiIndex((int oid, string nazev) x)
        {
            // Name is built from the tuple's text, so (3, "A") gives "rok_(3, A)". Tag keeps the
            // oid for rok_ItemClick to cast back to int.
            var res = new BarCheckItem(ribbon.Manager)
            {
                Name = "rok_" + x,
                Caption = x.nazev,
                Checked = UcetniRok.AktualniRok != null &&
                          UcetniRok.AktualniRok.Oid == x.oid,
                Tag = x.oid
            };
            return res;
        }

        /// <summary>The status bar's year chooser lists the accounting years, the current one checked.</summary>
        void aktualniRokMenu_GetItemData(object sender, EventArgs e)
        {
            // Links are cleared first so that reopening the menu does not stack a second set of
            // years.
            aktualniRokMenu.ClearLinks();
            // Only Oid and Nazev are projected, ordered by each year's DatumOd start.
            var roky = SupervisorKlasikCore.ProstrediUzivatele.ProstorNastaveni.Query<UcetniRok>().OrderBy(x => x.DatumOd).Select(x => new { x.Oid, x.Nazev }).ToList();
            foreach (var rok in roky)
            {
                var polozka = NajdiIndex((rok.Oid, rok.Nazev));
                // Every item gets the same handler; the handler tells the years apart by the
                // item's Tag.
                polozka.ItemClick += rok_ItemClick;
                aktualniRokMenu.AddItem(polozka);
            }
        }

        /// <summary>The year clicked becomes the user's current accounting year.</summary>
        void rok_ItemClick(object sender, ItemClickEventArgs e)
        {
            var prostredi = SupervisorKlasikCore.ProstrediUzivatele;
            // The clicked item's Tag holds the year oid. The year is loaded from the settings
            // space by that key and assigned to the user's environment.
            prostredi.AktualniRok = prostredi.ProstorNastaveni.GetObjectByKey<UcetniRok>((int)e.Item.Tag);
            // The caption is read back through UcetniRok.AktualniRok and becomes null when no year
            // is current.
            aktualniRokMenu.Caption = UcetniRok.AktualniRok?.Nazev;
        }

        #endregion

        #endregion

        #region << Hledání v systému >>

        /// <summary>
        /// Prohledá ve všech tabulkách data dle zadaného filtru.
        /// </summary>
        public async void VyhledejVSystemuPocty(string filter)
        {
            // The requested filter is recorded before the busy check, so a call arriving
            // mid-search is not lost but picked up by the running one.
            PozadovanyFiltr = filter;
            
            // Example: "ab" is typed while "a" is still searching. This call returns here, and
            // when "a" finishes the comparison below restarts the search with "ab".
            if (HledamVSystemu) return;

            VysledekHledani1 data = null;
            try
            {
                HledamVSystemu = true;
                PosledniHledanyFiltr = filter;

                // The query runs off the UI thread with its own session, disposed at the end of
                // the task.
                var future = Task.Run(() =>
                {
                    VysledekHledani1 result = new VysledekHledani1(PosledniHledanyFiltr);
                    using (var session = SupervisorCore.GetSession())
                    {
                        var crit = GetGetCriteriaWithFilter(filter);
                        // Groups AXGUID rows by data type. Each view row holds the type oid, its
                        // name, its latest change date (sorted newest first) and the count of rows
                        // matching the criteria.
                        XPView vw = new XPView(session, typeof (AXGUID));
                        vw.AddProperty("DataInfo.Oid", "DataInfo.Oid", true);
                        vw.AddProperty("Nazev", "Max(DataInfo.Name)");
                        vw.AddProperty("Poradi", "Max(DatumPoslZmeny)", false, false, DevExpress.Xpo.SortDirection.Descending);
                        vw.AddProperty("Pocet", "Count()");
                        vw.Criteria = crit;
                        
                        result = new VysledekHledani1(PosledniHledanyFiltr) {Form = this};
                        // Menu captions that contain the filter form a leading "Úlohy (n)" group.
                        // Its children carry the menu item itself as Klic, not an int oid.
                        var nad = Sestaveni.PrihlaseneSestaveni.MenuNazvy.Where((x) => x.Caption.FullTextContains(PosledniHledanyFiltr));
                        if (nad.Any())
                        {
                            var ulohyGroup = new VysledekHledani1(PosledniHledanyFiltr);
                            result.Add(ulohyGroup);
                            ulohyGroup.Text = String.Format("Úlohy ({0})", nad.Count());
                            foreach (AXMenuTree x in nad)
                            {
                                ulohyGroup.Add(new VysledekHledani1(PosledniHledanyFiltr)
                                               {
                                                    DataTyp = x.GetType(),
                                                    Klic = x,
                                                    Text = x.Caption
                                                }
                                               );
                            }
                        }

                        var xpView = vw;
                        // Rank 1 marks data types whose own name contains the filter, and rank 2
                        // marks all others.
                        var data1 = new Dictionary<ViewRecord, int>();
                        foreach (ViewRecord rec in xpView)
                        {
                            var popis = (string)rec["Nazev"];
                            if (popis != null && popis.FullTextContains(PosledniHledanyFiltr))
                            {
                                data1.Add(rec, 1);
                            }
                            else
                            {
                                data1.Add(rec, 2);
                            }
                        }

                        // OrderBy is stable, so types named like the filter come first and each
                        // rank keeps the view's newest-change-first order.
                        foreach (var item in data1.OrderBy(x => x.Value))
                        {
                            var rec = item.Key;
                            var DataTyp = SupervisorKlasikCore.DejTypDat((int)rec["DataInfo.Oid"]);
                            var metadata = SupervisorCore.GetMetadata(DataTyp);
                            var obrazek = metadata?.GetImage();
                            // The node text pairs the declined type name with this count, for
                            // example "Faktury (12)".
                            int pocetZaznamu = (int)rec["Pocet"];

                            VysledekHledani1 y = new VysledekHledani1(PosledniHledanyFiltr)
                            {
                                DataTyp = DataTyp,
                                Obrazek = obrazek,
                                Text = String.Format(
                                    "{0} ({1})",
                                   (Cestina.VysklonujPodstaneJmeno((string)rec["Nazev"])).ToFirstUpper(),
                                    pocetZaznamu),
                                Klic = rec["DataInfo.Oid"]
                            };
                            result.Add(y);

                            // Adds one empty child per matching record. These placeholders make
                            // the node expandable and are filled by NactiHodnoty only when their
                            // details are needed.
                            for (int i = 0; i < pocetZaznamu; i++)
                            {
                                y.Add(new VysledekHledani1(PosledniHledanyFiltr));
                            }
                        }
                    }
                    return result;
                });
                data = await future;
            }
            finally
            {
                // The busy flag is cleared even when the query throws, so later searches are not
                // blocked.
                HledamVSystemu = false;
            }

            // A newer filter arrived during the search. The finished result is dropped and the
            // search restarts for the latest filter.
            if (PosledniHledanyFiltr != PozadovanyFiltr)
            {
                VyhledejVSystemuPocty(PozadovanyFiltr);
                return;
            }

            if (data != null)
            {
                // The tree is rebound only for the current filter's result. The active editor is
                // then refreshed and its popup reopened and focused so the results show at once.
                treeList1.DataSource = data;
                SkryjFulltextHleda();
                Ribbon.Manager.ActiveEditor?.Refresh();
                SupervisorWin.DoEvents2();
                UpdatePopup();
                (Ribbon.Manager.ActiveEditor as PopupContainerEdit)?.ShowPopup();
                (Ribbon.Manager.ActiveEditor as PopupContainerEdit)?.Focus();
            }
        }

        #endregion

        #region << Zmeny dat >>

        /// <summary>
        /// For each change the cached data of the affected table is cleared so that later reads
        /// reload it, and an alert is shown.
        /// </summary>
        public void FormHlavni_ZmenyDat(object sender, Torravio.Framework.ZmenaUDat[] zmeny)
        {
            foreach (Torravio.Framework.ZmenaUDat zud in zmeny)
            {
                // Only a positive DataInfoOid points at a known data type. Changes without one
                // skip the cache clearing but still get an alert.
                if (zud.DataInfoOid > 0)
                {
                    var dataInfo = SupervisorKlasikCore.DejDataInfo(zud.DataInfoOid);
                    if (dataInfo != null)
                    {
                        using (var session = SupervisorCore.GetSession())
                        {
                            var cinfo = session.GetClassInfo(dataInfo.ObjectDataType);
                            // The table name comes from the XPO class info of the changed type's
                            // object class.
                            SupervisorCore.CurrentEnviroment.ClearCachedData(cinfo.TableName, null);
                        }
                    }
                }
                // The change object is passed as the alert's tag together with its long
                // description.
                this.alertControl.Show(this, "Data změněna - " + zud.DataInfoName, zud?.DlouhyPopis, "", Supervisor.GetLargeImage("Bell"), zud);
            }
        }

        #endregion

        #region << Naviguj >>

        /// <summary>
        /// Otevře Ribbon formulář pro danou úlohu.
        /// </summary>
        /// <param name="e">Parametry.</param>
        public void Form_Main_OnNavigate(object sender, IAXNavigationEventArgs e)
        {
            // Pending window messages are processed before pages are searched or created.
            Application.DoEvents();

            if (e.SelectedTask != null)
            {
                // Zkusime najit jestli mame task otevreny jako page, pokud ano, tak chce uzivatel otevrit druhe okno:
                AXRibbonToolbarPage p;
                foreach (AXFormsContainer cont in FormContainers)
                {
                    AXForm aXForm = cont.FormContainer.Form;
                    if (aXForm != null)
                    {
                        // The optional "serializace" parameter tells apart several saved views of
                        // the same task.
                        string serializeString = NamedParameters.Parse(e.Parameters)?.TryGetParameter<string>("serializace");

                        if (aXForm.Task == e.SelectedTask)
                        {
                            // If either the request or the open form carries a serialization, the
                            // form matches only when both carry one and the form's serialization
                            // name equals the requested one.
                            if ((serializeString != null || aXForm.Parameters.GetParameter("serializace") != null))
                            {
                                if (serializeString == null)
                                    continue;
                                if (aXForm.Serialization?.Name != serializeString)
                                    continue;
                            }

                            foreach (RibbonPage item in Ribbon.Pages)
                            {
                                if (item is AXRibbonToolbarPage)
                                {
                                    AXRibbonToolbarPage p2 = (AXRibbonToolbarPage)item;
                                    if (p2.FormContainer == cont)
                                    {

                                        // When several tabs of one task are allowed and the user
                                        // answers anything other than No, the open page is
                                        // skipped. The loop then goes on to the other containers
                                        // before a page is looked up below.
                                        if (SupervisorKlasikWin.NastaveniProgramu.Vzhled.ViceZalozekStejneUlohy && XtraMessageBox.Show(this, "Úloha je již otevřena v záložkách, přejete si otevřít úlohu v nové záložce?", "Dotaz", MessageBoxButtons.YesNo) != DialogResult.No)
                                        {
                                            break;
                                        }
                                        // Otherwise the existing page for this container is
                                        // selected and nothing new is opened.
                                        Ribbon.SelectedPage = p2;
                                        return;
                                    }
                                }
                            }

                        }
                    }
                }
                // With no open page reused, the task's ribbon page is asked for with the request
                // parameters. When one comes back it is selected and the page change is raised;
                // only when none does is the timing started and Naviguj called.
                p = DejRibbonPageUlohy(e.SelectedTask, e.Parameters);
                if (p != null)
                {
                    Ribbon.SelectedPage = p;
                    OnPageChanged(p, true, false);
                    return;
                }
                SupervisorCore.StartTime();

                Naviguj(e);
            }
        }

        #endregion
    }

    /// <summary>
    /// Flat search-result record with text, type label, order, image, data type and key. It has no
    /// tree links and no behavior.
    /// </summary>
    public class VysledekHledani
    {
        private object _Klic;
        private System.Type _DataTyp;
        private Image _Obrazek;
        private int _Poradi;
        private string _Typ;
        private string _Text;

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public string Typ
        {
            get { return _Typ; }
            set { _Typ = value; }
        }

        public int Poradi
        {
            get { return _Poradi; }
            set { _Poradi = value; }
        }


        public Image Obrazek
        {
            get { return _Obrazek; }
            set { _Obrazek = value; }
        }

        public System.Type DataTyp
        {
            get { return _DataTyp; }
            set { _DataTyp = value; }
        }

        public object Klic
        {
            get { return _Klic; }
            set { _Klic = value; }
        }
    }
}
