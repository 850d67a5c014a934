/*
 * Builds a nested dialog for choosing where a price list goes as an Excel file. Init adds a
 * hypertext file-name field, an export button and a "..." button. Opening the field's link shows a
 * save dialog whose chosen path becomes the field's data, and the export button closes the dialog
 * with true. The chosen path is then available through JmenoSouboru, while Tabulka is a plain
 * holder that nothing in this class fills.
 */
using System;
using System.Data;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;
public class DialogExportCenikuDoXLS : FormKlasik
{
    private DataTable _Tabulka;
    private AXButtonDataField ButtonExport;
    private AXButtonDataField ButtonVyberSoubor;
    private AXTextDataField TxtBoxJmenoSouboru;

    public DialogExportCenikuDoXLS(AXFormTask task = null) : base(task)
    {
    }

    /// <summary>
    /// base.Init runs first, then the controls are created. JmenoSouboru dereferences
    /// TxtBoxJmenoSouboru, so reading it before Init runs throws.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        TxtBoxJmenoSouboru = new AXTextDataField(this);
        TxtBoxJmenoSouboru.Name = nameof(TxtBoxJmenoSouboru);
        TxtBoxJmenoSouboru.Caption = "Soubor s ceníkem";
        TxtBoxJmenoSouboru.IsHypertext = true;
        TxtBoxJmenoSouboru.LinkOpened += this.TxtBoxJmenoSouboru_LinkOpened;
        Add(TxtBoxJmenoSouboru);

        ButtonExport = new AXButtonDataField(this);
        ButtonExport.Name = nameof(ButtonExport);
        ButtonExport.Caption = "Exportovat";
        Add(ButtonExport);
        ButtonExport.Clicked += this.ButtonExport_Clicked;

        ButtonVyberSoubor = new AXButtonDataField(this);
        ButtonVyberSoubor.Name = nameof(ButtonVyberSoubor);
        ButtonVyberSoubor.Caption = "...";
        Add(ButtonVyberSoubor);
        ButtonVyberSoubor.Clicked += this.ButtonVyberSoubor_Clicked;

        this.IsNested = true;
    }

    public override string GetCaption()
    {
        return "Export ceníku do Excelu";
    }

    public override string SerializationType
    {
        get
        {
            return base.SerializationType;
        }
    }

    /// <summary>
    /// The save dialog suggests the name Ceník and appends the xlsx extension when the user types
    /// none. Only an OK result overwrites the field, so cancelling keeps the earlier path.
    /// </summary>
    private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
    {
        using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
        {
            dialog.FileName = "Ceník";
            dialog.AddExtension = true;
            dialog.DefaultExt = "xlsx";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TxtBoxJmenoSouboru.Data = dialog.FileName;
            }
        }


    }

    private void ButtonVyberSoubor_Clicked(object? sender, EventArgs e)
    {
    }

    /// <summary>
    /// Nothing is written to disk in this handler; it only closes the dialog with true.
    /// </summary>
    private void ButtonExport_Clicked(object? sender, EventArgs e)
    {


        Close(true);
    }

    /// <summary>
    /// Convert.ToString turns null field data into an empty string, so this never returns null.
    /// </summary>
    public String JmenoSouboru
    {
        get
        {
            return Convert.ToString(TxtBoxJmenoSouboru.Data);
        }
    }

    /// <summary>
    /// Stored and returned unchanged; it stays null unless a caller assigns it.
    /// </summary>
    public DataTable Tabulka
    {
        get
        {
            return this._Tabulka;
        }
        set
        {
            this._Tabulka = value;
        }
    }
}
