/*
 * Hosts a DevExpress grid that shows the data of an AXGridViewControl, either as an AXGridView
 * table or, for gallery fields, as a WinExplorerView with thumbnails. The data field given to the
 * constructor is held back until the Load event and then assigned through DataField, whose setter
 * hooks the field's events and starts the first load. Loading goes through SetDataSource, which
 * postpones itself via DataLoadRequested until the control is visible and AfterSiteShown has set
 * Shown. UpdateData does the actual swap and closes the BeginDataLoading/EndDataLoading pair
 * opened by SetDataSource. Detail levels, read-only state, full-text filtering and link clicks are
 * all driven from the same DataField.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraGrid;
using Torravio.Framework.Application;
using Torravio.Win.Containers;
using Torravio.Framework;
using System.Drawing;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.WinExplorer;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// AXGridControl
    /// </summary>
    public class AXGridControl : GridControl, ISearchControlClient
    {
        /// <summary>
        /// Construktor
        /// </summary>
        public AXGridControl() 
        {
            Init(null);
        }

        /// <summary>
        /// Construktor s datasource jako parametrem
        /// </summary>
        /// <param name="datafield">Zdroj dat</param>
        public AXGridControl(AXGridViewControl datafield)
        {
            // The field is only stored here; DataField itself is assigned later in
            // AXGridControl_Load.
            Init(datafield);
        }

        /// <summary>
        /// Inicializace
        /// </summary>
        /// <param name="datafield">Zdroj dat</param>
        private void Init(AXGridViewControl datafield = null)
        {
            // VisibleChanged retries a postponed data load, and ViewRegistered prepares detail
            // views as they are created.
            ViewRegistered += AXGridControlWin_ViewRegistered;
            VisibleChanged += AXGridControlWin_VisibleChanged;
            EditorKeyUp += AXGridControlWin_EditorKeyUp;
            // KeyDown calls SetHand on the focused AXGridView, and KeyUp puts the cursor back to
            // the default.
            Keyboard.KeyDown += Keyboard_KeyDown;
            Keyboard.KeyUp += Keyboard_KeyUp;

            // DataField is still null at this point, so CreateImagesView falls back to this field
            // to read IsGallery and the caption and preview field names.
            this.datafield = datafield;
            if (datafield != null && datafield.IsGallery)
            {
                CreateImagesView();
            }
            else
            {
                // Resolved by view name through the registrators set up in
                // RegisterAvailableViewsCore.
                AXGridView gridView = CreateView(nameof(AXGridView)) as AXGridView;
                this.MainView = gridView;
            }

            Load += AXGridControl_Load;
        }

        private void AXGridControl_Load(object sender, EventArgs e)
        {
            // Running the DataField setter only after Load means the first data load happens on a
            // loaded control, and the setter's equality check makes a repeated Load harmless.
            DataField = datafield;
        }

        private void Keyboard_KeyUp(Keys key)
        {
            Cursor = Cursors.Default;
        }

        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            // Added after the base registrators, so it is available next to the built-in view
            // types.
            collection.Add(new MyGridViewInfoRegistrator());
        }

        void AXGridControlWin_EditorKeyUp(object sender, KeyEventArgs e)
        {
            ((AXGridView)this.FocusedView).PressShortCut(e.KeyCode);
        }

        /// <summary>
        /// The filtering is queued with BeginInvoke, so it runs later on the UI thread; if the
        /// handle is not created yet the request is dropped.
        /// </summary>
        public void ApplyFindFilter(SearchInfoBase searchInfo)
        {                       
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {          
                    try
                    {
                        // pokud je filtr skutečně prázdný, tak již není nutné dělat nic dalšího
                        var dataField = DataField;
                        // Returns early only when nothing would change: the text is empty or
                        // whitespace and no "fullTextSearch" system filter is set on the data
                        // source.
                        if (string.IsNullOrWhiteSpace(searchInfo?.SearchText) && dataField?.DataSource != null && !dataField.DataSource.Filters.SystemFilters.Any(x => x.Name == "fullTextSearch"))
                            return;

                        if (searchInfo.SearchText != null && SupervisorCore.ApplicationSupervisor.KontrolovatFulltext)
                        {
                            // Words of at most two characters are counted as short; for "ab cde x"
                            // the list is "ab" and "x", so the plural message lists "ab", "x" and
                            // the user can cancel the search.
                            var shortWords = searchInfo.SearchText.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Where(x => x.Length <= 2);
                            if (shortWords.Any())
                            {
                                string s1 = string.Join(", ", shortWords.Select(x => "\"" + x + "\""));
                                if (SupervisorCore.ShowDialogMessage((shortWords.Count() == 1 ? $"Slovo {s1} je příliš krátké!" : $"Slova {s1} jsou příliš krátká!") + "\nToto může znamenat delší čas potřebný k vyhledaní potřebných dat.\nOpravdu si přejete pokračovat v hledání?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                                    return;
                            }
                        }

                        if (dataField != null && searchInfo != null)
                        {
                            // A text that trims to exactly one character is ignored; a null text
                            // gives a null length, passes this test and then clears the filter
                            // below.
                            if (searchInfo?.SearchText?.Trim().Length != 1)
                            {
                                // For an AXListDataSource the search becomes a named system
                                // filter; other sources use the find filter of the main AXGridView
                                // instead.
                                if (dataField.DataSource is AXListDataSource)
                                {
                                    if (String.IsNullOrWhiteSpace(searchInfo.SearchText))
                                        dataField.DataSource.Filters.SystemFilters.RemoveFilter("fullTextSearch");
                                    else
                                    {
                                        // FullTextFieldName takes precedence, and the metadata
                                        // KeywordsProperty is used only when it is blank.
                                        string fileName = DataField.FullTextFieldName;
                                        if (string.IsNullOrWhiteSpace(fileName))
                                            fileName = DataField?.MemberMetadata?.KeywordsProperty;
                                        var criteria = AXExtensionsCore.GetFulltextCriteria(searchInfo.SearchText, fileName);
                                        // Using the fixed name "fullTextSearch" lets a later empty
                                        // search find and remove this same filter.
                                        dataField.DataSource.Filters.SystemFilters.SetFilter(criteria, "fullTextSearch", true);
                                    }
                                }
                                else if (this.MainView is AXGridView)
                                {
                                    (this.MainView as AXGridView).ApplyFindFilter(searchInfo.SearchText);
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Errors are shown to the user instead of being thrown out of the queued
                        // callback.
                        exception.ShowException();
                    }
                }));
            }                            
        }


        void Keyboard_KeyDown(Keys key)
        {
            (this.FocusedView as AXGridView)?.SetHand();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Obsluha kliknutí myší na odkazy
        /// </summary>
        /// <param name="ev">event</param>
        protected override void OnMouseDown(MouseEventArgs ev)
        {
            // ViewByPoint picks the view under the cursor, which may be a detail view instead of
            // MainView.
            AXGridView grid = ViewByPoint(ev.Location) as AXGridView;

            if (grid != null && !grid.IsDisposing)
            {
                // A left click that opens a link consumes the event, so the base grid does not
                // also handle it.
                if (ev.Button == MouseButtons.Left && grid.OpenLink())
                    return;
                // A click on the new-item row inserts a row through AXGridView.InsertRowIn and
                // skips the base handling.
                if (grid.CalcHitInfo(ev.Location)?.RowHandle == GridControl.NewItemRowHandle)
                {
                    AXGridView.InsertRowIn(grid);
                    return;
                }
            }
            base.OnMouseDown(ev);
        }

        void AXGridControlWin_VisibleChanged(object sender, EventArgs e)
        {
            //Nastavení datového zdroje po zobrazení
            if (Visible && Shown && DataField != null && !Disposing && !IsDisposed && !DataField.Form.IsDisposed)
            {
                // Picks up a load that SetDataSource postponed because the grid was hidden; the
                // checks keep it from running on a disposed control or form.
                SetDataSource();
            }
        }

        void AXGridControlWin_ViewRegistered(object sender, ViewOperationEventArgs e)
        {
            // Only detail views have a level name; it is matched against the relation name of each
            // level node to find the template the view was cloned from.
            if (!string.IsNullOrWhiteSpace(e.View.LevelName))
            {
                foreach (GridLevelNode item in this.LevelTree.Nodes)
                {
                    if (item.RelationName == e.View.LevelName)
                    {
                        (item.LevelTemplate as AXGridView).UpdateReadOnly(e.View);
                        // The template's focused object is set to the first item when the detail's
                        // source is a non-empty IList.
                        if (e.View.DataSource is IList && e.View.DataRowCount > 0)
                            (item.LevelTemplate as AXGridView).UpdateAXViewFocusedObject((e.View.DataSource as IList)[0]); 
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // AXDataSource is cleared before MainView is detached, while the view is still
                // attached to this grid.
                if (this.MainView is AXGridView)
                {
                    (this.MainView as AXGridView).AXDataSource = null;
                }
                this.MainView = null;

                var ds = DataSource;
                // A disposable data source is disposed along with the grid.
                if (ds is IDisposable disposable)
                    disposable.Dispose();
                DataSource = null;

                gridView1?.Dispose();
                gridView1 = null;
            }
            base.Dispose(disposing);

            if (disposing)
            {
                VisibleChanged -= AXGridControlWin_VisibleChanged;
                Keyboard.KeyDown -= Keyboard_KeyDown;
                Keyboard.KeyUp -= Keyboard_KeyUp;
                // Going through the setter unhooks all events that were subscribed on the old data
                // field.
                DataField = null;
                AXLayout = null;
            }            
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// True from the start of a load in SetDataSource until UpdateData finishes; it blocks
        /// nested loads and defers read-only changes.
        /// </summary>
        bool isLoadingData = false;

        private bool _ReadOnly;
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
                // While loading, the value is only stored, and UpdateData applies ReadOnly
                // together with EnableEditData once the data is in place.
                if (!isLoadingData)
                    UpdateReadOnlyStatus(value);
            }
        }

        void UpdateReadOnlyStatus(bool value)
        {
            //readonly tabulky            
            if (MainView is AXGridView gridView)
            {
                // The main view is updated only once its AXView is assigned; every detail template
                // in the level tree is updated regardless.
                if (gridView.AXView != null)
                    gridView.ReadOnly = value;
            }

            //Updatování readonly u všech detailů pokud jsou nějaké v levelu tabulky
            foreach (GridLevelNode node in this.LevelTree.Nodes)
            {
                if (node.LevelTemplate is AXGridView)
                {
                    (node.LevelTemplate as AXGridView).ReadOnly = value;
                }
            }
        }


        public virtual void AfterSiteShown()
        {
            // Must run once the hosting site is shown; until then SetDataSource only sets
            // DataLoadRequested.
            Shown = true;
            if (DataLoadRequested)
            {
                SetDataSource();
            }
            if (this.MainView is AXGridView)
            {
                (this.MainView as AXGridView).updatecheckboxes();
                (this.MainView as AXGridView).UpdateSizes();
            }
        }

        public bool Shown { get; set; }
        public bool DataLoadRequested { get; set; }

        /// <summary>
        /// Walks the Parent chain recursively, starting with the control itself, and returns null
        /// when no ancestor is of type T.
        /// </summary>
        private T GetParentContainer<T>(Control control) where T : Control
        {
            if (control == null)
            {
                return null;
            }

            if (control is T)
            {
                return (T)control;
            }
            else
            {
                return GetParentContainer<T>(control.Parent);
            }
        }

        /// <summary>
        /// Nastavení datového zdroje dle datafieldu
        /// </summary>
        public void SetDataSource()
        {
            // A container that is being reloaded also postpones the load.
            var container = GetParentContainer<AXFormContainer>(this);

            if (!Visible || !Shown || (container != null && container.IsBeingReloaded))   //Při potomcích se formulář nemusí uchovat ve vizuálním stromu
            {
                DataLoadRequested = true;
                return;
            }

            object obj = DataSource;
            // An async view wraps the real data, so its View is unwrapped before comparing with
            // Viewer.Data.
            var asyncListDataSource = obj as AXViewAsync;
            if (asyncListDataSource != null)
                obj = asyncListDataSource.View;

            // Nothing happens when a load is already running or the grid already shows the
            // viewer's current data.
            if (DataField != null && !isLoadingData && obj != DataField.Viewer.Data)
            {
                // The grid is forced read-only for the duration of the load; UpdateData sets the
                // real state afterwards.
                UpdateReadOnlyStatus(true);
                isLoadingData = true;
                // Paired with EndDataLoading at the end of UpdateData.
                DataField?.Form?.BeginDataLoading();
                UpdateData();
            }
        }
        /// <summary>
        /// Vrací layout
        /// </summary>
        public LayoutKlasik AXLayout { get; set; }

        /// <summary>
        /// Replaces the grid's data with DataField.Viewer.Data and then ends the loading state
        /// opened by SetDataSource.
        /// </summary>
        void UpdateData()
        {
            // If not therre is still the old data on the grid
            if (DataSource != DataField.Viewer.Data)
            {
                // Going through AXDataSource rather than DataSource keeps the AXGridView's own
                // behaviour tied to the data.
                if (MainView is AXGridView) //Pokud je jako MainView AXGridView nesmí se přiřadit datasource přímo do View ale do AXDataSource aby došlo k požadovanému chování jako je Checked menu
                {
                    AXGridView gridView = (AXGridView)MainView;

                    // The position is saved here and restored in Viewer_LockedFocusedChanged.
                    gridView.SavePosition();
                    gridView.AXDataSource = null;
                    if (DataField != null)
                        DataField.LockFocusedChangedEvent();
                    try
                    {
                        gridView.AXDataSource = DataField.Viewer.Data;

                        //Nastavení FocusedObjectu               
                        var focusedDataObj = DataField.FocusedDataObject;
                        // Selects the row matching the field's focused data object, as far as
                        // SetFocusedObject allows.
                        SetFocusedObject(focusedDataObj);
                    }
                    catch (Exception ex)
                    {
                        ex.ShowException();
                    }
                }
                else
                {
                    DataSource = DataField.Viewer.Data;
                }
            }
            if (DataField != null)
                DataField.UnLockFocusedChangedEvent();
            isLoadingData = false;
            // Applies the stored ReadOnly value, or forces read-only when the field disallows
            // editing data.
            UpdateReadOnlyStatus(ReadOnly || !DataField.EnableEditData);
            //Aktivuje buttony v buttonu pokud je to child
            var container = GetParentContainer<AXFormContainer>(this);
            // Lets the parent container finish its loading state, and the form its data loading.
            container?.EndLoading();
            DataField?.Form?.EndDataLoading();
        }

        protected override BaseView CreateDefaultView()
        {
            // Uses the same view name as the constructor, so the default view is an AXGridView
            // too.
            return CreateView("AXGridView");
        }

        /// <summary>
        /// Nastaevní pole s datouou
        /// </summary>
        private AXGridViewControl _DataField;
        public AXGridViewControl DataField
        {
            get { return _DataField; }
            set
            {
                // Assigning the same field again does nothing, so handlers are never subscribed
                // twice.
                if (_DataField == value)
                    return;
                // All handlers are unsubscribed from the old field before it is replaced.
                if (_DataField != null)
                {
                    _DataField.Views.CollectionChanged -= Views_CollectionChanged;
                    _DataField.Viewer.DataChanged -= value_DataChangedHandler;
                    _DataField.FocusedObjectChanged -= Viewer_FocusedObjectChanged;
                    _DataField.LockedFocusedChanged -= Viewer_LockedFocusedChanged;
                    _DataField.ObjectChanged -= _DataField_ObjectChanged;
                    _DataField.Form.OnAfterReload -= Form_OnAfterReload;

                    _DataField.RequestRefreshData -= _DataField_RequestRefreshData;
                }
                _DataField = value;
                if (_DataField != null)
                {
                    // The view is initialized before AXView is set and before data is loaded into
                    // it.
                    ForceViewInitialize();
                    if (this.MainView is AXGridView) //pouze pokud je to gridview. ještě existuje možná wizard
                    {
                        ((AXGridView)this.MainView).AXView = DataField;
                    }
                    // Renames the control, builds the detail levels and starts the first load
                    // before the events are hooked, so notifications raised during that first load
                    // do not reach these handlers.
                    UpdateControl();
                    SetDataSource();
                    _DataField.Views.CollectionChanged += Views_CollectionChanged;
                    _DataField.Viewer.DataChanged += value_DataChangedHandler;
                    _DataField.FocusedObjectChanged += Viewer_FocusedObjectChanged;
                    _DataField.LockedFocusedChanged += Viewer_LockedFocusedChanged;
                    _DataField.ObjectChanged += _DataField_ObjectChanged;
                    _DataField.Form.OnAfterReload += Form_OnAfterReload;

                    _DataField.RequestRefreshData += _DataField_RequestRefreshData;
                }
            }
        }

        private void _DataField_RequestRefreshData(object sender, EventArgs e)
        {
            // A refresh request only recalculates the layout of the main view; data is not
            // reloaded here.
            MainView.LayoutChanged();
        }

        private void Form_OnAfterReload(object sender, EventArgs e)
        {
            SetDataSource();
        }

        void _DataField_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // Detail levels are rebuilt only when the object change is a reset.
            if (e.IsReset)
                GenerateDetails();
        }

        void Views_CollectionChanged(object sender,  System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            GenerateDetails();
        }

        private void UpdateControl()
        {
            this.Name = DataField.Name;            
            GenerateDetails();            
        }

        public void CreateImagesView()
        {
            // DataField is still null while Init runs, so the field stored by the constructor is
            // used.
            var field = DataField ?? datafield;
            if (field.IsGallery)
            {
                WinExplorerView gridView = new WinExplorerView(this);

                this.MainView = gridView;
                // Thumbnails are loaded asynchronously, cached and requested through
                // View_GetThumbnailImage.
                gridView.OptionsImageLoad.AsyncLoad = true;
                gridView.OptionsImageLoad.CacheThumbnails = true;
                gridView.OptionsImageLoad.LoadThumbnailImagesFromDataSource = true;
                gridView.GetThumbnailImage += View_GetThumbnailImage;
                gridView.AssignDescriptionField(field.PreviewFieldName);
                gridView.AssignTextField(field.CaptionFieldName);
                gridView.BorderStyle = BorderStyles.NoBorder;
                gridView.OptionsView.Style = WinExplorerViewStyle.ExtraLarge;
            }
        }

        /// <summary>
        /// Adds one detail level per data field view with a non-blank FieldName; relations that
        /// already have a level node are skipped, so repeated calls add no duplicates.
        /// </summary>
        private void GenerateDetails()
        {
            if (DataField == null)
                return;
            if (DataField.Views.Count > 0)  //pokud existují nějaké detailní pohledy
            {
                ((GridView)this.MainView).DetailVerticalIndent = 5;

                foreach (var view in DataField.Views)
                {
                    if (!string.IsNullOrWhiteSpace(view.FieldName) && !this.LevelTree.Nodes.Any(x => x.RelationName == view.FieldName))
                    {
                        // The detail view's name, child level name and relation name all use the
                        // view's FieldName, which is what the ViewRegistered handler matches on.
                        AXGridView detail = new AXGridView(this);
                        detail.Name = view.FieldName;
                        detail.ChildGridLevelName = view.FieldName;
                        detail.BorderStyle = BorderStyles.NoBorder;
                        detail.OptionsView.ShowViewCaption = false;

                        GridLevelNode node = new GridLevelNode();
                        node.LevelTemplate = detail;
                        node.RelationName = view.FieldName;

                        this.LevelTree.Nodes.Add(node);

                        // AXView is assigned after the node is in the level tree.
                        detail.AXView = view;
                    }
                }
            }
        }


        void View_GetThumbnailImage(object sender, ThumbnailImageEventArgs e)
        {
            if (sender is WinExplorerView)
            {
                WinExplorerView gridView = (WinExplorerView)sender;
                if (DataField?.DataSourceMetadata != null)
                {
                    // The row's data description is used as the file name for the image lookup,
                    // and the image is scaled into a 256 by 256 thumbnail.
                    var fileName = DataField.GetDataDescription(gridView.GetRow(e.DataSourceIndex));
                    e.ThumbnailImage = e.CreateThumbnailImage(DataField.DataSourceMetadata.GetImage(null, fileName), new Size(256, 256));
                }
            }
        }

        /// <summary>
        /// Finishes a load through UpdateData first and shows any error afterwards.
        /// </summary>
        private void CallBackLoadPersons(ICollection[] result, Exception ex)
        {
            UpdateData();        
            if (ex != null)
            {                
                ex.ShowException();
            }
        }
        
        void Viewer_LockedFocusedChanged(object sender, EventArgs e)
        {
            if (MainView is AXGridView)
            {
                AXGridView gridView = (AXGridView)MainView;
                // Returns to the position saved in UpdateData before the data swap.
                gridView.RestorePosition();
                gridView.UpdateAXViewFocusedObject(null);
            }
        }
        void Viewer_FocusedObjectChanged(object sender, FocusedObjectChangedEventArgs e)
        {
        }

        private void SetFocusedObject(object obj)
        {
            // Focuses nothing unless the field has FocusData set, the object is not null and the
            // focused view is an AXGridView; rows are matched with Equals.
            if (DataField.FocusData && obj != null && FocusedView is AXGridView view)
            {
                view.SetFocusedObject(x => obj.Equals(x), obj);
            }
        }

        public void DataField_Navigated(object sender, NavigationEventArgs e)
        {
            GridView gridview = (GridView)this.MainView;
            // Only the four navigation types below move the focused row; any other value is
            // ignored.
            switch (e.NavigationType)
            {
                case AXListDataSource.NavigationTypeEnum.First:
                    gridview.MoveFirst(); break;
                case AXListDataSource.NavigationTypeEnum.Previous:
                    gridview.MovePrev(); break;
                case AXListDataSource.NavigationTypeEnum.Next:
                    gridview.MoveNext(); break;
                case AXListDataSource.NavigationTypeEnum.Last:
                    gridview.MoveLast(); break;
            }
        }

        public void RefreshDataFieldData()
        {
            // Reloads the field and assigns the data straight to DataSource, without the
            // visibility checks and loading state of SetDataSource.
            this.DataField.Load();
            this.DataSource = DataField.Viewer.Data;
        }

        void value_DataChangedHandler(object sender, EventArgs e)
        {
            if (DataField != null)
            {
                SetDataSource();
            }
        }

        internal void AXUpdate()
        {
            //Aktualizuje vizualní komponentu
            this.Update();

            // Update paints pending invalid areas, Refresh repaints the whole control, and
            // RefreshDataSource reloads rows from the current source.
            this.Refresh();

            this.RefreshDataSource();
        }

        internal void CategorizedChanged()
        {
            if (this.MainView is AXGridView)
                ((AXGridView)MainView).CategorizedChanged();
        }

        /// <summary>
        /// Holds the constructor argument until Load passes it to DataField.
        /// </summary>
        private AXGridViewControl datafield;
        private GridView gridView1;
        private void InitializeComponent()
        {
            gridView1 = new GridView();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // gridView1
            // 
            gridView1.GridControl = this;
            gridView1.Name = "gridView1";
            MainView = gridView1;
            ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            ((System.ComponentModel.ISupportInitialize)(gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
        }

        public void OnJumpedAtMe()
        {
            Focus();
            if (this.FocusedView is AXGridView view)
            {
                // When the field is editable, in EmptyForm mode and has no rows, a row is inserted
                // and loaded first, so there is a cell to edit.
                if (!DataField.Viewer.ReadOnly && DataField.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.EmptyForm && view.DataController.ListSourceRowCount == 0)
                {
                    DataField.InsertRow();
                    UpdateData();
                }
                view.MoveNextToNextCell(view.FocusedColumn);
                // The editor is opened only when at least one row exists.
                if (view.DataController.ListSourceRowCount > 0)
                    view.ShowEditor();
            }
        }        
    }

    /// <summary>
    /// Registers the view name "GridViewDataField", which creates an AXGridView with MyGridViewInfo
    /// and MyGridHandler.
    /// </summary>
    public class DataFieldGridViewInfoRegistrator : DevExpress.XtraGrid.Registrator.GridInfoRegistrator
    {
        public override string ViewName => "GridViewDataField";

        public override BaseView CreateView(GridControl grid)
        {
            return new AXGridView(grid);
        }

        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new MyGridViewInfo(view as AXGridView);
        }

        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new MyGridHandler(view as AXGridView);
        }
    }

    /// <summary>
    /// Passes the grid view to the base DevExpress handler with no changed behaviour.
    /// </summary>
    public class MyGridHandler : DevExpress.XtraGrid.Views.Grid.Handler.GridHandler
    {
        public MyGridHandler(DevExpress.XtraGrid.Views.Grid.GridView gridView) : base(gridView)
        {
        }
    }

    /// <summary>
    /// Passes the grid view to the base DevExpress view info with no changed behaviour.
    /// </summary>
    public class MyGridViewInfo : DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo
    {
        public MyGridViewInfo(DevExpress.XtraGrid.Views.Grid.GridView gridView) : base(gridView)
        {
        }
    }
}
