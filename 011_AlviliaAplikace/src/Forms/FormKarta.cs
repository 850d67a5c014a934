/*
 * Shows one data record on a "card" form and keeps its toolbar in step with the form's state:
 * read-only or editable, nested or top-level, and the current user's rights. Init creates the
 * backing collection and starts the form read-only, then GenerujMenu builds the toolbar once. A
 * nested card gets delete, OK and save-and-close buttons; a top-level card gets the full edit,
 * save, print and e-mail set. PriAktualizaciMenu and the change and reload handlers then switch
 * buttons on and off from ReadOnly, StavEditace and the DataSpace's change state. Previous and
 * Next move the grid of the FormData that opened this card and open the newly focused record.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Newtonsoft.Json;
using Alvilia.Komunikace;
using DevExpress.XtraGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Views.Base;
using System.Threading.Tasks;
using System.Net.Mail;
using DevExpress.XtraGrid.Columns;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Forms
{
    public class FormKarta : FormEditovatelneData
    {
        /// <summary>
        /// Direction passed to PohniSe: Predchozi moves the creator's grid to the previous row,
        /// Dalsi to the next row.
        /// </summary>
        public enum SmerPohybuKartyEnum
        {
            Predchozi,
            Dalsi
        }

        /// <summary>
        /// Backing field for ZobrazovatTlacitkoNova. It defaults to false, so GenerujMenu creates
        /// no New button unless the property is set.
        /// </summary>
        bool _ZobrazovatTlacitkoNova;
        protected AXMenuButton UlozitANovaMenuButton;
        public AXMenuButton EditovatMenuButton;
        AXMenuButton PoriditMenuButton;
        /// <summary>
        /// Backing field for the default of ZobrazovatNavigaci. It is true, so the Previous and
        /// Next buttons are enabled unless a subclass overrides the property.
        /// </summary>
        private bool _ZobrazovatNavigaci = true;
        protected AXMenuButton UlozitANovaKopieMenuButton;
        protected AXMenuButton UlozitAZavritMenuButton;
        protected AXMenuButton UlozitMenuButton;
        AXMenuButton PrerusitMenuButton;
        /// <summary>
        /// The Editace submenu, recreated on every GenerujMenu call. AktualizujNavigaciKarty adds
        /// its buttons here, so it must run after this menu exists.
        /// </summary>
        public AXMenu ToolbarEditace;


        public FormKarta(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// All after-shown work is delegated to ChovaniDat, with this form passed in.
        /// </summary>
        public async override Task AfterShownAsync() => await ChovaniDat.AfterShownAsync(this);

        public FormKarta(Type dataType, AXFormTask task) : base(dataType, task)
        {
        }

        /// <summary>
        /// Reports TypTridaPrvni as this form's serialization distinction for every data type.
        /// </summary>
        public override Serializace.TypSerializaceEnum DejRozliseni() => Serializace.TypSerializaceEnum.TypTridaPrvni;

        public override bool PredTiskem()
        {
            // Only DatovyObjekt records get their non-aggregated links refreshed before the base
            // print preparation runs; other objects go straight to base.PredTiskem.
            if (FocusedDataObject is DatovyObjekt dataObject)
                dataObject.AktualizujNeagregovaneVazby();

            return base.PredTiskem();
        }

        /// <summary>
        /// A first save moves a newly created record from Zalozeni to Oprava. The caption and
        /// navigation then treat it as an existing record.
        /// </summary>
        protected override void PoUlozit()
        {
            // The base runs while StavEditace is still Zalozeni, so any base post-save logic still
            // sees the record as newly created.
            base.PoUlozit();

            if (StavEditace == TypPraceSDatyEnum.Zalozeni)
                StavEditace = TypPraceSDatyEnum.Oprava;
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
        }


        protected override void Init()
        {
            // The collection is bound to the form's "DataSource" member with LoadingEnabled off,
            // and it gets the form's ClassInfo so that it describes the same persistent class.
            Collection = new AXCollection(this, "DataSource") {LoadingEnabled = false};
            Collection.ClassInfo = ClassInfo;
            Add(Collection);

            // The form starts read-only. PriAktualizaciMenu treats ReadOnly as browse mode:
            // Editovat and New are enabled, and all save and Storno buttons are disabled.
            ReadOnly = true;

            // base.Init runs after the collection is added and ReadOnly is set, so base
            // initialization already sees both.
            base.Init();
        }

        protected override void PriZmeneDat(object sender, ObjectChangeEventArgs e)
        {
            base.PriZmeneDat(sender, e);
            // Only a change to the Aktivni property of a Pripominka refreshes the reminder button
            // and requests validation; other objects and properties skip this block.
            if (e.Object is Pripominka && e.Reason == ObjectChangeReason.PropertyChanged && e.PropertyName == "Aktivni")
            {
                AktualizujTlacitkoPripominky();
                RequestValidation();
            }

            // Any property change enables Save, even if PriAktualizaciMenu disabled it. It stays
            // on until OnDataReloading or the next menu update sets it again.
            if (e.Reason == ObjectChangeReason.PropertyChanged)
            {
                if (UlozitMenuButton != null)
                {
                    UlozitMenuButton.Enabled = true;
                }
            }
        }

        public override string GetCaption()
        {
            // Top-level forms use the base caption; only nested cards build their caption from the
            // record.
            if (!IsNested)
                return base.GetCaption();

            // In the Zadny state with no record, or with a record whose text is blank, the caption
            // is the "create data" text from the metadata. Otherwise it is the record's ToString,
            // which is an empty string for null.
            if (StavEditace == TypPraceSDatyEnum.Zadny)
                if (FocusedDataObject == null || string.IsNullOrWhiteSpace(FocusedDataObject.ToString()))
                    return Cestina.DejTextZalozeniDat(DataSourceMetadata);

            return $"{FocusedDataObject}";
        }

        public override bool OnDataReloading()
        {
            // After a reload, Save is enabled only while the DataSpace still holds changed
            // objects. The first object of the collection is then focused.
            bool retVal = base.OnDataReloading();
            if (UlozitMenuButton != null)
                UlozitMenuButton.Enabled = DataSpace.ChangedObjectsExist;
            Collection.SetFocusedObjectFirstFromCollection();
            return retVal;
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            // Focus is set before the base handler runs, so the base code already sees the first
            // object as focused.
            Collection.SetFocusedObjectFirstFromCollection();
            base.OnAfterLoaded(sender, e);
        }

        public override void OnFocusedDataChanged()
        {
            // The selection-changed notification runs before AktualizujMenu, so the buttons
            // reflect the newly focused record.
            base.OnFocusedDataChanged();
            OnSelectedDataObjectsChanged();
            AktualizujMenu();
        }

        /// <summary>
        /// Nested-mode buttons, created once by GenerujMenu. NestedOKButton is captioned Vymazat
        /// and deletes the focused object; NestedCancelButton is captioned OK and hands the value
        /// back.
        /// </summary>
        AXButtonDataField NestedOKButton;
        AXButtonDataField NestedCancelButton;

        /// <summary>
        /// True when the focused object is a DatovyObjekt and either the data type has no rights
        /// object, or its rights grant Delete on that object. For example, a record whose type has
        /// no rights object gives true.
        /// </summary>
        bool pravavymazu => FocusedDataObject is DatovyObjekt && (DataSpace.GetIAXObjectRights(DataType) is not {} rights || (bool)rights.HasDataRight(RightEnum.Delete, null, FocusedDataObject));

        public override bool QueryClose()
        {
            // Nested cards close at once without consulting base.QueryClose.
            if (IsNested)
                return true;

            return base.QueryClose();
        }

        /// <summary>
        /// Bindable and serializable. Reads and writes go through GetMemberValue and
        /// SetMemberValue, and the value decides whether GenerujMenu adds the New button.
        /// </summary>
        [AXBindable("ZobrazovatTlacitkoNova"), AXSerializable]
        public bool ZobrazovatTlacitkoNova
        {
            get => GetMemberValue(nameof(ZobrazovatTlacitkoNova), ref _ZobrazovatTlacitkoNova);
            set => SetMemberValue(nameof(ZobrazovatTlacitkoNova), value, ref _ZobrazovatTlacitkoNova);
        }

        public override void GenerujMenu()
        {


            // Nested mode builds the Karta > Editace menu with a single save-and-close button. Its
            // caption becomes "Uložit a převzít" when the form is used as a lookup.
            if (IsNested)
            {
                // The null checks keep repeated GenerujMenu calls from adding the nested buttons a
                // second time.
                if (NestedOKButton == null)
                {
                    NestedOKButton = new AXButtonDataField(this, "DeleteButton")
                    {
                        Caption = "Vymazat",
                        CanBeSerialized = false
                    };

                    NestedOKButton.Clicked += NestedOKButton_Clicked;
                    Add(NestedOKButton);
                }
                if (NestedCancelButton == null)
                {
                    NestedCancelButton = new AXButtonDataField(this, "CancelButton")
                    {
                        Caption = "OK",
                        CanBeSerialized = false
                    };
                    NestedCancelButton.Clicked += NestedCancelButton_Clicked;
                    Add(NestedCancelButton);
                }


                AXMenu mnuSeznam = new AXMenu(this, "Seznam") { Caption = "Karta" };

                ToolBar.Items.Add(mnuSeznam);
                ToolbarEditace = new AXMenu(this, "Seznam") { Caption = "Editace", AllowMinimize = false };

                mnuSeznam.Items.Add(ToolbarEditace);

                UlozitAZavritMenuButton = new AXMenuButton(this)
                {
                    ImageName = "SaveAndClose",
                    Caption = FormJakoHledacek ? "Uložit a převzít" : "Uložit a zavřít",
                    Visible = true,
                    ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer
                };
                // Uses the same handler as NestedCancelButton, so save-and-close here calls
                // PredejHodnotuAZavriSe(true) and hands the value back.
                UlozitAZavritMenuButton.Clicked += NestedCancelButton_Clicked;
                ToolbarEditace.Items.Add(UlozitAZavritMenuButton);
            }
            else
            {
                // Top-level toolbar order: optional New, Editovat, save-and-close, save,
                // save-and-new, save-and-copy, Storno, then the print group when it is enabled.
                AXMenu mnuSeznam = new AXMenu(this, "Seznam") { Caption = "Karta" };

                ToolBar.Items.Add(mnuSeznam);
                ToolbarEditace = new AXMenu(this, "Seznam") { Caption = "Editace", AllowMinimize = false };

                mnuSeznam.Items.Add(ToolbarEditace);

                if (ZobrazovatTlacitkoNova)
                {
                    PoriditMenuButton = new AXMenuButton(this)
                    {
                        ImageName = "New"
                    };
                    // The caption comes from the collection's metadata when it has any, otherwise
                    // it is the generic "Nový".
                    if (Collection.DataSourceMetadata != null)
                        PoriditMenuButton.Caption = Cestina.DejTextZalozeniDat(Collection.DataSourceMetadata);
                    else
                        PoriditMenuButton.Caption = "Nový";

                    PoriditMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer;
                    PoriditMenuButton.ShortCut = "F4";
                    PoriditMenuButton.Clicked += newAXAddMenuButton_Click;
                    ToolbarEditace.Items.Add(PoriditMenuButton);
                }

                EditovatMenuButton = new AXMenuButton(this)
                {
                    ImageName = "Pen",
                    Caption = "Editovat",
                    BeginGroup = true,
                    ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer
                };
                EditovatMenuButton.Clicked += newAXEditMenuButton_Click;
                ToolbarEditace.Items.Add(EditovatMenuButton);

                UlozitAZavritMenuButton = new AXMenuButton(this)
                {
                    ImageName = "SaveAndClose",
                    Caption = "Uložit a zavřít",
                    ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer
                };
                UlozitAZavritMenuButton.Clicked += SaveAndCloseMenuButton_Clicked;
                ToolbarEditace.Items.Add(UlozitAZavritMenuButton);

                UlozitMenuButton = new AXMenuButton(this)
                {
                    ImageName = "Save",
                    Caption = "Uložit",
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                };
                UlozitMenuButton.Clicked += newAXSaveMenuButton_Click;
                ToolbarEditace.Items.Add(UlozitMenuButton);

                UlozitANovaMenuButton = new AXMenuButton(this)
                {
                    ImageName = "SaveAndNew",
                    Caption = "Uložit a nová",
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                };
                UlozitANovaMenuButton.Clicked += SaveAndNewMenuButton_Clicked;
                ToolbarEditace.Items.Add(UlozitANovaMenuButton);

                UlozitANovaKopieMenuButton = new AXMenuButton(this)
                {
                    ImageName = "SaveAll",
                    Caption = "Uložit a kopie",
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                };
                UlozitANovaKopieMenuButton.Clicked += addAndCopyMenuButton_Clicked;
                ToolbarEditace.Items.Add(UlozitANovaKopieMenuButton);

                PrerusitMenuButton = new AXMenuButton(this)
                {
                    ImageName = "Undo",
                    Caption = "Storno",
                    ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer
                };
                PrerusitMenuButton.Clicked += newAXCancelMenuButton_Clicked;
                ToolbarEditace.Items.Add(PrerusitMenuButton);

                // The print group exists only when ZobrazovateToolbarTisku is set. Print and
                // e-mail start disabled and are enabled by PriAktualizaciMenu.
                if (ZobrazovateToolbarTisku)
                {
                    TiskMenuButton = new AXMenuButton(this)
                    {
                        ImageName = "PrintDialog",
                        Caption = "Tisknout",
                        BeginGroup = true,
                        ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer,
                        Enabled = false
                    };
                    TiskMenuButton.Clicked += newAXPrintMenuButton_Click;
                    ToolbarEditace.Items.Add(TiskMenuButton);

                    // The e-mail menu is added only for data types that implement IBlokovaneCislo.
                    // It offers two actions: open the mail client, or send over SMTP.
                    if (typeof(IBlokovaneCislo).IsAssignableFrom(DataType))
                    {
                        AXOdeslatMenuButton = MenuOdeslaniEmailu.Vytvor(this, "Odeslat e-mailem", OtevritPostovniKlient_Clicked, OdeslatPresSmtp_Clicked);
                        AXOdeslatMenuButton.BeginGroup = true;
                        AXOdeslatMenuButton.Enabled = false;

                        ToolbarEditace.Items.Add(AXOdeslatMenuButton);
                    }

                    InfoMenuButton = new AXMenuButton(this, "InfoMenuButton")
                    {
                        ImageName = "Info",
                        Caption = "Další informace",
                        BeginGroup = true,
                        ImageVisibility = AXControl.AXImageVisibilityEnum.Any,
                        Enabled = true
                    };
                    InfoMenuButton.Clicked += InfoMenuButton_Clicked;
                    ToolbarEditace.Items.Add(InfoMenuButton);

                    TlacitkoPripominky = new AXMenuButton(this, "PripominkaMenuButton")
                    {
                        Caption = "Připomínka",
                        ImageName = "Bell",
                    };
                    
                    TlacitkoPripominky.Clicked += TlacitkoPripominky_Clicked;
                    TlacitkoPripominky.Enabled = true;
                    TlacitkoPripominky.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
                    ToolbarEditace.Items.Add(TlacitkoPripominky);
                }
            }

            // Runs for both modes, but it adds Previous and Next only when the card is opened from
            // a FormData grid of the same data type.
            AktualizujNavigaciKarty();
        }

        /// <summary>
        /// The e-mail menu; it stays null unless GenerujMenu created it.
        /// </summary>
        public AXMenu AXOdeslatMenuButton;

        private async void OtevritPostovniKlient_Clicked(object sender, EventArgs e)
        {
            // Only a Zakazka is sent. Its report is built and the "odeslidoc" action runs with the
            // "pdf" format. The wait form is hidden afterwards in every case, including when
            // nothing was sent.
            if (FocusedDataObject is Zakazka zak)
            {
                var spis = zak;
                var reports = AplikaceHelper.DejReport(spis, null);
                await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", new object[] { FocusedDataObject, reports, "pdf", false });
            }

            SupervisorCore.HideWaitForm();
        }

        private void OdeslatPresSmtp_Clicked(object sender, EventArgs e)
        {
            // SMTP sending happens only for a Zakazka with a non-blank KontaktniEmail. The wait
            // form is hidden even when nothing was sent.
            if (FocusedDataObject is Zakazka zak && !string.IsNullOrWhiteSpace(zak.KontaktniEmail))
            {
                var spis = zak;
                AplikaceHelper.OdesliJakoPdfPresSMTP(spis, null, true);
            }

            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Called from PriZmeneDat and PriAktualizaciMenu; returns at once when the reminder button
        /// was never created.
        /// </summary>
        internal void AktualizujTlacitkoPripominky()
        {
            if (TlacitkoPripominky == null)
                return;
        }

        public AXMenuButton TlacitkoPripominky;
        private void TlacitkoPripominky_Clicked(object sender, EventArgs e)
        {
            if (FocusedDataObject is DatovyObjekt dataObject)
            {
                // When the user has a reminder, it is made active, the button is checked, and the
                // reminder opens nested for editing. A null reminder leaves everything unchanged.
                var pripominka = dataObject.DejPripominkuUzivatele();
                
                if (pripominka != null)
                {
                    pripominka.Aktivni = true;
                    TlacitkoPripominky.Checked = true;
                    ChovaniAplikace.OpravData(TlacitkoPripominky, typeof(Pripominka),
                        pripominka,
                        new NamedParameter() { Name = "isNested", Value = true });
                }
            }
        }

        private void AktualizujNavigaciKarty()
        {
            // Navigation needs a state other than Zadny and a creator form that is a FormData
            // showing the same DataType, because PohniSe moves that form's grid.
            if (StavEditace != TypPraceSDatyEnum.Zadny && Interaction?.Creator?.Form is FormData &&
                 (Interaction.Creator.Form as FormData).DataType == DataType)
            {
                // The buttons are created once; later calls, such as those after a StavEditace
                // change, only refresh Enabled.
                if (PredchoziButton == null)
                {
                    PredchoziButton = new AXMenuButton(this)
                    {
                        ImageName = "Prev",
                        Caption = "Předchozí",
                        BeginGroup = true,
                        ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer,
                        Enabled = true
                    };
                    PredchoziButton.Clicked += PrevMenuButton_Clicked;
                    ToolbarEditace.Items.Add(PredchoziButton);
                }

                if (DalsiButton == null)
                {
                    DalsiButton = new AXMenuButton(this)
                    {
                        ImageName = "Next",
                        Caption = "Další",
                        ImageVisibility = AXControl.AXImageVisibilityEnum.ForContainer,
                        Enabled = true
                    };
                    DalsiButton.Clicked += NextMenuButton_Clicked;
                    ToolbarEditace.Items.Add(DalsiButton);
                }

                // Both buttons follow ZobrazovatNavigaci, which subclasses may override.
                PredchoziButton.Enabled = ZobrazovatNavigaci;
                DalsiButton.Enabled = ZobrazovatNavigaci;
            }
        }

        AXMenuButton PredchoziButton;
        AXMenuButton DalsiButton;

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);

            // A reset or a StavEditace change re-runs the navigation setup, so the buttons appear
            // once the state leaves Zadny.
            if (e.IsResetOrPropertyName("StavEditace"))
            {
                AktualizujNavigaciKarty();
            }
        }

        /// <summary>
        /// Virtual, so a subclass can turn navigation off; the default comes from
        /// _ZobrazovatNavigaci, which is true.
        /// </summary>
        protected virtual bool ZobrazovatNavigaci => _ZobrazovatNavigaci;

        private void EditovatMenuButton_Clicked(object sender, EventArgs e)
        {
            Close(true, false);
        }

        public AXMenuButton InfoMenuButton;

        private void InfoMenuButton_Clicked(object sender, EventArgs e)
        {
            // Opens the AXGUID editor nested, and only when a record is focused.
            if (FocusedDataObject != null)
                ChovaniAplikace.OpravData(InfoMenuButton, typeof(AXGUID),
                        new NamedParameter() { Name = "isNested", Value = true });
        }


        private void newAXPrintMenuButton_Click(object sender, EventArgs e)
        {
            Vytisknout(false, 1, false);
        }

        private void NestedCancelButton_Clicked(object sender, EventArgs e)
        {
            PredejHodnotuAZavriSe(true);
        }

        private void NestedOKButton_Clicked(object sender, EventArgs e)
        {
            // Deletes the focused object only when it is an IAXPersistentObject, then closes. Any
            // other object leaves the form open.
            if (Collection != null && Collection.FocusedObject is IAXPersistentObject persistent)
            {
                persistent.Delete();
                Close(true, false);
            }
        }

        private void SaveAndCloseMenuButton_Clicked(object sender, EventArgs e)
        {
            UlozitAZavrit();
        }

        private void CategoryViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
            {
                // Toggles the category display of Tabulka.
                if (Tabulka.CategoryVisible)
                    Tabulka.CategoryVisible = false;
                else Tabulka.CategoryVisible = true;
            }
        }

        /// <summary>
        /// This handler and the two below switch Tabulka's viewer type. Each does nothing when
        /// Tabulka is null.
        /// </summary>
        private void CalendarViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
                Tabulka.ViewerControlType = AXViewerControlType.Calendar;
        }

        private void TreeViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
                Tabulka.ViewerControlType = AXViewerControlType.Tree;
        }

        private void GridViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
                Tabulka.ViewerControlType = AXViewerControlType.Grid;
        }

        /// <summary>
        /// First and Last navigate within this form's own Collection, unlike Previous and Next,
        /// which move the creator's grid.
        /// </summary>
        private void LastMenuButton_Clicked(object sender, EventArgs e)
        {
            Collection.Navigate(this, new NavigationEventArgs()
            {NavigationType = AXListDataSource.NavigationTypeEnum.Last});
        }

        private void NextMenuButton_Clicked(object sender, EventArgs e)
        {
            PohniSe(SmerPohybuKartyEnum.Dalsi, StavEditace);
        }

        /// <summary>
        /// In Zobrazeni the grid moves at once. In Oprava it moves only after Ulozit returns true,
        /// so a failed save keeps the user on the current record. Any other state, such as
        /// Zalozeni, moves nothing.
        /// </summary>
        private void PohniSe(SmerPohybuKartyEnum veSmeru, TypPraceSDatyEnum veStavu)
        {
            if (Interaction.Creator != null && Interaction.Creator.Form is FormData form)
            {
                if (form.Tabulka != null)
                {
                    if (veStavu == TypPraceSDatyEnum.Zobrazeni ||
                        (veStavu == TypPraceSDatyEnum.Oprava && Ulozit()))
                    {
                        // Moves the focused view of the creator's grid, not this form's
                        // collection.
                        if (veSmeru == SmerPohybuKartyEnum.Dalsi)
                            form.Tabulka.FocusedView.MoveNext();
                        else
                            form.Tabulka.FocusedView.MovePrev();

                        // In browsing state the record is shown with ZobrazData, in editing state
                        // it is opened with OpravData; nothing opens when the grid has no focused
                        // row after the move.
                        if (form.Tabulka.FocusedDataObject != null && veStavu == TypPraceSDatyEnum.Zobrazeni)
                            ChovaniAplikace.ZobrazData(DataType, DataType, form.Tabulka.FocusedDataObject.Key,
                                new NamedParameter() { Name = "inform", Value = this });
                        else if (form.Tabulka.FocusedDataObject != null)
                            ChovaniAplikace.OpravData(DataType, DataType, form.Tabulka.FocusedDataObject.Key, new NamedParameter() { Name = "inform", Value = this });
                    }
                }
            }
        }

        private void PrevMenuButton_Clicked(object sender, EventArgs e)
        {
            PohniSe(SmerPohybuKartyEnum.Predchozi, StavEditace);
        }

        private void FirstMenuButton_Clicked(object sender, EventArgs e)
        {
            Collection.Navigate(this, new NavigationEventArgs()
            {NavigationType = AXListDataSource.NavigationTypeEnum.First});
        }

        private void SaveAndNewMenuButton_Clicked(object sender, EventArgs e)
        {
            // Poridit is handed to UlozitAsync as its callback instead of being called directly,
            // so creating the new record is left to the save.
            UlozitAsync(delegate
            {
                Poridit();
            });
        }

        public override bool IsCentered
        {
            get
            {
                // A Centered value that was explicitly serialized wins. Otherwise nested cards are
                // not centered and top-level cards are.
                if (SerializationInfo["Centered"])
                    return Centered;

                if (IsNested)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Nested cards are centered on their parent.
        /// </summary>
        public override bool IsParentCentered => IsNested;


        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            // A nested card enables delete when it is editable and the rights allow it. Example:
            // ReadOnly false and no rights object gives pravo null, so delete is enabled.
            if (IsNested)
            {
                if (NestedOKButton != null)
                {
                    bool enabled = !ReadOnly;
                    if (DataType != null)
                    {
                        // A null DataSpace also leaves pravo null, which counts as permission.
                        var rights = DataSpace?.GetIAXObjectRights(DataType);
                        var pravo = rights?.HasDataRight(RightEnum.Delete, null,
                            Collection.FocusedObject);
                        enabled = enabled && (pravo is null || (bool)pravo);
                    }

                    NestedOKButton.Enabled = enabled;
                }
            }
            else
            {
                // On a top-level card, print, e-mail and report design are enabled at every menu
                // update.
                if (TiskMenuButton != null)
                    TiskMenuButton.Enabled = true;
                if (AXOdeslatMenuButton != null)
                    AXOdeslatMenuButton.Enabled = true;

                if (NavrhTiskoveSestavyMenuButton != null)
                    NavrhTiskoveSestavyMenuButton.Enabled = true;

                // Editovat and New are enabled only in read-only mode, and all save and Storno
                // buttons only in edit mode. UlozitANovaMenuButton is set twice, both times to the
                // same value.
                if (EditovatMenuButton != null)
                    EditovatMenuButton.Enabled = ReadOnly;
                if (PoriditMenuButton != null)
                    PoriditMenuButton.Enabled = ReadOnly;
                if (UlozitANovaMenuButton != null)
                    UlozitANovaMenuButton.Enabled = !ReadOnly;
                if (UlozitAZavritMenuButton != null)
                {
                    // The top-level button is created with the fixed "Uložit a zavřít" caption, so
                    // the lookup caption is applied here.
                    if (FormJakoHledacek)
                        UlozitAZavritMenuButton.Caption = "Uložit a převzít";
                    UlozitAZavritMenuButton.Enabled = !ReadOnly;
                }

                if (UlozitMenuButton != null)
                    UlozitMenuButton.Enabled = !ReadOnly;
                if (UlozitANovaMenuButton != null)
                    UlozitANovaMenuButton.Enabled = !ReadOnly;
                if (UlozitANovaKopieMenuButton != null)
                    UlozitANovaKopieMenuButton.Enabled = !ReadOnly;
                // Delete needs both the pravavymazu rights check and an editable form.
                if (VymazatMenuButton != null)
                    VymazatMenuButton.Enabled = pravavymazu && !ReadOnly;
                if (PrerusitMenuButton != null)
                    PrerusitMenuButton.Enabled = !ReadOnly;

                AktualizujTlacitkoPripominky();
            }
        }

        private void newAXCancelMenuButton_Clicked(object sender, EventArgs e)
        {
            PrerusitClicked();
        }

        /// <summary>
        /// Virtual, so a subclass can change what Storno does. The default cancels and returns to
        /// display.
        /// </summary>
        protected virtual void PrerusitClicked()
        {
            PrerusitAZobrazit();
        }

        private void newAXDeleteMenuButton_Clicked(object sender, EventArgs e)
        {
            VymazatAZavrit();
        }

        private void addAndCopyMenuButton_Clicked(object sender, EventArgs e)
        {
            // The copy is made only after Ulozit succeeds; if the save fails, the current row
            // stays unchanged.
            if (Ulozit())
                NovyRadekJakoKopieAktualnihoRadku();
        }

        private void newAXEditMenuButton_Click(object sender, EventArgs e)
        {
            // Any message left pending by Opravit is shown after it returns.
            Opravit();
            ShowMessageIfAny();
        }

        private void newAXAddMenuButton_Click(object sender, EventArgs e)
        {
            Poridit();
        }

        private void newAXSaveMenuButton_Click(object sender, EventArgs e)
        {
            UlozitAOpravitAsync();
        }

        public override ICollection<IAXDataDescription> SelectedDataObjects
        {
            get
            {
                // Returns a new collection on each call, holding zero items or the single focused
                // object.
                Collection<IAXDataDescription> polecko = new Collection<IAXDataDescription>();
                if (FocusedDataObject != null)
                    polecko.Add(FocusedDataObject);
                return polecko;
            }
        }

        /// <summary>
        /// Serialized with the form; no code here reads it.
        /// </summary>
        [AXSerializable]
        public bool MaTiskoveSestavy { get; set; }
    }
}
