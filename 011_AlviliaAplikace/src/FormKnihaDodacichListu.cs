/*
 * Adds carrier shipment import and export menus and a parcel-count context menu to a book form of
 * delivery notes. GenerujMenu builds an export submenu and an import submenu under AkceGroup
 * unless SupervisorKlasikCore.Projekt2010 is set. Import buttons open a modal dialog and then
 * reload the grid. Export buttons resolve a target file, pass the keys of the selected rows to a
 * ChovaniDodacichlistu export method and show its result. The export directory for each export
 * code is kept in CestaKSouboru records, and the user is asked for a folder only when none is
 * stored. The context menu is hooked in OnAfterLoaded and writes the chosen parcel count into
 * every selected delivery note in one save.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

namespace Alvilia.Aplikace;

/// <summary>
/// Default class for FormKnihaDodacichListu objects.
/// </summary>
/// <remarks>
/// This class is usually used to provide special features for standard methods and event handling.
/// </remarks>
public class FormKnihaDodacichListu : FormKniha<DodaciList>
{
    /// <summary>
    /// This object provides all information for application task processing.
    /// </summary>
    /// <param name="task">AXFormTask for inicialization</param>
    public FormKnihaDodacichListu(Torravio.Framework.AXFormTask? task = null) : base(task)
    {
    }
    /// <summary>
    /// Generating form menu.
    /// </summary>
    /// <remarks>
    /// In this method, the principle of forming a menu of the form is determined.
    /// </remarks>
    public override void GenerujMenu()
    {
        // The base menu is built first, and the items below are only added to AkceGroup, which
        // this method does not create.
        base.GenerujMenu();


        // When Projekt2010 is true, no export or import item is added and the form keeps only the
        // base menu.
        if (!SupervisorKlasikCore.Projekt2010)
        {
            // Buttons are added to a both before and after a is placed in AkceGroup, so FOFR, QDL,
            // WEDO and Toptrans export buttons reach a later than the first four.
            AXMenu a = new AXMenu(this, "export");
            a.ImageName = "MoveUp";
            a.Caption = "Export zásilek";
            a.Enabled = true;
            AXMenuButton btn2 = new AXMenuButton(this, "pplExport");
            btn2.Caption = "Export dat PPL";
            btn2.Enabled = true;
            btn2.Clicked += ExportPPL_Clicked;
            a.Items.Add(btn2);

            AXMenuButton btndpdExport = new AXMenuButton(this, "dpdExport");
            btndpdExport.Caption = "Export dat DPD";
            btndpdExport.Enabled = true;
            btndpdExport.Clicked += ExportDPD_Clicked;
            a.Items.Add(btndpdExport);

            AXMenuButton btnPosta = new AXMenuButton(this, "balikyPostaExport");
            btnPosta.Caption = "Export dat Pošta";
            btnPosta.Enabled = true;
            btnPosta.Clicked += ExportPOSTA_Clicked;
            a.Items.Add(btnPosta);

            AXMenuButton btnGLS = new AXMenuButton(this, "glsExport");
            btnGLS.Caption = "Export dat GLS";
            btnGLS.Enabled = true;
            btnGLS.Clicked += ExportGLS_Clicked;
            a.Items.Add(btnGLS);

            AkceGroup.Items.Add(a);

            AXMenuButton btn = new AXMenuButton(this, "fofrExport");
            btn.Caption = "Export dat FOFR";
            btn.Enabled = true;
            btn.Clicked += ExportFOFR_Clicked;
            a.Items.Add(btn);

            // The import submenu b gets PPL, Pošta, GLS and FOFR buttons and is added to AkceGroup
            // only after all four are in it.
            AXMenu b = new AXMenu(this, "import");
            b.ImageName = "MoveDown";
            b.Caption = "Import zásilek";
            b.Enabled = true;
            AXMenuButton btn1 = new AXMenuButton(this, "pplImport");
            btn1.Caption = "Import dat PPL";
            btn1.Enabled = true;
            btn1.Clicked += ImportPPL_Clicked;
            b.Items.Add(btn1);

            AXMenuButton btnPostaImport = new AXMenuButton(this, "postaImport");
            btnPostaImport.Caption = "Import dat Pošta";
            btnPostaImport.Enabled = true;
            btnPostaImport.Clicked += ImportPosta_Clicked;
            b.Items.Add(btnPostaImport);

            AXMenuButton btnGLSImport = new AXMenuButton(this, "glsImport");
            btnGLSImport.Caption = "Import dat GLS";
            btnGLSImport.Enabled = true;
            btnGLSImport.Clicked += ImportGLS_Clicked;
            b.Items.Add(btnGLSImport);

            // Although placed among the import buttons, the QDL and WEDO export buttons go into
            // the export submenu a.
            AXMenuButton btnqdl = new AXMenuButton(this, "qdlExport");
            btnqdl.Caption = "Export dat QDL";
            btnqdl.Enabled = true;
            btnqdl.Clicked += ExportQDL_Clicked;
            a.Items.Add(btnqdl);

            AXMenuButton btnwedo = new AXMenuButton(this, "wedoExport");
            btnwedo.Caption = "Export dat WEDO";
            btnwedo.Enabled = true;
            btnwedo.Clicked += ExportWEDO_Clicked;
            a.Items.Add(btnwedo);

            AXMenuButton btnfofrimport = new AXMenuButton(this, "fofrImport");
            btnfofrimport.Caption = "Import dat FOFR";
            btnfofrimport.Enabled = true;
            btnfofrimport.Clicked += ImportFOFR_Clicked;
            b.Items.Add(btnfofrimport);
            AkceGroup.Items.Add(b);

            // Toptrans export is added to a after b is already in AkceGroup.
            AXMenuButton btnexportToptrans = new AXMenuButton(this, "exportToptrans");
            btnexportToptrans.Caption = "Export dat Toptrans";
            btnexportToptrans.Enabled = true;
            btnexportToptrans.Clicked += ExportToptrans_Clicked;
            a.Items.Add(btnexportToptrans);
        }

    }

    protected override void OnAfterLoaded(object sender, EventArgs e)
    {
        base.OnAfterLoaded(sender, e);

        // The handler is attached to the view that is focused at this moment, after the base load
        // has set up Tabulka.
        Tabulka.FocusedView.CustomContextMenu += FocusedView_CustomContextMenu;
    }

    private void FocusedView_CustomContextMenu(object sender, CustomContextMenuEventArgs e)
    {
        // When the form has a parent form, the parcel menu is not offered.
        if (ParentForm != null)
            return;

        // Each item carries its parcel count in Tag, from 1 to 10, and balikyclick reads only Tag,
        // so the caption text does not affect the value written.
        var menu = e.AddSubMenuItem("Připraveno k přepravě", true, Supervisor.GetSmallImage("Cards"));
        menu.Enabled = true;
        menu.AddButtonItem("1 balík", balikyclick).Tag = 1;
        menu.AddButtonItem("2 balíky", balikyclick).Tag = 2;
        menu.AddButtonItem("3 balíky", balikyclick).Tag = 3;
        menu.AddButtonItem("4 balíky", balikyclick).Tag = 4;
        menu.AddButtonItem("5 balíků", balikyclick).Tag = 5;
        menu.AddButtonItem("6 balík", balikyclick).Tag = 6;
        menu.AddButtonItem("7 balíky", balikyclick).Tag = 7;
        menu.AddButtonItem("8 balíky", balikyclick).Tag = 8;
        menu.AddButtonItem("9 balíky", balikyclick).Tag = 9;
        menu.AddButtonItem("10 balíků", balikyclick).Tag = 10;
    }

    private void balikyclick(object? sender, EventArgs e)
    {
        // Nothing happens when the sender is not an AXMenuItem or no row is selected.
        if (sender is AXMenuItem && Tabulka.SelectedDataObjects.Count > 0)
        {
            // The Tag is unboxed as int, so the item tagged 3 sets PocetBaliku to 3 on each
            // selected note.
            var pocet = (int)((AXMenuItem)sender).Tag;

            // All selected notes are changed in one fresh DatovyProstor, so a single Save covers
            // all of them.
            using (var context = new DatovyProstor())
            {
                foreach (var data in Tabulka.SelectedDataObjects)
                {
                    // Each row's object is fetched through this context, so the change is made on
                    // the context's object, which the Save below writes.
                    var dl = (DodaciList)data.GetDataObject(context);
                    dl.PocetBaliku = pocet;
                }

                // If the save fails, its exception is shown and the grid is not reloaded.
                if (!context.Save(true))
                {
                    SupervisorCore.ShowException(context.Exception, LogSeverityEnum.Error);
                    return;
                }

                // The reload after a successful save makes the new parcel counts visible in the
                // grid.
                ReloadData(false);
            }
        }
    }

    /// <summary>
    /// The grid is reloaded after the dialog closes whatever the dialog returned, but only when the
    /// sender is an AXMenuItem whose Form is a FormKniha.
    /// </summary>
    private void ImportPosta_Clicked(object? sender, EventArgs e)
    {
        using (var dialog = new DialogImportZasilekPosta(null))
        {
            dialog.ShowDialog();

            if (sender is AXMenuItem item && item.Form is FormKniha form)
                form.ReloadData(false);
        }
    }

    /// <summary>
    /// Same flow as the Pošta import, with the GLS dialog.
    /// </summary>
    private void ImportGLS_Clicked(object sender, EventArgs e)
    {
        using (var dialog = new DialogImportZasilekGLS(null))
        {
            dialog.ShowDialog();

            if (sender is AXMenuItem item && item.Form is FormKniha form)
                form.ReloadData(false);
        }
    }

    /// <summary>
    /// Same flow as the Pošta import, with the FOFR dialog.
    /// </summary>
    private void ImportFOFR_Clicked(object sender, EventArgs e)
    {
        using (var dialog = new DialogImportZasilekFOFR(null))
        {
            dialog.ShowDialog();

            if (sender is AXMenuItem item && item.Form is FormKniha form)
                form.ReloadData(false);
        }
    }

    /// <summary>
    /// Returns the full file path in the directory stored for the export code, or null when none is
    /// stored and the user cancels the folder choice; for a stored directory Exporty, code
    /// ExportDatPPL and file PPLFeed.xml, Path.Combine yields Exporty\PPLFeed.xml.
    /// </summary>
    string DejSouborProExport(string nazevExportu, string nazevSouboru)
    {
        string adresar;
        // Only the first record with the matching code is used, and the session is closed before
        // any folder dialog appears.
        using (var session = SupervisorCore.GetSession())
        {
            adresar = (from x in session.Query<CestaKSouboru>()
                       where x.Kod == nazevExportu
                       select x.Cesta).FirstOrDefault();
        }

        // A blank or whitespace-only stored path counts as missing, so the user is asked for a
        // folder again.
        if (string.IsNullOrWhiteSpace(adresar))
        {
            adresar = VyberAdresarProExport();
            if (string.IsNullOrWhiteSpace(adresar))
                return null;

            // The chosen folder is saved under the code, so later exports with the same code skip
            // the dialog and the folder is not asked again while the record holds a path.
            UlozAdresarExportu(nazevExportu, adresar);
        }

        return System.IO.Path.Combine(adresar, nazevSouboru);
    }
    /// <summary>
    /// Returns the selected folder, or null when the dialog ends with anything other than OK.
    /// </summary>
    string VyberAdresarProExport()
    {
        using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
        {
            dialog.Description = "Vyberte adresář pro export zásilek";
            dialog.ShowNewFolderButton = true;

            return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK
                ? dialog.SelectedPath
                : null;
        }
    }

    /// <summary>
    /// Updates the first CestaKSouboru record with the code, or creates one when none exists, so
    /// repeated calls for one code keep writing to the same record.
    /// </summary>
    void UlozAdresarExportu(string nazevExportu, string adresar)
    {
        using var session = SupervisorCore.GetSession();
        var zaznam = (from x in session.Query<CestaKSouboru>()
                      where x.Kod == nazevExportu
                      select x).FirstOrDefault();
        if (zaznam == null)
        {
            zaznam = new CestaKSouboru(session);
            zaznam.Kod = nazevExportu;
        }

        zaznam.Cesta = adresar;
        // The record is saved while its session is still open, because the using declaration
        // disposes the session only at the end of the method.
        zaznam.Save();
    }
    /// <summary>
    /// Shows the error text that an export filled in, or else the count of exported parcels. A
    /// negative count (the user declined the export) shows nothing.
    /// </summary>
    private static void UkazVysledekExportu(int pocet, string error, string path)
    {
        if (!string.IsNullOrEmpty(error))
            SupervisorCore.ShowDialogMessage(error);
        else if (pocet >= 0)
            SupervisorCore.ShowDialogMessage($"{pocet.ToString()} zásilek vyexportováno do souboru:{Environment.NewLine}{path}");
    }
    private void ExportPOSTA_Clicked(object sender, EventArgs e)
    {
        // The code string selects the stored directory and the file name is fixed, so each export
        // of one kind writes a file of the same name into that directory.
        string path = DejSouborProExport("ExportDatPosta", "BalikyPostaFeed.csv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        // Only the selected rows are exported, matched by Oid through an InOperator built from
        // their keys. The error text filled in by the call is shown instead of the count.
        var pocet = ChovaniDodacichlistu.ExportDLdoPosta(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));
        UkazVysledekExportu(pocet, error, path);

        if (sender is AXMenuItem item && item.Form is FormKniha form)
            form.ReloadData(false);
    }

    private void ImportPPL_Clicked(object sender, EventArgs e)
    {
        using (var dialog = new DialogImportZasilekPPL(null))
        {
            dialog.ShowDialog();

            if (sender is AXMenuItem item && item.Form is FormKniha form)
                form.ReloadData(false);
        }
    }

    private void ExportPPL_Clicked(object sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatPPL", "PPLFeed.xml");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        // PPL export runs only with at least one selected row; otherwise no message is shown,
        // although a folder may already have been chosen and saved above.
        if (Tabulka.SelectedDataObjects.Any())
        {
            // The count and the error text from the export decide the message: error text wins,
            // and a negative count shows nothing.
            var pocet = ChovaniDodacichlistu.ExportDLdoPPL(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));
            UkazVysledekExportu(pocet, error, path);

            if (sender is AXMenuItem item && item.Form is FormKniha form)
                form.ReloadData(false);
        }
    }

    /// <summary>
    /// Same flow as the Pošta export with the DPD code and file name; there is no empty-selection
    /// check before the call.
    /// </summary>
    private void ExportDPD_Clicked(object sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatDPD", "DPD.csv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        var pocet = ChovaniDodacichlistu.ExportDLdoDPD(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));

        UkazVysledekExportu(pocet, error, path);

        if (sender is AXMenuItem item && item.Form is FormKniha form)
            form.ReloadData(false);
    }

    private void ExportFOFR_Clicked(object sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatFOFR", "FOFRFeed.xml");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        // Like PPL, FOFR export runs only when a row is selected, and otherwise ends silently.
        if (Tabulka.SelectedDataObjects.Any())
        {
            var pocet = ChovaniDodacichlistu.ExportDLdoFOFR(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));
            UkazVysledekExportu(pocet, error, path);

            if (sender is AXMenuItem item && item.Form is FormKniha form)
                form.ReloadData(false);
        }
    }

    /// <summary>
    /// Same flow as the DPD export, with the GLS code and file name.
    /// </summary>
    private void ExportGLS_Clicked(object sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatGLS", "GLS.csv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        var pocet = ChovaniDodacichlistu.ExportDLdoGLS(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));

        UkazVysledekExportu(pocet, error, path);

        if (sender is AXMenuItem item && item.Form is FormKniha form)
            form.ReloadData(false);
    }

    /// <summary>
    /// Same flow as the DPD export, with the QDL code and file name.
    /// </summary>
    private void ExportQDL_Clicked(object? sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatQDL", "QDL.csv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        var pocet = ChovaniDodacichlistu.ExportDLdoQDL(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));
        UkazVysledekExportu(pocet, error, path);

        if (sender is AXMenuItem item && item.Form is FormKniha form)
            form.ReloadData(false);
    }

    /// <summary>
    /// Same flow as the DPD export, with the WEDO code and file name.
    /// </summary>
    private void ExportWEDO_Clicked(object? sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatWEDO", "WEDO.csv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        var pocet = ChovaniDodacichlistu.ExportDLdoWEDO(path, ref error, new InOperator("Oid",
            Tabulka.SelectedDataObjects.Select(x => x.Key)));
        UkazVysledekExportu(pocet, error, path);

        if (sender is AXMenuItem item && item.Form is FormKniha form)
            form.ReloadData(false);
    }

    /// <summary>
    /// Same flow as the DPD export, with the Toptrans code and file name; the grid is reloaded
    /// after the message.
    /// </summary>
    private void ExportToptrans_Clicked(object? sender, EventArgs e)
    {
        string path = DejSouborProExport("ExportDatToptrans", "Toptrans.csv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        string error = "";
        var pocet = ChovaniDodacichlistu.ExportDLdoToptrans(path, ref error, new InOperator("Oid", Tabulka.SelectedDataObjects.Select(x => x.Key)));

        UkazVysledekExportu(pocet, error, path);

        if (sender is AXMenuItem item && item.Form is FormKniha form)
            form.ReloadData(false);
    }
}
