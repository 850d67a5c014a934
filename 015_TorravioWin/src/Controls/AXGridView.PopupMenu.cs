/*
 * Handles mouse, click and context-menu events for a DevExpress grid view bound to an AXView, and
 * writes grid summary changes back into the AXView's column settings. Row and group menus get the
 * AXView's own context-menu items plus copy, Excel export and print entries. Column-header menus
 * get a settings tree whose items all share the NastaveniClick handler. Summary menu items are
 * wired to SummaryMenuItem_Click, which defers StoreSummarySettings and may reload the form.
 * Clicks in a per-row delete column are forwarded to that row's editor from deleteeditors by
 * reflection, and the OID indicator column is toggled here.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;

namespace Torravio.Win.Controls
{
    public partial class AXGridView : GridView, IAXActiveEditorProvider
    {
        private void AXGridView_MouseMove(object sender, MouseEventArgs e)
        {
            // Everything below needs an AXView; without one, mouse movement neither changes the
            // cursor nor touches the beacon.
            if ((sender is AXGridView) && AXView != null)
            {
                var hit = ((AXGridView)sender).CalcHitInfo(e.Location);
                if (hit.InRowCell)
                {
                    if (SourceView is AXGridView)
                    {
                        var gridColumn = hit.Column;
                        var column = gridColumn != null
                            ? ((AXGridView)(object)SourceView).GetAXColumnByFieldName(gridColumn.FieldName)
                            : null;
                    }else if (hit.Column is AXGridColumn)
                    {
                        var column = (AXGridColumn) hit.Column;
                    }
                }
                
                // The beacon logic runs only while the form is active and the pointer has actually
                // moved. Stopping and then re-enabling the timer restarts its 1000 ms interval, so
                // movingTimer_Tick fires one second after the last move to a new point. Storing
                // movingPoint keeps repeated events at the same location from restarting it.
                SetHand();
                if (AXView.Form.Active && AXView.ShowBeacon && e.Location != movingPoint)
                {
                    AXView.Form.HideBeacon();
                    if (movingTimer != null)
                        movingTimer.Enabled = false;
                    if (movingTimer == null)
                    {
                        movingTimer = new Timer();
                        movingTimer.Interval = 1000;
                        movingTimer.Tick += movingTimer_Tick;
                    }

                    movingTimer.Enabled = true;
                    movingPoint = e.Location;
                }
            }
        }

        private void AXGridView_MouseUp(object sender, MouseEventArgs e)
        {
            // Clears the checkboxpressed flag on every mouse release, wherever the button is let
            // go.
            checkboxpressed = false;
        }

        private void AXGridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (AXView != null)
            {
                // Attaching SummaryMenuItem_Click to every summary-menu item means any summary
                // choice the user makes is persisted into the AX column settings.
                if (e.MenuType == GridMenuType.Summary && e.Menu != null)
                    foreach (DXMenuItem item in e.Menu.Items)
                    {
                        item.Click += SummaryMenuItem_Click;
                    }

                if (e.MenuType == GridMenuType.Row || e.MenuType == GridMenuType.Group)
                {
                    //selekce se prenece na stranku. Kvuh omezeni duplicity formName muzou byt i odlisne sloupce
                    if (!SynchronizeFocusedObjectBeforeAction())
                        return;

                    // If the focused object cannot be synchronized first, the handler returns and
                    // the default grid menu is shown without the AX, copy, export and print items.
                    var gridViewMenu = new GridViewMenu(this);
                    var menu = e.Menu;
                    if (e.Menu == null) e.Menu = new GridViewMenu(this);
                    var axMenu = AXView.GetContextMenu();
                    var first = true;
                    if (axMenu != null)
                    {
                        // One AXMenuItem can expand into several DX items. Only the first
                        // non-empty batch gets BeginGroup, which draws one separator between the
                        // grid's built-in items and the AX items.
                        foreach (AXMenuItem axMenuItem in axMenu.Items)
                        {
                            var dxMenuItems = GetMenuItem(axMenuItem);
                            if (first && dxMenuItems != null && dxMenuItems.Any())
                            {
                                dxMenuItems.First().BeginGroup = true;
                                first = false;
                            }

                            e.Menu.Items.AddRange(dxMenuItems);
                        }
                    }

                    // Copy is offered only on row menus, with Ctrl+C shown as its shortcut. Export
                    // and print appear on both row and group menus.
                    if (e.MenuType == GridMenuType.Row)
                    {
                        var copyMenuItem = new DXMenuItem(SupervisorCore.Translate("Kopírovat"), CopyClick);
                        copyMenuItem.BeginGroup = true;
                        copyMenuItem.Shortcut = Shortcut.CtrlC;
                        copyMenuItem.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("Copy");
                        e.Menu.Items.Add(copyMenuItem);
                    }

                    var excelMenu = new DXMenuItem(SupervisorCore.Translate("Export excel"), ExportExcelClick);
                    excelMenu.BeginGroup = true;
                    excelMenu.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("ExportToXlsx");
                    e.Menu.Items.Add(excelMenu);

                    var gridMenu = new DXMenuItem(SupervisorCore.Translate("Tisk tabulky"), PrintClick);
                    gridMenu.BeginGroup = true;
                    gridMenu.ImageOptions.ImageUri = SvgImagesHelper.ToSvgUri("Print");
                    e.Menu.Items.Add(gridMenu);
                }

                if (e.MenuType == GridMenuType.Column)
                {
                    // The header under the cursor is stored before the submenus are built, because
                    // the width, alignment and hypertext entries read it. If the menu was opened
                    // away from a header it is null, and the "Sloupec" submenu stays empty.
                    ClickedColumn = e.HitInfo.Column;

                    var options = new DXSubMenuItem("Možnosti");
                    options.Image = Supervisor.GetSmallImage("CustomizeGrid");
                    e.Menu.Items.Add(options);


                    // Every item in this tree shares NastaveniClick, and the clicked item reaches
                    // it as sender. Check items take their initial state from the current AXView
                    // and viewer properties.
                    options.Items.Add(new DXMenuItem("Nastavení", NastaveniClick)
                        { BeginGroup = true, Image = Supervisor.GetSmallImage("Technology") });
                    var vzhled = new DXSubMenuItem("Tabulka");
                    vzhled.Image = Supervisor.GetSmallImage("CustomizeGrid");
                    options.Items.Add(vzhled);
                    vzhled.Items.Add(new DXMenuItem("vnořená tabulka", NastaveniClick) { BeginGroup = true });
                    vzhled.Items.Add(new DXMenuItem("kniha", NastaveniClick) { BeginGroup = true });
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat okraje", AXView.ShowBorders, null,
                        NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Automatická šířka sloupců", AXView.AutoColumnsWidth,
                        null, NastaveniClick));
                    
                    vzhled.Items.Add(new DXMenuCheckItem("Použivat výchozí řazení", AXView.UseDefaultSorting,
                        null, NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat hlavičku sloupců", AXView.ShowHeaders, null,
                        NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat patičku", AXView.ShowFooter, null,
                        NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat navigační sloupec", AXView.ShowIndentColumn,
                        null, NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat název", AXView.Viewer.ShowCaption, null,
                        NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat nástrojovou lištu", AXView.Viewer.ShowToolBar,
                        null, NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat filtr", AXView.Viewer.ShowFilter, null,
                        NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zobrazovat hledáček", AXView.Viewer.ShowFullText, null,
                        NastaveniClick));
                    vzhled.Items.Add(new DXMenuCheckItem("Zablokovat pozici při aktualizaci", AXView.LockFocusedObjectOnUpdate, null,
                        NastaveniClick) { BeginGroup = true });
                    // The server-mode toggle exists only when the viewer's data source is an
                    // AXListDataSource, since its state is read from that type.
                    if ((AXView.Viewer.DataSource is AXListDataSource))
                    {
                        vzhled.Items.Add(new DXMenuCheckItem("Serverový mód",
                            ((AXListDataSource)AXView.Viewer.DataSource).EnableServerMode, null,
                            NastaveniClick));
                    }

                    var sloupec = new DXSubMenuItem("Sloupec");
                    sloupec.Image = Supervisor.GetSmallImage("AlignCenter");
                    options.Items.Add(sloupec);
                    if (ClickedColumn != null)
                    {
                        var sirka = new DXSubMenuItem("Šířka");
                        sirka.Image = Supervisor.GetSmallImage("AlignCenter");
                        sloupec.Items.Add(sirka);
                        // The four width options map MinWidth and MaxWidth to exactly one checked
                        // state for non-negative values. For example, MinWidth 0 and MaxWidth 120
                        // checks only "Fixovat max. šířku", while both at 0 checks only "Volná
                        // šířka".
                        sirka.Items.Add(new DXMenuCheckItem("Fixovat šířku",
                            ClickedColumn.MaxWidth > 0 && ClickedColumn.MinWidth > 0, null, NastaveniClick));
                        sirka.Items.Add(new DXMenuCheckItem("Fixovat max. šířku",
                            ClickedColumn.MaxWidth > 0 && ClickedColumn.MinWidth == 0, null, NastaveniClick));
                        sirka.Items.Add(new DXMenuCheckItem("Fixovat min. šířku",
                            ClickedColumn.MaxWidth == 0 && ClickedColumn.MinWidth > 0, null, NastaveniClick));
                        sirka.Items.Add(new DXMenuCheckItem("Volná šířka",
                            ClickedColumn.MaxWidth == 0 && ClickedColumn.MinWidth == 0, null, NastaveniClick));
                        var zarovnani = new DXSubMenuItem("Zarovnaní");
                        zarovnani.Image = Supervisor.GetSmallImage("AlignCenter");
                        sloupec.Items.Add(zarovnani);
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání vertikální nahoru", NastaveniClick));
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání vertikální do středu", NastaveniClick));
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání vertikální dolů", NastaveniClick));
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání vertikální výchozí", NastaveniClick));
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání horizontální výchozí", NastaveniClick)
                            { BeginGroup = true });
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání horizontální vlevo", NastaveniClick));
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání horizontální do středu", NastaveniClick));
                        zarovnani.Items.Add(new DXMenuItem("Zarovnání horizontální vpravo", NastaveniClick));
                        // Columns that are not AXGridColumn show the hypertext item unchecked.
                        sloupec.Items.Add(new DXMenuCheckItem("Je hypertext",
                            (ClickedColumn as AXGridColumn)?.AXColumn.IsHypertext ?? false, null, NastaveniClick));
                    }

                    // The table-type submenu is shown only to define-mode users. Its three check
                    // items mirror the viewer's ViewerMode.
                    if (SupervisorCore.UserMode == SupervisorCore.UserTypeEnum.DefineModeUser)
                    {
                        var type = new DXSubMenuItem("Typ tabulky");
                        type.Image = Supervisor.GetSmallImage("Windows");
                        options.Items.Add(type);
                        type.Items.Add(new DXMenuCheckItem("Tabulka ke čtení",
                            AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.ReadOnly, null,
                            NastaveniClick));
                        type.Items.Add(new DXMenuCheckItem("Editovatelná tabulka",
                            AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.EditableGrid, null,
                            NastaveniClick));
                        type.Items.Add(new DXMenuCheckItem("Editovatelná tabulka v detailním náhledu",
                            AXView.Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.FormView, null,
                            NastaveniClick));
                    }

                    var importexport = new DXSubMenuItem("Import/Export");
                    importexport.Image = Supervisor.GetSmallImage("ExportToXML");
                    options.Items.Add(importexport);
                    importexport.Items.Add(new DXMenuItem("Import nastavení", NastaveniClick));
                    importexport.Items.Add(new DXMenuItem("Export nastavení", NastaveniClick));
                    options.Items.Add(new DXMenuItem("Ukaž klíče řádku", ShowOidsClick)
                        { BeginGroup = true, Image = Supervisor.GetSmallImage("List") });
                }
            }
        }

        private void ExportExcelClick(object sender, EventArgs e)
        {
            // Without export permission the user gets a message and nothing is exported. Otherwise
            // an AXView-backed data object goes to ExportToExcelView and any other data goes to
            // Export2ExcelTable.
            if (SupervisorCore.CanBeDataExported)
            {
                if (AXView.Data is AXView)
                    ExportToExcelView();
                else
                    Export2ExcelTable();
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nemáte oprávnění k exportu dat");
            }
        }

        /// <summary>
        /// Uloží změny nastavení z DevExpress.XtraGrid.GridSummaryItem do AXColumnSummary
        /// </summary>
        private void SummaryMenuItem_Click(object sender, EventArgs e)
        {
            // The form is captured now so the deferred work can detect that the view was rebound
            // to another form in the meantime.
            var form = AXView?.Form;
            if (form == null || GridControl == null || GridControl.IsDisposed)
            {
                return;
            }

            // BeginInvoke queues the work until every Click handler of the menu item, the grid's
            // own included, has returned. The grid's summary collections are then read in their
            // updated state.
            GridControl.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                if (GridControl.IsDisposed || form != AXView?.Form)
                {
                    return;
                }

                StoreSummarySettings();
                // The data is reloaded only for read-only forms whose data is an AXView, without
                // forcing the argument passed as false.
                if (form.ReadOnly && AXView.Data is AXView)
                    form.ReloadData(false);
            }));
        }

        private void StoreSummarySettings()
        {
            // Footer visibility is copied from the grid before the per-column pass.
            AXView.ShowFooter = OptionsView.ShowFooter;
            foreach (AXGridColumn column in GetAXColumns())
            {
                // EndUpdate sits in finally so a failing StoreColumnSummaries cannot leave the
                // column stuck in update mode.
                column.AXColumn.BeginUpdate();
                try
                {
                    StoreColumnSummaries(column);
                }
                finally
                {
                    column.AXColumn.EndUpdate();
                }
            }
        }

        private void StoreColumnSummaries(AXGridColumn column)
        {
            // The existing settings are snapshotted and the collection cleared, then rebuilt in
            // the grid's order, reusing a setting object whenever one matches by FieldName.
            // Settings the grid no longer has are dropped. For example, stored [Sum on Amount] and
            // grid [Count on Amount, Avg on Price] reuse the Amount object, now set to Count, and
            // create a new object for Price.
            var summarySettings = column.AXColumn.Summary.ToList();
            column.AXColumn.Summary.Clear();
            
            foreach (GridSummaryItem gridSummaryItem in column.Summary)
            {
                // A matched setting is taken out of the list, so grid summaries sharing a
                // FieldName each get their own setting object.
                var summarySetting = summarySettings.FirstOrDefault(s => s.FieldName == gridSummaryItem.FieldName);
                // Removing a null result simply returns false, so the no-match case needs no
                // separate check here.
                summarySettings.Remove(summarySetting);
                if (summarySetting == null)
                {
                    summarySetting = new AXColumnSummary(AXView.Form);
                }
                // A reused or new setting is loaded before its fields are overwritten, so
                // properties not copied from the grid keep their loaded values.
                if (!summarySetting.IsLoaded)
                    summarySetting.Load();
                summarySetting.SummaryType = gridSummaryItem.SummaryType;
                summarySetting.FieldName = gridSummaryItem.FieldName;
                column.AXColumn.Summary.Add(summarySetting);
            }

            // The same reuse-by-FieldName rebuild is repeated for group summaries. Only group
            // summary items that pass the ShowInColumn and ContainsSummary filter below are taken.
            summarySettings = column.AXColumn.GroupSummary.ToList();
            column.AXColumn.GroupSummary.Clear();
            foreach (var gridSummaryItem in GroupSummary.Where(s =>
                         s.ShowInColumn == column.FieldName && !s.ContainsSummary(column.FieldName)))
            {
                var summarySetting = summarySettings.FirstOrDefault(s => s.FieldName == gridSummaryItem.FieldName);
                summarySettings.Remove(summarySetting);
                if (summarySetting == null)
                {
                    summarySetting = new AXColumnSummary(AXView.Form);
                }
                if (!summarySetting.IsLoaded)
                    summarySetting.Load();
                summarySetting.SummaryType = gridSummaryItem.SummaryType;
                summarySetting.FieldName = gridSummaryItem.FieldName;
                column.AXColumn.GroupSummary.Add(summarySetting);
            }
        }

        private void ShowOidsClick(object sender, EventArgs e)
        {
            // The width is chosen before the flag flips. Turning OIDs on reserves the measured
            // width of "99999", enough for five digits, and turning them off sets it back to 0.
            ExtraIndicatorWidth = ShowOids ? 0 : Supervisor.MeasureString("99999").Width;
            ShowOids = !ShowOids;
            UpdateControl();
            GridControl.Refresh();
        }

        private void AXGridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            disableleavingrow = false;
            // Negative handles are not data rows, so focus and delete handling are skipped for
            // them.
            if (e.RowHandle < 0)
                return;

            // The focus change happens before the delete check, so the row is focused even when
            // the click then triggers its delete editor.
            FocusedRowHandle = e.RowHandle; // Force update FocusedObject & AutoExecuting
            
            // The delete action needs a delete column, an editor stored for this row handle, and a
            // click on the column whose FieldName is the literal "DeleteColumn" produced by
            // nameof.
            if (DeleteColumn != null && deleteeditors.TryGetValue(e.RowHandle, out var editor))
            {
                var hitInfo = CalcHitInfo(e.Location);
                if (hitInfo == null || hitInfo.Column?.FieldName != nameof(DeleteColumn))
                    return;

                // The cell's button-edit view info tells whether the pointer is over an editor
                // button. Clicks elsewhere in the cell leave the event unhandled.
                var viewInfo = (DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo)((GridViewInfo)GetViewInfo()).GetGridCellInfo(hitInfo).ViewInfo;
                if (viewInfo?.HotInfo.HitObject as EditorButtonObjectInfoArgs == null)
                    return;
                if (!editor.IsDisposed)
                {
                    // The editor's click routine is called by reflection with button-pressed args
                    // holding no button. Setting Handled stops the grid from processing the click
                    // further.
                    PerformClickMethod?.Invoke(editor, new object[] { new DevExpress.XtraEditors.Controls.ButtonPressedEventArgs(null) });
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Applies a luminance-weighted saturation matrix with weights 0.213, 0.715 and 0.072. With
        /// s = 1 each row reduces to the channel itself, so the color is unchanged. With s = 0
        /// every channel becomes 0.213R + 0.715G + 0.072B, so pure red turns into gray 54. Values
        /// above 1 oversaturate. FixC rounds each result and clamps it to 0..255, and alpha is
        /// always set to 255.
        /// </summary>
        static Color Saturate(Color c, double saturation)
        {
            double s = saturation;
            Func<double, int> FixC = (i) => Math.Min(255, Math.Max(0, Convert.ToInt32(i)));
            return Color.FromArgb(255,
                FixC((0.213 + 0.787 * s) * (double)c.R + (0.715 - 0.715 * s) * (double)c.G + (0.072 - 0.072 * s) * (double)c.B),
                FixC((0.213 - 0.213 * s) * (double)c.R + (0.715 + 0.285 * s) * (double)c.G + (0.072 - 0.072 * s) * (double)c.B),
                FixC((0.213 - 0.213 * s) * (double)c.R + (0.715 - 0.715 * s) * (double)c.G + (0.072 + 0.928 * s) * (double)c.B)
            );
        }
    }
}
