/*
 * Hosts several alternative views of one data source, such as a grid, tree, calendar and pivot,
 * and routes selection, focus, the context menu, row insert and delete, and double-click through
 * whichever view is focused. When a change of ViewerControlType is reported, OnObjectChanged
 * creates the matching view in Views if it is absent and focuses it. For tree, calendar and pivot
 * it also turns server mode off on a view data source. An optional categorization control, found
 * by name among the form's components, stays wired through event handlers: its focus changes
 * refresh the focused view, and its activity changes are raised again as CategorizedChanged. Views
 * is created in Init, and most settings are stored through GetMemberValue and SetMemberValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [DisplayName("Kontejnér dat")]
    public class AXViewerControl : AXControl, IAXDataSelectionProvider, IAXFocusedDataProvider
    {
        /// <summary>
        /// The aliases at the end share values with earlier members: ReadOnly equals Viewer,
        /// EditableGrid equals Editable, and FormView and Detailing both equal
        /// EditableInDetailPreview, so a comparison cannot tell an alias from its target.
        /// </summary>
        public enum ViewerModeEnum
        {
            None,
            Viewer,
            Editable,
            AggregatedViewer,
            EditableInDetailPreview,
            // further modes part 011 names
            DropView, Cards, DataControl, Detail, Exclusive, NestedData,
            // the grid of a code list form and of a book form (016)
            Ciselnik, Kniha,
            // Modes 015's grid has of its own.
            Normal,
            Numerals,
            Create,
            EmptyForm,
            Explore,
            Report,
            // Names 015's grid menu uses for the modes above ("Tabulka ke čtení", "Editovatelná tabulka",
            // "Editovatelná tabulka v detailním náhledu").
            ReadOnly = Viewer,
            EditableGrid = Editable,
            FormView = EditableInDetailPreview,
            Detailing = EditableInDetailPreview
        }

        private string _CustomGridTypeName;
        [AXBindable("CustomGridTypeName")]
        [AXSerializable]
        public string CustomGridTypeName
        {
            get => GetMemberValue(nameof(CustomGridTypeName), ref _CustomGridTypeName);
            set => SetMemberValue(nameof(CustomGridTypeName), value, ref _CustomGridTypeName);
        }

        string _CategorizedByName;
        bool _CategorizeByType;
        ViewerModeEnum _ViewerMode;

        bool _CategoryVisible = false;
        AXViewerControlType _ViewerControlType;
        AXColumnViewsCollection _Views;
        AXColumnsView _FocusedView;
        bool _ShowToolBar;
        bool _ShowFilter;
        private bool _ActAsLookUp;
        bool _ShowCaption = true;
        bool _ShowFullText = true;
        AXCategorizationControl _CategorizedBy;

        public AXViewerControl(AXForm form, string name = null) : base(form, name) { }

        /// <summary>
        /// Editing counts as allowed when the user has either the edit right or the new right, so a
        /// new-only right still enables it.
        /// </summary>
        public override bool GetEditRight()
        {
            return GetRight(RightEnum.Edit) || GetRight(RightEnum.New);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the setter unhooks both event handlers from the categorization
                // control, so that control no longer holds delegates pointing back at this viewer.
                CategorizedBy = null;
            }
            base.Dispose(disposing);
        }

        protected override void Init()
        {
            // Views is created only after the base initialization has run, and it gets a back
            // reference to this viewer.
            base.Init();
            Views = new AXColumnViewsCollection(Form, "Views") { ElementsDefaultName = "View", Caption = "Pohledy" };
            Views.Viewer = this;
        }

        [AXBindable("CategorizedByName")]
        [AXSerializable]
        public string CategorizedByName
        {
            get => GetMemberValue(nameof(CategorizedByName), ref _CategorizedByName);
            set
            {
                // The name is stored first. Every visible pane is then loaded before the name is
                // looked up among the form's components. CategorizedBy changes only when that
                // component is an AXCategorizationControl; otherwise the previous control stays
                // wired.
                SetMemberValue(nameof(CategorizedByName), value, ref _CategorizedByName);
                foreach (var item in Form.Panes)
                {
                    if (item.Visible)
                        item.LoadIfNeeded();
                }
                if (Form.Components[value] is AXCategorizationControl)
                    CategorizedBy = (AXCategorizationControl)Form.Components[value];
            }
        }

        public AXCategorizationControl CategorizedBy
        {
            get => _CategorizedBy;
            set
            {
                // Setting the same control again returns early, so the handlers are never attached
                // twice.
                if (_CategorizedBy == value)
                    return;
                if (_CategorizedBy != null)
                {
                    _CategorizedBy.ActiveChanged -= _CategorizedBy_ActiveChanged;
                    _CategorizedBy.FocusedChanged -= _CategorizedBy_FocusedChanged;
                }
                _CategorizedBy = value;
                if (_CategorizedBy != null)
                {
                    _CategorizedBy.ActiveChanged += _CategorizedBy_ActiveChanged;
                    _CategorizedBy.FocusedChanged += _CategorizedBy_FocusedChanged;
                }
            }
        }

        private void _CategorizedBy_FocusedChanged(object sender, EventArgs e)
        {
            // A focus change in the categorization refreshes the focused view's data.
            FocusedView.RefreshData();
        }

        private void _CategorizedBy_ActiveChanged(object sender, EventArgs e)
        {
            // Activity changes in the categorization are passed on as CategorizedChanged, with
            // this viewer as the sender.
            CategorizedChanged?.Invoke(this, new EventArgs());
        }

        public event EventHandler CategorizedChanged;

        public bool IsInCategory(object data)
        {
            // Returns false when there is no categorization or no data source. Otherwise the
            // item's data description is tested against the categorization's focused category.
            return CategorizedBy != null && DataSource != null && CategorizedBy.Info.IsInFocusedCategory(CategorizedBy.FocusedDataObject, DataSource.GetAXDataDescription(data));
        }

        public void AddIntoCategory(object data)
        {
            // AddIntoCategory and RemoveFromCategory do nothing when either the categorization or
            // the data source is missing.
            if (CategorizedBy != null && DataSource != null)
                CategorizedBy.Info.AddIntoCategory(CategorizedBy.FocusedDataObject, DataSource.GetAXDataDescription(data));
        }

        public void RemoveFromCategory(object data)
        {
            if (CategorizedBy != null && DataSource != null)
                CategorizedBy.Info.RemoveFromCategory(CategorizedBy.FocusedDataObject, DataSource.GetAXDataDescription(data));
        }

        public ICollection<IAXDataDescription> SelectedDataObjects => FocusedView.SelectedDataObjects;

        public ICollection<IAXDataDescription> SelectedDataObjectsLoaded
        {
            get
            {
                // When the data source's data is an AXView, the focused view is asked to load the
                // selected objects before the same collection is returned.
                if ((DataSource as IAXDataComponent)?.Data is AXView)
                {
                    FocusedView.RequestLoadSelectedObjects();
                }
                return FocusedView.SelectedDataObjects;
            }
        }

        internal void PerformSelectedChanged()
        {
            SelectedDataObjectsChanged?.Invoke(this, new EventArgs());
        }

        public event EventHandler SelectedDataObjectsChanged;

        public void DoubleClick()
        {
            // Custom handlers run first, and if one of them sets Handled nothing else happens.
            // Otherwise, in every mode except Editable (and its alias EditableGrid), the focused
            // view's context menu runs its default action, if such a menu exists.
            CustomActionEventArgs args = new CustomActionEventArgs();
            CustomDoubleClick?.Invoke(this, args);
            if (args.Handled == false)
            {
                if (ViewerMode != ViewerModeEnum.Editable)
                {
                    AXContextMenuInfo contextMenu = AXBehaviour.GetContextMenuInfo(FocusedView);
                    if (contextMenu != null)
                        contextMenu.PerformDefaultAction();
                }
            }
        }

        /// <summary>
        /// This property is bindable but, unlike most settings here, it is not marked serializable.
        /// </summary>
        [AXBindable("ActAsLookUp")]
        public bool ActAsLookUp
        {
            get => GetMemberValue<bool>(nameof(ActAsLookUp), ref _ActAsLookUp);
            set => SetMemberValue<bool>(nameof(ActAsLookUp), value, ref _ActAsLookUp);
        }

        public event CustomActionHandler CustomDoubleClick;

        [AXSerializable]
        public AXColumnViewsCollection Views
        {
            get
            {
                // Each read calls LoadIfNeeded, so reading Views can trigger loading of the
                // control.
                LoadIfNeeded();
                return _Views;
            }
            set
            {
                if (_Views == value)
                    return;
                _Views = value;
            }
        }

        public AXGridViewControl Grid => Views.Grid;

        public AXPivotViewControl Pivot => Views.Pivot;

        [AXEnumSerializable]
        public AXViewerControlType ViewerControlType { get => GetMemberValue(nameof(ViewerControlType), ref _ViewerControlType); set => SetMemberValue(nameof(ViewerControlType), value, ref _ViewerControlType); }

        [AXBindable]
        public AXColumnsView FocusedView
        {
            get => GetMemberValue(nameof(FocusedView), ref _FocusedView);
            set
            {
                // The ObjectChanged subscription moves from the old focused view to the new one,
                // so FocusedViewPropertyChanged always reports changes of the view that is focused
                // now.
                if (value == _FocusedView)
                    return;
                if (_FocusedView != null)
                {
                    _FocusedView.ObjectChanged -= _FocusedView_ObjectChanged;
                }
                SetMemberValue(nameof(FocusedView), value, ref _FocusedView);
                if (_FocusedView != null)
                {
                    _FocusedView.ObjectChanged += _FocusedView_ObjectChanged;
                }
            }
        }

        private void _FocusedView_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (FocusedViewPropertyChanged != null)
                FocusedViewPropertyChanged(this, new EventArgs());
        }

        public event EventHandler FocusedViewPropertyChanged;

        [AXBindable("CategorizeByType")]
        [AXSerializable]
        public bool CategorizeByType
        {
            get => GetMemberValue<bool>(nameof(CategorizeByType), ref _CategorizeByType);
            set => SetMemberValue<bool>(nameof(CategorizeByType), value, ref _CategorizeByType);
        }

        [AXSerializable]
        public bool CategoryVisible
        {
            get => GetMemberValue<bool>(nameof(CategoryVisible), ref _CategoryVisible);
            set => SetMemberValue<bool>(nameof(CategoryVisible), value, ref _CategoryVisible);
        }

        public bool IsCategorizied => false;

        public AXTreeViewControl Tree => Views.Tree;
        public AXCalendarControl Calendar => Views.Calendar;

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(nameof(ViewerControlType)))
            {
                // For each type, the matching view is added under a default name only when it is
                // absent, and is then focused. Grid and Custom both use the grid. Any value not
                // listed here leaves the views as they are.
                switch (ViewerControlType)
                {
                    case AXViewerControlType.Grid:
                        if (Grid == null)
                        {
                            Views.Add(new AXGridViewControl(Form) { Name = "Tabulka" });
                        }
                        FocusedView = Grid;
                        break;
                    case AXViewerControlType.Custom:
                        if (Grid == null)
                        {
                            Views.Add(new AXGridViewControl(Form) { Name = "Tabulka" });
                        }
                        FocusedView = Grid;
                        break;
                    case AXViewerControlType.Tree:
                        if (Tree == null)
                        {
                            Views.Add(new AXTreeViewControl(Form) { Name = "Strom" });
                        }
                        // The tree, calendar and pivot cases turn server mode off on a view data
                        // source; the grid cases leave server mode as it is.
                        if (DataSource is AXViewDataSource)
                        {
                            (DataSource as AXViewDataSource).EnableServerMode = false;
                        }
                        FocusedView = Tree;
                        break;
                    case AXViewerControlType.Calendar:
                        if (Calendar == null)
                        {
                            Views.Add(new AXCalendarControl(Form) { Name = "Kalendář" });
                        }
                        if (DataSource is AXViewDataSource)
                        {
                            (DataSource as AXViewDataSource).EnableServerMode = false;
                        }
                        FocusedView = Calendar;
                        break;
                    case AXViewerControlType.Pivot:
                        if (Pivot == null)
                        {
                            Views.Add(new AXPivotViewControl(Form) { Name = "Analýza" });
                        }
                        if (DataSource is AXViewDataSource)
                        {
                            (DataSource as AXViewDataSource).EnableServerMode = false;
                        }
                        FocusedView = Pivot;
                        break;
                }
            }
            if (e.IsResetOrPropertyName(nameof(DataMemberInfo)))
            {
                // A change of the bound data member makes every view update itself.
                foreach (var item in Views)
                {
                    item.Update();
                }
            }
            // The base handling runs only after the view switch and the view updates.
            base.OnObjectChanged(sender, e);

        }

        public override void OnDataSourceDataChanged()
        {
            base.OnDataSourceDataChanged();
            if (DataSource is AXViewDataSource)
            {
                // With a tree, calendar or pivot view, fresh data on a view data source keeps server
                // mode off, so it stays in line with the switch above.
                if (ViewerControlType == AXViewerControlType.Tree || ViewerControlType == AXViewerControlType.Calendar || ViewerControlType == AXViewerControlType.Pivot)
                    (DataSource as AXViewDataSource).EnableServerMode = false;
            }
        }

        public override AXMenu GetContextMenu()
        {
            // The focused view supplies the context menu; the base menu is used only when no view
            // is focused.
            if (FocusedView != null)
                return FocusedView.GetContextMenu();

            return base.GetContextMenu();
        }

        /// <summary>
        /// These handlers only set ViewerControlType. The view switch itself happens in
        /// OnObjectChanged when the change of that property is reported.
        /// </summary>
        private void grid_Clicked(object sender, EventArgs e)
        {
            ViewerControlType = AXViewerControlType.Grid;
        }

        private void calendar_Clicked(object sender, EventArgs e)
        {
            ViewerControlType = AXViewerControlType.Calendar;
        }

        private void tree_Clicked(object sender, EventArgs e)
        {
            ViewerControlType = AXViewerControlType.Tree;
        }

        public bool HasTreeStructure => Tree != null;
        public bool HasCalendarStructure => Calendar != null;

        public void DeleteRow()
        {
            // Only a focused AXDataObject is deleted; any other focused description, or no focus
            // at all, is ignored.
            if (FocusedView.FocusedDataObject is AXDataObject)
                (FocusedView.FocusedDataObject as AXDataObject).Delete();
        }

        private void DeleteButton_Clicked(object sender, EventArgs e)
        {
            DeleteRow();
        }

        private void InsertButton_Clicked(object sender, EventArgs e)
        {
            InsertRow();
        }

        public void InsertRow()
        {
            // Does nothing when no view is focused.
            FocusedView?.InsertRow();
        }

        [AXBindable("ViewerMode")]
        [AXEnumSerializable]
        public ViewerModeEnum ViewerMode
        {
            get => GetMemberValue(nameof(ViewerMode), ref _ViewerMode);
            set
            {
                // Acts only when SetMemberValue reports a change. None and Viewer (also ReadOnly)
                // switch EditableBase off. Other modes leave EditableBase as it was, so returning
                // to Editable does not switch it back on.
                if (SetMemberValue(nameof(ViewerMode), value, ref _ViewerMode))
                {
                    if (ViewerMode == ViewerModeEnum.None || ViewerMode == ViewerModeEnum.Viewer)
                        EditableBase = false;
                }
            }
        }

        public ViewerModeEnum GetViewerMode()
        {
            return ViewerMode;
        }

        public void Reload(bool dropIdentityMap = false, System.Collections.IList newObjectsFromNestedSession = null)
        {
        }

        [AXSerializable]
        public bool ShowToolBar
        {
            get => GetMemberValue<bool>(nameof(ShowToolBar), ref _ShowToolBar);
            set => SetMemberValue<bool>(nameof(ShowToolBar), value, ref _ShowToolBar);
        }

        [AXSerializable]
        public bool ShowCaption
        {
            get
            {
                // A form that has a parent form never shows the caption, whatever value is stored.
                if (Form?.ParentForm != null)
                    return false;
                return GetMemberValue<bool>(nameof(ShowCaption), ref _ShowCaption);
            }
            set => SetMemberValue<bool>(nameof(ShowCaption), value, ref _ShowCaption);
        }

        [AXBindable("ShowFilter")]
        [AXSerializable]
        public bool ShowFilter
        {
            // The stored value counts only while ReadOnly is true; otherwise the filter always
            // reads as hidden.
            get => ReadOnly && GetMemberValue<bool>(nameof(ShowFilter), ref _ShowFilter);
            set => SetMemberValue<bool>(nameof(ShowFilter), value, ref _ShowFilter);
        }

        [AXBindable("ShowFullText")]
        [AXSerializable]
        public bool ShowFullText
        {
            get => GetMemberValue<bool>(nameof(ShowFullText), ref _ShowFullText);
            set => SetMemberValue<bool>(nameof(ShowFullText), value, ref _ShowFullText);
        }

        /// <summary>
        /// Returns null when no view is focused.
        /// </summary>
        public override IAXDataDescription FocusedDataObject => FocusedView?.FocusedDataObject;

        /// <summary>
        /// Stored on its own, with no link to ShowToolBar.
        /// </summary>
        [AXSerializable]
        public bool ToolBarVisible { get; set; }

        public object KeyLookupRequest;
        /// <summary>
        /// Only records the key in KeyLookupRequest, replacing any earlier request.
        /// </summary>
        public void Lookup(object key)
        {
            KeyLookupRequest = key;
        }

        /// <summary>
        /// This is a plain delegate field rather than an event, so assigning it replaces any
        /// earlier handler. OpenLinkCustom calls it only when it is set.
        /// </summary>
        public Action<AXColumnBase, object> CustomLinkOpened;
        internal void OpenLinkCustom(AXColumnBase column, object data)
        {
            CustomLinkOpened?.Invoke(column, data);
        }
    }
}
