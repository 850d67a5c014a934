/*
 * Tests the viewer that a layout item creates for a table field. Each test binds a viewer to the
 * Radky collection of an object with two rows, adds one view, runs the form and puts the viewer in
 * a layout. It then shows the layout in a window, calls AfterShown and inspects the DevExpress
 * view the grid ends up with. The tests cover grid columns and cell text, printing only selected
 * rows after a Yes answer, and a gallery view shown as tiles. The constructor and Dispose set and
 * clear the WinForms supervisor; the printing test replaces it with one that always answers Yes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Business;
using Torravio.Win;
using Torravio.Win.Controls;
using Xunit;

namespace Torravio.Tests.Win
{
    /// <summary>
    /// A table of a form: the viewer that a layout item gets for it shows, once its window is shown, the rows of the
    /// bound object's collection through the columns the form gives its view.
    /// </summary>
    [Collection("SupervisorCore")]
    public class AXViewerControlWinTests : IDisposable
    {
        public AXViewerControlWinTests() { SupervisorCore.PlatformSuperVisor = new SupervisorWin(); }

        public void Dispose() { SupervisorCore.PlatformSuperVisor = null; }

        [Fact]
        public void TheViewerInALayoutShowsTheRowsOfTheCollectionThroughTheViewsColumns()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zapocet = new VzajemnyZapocet(session);
                // The first row has 1200 remaining before and an amount of 450; the assertion on
                // the column "CastkaZbyvaPo" expects 750, which is 1200 minus 450.
                zapocet.Radky.Add(new RadekZapoctu(session) { CastkaZbyvaPred = 1200m, Castka = 450m, Poznamka = "Faktura 2026001" });
                zapocet.Radky.Add(new RadekZapoctu(session) { CastkaZbyvaPred = 800m, Castka = 800m, Poznamka = "Dobropis 2026003" });
                var form = new AXForm { DataSpace = new AXBusinessObject(session) };
                var source = new AXDataObjectDataSource(form) { Data = zapocet };
                var radky = new AXViewerControl(form) { Name = "Radky", FieldName = "Radky", DataSource = source };
                radky.Views.Add(new AXGridViewControl(form, "Tabulka"));
                // ColumnIndex fixes the column order, and Caption is the text the test later reads
                // from VisibleColumns.
                radky.Grid.Columns.Add(new AXColumnBase(form, null) { FieldName = "Poznamka", Caption = "Poznámka", ColumnIndex = 0 });
                radky.Grid.Columns.Add(new AXColumnBase(form, null) { FieldName = "CastkaZbyvaPo", Caption = "Zbývá po zápočtu", ColumnIndex = 1 });
                // Run comes before the layout is built, as for the check box in the editor binder
                // tests.
                form.Run(); // as its form container does
                var layout = new LayoutKlasik { AXSite = form, Dock = DockStyle.Fill };
                var item = new AXLayoutItemControl { Name = AXLayoutItemControl.GetLayoutItemName(radky) };
                layout.Root.AddItem(item);
                item.DataField = radky;
                var viewer = Assert.IsType<AXViewerControlWin>(item.Control);

                using (var window = new XtraForm())
                {
                    window.Controls.Add(layout);
                    window.Show();
                    // Called after Show; the assertions read the grid only after this step.
                    viewer.AfterShown();

                    var view = Assert.IsType<AXGridView>(viewer.Grid.MainView);
                    Assert.Equal(new[] { "Poznámka", "Zbývá po zápočtu" }, view.VisibleColumns.Select(c => c.Caption));
                    Assert.Equal(2, view.DataRowCount);
                    Assert.Equal("Faktura 2026001", view.GetRowCellDisplayText(0, view.VisibleColumns[0]));
                    // Row 0 is the first row added, and column 1 is the derived amount.
                    Assert.Equal("750", view.GetRowCellDisplayText(0, view.VisibleColumns[1]));
                }
            }
        }

        /// <summary>The platform answering Yes to the questions it asks.</summary>
        private sealed class OdpovedAno : SupervisorWin
        {
            /// <summary>
            /// Returns Yes for every message, caption, button set and icon, so any question the
            /// viewer asks is answered without a dialog.
            /// </summary>
            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons? icon = null) => SupervisorCore.AXDialogResultEnum.Yes;
        }

        [Fact]
        public void AYesToPrintingOnlyTheSelectedRowsPrintsOnlyThem()
        {
            // Replaces the supervisor set by the constructor; Dispose still clears it afterwards.
            SupervisorCore.PlatformSuperVisor = new OdpovedAno();
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zapocet = new VzajemnyZapocet(session);
                zapocet.Radky.Add(new RadekZapoctu(session) { Castka = 450m, Poznamka = "Faktura 2026001" });
                zapocet.Radky.Add(new RadekZapoctu(session) { Castka = 800m, Poznamka = "Dobropis 2026003" });
                var form = new AXForm { DataSpace = new AXBusinessObject(session) };
                var source = new AXDataObjectDataSource(form) { Data = zapocet };
                var radky = new AXViewerControl(form) { Name = "Radky", FieldName = "Radky", DataSource = source };
                radky.Views.Add(new AXGridViewControl(form, "Tabulka"));
                radky.Grid.Columns.Add(new AXColumnBase(form, null) { FieldName = "Poznamka", Caption = "Poznámka", ColumnIndex = 0 });
                form.Run();
                var layout = new LayoutKlasik { AXSite = form, Dock = DockStyle.Fill };
                var item = new AXLayoutItemControl { Name = AXLayoutItemControl.GetLayoutItemName(radky) };
                layout.Root.AddItem(item);
                item.DataField = radky;
                var viewer = Assert.IsType<AXViewerControlWin>(item.Control);

                using (var window = new XtraForm())
                {
                    window.Controls.Add(layout);
                    window.Show();
                    viewer.AfterShown();

                    var view = Assert.IsType<AXGridView>(viewer.Grid.MainView);
                    // Uses the desktop helper on row 0 with the menu text "Tisk tabulky", aimed at
                    // the only DataGridView among the grid's child controls. Single fails if there
                    // is none or more than one.
                    Desktop.SpustenyDesktop.KlikniVTabulce(viewer.Grid.Controls.OfType<DataGridView>().Single(), 0, "Tisk tabulky");

                    // The Yes answer from OdpovedAno is expected to leave the view set to print
                    // only the selected rows.
                    Assert.True(view.OptionsPrint.PrintSelectedRowsOnly);
                }
            }
        }

        [Fact]
        public void TheViewerOfAGalleryViewShowsTheRowsAsTilesCaptionedByTheirField()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zapocet = new VzajemnyZapocet(session);
                zapocet.Radky.Add(new RadekZapoctu(session) { Castka = 450m, Poznamka = "Faktura 2026001" });
                zapocet.Radky.Add(new RadekZapoctu(session) { Castka = 800m, Poznamka = "Dobropis 2026003" });
                var form = new AXForm { DataSpace = new AXBusinessObject(session) };
                var source = new AXDataObjectDataSource(form) { Data = zapocet };
                var radky = new AXViewerControl(form) { Name = "Radky", FieldName = "Radky", DataSource = source };
                // No columns are added here: the gallery view takes its tile caption from
                // CaptionFieldName.
                radky.Views.Add(new AXGridViewControl(form, "Galerie") { IsGallery = true, CaptionFieldName = "Poznamka" });
                form.Run();
                var layout = new LayoutKlasik { AXSite = form, Dock = DockStyle.Fill };
                var item = new AXLayoutItemControl { Name = AXLayoutItemControl.GetLayoutItemName(radky) };
                layout.Root.AddItem(item);
                item.DataField = radky;
                var viewer = Assert.IsType<AXViewerControlWin>(item.Control);

                using (var window = new XtraForm())
                {
                    window.Controls.Add(layout);
                    window.Show();
                    viewer.AfterShown();

                    // A gallery view turns into a WinExplorerView instead of an AXGridView.
                    var view = Assert.IsType<DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView>(viewer.Grid.MainView);
                    Assert.Equal(2, view.DataRowCount);
                    // The tile text column shows the Poznamka value of the first row.
                    Assert.Equal("Faktura 2026001", view.GetRowCellDisplayText(0, view.ColumnSet.TextColumn));
                }
            }
        }
    }
}
