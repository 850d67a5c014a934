/*
 * Lets the user pick an XML file and import the invoices it lists through
 * ChovaniFakturyVystavene.ImportFakturzDMS. Opening the file link reads every ROW element and
 * builds aCislaFaktur, the list of document numbers, and shows how many there are. The Načti
 * button then passes that list and the same file name to the import, shows the returned protocol
 * in the memo field and picks the final message from its result. The button depends on the list
 * built by the link handler, so the file must be chosen through the link before importing.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class FormImportFakturDMS : FormKlasik
{
   private AXTextDataField TxtBoxJmenoSouboru;
   private AXTextDataField txtPocetFakturVsouboru;
   private AXButtonDataField ButtonImport;
   private AXMemoDataField MemoDataFieldProtokol;
   /// <summary>
   /// Filled by the link handler and read by the import button; created in Init, so the handlers
   /// rely on Init having run.
   /// </summary>
   private List<int> aCislaFaktur;

   public FormImportFakturDMS(AXFormTask task = null) : base(task) { }

   protected override void Init()
   {
      base.Init();

      TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "Soubor s zásilkami" };
      TxtBoxJmenoSouboru.IsHyperlink = true;
      TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
      Add(TxtBoxJmenoSouboru);

      // Tlačítko importu
      ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport" };
      ButtonImport.Caption = "Načti";
      Add(ButtonImport);
      ButtonImport.Clicked += ButtonImport_Clicked;

      MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol));
      MemoDataFieldProtokol.Caption = "Protokol";
      Add(MemoDataFieldProtokol);

      txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };
      Add(txtPocetFakturVsouboru);

      aCislaFaktur = new List<int>();
   }

   /// <summary>
   /// Runs when the file link is clicked: it asks for a file and then parses it right away, so the
   /// count field always matches the list the button will send.
   /// </summary>
   private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
   {
      using (OpenFileDialog OpenFileDialog = new OpenFileDialog())
      {
         OpenFileDialog.InitialDirectory = $@"{SupervisorKlasikCore.Nastaveni.Importy}\Faktury";
         OpenFileDialog.DefaultExt = "XML";
         DialogResult Result = OpenFileDialog.ShowDialog();
         if (Result == DialogResult.OK)
         {
            TxtBoxJmenoSouboru.Data = OpenFileDialog.FileName;
         }
      }

      // If the dialog is cancelled, Data keeps any earlier selection and that file is parsed
      // again; with no selection at all the handler throws.
      string JmenoSouboruSeZasilkami = null;
      if (TxtBoxJmenoSouboru.Data is string)
      {
         JmenoSouboruSeZasilkami = (string)TxtBoxJmenoSouboru.Data;
      }

      if (JmenoSouboruSeZasilkami == null)
      {
         throw new Exception("Nazadán importní soubor");
      }


      // Cleared first so that choosing a second file replaces the numbers instead of adding to
      // them.
      aCislaFaktur.Clear();

      XElement doc = XElement.Load(JmenoSouboruSeZasilkami);

      // Only runs of equal neighbouring numbers are collapsed, so rows 5, 5, 7, 5 give the list 5,
      // 7, 5; because the start value is 0, leading rows with DOKL_CIS 0 add nothing.
      int PosledniDOKL_CIS = 0;
      IEnumerable<XElement> ROWElements = doc.Descendants().Where(x => x.Name.LocalName == "ROW");
      foreach (XElement ROW in ROWElements)
      {
         // A ROW without a DOKL_CIS attribute makes FirstOrDefault return null and reading Value
         // throws; a non-numeric value makes Convert.ToInt32 throw.
         int DOKL_CIS = Convert.ToInt32(ROW.Attributes().FirstOrDefault(x => x.Name.LocalName == "DOKL_CIS").Value);
         if (PosledniDOKL_CIS != DOKL_CIS)
         {
            aCislaFaktur.Add(DOKL_CIS);
            PosledniDOKL_CIS = DOKL_CIS;
         }
      }


      txtPocetFakturVsouboru.Data = aCislaFaktur.Count;

   }

   private void ButtonImport_Clicked(object sender, EventArgs e)
   {

      string JmenoSouboruSeZasilkami = null;
      if (TxtBoxJmenoSouboru.Data is string)
      {
         JmenoSouboruSeZasilkami = (string)TxtBoxJmenoSouboru.Data;
      }

      // With no file name the click does nothing and shows no message.
      if (JmenoSouboruSeZasilkami != null)
      {
         string aProtokol = "";

         // The import fills aProtokol through the ref parameter, and its return value decides
         // which closing message is shown.
         bool VseProbehlo = ChovaniFakturyVystavene.ImportFakturzDMS(aCislaFaktur, JmenoSouboruSeZasilkami, ref aProtokol);
         MemoDataFieldProtokol.Data = aProtokol;
         if (!VseProbehlo)
         {
            SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby");
         }
         else
         {
            SupervisorCore.ShowDialogMessage("Dokončeno - OK");
         }

      }
   }

   public override string GetCaption() => "Import faktur DMS";
}
