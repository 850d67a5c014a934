/*
 * Defines a task whose form imports documents from a spreadsheet file and shows the resulting log.
 * The form's Init builds a path field, an import button and a memo, and it wires the handlers, so
 * both handlers rely on Init having run. Opening the path field's link lets the user pick a file
 * and stores its path in the field. The button handler reads that path and passes it to the
 * application's document behaviour to load. The text that the load returns through its ref
 * parameter is then written into the memo.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.ComponentModel;


namespace Alvilia.Aplikace
{
  public class RozpousteniRezii : Uloha
  {
    public RozpousteniRezii()
    {
      Name = "RozpousteniRezii";
      Caption = "Rozpouštění režií";
    }

    protected override object GetFormInternal()
    {
      // Unlike the other tasks, this one passes itself to the form as its owning task.
      return new RozpousteniReziiForm(this);
    }
  }

  public class RozpousteniReziiForm : FormKlasik
  {
    #region Fields

    /// <summary>
    /// Its Data holds the file path, either typed in or set by the file dialog, and the import
    /// handler reads it.
    /// </summary>
    private AXTextDataField TxtBoxJmenoSouboruSDoklady;
    private AXMemoDataField MemoDataFieldProtokol;

    #endregion

    #region Constructors

    public RozpousteniReziiForm(Torravio.Framework.AXFormTask task = null) : base(task)
    {
    }

    #endregion

    #region Methods

    protected override void Init()
    {
      base.Init();

      ReadOnly = false;

      TxtBoxJmenoSouboruSDoklady = new AXTextDataField(this, null);
      TxtBoxJmenoSouboruSDoklady.Name = "TxtBoxJmenoSouboruAdresar";
      TxtBoxJmenoSouboruSDoklady.Caption = "XLS soubor s doklady";
      TxtBoxJmenoSouboruSDoklady.IsHyperlink = true;
      TxtBoxJmenoSouboruSDoklady.LinkOpened += xtBoxJmenoSouboruSDoklady_LinkOpened;
      Add(TxtBoxJmenoSouboruSDoklady);

      AXButtonDataField importUctyButton = new AXButtonDataField(this, "importUctyButton");
      importUctyButton.Caption = "Importovat doklady";
      Add(importUctyButton);
      importUctyButton.Clicked += importDokladuButton_Clicked;

      MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
      MemoDataFieldProtokol.Caption = "Protokol";
      Add(MemoDataFieldProtokol);

    }

    void xtBoxJmenoSouboruSDoklady_LinkOpened(object sender, System.EventArgs e)
    {
      using ( var fileDialog = new System.Windows.Forms.OpenFileDialog())
      {
        if ( fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
        {
          TxtBoxJmenoSouboruSDoklady.Data = fileDialog.FileName;
        }
      }
    }

    void importDokladuButton_Clicked(object sender, System.EventArgs e)
    {
      string jmenoSouboru = "";
      string protokol = "";
      // Data is an object, so any non-string value leaves the name empty. The import is then
      // skipped and the missing-file message is shown.
      object data = TxtBoxJmenoSouboruSDoklady.Data;
      if ( data is string )
      {
        jmenoSouboru = (string) data;
      }
      if ( !string.IsNullOrWhiteSpace(jmenoSouboru) )
      {
        // Only a ChovaniObecnehoDokladu can load the file. A null or other result leaves the
        // protocol empty, so the memo is cleared.
        var chovani = ChovaniAplikace.DejChovaniDatVAplikaci(typeof(ObecnyUcetniDoklad)) as ChovaniObecnehoDokladu;
        if ( chovani != null )
        {
          chovani.NactiSpojovaciSouborUctoXLS(jmenoSouboru, ref protokol);
        }
      }
      else
      {
        protokol = "Nazadán importní soubor";
      }
      MemoDataFieldProtokol.Data = protokol;
    }

    #endregion
  }
}
