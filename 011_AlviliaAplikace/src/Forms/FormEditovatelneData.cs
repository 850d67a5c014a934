/*
 * Base for forms that edit persistent records: it loads them into Collection by keys or by
 * criteria, decides the edit state (creating, editing, viewing or none) and maps that state onto
 * DataSpace.ReadOnly, DataSpace.Editable and the form's own ReadOnly. A load runs Nacti, then the
 * collection load (async or sync), then nacteno, then RozhodniOStavu (rights and record blocking),
 * then ZmenStavEditace and finally PoNacti. The fields nacitam, nacitamsestavem and
 * nacitamSeStavem carry the requested state across these steps. Saving goes through UlozitAsync
 * with a continuation handler, for example for save-and-close, save-and-create and copy. Session
 * object changes reach PriZmeneDat only while the form is shown.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace.Forms
{
    public abstract class FormEditovatelneData : FormData
    {
        #region Properties

        public override bool IsEditForm
        {
            get { return true; }
        }

        private IList _KategorieFiltru;
        private object _EditovanaKategorie;

        /// <summary>
        /// When true, QueryClose lets the form close without asking about unsaved changes.
        /// </summary>
        public bool IgnorovatNeulozenadata;

        private bool _RychlaEditace;
        private TypPraceSDatyEnum _StavEditace;

        /// <summary>
        /// State requested by the load in progress; nacteno reads it after an async load finishes,
        /// and GuessReadOnly reads it while nacitamsestavem is set.
        /// </summary>
        private TypPraceSDatyEnum nacitamSeStavem;
        /// <summary>
        /// Set from the start of a load until nacteno runs; a Nacti call made in that window does
        /// nothing.
        /// </summary>
        protected internal bool nacitam;
        /// <summary>
        /// Set for the whole load and state decision, so that GuessReadOnly answers from the
        /// requested state rather than from the base form.
        /// </summary>
        protected internal bool nacitamsestavem;
        /// <summary>
        /// True until the first PoNacti; while it is true, Nacti skips trying to reuse the records
        /// that are already loaded.
        /// </summary>
        private bool prvninacteni = true;

        /// <summary>
        /// Zobrazovat formulář hned po načtení. Na false pro vyvnitřnění (skrytí okna)
        /// </summary>
        [Parameter]
        public bool UkazPoNacteni { get; set; }


        /// <summary>
        /// Nastavit zda se nemá po otevření proces pořízení vyvolat okamžitě.
        /// </summary>
        public bool BezDialoguPorizeniPoZobrazeni { get; set; } = true;

        #endregion Properties

        public FormEditovatelneData(AXFormTask task = null) : base(task)
        {
        }

        public FormEditovatelneData(Type dataType, AXFormTask task = null) : base(dataType, task)
        {
        }

        /// <summary>
        /// Applies a layout serialization only before the form is first shown; blank or whitespace
        /// strings are ignored. The string becomes the current Serialization and is then loaded
        /// with LoadSetting.
        /// </summary>
        protected void ZohledniSerializaciSablony(string sablona)
        {
            if (!IsShown && !string.IsNullOrWhiteSpace(sablona))
            {
                var serializace = sablona == null ? this.DejSerializaciObjektu(null) : this.DejSerializaceObjektu(sablona);
                this.Serialization = serializace;
                LoadSetting(serializace, true);
            }
        }

        /// <summary>
        /// Subscribes to the session's ObjectChanged. BeforeDataSpaceRemoved unsubscribes, so the
        /// two must stay paired or a replaced data space would keep calling into this form.
        /// </summary>
        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            base.AfterDataSpaceSet(dataSpace);
            if (dataSpace != null)
                dataSpace.Session.ObjectChanged += PriZmeneDatBase;
        }

        public override AXSpace GetDefaultSpace()
        {
            var dp = new DatovyProstor(DataType, "karta");
            SupervisorCore.ShowTime("dataspace created");
            return dp;
        }

        protected override void BeforeDataSpaceRemoved(AXSpace dataSpace)
        {
            base.BeforeDataSpaceRemoved(dataSpace);
            if (dataSpace != null)
                dataSpace.Session.ObjectChanged -= PriZmeneDatBase;
        }

        /// <summary>
        /// Forwards changes only when the form is shown, not disposed and not inside a batch
        /// update.
        /// </summary>
        protected void PriZmeneDatBase(object sender, DevExpress.Xpo.ObjectChangeEventArgs e)
        {
            if (!IsBeingUpdated && !IsDisposed && IsShown)
            {
                PriZmeneDat(sender, e);
            }
        }
        /// <summary>
        /// By default only a Reset refreshes the caption and the menu; overrides can react to other
        /// change reasons.
        /// </summary>
        protected virtual void PriZmeneDat(object sender, DevExpress.Xpo.ObjectChangeEventArgs e)
        {
            if (e.Reason == DevExpress.Xpo.ObjectChangeReason.Reset)
            {
                UpdateCaption();
                PriAktualizaciMenu();
            }
        }

        public override IAXDataSource DefaultDataSource
        {
            get { return Collection; }
        }

        /// <summary>
        /// The caption is the focused DatovyObjekt's ThisString, or null when the focused object is
        /// something else; FormCiselnik forms keep their caption as it is.
        /// </summary>
        public void UpdateCaption()
        {
            if (IsDisposed)
                return;
            if (!(this is FormCiselnik))
            {
                if (FocusedDataObject is DatovyObjekt)
                    CaptionBase = ((DatovyObjekt)FocusedDataObject).ThisString;
                else
                    CaptionBase = null;
            }
        }

        /// <summary>
        /// Returns the whole loaded collection whatever reportName is.
        /// </summary>
        public override IList GetReportData(string reportName = null)
        {
            return this.Collection.Collection;
        }


        /// <summary>
        /// Adds a blank record directly, without the rights and series checks that Poridit makes.
        /// </summary>
        private void Pridat_Click(object sender, EventArgs e)
        {
            this.Collection.AddNew();
        }

        private void Aktualizovat_Click(object sender, EventArgs e)
        {
            this.ReloadData(false);
        }

        private void Ulozit_Click(object sender, EventArgs e)
        {
            UlozitAsync(null);
        }

        public override bool OnDataReloading()
        {
            return base.OnDataReloading();
        }

        protected override void OnBeforeLoaded(object sender, EventArgs e)
        {
            base.OnBeforeLoaded(sender, e);
        }

        /// <summary>
        /// Saves and closes only when Vymazat reports success.
        /// </summary>
        public void VymazatAZavrit()
        {
            if (Vymazat())
                UlozitAZavrit();
        }

        /// <summary>
        /// Does nothing unless a DatovyObjekt is focused; if the user refuses to discard changes,
        /// the view is not opened.
        /// </summary>
        public void PrerusitAZobrazit()
        {
            if (FocusedDataObject is DatovyObjekt)
            {
                if (Prerusit())
                    Zobrazit();
            }
        }




        /// <summary>
        /// Asks only when dotazNaNeulozenaData is set and changes exist; "No" keeps the data and
        /// returns false. Otherwise it discards the changes through DatovyProstor.Prerusit(false)
        /// and runs PoPrerusit. Without a DatovyProstor it only runs the hook and returns true.
        /// </summary>
        public bool Prerusit(bool dotazNaNeulozenaData = true)
        {
            if (DatovyProstor != null)
            {
                if (dotazNaNeulozenaData && DataSpace.ChangedObjectsExist)
                    if (SupervisorCore.ShowDialogMessage("Opravdu si přejete stornovat neuložená data?", "Dotaz na uložení",
                                                         AXDialogButtons.YesNo,
                                                         null) == AXDialogResultEnum.No)
                        return false;

                DatovyProstor.Prerusit(false);
            }
            PoPrerusit();
            return true;
        }

        /// <summary>
        /// Hook run after every completed cancel; empty by default.
        /// </summary>
        public virtual void PoPrerusit()
        {
        }

        /// <summary>
        /// Ověří, zda má uživatel právo pořídit doklad do dané číselné řady.
        /// </summary>
        /// <returns></returns>
        protected bool LzePoriditDoRady(RadaDokladu rada)
        {
            // Only a rights object of type PravaKBlokovanemuCisluDokladu can restrict series; any
            // other rights object, or null, allows creating. The result is tested as a bool and
            // also carries the Message that is shown on refusal.
            var pr = this.DataSpace.GetIAXObjectRights(DataType);
            if (pr is PravaKBlokovanemuCisluDokladu)
            {
                var result = ((PravaKBlokovanemuCisluDokladu)pr).PravoPoriditDoRady(rada);
                if (!result)
                {
                    SupervisorCore.ShowDialogMessage(result.Message, "");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the new record, or null when creating is refused or fails. For IBlokovaneCislo
        /// types the record is created in a number series; other types get a blank object from
        /// Collection.AddNew. Either way the form then switches to Zalozeni and runs PoNacti.
        /// </summary>
        public virtual object Poridit(RadaDokladu rada = null, long cislo = 0, DatovyObjekt dataKeZkopirovani = null)
        {
            // A top-level form with unsaved changes returns null without asking; nested forms skip
            // this check.
            if (!DataSpace.ChangedObjectsExist || IsNested)
            {
                var right = DataSpace.GetIAXObjectRights(DataType);
                if (right != null)
                {
                    // A null rights object means no restriction.
                    if (!right.HasDataRight(RightEnum.Create))
                    {
                        SupervisorCore.ShowDialogMessage("Nedostatečná práva", "");
                        return null;
                    }
                }

                if (!IsNested && Collection != null)
                {
                    Collection.UpdateData(true, false);
                }

                object newDataObject = null;

                // pokud existuje jen jedna rada na doklady, pak ji jen vezmeme (pokud nebude předána)
                if (typeof(IBlokovaneCislo).IsAssignableFrom(DataType))
                {

                    if (rada == null && RadaDokladu.PocetRadDokladu(ClassInfo.ClassType, UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DataSpace) == 1)
                        rada = RadaDokladu.DejVychoziRadu(ClassInfo.ClassType, UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DataSpace);

                    if (rada != null)
                    {
                        // A refused series shows its message and aborts before anything is
                        // created.
                        if (!LzePoriditDoRady(rada))
                            return null;

                        var dok = BlokovaneCisloDokladu.Poridit(DatovyProstor, DataType, rada, cislo);
                        newDataObject = dok;


                        // The series' own layout serialization takes effect only if the form is
                        // not shown yet.
                        if (dok?.Rada?.Serializace != null)
                        {
                            ZohledniSerializaciSablony(dok.Rada?.Serializace);
                        }


                        if (newDataObject != null)
                            Collection.AddRange(new[] { newDataObject });
                        else
                        {
                            SupervisorCore.ShowDialogMessage("Nepodařilo se založit data, zřejmě nebudou nastaveny číselné řady.", "");
                            return null;
                        }
                    }
                    else
                    {
                        // With no series passed and zero or several available, nothing is created
                        // here. A shown form fires the create request so a series can be chosen. A
                        // hidden form clears BezDialoguPorizeniPoZobrazeni so that AfterShown
                        // fires the request on first show. newDataObject stays null, yet the state
                        // still changes to Zalozeni.
                        if (IsShown)
                            Akce_Clicked(TlacitkoPoridit, new EventArgs());
                        else
                            BezDialoguPorizeniPoZobrazeni = false;
                    }

                }
                else
                {
                    newDataObject = Collection.AddNew();
                }

                // je to kopie jiných dat?
                if (dataKeZkopirovani != null)
                {
                    // Copies the source into the new record; skipped when creation produced no
                    // DatovyObjekt.
                    var obj = (newDataObject as DatovyObjekt);
                    if (obj != null)
                        dataKeZkopirovani.ZkopirujSe(obj);
                }

                // Zalozeni makes the data space writable and editable (see ZmenStavEditace) before
                // PoNacti refreshes the caption and raises PoNacteni.
                ZmenStavEditace(TypPraceSDatyEnum.Zalozeni);

                PoNacti();
                return newDataObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Null when there is no collection or when the focused object is not an IBlokovaneCislo.
        /// </summary>
        public IBlokovaneCislo DataSRadou
        {
            get
            {
                if (Collection != null && Collection.FocusedObject is IBlokovaneCislo)
                    return (IBlokovaneCislo)Collection.FocusedObject;
                else
                    return null;
            }
        }


        #region TlacitkoPridat, TlacitkoUlozit


        /// <summary>
        /// veStavu is the state requested by the clicked button.
        /// </summary>
        public delegate void ZadostOAkciHandler(object sender, TypPraceSDatyEnum veStavu);

        /// <summary>
        /// Asociuje na tlačítko a na navigační lištu.
        /// </summary>
        public event ZadostOAkciHandler ZadostOAkci;

        protected AXMenuCheckBox TlacitkoOpravit;
        protected AXMenuCheckBox TlacitkoPoridit;
        protected AXMenuButton TlacitkoZobrazit;

        /// <summary>
        /// TlacitkoOpravit or a null sender requests Oprava, TlacitkoZobrazit requests Zobrazeni
        /// and TlacitkoPoridit requests Zalozeni. With no subscribers nothing happens, and the
        /// check marks are not updated either.
        /// </summary>
        public void Akce_Clicked(object sender, EventArgs e)
        {
            if (ZadostOAkci != null)
            {
                if (sender == TlacitkoOpravit || sender == null)
                    ZadostOAkci(sender, TypPraceSDatyEnum.Oprava);
                if (sender == TlacitkoZobrazit)
                    ZadostOAkci(sender, TypPraceSDatyEnum.Zobrazeni);
                if (sender == TlacitkoPoridit)
                    ZadostOAkci(sender, TypPraceSDatyEnum.Zalozeni);

                ZaktualizujZasrknuti();
            }
        }

        /// <summary>
        /// The check marks mirror StavEditace; Zobrazeni and Zadny leave both buttons unchecked.
        /// </summary>
        protected void ZaktualizujZasrknuti()
        {
            if (TlacitkoPoridit != null)
                TlacitkoPoridit.Checked = StavEditace == TypPraceSDatyEnum.Zalozeni;

            if (TlacitkoOpravit != null)
                TlacitkoOpravit.Checked = StavEditace == TypPraceSDatyEnum.Oprava;
        }

        #endregion TlacitkoPridat, TlacitkoUlozit

        #region Data & Flags

        /// <summary>
        /// Stored through GetMemberValue/SetMemberValue so that changes reach OnObjectChanged,
        /// where a true value switches the form to Oprava.
        /// </summary>
        [AXBindable("RychlaEditace")]
        [AXSerializable]
        public bool RychlaEditace
        {
            get { return GetMemberValue<bool>("RychlaEditace", ref this._RychlaEditace); }
            set { SetMemberValue<bool>("RychlaEditace", value, ref this._RychlaEditace); }
        }

        #endregion Data & Flags

        /// <summary>
        /// Asks only when a writable data space has changes and IgnorovatNeulozenadata is false.
        /// Cancel keeps the form open, Yes returns the result of UlozitAZavrit, and No closes
        /// without saving.
        /// </summary>
        public override bool QueryClose()
        {
            if (DataSpace != null && !IgnorovatNeulozenadata && !DataSpace.ReadOnly && DataSpace.ChangedObjectsExist)
            {
                var res = SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Existují neuložené změny v datech.") + Environment.NewLine
                    + SupervisorCore.Translate("Přejete si tyto změny uložit?"), "Dotaz na uložení", AXDialogButtons.YesNoCancel);
                if (res == AXDialogResultEnum.Cancel)
                    return false;
                if (res == AXDialogResultEnum.Yes)
                    return UlozitAZavrit();
            }
            return true;
        }

        public void NovyRadekJakoKopieAktualnihoRadku()
        {
            // nejprve je nutné uložit provedené změny, aby se nenakopírovaly i neuložené
            UlozitAsync(new EventHandler(kopie)) ;
        }

        /// <summary>
        /// Runs as the continuation of the save. A type marked as not copyable stops here silently.
        /// Declining the confirmation closes the form. Confirming creates a new record, copies the
        /// focused one into it, focuses the first record and leaves the form in Zalozeni.
        /// </summary>
        internal void kopie(object sender, EventArgs e)
        {
            if (FocusedDataObject is DatovyObjekt focused)
            {

                if (!NeKopirovatAttribute.JeKopirovaniPovoleno(focused.GetType()))
                    return;

                if (SupervisorCore.ShowDialogMessage("Opravdu si přejete vytvořit kopii dat - " + focused.ThisString?.Trim(20) + "?", "", AXDialogButtons.YesNo)
                        == AXDialogResultEnum.Yes)
                {
                    SuspendLayout();
                        // Pending state must be discarded first, because Poridit returns null
                        // while a top-level form has unsaved changes.
                        DatovyProstor.Prerusit(false);
                    var newDataObject = Poridit();

                    // kopíruj data - pokud se založil doklad
                    if ((newDataObject as DatovyObjekt) != null)
                        focused.ZkopirujSe(newDataObject as DatovyObjekt);

                    Collection?.SetFocusedObjectFirstFromCollection();
                    // Unlocks explicitly in case ZmenStavEditace was skipped because Poridit
                    // returned nothing.
                    DataSpace.ReadOnly = false;
                    StavEditace = TypPraceSDatyEnum.Zalozeni;

                    ResumeLayout(false);
                }
                else
                    Close(true);
            }
        }

        /// <summary>
        /// The view opens only after the save continuation runs.
        /// </summary>
        public void UlozitAZobrazitAsync()
        {
            UlozitAsync(new EventHandler((s, e) => Zobrazit()));
        }

        /// <summary>
        /// Saves with no continuation, so the form keeps its current state.
        /// </summary>
        public void UlozitAOpravitAsync()
        {
            UlozitAsync(null);
        }

        public void UlozitAPoriditAsync(string hlaska = null)
        {
            // The continuation turns editing off and discards the session state so that Poridit's
            // unsaved-changes check passes, then creates the record behind a wait window.
            UlozitAsync(new EventHandler((s, e) =>
            {
                DatovyProstor.Editable = false;
                DatovyProstor.Prerusit(false);

                SupervisorCore.ShowWaitWindow("Zakládám nové data ...");

                this.Poridit();

                SupervisorCore.HideWaitForm();
            }));
        }


        /// <summary>
        /// Synchronous variant: Opravit runs only if Ulozit returns true.
        /// </summary>
        public void UlozitAOpravit()
        {
            if (Ulozit())
                Opravit();
        }

        public virtual bool UlozitAZavrit()
        {
            // The return value is that of UlozitAsync; the form closes later, in the continuation,
            // through PredejHodnotuAZavriSe(false).
            return UlozitAsync(new EventHandler((s, e) => PredejHodnotuAZavriSe(false)));
        }

        protected override void OnClosed(object sender, EventArgs e)
        {
            base.OnClosed(sender, e);
        }


        /// <summary>
        /// Runs after every load or create. OnDataLoaded is raised only when no other data load is
        /// counted. Clearing prvninacteni lets later Nacti calls reuse the loaded records, and Show
        /// runs when UkazPoNacteni is set.
        /// </summary>
        public virtual void PoNacti()
        {
            UpdateCaption();
            if (IsDataLoadingCounter == 0)
                OnDataLoaded();

            if (PoNacteni != null)
                PoNacteni(this, new EventArgs());

            prvninacteni = false;

            if (UkazPoNacteni)
            {
                Show();
            }
        }
        public event EventHandler PoNacteni;


        /// <summary>
        /// A null key array does nothing; otherwise the keys are loaded for viewing asynchronously.
        /// </summary>
        public virtual void ZobrazitAsync(params object[] keys)
        {
            if (keys != null)
            {
                Zobrazit(keys.ToList(), true);
            }
        }

        /// <summary>
        /// Same as ZobrazitAsync, but the load is synchronous.
        /// </summary>
        public virtual void Zobrazit(params object[] keys)
        {
            if (keys != null)
            {
                Zobrazit(keys.ToList(), false);
            }
        }

        /// <summary>
        /// Always loads asynchronously.
        /// </summary>
        public void Opravit(params object[] keys)
        {
            if (keys != null)
            {
                Opravit(keys.ToList(), true);
            }
        }

        public void Opravit(object key, bool async)
        {
            Opravit(new object[] { key }.ToList(), async);
        }

        /// <summary>
        /// Takes the objects as given, with no query, rights check or blocking. Setting StavEditace
        /// goes through OnObjectChanged into ZmenStavEditace, and ReadOnly is forced to false after
        /// PoNacti.
        /// </summary>
        public void OpravitNested(params object[] objects)
        {
            Collection.AddRange(objects.ToList());
            StavEditace = TypPraceSDatyEnum.Oprava;
            PoNacti();
            ReadOnly = false;
        }

        /// <summary>
        /// Like OpravitNested, but in view state, and the menu is refreshed explicitly.
        /// </summary>
        public void ZobrazitNested(params object[] objects)
        {
            Collection.AddRange(objects.ToList());
            StavEditace = TypPraceSDatyEnum.Zobrazeni;
            PoNacti();
            AktualizujMenu();
        }

        public object EditovanaKategorie
        {
            get { return _EditovanaKategorie; }
            set { _EditovanaKategorie = value; }
        }

        public IList KategorieFiltru
        {
            get { return _KategorieFiltru; }
            set { _KategorieFiltru = value; }
        }

        /// <summary>
        /// Loads by criteria in the requested state. Any pending session changes are discarded
        /// without asking. A call made while a load is in progress is ignored.
        /// </summary>
        protected virtual void Nacti(DevExpress.Data.Filtering.CriteriaOperator criteria, TypPraceSDatyEnum veStavu, bool async = true)
        {
            // The template layout from the "serializacesablony" parameter is applied before
            // loading, while the form may still be hidden.
            var serializace = Parameters.TryGetParameter<string>("serializacesablony");
            if (!string.IsNullOrWhiteSpace(serializace))
            {
                ZohledniSerializaciSablony(serializace);
            }

            if (!nacitam)
            {
                DatovyProstor.Prerusit(false);
                // The read-only flag is preset only before any state has been set; later on,
                // ZmenStavEditace in nacteno sets it.
                if (StavEditace == TypPraceSDatyEnum.Zadny)
                    DataSpace.ReadOnly = veStavu == TypPraceSDatyEnum.Zobrazeni;

                nacitam = true;
                nacitamsestavem = true;

                // The predicate evaluates the criteria in memory against objects that are already
                // loaded.
                var pred = criteria.CreatePredicate(DataSpace, Collection.ClassInfo, false);

                bool vseOnoveMaClico = false;

                nacitamSeStavem = veStavu;

                // On later loads, if every DatovyObjekt already in the collection matches the
                // criteria, each one is reloaded from the store and the collection is kept without
                // a new query. Example: a form holding key 5 that is asked for key 5 only reloads
                // that record. The first non-matching item stops the loop and triggers a full
                // load, and so does a collection with no DatovyObjekt.
                if (!prvninacteni && Collection?.Data != null)
                {
                    var data = Collection.Data;

                    foreach (var item in Collection)
                    {
                        if (item is DatovyObjekt)
                        {
                            if (pred(item))
                            {
                                vseOnoveMaClico = true;

                                // hack aby se nepoužila lokální cache
                                Collection.Data = null;
                                DataSpace.Reload(new IAXObject[] { (DatovyObjekt)item });
                            }
                            else
                            {
                                vseOnoveMaClico = false;
                                break;
                            }
                        }
                    }

                    if (vseOnoveMaClico)
                    {
                        // Restores the data saved before the per-item reloads cleared it.
                        Collection.Data = data;
                        // EVENTEM: Imituje nacteni novych jinak se v nacteno nevolaji fokusy
                        nacteno(this, new EventArgs());
                        return;
                    }
                    else if (Collection != null && Collection.Data != null)
                        Collection.Data = null;
                }

                nacitamSeStavem = veStavu;

                // The prefetch list applies only to an AXCollection.
                if (Collection is AXCollection)
                    ((AXCollection)Collection).Props2Prefetch = GetPrefetch(veStavu);

                // Async loads call nacteno when they finish; sync loads call it right away.
                if (async)
                    Collection.LoadAsync(criteria, nacteno);
                else
                {
                    Collection.Load(criteria);
                    // EVENTEM: Imituje nacteni novych jinak se v nacteno nevolaji fokusy
                    nacteno(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Vrací seznam vlastností, které se mají při načtení dat v daném stavu dotáhnout předem.
        /// </summary>
        protected virtual List<string> GetPrefetch(TypPraceSDatyEnum veStavu)
        {
            // By default nothing is prefetched.
            return new List<string>();
        }

        /// <summary>
        /// Metoda slouží jako předefinice pro metodu místo shodění focusu pomocí Collection.SetFocusedObjectFirstFromCollection();
        /// </summary>
        public virtual void NastavPoziciVKolekciPoNacteni()
        {
            // Called from nacteno after every load.
            Collection.SetFocusedObjectLastFromCollectionAndDeleteRest();
        }

        /// <summary>
        /// Ignored once the form is disposed, since an async load can finish late. RozhodniOStavu
        /// may lower Oprava to Zobrazeni. Its message is kept in MessageAfterShown. nacitamsestavem
        /// is cleared only after the state is applied, so GuessReadOnly answers from the requested
        /// state until then.
        /// </summary>
        private void nacteno(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                nacitam = false;

                NastavPoziciVKolekciPoNacteni();

                var hlaska = (string)null;
                var stav = RozhodniOStavu(nacitamSeStavem, out hlaska);
                ZmenStavEditace(stav);
                PoNacti();

                if (hlaska != null)
                    MessageAfterShown = hlaska;

                nacitamsestavem = false;

                this.ResumeLayout(false);
            }
        }

        public override void AfterShown()
        {
            // IsShown is read before base.AfterShown, so a false value marks the first show.
            var fs = IsShown;
            base.AfterShown();

            if (IsNested)
            {
                // A nested form takes over its creator form's edit state.
                var pf = Interaction?.Creator?.Form as FormEditovatelneData;
                if (pf != null)
                    this.ZmenStavEditace(pf.StavEditace);
            }

            // Fires the create request that Poridit deferred while the form was hidden.
            if (!fs && !BezDialoguPorizeniPoZobrazeni)
            {
                Akce_Clicked(TlacitkoPoridit, new EventArgs());
            }
        }

        /// <summary>
        /// Acts only for Oprava: each IBlokovaneCislo in the collection is blocked for editing. The
        /// first failure builds a message from a separate session's blocking record, giving who and
        /// when ("?" when unknown), and returns false. An exception is logged with its text put in
        /// the message, and the method returns true, so editing goes on.
        /// </summary>
        protected bool Zablokuj(TypPraceSDatyEnum seStavem, out string hlaska)
        {
            try
            {
                hlaska = null;
                if (seStavem == TypPraceSDatyEnum.Oprava)
                {
                    foreach (var o in Collection.Collection)
                    {
                        var bc = o as IBlokovaneCislo;
                        if (bc != null)
                        {
                            if (!BlokovaneCisloDokladu.ZablokujKOprave(bc))
                            {

                                using (var ss = SupervisorCore.GetSession())
                                {
                                    var zablokovaningO = ss.Query<BlokovaneCisloDokladu>()
                                        .Where(x => x.Cislo == bc.Cislo && x.Rada.Oid == bc.Rada.Oid).FirstOrDefault();

                                    var zablokovaningKym = zablokovaningO?.UzivatelBlokace?.ThisString ?? "?";

                                    // The day.month. hour:minute format gives an empty string when
                                    // there is no blocking record.
                                    var zablokovaningKdy = $"{zablokovaningO?.DatumBlokace:dd.MM. HH:mm}" ?? "";
                                    hlaska = $"Doklad blokuje jiný uživatel ({zablokovaningKym} - {zablokovaningKdy}) a data budou pouze zobrazena. ";

                                    return false;
                                }


                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                hlaska = "Nepodařilo se zablokovat doklad k editaci - " + e.Message;
                SupervisorCore.LogException(e, LogSeverityEnum.Hint);
                return true;
            }


            return true;
        }


        /// <summary>
        /// Only Oprava is checked. Each saved record must grant the edit right, and any refusal
        /// returns Zobrazeni. Next, blocking must succeed, or the result is again Zobrazeni. Other
        /// states pass through unchanged, because Zablokuj does nothing for them.
        /// </summary>
        protected virtual TypPraceSDatyEnum RozhodniOStavu(TypPraceSDatyEnum seStavem, out string hlaska)
        {
            hlaska = null;
            if (seStavem == TypPraceSDatyEnum.Oprava)
            {
                foreach (IAXPersistentObject item in Collection)
                {
                    var x = this.DataSpace.GetIAXObjectRights(DataType);
                    if (x != null && !item.IsNew)
                    {
                        var res = x.HasDataRight(RightEnum.Edit, null, item);
                        if (res != null)
                        {

                            // Each record overwrites the message, so the last record's text is
                            // kept even when the right is granted, and the caller then shows it.
                            hlaska = res.Message; // Předávaný z HasDataRight(...)
                            
                            if (!res)
                            {
                                if(hlaska == null && ZobrazovatInformativniHlasukONedostatecnychPravech)
                                    hlaska = "Nedostatečná práva k editaci.\r\nData budou pouze zobrazena!";

                                return TypPraceSDatyEnum.Zobrazeni;
                            }
                        }
                    }
                }
            }

            var cf = Zablokuj(seStavem, out string confHlaska);
            if(!cf)
            {
                hlaska = confHlaska;
                return TypPraceSDatyEnum.Zobrazeni;
            }

            return seStavem;
        }

        /// <summary>
        /// Overrides return false to drop the default text; a message supplied by the rights check
        /// is still shown.
        /// </summary>
        public virtual bool ZobrazovatInformativniHlasukONedostatecnychPravech { get => true; }


        /// <summary>
        /// While a load is running, Zalozeni and Zobrazeni count as read-only and Oprava does not.
        /// </summary>
        public override bool? GuessReadOnly()
        {
            if (nacitamsestavem)
                return nacitamSeStavem == TypPraceSDatyEnum.Zalozeni || nacitamSeStavem == TypPraceSDatyEnum.Zobrazeni;
            return base.GuessReadOnly();
        }

        /// <summary>
        /// Sets KeysToPrefetch and builds an In condition on the key property; for example keys [3,
        /// 7] give Key In (3, 7). Without a collection or key property, nothing is loaded, but
        /// KeysToPrefetch is still set.
        /// </summary>
        protected void Nacti(IList proKlice, TypPraceSDatyEnum seStavem, bool async = true)
        {
            var classinfo = Collection?.ClassInfo;
            this.DatovyProstor.KeysToPrefetch = proKlice;
            if (classinfo?.KeyProperty != null)
                Nacti(new DevExpress.Data.Filtering.InOperator(classinfo.KeyProperty.Name, proKlice), seStavem, async);
        }

        /// <summary>
        /// Načte data pro opravu
        /// </summary>
        public virtual void Opravit(IList klice, bool async = true)
        {
            Nacti(klice, TypPraceSDatyEnum.Oprava, async);
        }

        public virtual void Zobrazit(IList klice, bool async = true)
        {
            Nacti(klice, TypPraceSDatyEnum.Zobrazeni, async);
        }

        public virtual IAXInteractive Zobrazit()
        {
            // A FormCiselnik re-applies its current serialization and returns itself instead of
            // opening a separate view.
            if (this is FormCiselnik)
            {
                this.ChangeSerialization(this.Serialization, true);
                return this;
            }

            // Opens the focused record's key through ChovaniAplikace, passing this form as the
            // "inform" parameter.
            return ChovaniAplikace.ZobrazData(DataType, this, FocusedDataObject.Key,
                new NamedParameter { Name = "inform", Value = this });
        }

        /// <summary>
        /// When the focused object is already loaded in this data space, the state is decided in
        /// place, and any message is shown even when editing is allowed. An object that is not
        /// loaded is reloaded by its key asynchronously. With no focused DatovyObjekt, the state is
        /// Zadny.
        /// </summary>
        public virtual void Opravit()
        {
            if (FocusedDataObject is DatovyObjekt)
            {
                var dataO = (DatovyObjekt)FocusedDataObject;
                // existují data
                if (DatovyProstor.GetLoadedObjects().Contains(dataO))
                {
                    var hlaska = (string)null;
                    if (RozhodniOStavu(TypPraceSDatyEnum.Oprava, out hlaska) == TypPraceSDatyEnum.Oprava)
                    {
                        DataSpace.ReadOnly = false;
                        StavEditace = TypPraceSDatyEnum.Oprava;
                    }
                    if (hlaska != null)
                        SupervisorCore.ShowDialogMessage(hlaska);
                }
                else
                    // dotáhnou se chybějící data
                    Opravit(FocusedDataObject.Key);
            }
            else
                StavEditace = TypPraceSDatyEnum.Zadny;
        }

        /// <summary>
        /// Setting it raises OnObjectChanged, which runs ZmenStavEditace and AktualizujMenu.
        /// </summary>
        [AXBindable("StavEditace")]
        public TypPraceSDatyEnum StavEditace
        {
            get { return GetMemberValue<TypPraceSDatyEnum>("StavEditace", ref this._StavEditace); }
            set
            {
                SetMemberValue<TypPraceSDatyEnum>("StavEditace", value, ref this._StavEditace);
            }
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // A true RychlaEditace, whether newly set or after a reset, forces Oprava.
            if (e.IsResetOrPropertyName("RychlaEditace") && RychlaEditace)
            {
                StavEditace = TypPraceSDatyEnum.Oprava;
            }


            if (e.IsPropertyChanged("StavEditace"))
            {
                ZmenStavEditace(StavEditace);
                AktualizujMenu();
            }

            if (e.IsReset)
            {
                AktualizujMenu();
            }
            base.OnObjectChanged(sender, e);
        }


        /// <summary>
        /// Zobrazeni or Zadny makes the data space and the form read-only and not editable.
        /// Zalozeni or Oprava makes them writable and editable. The state is stored last.
        /// </summary>
        protected void ZmenStavEditace(TypPraceSDatyEnum doStavu)
        {
            var stav = doStavu == TypPraceSDatyEnum.Zobrazeni || doStavu == TypPraceSDatyEnum.Zadny;

            if (DataSpace != null)
            {
                DataSpace.ReadOnly = stav;
                DataSpace.Editable = doStavu == TypPraceSDatyEnum.Zalozeni || doStavu == TypPraceSDatyEnum.Oprava;
            }

            this.ReadOnly = stav;
            StavEditace = doStavu;
        }
    }
}
