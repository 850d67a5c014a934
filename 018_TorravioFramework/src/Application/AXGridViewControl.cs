/*
 * Grid view control with bindable display options, a collection of child views, sorting rules and
 * toolbar menu items. Init builds the Views collection with this grid as owner and then pushes the
 * current Viewer to every child. OnViewerChanged repeats that push whenever the viewer changes.
 * UpdateToolBarMenu creates its check boxes and buttons once, adding them to ToolbarMenu, and
 * re-syncs the checked states on every call. GetSorting returns the explicit sort property, or
 * else the first default-sorting column. A callback can be attached to run after the focused cell
 * moves.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXGridViewControl : AXColumnsView
    {
        bool _OnlyOneSelectedGroup;
        /// <summary>
        /// Defaults to true when no saved value overrides it.
        /// </summary>
        private bool _ShowFiltersRow = true;
        private string _SortingPropertyName;
        private bool _IsHTMLPreview;
        private AXGridViewsCollection _Views;
        private bool _IsGallery;
        private bool _ImmediateUpdateRowPosition;
        private int _PreviewFontSizeDelta;
        /// <summary>
        /// Defaults to Bold; stored as an int through the enum serializer.
        /// </summary>
        private FontStyle _PreviewFontStyleDelta = FontStyle.Bold;

        private AXMenuButton HledatMenuButton;
        private AXMenuButton ExcelMenuButton;
        private AXMenuCheckBox HledaciRadekMenuButton;
        private AXMenuCheckBox VyberZatrzenimMenuButton;
        private AXMenuCheckBox ZobrazovatPatickuMenuButton;

        /// <summary>
        /// Invoked with row, value and field name by DoAfterMoveFocusedRowColumn, and skipped when
        /// null.
        /// </summary>
        public Action<object, object, string> DoAfterMoveCell;
        /// <summary>
        /// Defaults to true, so GetSorting returns a sort field unless it is switched off.
        /// </summary>
        private bool _UseDefaultSorting = true;

        public AXGridViewControl(AXForm form, string name = null) : base(form, name)
        {
        }

        [AXBindable("IsGallery")]
        [AXSerializable]
        public bool IsGallery
        {
            get { return GetMemberValue("IsGallery", ref _IsGallery); }
            set { SetMemberValue("IsGallery", value, ref _IsGallery); }
        }

        [AXBindable("ImmediateUpdateRowPosition")]
        [AXSerializable]
        public bool ImmediateUpdateRowPosition
        {
            get { return GetMemberValue("ImmediateUpdateRowPosition", ref _ImmediateUpdateRowPosition); }
            set { SetMemberValue("ImmediateUpdateRowPosition", value, ref _ImmediateUpdateRowPosition); }
        }

        public AXGridViewControl Parent { get; set; }

        protected override void Init()
        {
            base.Init();
            // Created after base.Init; View=this lets InsertItem give each child this grid as
            // Parent and Viewer.
            Views = new AXGridViewsCollection(Form, "Views")
            {
                ElementsDefaultName = "View",
                Caption = "Pohledy",
                View=this
            };
            // Pushes the current Viewer to any children already present.
            OnViewerChanged();
        }

        public override void OnViewerChanged()
        {
            base.OnViewerChanged();
            // Views must be set before this runs; Init assigns it first.
            foreach (var item in Views)
            {
                item.Viewer = this.Viewer;
            }
        }

        [AXBindable("ShowFiltersRow")]
        [AXSerializable]
        public bool ShowFiltersRow { get { return GetMemberValue("ShowFiltersRow", ref _ShowFiltersRow); } set { SetMemberValue("ShowFiltersRow", value, ref _ShowFiltersRow); } }
        [AXBindable("IsHTMLPreview")]
        [AXSerializable]
        public bool IsHTMLPreview { get { return GetMemberValue("IsHTMLPreview", ref _IsHTMLPreview); } set { SetMemberValue("IsHTMLPreview", value, ref _IsHTMLPreview); } }
        [AXBindable("PreviewFontSizeDelta")]
        [AXSerializable]
        public int PreviewFontSizeDelta { get { return GetMemberValue("PreviewFontSizeDelta", ref _PreviewFontSizeDelta); } set { SetMemberValue("PreviewFontSizeDelta", value, ref _PreviewFontSizeDelta); } }
        [AXBindable("PreviewFontStyleDelta")]
        [AXEnumSerializableAttribute]
        public FontStyle PreviewFontStyleDelta { get { return GetMemberValue("PreviewFontStyleDelta", ref _PreviewFontStyleDelta); } set { SetMemberValue("PreviewFontStyleDelta", value, ref _PreviewFontStyleDelta); } }
        [AXBindable("OnlyOneSelectedGroup")]
        [AXSerializable]
        public bool OnlyOneSelectedGroup { get { return GetMemberValue("OnlyOneSelectedGroup", ref _OnlyOneSelectedGroup); } set { SetMemberValue("OnlyOneSelectedGroup", value, ref _OnlyOneSelectedGroup); } }

        [AXSerializable]
        public AXGridViewsCollection Views
        {
            get { return _Views; }
            set
            {
                if (_Views == value)
                {
                    return;
                }
                _Views = value;
            }
        }

        [AXBindable("SortingPropertyName")]
        [AXSerializable]
        public string SortingPropertyName { get{ return GetMemberValue("SortingPropertyName", ref _SortingPropertyName); } set { SetMemberValue("SortingPropertyName", value, ref _SortingPropertyName); } }
        [AXBindable("UseDefaultSorting")]
        [AXSerializable]
        public bool UseDefaultSorting
        {
            get
            {
                return GetMemberValue("UseDefaultSorting", ref _UseDefaultSorting);
            }
            set
            {
                SetMemberValue("UseDefaultSorting", value, ref _UseDefaultSorting);
            }
        }

        /// <summary>
        /// Explicit SortingPropertyName wins. For example, with it null and columns A (not default)
        /// and B (default), the result is "B". With no default column, or with UseDefaultSorting
        /// false, the result is null.
        /// </summary>
        public string GetSorting()
        {
            if (UseDefaultSorting)
                return SortingPropertyName ?? Columns.Where(x => x.IsDefaultSorting).Select(x => x.FieldName).FirstOrDefault();
            else
                return null;
        }
        /// <summary>
        /// Each item is created and added to ToolbarMenu only on the first call. Later calls just
        /// refresh the Checked states, so items are not added twice.
        /// </summary>
        protected override void UpdateToolBarMenu()
        {
            if (HledaciRadekMenuButton == null)
            {
                HledaciRadekMenuButton = new AXMenuCheckBox(Form, "AutoFilterMenuButton");
                HledaciRadekMenuButton.ImageName = "Find";
                HledaciRadekMenuButton.Caption = "Křížové hledání";
                HledaciRadekMenuButton.Enabled = true;
                HledaciRadekMenuButton.BeginGroup = true;
                HledaciRadekMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                // Toggles the auto-filter row on the viewer's focused view, while Checked is read
                // from this grid's ShowAutoFilterRow.
                HledaciRadekMenuButton.Clicked += (s, e) => { Viewer.FocusedView.ShowAutoFilterRow = !Viewer.FocusedView.ShowAutoFilterRow; };
                ToolbarMenu.Add(HledaciRadekMenuButton);
            }
            HledaciRadekMenuButton.Checked = this.ShowAutoFilterRow;

            if (VyberZatrzenimMenuButton == null)
            {
                VyberZatrzenimMenuButton = new AXMenuCheckBox(Form, "VyberZatrzenimMenuButton");
                VyberZatrzenimMenuButton.ImageName = "SelectByCheckBox";
                VyberZatrzenimMenuButton.Caption = "Výběr zatržením";
                VyberZatrzenimMenuButton.Enabled = true;
                VyberZatrzenimMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                VyberZatrzenimMenuButton.Clicked += (s, e) => { this.SelectCheckBoxes = !this.SelectCheckBoxes; };
                ToolbarMenu.Add(VyberZatrzenimMenuButton);
            }
            VyberZatrzenimMenuButton.Checked = this.SelectCheckBoxes;

            if (ZobrazovatPatickuMenuButton == null)
            {
                ZobrazovatPatickuMenuButton = new AXMenuCheckBox(Form, "ZobrazovatPatickuMenuButton");
                ZobrazovatPatickuMenuButton.ImageName = "GroupFooter";
                ZobrazovatPatickuMenuButton.Caption = "Patička";
                ZobrazovatPatickuMenuButton.Enabled = true;
                ZobrazovatPatickuMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                ZobrazovatPatickuMenuButton.Clicked += (s, e) => { this.ShowFooter = !this.ShowFooter; };
                ToolbarMenu.Add(ZobrazovatPatickuMenuButton);
            }
            ZobrazovatPatickuMenuButton.Checked = this.ShowFooter;




            // The report and export buttons have no checked state, so they are only created, never
            // refreshed.
            if (HledatMenuButton == null)
            {
                HledatMenuButton = new AXMenuButton(Form, "HledatMenuButton");
                HledatMenuButton.ImageName = "Report";
                HledatMenuButton.Caption = "Opis tabulky";
                HledatMenuButton.Enabled = true;
                HledatMenuButton.BeginGroup = true;
                HledatMenuButton.BeginButtonGroup = true;
                HledatMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                // false shows the report itself; the export button below passes true.
                HledatMenuButton.Clicked += (s, e) => { this.ShowReport(false); };
                ToolbarMenu.Add(HledatMenuButton);
            }

            if (ExcelMenuButton == null)
            {
                ExcelMenuButton = new AXMenuButton(Form, "HledatMenuButton");
                ExcelMenuButton.ImageName = "ExportToXLSX";
                ExcelMenuButton.Caption = "Export do excelu";
                ExcelMenuButton.Enabled = true;
                ExcelMenuButton.BeginGroup = false;
                ExcelMenuButton.BeginButtonGroup = true;
                ExcelMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                ExcelMenuButton.Clicked += (s, e) => { this.ShowReport(true); };
                ToolbarMenu.Add(ExcelMenuButton);
            }
        }

        /// <summary>
        /// Delegates to AXBehaviour.Navigate with this grid.
        /// </summary>
        public NavigationDecision GetFirsColumn()
        {
            return AXBehaviour.Navigate(this);
        }

        /// <summary>
        /// Forwards to DoAfterMoveCell when it is set.
        /// </summary>
        public void DoAfterMoveFocusedRowColumn(object row, object value, string fieldName)
        {
            DoAfterMoveCell?.Invoke(row, value, fieldName);
        }
    }
}
