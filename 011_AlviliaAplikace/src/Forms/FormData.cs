/*
 * Base for forms that show one persistent data type in a viewer table, with lookup mode,
 * filtering, saving, deleting, printing and a generated ribbon-style menu. The data type comes
 * from the constructor or an override of GetDataTypeBase, and GetDataType swaps it for the type
 * that extends it in metadata. OnRunning reads form parameters into three filters and the lookup
 * flag, and the Collection setter pushes those filters into a newly assigned data source, so they
 * work whichever comes first. Table, collection and lookup flag are linked by their setters, which
 * move event handlers and the ActAsLookUp flag along with each assignment. GenerujMenu builds the
 * toolbar once the form is loaded, and PriAktualizaciMenu later adjusts captions, enabled states
 * and visibility from the form's current state.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Besides its base form, the class serves as a data provider whose Data is the focused record
    /// and whose FieldName is null; selection and focus changes of the table and collection are
    /// re-raised as this form's own events.
    /// </summary>
    public abstract class FormData : FormKlasik, IAXDataSelectionProvider, IAXFocusedDataProvider, IAXDataProvider
    {
        #region fields
        private bool _ZobrazovatToolbarEditace;
        private bool _ZobrazovateToolbarAkce;
        string _NazevFiltruHledacku = "Filtr hledáčku";
        CriteriaOperator _FiltrHledacku;
        private CriteriaOperator _FiltrVazeb;

        bool _FormJakoHledacek;

        /// <summary>
        /// When set, a FormKniha or FormCiselnik is hidden instead of closed, both when closing and
        /// after passing a value on.
        /// </summary>
        public bool NezavirejForm;
        /// <summary>
        /// Source of focus events; it always holds the same object as Collection, because the
        /// Collection setter assigns both.
        /// </summary>
        private FocusedDataDataSource _Data;

        /// <summary>
        /// Callback stored by UlozitAsync and called once by savedcallback after a successful
        /// asynchronous save, then cleared.
        /// </summary>
        private EventHandler PoUlozeniCallback;
        /// <summary>
        /// True from the start of an asynchronous save until savedcallback runs; UlozitAsync
        /// returns its negation.
        /// </summary>
        private bool ukladam = false;
        /// <summary>
        /// Cleared by ReloadAfterRequested before it decides whether to reload.
        /// </summary>
        public bool ReloadRequested = false;
        /// <summary>
        /// Backing field of DocasnyFiltr, kept even while no collection exists so the Collection
        /// setter can apply it later.
        /// </summary>
        private CriteriaOperator _Criteria;

        AXViewerControl _Tabulka;
        AXListDataSource _Collection;
        Type DelayedDataType;
        AXMenu _ToolBarHlavniPage;
        AXMenu _AkceMenu;
        AXMenu _AkceGroup;

        protected AXMenuButton SynchronizaceWinKlasik;

        bool _ZobrazovatTlacitkoVymazu = true;
        bool _ZobrazovateToolbarTisku = true;

        private Type _DataType;
        public AXMenuButton VymazatMenuButton;
        protected AXMenu EditaceToolbar;
        public AXMenu FiltrovatMenuButton;
        protected AXMenu ToolBarNastaveni = null;

        protected AXMenuButton ExportTabulkyMenuButton;
        protected AXMenuButton TisknoutMenuButton;
        protected AXMenu TisknoutMenu;
        protected AXMenuButton NavrhTiskoveSestavyMenuButton;
        protected AXMenuButton UlozitNastaveniMenuButton;
        protected AXMenuButton TiskMenuButton;

        AXMenuItem DetailMenu;
        AXMenuButton ZavritMenuButton;
        AXMenuButton AktualizovatMenuButton;
        AXMenuButton OrientaceMenuButton;

        #endregion fields

        #region properties
        public string NazevFiltruHledacku
        {
            get { return _NazevFiltruHledacku; }
            set { _NazevFiltruHledacku = value; }
        }
        #endregion properties

        public ArrayList SelectedDataKeys = new ArrayList();

        public bool ZobrazovateToolbarTabulky = true;
        public bool ZobrazovateSyncWinKlasik = true;

        #region behavior
        /// <summary>
        /// Leaves the data type null unless a subclass overrides GetDataTypeBase.
        /// </summary>
        public FormData(AXFormTask task = null)
            : base(task)
        {
        }

        public FormData(Type dataType, AXFormTask task = null)
            : base(task)
        {
            _DataType = dataType;
        }

        /// <summary>
        /// In lookup mode a field counts as sensitive when the member named by the first segment of
        /// its path carries SensitiveAttribute; e.g. "Adresa.Mesto" is checked as member "Adresa".
        /// A null field name becomes "", which finds no member, so the check falls through to the
        /// base.
        /// </summary>
        public override bool IsSensitive(IAXDataProvider component)
        {
            if (FormJakoHledacek)
            {
                XPClassInfo xPClassInfo = this.ClassInfo;
                string nazev = (component.FieldName ?? "");
                nazev = nazev.Split('.').FirstOrDefault();
                if (xPClassInfo.FindMember(nazev)?.HasAttribute(typeof(SensitiveAttribute)) ?? false)
                {
                    return true;
                }
            }
            return base.IsSensitive(component);
        }

        /// <summary>
        /// Only a top-level form asks the data type's application behaviour for a serialization;
        /// nested forms, or a behaviour returning null, fall back to the base lookup with the given
        /// name and variant.
        /// </summary>
        protected override Serializace DejSerializaci(string nazev = null, string varianta = null)
        {
            if (ParentForm == null)
            {
                var ds = ChovaniAplikace.DejChovaniDatVAplikaci(this.DataType)?.DejSerializaci(this);
                if (ds != null)
                {
                    return ds;
                }
            }
            return base.DejSerializaci(nazev, varianta);
        }

        public virtual string DejNazevSestavy() => null;
        public virtual int? DejKlicSestavy() => null;

        /// <summary>
        /// Escape hides the form only while the table works as a lookup, and returning true reports
        /// the key as handled; all other keys go to the base.
        /// </summary>
        public override bool KeyPressed(string key, bool alt, bool control)
        {
            if (key == "Escape" && Tabulka != null && Tabulka.ActAsLookUp)
            {
                Hide();
                return true;
            }
            return base.KeyPressed(key, alt, control);
        }

        public override AXSpace GetDefaultSpace()
        {
            // SchemaAlreadyExists is the XPO option that leaves the database schema as it is, so
            // the space works only against tables that exist already.
            return new DatovyProstor(this.DataType, AutoCreateOption.SchemaAlreadyExists);
        }

        protected virtual void AktualizujNastaveniDatovehoProstoru()
        {
        }

        /// <summary>
        /// Lookup forms are always centred; otherwise the base decides.
        /// </summary>
        public override bool IsCentered
        {
            get
            {
                if (this.FormJakoHledacek)
                {
                    return true;
                }
                return base.IsCentered;
            }
        }

        /// <summary>
        /// The base runs first; only a visible form with NezavirejForm set, and of one of the two
        /// listed types, is hidden, and the exception then leaves this method instead of returning
        /// normally.
        /// </summary>
        public override void BeforeClose()
        {
            base.BeforeClose();
            if (this.Visible)
            {
                if (NezavirejForm)
                {
                    if (this is FormKniha || this is FormCiselnik)
                    {
                        //pokud je na formě zavíracítlačítko, ale model se chce stejně zavřít, tak okno pouze skryeme.
                        base.Hide();
                        throw new OperationCanceledException();
                    }
                }
            }
        }

        /// <summary>
        /// The focused record is read before anything else, then handed to a linking interaction if
        /// one exists and announced through PoPredaniHodnoty; only after that is the form hidden or
        /// closed.
        /// </summary>
        public void PredejHodnotuAZavriSe(bool queryClose = true)
        {
            var zaznam = this.FocusedDataObject;
            if (Interaction is AkceMeziEditovatelnymiFormy)
            {
                (Interaction as AkceMeziEditovatelnymiFormy).PredejVyhledanouHodnotu(zaznam);
            }
            this.OnPoPredaniHodnoty(this, new EventArgs());
            if (NezavirejForm)
            {
                if (this is FormKniha || this is FormCiselnik)
                {
                    //pokud je na formě zavíracítlačítko, ale model se chce stejně zavřít, tak okno pouze skryeme.
                    base.Hide();
                    return;
                }
            }
            // The second argument is fixed to false here, while queryClose is passed through from
            // the caller.
            base.Close(queryClose, false);
        }

        /// <summary>
        /// Copies the delegate to a local first so a handler removed between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPoPredaniHodnoty(object sender, EventArgs e)
        {
            EventHandler ev = this.PoPredaniHodnoty;
            if (ev != null)
            {
                ev(sender, e);
            }
        }

        public event EventHandler PoPredaniHodnoty;

        /// <summary>
        /// Keeps the table's ActAsLookUp in step; the Tabulka setter copies the flag as well, so a
        /// table assigned later still gets the current mode.
        /// </summary>
        public bool FormJakoHledacek
        {
            get { return _FormJakoHledacek; }
            set
            {
                // Returning early on an unchanged value avoids touching the table again.
                if (_FormJakoHledacek == value)
                {
                    return;
                }
                _FormJakoHledacek = value;

                if (Tabulka != null)
                {
                    Tabulka.ActAsLookUp = value;
                }
            }
        }

        /// <summary>
        /// Moves both handlers from the old source to the new one, so replacing the source never
        /// leaves handlers on the old object or attaches them twice.
        /// </summary>
        public FocusedDataDataSource FocusedData
        {
            get { return _Data; }
            set
            {
                if (_Data != null)
                {
                    _Data.FocusedDataChanged -= new EventHandler(_View_FocusedDataChanged);
                    _Data.FocusedObjectChanged -= new EventHandler(_Data_FocusedObjectChanged);
                }
                _Data = value;
                if (_Data != null)
                {
                    _Data.FocusedDataChanged += new EventHandler(_View_FocusedDataChanged);
                    _Data.FocusedObjectChanged += new EventHandler(_Data_FocusedObjectChanged);
                }
            }
        }

        /// <summary>
        /// Relays the source's focused-object change with the original sender, not this form.
        /// </summary>
        void _Data_FocusedObjectChanged(object sender, EventArgs e)
        {
            if (FocusedDataObjectChanged != null)
                FocusedDataObjectChanged(sender, e);
        }

        public event EventHandler FocusedDataObjectChanged;

        public event EventHandler ObjectToBeFocusedChanged;

        /// <summary>
        /// Only raises ObjectToBeFocusedChanged; subscribers decide what to focus.
        /// </summary>
        public void TryToFocusedObjectToBeFocused()
        {
            ObjectToBeFocusedChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Turns the source's focused-data change into the virtual hook, so subclasses override
        /// OnFocusedDataChanged instead of subscribing.
        /// </summary>
        void _View_FocusedDataChanged(object sender, EventArgs e)
        {
            OnFocusedDataChanged();
        }

        public virtual void OnFocusedDataChanged()
        {
        }

        protected virtual void PredUlozit()
        {
        }

        protected virtual void PoUlozit()
        {
        }

        /// <summary>
        /// Validation and PredUlozit run even when nothing changed. Without a data space or
        /// changes, the callback runs at once and the method returns true; otherwise the save
        /// starts, the callback waits for savedcallback, and the method returns false.
        /// </summary>
        public bool UlozitAsync(EventHandler callback)
        {
            RequestValidation();

            PredUlozit();

            // A null DataSpace is treated like a space without changes.
            if (DataSpace != null && DataSpace.ChangedObjectsExist)
            {
                ukladam = true;

                this.PoUlozeniCallback = callback;
                this.DataSpace.SaveAsync(new SavedHandler(savedcallback), true);
            }
            else
            {
                if (callback != null)
                {
                    callback(this, new EventArgs());
                }
            }
            return !ukladam;
        }

        /// <summary>
        /// The question is shown only when something is selected, and with metadata it names the
        /// type: one object gives a singular sentence built from the type's local name, three
        /// objects give a plural sentence with "(3)". Answering No returns false; any exception is
        /// shown and also returns false.
        /// </summary>
        public virtual bool Vymazat(bool sDotazem = true)
        {
            try
            {
                if (sDotazem)
                {
                    string otazka = string.Format("Data bodou trvale odstraněna. Přejete si pokračovat?");
                    if (this.SelectedDataObjects.Count > 0)
                    {
                        if(DataSourceMetadata != null)
                        {
                            if (this.SelectedDataObjects.Count == 1)
                            {
                                string ps = DataSourceMetadata.DataType.GetLocalName();
                                string text1 = Cestina.VysklonujPodstaneJmeno(ps, Cestina.PadovaOtazkaEnum.Co);
                                string adj = Cestina.DejPridavneJmenoPodstatnehoJmena(ps, "odstraněn");

                                otazka = string.Format("{0} bude trvale {1}?{2}Přejete si pokračovat?", text1.ToFirstUpper(), adj, Environment.NewLine);
                            }
                            else
                            {
                                string text1 = Cestina.VysklonujPodstaneJmeno(DataSourceMetadata.DataType.GetLocalName(), Cestina.PadovaOtazkaEnum.Co, cislo: Cestina.CisloEnum.Mnozne).ToFirstUpper();
                                otazka = string.Format("{0} ({1}) budou trvale odstraněny?{2}Přejete si pokračovat?", text1, this.SelectedDataObjects.Count, Environment.NewLine);
                            }
                        }

                        if (SupervisorCore.ShowDialogMessage(otazka, "Dotaz", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                        {
                            return false;
                        }
                    }
                }
                // Runs with an empty array when nothing is selected, since the question block is
                // skipped then.
                this.DeleteData(this.SelectedDataObjects.ToArray());
            }
            catch (Exception exc)
            {
                SupervisorCore.ShowException(exc, LogSeverityEnum.Regular);
                return false;
            }
            return true;
        }

        /// <summary>
        /// After a successful delete the data space is saved, a failed save is shown with its
        /// exception, and Prerusit and a reload follow in both cases.
        /// </summary>
        public virtual void VymazatAAktualizovat(bool sDotazem = true)
        {
            if (Vymazat(sDotazem))
            {
                if (!DatovyProstor.Ulozit())
                {
                    SupervisorCore.ShowException(this.DatovyProstor.Exception, LogSeverityEnum.Regular);
                }
                DatovyProstor.Prerusit(false);
                this.ReloadData(false);
            }
        }

        /// <summary>
        /// Synchronous counterpart of UlozitAsync; unlike it, this one reads DataSpace without a
        /// null check. PoUlozit and PoUlozeni run only when changes existed.
        /// </summary>
        public bool Ulozit()
        {
            bool ok = true;
            RequestValidation();

            PredUlozit();

            if (this.DataSpace.ChangedObjectsExist)
            {
                if (!this.DataSpace.Save(true))
                {
                    SupervisorCore.ShowException(this.DataSpace.Exception, LogSeverityEnum.Regular);
                    ok = false;
                }
                OnPoUlozeni();
            }
            return ok;
        }

        /// <summary>
        /// On failure without a usable exception message, the data space's validation errors are
        /// shown if there are any; with a message, the exception itself is shown. Only a successful
        /// save runs OnPoUlozeni and the stored callback.
        /// </summary>
        private void savedcallback(object sender, SavedArgs e)
        {
            if (!e.Saved)
            {
                if (e.Exception == null || string.IsNullOrWhiteSpace(e.Exception.Message))
                {
                    var msg = this.DataSpace.GetValidationErrors();
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        SupervisorCore.ShowDialogMessage(msg, "");
                    }
                }
                else
                {
                    SupervisorCore.ShowException(e.Exception, LogSeverityEnum.Regular);
                }
            }
            else
            {
                OnPoUlozeni();
                if (PoUlozeniCallback != null)
                {
                    PoUlozeniCallback(this, new EventArgs());
                }
            }
            // Reset in every branch, so the next UlozitAsync starts from a clean state even after
            // a failed save.
            this.ukladam = false;
            PoUlozeniCallback = null;
        }

        private void DataSpace_Saved(object sender, EventArgs e)
        {
            if (PoUlozeniCallback != null)
            {
                PoUlozeniCallback(this, new EventArgs());
            }
        }

        /// <summary>
        /// The virtual PoUlozit hook runs before subscribers of PoUlozeni are notified.
        /// </summary>
        protected void OnPoUlozeni()
        {
            PoUlozit();
            var ev = PoUlozeni;

            if (ev != null)
            {
                ev(this, new EventArgs());
            }
        }

        public event EventHandler PoUlozeni;

        /// <summary>
        /// The reload is the save callback, so it runs right away when nothing changed and only
        /// after a successful save otherwise.
        /// </summary>
        public void UlozitAAktualizovat()
        {
            UlozitAsync((s, e) => ReloadData(false));
        }

        /// <summary>
        /// Clears the request first. Reloads only when no unsaved changes exist; otherwise it only
        /// shows a message that changes appear after saving.
        /// </summary>
        public void ReloadAfterRequested()
        {
            ReloadRequested = false;

            // Comparing with true makes a null DataSpace count as having no changes, so the reload
            // still runs.
            if (DataSpace?.ChangedObjectsExist != true)
            {
                this.ReloadData(false);
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Změny v navazujicích datech se projeví až po uložení.", "");
            }
        }

        /// <summary>
        /// Null when no collection is set.
        /// </summary>
        public IAXDataDescription FocusedDataObject
        {
            get
            {
                return (Collection as FocusedDataDataSource)?.GetFocusedDataObject();
            }
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
        }

        public override bool IsParentCentered {
            get
            {
                if (this.FormJakoHledacek)
                {
                    return true;
                }
                return base.IsParentCentered;
            }
        }

        public override bool? DecideIsDialog()
        {
            return base.DecideIsDialog();
        }

        public int PocetVetVDatech
        {
            // Zero when no collection is assigned.
            get { return Collection != null ? Collection.Count : 0; }
        }

        /// <summary>
        /// Borders are set only on a top-level form outside Whiteboard mode, and are switched off
        /// for the category view.
        /// </summary>
        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
            if (Tabulka?.FocusedView != null)
            {
                if (ParentForm == null && !Torravio.Framework.SupervisorCore.Whiteboard)
                {
                    Tabulka.FocusedView.ShowBorders = Tabulka.ViewerControlType != AXViewerControlType.CategoryView;
                }
            }
        }

        public override void AfterShown()
        {
            base.AfterShown();
            // Focuses the first object of the collection once the form is on screen.
            if (Collection != null)
            {
                Collection.SetFocusedObjectFirstFromCollection();
            }
        }

        public AXListDataSource Collection
        {
            get { return _Collection; }
            set
            {
                // Reassigning the same source returns here, so filters are not set on it again.
                if (_Collection == value)
                {
                    return;
                }

                _Collection = value;
                // The collection doubles as the focus source, which moves the focus handlers to
                // it.
                FocusedData = value;
                if (_Collection != null)
                {
                    // A newly assigned collection receives all three filters at once, so filters
                    // set before the collection existed still take effect. The temporary filter
                    // goes to the user filters here, as in the DocasnyFiltr
                    // setter.
                    _Collection.Filters.SystemFilters.SetFilter(FiltrVazeb, "filtrVazeb");
                    _Collection.Filters.SystemFilters.SetFilter(FiltrHledacku, "filtrHledacku");
                    Collection.Filters.UserFilters.SetFilter(DocasnyFiltr, "axUserCriteria");
                }
            }
        }

        protected override void Init()
        {
            DelayedDataType = DataType;
            base.Init();
        }

        /// <summary>
        /// Builds the default table bound to Collection; assigning it through the Tabulka property
        /// attaches the selection and double-click handlers.
        /// </summary>
        protected void VytvorVychoziTabulku()
        {
            Tabulka = new AXViewerControl(this)
            {
                DataSource = Collection,
                ShowToolBar = false,
                Name = "Grid",
                Caption = "Tabulka"
            };

            // Both handlers rebuild the menu when the table switches to another view or that view
            // changes.
            Tabulka.ObjectChanged += Tabulka_ObjectChanged;

            Tabulka.FocusedViewPropertyChanged += Tabulka_FocusedViewPropertyChanged;
            // Caption comes from the task, else from GetCaption, else stays "Tabulka".
            Tabulka.Caption = Task?.Caption ?? GetCaption() ?? Tabulka.Caption;

            this.Add(Tabulka);
        }

        public override void AfterRun()
        {
            // Once the definition is looked up (OnRunning) and the view made (a code list builds its table in Init, before both):
            // without a definition of the form in this database, the default table shows the data type's columns, with
            // their headers and the row indicator, as a list's definition sets them (the view's own defaults leave both off).
            if (Serialization == null && Tabulka?.FocusedView != null)
            {
                Tabulka.FocusedView.ShowHeaders = Tabulka.FocusedView.ShowIndentColumn = true;
                Tabulka.FocusedView.RetrieveFields();
                // Columns are renumbered in the order RetrieveFields produced them, so three
                // columns get indexes 0, 1 and 2.
                int poradi = 0;
                foreach (var sloupec in Tabulka.FocusedView.Columns.ToList())
                    sloupec.ColumnIndex = poradi++;
                Tabulka.FocusedView.UpdateViewIfNeeded();
            }
            base.AfterRun();
        }

        private void Tabulka_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsPropertyChanged("FocusedView"))
            {
                AktualizujMenu();
            }
        }

        private void Tabulka_FocusedViewPropertyChanged(object sender, System.EventArgs e)
        {
            AktualizujMenu();
        }


        /// <summary>
        /// Each parameter is read only when present with a matching type; criteria given as text
        /// are parsed with CriteriaOperator.Parse.
        /// </summary>
        public override void OnRunning(params object[] args)
        {
            #region předání parametrů formulaři
            base.OnRunning(args);

            FormJakoHledacek = Parameters.TryGetParameter<bool>("jakoHledacek");

            var criteria = Parameters.GetParameter("criteria");
            if (criteria is CriteriaOperator criteriaOperator)
            {
                DocasnyFiltr = criteriaOperator;
            }

            if (criteria is String s)
            {
                DocasnyFiltr = CriteriaOperator.Parse(s);
            }

            // The name and quick-access flag are read before FiltrHledacku, so the user filter
            // that its setter creates already gets them.
            object getParameter = Parameters.GetParameter("filtrHledackuNazev");
            if (getParameter is string filtrHledackuNazev)
            {
                if (getParameter != null)
                {
                    NazevFiltruHledacku = filtrHledackuNazev;
                }
            }

            object getParameter2 = Parameters.GetParameter("filtrHledackuRychle");
            if (getParameter2 is bool filtrHledackuRychle)
            {
                ViditelnostFiltruHledacku = filtrHledackuRychle;
            }

            // A lookup filter given both ways cannot happen, as one object matches only one of the
            // two type tests.
            object getParameter3 = Parameters.GetParameter("filtrHledacku");
            if (getParameter3 is CriteriaOperator valRefCri)
            {
                FiltrHledacku = valRefCri;
            }

            if (getParameter3 is string filterHledackuParameter)
            {
                FiltrHledacku = CriteriaOperator.Parse(filterHledackuParameter);
            }

            object getParameter4 = Parameters.GetParameter("filtrVazeb");
            if (getParameter4 is CriteriaOperator valRefCri4)
            {
                FiltrVazeb = valRefCri4;
            }

            if (getParameter4 is string valRef4)
            {
                FiltrVazeb = CriteriaOperator.Parse(valRef4);
            }
            #endregion
        }

        public override IAXDataSource DefaultDataSource
        {
            get { return Collection; }
        }

        /// <summary>
        /// Returns the same list for every report name.
        /// </summary>
        public override IList GetReportData(string reportName = null)
        {
            return Collection.Collection;
        }
        #endregion behavior

        #region AXViewerControl
        /// <summary>
        /// Detaches both handlers from the old table before attaching them to the new one, and
        /// copies the lookup flag onto the new table.
        /// </summary>
        public AXViewerControl Tabulka
        {
            get { return _Tabulka; }
            set
            {
                if (_Tabulka == value)
                {
                    return;
                }
                if (_Tabulka != null)
                {
                    _Tabulka.SelectedDataObjectsChanged -= new EventHandler(_Tabulka_SelectedDataChanged);
                    _Tabulka.CustomDoubleClick -= _Tabulka_CustomDoubleClick;
                }
                _Tabulka = value;
                if (_Tabulka != null)
                {
                    _Tabulka.SelectedDataObjectsChanged += new EventHandler(_Tabulka_SelectedDataChanged);
                    _Tabulka.CustomDoubleClick += _Tabulka_CustomDoubleClick;
                    _Tabulka.ActAsLookUp = FormJakoHledacek;
                }
            }
        }

        /// <summary>
        /// A double-click passes the row on only for a read-only lookup form; Handled is set so the
        /// click counts as consumed.
        /// </summary>
        private void _Tabulka_CustomDoubleClick(object sender, CustomActionEventArgs e)
        {
            if (FormJakoHledacek && this.ReadOnly)
            {
                PredejHodnotuAZavriSe();
                e.Handled = true;
            }
        }

        void _Tabulka_SelectedDataChanged(object sender, System.EventArgs e)
        {
            OnSelectedDataObjectsChanged();
        }

        /// <summary>
        /// Raises SelectedDataObjectsChanged with this form as sender, not the table.
        /// </summary>
        protected virtual void OnSelectedDataObjectsChanged()
        {
            if (SelectedDataObjectsChanged != null)
            {
                SelectedDataObjectsChanged(this, new EventArgs());
            }
        }

        public event EventHandler SelectedDataObjectsChanged;

        private void Aktualizovat_Click(object sender, EventArgs e)
        {
            this.ReloadData(false);
        }
        #endregion AXViewerControl

        #region Menu
        /// <summary>
        /// Created and added to the toolbar on first access after loading; before loading it
        /// returns null.
        /// </summary>
        protected AXMenu ToolBarHlavniPage
        {
            get
            {
                if (_ToolBarHlavniPage == null && IsLoaded)
                {
                    _ToolBarHlavniPage = new AXMenu(this, "Seznam") { Caption = "Číselník" };
                    ToolBar.Items.Add(_ToolBarHlavniPage);
                }
                return _ToolBarHlavniPage;
            }
        }

        /// <summary>
        /// Created on first access and placed in AkceGroup, so it needs the form to be loaded,
        /// since AkceGroup stays null until then.
        /// </summary>
        public AXMenu MenuAkce
        {
            get
            {
                if (_AkceMenu == null)
                {
                    _AkceMenu = new AXMenu(this, "DalsiAkce")
                    {
                        Enabled = true,
                        Caption = "Další možnosti",
                        ImageName = "Technology",
                        CanBeSerialized = false
                    };
                    AkceGroup.Items.Add(_AkceMenu);
                }
                return _AkceMenu;
            }
        }

        /// <summary>
        /// Created on first access after loading and placed in ToolBarHlavniPage.
        /// </summary>
        public AXMenu AkceGroup
        {
            get
            {
                if (_AkceGroup == null && IsLoaded)
                {
                    _AkceGroup = new AXMenu(this, "AkceGroup") { Caption = "Akce" };
                    ToolBarHlavniPage.Items.Add(_AkceGroup);
                }
                return _AkceGroup;
            }
        }

        /// <summary>
        /// Replaces the menu with one that is not added to any group; MenuAkce then returns this
        /// instance and does not build its own.
        /// </summary>
        protected void vytvorMenuAkce()
        {
            _AkceMenu = new AXMenu(this, "DalsiAkce")
            {
                Enabled = true,
                Caption = "Další akce",
                ImageName = "Action",
                CanBeSerialized = false
            };
        }

        /// <summary>
        /// The item name is the caption without spaces, e.g. "Tisk faktur" becomes "Tiskfaktur";
        /// the caption keeps them.
        /// </summary>
        public AXMenuButton PridejTlacitkoDoZavesnehoMenuDalsichAkci(string nazev, EventHandler click, string nazevObrazku = null)
        {
            AXMenuButton button = new AXMenuButton(this, nazev.Replace(" ", ""))
            {
                Caption = nazev,
                ImageName = nazevObrazku
            };
            button.Clicked += click;
            MenuAkce.Items.Add(button);
            return button;
        }

        /// <summary>
        /// Same naming as above, but the button goes straight into AkceGroup, not into the
        /// drop-down.
        /// </summary>
        public AXMenuButton PridejTlacitkoAkce(string nazev, EventHandler click, string nazevObrazku = null)
        {
            AXMenuButton button = new AXMenuButton(this, nazev.Replace(" ", ""))
            {
                Caption = nazev,
                ImageName = nazevObrazku
            };
            button.Clicked += click;
            AkceGroup.Items.Add(button);
            return button;
        }

        /// <summary>
        /// The handler is attached to CheckedChanged, so it runs on every toggle, not on click.
        /// </summary>
        public AXMenuCheckBox PridejZatrzitkoAkce(string nazev, bool check, EventHandler click, string nazevObrazku = null)
        {
            AXMenuCheckBox button = new AXMenuCheckBox(this, nazev.Replace(" ", ""))
            {
                Caption = nazev,
                ImageName = nazevObrazku,
                Checked = check,
            };
            button.CheckedChanged += click;
            AkceGroup.Items.Add(button);
            return button;
        }
        #endregion Menu

        #region Filtrování a zpřístupňování dat

        /// <summary>
        /// Static Equals handles nulls on either side, so setting null twice does nothing; with a
        /// collection the filter is stored under the user-filter key "axUserCriteria".
        /// </summary>
        public CriteriaOperator DocasnyFiltr
        {
            get { return _Criteria; }
            set
            {
                if (Equals(_Criteria, value))
                {
                    return;
                }
                _Criteria = value;
                if (Collection != null)
                {
                    Collection.Filters.UserFilters.SetFilter(value, "axUserCriteria");
                }
            }
        }

        /// <summary>
        /// Resolves the extended data type through the data space's session.
        /// </summary>
        public XPClassInfo ClassInfo
        {
            get { return this.DataSpace.Session.GetClassInfo(GetDataType()); }
        }

        public Type DataType
        {
            get
            {
                return GetDataType();
            }
        }

        /// <summary>
        /// Null when the form has no data type.
        /// </summary>
        public ChovaniDatVAplikaci ChovaniDat
        {
            get
            {
                if (DataType != null)
                {
                    return ChovaniAplikace.DejChovaniDatVAplikaci(DataType);
                }
                return null;
            }
        }

        protected virtual Type GetDataTypeBase()
        {
            return this._DataType;
        }

        /// <summary>
        /// Metadata can replace the base type: a base type that metadata marks as extended by
        /// another type yields that other type, otherwise the base type itself.
        /// </summary>
        protected Type GetDataType()
        {
            var result = GetDataTypeBase();
            if (result != null)
            {
                AXMetadata cfg = SupervisorCore.GetMetadata(result);
                if (cfg != null)
                {
                    result = cfg.ExtendedByType ?? result;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads and writes go through GetMemberValue and SetMemberValue under the key in quotes,
        /// which serves for binding and serialization.
        /// </summary>
        [AXBindable("ZobrazovateToolbarAkce")][AXSerializable()]
        public bool ZobrazovateToolbarAkce
        {
            get { return base.GetMemberValue<bool>("ZobrazovateToolbarAkce", ref _ZobrazovateToolbarAkce); }
            set { base.SetMemberValue<bool>("ZobrazovateToolbarAkce", value, ref _ZobrazovateToolbarAkce); }
        }

        /// <summary>
        /// The key is "ZobrazovatToolbarEditace", not the property name, so serialized settings use
        /// that key.
        /// </summary>
        [AXBindable("ZobrazovatToolbarEditace")][AXSerializable()]
        public bool ZobrazovatToolbarDetailniEditace
        {
            get { return base.GetMemberValue<bool>("ZobrazovatToolbarEditace", ref _ZobrazovatToolbarEditace); }
            set { base.SetMemberValue<bool>("ZobrazovatToolbarEditace", value, ref _ZobrazovatToolbarEditace); }
        }

        [AXBindable("ZobrazovatTlacitkoVymazu")][AXSerializable()]
        public bool ZobrazovatTlacitkoVymazu
        {
            get { return base.GetMemberValue<bool>("ZobrazovatTlacitkoVymazu", ref _ZobrazovatTlacitkoVymazu); }
            set { base.SetMemberValue<bool>("ZobrazovatTlacitkoVymazu", value, ref _ZobrazovatTlacitkoVymazu); }
        }

        [AXBindable("ZobrazovateToolbarTisku")][AXSerializable()]
        public bool ZobrazovateToolbarTisku
        {
            get { return base.GetMemberValue<bool>("ZobrazovateToolbarTisku", ref _ZobrazovateToolbarTisku); }
            set { base.SetMemberValue<bool>("ZobrazovateToolbarTisku", value, ref _ZobrazovateToolbarTisku); }
        }

        public virtual bool ZobrazovateToolbarNastaveni
        {
            get { return false; }
        }

        /// <summary>
        /// Main pane and table are loaded first, so the table's focused view exists when its
        /// toolbar items are copied at the end.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            if (this.Tabulka != null)
            {
                this.MainPane.LoadIfNeeded();
                Tabulka.LoadIfNeeded();
            }

            #region Toolbar zavříít
            // Lookup forms get a group with a single button that saves when needed and passes the
            // focused row back.
            if (FormJakoHledacek)
            {
                AXMenu Zavrit = new AXMenu(this, "Zavrit") { Caption = "Zavřít" };
                ToolBarHlavniPage.Items.Add(Zavrit);
                #region Vybrat hodnotu a odejit
                ZavritMenuButton = new AXMenuButton(this)
                {
                    ImageName = "MoveUp",
                    Caption = "Převzít",
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                };

                ZavritMenuButton.Clicked += ZavritMenuButton_Clicked;
                ZavritMenuButton.Enabled = true;
                Zavrit.Items.Add(ZavritMenuButton);
                #endregion Vybrat hodnotu a odejit
            }
            #endregion Toolbar zavříít

            #region Toolbar editace
            EditaceToolbar = new AXMenu(this, "Editace") { Caption = "Editace" };
            ToolBarHlavniPage.Items.Add(EditaceToolbar);

            // Refresh with F9; PriAktualizaciMenu enables it only while the form is read-only.
            AktualizovatMenuButton = new AXMenuButton(this)
            {
                ImageName = "Refresh",
                Caption = "Obnovit",
                BeginGroup = true,
                Enabled = true,
                ShortCut = "F9",
                ImageVisibility = AXControl.AXImageVisibilityEnum.Any,
            };

            AktualizovatMenuButton.Clicked += AktualizovatMenuButton_Clicked; ;
            EditaceToolbar.Items.Add(AktualizovatMenuButton);
            if (this.ZobrazovateToolbarNastaveni)
            {

                UlozitNastaveniMenuButton = new AXMenuButton(this)
                {
                    ImageName = "Customization",
                    Caption = "Uložit nastavení ",
                    BeginGroup = true,
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                };

                UlozitNastaveniMenuButton.Clicked += UlozitNastaveniMenuButton_Clicked;
                UlozitNastaveniMenuButton.Enabled = true;
                EditaceToolbar.Items.Add(UlozitNastaveniMenuButton);
            }

            // The context menu is attached for every form except a FormCiselnik whose detail
            // editing toolbar is switched off, and only when a collection exists.
            if (!(this is FormCiselnik) || this.ZobrazovatToolbarDetailniEditace)
            {
                if (this.Collection != null)
                {
                    AXContextMenuInfo info = AXBehaviour.GetContextMenuInfo(this);
                    if (info != null)
                    {
                        info.SetMenu(this.EditaceToolbar);
                    }
                }
            }
            #endregion Toolbar editace


            ToolBarNastaveni = new AXMenu(this, "Nastaveni") { Caption = "Nastavení", AllowMinimize = true, ImageName = "Properties" };
            ToolBarHlavniPage.Items.Add(ToolBarNastaveni);

            // Panes other than the main one get an orientation switch and one check box each,
            // ordered by SerializationOrder.
            List<AXPane> otherPanes = Panes.Where(x => !x.IsMainPane).ToList();

            if (otherPanes.Count > 0)
            {
                OrientaceMenuButton = new AXMenuButton(this)
                {
                    ImageName = Orientation == DetailOrientationEnum.Vertical ? "AlignVerticalRight" : "AlignHorizontalBottom",
                    Caption = "Orientace",
                    BeginGroup = true,
                    Enabled = true,
                    ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                };

                OrientaceMenuButton.Clicked += OrientaceMenuButton_Clicked;
                EditaceToolbar.Items.Add(OrientaceMenuButton);

                foreach (AXPane pane in otherPanes.OrderBy((AXPane x) => x.SerializationOrder))
                {
                    // The pane name is both part of the item name and its Tag; DetailMenu_Clicked
                    // and PriAktualizaciMenu find the pane by that Tag.
                    AXMenuCheckBox panebutton = new AXMenuCheckBox(this, ("AXPanelButton_" + pane.Name))
                    {
                        Caption = pane.GetCaption(),
                        Tag = pane.Name,
                        Enabled = true,
                        ImageName = pane.ImageName,
                        ImageVisibility = AXControl.AXImageVisibilityEnum.Any
                    };
                    panebutton.Clicked += DetailMenu_Clicked;
                    panebutton.Checked = pane.Visible;
                    ToolBarNastaveni.Items.Add(panebutton);
                }
            }

            // Copies the view's own toolbar items into the settings group, taking the table's
            // focused view or else the first viewer component that has one.
            if (!this.FormJakoHledacek && this.ZobrazovateToolbarTabulky)
            {
                AXMenu toolzadavani = ToolBarNastaveni;
                AXColumnsView override_column = null;

                if(this.Tabulka != null)
                {
                    override_column = this.Tabulka.FocusedView;
                }

                if (override_column == null)
                {
                    foreach (var item in this.Components)
                    {
                        if (item is AXViewerControl treecontrol_control)
                        {
                            if (treecontrol_control.FocusedView != null)
                            {
                                override_column = treecontrol_control.FocusedView;
                                break;
                            }
                        }
                    }
                }

                if(override_column != null)
                {
                    foreach (var item in override_column.ToolbarMenu)
                    {
                        toolzadavani.Items.Add(item);
                    }
                }
            }
        }
      

        /// <summary>
        /// Layout is suspended while orientation and button image change together.
        /// </summary>
        private void OrientaceMenuButton_Clicked(object sender, System.EventArgs e)
        {
            this.SuspendLayout();
            Orientation = Orientation == DetailOrientationEnum.Vertical ? DetailOrientationEnum.Horizontal : DetailOrientationEnum.Vertical;
            OrientaceMenuButton.ImageName = Orientation == DetailOrientationEnum.Vertical ? "AlignVerticalRight" : "AlignHorizontalBottom";
            this.ResumeLayout(false);
        }

        private void UlozitNastaveniMenuButton_Clicked(object sender, EventArgs e)
        {
            Supervisor.SaveSerializationAs(this);
        }

        /// <summary>
        /// Adds the menu actions of the data type's behaviour only when the action toolbar is
        /// enabled.
        /// </summary>
        protected override void GenerujToolbarAkce()
        {
            if (this.ZobrazovateToolbarAkce && this.ChovaniDat != null)
            {
                foreach (var item in this.ChovaniDat.DejMenuAkci(this))
                {
                    AkceGroup.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Recomputed on every menu update, so captions and states follow the current read-only
        /// state.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            if (FormJakoHledacek && ZavritMenuButton != null)
            {
                // An editable lookup form saves before passing the row on, which the caption
                // reflects.
                if (!this.ReadOnly)
                {
                    ZavritMenuButton.Caption = "Uložit a převzít";
                }
                else
                {
                    ZavritMenuButton.Caption = "Převzít";
                }
            }

            if (AktualizovatMenuButton != null)
            {
                AktualizovatMenuButton.Enabled = this.ReadOnly;
            }

            // Touching MenuAkce here creates it if it does not exist. The group is hidden when it
            // holds only an empty MenuAkce; one item other than MenuAkce keeps it visible.
            if (AkceGroup != null && MenuAkce != null)
            {
                AkceGroup.Visible = AkceGroup.Items.Count(x => x != MenuAkce) > 0 || MenuAkce.Items.Count > 0;
                MenuAkce.Visible = MenuAkce.Items.Count > 0;
            }

            if (ToolBarNastaveni != null)
            {
                // Check boxes are synced from pane visibility, so panes hidden elsewhere show
                // unchecked.
                foreach (AXMenuItem item in ToolBarNastaveni.Items)
                {
                    if (item is AXMenuCheckBox && item.Name.Contains("AXPanelButton") && item.Tag is string)
                    {
                        AXPane pane = Form.Panes.FirstOrDefault(x => x.Name == (string)item.Tag);
                        if (pane != null)
                        {
                            ((AXMenuCheckBox)item).Checked = pane.Visible;
                        }
                    }
                }
            }
        }

        private void KalendarZobrazovatNavigaci_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView is AXCalendarControl)
            {
                var cal = (AXCalendarControl)Tabulka.FocusedView;
                cal.CalendarVisible = !cal.CalendarVisible;
            }
        }

        private void ZobrazovatSeskupovatMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.ShowGroupPanel = !Tabulka.FocusedView.ShowGroupPanel;
            }
        }

        private void VyhledatMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.ShowFindPanel = !Tabulka.FocusedView.ShowFindPanel;
            }
        }

        private void VybiratTlacitkyMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.SelectCheckBoxes = !Tabulka.FocusedView.SelectCheckBoxes;
            }
        }

        private void PatickaMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.ShowFooter = !Tabulka.FocusedView.ShowFooter;
            }
        }

        private void VyberZatrzenimMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.SelectCheckBoxes = !Tabulka.FocusedView.SelectCheckBoxes;
            }
        }

        private void AutoFiltrMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.ShowAutoFilterRow = !Tabulka.FocusedView.ShowAutoFilterRow;
            }
        }
        private void FirstMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (Tabulka != null && Tabulka.FocusedView != null)
            {
                Tabulka.FocusedView.ShowFindPanel = !Tabulka.FocusedView.ShowFindPanel;
            }
        }

        /// <summary>
        /// Toggles the pane whose name is in the item's Tag; items without a string Tag or without
        /// a matching pane are ignored.
        /// </summary>
        private void DetailMenu_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                var mi = (AXMenuItem)sender;
                if (mi.Tag is string)
                {
                    var panel = Panes.FirstOrDefault(x => x.Name == (string)mi.Tag);
                    if (panel != null)
                    {
                        panel.Visible = !panel.Visible;
                    }
                }
            }
        }

        private void TisknoutMenuButton_Clicked(object sender, System.EventArgs e)
        {
            OpenReportViewer();
        }

        /// <summary>
        /// Lets subscribers of OnVytisknout take over printing; a true result means a handler did
        /// it and the default print is skipped.
        /// </summary>
        public virtual bool PredTiskem()
        {
            CustomUserActionEventArgs e = new CustomUserActionEventArgs();
            this.OnVytisknout?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// The default print is neither quick nor with a question, and prints one copy.
        /// </summary>
        public override void Print()
        {
            base.Print();
            Vytisknout(false, 1, false);
        }

        public event CustomUserActionHandler OnVytisknout;

        /// <summary>
        /// Report name, key and a preview-only flag come from virtual members, so subclasses can
        /// pick the report or allow preview only; the preview flag is the negation of
        /// LzeTisknoutData.
        /// </summary>
        private void VytisknoutAsync(bool rychlyTisk = false, int pocetKopii = 1, bool sDotazem = false)
        {
            if (!PredTiskem())
            {
                NamedParameter rychlyTiskPar = new NamedParameter { Name = "rychlyTisk", Value = rychlyTisk };
                NamedParameter pocetKopiiPar = new NamedParameter { Name = "pocetKopii", Value = pocetKopii };
                NamedParameter nazevSestavyPar = new NamedParameter { Name = "nazevVychoziSestavy", Value = this.DejNazevSestavy() };
                NamedParameter klicSestavyPar = new NamedParameter { Name = "klicVychoziSestavy", Value = this.DejKlicSestavy() };
                NamedParameter podleKtereSestavyPar = new NamedParameter { Name = "pouzeNahled", Value = !this.LzeTisknoutData };
                NamedParameter sDotamPar = new NamedParameter { Name = "sDotazem", Value = sDotazem };
                IAXInteractive menu = ChovaniAplikace.VytisknoutData(this, this.DataType, rychlyTiskPar, pocetKopiiPar, nazevSestavyPar, klicSestavyPar, podleKtereSestavyPar, sDotamPar, new NamedParameter { Name = "show", Value = false });
                // A returned report form is shown only when not printing quickly, and as a dialog
                // only for editable-data forms.
                if (menu is FormSestava && rychlyTisk == false)
                {
                    ((FormSestava)menu).AsDialog = this is FormEditovatelneData;
                    ((FormSestava)menu).ShowDialog();
                }
            }
        }

        public virtual bool LzeTisknoutData
        {
            get { return true; }
        }

        public virtual void Vytisknout(bool rychlyTisk = false, int pocetKopii = 1, bool sDotazem = false)
        {
            VytisknoutAsync(rychlyTisk, pocetKopii, sDotazem);
        }

        private void HledatMenuButton_Clicked(object sender, System.EventArgs e)
        {
            this.Tabulka.ShowFilter = !this.Tabulka.ShowFilter;
        }

        private void AktualizovatMenuButton_Clicked(object sender, System.EventArgs e)
        {
            ReloadData(false);
        }

        /// <summary>
        /// In lookup mode a failed save stops here, so no value is passed on and the form stays
        /// open.
        /// </summary>
        private void ZavritMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (FormJakoHledacek)
            {
                if (!Ulozit())
                {
                    return;
                }
            }
            PredejHodnotuAZavriSe();
        }

        private void AXExportGridMenuButton_Clicked(object sender, System.EventArgs e)
        {
            if (this.Tabulka.FocusedView != null)
            {
                this.Tabulka.FocusedView.ShowReport(false);
            }
        }

        private void CategoryViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
            {
                Tabulka.CategoryVisible = !Tabulka.CategoryVisible;
            }
        }

        private void CalendarViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
            {
                Tabulka.ViewerControlType = AXViewerControlType.Calendar;
            }
        }
        private void TreeViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
            {
                Tabulka.ViewerControlType = AXViewerControlType.Tree;
            }
        }
        private void GridViewMenuButton_Clicked(object sender, EventArgs e)
        {
            if (Tabulka != null)
            {
                Tabulka.ViewerControlType = AXViewerControlType.Grid;
            }
        }
        #endregion Filtrování a zpřístupňování dat

        #region události
        /// <summary>
        /// Always allows closing; BeforeClose handles the hide-only case.
        /// </summary>
        public override bool QueryClose()
        {
            return true;
        }

        /// <summary>
        /// Rebuilds the data source before every reload and always lets it go on.
        /// </summary>
        public override bool OnDataReloading()
        {
            this.VytvoritDatovyZdroj();
            return true;
        }

        /// <summary>
        /// The collection's data is cleared before the data space reloads, then the collection
        /// refills; without a collection nothing happens.
        /// </summary>
        private void VytvoritDatovyZdroj()
        {
            if (this.Collection != null)
            {
                this.Collection.Data = null;
                this.DataSpace.Reload();
                this.Collection.UpdateData(false);
            }
        }
        #endregion

        public AXMetadata DataSourceMetadata
        {
            get
            {
                return SupervisorCore.GetMetadata(this.DataType);
            }
        }


        /// <summary>
        /// Returns a new empty collection when there is no table, so Count and ToArray work without
        /// one.
        /// </summary>
        public virtual ICollection<IAXDataDescription> SelectedDataObjects
        {
            get
            {
                if (Tabulka != null)
                {
                    return Tabulka.SelectedDataObjects;
                }
                else
                {
                    return new Collection<IAXDataDescription>();
                }
            }
        }

        /// <summary>
        /// With a collection, the filter is stored as a system filter under "filtrVazeb"; without
        /// one it waits for the Collection setter.
        /// </summary>
        public CriteriaOperator FiltrVazeb
        {
            get { return _FiltrVazeb; }
            set
            {
                if (Equals(_FiltrVazeb, value))
                {
                    return;
                }
                _FiltrVazeb = value;
                if (this.Collection != null)
                {
                    this.Collection.Filters.SystemFilters.SetFilter(value, "filtrVazeb");
                }
            }
        }

        /// <summary>
        /// With a collection, the filter is added as a named user filter captioned with
        /// NazevFiltruHledacku and with quick access from ViditelnostFiltruHledacku, so set those
        /// two first.
        /// </summary>
        public CriteriaOperator FiltrHledacku
        {
            get { return _FiltrHledacku; }
            set
            {
                if (Equals(_FiltrHledacku, value))
                {
                    return;
                }
                _FiltrHledacku = value;
                if (this.Collection != null)
                {
                    var uf = this.Collection.Filters.AddUserFilter("filtrHledacku", value, true, this.NazevFiltruHledacku);
                    uf.IsQuickAccess = this.ViditelnostFiltruHledacku;
                }
            }
        }

        public bool ViditelnostFiltruHledacku { get; set; }

        /// <summary>
        /// Does nothing when the form has no table.
        /// </summary>
        public void Vyhledej(object klic)
        {
            if (Tabulka != null)
            {
                Tabulka.Lookup(klic);
            }
        }

        /// <summary>
        /// IAXDataProvider members: metadata of the data type, the focused record as data, and no
        /// field name.
        /// </summary>
        public AXMetadata MemberMetadata => SupervisorCore.GetMetadata(this.DataType);

        public object Data => this.FocusedDataObject;

        public string FieldName => null;
    }
}
