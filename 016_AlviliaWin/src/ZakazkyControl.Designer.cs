using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.TableLayout;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Tile;
using System.ComponentModel;
using System;
namespace Alvilia.Win
{
	partial class ZakazkyControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DevExpress.Utils.ContextButton contextButton1 = new DevExpress.Utils.ContextButton();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZakazkyControl));
            TableColumnDefinition tableColumnDefinition1 = new TableColumnDefinition();
            TableColumnDefinition tableColumnDefinition2 = new TableColumnDefinition();
            TableColumnDefinition tableColumnDefinition3 = new TableColumnDefinition();
            TableColumnDefinition tableColumnDefinition4 = new TableColumnDefinition();
            TableColumnDefinition tableColumnDefinition5 = new TableColumnDefinition();
            TableColumnDefinition tableColumnDefinition6 = new TableColumnDefinition();
            TableColumnDefinition tableColumnDefinition7 = new TableColumnDefinition();
            TableRowDefinition tableRowDefinition1 = new TableRowDefinition();
            TableRowDefinition tableRowDefinition2 = new TableRowDefinition();
            TableRowDefinition tableRowDefinition3 = new TableRowDefinition();
            TableSpan tableSpan1 = new TableSpan();
            TableSpan tableSpan2 = new TableSpan();
            TableSpan tableSpan3 = new TableSpan();
            TileViewItemElement tileViewItemElement2 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement4 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement5 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement6 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement7 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement8 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement9 = new TileViewItemElement();
            TileViewItemElement tileViewItemElement10 = new TileViewItemElement();
            tileViewColumn2 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn3 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn4 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn5 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            gridControl1 = new DevExpress.XtraGrid.GridControl();
            tileView1 = new DevExpress.XtraGrid.Views.Tile.TileView();
            tileViewColumn1 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            repositoryItemHyperLinkEdit1 = new RepositoryItemHyperLinkEdit();
            tileViewColumn6 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn7 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn8 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn9 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            tileViewColumn10 = new DevExpress.XtraGrid.Columns.TileViewColumn();
            popupMenu1 = new DevExpress.XtraBars.PopupMenu(components);
            barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            barSubItem2 = new DevExpress.XtraBars.BarSubItem();
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(gridControl1)).BeginInit();
            gridControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(tileView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemHyperLinkEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(barManager1)).BeginInit();
            SuspendLayout();
            // 
            // tileViewColumn2
            // 
            tileViewColumn2.Caption = "Název";
            tileViewColumn2.FieldName = "Nazev";
            tileViewColumn2.MinWidth = 23;
            tileViewColumn2.Name = "tileViewColumn2";
            tileViewColumn2.Visible = true;
            tileViewColumn2.VisibleIndex = 1;
            tileViewColumn2.Width = 87;
            // 
            // tileViewColumn3
            // 
            tileViewColumn3.Caption = "Odběratel";
            tileViewColumn3.FieldName = "Odberatel";
            tileViewColumn3.MinWidth = 23;
            tileViewColumn3.Name = "tileViewColumn3";
            tileViewColumn3.Visible = true;
            tileViewColumn3.VisibleIndex = 2;
            tileViewColumn3.Width = 87;
            // 
            // tileViewColumn4
            // 
            tileViewColumn4.Caption = "Datum";
            tileViewColumn4.FieldName = "PoslAktivita";
            tileViewColumn4.MinWidth = 23;
            tileViewColumn4.Name = "tileViewColumn4";
            tileViewColumn4.Visible = true;
            tileViewColumn4.VisibleIndex = 3;
            tileViewColumn4.Width = 87;
            // 
            // tileViewColumn5
            // 
            tileViewColumn5.Caption = "Pořadí";
            tileViewColumn5.FieldName = "Poradi";
            tileViewColumn5.MinWidth = 23;
            tileViewColumn5.Name = "tileViewColumn5";
            tileViewColumn5.Visible = true;
            tileViewColumn5.VisibleIndex = 4;
            tileViewColumn5.Width = 87;
            // 
            // gridControl1
            // 
            gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            gridControl1.Location = new System.Drawing.Point(0, 0);
            gridControl1.MainView = tileView1;
            gridControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            gridControl1.Name = "gridControl1";
            gridControl1.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemHyperLinkEdit1 });
            gridControl1.Size = new System.Drawing.Size(541, 310);
            gridControl1.TabIndex = 0;
            gridControl1.ViewCollection.AddRange(new BaseView[] { tileView1 });
            gridControl1.Click += gridControl1_Click;
            // 
            // tileView1
            // 
            tileView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { tileViewColumn1, tileViewColumn2, tileViewColumn3, tileViewColumn4, tileViewColumn5, tileViewColumn6, tileViewColumn7, tileViewColumn8, tileViewColumn9, tileViewColumn10 });
            tileView1.ColumnSet.GroupColumn = tileViewColumn1;
            contextButton1.AlignmentOptions.Panel = DevExpress.Utils.ContextItemPanel.Inner;
            contextButton1.AlignmentOptions.Position = DevExpress.Utils.ContextItemPosition.BeforeTextOrImage;
            contextButton1.Id = new Guid("23bcd396-117d-45e0-a66e-faddb23bfe06");
            contextButton1.ImageOptionsCollection.ItemNormal.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("resource.SvgImage");
            contextButton1.ImageOptionsCollection.ItemNormal.SvgImageSize = new System.Drawing.Size(20, 20);
            contextButton1.Name = "contextButton1";
            contextButton1.ToolTip = "xxx";
            tileView1.ContextButtons.Add(contextButton1);
            tileView1.DetailHeight = 431;
            tileView1.GridControl = gridControl1;
            tileView1.Name = "tileView1";
            tileView1.OptionsDragDrop.AllowDrag = true;
            tileView1.OptionsTiles.ItemPadding = new System.Windows.Forms.Padding(2);
            tileView1.OptionsTiles.ItemSize = new System.Drawing.Size(206, 76);
            tileView1.OptionsTiles.LayoutMode = DevExpress.XtraGrid.Views.Tile.TileViewLayoutMode.List;
            tileView1.OptionsTiles.Padding = new System.Windows.Forms.Padding(4);
            tileView1.OptionsTiles.RowCount = 0;
            tileView1.OptionsTiles.ScrollMode = DevExpress.XtraEditors.TileControlScrollMode.TouchScrollBar;
            tileView1.OptionsTiles.VerticalContentAlignment = DevExpress.Utils.VertAlignment.Top;
            tileView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] { new DevExpress.XtraGrid.Columns.GridColumnSortInfo(tileViewColumn1, DevExpress.Data.ColumnSortOrder.Ascending) });
            tableColumnDefinition1.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableColumnDefinition1.Length.Value = 20D;
            tableColumnDefinition2.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableColumnDefinition2.Length.Value = 18D;
            tableColumnDefinition3.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableColumnDefinition3.Length.Value = 18D;
            tableColumnDefinition4.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableColumnDefinition4.Length.Value = 18D;
            tableColumnDefinition5.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableColumnDefinition5.Length.Value = 18D;
            tableColumnDefinition6.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableColumnDefinition6.Length.Value = 18D;
            tileView1.TileColumns.Add(tableColumnDefinition1);
            tileView1.TileColumns.Add(tableColumnDefinition2);
            tileView1.TileColumns.Add(tableColumnDefinition3);
            tileView1.TileColumns.Add(tableColumnDefinition4);
            tileView1.TileColumns.Add(tableColumnDefinition5);
            tileView1.TileColumns.Add(tableColumnDefinition6);
            tileView1.TileColumns.Add(tableColumnDefinition7);
            tableRowDefinition3.Length.Type = DevExpress.XtraEditors.TableLayout.TableDefinitionLengthType.Star;
            tableRowDefinition3.Length.Value = 24D;
            tileView1.TileRows.Add(tableRowDefinition1);
            tileView1.TileRows.Add(tableRowDefinition2);
            tileView1.TileRows.Add(tableRowDefinition3);
            tableSpan1.ColumnIndex = 1;
            tableSpan1.ColumnSpan = 7;
            tableSpan2.ColumnIndex = 1;
            tableSpan2.ColumnSpan = 7;
            tableSpan2.RowIndex = 1;
            tableSpan3.ColumnIndex = 6;
            tableSpan3.ColumnSpan = 2;
            tableSpan3.RowIndex = 2;
            tileView1.TileSpans.Add(tableSpan1);
            tileView1.TileSpans.Add(tableSpan2);
            tileView1.TileSpans.Add(tableSpan3);
            tileViewItemElement2.Column = tileViewColumn2;
            tileViewItemElement2.ColumnIndex = 1;
            tileViewItemElement2.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement2.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomOutside;
            tileViewItemElement2.Text = "tileViewColumn2";
            tileViewItemElement2.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement4.Column = tileViewColumn3;
            tileViewItemElement4.ColumnIndex = 1;
            tileViewItemElement4.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement4.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomOutside;
            tileViewItemElement4.RowIndex = 1;
            tileViewItemElement4.Text = "tileViewColumn3";
            tileViewItemElement4.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement5.Column = tileViewColumn4;
            tileViewItemElement5.ColumnIndex = 6;
            tileViewItemElement5.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement5.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomOutside;
            tileViewItemElement5.RowIndex = 2;
            tileViewItemElement5.Text = "tileViewColumn4";
            tileViewItemElement5.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement6.ColumnIndex = 1;
            tileViewItemElement6.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement6.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.NoScale;
            tileViewItemElement6.ImageOptions.ImageSize = new System.Drawing.Size(16, 16);
            tileViewItemElement6.RowIndex = 2;
            tileViewItemElement6.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement7.ColumnIndex = 2;
            tileViewItemElement7.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement7.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.NoScale;
            tileViewItemElement7.ImageOptions.ImageSize = new System.Drawing.Size(16, 16);
            tileViewItemElement7.RowIndex = 2;
            tileViewItemElement7.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement8.ColumnIndex = 3;
            tileViewItemElement8.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement8.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.NoScale;
            tileViewItemElement8.ImageOptions.ImageSize = new System.Drawing.Size(16, 16);
            tileViewItemElement8.RowIndex = 2;
            tileViewItemElement8.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement9.ColumnIndex = 4;
            tileViewItemElement9.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement9.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.NoScale;
            tileViewItemElement9.ImageOptions.ImageSize = new System.Drawing.Size(16, 16);
            tileViewItemElement9.RowIndex = 2;
            tileViewItemElement9.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement10.ColumnIndex = 5;
            tileViewItemElement10.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement10.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.NoScale;
            tileViewItemElement10.ImageOptions.ImageSize = new System.Drawing.Size(16, 16);
            tileViewItemElement10.RowIndex = 2;
            tileViewItemElement10.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileView1.TileTemplate.Add(tileViewItemElement2);
            tileView1.TileTemplate.Add(tileViewItemElement4);
            tileView1.TileTemplate.Add(tileViewItemElement5);
            tileView1.TileTemplate.Add(tileViewItemElement6);
            tileView1.TileTemplate.Add(tileViewItemElement7);
            tileView1.TileTemplate.Add(tileViewItemElement8);
            tileView1.TileTemplate.Add(tileViewItemElement9);
            tileView1.TileTemplate.Add(tileViewItemElement10);
            tileView1.ContextButtonClick += tileView1_ContextButtonClick;
            tileView1.MouseDown += tileView1_MouseDown;
            // 
            // tileViewColumn1
            // 
            tileViewColumn1.Caption = "Stav";
            tileViewColumn1.ColumnEdit = repositoryItemHyperLinkEdit1;
            tileViewColumn1.FieldName = "StavPoradi";
            tileViewColumn1.MinWidth = 23;
            tileViewColumn1.Name = "tileViewColumn1";
            tileViewColumn1.Visible = true;
            tileViewColumn1.VisibleIndex = 0;
            tileViewColumn1.Width = 87;
            // 
            // repositoryItemHyperLinkEdit1
            // 
            repositoryItemHyperLinkEdit1.AutoHeight = false;
            repositoryItemHyperLinkEdit1.Name = "repositoryItemHyperLinkEdit1";
            // 
            // tileViewColumn6
            // 
            tileViewColumn6.Caption = "tileViewColumn6";
            tileViewColumn6.MinWidth = 23;
            tileViewColumn6.Name = "tileViewColumn6";
            tileViewColumn6.Visible = true;
            tileViewColumn6.VisibleIndex = 5;
            tileViewColumn6.Width = 87;
            // 
            // tileViewColumn7
            // 
            tileViewColumn7.Caption = "tileViewColumn7";
            tileViewColumn7.MinWidth = 23;
            tileViewColumn7.Name = "tileViewColumn7";
            tileViewColumn7.Visible = true;
            tileViewColumn7.VisibleIndex = 6;
            tileViewColumn7.Width = 87;
            // 
            // tileViewColumn8
            // 
            tileViewColumn8.Caption = "tileViewColumn8";
            tileViewColumn8.MinWidth = 23;
            tileViewColumn8.Name = "tileViewColumn8";
            tileViewColumn8.Visible = true;
            tileViewColumn8.VisibleIndex = 7;
            tileViewColumn8.Width = 87;
            // 
            // tileViewColumn9
            // 
            tileViewColumn9.Caption = "tileViewColumn9";
            tileViewColumn9.MinWidth = 23;
            tileViewColumn9.Name = "tileViewColumn9";
            tileViewColumn9.Visible = true;
            tileViewColumn9.VisibleIndex = 8;
            tileViewColumn9.Width = 87;
            // 
            // tileViewColumn10
            // 
            tileViewColumn10.Caption = "tileViewColumn10";
            tileViewColumn10.MinWidth = 23;
            tileViewColumn10.Name = "tileViewColumn10";
            tileViewColumn10.Visible = true;
            tileViewColumn10.VisibleIndex = 9;
            tileViewColumn10.Width = 87;
            // 
            // popupMenu1
            // 
            popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(barSubItem1), new DevExpress.XtraBars.LinkPersistInfo(barSubItem2)});
            popupMenu1.Manager = barManager1;
            popupMenu1.Name = "popupMenu1";
            // 
            // barSubItem1
            // 
            barSubItem1.Caption = "Typ";
            barSubItem1.Id = 1;
            barSubItem1.Name = "barSubItem1";
            barSubItem1.GetItemData += barSubItem1_GetItemData_1;
            // 
            // barSubItem2
            // 
            barSubItem2.Caption = "Stav";
            barSubItem2.Id = 2;
            barSubItem2.Name = "barSubItem2";
            barSubItem2.GetItemData += barSubItem2_GetItemData_1;
            // 
            // barManager1
            // 
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = gridControl1;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barButtonItem1, barSubItem1, barSubItem2 });
            barManager1.MaxItemId = 3;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(541, 0);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 310);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(541, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 310);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(541, 0);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 310);
            // 
            // barButtonItem1
            // 
            barButtonItem1.Caption = "barButtonItem1";
            barButtonItem1.Id = 0;
            barButtonItem1.Name = "barButtonItem1";
            // 
            // ZakazkyControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(gridControl1);
            Margin = new System.Windows.Forms.Padding(2);
            Name = "ZakazkyControl";
            Size = new System.Drawing.Size(541, 310);
            ((System.ComponentModel.ISupportInitialize)(gridControl1)).EndInit();
            gridControl1.ResumeLayout(false);
            gridControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(tileView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemHyperLinkEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(barManager1)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraGrid.GridControl gridControl1;
		private DevExpress.XtraGrid.Views.Tile.TileView tileView1;
		private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn1;
		private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn2;
		private DevExpress.XtraGrid.Columns.TileViewColumn tileViewColumn3;
        private TileViewColumn tileViewColumn4;
        private TileViewColumn tileViewColumn5;
        private RepositoryItemHyperLinkEdit repositoryItemHyperLinkEdit1;
		private TileViewColumn tileViewColumn6;
		private TileViewColumn tileViewColumn7;
		private TileViewColumn tileViewColumn8;
		private TileViewColumn tileViewColumn9;
		private TileViewColumn tileViewColumn10;
		private DevExpress.XtraBars.PopupMenu popupMenu1;
		private DevExpress.XtraBars.BarButtonItem barButtonItem1;
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarSubItem barSubItem1;
		private DevExpress.XtraBars.BarSubItem barSubItem2;
	}
}
