/*
 * Hosts one business document as the focused object of a client-side collection and drives
 * creating, editing, displaying, posting, unposting, printing and emailing it. Init builds the
 * collection before base setup, GenerujMenu builds the toolbar, and PriAktualizaciMenu enables its
 * items from StavEditace, ReadOnly and the focused document. Creation runs through Poridit or
 * PoriditAync into PoriditInternal, which reserves a numbered document in a series, puts it into
 * the emptied collection and switches to creation state. Loading for edit or display filters by
 * number and series through Nacti. Templates come from a static per-type cache, and rows inserted
 * into an accounting-entry grid get their entry, row and ordering numbers in
 * FocusedView_BeforeDataInserted.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace.Forms
{
    
    public class FormDoklad : FormEditovatelneData
    {
        public enum TypAkceDokladuEnum
        {
            Pořídit,
            Opravit,
            Zobrazit
        }

        public enum TypSubjektuEnum
        {
            Osoba,
            Firma,
        }

        protected AXMenuButton AXCancelMenuButton;
        private AXMenuButton TlacitkoMenuRychlyTisk;
        private AXMenuButton TlacitkoMenuTiskSVyberem;
        private AXMenuButton TlacitkoMenuTiskTiskarna;
        protected AXMenu AXOdeslatMenuButton;
        public AXMenuButton AXSaveAndCloseMenuButtonItem;
        public AXMenuButton AXSaveAndCopyMenuButton;
        public AXMenuButton AXSaveAndNewMenuButton;
        public AXMenuButton AXSaveMenuButton;
        private AXMenu MenuSablon;
        private AXMenuButton UlozitJakoSablonu;
        private AXMenuButton NastavitSablonu;
        private AXMenuButton ZobrazitSaldoSubjektu;
        private AXMenuButton ZobrazitSaldoKonto;
        /// <summary>
        /// True when the window was not maximized at the moment a detail pane was shown, so hiding
        /// that pane can shrink the window back; reset to false whenever a pane is hidden.
        /// </summary>
        private bool maleOknoPredNahledem;

        public FormDoklad(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Passes an explicit data type to the base form, unlike the task-only constructor above.
        /// </summary>
        public FormDoklad(Type dataType, AXFormTask task)
            : base(dataType, task)
        {
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            // Base loading runs first so that MainPane and its controls exist before the loop
            // below.
            base.OnAfterLoaded(sender, e);

            var seznam = new IAXComponent[Components.Count];
            Components.CopyTo(seznam, 0);
            // Loads the main pane on demand; without it the Controls loop could find no viewers to
            // hook.
            MainPane.LoadIfNeeded();

            foreach (var item in MainPane.Controls)
            {
                // A viewer is treated as an accounting-entry grid either by its bound field name
                // or by the data type of its source, so both kinds of binding get the insert
                // handlers.
                if (item is AXViewerControl viewer && (viewer.FieldName == "UcetniZapisy" || viewer.DataSourceMetadata?.DataType == typeof(UcetniZapis)))
                {
                    viewer.FocusedView.BeforeDataInserted += FocusedView_BeforeDataInserted;
                    viewer.FocusedView.AfterDataInserted += FocusedView_AfterDataInserted;
                }
            }
        }

        /// <summary>
        /// Returns fixed relation lists for three document types whatever veStavu is; every other
        /// type falls back to the base list. This is separate from PrefetchPaths, which Init hands
        /// to the collection.
        /// </summary>
        protected override List<string> GetPrefetch(TypPraceSDatyEnum veStavu)
        {
            if (DataType == typeof(DodaciList))
            {
                return new List<string>()
                {
                    nameof(DodaciList.Subjekt),
                    nameof(DodaciList.PohybyProduktu),
                    nameof(DodaciList.OdpoctyZaloh)
                };
            }
            else if (DataType == typeof(FakturaVystavena))
            {
                return new List<string>()
                {
                    nameof(FakturaVystavena.Subjekt),
                    nameof(FakturaVystavena.Radky),
                    nameof(FakturaVystavena.OdpoctyZaloh),
                    nameof(FakturaVystavena.Skupiny)                        
                };
            }
            else if (DataType == typeof(Prijemka))
            {
                return new List<string>()
                {
                    nameof(Prijemka.Subjekt),
                    nameof(Prijemka.PohybyProduktu)
                };
            }

            return base.GetPrefetch(veStavu);
        }

        private void FocusedView_AfterDataInserted(object sender, AXColumnsView.GridViewerDataManipulationEventArgs e)
        {
        }

        /// <summary>
        /// Sets Zapis, Radek and, for bank documents, Razeni on a row about to be inserted,
        /// relative to the row focused in the grid. With the setting ZatriditUcetniZapisNaPozici
        /// the new row goes directly below the focused row and later rows move down; without it the
        /// row is appended after the last row of the focused row's entry. Nothing happens when
        /// either the new or the focused object is not a UcetniZapis.
        /// </summary>
        private void FocusedView_BeforeDataInserted(object sender, AXColumnsView.GridViewerDataManipulationEventArgs e)
        {
            if(SupervisorKlasikCore.Nastaveni.ZatriditUcetniZapisNaPozici)
            {
                var zapis = e.Data as UcetniZapis;
                var focused = ((AXColumnsView)sender).FocusedDataObject as UcetniZapis;

                if(zapis != null && focused != null)
                {

                    // Example: the focused row has Zapis 2 and Radek 3, so the new row becomes
                    // Zapis 2, Radek 4, and existing rows of entry 2 with Radek 4 or more move to
                    // 5 and up.
                    var radek = focused.Radek + 1;
                    var novyzapis = focused.Zapis;
                                               

                    // posunout další položky za zapisem
                    foreach (var item in focused.Doklad.UcetniZapisy.Where(x => x.Zapis == novyzapis && x.Radek >= radek).ToList())
                    {
                        item.Radek += 1;
                    }

                    zapis.Zapis = novyzapis;
                    zapis.Radek = radek;

                    // Bank documents also keep a Razeni order in which each pair of entry numbers
                    // shares one block of a million values.
                    if (focused.Doklad is BankovniDoklad)
                    {                       
                        // An odd entry number is rounded up to the next even one, so entries 3 and
                        // 4 both map to 4; the result is capped at 998.
                        var zapisProRazeni = zapis.Zapis;
                        if (zapisProRazeni % 2 == 1) // liche
                            zapisProRazeni += 1;                       

                        zapisProRazeni = Math.Min(998, zapisProRazeni);  

                        // By default the new row is ordered right after the focused row's Razeni.
                        var poslRazeni = focused.Razeni;

                        // When the focused row is row 0 of its entry, ordering restarts at the
                        // start of the block. Example: Zapis 3 gives 4, the base is 4,000,000 and
                        // the new row receives 4,000,001.
                        if (focused.Radek == 0) // nad prvni uctovanou polozkou
                            poslRazeni = zapisProRazeni * 1000000;

                        // posunout další rady za zapisem                      
                        foreach (var item in focused.Doklad.UcetniZapisy.Where(x => x.Radek > 0 
                        && x.Razeni > poslRazeni && x.Razeni < (zapisProRazeni + 1) * 1000000).ToList())
                        {
                            // Frees the slot just after the base by moving every later row inside
                            // the same block up by one; rows with Radek 0 are left out of this
                            // shift.
                            item.Razeni += 1;
                        }

                        zapis.Razeni = poslRazeni + 1;
                        return;
                    }
                }
            }
            else
            {
                // Append mode: the new row lands at the end of the focused row's entry.
                var zapis = e.Data as UcetniZapis;
                var focused = ((AXColumnsView)sender).FocusedDataObject as UcetniZapis;

                if (zapis != null && focused != null && focused.Doklad != null)
                {
                    var novyzapis = focused.Zapis;
                    // Takes the highest Radek among rows with the same Zapis and adds one; rows 0,
                    // 1 and 2 give a new Radek of 3.
                    var radek = focused.Doklad.UcetniZapisy.Where(x => x.Zapis == novyzapis).Max(x=> x.Radek) + 1;

                    zapis.Zapis = novyzapis;
                    zapis.Radek = radek;

                    var zapis1 = zapis.Zapis;
                    if (focused.Doklad is BankovniDoklad)
                    {
                        // Finds the other entry of the pair: odd numbers pair with the next
                        // number, even ones with the previous, so 5 pairs with 6 and 6 with 5.
                        var zapis2 = zapis1;
                        if (zapis1 % 2 == 1) // liche
                            zapis2 += 1;
                        else // sude
                            zapis2 -= 1;
                        // The new row is ordered after the highest Razeni found in either entry of
                        // the pair.
                        zapis.Razeni = focused.Doklad.UcetniZapisy.Where(x => x.Zapis == zapis1 || x.Zapis == zapis2).Max(x=> x.Razeni) + 1;
                    }
                    else
                        zapis.Razeni = focused.Doklad.UcetniZapisy.Where(x => x.Zapis == novyzapis).Max(x => x.Razeni) + 1;
                }
            }            
        }

        /// <summary>
        /// Holds at most the focused object, and is empty when nothing is focused; a new collection
        /// is built on every read.
        /// </summary>
        public override ICollection<IAXDataDescription> SelectedDataObjects
        {
            get
            {
                var items = new Collection<IAXDataDescription>();

                if (FocusedDataObject != null)
                    items.Add(FocusedDataObject);

                return items;
            }
        }

        public override Color? GetColor()
        {
            // Uses the member metadata's color for the current document when metadata is set;
            // otherwise the base color.
            if (MemberMetadata != null)
                return MemberMetadata.GetColor(this.Doklad);
            else
                return base.GetColor();
        }

        private void addAndCopyMenuButton_Clicked(object sender, EventArgs e)
        {
            NovyRadekJakoKopieAktualnihoRadku();
        }

        private void AXCancelMenuButton_Clicked(object sender, System.EventArgs e)
        {
            PrerusitDoklad();
        }
        /// <summary>
        /// Adds one button for each template allowed for this form's data type and stores the
        /// template id in the button's Tag, which sablona_click reads back.
        /// </summary>
        private void NactiMenuSablon(AXMenu domenu)
        {
            foreach (var item in DejPripustneSablonyDokladu())
            {
                var button = domenu.AddButtonItem(item.Nazev, sablona_click);
                button.Tag = item.id;
            }
        }
        protected override void Nacti(CriteriaOperator criteria, TypPraceSDatyEnum veStavu, bool async = true)
        {
            // Every load started through this form runs with BezDialoguPorizeniPoZobrazeni set,
            // while Init starts the form with it cleared.
            BezDialoguPorizeniPoZobrazeni = true;
            base.Nacti(criteria, veStavu, async);
        }

        private void TlacitkoMenuTiskSVyberem_Click(object sender, System.EventArgs e)
        {
            // The Ctrl+F6 item; it passes different flags to Vytisknout than the Ctrl+P item
            // below, both with one copy.
            Vytisknout(false, 1, false);
        }
        private void TlacitkoMenuTiskSVyberem_Click1(object sender, System.EventArgs e)
        {
            Vytisknout(true, 1, true);            
        }

        private void newAXSaveMenuButton_Click(object sender, EventArgs e)
        {
            UlozitAZavrit();
        }

        protected override void PredUlozit()
        {
            base.PredUlozit();
        }
        private void newAXSaveMenuButton1_Click(object sender, EventArgs e)
        {
            // Saves asynchronously and switches to display only from the completion callback,
            // after the save has finished.
            UlozitAsync((ss, ee) => { ZobrazitDoklad(); });
        }
        /// <summary>
        /// Releases the document locks of the data space and puts the form into display state.
        /// </summary>
        public void ZobrazitDoklad() 
        {
            var stavPrace = StavEditace;
            DatovyProstor.OdblokujDoklady(false);
            StavEditace = TypPraceSDatyEnum.Zobrazeni;            
        }
        private void PrerusitDoklad()
        {
            PrerusitAZobrazit();
        }

        /// <summary>
        /// Replaces the current document's template with the one chosen in the menu. FirstOrDefault
        /// on a value tuple yields (0, null) when the id is missing, which the id &gt; 0 check
        /// filters out.
        /// </summary>
        private void sablona_click(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                if (sender is AXMenuItem item && item.Tag is int key)
                {
                    var sablona = DejPripustneSablonyDokladu().FirstOrDefault(x => x.id == key);
                    // The template is fetched through the document's own session so the assigned
                    // reference lives in the same session as the document.
                    if (sablona.id > 0)
                        Doklad.Sablona = Doklad.Session.GetObjectByKey<SablonaDokladu>(sablona.id);                   
                }
            }
        }


        private void UlozitJakoSablon_Clicked(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravuje se");
        }
        protected virtual void CreateNewDataContainer()
        {
        }

        /// <summary>
        /// Name given to the collection created in Init; derived forms may return another name.
        /// </summary>
        public virtual string DataName => "Data";



        /// <summary>
        /// The collection must exist before base.Init runs. It works client-side with server mode
        /// off, allows no custom filters, prefetches PrefetchPaths and starts with loading
        /// disabled; the form itself starts read-only.
        /// </summary>
        protected override void Init()
        {
            Collection = new AXCollection(this, DataName)
            {
                EnableServerMode = false
            };
            Collection.Filters.CanHaveCustomFilters = false;
            ((AXCollection)Collection).Props2Prefetch = PrefetchPaths;
            this.Add(Collection);

            Collection.LoadingEnabled = false;
            Collection.ClassInfo = ClassInfo;

            ReadOnly = true;
            BezDialoguPorizeniPoZobrazeni = false;
            base.Init();
        }

        /// <summary>
        /// Empty by default; a new list is built on every read, so callers cannot change a shared
        /// instance.
        /// </summary>
        public virtual List<string> PrefetchPaths
        {
            get
            {
                return new List<string>();
            }
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
            // Only a change of the StavEditace property triggers ZaktualizujZasrknuti.
            if (e.PropertyName == "StavEditace")
            {
                ZaktualizujZasrknuti();
            }
        }

        /// <summary>
        /// Returns the cached templates for this form's data type, or an empty list when DataType
        /// is null or no template names that type.
        /// </summary>
        public IEnumerable<(int id, string Nazev)> DejPripustneSablonyDokladu()
        {
            if (DataType != null && CacheSabonPodleTypu.TryGetValue(DataType, out var dd))
                return dd;
            return new List<(int id, string Nazev)>();
        }

        private void InfoMenuButton_Clicked(object sender, EventArgs e)
        {
            // Opens a nested editor of type AXGUID, anchored on the info button, only while an
            // object is focused.
            if (FocusedDataObject != null)
            {
                ChovaniAplikace.OpravData(InfoMenuButton, typeof(AXGUID),
                        new NamedParameter { Name = "isNested", Value = true });
            }            
        }

        /// <summary>
        /// Opens the current user's reminder for the focused object in a nested editor, after
        /// marking it active and checking the toolbar button; when the object has no reminder
        /// nothing happens.
        /// </summary>
        private void TlacitkoPripominky_Clicked(object sender, EventArgs e)
        {
            if (FocusedDataObject is DatovyObjekt objekt)
            {
                var pripominka = objekt.DejPripominkuUzivatele();
                if (pripominka != null)
                {                                        
                    pripominka.Aktivni = true;
                    TlacitkoPripominky.Checked = true;
                    ChovaniAplikace.OpravData(TlacitkoPripominky, typeof(Pripominka), pripominka, new NamedParameter { Name = "isNested", Value = true });
                }
            }
        }

        public Torravio.Framework.Application.AXMenuButton TlacitkoPripominky { get; set; }
        public Torravio.Framework.Application.AXMenuButton InfoMenuButton { get; set; }


        /// <summary>
        /// Builds a toolbar menu holding one data menu with an Akce submenu (create, edit, display)
        /// and a document submenu (save variants, cancel, printing, email, info, reminder,
        /// templates, posting, pane toggles and balance buttons). Handlers are attached here;
        /// enabled states are kept current by PriAktualizaciMenu.
        /// </summary>
        public override void GenerujMenu()
        {

            ToolBar = new AXMenu(this, "Doklad");
            var menuData = new AXMenu(this, nameof(Doklad));
            menuData.Caption = "Doklad";
            ToolBar.Items.Add(menuData);

            var menuUpravy = new AXMenu(this, "Akce");
            menuUpravy.Caption = "Akce";
            menuData.Items.Add(menuUpravy);


            // Create and Edit are check boxes in group 1 while Display is a plain button; all
            // three route to Akce_Clicked.
            TlacitkoPoridit = new AXMenuCheckBox(this, "AXTlacitkoPoridit");
            TlacitkoPoridit.Enabled = true;
            TlacitkoPoridit.Caption = "Pořídit";
            TlacitkoPoridit.ShortCut = "F4";
            TlacitkoPoridit.ImageName = "Add";
            TlacitkoPoridit.GroupIndex = 1;
            TlacitkoPoridit.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;           
            TlacitkoPoridit.Clicked += Akce_Clicked;
            menuUpravy.Items.Add(TlacitkoPoridit);

            TlacitkoOpravit = new AXMenuCheckBox(this, "AXTlacitkoOpravit");
            TlacitkoOpravit.Enabled = true;
            TlacitkoOpravit.Caption = "Opravit";
            TlacitkoOpravit.ShortCut = "F5";
            TlacitkoOpravit.ImageName = "Pen";
            TlacitkoOpravit.GroupIndex = 1;
            TlacitkoOpravit.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
            TlacitkoOpravit.Clicked += Akce_Clicked;
            menuUpravy.Items.Add(TlacitkoOpravit);

            TlacitkoZobrazit = new AXMenuButton(this, "AXTlacitkoZobrazit");
            TlacitkoZobrazit.Enabled = true;
            TlacitkoZobrazit.Caption = "Zobrazit";
            TlacitkoZobrazit.ShortCut = "F3";
            TlacitkoZobrazit.ImageName = "OpenInViewMode";
            TlacitkoZobrazit.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
            TlacitkoZobrazit.Clicked += Akce_Clicked;
            menuUpravy.Items.Add(TlacitkoZobrazit);

            var menuDokladu = new AXMenu(this, nameof(Doklad));
            menuDokladu.Caption = "Doklad";
            menuData.Items.Add(menuDokladu);


            // Save and close; it and the other save items below are enabled by PriAktualizaciMenu
            // only while the form is not read-only.
            AXSaveAndCloseMenuButtonItem = new AXMenuButton(this, null);
            AXSaveAndCloseMenuButtonItem.Caption = "Uložit a zavřít";
            AXSaveAndCloseMenuButtonItem.ShortCut = "CtrlS";
            AXSaveAndCloseMenuButtonItem.ImageName = "SaveAndClose";
            AXSaveAndCloseMenuButtonItem.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
            menuDokladu.Items.Add(AXSaveAndCloseMenuButtonItem);
            AXSaveAndCloseMenuButtonItem.Clicked += newAXSaveMenuButton_Click;

            AXSaveMenuButton = new AXMenuButton(this, null);
            AXSaveMenuButton.Caption = "Uložit";

            // This condition and the one on the save-and-new button are exact opposites, so F12
            // lands on exactly one of the two. Example: a delivery note in the build named "KASA",
            // or the F12UloziAPoridiNovyDoklad setting, puts F12 on save-and-new; anything else
            // puts it on plain save.
            if ((DataType != typeof(DodaciList) || Sestaveni.PrihlaseneSestaveni.Nazev != "KASA") && !SupervisorKlasikCore.Nastaveni.F12UloziAPoridiNovyDoklad)
                AXSaveMenuButton.ShortCut = "F12";
            AXSaveMenuButton.ImageName = "Save";
            AXSaveMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
            AXSaveMenuButton.Clicked += newAXSaveMenuButton1_Click;
            menuDokladu.Items.Add(AXSaveMenuButton);

            AXSaveAndNewMenuButton = new AXMenuButton(this, null);
            AXSaveAndNewMenuButton.Caption = "Uložit a pořídit";
            if ((DataType == typeof(DodaciList) && Sestaveni.PrihlaseneSestaveni.Nazev == "KASA") || SupervisorKlasikCore.Nastaveni.F12UloziAPoridiNovyDoklad)
                AXSaveAndNewMenuButton.ShortCut = "F12";
            AXSaveAndNewMenuButton.ImageName = "SaveAndNew";
            AXSaveAndNewMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
            AXSaveAndNewMenuButton.Clicked += AXSaveAndNewMenuButton_Clicked;
            menuDokladu.Items.Add(AXSaveAndNewMenuButton);

            AXSaveAndCopyMenuButton = new AXMenuButton(this, null);
            AXSaveAndCopyMenuButton.ImageName = "SaveAndCopy";
            AXSaveAndCopyMenuButton.Caption = "Uložit a kopie";
            AXSaveAndCopyMenuButton.ImageName = "SaveAndNew";
            AXSaveAndCopyMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
            AXSaveAndCopyMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Menu;
            // Hidden when copying is not allowed for the data type; PriAktualizaciMenu checks the
            // same rule again for Enabled.
            AXSaveAndCopyMenuButton.Visible = NeKopirovatAttribute.JeKopirovaniPovoleno(DataType);            
            AXSaveAndCopyMenuButton.Clicked += addAndCopyMenuButton_Clicked;
            menuDokladu.Items.Add(AXSaveAndCopyMenuButton);

            AXCancelMenuButton = new AXMenuButton(this, null);
            AXCancelMenuButton.Caption = "Přerušit";
            AXCancelMenuButton.ImageName = "Undo";
            AXCancelMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
            AXCancelMenuButton.Clicked += AXCancelMenuButton_Clicked;
            menuDokladu.Items.Add(AXCancelMenuButton);


            // Quick print starts disabled and is later enabled from LzeTisknoutData.
            TlacitkoMenuRychlyTisk = new AXMenuButton(this, null);
            TlacitkoMenuRychlyTisk.ImageName = "Print";
            TlacitkoMenuRychlyTisk.Caption = "Rychlý tisk";
            TlacitkoMenuRychlyTisk.BeginGroup = true;
            TlacitkoMenuRychlyTisk.ShortCut = "F6";
            TlacitkoMenuRychlyTisk.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
            TlacitkoMenuRychlyTisk.Enabled = false;
            TlacitkoMenuRychlyTisk.Clicked += TlacitkoMenuRychlyTisk_Clicked;
            menuDokladu.Items.Add(TlacitkoMenuRychlyTisk);

            TlacitkoMenuTiskSVyberem = new AXMenuButton(this, null);
            TlacitkoMenuTiskSVyberem.ImageName = "PrintDialog";
            TlacitkoMenuTiskSVyberem.Caption = "Tisknout s výběrem";
            TlacitkoMenuTiskSVyberem.BeginGroup = false;
            TlacitkoMenuTiskSVyberem.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
            TlacitkoMenuTiskSVyberem.Enabled = false;
            TlacitkoMenuTiskSVyberem.ShortCut = "CtrlF6";
            TlacitkoMenuTiskSVyberem.Clicked += TlacitkoMenuTiskSVyberem_Click;
            menuDokladu.Items.Add(TlacitkoMenuTiskSVyberem);

            // The Další menu is added hidden; its only item carries Ctrl+P and calls the other
            // print variant.
            var dalsiMenu = new AXMenu(this, "dalsi");
            dalsiMenu.Caption = "Další";
            dalsiMenu.Visible = false;
            menuData.Items.Add(dalsiMenu);

            TlacitkoMenuTiskTiskarna = new AXMenuButton(this, null);
            TlacitkoMenuTiskTiskarna.ImageName = "PrintDialog";
            TlacitkoMenuTiskTiskarna.Caption = "Tisknout s výběrem";
            TlacitkoMenuTiskTiskarna.BeginGroup = false;
            TlacitkoMenuTiskTiskarna.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
            TlacitkoMenuTiskTiskarna.Enabled = true;
            TlacitkoMenuTiskTiskarna.ShortCut = "CtrlP";
            TlacitkoMenuTiskTiskarna.Clicked += TlacitkoMenuTiskSVyberem_Click1;
            dalsiMenu.Items.Add(TlacitkoMenuTiskTiskarna);

            // Builds the email menu with one handler that opens the mail client and one that sends
            // through SMTP.
            AXOdeslatMenuButton = MenuOdeslaniEmailu.Vytvor(
                this,
                "Odeslat e-mailem",
                OtevritPostovniKlient_Clicked,
                OdeslatPresSmtp_Clicked);

            // The options that send with attached documents are added only when the data type
            // derives from Doklad; each lambda reads the focused document at click time and passes
            // false or true as the second argument.
            if (typeof(Doklad).IsAssignableFrom(DataType))
            {
                MenuOdeslaniEmailu.PridejOdeslaniSDokumenty(
                    this,
                    AXOdeslatMenuButton,
                    () => OdeslaniEmailuSDokumenty.OdeslatAsync(new[] { (Doklad) this.Doklad }, false),
                    () => OdeslaniEmailuSDokumenty.OdeslatAsync(new[] { (Doklad) this.Doklad }, true));
            }

            // Starts disabled; PriAktualizaciMenu enables it from LzeTisknoutData.
            AXOdeslatMenuButton.BeginGroup = true;
            AXOdeslatMenuButton.Enabled = false;
            menuDokladu.Items.Add(AXOdeslatMenuButton);

            InfoMenuButton = new AXMenuButton(this, nameof(InfoMenuButton));
            InfoMenuButton.ImageName = "Info";
            InfoMenuButton.Caption = "Další informace";
            InfoMenuButton.BeginGroup = true;
            InfoMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar | AXControl.AXImageVisibilityEnum.Menu;
            InfoMenuButton.Enabled = true;

            InfoMenuButton.Clicked += InfoMenuButton_Clicked;
            menuDokladu.Items.Add(InfoMenuButton);

            TlacitkoPripominky = new AXMenuButton(this, "PripominkaMenuButton");
            TlacitkoPripominky.Caption = "Připomínka";
            TlacitkoPripominky.ImageName = "Bell";
            TlacitkoPripominky.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar | AXControl.AXImageVisibilityEnum.Menu;
            TlacitkoPripominky.Clicked += TlacitkoPripominky_Clicked;
            TlacitkoPripominky.Enabled = true;
            menuDokladu.Items.Add(TlacitkoPripominky);

            // The template menu and posting buttons are skipped for delivery notes in the build
            // named "KASA"; MenuSablon then stays null, which PriAktualizaciMenu tolerates.
            if (DataType != typeof(DodaciList) || Sestaveni.PrihlaseneSestaveni.Nazev != "KASA")
            {
                MenuSablon = new AXMenu(this, "SablonyMenu");
                MenuSablon.ImageName = "BringForward";
                MenuSablon.Caption = "Šablony";
                MenuSablon.BeginGroup = true;
                MenuSablon.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
                MenuSablon.Enabled = false;

                var domenu = new AXMenu(this, "sablony");
                domenu.Caption = "Načti z šablony";
                domenu.Enabled = true;
                MenuSablon.Items.Add(domenu);

                // Fills the "Načti z šablony" submenu once, at menu build time, from the template
                // cache.
                NactiMenuSablon(domenu);

                UlozitJakoSablonu = new AXMenuButton(this, nameof(UlozitJakoSablonu));
                UlozitJakoSablonu.Caption = "Uložit doklad jako šablonu";
                UlozitJakoSablonu.ImageName = "Save";
                UlozitJakoSablonu.Clicked += UlozitJakoSablon_Clicked; ;
                UlozitJakoSablonu.Enabled = true;
                MenuSablon.Items.Add(UlozitJakoSablonu);

                NastavitSablonu = new AXMenuButton(this, nameof(NastavitSablonu));
                NastavitSablonu.Caption = "Nastavit šablonu";
                NastavitSablonu.ImageName = "Template";
                NastavitSablonu.Clicked += NastavitSablonu_Clicked;
                NastavitSablonu.Enabled = true;
                MenuSablon.Items.Add(NastavitSablonu);

                menuDokladu.Items.Add(MenuSablon);

                // With Projekt2010 the method ends here, so the posting buttons, the pane check
                // boxes and both balance buttons are not created.
                if (SupervisorKlasikCore.Projekt2010)
                    return;

                // ZobrazovatTlacitkoZuctovat is a serialized setting read only here, so it affects
                // forms whose menu is generated after it is set.
                if (ZobrazovatTlacitkoZuctovat)
                {
                    tlacitkoZuctovat = PridejTlacitkoAkce("Zauctovat", tlacitkoZuctovat_Clicked);
                    tlacitkoZuctovat.ShortCut = "CtrlZ";
                    tlacitkoZuctovat.Caption = "Zaúčtovat";
                    tlacitkoZuctovat.ImageName = "Categories";

                    tlacitkoOductovat = PridejTlacitkoAkce("tlacitkoOductovat", tlacitkoOductovat_Clicked);
                    tlacitkoOductovat.Caption = "Odúčtovat";
                    tlacitkoOductovat.ImageName = "Cancel";
                }
            }

            // One check box per non-main pane, in serialization order; the pane name goes into Tag
            // for DetailMenu_Clicked and Checked starts from the pane's current visibility.
            var panely = Panes.Where(x => !x.IsMainPane).ToList();
            if (panely.Count > 0)
            {
                foreach (var item in panely.OrderBy(x => x.SerializationOrder))
                {
                    var mi = new AXMenuCheckBox(this, "AXPanelButton_" + item.Name);
                    mi.Caption = item.GetCaption();
                    mi.Tag = item.Name;                    
                    mi.Enabled = true;
                    mi.ImageName = item.ImageName;
                    mi.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
                    mi.Clicked += DetailMenu_Clicked;
                    mi.Checked = item.Visible;

                    menuDokladu.Items.Add(mi);
                }
            }


            // Saldokonto is offered for the same four invoice and advance types that dejoidsalda
            // recognises.
            if (DataType == typeof(FakturaVystavena) || DataType == typeof(FakturaDosla) ||
                DataType == typeof(ZalohaVystavena) || DataType == typeof(ZalohaDosla))
            {
                ZobrazitSaldoKonto = new AXMenuButton(this, nameof(ZobrazitSaldoSubjektu));
                ZobrazitSaldoKonto.ImageName = "spreadsheet/subtotal";
                ZobrazitSaldoKonto.Caption = "Zobraz saldokonto";
                ZobrazitSaldoKonto.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
                ZobrazitSaldoKonto.Enabled = true;
                ZobrazitSaldoKonto.BeginGroup = true;
                ZobrazitSaldoKonto.Clicked += ZobrazitSaldoKonto_Clicked;
                menuDokladu.Items.Add(ZobrazitSaldoKonto);
            }
            // The subject balance button is added for delivery notes, issued invoices, received
            // orders and offers.
            if (DataType == typeof(DodaciList) || DataType == typeof(FakturaVystavena) || DataType == typeof(ObjednavkaDosla) || DataType == typeof(Nabidka))
            {
                ZobrazitSaldoSubjektu = new AXMenuButton(this, nameof(ZobrazitSaldoSubjektu));
                ZobrazitSaldoSubjektu.ImageName = "business%20objects/bo_report";
                ZobrazitSaldoSubjektu.Caption = "Saldo subjektu";
                ZobrazitSaldoSubjektu.ImageVisibility = AXControl.AXImageVisibilityEnum.ToolBar;
                ZobrazitSaldoSubjektu.Enabled = true;
                ZobrazitSaldoSubjektu.Clicked += InfoMenuButton_Clicked1;  
                menuDokladu.Items.Add(ZobrazitSaldoSubjektu);
            }
        }

        /// <summary>
        /// Toggles the pane named in the clicked item's Tag. Showing a pane maximizes the window
        /// and remembers whether it had been small; hiding it restores a small window. Example: a
        /// normal window shows a pane, becomes maximized, and returns to normal when the pane is
        /// hidden again.
        /// </summary>
        private void DetailMenu_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem mi)
            {
                if (mi.Tag is string panelName)
                {
                    var panel = Panes.FirstOrDefault(x => x.Name == panelName);
                    if (panel != null)
                    {
                        if (!panel.Visible)
                        {
                            maleOknoPredNahledem = !Maximizied;
                            Maximizied = true;
                        }
                        panel.Visible = !panel.Visible;
                        if (!panel.Visible)
                        {
                            if (maleOknoPredNahledem)
                            {
                                Maximizied = false;
                            }
                            maleOknoPredNahledem = false;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the Oid of the ledger item linked to a received or issued invoice or advance;
        /// null when no item is linked or the document is of another type.
        /// </summary>
        private int? dejoidsalda()
        {
            if (Doklad is FakturaDosla faktura)
            {
                return faktura.PolozkaSalda?.Oid;
            }

            if (Doklad is FakturaVystavena vystavena)
            {
                return vystavena.PolozkaSalda?.Oid;
            }


            if (Doklad is ZalohaDosla zalohaDosla)                
                return zalohaDosla.PolozkaSalda?.Oid;


            if (Doklad is ZalohaVystavena zalohaVystavena)
            {
                return zalohaVystavena.PolozkaSalda?.Oid;
            }

            return default;
        }

        private void ZobrazitSaldoKonto_Clicked(object sender, EventArgs e)
        {
            var oid = dejoidsalda();
            // A lifted comparison: a null oid compares as not greater than zero, so nothing opens.
            if (oid > 0)
            {
                ChovaniAplikace.ZobrazData(typeof(PolozkaSaldokonta), dejoidsalda().Value);
            }
        }

        /// <summary>
        /// Runs the operational balance report, limits it to the document's subject (its Oid may be
        /// null) and shows the resulting window; nothing is shown when the run does not return that
        /// form type.
        /// </summary>
        private async void InfoMenuButton_Clicked1(object sender, EventArgs e)
        {
            var okno = await new SestavaSaldoOperativni().RunEx() as FormSestavaSaldoOperativni;
            okno?.NastavSubjekt(DokladSubjekt?.Oid);

            if (okno == null)
                return;
            okno.Show();
        }

        private void NastavitSablonu_Clicked(object sender, EventArgs e)
        {
            // Opens the current document's template for editing; PriAktualizaciMenu leaves this
            // item enabled even while the form is read-only.
            if (Doklad?.Sablona != null)
                ChovaniAplikace.OpravData(Doklad.Sablona.GetType(), Doklad.Sablona.Key);
        }

        private void AXSaveAndNewMenuButton_Clicked(object sender, EventArgs e)
        {
            UlozitAPoriditAsync();
        }


        /// <summary>
        /// Complaints are emailed through EmailHelper with the report named by their template and
        /// the supplier's email as recipient, whether to use the mail client coming from the
        /// appearance setting. Other documents go through the platform action "odeslidoc" with the
        /// default report in PDF. The wait form is hidden after either path.
        /// </summary>
        private async void OtevritPostovniKlient_Clicked(object sender, EventArgs e)
        {
            if (Doklad is Reklamace c)
            {
                var rep = Doklad.Sablona?.ReportDokladu?.Name;


                await EmailHelper.SendEmail(
                    new List<IBlokovaneCislo> { c },
                    new List<AXReport> { AplikaceHelper.DejReport(c, rep) },
                    new List<string> { c.DodavatelEmail },
                    null,
                    "pdf",
                    AplikaceHelper.NastaveniProgramuObsolote.Vzhled.EmailovyKlient != 0,
                    true);
            }
            else
            {
                await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction(
                   "odeslidoc",
                   Doklad,
                   AplikaceHelper.DejReport(Doklad, null),
                   "pdf",
                   false);
            }
            SupervisorCore.HideWaitForm();
        }

        private void OdeslatPresSmtp_Clicked(object sender, EventArgs e)
        {
            // Sends the focused document as PDF over SMTP only when one exists; the wait form is
            // hidden in both cases.
            if (Doklad is { } blokovaneCislo)
                AplikaceHelper.OdesliJakoPdfPresSMTP(blokovaneCislo);

            SupervisorCore.HideWaitForm();
        }

        private void TlacitkoMenuRychlyTisk_Clicked(object sender, EventArgs e)
        {
            // Quick print delegates to the document's own Vytisknout with a null argument.
            if (Doklad != null)
                Doklad.Vytisknout(null);
        }
        [AXSerializable]
        public bool ZobrazovatTlacitkoZuctovat { get => _ZobrazovatTlacitkoZuctovat; set => _ZobrazovatTlacitkoZuctovat = value; }
        bool _ZobrazovatTlacitkoZuctovat;

        AXMenuButton tlacitkoZuctovat;
        AXMenuButton tlacitkoOductovat;

        /// <summary>
        /// In display state the document is first locked, flagged as opened only for posting and
        /// switched to editing through Opravit before posting; if the lock fails a message is shown
        /// and nothing is posted. In any other state posting runs directly, and ZuctovatDoklad
        /// branches on StavEditace as it is at that point.
        /// </summary>
        private void tlacitkoZuctovat_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zobrazeni && this.Doklad is Doklad doklad)
            {
                if (doklad.ZablokujKOprave())
                {
                    doklad.OtevrenJenKZuctovani = true;
                    Opravit();
                    ZuctovatDoklad();
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Nepodařilo se zablokovat doklad k editaci.");
                }
            }
            else
            {
                ZuctovatDoklad();

            }
                
        }

        /// <summary>
        /// Same sequence as posting, except that a failed lock ends silently without a message.
        /// </summary>
        private void tlacitkoOductovat_Clicked(object sender, EventArgs e)
        {

            if (StavEditace == TypPraceSDatyEnum.Zobrazeni && this.Doklad is Doklad doklad)
            {
                if (doklad.ZablokujKOprave())
                {
                    doklad.OtevrenJenKZuctovani = true;
                    Opravit();
                    OductovatDoklad();
                }
            }
            else
            {
                OductovatDoklad();
            }
        }

        /// <summary>
        /// Posts the document in one of two ways. In display state it checks that the document is
        /// an accounting document and not yet posted, lifts ReadOnly on the data space, locks,
        /// posts, saves on success and always ends the edit. In creation or edit state it posts
        /// into the open edit without saving, after confirmation when entries already exist.
        /// </summary>
        private void ZuctovatDoklad()
        {
            bool vraceniPoZuctovani = false;


            if (this.Doklad is Doklad doklad)
            {
                // Set as soon as a document is present, so the Zúčtování tab is opened even after
                // the display-state messages; only a failed posting in edit state clears it.
                vraceniPoZuctovani = true;
                string msg = "";
                var result = true;

                if (this.StavEditace == TypPraceSDatyEnum.Zobrazeni)
                {


                    if (!doklad.JeUcetniDoklad)
                    {
                        SupervisorCore.ShowDialogMessage($"Není účetní doklad.");
                    }
                    else if (doklad.JeZuctovan)
                    {
                        SupervisorCore.ShowDialogMessage($"Doklad je již zúčtován.");
                    }
                    else
                    {
                        (DatovyProstor as AXSpace).ReadOnly = false;
                        // The lock must succeed before anything is changed; on failure the data
                        // space is simply made read-only again.
                        bool zapisan = doklad.ZablokujKOprave();
                        if (zapisan)
                        {

                            doklad.OtevrenJenKZuctovani = true;
                            result = doklad.ZuctujDoklad(ref msg);
                            if (result)
                            {                             
                                result = Ulozit();            
                            }

                            // Ends the edit whether the save succeeded or not; the flag is reset
                            // afterwards and any error message is shown last.
                            Prerusit(false);
                            doklad.OtevrenJenKZuctovani = false;
                            if (result == false)
                            {
                                SupervisorCore.ShowDialogMessage($"Chyba při zaúčtování:{Environment.NewLine} {msg}");
                            }                            
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při zaúčtování:{Environment.NewLine}Fakturu se nepodařilo zablokovat k editaci");
                        }
                        (DatovyProstor as AXSpace).ReadOnly = true;
                    }

                }
                else if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
                {
                    var ano = true;
                    // Posting replaces existing entries, so the user is asked first; answering No
                    // leaves the document unchanged but still focuses the entries tab.
                    if (doklad.UcetniZapisy.Any())
                    {
                        if (SupervisorCore.ShowDialogMessage($"Existující zúčtování bude stornováno.{Environment.NewLine}Pokračovat?", "Storno existujícíh zápisů", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                        {
                            ano = false;
                        }
                    }
                    if (ano)
                    {                       
                        if (doklad.ZuctujDoklad(ref msg) == false)
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při zaúčtování:{Environment.NewLine} {msg}");
                            vraceniPoZuctovani = false;
                        }
                    }
                }
            }

            if (vraceniPoZuctovani)
            {
                // Focuses the first accounting entry and selects the posting tab so the result is
                // visible.
                ObjectToBeFocused = new UrceniDat(typeof(UcetniZapis), 0);
                MainPane.SelectedTabCaption = "Zúčtování";
            }

            AktualizujMenu();
        }

        /// <summary>
        /// Removes the postings of the document. AutomatickyOductovano is cleared first so this
        /// counts as a manual unposting. In display state it refuses when there are no entries or
        /// any entry falls in a closed accounting month; otherwise it locks, unposts, saves and
        /// ends the edit. In creation or edit state it unposts only after the closed-month check
        /// and a confirmation, without saving.
        /// </summary>
        private void OductovatDoklad()
        {    
            if (this.Doklad is Doklad doklad)
            {
                doklad.AutomatickyOductovano = false;
                string msg = "";

                if (this.StavEditace == TypPraceSDatyEnum.Zobrazeni)
                {
                    if (doklad.UcetniZapisy.Count == 0)
                    {
                        SupervisorCore.ShowDialogMessage($"Doklad není zúčtován.");
                    }
                    else if (doklad.UcetniZapisy.Any(x => x.UcetniMesic.Uzavren))
                    {
                        // Names the first closed month found among the entries.
                        SupervisorCore.ShowDialogMessage($"Účetní měsíc {doklad.UcetniZapisy.FirstOrDefault(x => x.UcetniMesic.Uzavren)?.UcetniMesic} je již uzavřen.");
                    }
                    else
                    {
                        (DatovyProstor as AXSpace).ReadOnly = false;
                        bool zapisan = doklad.ZablokujKOprave();
                        if (zapisan)
                        {
                            doklad.OtevrenJenKZuctovani = true;

                            doklad.OductujDoklad();
                            // Saves right after unposting and then cancels the edit regardless of
                            // the result.
                            bool result = Ulozit();
                            Prerusit(false);
                            if (result == false)
                            {
                                SupervisorCore.ShowDialogMessage($"Chyba při odúčtování:{Environment.NewLine} {msg}");
                            }
                            doklad.OtevrenJenKZuctovani = false;
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při odúčtování:{Environment.NewLine}Fakturu se nepodařilo zablokovat k editaci");
                        }
                        (DatovyProstor as AXSpace).ReadOnly = true;
                    }
                }
                else if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
                {
                    var ano = true;
                    if (doklad.UcetniZapisy.Any())
                    {
                        if(doklad.JeUzavrenUcetniMesic)
                        {
                            SupervisorCore.ShowDialogMessage($"Účetní měsíc {doklad.UcetniZapisy.FirstOrDefault(x => x.UcetniMesic.Uzavren)?.UcetniMesic} je již uzavřen.");
                            ano = false;
                        }
                        else if (SupervisorCore.ShowDialogMessage($"Existující zúčtování bude stornováno.{Environment.NewLine}Pokračovat?", "Storno existujícíh zápisů", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                        {
                            ano = false;
                        }
                        // Without confirmation, or with a closed month, the existing entries stay
                        // untouched.
                        if (ano)
                            doklad.OductujDoklad();
                    }
                }
            }

            // These two steps run even when no document is focused.
            ObjectToBeFocused = new UrceniDat(typeof(UcetniZapis), 0);
            AktualizujMenu();
        }

        public virtual int DejPocetKopiiTiskuPoUlozeni()
        {
            // Copy count comes from the document's template; 0 when there is no document or
            // template, which disables printing after save.
            return Doklad?.Sablona?.PocetKopiiSestavyPoUlozeni ?? 0;
        }
        /// <summary>
        /// Printing after save is tied to creation state; derived forms can override it.
        /// </summary>
        public virtual bool TisknoutDokladPoUlozeni { get => this.StavEditace == TypPraceSDatyEnum.Zalozeni; }

        protected override void PoUlozit()
        {
            base.PoUlozit();

            // TisknoutDokladPoUlozeni is read after base.PoUlozit, so it sees the edit state the
            // base method leaves behind.
            if (TisknoutDokladPoUlozeni && DejPocetKopiiTiskuPoUlozeni() > 0)
            {
                SupervisorCore.ShowWaitWindow("Probíhá tisk ...");
                this.Vytisknout(true, DejPocetKopiiTiskuPoUlozeni(), false);
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// A data reload is handled by switching to display, and true is returned to the caller.
        /// </summary>
        public override bool OnDataReloading()
        {
            Zobrazit();
            return true;
        }

        /// <summary>
        /// Loads a document for editing by its number and series. Example: number 15 in series with
        /// Oid 3 builds Cislo = 15 AND Rada.Oid = 3. A null series does nothing.
        /// </summary>
        public void Opravit(long cislo, RadaDokladu rada)
        {
            if (rada != null)
            {
                var filtest = new BinaryOperator(nameof(BlokovaneCisloDokladu.Cislo), cislo) &
                    new BinaryOperator($"{nameof(BlokovaneCisloDokladu.Rada)}.{nameof(DatovyObjekt.Oid)}", rada.Oid);

                Nacti(filtest, TypPraceSDatyEnum.Oprava, true);
            }
        }

        public override void PoNacti()
        {
            // Only a document opened for editing is affected; PoriditInternal also calls PoNacti
            // but in creation state, where this block is skipped.
            if (StavEditace == TypPraceSDatyEnum.Oprava && Doklad is Doklad doklad)
            {
                // Any automatic accounting variant other than Ne unposts the document on opening.
                // The variant Pouze_již_zaučtované additionally marks a document that had entries
                // as automatically unposted and revalidates it before the unposting.
                if (doklad?.AutomatickeUctovani is var variantaUcetnihoDokladu && variantaUcetnihoDokladu != SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Ne)
                {
                    if (doklad is not null && variantaUcetnihoDokladu == SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Pouze_již_zaučtované)
                    {
                        if (doklad.UcetniZapisy.Any())
                        {
                            doklad.AutomatickyOductovano = true;
                            doklad.ForceObjectValidation();
                        }                        
                    }

                    doklad?.OductujDoklad();
                }
            }
            base.PoNacti();
        }

        /// <summary>
        /// Switches to creation state first, then picks the series: the given one with the given
        /// number, else the current document's series, else the only series for this type and the
        /// current year. When none applies, OknoPoriditPoZobrazeni is set and null returned.
        /// </summary>
        public override object Poridit(RadaDokladu rada = null, long cislo = 0, DatovyObjekt datakZkopirovani = null)
        {
           
            
            ZmenStavEditace(TypPraceSDatyEnum.Zalozeni);

            if (rada != null)
            {
                return PoriditInternal(rada, cislo);
            }

            else if (this.Doklad != null)
            {
                return PoriditInternal(this.Doklad.Rada, 0);
            }
            else if (RadaDokladu.PocetRadDokladu(ClassInfo.ClassType, UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DataSpace.Session) == 1)
            {
                rada = RadaDokladu.DejVychoziRadu(ClassInfo.ClassType,
                    UcetniRok.AktualniRok,
                    TypPraceSDatyEnum.Zalozeni,
                    DataSpace.Session);

                if (rada != null)
                    return PoriditInternal(rada);
            }

            OknoPoriditPoZobrazeni = true;

            return null;
        }

        public void PoriditAync(DatovyObjekt kzkopirovani)
        {
            

            // This starts a document in the current series when one is loaded and copies into it.
            // When that document is created, the single-series path below does not run.
            if (this.Doklad != null)
            {
                var novyDoklad = this.Poridit(this.Doklad.Rada) as DatovyObjekt;
                if (novyDoklad != null)
                {
                    if (kzkopirovani != null)
                        kzkopirovani.ZkopirujSe(novyDoklad);
                    return;
                }
            } 

            // Reached when no document was loaded or creating in its series returned null.
            ZmenStavEditace(TypPraceSDatyEnum.Zalozeni);

            // POZOR! Neni nutne se ptat Ano/Ne na poridit
            this.BezDialoguPorizeniPoZobrazeni = true;

            RadaDokladu rada = null;

            // A default series is taken only when exactly one series exists for this type and
            // current year.
            if (RadaDokladu.PocetRadDokladu(ClassInfo.ClassType, UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DataSpace.Session) == 1)
            {
                rada = RadaDokladu.DejVychoziRadu(ClassInfo.ClassType,
                    UcetniRok.AktualniRok,
                    TypPraceSDatyEnum.Zalozeni,
                    DataSpace.Session);
            }

            if (rada != null)
            {
                // Applies the default template's serialization before creation; PoriditInternal
                // then applies the series' own serialization, or the same default one.
                this.ZohledniSerializaciSablony(rada.SablonaDefault?.Serializace);

                DatovyObjekt novezalozenyDoklad = this.PoriditInternal(rada);

                if (kzkopirovani != null && novezalozenyDoklad != null)
                {
                    kzkopirovani.ZkopirujSe(novezalozenyDoklad);
                }
            }
            else
            {

                // Without a single series the choice is left to the user: a shown form runs the
                // Create action as if its button were clicked, while a hidden form clears the flag
                // again.
                if (IsShown == true)
                {
                    this.Akce_Clicked(this.TlacitkoPoridit, new EventArgs());
                }

                else
                {
                    this.BezDialoguPorizeniPoZobrazeni = false;
                }
            }
        }

        /// <summary>
        /// Creates a document in the default series for the given year; the number is used both to
        /// pick the series and as the requested document number.
        /// </summary>
        public DatovyObjekt Poridit(UcetniRok rok, int cislo)
        {
            System.Type newType = DataType;

            return this.PoriditInternal(RadaDokladu.DejVychoziRadu(newType, rok, TypPraceSDatyEnum.Zalozeni, DataSpace.Session, cislo), cislo);
        }

        /// <summary>
        /// Returns the new document or null. It refuses series where LzePoriditDoRady is false,
        /// applies serialization settings, reserves the next number when cislo is 0 or the given
        /// number otherwise, then replaces the collection's contents with the new document, focuses
        /// it, sets creation state and runs PoNacti.
        /// </summary>
        private DatovyObjekt PoriditInternal(RadaDokladu rada, long cislo = 0)
        {
            if (rada != null)
            {
                if (!LzePoriditDoRady(rada))
                    return null;

                if (rada?.Serializace != null)
                {
                    ZohledniSerializaciSablony(rada.Serializace);
                }
                else
                {
                    ZohledniSerializaciSablony(rada.SablonaDefault?.Serializace);
                }

                // A series from another session is refetched by Oid into the form's session, since
                // XPO objects from different sessions cannot be combined.
                if (rada.Session != this.DataSpace.Session)
                    rada = this.DataSpace.Session.GetObjectByKey<RadaDokladu>(rada.Oid);

                DatovyObjekt doklad = null;
                if (cislo == 0)
                {
                    doklad = BlokovaneCisloDokladu.Poridit(rada) as BlokovaneCisloDokladuBase;
                }
                else
                {
                    doklad = BlokovaneCisloDokladu.Poridit(rada, cislo) as BlokovaneCisloDokladuBase;
                }
                // Also null when the reserved object is not a BlokovaneCisloDokladuBase, because
                // of the as cast.
                if (doklad != null)
                {
                    this.BezDialoguPorizeniPoZobrazeni = true;
                    Collection.LoadingEnabled = false;
                    Form.DataLoadingEnabled = true;
                    // Clears before adding so the collection holds only the new document, which
                    // the Doklad property then returns.
                    Collection?.Collection?.Clear();
                    Collection.AddRange(new[] { doklad });
                    Collection.FocusedObject = doklad;
                    ZmenStavEditace(TypPraceSDatyEnum.Zalozeni);
                    PoNacti();
                    return doklad;
                }
            }
            return null;
        }

        /// <summary>
        /// Create, Edit and Display are enabled only in display state or with no state; save,
        /// save-variant and cancel items follow ReadOnly. Print and email follow LzeTisknoutData,
        /// balance buttons need a ledger Oid or a subject, and posting buttons need read rights on
        /// UcetniZapis.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (TlacitkoPoridit != null)
                TlacitkoPoridit.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni || StavEditace == TypPraceSDatyEnum.Zadny;
            if (TlacitkoOpravit != null)
                TlacitkoOpravit.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni || StavEditace == TypPraceSDatyEnum.Zadny;
            if (TlacitkoZobrazit != null)             
                TlacitkoZobrazit.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni || StavEditace == TypPraceSDatyEnum.Zadny;
            if (AXSaveAndCloseMenuButtonItem != null)
                AXSaveAndCloseMenuButtonItem.Enabled = !ReadOnly;
            if (AXSaveMenuButton != null)
                AXSaveMenuButton.Enabled = !ReadOnly;
            if (AXSaveAndCopyMenuButton != null)
                AXSaveAndCopyMenuButton.Enabled = !ReadOnly && NeKopirovatAttribute.JeKopirovaniPovoleno(DataType);
            if (AXSaveAndNewMenuButton != null)
                AXSaveAndNewMenuButton.Enabled = !ReadOnly;
            if (AXCancelMenuButton != null)
                AXCancelMenuButton.Enabled = !ReadOnly;
            if (MenuSablon != null)
            {
                // The template menu itself stays enabled so NastavitSablonu can be reached; every
                // other item inside follows ReadOnly.
                MenuSablon.Enabled = true;
                foreach (var item in MenuSablon.Items)
                {
                    if (item != NastavitSablonu)
                        item.Enabled = !ReadOnly;
                }
            }
            if (TlacitkoMenuTiskSVyberem != null)
            {
                TlacitkoMenuTiskSVyberem.Enabled = Doklad != null;
            }
            if (TlacitkoMenuRychlyTisk != null)
            {
                TlacitkoMenuRychlyTisk.Enabled = LzeTisknoutData;
            }

            if (AXOdeslatMenuButton != null)
            {
                AXOdeslatMenuButton.Enabled = LzeTisknoutData;
            }

            if (ZobrazitSaldoKonto != null)
            {
                ZobrazitSaldoKonto.Enabled = dejoidsalda() > 0;
            }

            if (ZobrazitSaldoSubjektu != null)
            {
                ZobrazitSaldoSubjektu.Enabled = DokladSubjekt != null;
            }

            // Posting buttons are updated only for Doklad documents whose DataType is not
            // ObecnyUcetniDoklad; otherwise they keep their previous state.
            if (this.Doklad is Doklad d && d.DataType != typeof(ObecnyUcetniDoklad))
            {

                bool? zuctFormSpr1 = this.DatovyProstor?.MaPravoKDatum<UcetniZapis>(RightEnum.Read);
                // A null answer from the data space counts as no right.
                bool zuctFormSpr =zuctFormSpr1 == true;


                if (tlacitkoZuctovat != null)
                {
                    tlacitkoZuctovat.Enabled = zuctFormSpr;

                }

                if (tlacitkoOductovat != null)
                {
                    // Unposting additionally requires the document to be posted.
                    tlacitkoOductovat.Enabled = zuctFormSpr && (d?.JeZuctovan ?? false);
                }
            }

        }

        /// <summary>
        /// Returns the legal subject of a Doklad or the customer of a Zakazka, and null for any
        /// other object. Null is also returned when the document's session is disposed or reading
        /// the property throws ObjectDisposedException, so menu updates on a closing form do not
        /// fail.
        /// </summary>
        public Subjekt DokladSubjekt
        {
            get
            {
                var doklad = this.Doklad;

                if (IsPersistentDisposed(doklad))
                    return null;

                if (doklad is Doklad dokl)
                {
                    try
                    {
                        return dokl.PravniSubjekt;
                    }
                    catch (ObjectDisposedException)
                    {
                        return null;
                    }
                }
                else if (doklad is Zakazka zakazka)
                {
                    try
                    {
                        return zakazka.Odberatel;
                    }
                    catch (ObjectDisposedException)
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Detects a disposed object by reading its Session and catching ObjectDisposedException; a
        /// null object counts as not disposed.
        /// </summary>
        private static bool IsPersistentDisposed(PersistentBase persistent)
        {
            if (persistent == null)
                return false;

            try
            {
                _ = persistent.Session;
                return false;
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }




        /// <summary>
        /// True only for numbered documents. In display state printing is always allowed; in other
        /// states it is refused when the template requires printing after save or the document is
        /// an EET sale. Example: a new document whose template has TiskAzPoUlozeni set cannot be
        /// printed until saved and shown.
        /// </summary>
        public override bool LzeTisknoutData
        {
            get
            {
                if (Doklad is BlokovaneCisloDokladuBase blokovaneCislo)
                {
                    if (this.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                        return blokovaneCislo.Sablona?.TiskAzPoUlozeni != true && (blokovaneCislo as Doklad)?.JeTrzbaEET != true;
                    return true;
                }

                return false;
            }
        }

        public override void OnFocusedDataChanged()
        {
            base.OnFocusedDataChanged();
            // Menu states depend on the focused document, so they are refreshed on every focus
            // change.
            PriAktualizaciMenu();
        }

        /// <summary>
        /// After an OK/Cancel confirmation deletes every object in the collection from the session,
        /// saves asynchronously and closes the form once the save completes; an empty collection
        /// does nothing.
        /// </summary>
        public void Vymazat()
        {
            if (Collection.Count > 0)
            {
                if (SupervisorCore.ShowDialogMessage($"Data budou trvale odraněna. Přejete si pokračovat?", "Dotaz", AXDialogButtons.OkCancel) == AXDialogResultEnum.Ok)
                {
                    DataSpace.Session.Delete(Collection.Collection);

                    UlozitAsync((s, e) => Close());
                }
            }
        }

        /// <summary>
        /// Same filter as Opravit(long, RadaDokladu), but loads for display and takes an int
        /// number.
        /// </summary>
        public void Zobrazit(int cislo, RadaDokladu rada)
        {
            if (rada != null)
            {
                var filtest = new BinaryOperator(nameof(BlokovaneCisloDokladu.Cislo), cislo) &
                    new BinaryOperator($"{nameof(BlokovaneCisloDokladu.Rada)}.{nameof(DatovyObjekt.Oid)}", rada.Oid);

                Nacti(filtest, TypPraceSDatyEnum.Zobrazeni, true);
            }
        }

        /// <summary>
        /// Static, so shared by all forms; built once on first read and not cleared anywhere in
        /// this class, so templates added later are not listed until it is rebuilt.
        /// </summary>
        static Dictionary<Type, IList<(int id, string Nazev)>> _CacheSabonPodleTypu;
        public static Dictionary<Type, IList<(int id, string Nazev)>> CacheSabonPodleTypu
        {
            get
            {
                if (_CacheSabonPodleTypu == null)
                {
                    // The session only lives for the query; the cache keeps plain id and name
                    // tuples, not persistent objects.
                    using var session = SupervisorCore.GetSession();

                    _CacheSabonPodleTypu = new Dictionary<Type, IList<(int, string)>>();
                    foreach (var item in session.Query<SablonaDokladu>().Select(x => new { id = x.Oid, value = x.Nazev, typoid = x.TypDokladu.Oid }))
                    {
                        // Templates whose document type Oid is not positive are left out; the rest
                        // are grouped by the data type resolved from that Oid.
                        if (item.typoid > 0)
                        {
                            var typ = SupervisorKlasikCore.DejTypDat(item.typoid);

                            if (!_CacheSabonPodleTypu.TryGetValue(typ, out var sablony))
                            {
                                sablony = new List<(int, string)>();
                                _CacheSabonPodleTypu.Add(typ, sablony);
                            }

                            sablony.Add((item.id, item.value));
                        }
                    }
                }
                return _CacheSabonPodleTypu;
            }
        }


        /// <summary>
        /// The focused collection object when it is a numbered document, otherwise null; derived
        /// forms may override it.
        /// </summary>
        public virtual BlokovaneCisloDokladuBase Doklad
        {
            get
            {
                if (Collection != null && Collection.FocusedObject is BlokovaneCisloDokladuBase doklad)
                {
                    return doklad;
                }
                return null;
            }
        }

        public override bool IsCentered
        {
            get
            {
                return !this.SerializationInfo["Centered"] ? true : base.Centered;
            }
        }

        /// <summary>
        /// Set to true by Poridit when no series could be chosen for a new document.
        /// </summary>
        public bool OknoPoriditPoZobrazeni { get; set; }
    }
}
