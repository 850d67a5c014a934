/*
 * Supplies the DevExpress grid view's handlers for cell display text and for custom painting. Cell
 * text is rewritten for HTML documents, for collections and for columns with their own
 * display-text logic, in that order, so later steps override earlier ones. Cell painting replaces
 * the default drawing for placeholder rows, the info column, image columns and color-label
 * columns, and strikes through rows marked for deletion. Row indicators get a color stripe for
 * each open detail and can show the row key, while headers, row previews and group rows get
 * adjusted layout or colors. Every handler except the group-row one returns at once when testspeed
 * is set, and two helpers add glyph buttons tagged with their button column to a button editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Images;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    public partial class AXGridView : GridView,IAXActiveEditorProvider
    {
        /// <summary>
        /// Handles the CustomColumnDisplayText event of the grdDataView control.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs"/> instance containing the event data.</param>
        private void AXGridView_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            // Returning here leaves the grid's own display text unchanged.
            if (this.testspeed) {  return; }

            object value = e.Value;
            if (e.Column.ColumnEdit is AXRepositoryItemCheckedComboBoxEdit)
            {
                object o = this.GetListSourceRowCellValue(e.ListSourceRowIndex, e.Column);
            }

            // Only strings containing a DOCTYPE marker are treated as HTML and converted to plain
            // text; other strings keep their display text.
            if (e.Value is string && ((string)e.Value).Contains("<!DOCTYPE"))
            {
                e.DisplayText = AXExtensions.ConvertHTMLString2PlainString((string)e.Value);
                }


            // Sparkline editors draw collections themselves, so joining the items into text is
            // skipped for them.
            if (!(e.Column.ColumnEdit is RepositoryItemSparklineEdit))
            {
                object t = value;
                // Byte arrays are also ICollection but are excluded, so binary data is not listed
                // element by element.
                if (t is ICollection && !(t is byte[]))
                {
                    ICollection item = (ICollection)t;
                    string display = "";
                    // Each element's ToString is followed by a comma. For example, a list of 1, 2
                    // and 3 builds "1,2,3," and the trailing comma is then cut, giving "1,2,3".
                    foreach(object o in item)
                    {
                        object p = o.ToString();
                        display += $"{p},";
                        }
                    // An empty collection gives an empty display text; this guard keeps Substring
                    // from getting a length of -1.
                    if (item.Count > 0)
                    {
                        display = display.Substring(0,display.Length - 1);
                        }
                    e.DisplayText = display;
                    }
                }
            // This step runs last, so a column's own display text overrides the HTML and
            // collection results unless it returns null.
            if (e.Column is AXGridColumn)
            {
                AXGridColumn axgc = (AXGridColumn)e.Column;
                if(axgc.IsCustomDisplayText)
                {
                    // The raw value is read by field name from the list source, and the whole row
                    // object is fetched, so the column's formatter gets the value, its row, and
                    // the column mask (null when AXColumn is null).
                    object value2 = this.GetListSourceRowCellValue(e.ListSourceRowIndex, axgc.FieldName);
                    object o = this.DataController.GetRowByListSourceIndex(e.ListSourceRowIndex);
                    var display = axgc.CustomDisplayText(o,value2,axgc.AXColumn?.Mask);
                    // A null result leaves whatever display text the earlier steps produced.
                    if (display != null)
                    {
                        e.DisplayText = display;
                        }
                    }
                }

            }

        /// <summary>
        /// Gets a value indicating whether gridview is sizing columns.
        /// </summary>
        public override bool IsSizingState => base.IsSizingState;

        /// <summary>
        /// Handles the CustomDrawCell event of the grdDataView control.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs"/> instance containing the event data.</param>
        private void AXGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (this.testspeed) {  return; }


            if (sender is AXGridView)
            {
                AXGridView av = (AXGridView)sender;
                // Rows whose detail view is open are drawn bold.
                if (av.GetVisibleDetailView(e.RowHandle) != null)
                {
                    e.Appearance.FontStyleDelta = FontStyle.Bold;
                }
                // Placeholder rows are either the invalid row handle or, when only one selected
                // group is allowed, a Fake data object that is not focused. Each cell of such a
                // row is marked handled, so only the prompt band is visible.
                if (e.RowHandle == GridControl.InvalidRowHandle || (AXView.OnlyOneSelectedGroup && this.GetRow(e.RowHandle) is AXDataObject ax && ax.Fake && this.FocusedRowHandle != e.RowHandle))
                {
                    // Only the first column paints. Its rectangle runs from that column's left
                    // edge across the full client width, so the prompt spans the whole row while
                    // the other cells draw nothing.
                    if (e.Column == av.ViewInfo?.ColumnsInfo?.FirstColumnInfo?.Column)
                    {
                        addpridattext = e.Bounds;
                        var r = new Rectangle(av.ViewInfo?.ColumnsInfo?.FirstColumnInfo?.Bounds.Left ?? 0,e.Bounds.Top,av.ViewInfo.ClientBounds.Width,e.Bounds.Height);
                        // Shrinks the band by one pixel on every side before filling it with the
                        // cell's background color.
                        r.Inflate(-1, -1);
                        e.Cache.FillRectangle(new SolidBrush(e.Appearance.GetBackColor()), r);

                        var font = e.Appearance.GetFont();
                        if (addpridattext != null)
                        {
                            // The prompt goes through the translation service and is drawn in the
                            // DisabledText color.
                            e.Cache.DrawString(SupervisorCore.Translate("zde klikněte pro přidání záznamu"), font, new SolidBrush(Supervisor.GetColorByName("DisabledText")), r);
                            }
                        }
                    e.Handled = true;
                    return;

                    }

                }


            // The Info image is centered and capped at 16x16. For example, bounds 40 wide and 20
            // high at X,Y give a 16x16 icon at X+12, Y+2.
            if (e.Column.Name == "InfoColumn") // We have to paint the Image manually
            {
                var imgInfo = Supervisor.SmallImages["Info"];
                if (imgInfo != null)
                {
                    int iconW = Math.Min(e.Bounds.Width, 16);
                    int iconH = Math.Min(e.Bounds.Height, 16);

                    var iconLocation = new Point(
                        e.Bounds.X + e.Bounds.Width / 2 - iconW / 2,
                        e.Bounds.Y + e.Bounds.Height / 2 - iconH / 2
                        );

                    e.Cache.DrawImage(imgInfo, new Rectangle(iconLocation, new Size(iconW, iconH)));
                    }
                // The cell is marked handled even when there is no Info image, so it stays blank
                // instead of showing its value.
                e.Handled = true;
                return;
                }                   
            // The remaining rendering needs both the AX view and a bound data source.
            if (this.AXView != null && this.GridControl.DataSource != null)
            {
                
                // A null result means the grid column has no AXGridColumn counterpart, and default
                // drawing applies.
                AXGridColumn column = this.GetColumn(e.Column);
                if (column != null && sender is GridView)
                {
                    var obj = ((GridView)sender).GetRow(e.RowHandle);
                    if (column.AXColumn is DataTypeImageDataColumn)
                    {
                        DataTypeImageDataColumn dicolumn = (DataTypeImageDataColumn)column.AXColumn;
                        // The 16-unit icon size is converted for the control's DPI and used both
                        // for the drawn square and for the generated SVG view box.
                        var size = AXExtensionsCore.ToDpiIndependent(16,this.GridControl.DeviceDpi,false);
                        var imageName = dicolumn.GetImageName(obj);
                        if (imageName != null)
                        {
                            SvgImage image = null;
                            // Names starting with "color" carry a color. After "color" and "#" are
                            // removed, the rest is parsed as a decimal ARGB integer; for example,
                            // "color-16776961" gives -16776961, which is opaque blue.
                            if(imageName?.StartsWith("color") == true)
                            {
                                // We are dynamically creating an Ellipse
                                imageName = imageName.Replace("color","").Replace("#","");
                                var fill = Color.FromArgb(Convert.ToInt32(imageName));
                                // The circle has center 8,8 and radius 7 in logical units, scaled
                                // to the DPI. Only R, G and B go into the fill, so alpha is
                                // dropped.
                                var svgstring = $"<svg viewBox=\"0 0 {size} {size}\" xmlns=\"http://www.w3.org/2000/svg\"> <circle cx=\"{AXExtensionsCore.ToDpiIndependent(8, this.GridControl.DeviceDpi, false)}\" cy=\"{AXExtensionsCore.ToDpiIndependent(8, this.GridControl.DeviceDpi, false)}\" r=\"{AXExtensionsCore.ToDpiIndependent(7, this.GridControl.DeviceDpi, false)}\" fill=\"rgb({fill.R},{fill.G},{fill.B})\" /> </svg>";
                                image = SvgImage.FromStream(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(svgstring)));
                            }
                            else
                            {
                                // Any other name is resolved as a gallery SVG image through its
                                // SVG URI.
                                image = ImageResourceCache.Default.GetSvgImageById(SvgImagesHelper.ToSvgUri(imageName));
                            }
                            if (image != null)
                            {
                                // The default palette of the current skin is applied, so SVG
                                // colors follow the active theme.
                                var Palette = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default).SvgPalettes[DevExpress.Skins.Skin.DefaultSkinPaletteName];
                                e.Cache.DrawSvgImage(image, new Size(size, size).PlaceIntoRectangle(e.Bounds), Palette);
                            }
                            // The cell is marked handled even when no image was found. A null
                            // image name instead falls through to the color-label and appearance
                            // logic.
                            e.Handled = true;
                            return;
                        }
                    }
                    if (column.AXColumn is ColorLabelDataColumn)
                    {
                        // Color label cell renderer
                        // We'll paint the Color filled rectangle
                        System.Drawing.Color? fill = null;
                        // A Color or a nullable Color value sets the fill. Any other value,
                        // including null, leaves fill null, and the cell is still marked handled,
                        // so it stays blank.
                        if (e.CellValue is Color)
                        {
                            fill = (Color)e.CellValue;
                        }
                        else if (e.CellValue is Color?)
                        {
                            fill = (Color?)e.CellValue;
                        }

                        if (fill != null)
                        {   
                            
                            // Each side of the swatch is capped at the view's minimum row height,
                            // anchored at the cell's top-left corner, and then converted for the
                            // DPI.
                            int minimum = this.ViewInfo.MinRowHeight;
                            int W = Math.Min(e.Bounds.Width, minimum);
                            int H = Math.Min(e.Bounds.Height, minimum);

                            var newBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, W, H).ToDpiIndependent(GridControl.DeviceDpi);  
                            e.Cache.FillRectangle(new SolidBrush(fill.Value), newBounds);
                        }
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        // The background is saved before CustomAppearance runs so that it can be
                        // restored when ApplyColor is off. Any other appearance changes the column
                        // makes, such as font or fore color, remain.
                        AppearanceObject objAppearance = e.Appearance;
                        Color backCol = objAppearance.BackColor;
                        column.CustomAppearance(obj, objAppearance);


                        if(!AXView.ApplyColor)
                        {
                            objAppearance.BackColor = backCol;
                            }

                        // Hyperlink columns are underlined only for data rows with non-negative
                        // handles.
                        if (column.IsHyperlink && e.RowHandle >= 0)
                        {
                            e.Appearance.FontStyleDelta = FontStyle.Underline;
                        }

                        // Rows flagged ToBeDeleted are drawn normally first, then crossed by a
                        // horizontal line at their vertical middle. For example, with top 10 and
                        // bottom 30 the line is drawn at y 20.
                        if (obj is IAXObject && ((IAXObject)obj).ToBeDeleted == true )
                        {
                            e.DefaultDraw();
                            e.Cache.DrawLine(new Pen(Supervisor.GetColorByName("ControlText")), new Point(e.Bounds.Left, Convert.ToInt32((e.Bounds.Top + e.Bounds.Bottom) / 2)), new Point(e.Bounds.Right, Convert.ToInt32((e.Bounds.Top + e.Bounds.Bottom) / 2)));
                            e.Handled = true;
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Handles the CustomDrawColumnHeader event of the gvDataView control.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs"/> instance containing the event data.</param>
        private void AXGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (this.testspeed) {  return; }

            // When the view is sorted and editable, every inner element of the header is hidden,
            // and the header bounds are recalculated without them.
            if (this.Sorted && !this.ReadOnly)
            {
                foreach (DrawElementInfo item in e.Info.InnerElements)
                {
                    item.Visible = false;
                }
                e.Painter.CalcObjectBounds(e.Info);
            }
        }

        private void AXGridView_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            if(this.testspeed) { return; }

            if (AXView != null)
            {
                // Only rows with a visible detail view get the color stripe.
                if (GetVisibleDetailView(e.RowHandle) != null)
                {

                    // Stale entries are pruned first: rows whose detail is no longer visible
                    // release their colors for reuse. ToList copies the keys so the dictionary can
                    // be changed inside the loop.
                    foreach (var key in UsedColors.Keys.ToList())
                    {
                        if (GetVisibleDetailView(key) == null)
                        {
                            UsedColors.Remove(key);
                        }
                    }

                    Color col;
                    // We have a detail - We are chaching the colors
                    if (!UsedColors.TryGetValue(e.RowHandle, out col))
                    {
                        // A new detail takes the first scheme color not already in use. When every
                        // scheme color is taken, FirstOrDefault yields the default Color value.
                        col = Supervisor.GetColorScheme().FirstOrDefault(x => !UsedColors.Values.Contains(x));
                        UsedColors.Add(e.RowHandle, col);
                    }

                    // The standard indicator is drawn first, and the stripe, detailindeicatorwidth
                    // wide, then covers its right edge.
                    e.DefaultDraw();
                    // We'll cuttnut the fitting rectangle
                    e.Cache.FillRectangle(new SolidBrush(col), new Rectangle(e.Bounds.Right - detailindeicatorwidth, e.Bounds.Y, detailindeicatorwidth, e.Bounds.Height));
                    e.Handled = true;
                }

                string indicatorText = null;
                // When ShowOids is set, the row's key is taken from IAXDataDescription rows; a
                // null key or another row type leaves indicatorText null, so nothing is written.
                if (ShowOids)
                {
                    var dataObj = this.GetRow(e.RowHandle) as IAXDataDescription;
                    if (dataObj != null)
                    {
                        indicatorText = dataObj.Key?.ToString();
                    }
                    }
                if (indicatorText != null)
                {
                    e.DefaultDraw();
                    // The text is shifted right by ExtraIndicatorWidth, and NoClip lets it run
                    // past the indicator rectangle.
                    e.Cache.DrawString(indicatorText, Supervisor.DefaultFont, new SolidBrush(Supervisor.GetColorByName("ControlText")), new Rectangle(e.Bounds.X + ExtraIndicatorWidth, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), new StringFormat(StringFormatFlags.NoClip));
                    e.Handled = true;
                    }
                }
            }

        /// <summary>
        /// Gets or sets a value indicating whether [show oids].
        /// </summary>
        /// <value><c>true</c> if [show oids]; otherwise, <c>false</c>.</value>
        bool ShowOids { get; set; }

        /// <summary>
        /// Gets or sets the extra width of the row indicator.
        /// </summary>
        /// <value>The extra width of the row indicator.</value>
        public int ExtraIndicatorWidth { get
            {
                return this.extraIndicatorWidth;
            } set
            {
                // Setting the same value returns early, so IndicatorWidth is not reassigned.
                if (this.extraIndicatorWidth == value) {  return; }

                // The base width is set to 30 on the first change, and IndicatorWidth becomes base
                // plus extra; for example, an extra width of 20 gives 50.
                if (baseIndicatorWidth == null)
                {
                    baseIndicatorWidth = 30;
                }

                extraIndicatorWidth = value;
                this.IndicatorWidth = this.baseIndicatorWidth.Value + value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the row indicator.
        /// </summary>
        /// <value>The width of the row indicator.</value>
        public override int IndicatorWidth
        {
            get
            {
                return base.IndicatorWidth;
            }
            set
            {
                base.IndicatorWidth = value;

            }
        }

        /// <summary>
        /// Handles the CustomDrawRowPreview event of the grdDataView control.
        /// Colors FocusedRow if grid is selected
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs"/> instance containing the event data.</param>
        private void AXGridView_CustomDrawRowPreview(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
            if (this.testspeed) {  return; }

            GridView view = sender as GridView;
            // Priority order: the focused row of a focused grid first, then selected rows, then
            // the plain or alternating row colors.
            if (view.GridControl.Focused && e.RowHandle == view.FocusedRowHandle)
            {
                // In checkbox selection mode, a focused but unchecked row gets normal row colors,
                // so focus alone does not look like a selection.
                if (view.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect && !view.IsRowSelected(e.RowHandle))
                {
                    //we change appearance for focused row if it is not selected
                    if (this.OptionsView.EnableAppearanceEvenRow && e.RowHandle % 2 != 0)
                    {
                        e.Appearance.ForeColor = view.PaintAppearance.EvenRow.ForeColor;
                        e.Appearance.BackColor = view.PaintAppearance.EvenRow.BackColor;
                    }
                    else
                    {
                        e.Appearance.ForeColor = view.PaintAppearance.Row.ForeColor;
                        e.Appearance.BackColor = view.PaintAppearance.Row.BackColor;
                    }
                }
                else
                {
                    e.Appearance.ForeColor = view.PaintAppearance.FocusedRow.ForeColor;
                    e.Appearance.BackColor = view.PaintAppearance.FocusedRow.BackColor;
                }
            }
            else if (view.IsRowSelected(e.RowHandle))
            {
                e.Appearance.ForeColor = view.PaintAppearance.SelectedRow.ForeColor;
                e.Appearance.BackColor = view.PaintAppearance.SelectedRow.BackColor;
            }
            else
            {
                if (this.OptionsView.EnableAppearanceEvenRow && e.RowHandle % 2 != 0)
                {
                    // The even-row fore color falls back to the Row fore color when it is empty;
                    // the back color has no such fallback.
                    e.Appearance.ForeColor = view.PaintAppearance.EvenRow.ForeColor == Color.Empty ?
                                           view.PaintAppearance.Row.ForeColor :
                                           view.PaintAppearance.EvenRow.ForeColor;
                    e.Appearance.BackColor = view.PaintAppearance.EvenRow.BackColor;
                }
                else
                {
                    e.Appearance.ForeColor = view.PaintAppearance.Row.ForeColor;
                    e.Appearance.BackColor = view.PaintAppearance.Row.BackColor;
                }
            }
        }

        /// <summary>
        /// Zobrazenie textu groupovacieho riadka
        /// vid atribut GroupRowDisplayTextProvider
        /// </summary>
        /// <param name="sender">odosielatel</param>
        /// <param name="e">parameter</param>
        private void AXGridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            // The extra text is drawn only when a provider exists, the row is a group row, at
            // least two columns are grouped, and the row is at level 1. Otherwise default drawing
            // applies.
            if (GroupRowDisplayTextProvider == null)
            {
                return;
            }
            GridGroupRowInfo ri = e.Info as GridGroupRowInfo;
            if (ri == null)
            {
                return;
            }
            GridView view = (GridView)sender;
            if (view.GroupedColumns.Count < 2)
            {
                return;
            }
            if (view.GetRowLevel(e.RowHandle) != 1)
            {
                return;
            }
            string groupColumn = view.GroupedColumns[1].FieldName;
            // The provider receives the row handle, the second grouped column's field name and the
            // group text. A null or blank result keeps the default drawing.
            string order_url = GroupRowDisplayTextProvider(e.RowHandle, groupColumn, ri.GroupText);
            if (string.IsNullOrWhiteSpace(order_url))
            {
                return;
            }
            System.Drawing.Graphics g = e.Graphics;
            Rectangle r = e.Bounds;
            // The background is filled and the standard group row is painted before the extra text
            // is drawn on top.
            g.FillRectangle(new SolidBrush(e.Appearance.BackColor), e.Bounds);
            e.Painter.DrawObject(e.Info);
            using (SolidBrush brush = new SolidBrush(e.Appearance.ForeColor))
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                // ppi scales a length down by the DPI and editPpi scales it up. At 144 DPI, ppi is
                // about 0.667 and editPpi is 1.5, so the top margin is 1, the height loses 3, and
                // the minimum left offset is 720.
                var ppi = 96.0 / Convert.ToDouble(this.GridControl.DeviceDpi);
                var editPpi = Convert.ToDouble(this.GridControl.DeviceDpi) / 96.0;

                var top = r.Y + Convert.ToInt32(2 * ppi);
                var height = r.Height - Convert.ToInt32(ppi * 4);
                var dataLeft = ri.DataBounds.Left > 0 ? ri.DataBounds.Left : r.X; 
                var groupW = String.IsNullOrEmpty(ri.GroupText) ? 0 : TextRenderer.MeasureText(ri.GroupText, e.Appearance.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width;
                // The text starts at the greater of two points: a fixed 480 logical pixels from
                // the row's left, or the end of the group text plus 24. For example, at 96 DPI
                // with the data starting at X+40 and a 500-pixel group text, it starts at X+564.
                var minLeft = r.X + Convert.ToInt32(editPpi * 480);
                var groupEnd = dataLeft + groupW + Convert.ToInt32(editPpi * 24);
                var left = Math.Max(minLeft, groupEnd);
                // The width runs to the row's right edge less a small margin and is clamped at
                // zero, so a narrow row yields an empty rectangle instead of a negative one.
                var right = Math.Max(0, r.Right - left - Convert.ToInt32(ppi * 4));
                RectangleF gR = new RectangleF(left, top, right, height);
                g.DrawString(order_url, e.Appearance.Font, brush, gR, sf);
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Adds a button tagged with its column. It becomes a 16x16 "Apply" glyph only when
        /// ButtonText is not null; otherwise it keeps the default kind.
        /// </summary>
        private void addGoodbuton(AxButtonColumn bcolumn,RepositoryItemButtonEdit button)
        {
            EditorButton goodbutton = new EditorButton();
            if(bcolumn.ButtonText !=null)
            {
                goodbutton.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                goodbutton.ImageOptions.ImageUri = new DxImageUri("Apply");
                goodbutton.ImageOptions.SvgImageSize = new Size(16, 16);
                }            
            goodbutton.Tag = bcolumn;
            button.Buttons.Add(goodbutton);
            }
        /// <summary>
        /// Works like the Apply helper but adds a 14x14 "Cancel" glyph, also tagged with the column
        /// and used only when ButtonText is not null.
        /// </summary>
        private void addBadbuton(AxButtonColumn bcolumn,RepositoryItemButtonEdit button)
        {
            EditorButton backbutton = new EditorButton();
            if(bcolumn.ButtonText != null)
            {
                backbutton.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                backbutton.ImageOptions.ImageUri = new DxImageUri("Cancel");
                backbutton.ImageOptions.SvgImageSize = new Size(14, 14);
                }
            backbutton.Tag = bcolumn;
            button.Buttons.Add(backbutton);
            }
        }
    }
