/*
 * Shows a tree of named filters in a DevExpress TreeList in virtual mode: the data source is the
 * root Filter, and each filter's sub-filters are fetched on demand, preceded by an extra string
 * node "Označit vše". Setting FilterProvider or Filter calls Init, which builds the column, images
 * and event subscriptions once, guarded by isInit, and rebinds DataSource on every call. When
 * AreStatesVisible is true, root nodes get a state image chosen by IsQuickAccess and single-node
 * dragging is enabled. Drops are refused over non-filter nodes, and MyTreeListHandler turns
 * "After" drops into child drops.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Handler;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    /// <summary>
    ///  Tato třída slouží k zobrazení AXNamedFilters pomocí stromu
    /// </summary>
    public class AXNamedFilterTreeWinControl : AXTransparentTreeList
    {
        #region Fields

        /// <summary>
        /// Pole s AXNamedFilters
        /// </summary>
        private AXNamedFilter _Filter;
        /// <summary>
        /// State images are addressed by position: index 0 is the first image added in Init and
        /// index 1 is "hide", and GetStateImage depends on this order.
        /// </summary>
        private SvgImageCollection svgImageCollection1;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// When this is non-null, the Filter getter ignores _Filter and returns the provider's
        /// UserFilters.
        /// </summary>
        private IAXNamedFiltersProvider _FilterProvide;
        #endregion
        #region Constructors

        public AXNamedFilterTreeWinControl()
        {

        }

        protected AXNamedFilterTreeWinControl(object ignore)
            : base(ignore)
        {

        }


        #endregion
        #region Methods Public

        #endregion
        #region Methods Protected

        /// <summary>
        /// Removes every handler that Init adds. In C#, removing a delegate that was never added
        /// does nothing, so disposing before Init is harmless.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
         
            // make sure events are unsubscribed  
            if (disposing)
            {
                VirtualTreeGetChildNodes -= AXNamedFilterTree_VirtualTreeGetChildNodes;
                VirtualTreeGetCellValue -= AXNamedFilterTree_VirtualTreeGetCellValue;
                CustomDrawNodeCell -= AXNamedFilterTreeWinControl_CustomDrawNodeCell;
                GetStateImage -= AXNamedFilterTreeWinControl_GetStateImage;
                CalcNodeDragImageIndex -= AXNamedFilterTreeWinControl_CalcNodeDragImageIndex;
                DragOver -= AXNamedFilterTreeWinControl_DragOver;
                svgImageCollection1?.Dispose();
                svgImageCollection1 = null;
                components?.Dispose();
                components = null;
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Properties Public


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IAXNamedFiltersProvider FilterProvider
        {
            get { return _FilterProvide; }
            set
            {
                // Assigning the same reference returns early and skips Init. Assigning null still
                // calls Init, which then binds DataSource to _Filter.
                if(_FilterProvide == value)
                    return;
                _FilterProvide = value;
                Init();

            }
        }

        /// <summary>
        /// Vrací a nastavuje pole s AXNamedFilters
        /// </summary>
        public AXNamedFilter Filter
        {
            get
            {
                // The provider takes precedence, so _Filter is returned only while no provider is
                // set.
                if (FilterProvider != null)
                    return FilterProvider.Filters.UserFilters;
                return _Filter;

            }
            set
            {
                // If a provider is set, Init still runs here, but DataSource is bound to the
                // provider's UserFilters because Init reads this getter, not _Filter.
                if (_Filter == value)
                    return;

                _Filter = value;
                Init();
            }
        }

        bool isInit = false;
        
        /// <summary>
        /// The first call configures the control. Every call, including later ones, rebinds
        /// DataSource to the current Filter value.
        /// </summary>
        void Init()
        {
            if (isInit == false)
            {
                var resources = new ComponentResourceManager(typeof(AXNamedFilterTreeWinControl));

                this.svgImageCollection1 = new SvgImageCollection();
                // This order fixes the state image indexes: this image is index 0 and "hide" is
                // index 1.
                svgImageCollection1.Add("security_visibility", "image://svgimages/icon builder/security_visibility.svg");
                this.svgImageCollection1.Add("hide", ((SvgImage)(resources.GetObject("svgImageCollection1.hide"))));
                ScrollBarBase.ApplyUIMode(Controls.OfType<VScrollBarBase>().FirstOrDefault(), ScrollUIMode.Touch);
                ScrollBarBase.ApplyUIMode(Controls.OfType<HScrollBarBase>().FirstOrDefault(), ScrollUIMode.Touch);

                // Checking a node checks all its descendants, including the leading string node,
                // and parents never show a partial state.
                OptionsBehavior.AllowIndeterminateCheckState = false;
                OptionsBehavior.AllowRecursiveNodeChecking = true;

                var repositoryItemButtonEdit1 = new RepositoryItemButtonEdit();

                repositoryItemButtonEdit1.AllowHtmlDraw = DefaultBoolean.True;
                repositoryItemButtonEdit1.AutoHeight = false;
                repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
                repositoryItemButtonEdit1.TextEditStyle = TextEditStyles.HideTextEditor;


                // This is the only column created here; its text comes from
                // AXNamedFilterTree_VirtualTreeGetCellValue.
                TreeListColumn col = this.Columns.Add();
                col.Caption = "Name";
                col.ColumnEdit = repositoryItemButtonEdit1;
                col.MinWidth = 33;
                col.Name = "colName";
                col.OptionsColumn.AllowFocus = false;
                col.Visible = true;
                col.VisibleIndex = 0;

                OptionsView.ShowCheckBoxes = true;

                this.HorzScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Auto;
                this.VertScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Auto;

                col.BestFit();

                VirtualTreeGetChildNodes += AXNamedFilterTree_VirtualTreeGetChildNodes;
                VirtualTreeGetCellValue += AXNamedFilterTree_VirtualTreeGetCellValue;
                CustomDrawNodeCell += AXNamedFilterTreeWinControl_CustomDrawNodeCell;
                GetStateImage += AXNamedFilterTreeWinControl_GetStateImage;
                // This attaches the images only if AreStatesVisible was set to true before Init.
                // Otherwise the AreStatesVisible setter attaches them later.
                this.StateImageList = areStatesVisible ? svgImageCollection1 : null;
                CalcNodeDragImageIndex += AXNamedFilterTreeWinControl_CalcNodeDragImageIndex;
                DragOver += AXNamedFilterTreeWinControl_DragOver;
                // Advanced drop mode works together with MyTreeListHandler, which reshapes the
                // drop position.
                this.OptionsDragAndDrop.DropNodesMode = DropNodesMode.Advanced;
                OptionsDragAndDrop.ExpandNodeOnDrag = false;
                
                isInit = true;
            }
            DataSource = Filter;
        }

        private void AXNamedFilterTreeWinControl_DragOver(object sender, DragEventArgs e)
        {
            // e.X and e.Y are in screen coordinates, so they are converted to client coordinates
            // before the hit test. Only a hit on a node whose record is not an AXNamedFilter, such
            // as the string node, blocks the drop; empty space is not blocked by this check.
            TreeListHitInfo hitInfo = this.CalcHitInfo(PointToClient(new Point(e.X, e.Y)));
            if (hitInfo?.Node != null && !(GetDataRecordByNode(hitInfo.Node) is AXNamedFilter))
            {
                e.Effect = DragDropEffects.None;
            }
        }
        private void AXNamedFilterTreeWinControl_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            TreeListHitInfo hitInfo = this.CalcHitInfo(e.PtClient);
            // This applies the same rule as the DragOver handler to the drop indicator; an index
            // of -1 shows no indicator over non-filter nodes.
            if (hitInfo?.Node != null && !(GetDataRecordByNode(hitInfo.Node) is AXNamedFilter))
            {
                e.ImageIndex = -1;
            }
        }
        bool areStatesVisible = false;
        public bool AreStatesVisible
        {
            get
            {
                return areStatesVisible;
            }
            set
            {
                // If this is set before Init, svgImageCollection1 is still null and StateImageList
                // stays null until Init assigns the collection.
                areStatesVisible = value;                
                if (value)
                {
                    this.OptionsDragAndDrop.DragNodesMode = DragNodesMode.Single;
                    this.StateImageList = svgImageCollection1;
                    
                }
                else
                {
                    this.OptionsDragAndDrop.DragNodesMode = DragNodesMode.None;
                    this.StateImageList = null;                    
                }
            }
        }

        private void AXNamedFilterTreeWinControl_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            // Only root nodes get a state image. For example, a root filter with IsQuickAccess
            // true gets index 0 and one with false gets index 1 ("hide"); child nodes keep the
            // default.
            if(e.Node.ParentNode != null)
                return;
            AXNamedFilter filter = e.Node.TreeList.GetDataRecordByNode(e.Node) as AXNamedFilter;

            if (filter != null)
            {
                if (filter.IsQuickAccess)
                {
                    e.NodeImageIndex = 0;
                }
                else
                {
                    e.NodeImageIndex = 1;

                }
            }
        }

        private void AXNamedFilterTreeWinControl_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {

            // Only a column named "visible" is custom-drawn, with the Show or Hide image placed
            // into the cell bounds. Handled is set even when the record is not a filter, which
            // suppresses default drawing for that cell.
            if (e.Column.Name == "visible")
            {
                AXNamedFilter filter = e.Node.TreeList.GetDataRecordByNode(e.Node) as AXNamedFilter;

                if (filter != null)
                {
                    Image img;

                    if (filter.IsQuickAccess)                    
                        img = Supervisor.GetSmallImage("Show");
                    else
                        img = Supervisor.GetSmallImage("Hide");

                    e.Cache.DrawImage(img, img.Size.PlaceIntoRectangle(e.Bounds));
                }

                e.Handled = true;
            }
        }

        private void AXNamedFilterTree_VirtualTreeGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
        {
            // String nodes display themselves as text and filters display their Caption; any other
            // node type leaves CellData unset.
            if (e.Node is string)
                e.CellData = e.Node;
            else if (e.Node is AXNamedFilter)
            {
                e.CellData = ((AXNamedFilter)e.Node).Caption;
            }
        }

        private void AXNamedFilterTree_VirtualTreeGetChildNodes(object sender, VirtualTreeGetChildNodesInfo e)
        {
            // For the first level, e.Node is the DataSource object, so the root filter's Filters
            // become the top-level nodes. A filter with no sub-filters gets no Children and stays
            // a leaf; string nodes never get children.
            if (e.Node is AXNamedFilter filter)
            {
                if (filter.Filters.Any())
                {
                    ArrayList ar = new ArrayList();
                    // The string takes child position 0, so the real sub-filters start at position
                    // 1.
                    ar.Add("Označit vše");
                    ar.AddRange(filter.Filters);
                    e.Children = ar;
                }

            }
        }

        #endregion

        /// <summary>
        /// Supplies a handler whose node-dragging state changes where dropped nodes are inserted.
        /// </summary>
        protected override DevExpress.XtraTreeList.Handler.TreeListHandler CreateHandler()
        {
            return new MyTreeListHandler(this);
        }

        #region Initialize Component
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(AXNamedFilterTreeWinControl));
            this.svgImageCollection1 = new SvgImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // svgImageCollection1
            // 
         
            this.svgImageCollection1.Add("show", ((SvgImage)(resources.GetObject("svgImageCollection1.show"))));
            this.svgImageCollection1.Add("hide", ((SvgImage)(resources.GetObject("svgImageCollection1.hide"))));
            // 
            // Appearance.Empty
            // 
            this.Appearance.Empty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.Appearance.Empty.Options.UseBackColor = true;
            // 
            // Appearance.HideSelectionRow
            // 
            this.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(253)))));
            this.Appearance.HideSelectionRow.Options.UseBackColor = true;
            // 
            // Appearance.Row
            // 
            this.Appearance.Row.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.Appearance.Row.Options.UseBackColor = true;
            // 
            // Appearance.SelectedRow
            // 
            this.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(253)))));
            this.Appearance.SelectedRow.Options.UseBackColor = true;
            // 
            // OptionsBehavior
            // 
            this.OptionsBehavior.Editable = false;
            // 
            // OptionsView
            // 
            this.OptionsView.ShowColumns = false;
            this.OptionsView.ShowHorzLines = false;
            this.OptionsView.ShowIndentAsRowStyle = true;
            this.OptionsView.ShowIndicator = false;
            this.OptionsView.ShowVertLines = false;
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion




    }

    public class MyTreeListHandler : TreeListHandler
    {

        public MyTreeListHandler(TreeList tree) : base(tree)
        {
        }

        /// <summary>
        /// The base state is kept for every state except NodeDragging, which is replaced by
        /// MyNodeDraggingState.
        /// </summary>
        protected override TreeListControlState CreateState(TreeListState state)
        {
            TreeListControlState st = base.CreateState(state);
            if (state == TreeListState.NodeDragging)
            {
                st = new MyNodeDraggingState(this);
            }
            return st;
        }
    }

    public class MyNodeDraggingState : TreeListHandler.NodeDraggingState
    {
        public MyNodeDraggingState(TreeListHandler handler) : base(handler)
        {
        }

        protected override DragInsertPosition GetDragInsertPosition(DragEventArgs e)
        {
            DragInsertPosition result = base.GetDragInsertPosition(e);
            // Dropping below a node becomes dropping into it as a child. Before and AsChild
            // results are passed through unchanged.
            if (result == DragInsertPosition.After)
            {
                result = DragInsertPosition.AsChild;
            }
            return result;
        }
    }
}
