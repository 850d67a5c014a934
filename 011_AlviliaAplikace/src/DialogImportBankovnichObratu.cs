/*
 * Builds a dialog that imports bank account movements into bank documents for the company's
 * accounts. The account picked in the lookup and the variant picked in the radio group decide
 * which import path a click takes: Fio uses a web API, Global Payment is handled day by day, and
 * Amazon settlement is read from a chosen XML file. Each path asks the matching import class for a
 * statement and passes it to that class's ImportujBankovniTransakce. It then attaches any
 * downloaded statement file to the resulting document and appends or writes the protocol into the
 * memo field. The Oid of the last document created or found is kept in BVOid so the "open
 * document" button can reopen it. nastavControls enables only the inputs that the current variant
 * reads.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dialog form with no bound record: every input is an unbound control created in Init, and all
    /// work happens in the button handlers.
    /// </summary>
    public class DialogImportBankovnichObratu : FormKlasik
    {
        /// <summary>
        /// The selected BankovniUcet drives every action; each handler starts by checking that Data
        /// really is a BankovniUcet and does nothing otherwise.
        /// </summary>
        private AXLookUpControl LookupControlBU;
        private AXButtonDataField ButtonImport;
        private AXMemoDataField MemoDataFieldProtokol;
        /// <summary>
        /// Its SelectedIndex (0 to 4, in the order the items are added in Init) picks the import
        /// variant in ButtonImport_Clicked and the enabled inputs in nastavControls.
        /// </summary>
        private AXRadioEdit RadioEDitTypImportu;
        private AXTextDataField textEditVypisRok;
        private AXTextDataField textEditVypisCislo;
        private AXDateTimeDataField dateEditOdeDne;
        private AXDateTimeDataField dateEditPoDen;
        private AXButtonDataField ButtonOtevriDoklad;
        private AXTextDataField textEditIdObratu;
        private AXTextDataField textEditVS;
        /// <summary>
        /// Read only in Fio variant 1; when checked and an ID is entered, the import is limited to
        /// that one movement and the VS from textEditVS is supplied for it.
        /// </summary>
        private AXCheckBoxControl checkJenID;
        private AXTextDataField textCestakSouboru;
        private AXButtonDataField ButtonVyberSouboru;
        /// <summary>
        /// Read only in variant 3 for Global Payment accounts; when checked, the selected account
        /// is ignored and every Global Payment account of the company is processed.
        /// </summary>
        private AXCheckBoxControl checkVsechnyGPucty;
        private AXButtonDataField ButtonGetPdfvypis;
        /// <summary>
        /// Oid of the bank document produced by the last successful import, or found by the PDF
        /// download; 0 until then, which keeps ButtonOtevriDoklad inert.
        /// </summary>
        private int BVOid;

        /// <summary>
        /// The task is optional and only handed to the base form; all controls are built later in
        /// Init.
        /// </summary>
        public DialogImportBankovnichObratu(AXFormTask task = null) : base(task)
        {
            
        }

        /// <summary>
        /// Creates every control, wires its events and fills its defaults; nastavControls runs last
        /// because it touches every control field, and any of them left unassigned would be null
        /// there.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Together with GuessReadOnly returning false, this keeps the inputs editable even
            // though no record is being edited.
            ReadOnly = false;

            ButtonImport = new AXButtonDataField(this);
            ButtonImport.Name = "ButtonImport";
            ButtonImport.Caption = "Načtení obratů BÚ";
            Add(ButtonImport);
            ButtonImport.Clicked += ButtonImport_Clicked;

            ButtonGetPdfvypis = new AXButtonDataField(this);
            ButtonGetPdfvypis.Name = "ButtonGetPDFstatement";
            ButtonGetPdfvypis.Caption = "Opakované stažení pdf výpisu";
            Add(ButtonGetPdfvypis);
            ButtonGetPdfvypis.Clicked += ButtonGetPDF_Clicked;

            MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol));
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);



            // The company is resolved from the form's data space; its Oid limits the lookup, and
            // its first account becomes the initial selection.
            Firma fi = SupervisorKlasikCore.DejFirmuProgramu(DatovyProstor);

            LookupControlBU = new AXLookUpControl(this, "BUlookupControl");
            LookupControlBU.DataMemberInfo = typeof(BankovniUcet);
            LookupControlBU.Caption = "Bankovní účet";
            // FirstOrDefault gives null when the company has no accounts, so the lookup starts
            // empty and the handlers' type checks fail until the user picks one.
            LookupControlBU.Data = (fi.BankovniUcty.FirstOrDefault());
            // Only accounts owned by this company and whose TypABO is one of the three handled
            // import types are offered.
            LookupControlBU.Criteria = new GroupOperator(GroupOperatorType.And, new CriteriaOperator[]
                {
                new BinaryOperator("Subjekt.Oid", fi.Oid),
                new InOperator("TypABO", new object[] { TypABOEnum.Fio_XML, TypABOEnum.GLOBAL_PAYMENT_API, TypABOEnum.AMAZON_SETTLEMENT_XML }),
                });
            // Changing the account re-runs nastavControls; the enabled state depends only on the
            // variant, so this re-applies the same rules.
            LookupControlBU.DataChanged += LookupControlBU_DataChanged;
            Add(LookupControlBU);

            textEditVypisCislo = new AXTextDataField(this, nameof(textEditVypisCislo));
            textEditVypisCislo.Caption = "Výpis číslo";
            // Mask allows up to three digits, which matches a day-of-year or statement number
            // range of 1 to 999.
            textEditVypisCislo.Mask = "###";
            // 0 means "no statement number"; variant 2 and the Amazon and PDF paths treat 0 as
            // missing input.
            textEditVypisCislo.Data = 0;
            Add(textEditVypisCislo);

            textEditVypisRok = new AXTextDataField(this, nameof(textEditVypisRok));
            textEditVypisRok.Caption = "Výpis za rok";
            textEditVypisRok.Mask = "####";
            // Defaults to the current calendar year; the Fio, Amazon and PDF paths compare it with
            // the accounting year of existing documents.
            textEditVypisRok.Data = DateTime.Today.Year;
            Add(textEditVypisRok);

            dateEditOdeDne = new AXDateTimeDataField(this, nameof(dateEditOdeDne));
            dateEditOdeDne.Caption = "Od data";
            Add(dateEditOdeDne);
            // Default period is yesterday to today, so variants 1 and 3 cover two days unless
            // changed.
            dateEditOdeDne.Data = DateTime.Today.AddDays(-1);

            dateEditPoDen = new AXDateTimeDataField(this, nameof(dateEditPoDen));
            dateEditPoDen.Caption = "Po den";
            Add(dateEditPoDen);
            dateEditPoDen.Data = DateTime.Today;

            RadioEDitTypImportu = new AXRadioEdit(this, nameof(RadioEDitTypImportu));
            RadioEDitTypImportu.Caption = "Varianta";
            RadioEDitTypImportu.AlwaysEditable = true;
            // Item order is significant: index 0 new operative movements, 1 movements for a
            // period, 2 account statement, 3 transaction statements for a period, 4 load from
            // file; the handlers compare against these indexes.
            RadioEDitTypImportu.Items.AddRange(new string[]
                            {
            "Operativní obraty nové",
            "Operativní obraty za období",
            "Výpis z účtu",
            "Výpisy transakcí za období",
            "Načíst obrat ze souboru",
                            }.ToList());
            // SelectedIndexChanged is the event that keeps the enabled inputs in step with the
            // chosen variant.
            RadioEDitTypImportu.SelectedIndexChanged += RadioEDitTypImportu_SelectedIndexChanged;
            Add(RadioEDitTypImportu);

            ButtonOtevriDoklad = new AXButtonDataField(this);
            ButtonOtevriDoklad.Name = "ButtonOtevriDoklad";
            ButtonOtevriDoklad.Caption = "Opravit doklad";
            Add(ButtonOtevriDoklad);
            ButtonOtevriDoklad.Clicked += ButtonOtevriDoklad_Clicked;

            checkJenID = new AXCheckBoxControl(this, nameof(checkJenID));
            checkJenID.Caption = "Pouze jeden obrat bez VS";
            checkJenID.Data = false;
            Add(checkJenID);

            textEditIdObratu = new AXTextDataField(this, nameof(textEditIdObratu));
            textEditIdObratu.Caption = "ID obratu";
            textEditIdObratu.Data = "";
            Add(textEditIdObratu);

            textEditVS = new AXTextDataField(this, nameof(textEditVS));
            textEditVS.Caption = "Doplnit VS";
            textEditVS.Data = "";
            Add(textEditVS);

            ButtonVyberSouboru = new AXButtonDataField(this);
            ButtonVyberSouboru.Name = "ButtonVyberSouboru";
            ButtonVyberSouboru.Caption = "Výběr souboru k importu";
            Add(ButtonVyberSouboru);
            ButtonVyberSouboru.Clicked += ButtonVyberSouboru_Clicked;

            textCestakSouboru = new AXTextDataField(this, nameof(textCestakSouboru));
            textCestakSouboru.Caption = "Soubor k importu";
            textCestakSouboru.Data = "";
            Add(textCestakSouboru);

            checkVsechnyGPucty = new AXCheckBoxControl(this, nameof(checkVsechnyGPucty));
            checkVsechnyGPucty.Caption = "Importovat všechny GP účty";
            checkVsechnyGPucty.Data = false;
            Add(checkVsechnyGPucty);

            // Applies the initial enabled state for whatever index the radio group starts with.
            nastavControls();
        }

        /// <summary>
        /// Forces the dialog to be treated as editable regardless of what the base form would
        /// infer.
        /// </summary>
        public override bool? GuessReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Opens the last imported or found document for editing; with BVOid still 0 the click does
        /// nothing.
        /// </summary>
        private void ButtonOtevriDoklad_Clicked(object sender, EventArgs e)
        {
            if (BVOid > 0)
            {
                ChovaniAplikace.OpravData(typeof(BankovniDoklad), BVOid);
            }

        }

        private void RadioEDitTypImportu_SelectedIndexChanged(object sender, EventArgs e)
        {
            nastavControls();
        }

        private void RadioEDitTypImportu_DataChanged(object sender, EventArgs e)
        {
            nastavControls();
        }
        /// <summary>
        /// Enables only the inputs the chosen variant reads. Index 0 uses none of them; index 1
        /// uses the date range plus the single-movement ID and VS; index 3 uses the date range and
        /// the all-GP-accounts box; index 2, index 4 and any other value, including no selection,
        /// enable statement number and year. The file path field and its button are never disabled
        /// here.
        /// </summary>
        private void nastavControls()
        {
            if (RadioEDitTypImportu.SelectedIndex == 0)
            {
                dateEditOdeDne.Enabled = false;
                dateEditPoDen.Enabled = false;
                textEditVypisCislo.Enabled = false;
                textEditVypisRok.Enabled = false;
                textEditIdObratu.Enabled = false;
                textEditVS.Enabled = false;
                checkJenID.Enabled = false;
                checkVsechnyGPucty.Enabled = false;
            }
            else if (RadioEDitTypImportu.SelectedIndex == 1)
            {
                dateEditOdeDne.Enabled = true;
                dateEditPoDen.Enabled = true;
                textEditVypisCislo.Enabled = false;
                textEditVypisRok.Enabled = false;
                textEditIdObratu.Enabled = true;
                textEditVS.Enabled = true;
                checkJenID.Enabled = true;
                checkVsechnyGPucty.Enabled = false;
            }
            else if (RadioEDitTypImportu.SelectedIndex == 3)
            {
                dateEditOdeDne.Enabled = true;
                dateEditPoDen.Enabled = true;
                textEditVypisCislo.Enabled = false;
                textEditVypisRok.Enabled = false;
                textEditIdObratu.Enabled = false;
                textEditVS.Enabled = false;
                checkJenID.Enabled = false;
                checkVsechnyGPucty.Enabled = true;
            }
            else if (RadioEDitTypImportu.SelectedIndex == 4)
            {
                dateEditOdeDne.Enabled = false;
                dateEditPoDen.Enabled = false;
                textEditVypisCislo.Enabled = true;
                textEditVypisRok.Enabled = true;
                textEditIdObratu.Enabled = false;
                textEditVS.Enabled = false;
                checkJenID.Enabled = false;
                checkVsechnyGPucty.Enabled = false;

            }
            else
            {
                dateEditOdeDne.Enabled = false;
                dateEditPoDen.Enabled = false;
                textEditVypisCislo.Enabled = true;
                textEditVypisRok.Enabled = true;
                textEditIdObratu.Enabled = false;
                textEditVS.Enabled = false;
                checkJenID.Enabled = false;
                checkVsechnyGPucty.Enabled = false;
            }

        }

      /// <summary>
      /// Re-applies the enabled state after the account changes.
      /// </summary>
      private void LookupControlBU_DataChanged(object sender, EventArgs e)
        {
            nastavControls();
        } 

        public override string GetCaption()
        {
            return "Import bankovních pohybů";
        }

        /// <summary>
        /// Returns the base value unchanged.
        /// </summary>
        public override string SerializationType => base.SerializationType;

        /// <summary>
        /// Lets the user choose an import file for the selected account, starting in the folder
        /// remembered for that account. It remembers the new folder and puts the full path into
        /// textCestakSouboru, which Amazon variant 4 reads.
        /// </summary>
        private void ButtonVyberSouboru_Clicked(object sender, EventArgs e)
        {
            if (LookupControlBU.Data is BankovniUcet)
            {
                string Soubor = "";
                string Error = "";
                BankovniUcet BU = (BankovniUcet)LookupControlBU.Data;
                // The remembered folder is stored per document series: for series code "X" the key
                // is "ImportBV_X", and accounts without a series share the key "ImportBV_".
                string lcKodCesty = $"ImportBV_{BU.KodRadyBankovnichDokladu ?? ""}";
                using (Session DatovyProstor = SupervisorCore.GetSession())
                {

                    // First match by key, or null when this series has never imported a file.
                    CestaKSouboru cestasouboru = DatovyProstor.Query<CestaKSouboru>().Where(x => x.Kod == lcKodCesty).FirstOrDefault();

                    //OpenFileDialgo pro vyber souboru
                    using (System.Windows.Forms.OpenFileDialog dialogSouboru = new System.Windows.Forms.OpenFileDialog())
                    {

                        // Without a stored path the dialog opens in its default folder.
                        if (cestasouboru != null)
                        {
                            dialogSouboru.InitialDirectory = cestasouboru.Cesta;
                        }

                        //Kontrola vstupu od uživatele. 
                        if (dialogSouboru.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {

                            //Do proměnné Soubor uložíme celou cestu vybraného souboru
                            Soubor = dialogSouboru.FileName;

                            // The stored record is created on first use and updated afterwards, so
                            // each key keeps only the most recently used folder.
                            if (cestasouboru == null)
                            {
                                cestasouboru = new CestaKSouboru(DatovyProstor);
                                cestasouboru.Kod = lcKodCesty;
                            }
                            cestasouboru.Cesta = Path.GetDirectoryName(Soubor);
                            cestasouboru.Save();
                        }

                    }
                }

                // Soubor stays empty when the dialog is cancelled, so a previously chosen path is
                // kept.
                if (!string.IsNullOrWhiteSpace(Soubor))
                {
                    textCestakSouboru.Data = Soubor;
                }

                if (!string.IsNullOrWhiteSpace(Error))
                {
                    SupervisorCore.ShowDialogMessage(Error);
                }
            }


        }

        /// <summary>
        /// Imports Global Payment transactions for one account, one day at a time from odDne to
        /// poDen inclusive. It runs as async void, so callers cannot await it and it shows its own
        /// exceptions. Each day may be skipped after a duplicate prompt. A missing statement for
        /// any day ends the whole run, including the days after it.
        /// </summary>
        private async void ZpracujTransakceBankovnihoUctu(BankovniUcet BU, DateTime odDne, DateTime poDen)
        {
            try
            {
            using (DatovyProstor DatovyProstor = new DatovyProstor())
            {
                // idTransakce, novyVS and fee never change here, so every day is imported with no
                // single-movement filter, no VS override and fee set to true.
                int cisloVypisu = 0;
                string idTransakce = "";
                string novyVS = "";
                bool fee = true;

                //iterace po jednotlivých dnech
                for (DateTime datum = odDne; datum <= poDen; datum = datum.AddDays(1))
                {
                    // Each day's statement number is its day of the year, for example the second
                    // day of February gives 33; DayOfYear is at least 1, so the check below always
                    // passes.
                    cisloVypisu = datum.DayOfYear;
                    // The year used to match existing documents is taken from the current day.
                    var rok = datum.Year;
                    if (cisloVypisu > 0)
                    {
                        //Zjistim jestli se jedna o duplicitu
                        using (Session session = SupervisorCore.GetSession())
                        {
                            // Candidates share the series code and statement number in any
                            // accounting year; the year is filtered in the loop below by parsing
                            // the year's name.
                            var existujiciPoložky = DatovyProstor.Query<BankovniDoklad>().Where(x => x.Rada.Rada == BU.KodRadyBankovnichDokladu && x.VypisCislo == cisloVypisu).ToList();

                            int rok_dokladu;
                            BankovniDoklad existujici_doklad = null;
                            foreach (var doklad in existujiciPoložky)
                            {
                                // Years whose Nazev is not a whole number are never matched; the
                                // first document whose year equals the day's year is taken as the
                                // duplicate.
                                if (Int32.TryParse(doklad.Rada.UcetniRok.Nazev, out rok_dokladu))
                                {
                                    if (rok_dokladu == rok)
                                    {
                                        existujici_doklad = doklad;
                                        break;
                                    }


                                }
                            }
                            //Dialog pokud už položky existují
                            string existujiciDoklad = existujici_doklad?.ThisString;
                            // When the user answers No, only this day is skipped, and the loop
                            // moves on to the next date.
                            if (!string.IsNullOrWhiteSpace(existujiciDoklad))
                            {
                                if (SupervisorCore.ShowDialogMessage($"DUPLICITA!{Environment.NewLine}Bankovní výpis číslo {cisloVypisu}{Environment.NewLine}již existuje na dokladu {existujiciDoklad}.{Environment.NewLine}"
                                    + $@"Přesto načíst?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                                {
                                    continue; //preskocim datum
                                }
                            }
                        }

                        //Global Payment
                        AXImportGlobalPayment importGlobalPayment = new AXImportGlobalPayment();
                        // Returns a pair: Item1 is the parsed statement or null, and Item2 is the
                        // raw downloaded bytes that are saved as the attachment.
                        var setCert = await importGlobalPayment.GetTransactionGlobalPayment(BU, datum);


                        var vypisGP = setCert.Item1;
                        var ZIPby = setCert.Item2;
                        // A null statement is reported as a missing certificate for the account's
                        // Token, and the return stops all remaining days.
                        if (vypisGP != null)
                        {
                            // The wait window opened here is not hidden for empty days; it stays
                            // up until the next successful import, the end of the loop or the
                            // catch.
                            SupervisorCore.ShowWaitWindow($"Zpracovávám bankovní výpis číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}");

                            if (vypisGP.Transakce.Count == 0)
                            {
                                // Empty days only append a line to the protocol, and no document
                                // is created.
                                MemoDataFieldProtokol.Data = $"{MemoDataFieldProtokol.Data}" + $"Výpis transakcí z účtu {BU} ze dne {vypisGP.DatumOd.Date} je prázdný {Environment.NewLine}";
                            }
                            else
                            {
                                // Each non-empty day becomes its own document numbered by
                                // cisloVypisu; BVOid ends up pointing at the last day imported.
                                var ok = importGlobalPayment.ImportujBankovniTransakce(DatovyProstor, BU, vypisGP, cisloVypisu, idTransakce, novyVS, fee);

                                if (ok.IsSuccess)
                                {
                                    BVOid = ok.Value.Oid;

                                    // The attachment name is built from the statement's own number
                                    // and year, for example statement 33 of its year gives
                                    // "33_<year>.json".
                                    string filename = $"{vypisGP.CisloVypisu}_{vypisGP.RokVypisu}.json";
                                    // The upload folder is created if missing; the Exists check
                                    // afterwards guards the write in case creation did not take
                                    // effect.
                                    DirectoryInfo di = new DirectoryInfo(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadFolder());
                                    if (!di.Exists)
                                        di.Create();
                                    if (di.Exists)
                                    {
                                        string fullname = Path.Combine(di.FullName, filename);
                                        // A name clash puts the file in a new GUID-named subfolder
                                        // instead of overwriting the earlier attachment with the
                                        // same name.
                                        if (System.IO.File.Exists(fullname))
                                        {
                                            string NewDir = Path.Combine(di.FullName, Guid.NewGuid().ToString());
                                            System.IO.Directory.CreateDirectory(NewDir);
                                            fullname = Path.Combine(NewDir, filename);
                                        }
                                        System.IO.File.WriteAllBytes(fullname, ZIPby);
                                        ok.Value.PrilozSoubor(fullname);
                                        // Saving persists the attachment; a failed save is only
                                        // logged, and processing continues with the next day.
                                        if (!DatovyProstor.Save(true))
                                            SupervisorCore.LogException(DatovyProstor.Exception);
                                    }
                                    // Protocols accumulate across days because the text is
                                    // appended, not replaced.
                                    MemoDataFieldProtokol.Data = $"{MemoDataFieldProtokol.Data}" + ok.Protocol;
                                    SupervisorCore.HideWaitForm();

                                }
                                else
                                {
                                    // A failed import shows a generic error and continues with the
                                    // next day.
                                    SupervisorCore.ShowDialogMessage("Chyba programu");
                                }



                            }
                        }
                        else
                        {
                            Torravio.Framework.SupervisorCore.ShowDialogMessage($"V úložišti nenalezen cerifikát s číslem {BU.Token}");
                            SupervisorCore.HideWaitForm();
                            return;
                        }


                    }

                }

                // Hides the wait window once every day has been handled.
                SupervisorCore.HideWaitForm();
            }
            }
            catch (Exception ex)
            {
                // Any exception ends the remaining days for this account and is shown to the user.
                Torravio.Framework.SupervisorCore.ShowException(ex);
                SupervisorCore.HideWaitForm();
            }



        }

        /// <summary>
        /// Main import entry: the selected account's TypABO picks the provider branch and the
        /// variant index picks what is fetched. Early returns skip the final Error check, but the
        /// finally block always hides the wait window. Exceptions, including invalid or overflowing
        /// numbers in the statement fields, are shown through the catch.
        /// </summary>
        private async void ButtonImport_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (LookupControlBU.Data is BankovniUcet)
                {
                    string Error = "";
                    //Položky

                    //Advanis template
                    BankovniUcet BU = (BankovniUcet)LookupControlBU.Data;
                    // Fio accounts support variants 0, 1 and 2; for indexes 3 and 4 no branch
                    // matches, so the click ends without a message.
                    if (BU.TypABO == TypABOEnum.Fio_XML)
                    {
                        // Both the API token and the document series code are required before any
                        // Fio call.
                        if (string.IsNullOrWhiteSpace(BU.Token) || string.IsNullOrWhiteSpace(BU.KodRadyBankovnichDokladu))
                        {
                            Error = "Nekompletní parametry pro BÚ";
                        }
                        else
                        {
                            //naplneni polozek dokladu 
                            int cisloVypisu = 0;

                            // Variant 0 fetches the current movements and imports them with
                            // statement number 0 and no ID or VS filter.
                            if (RadioEDitTypImportu.SelectedIndex == 0)
                            {
                                using (DatovyProstor DatovyProstor = new DatovyProstor())
                                {
                                    AXImportBankyFio import = new AXImportBankyFio();
                                    //Nacitam  Obrat za dnesni den
                                    var ff = await import.GetVypisFio(BU);
                                    // A failed fetch puts the fetch protocol into the memo,
                                    // replacing its previous text.
                                    if (!ff.IsSuccess)
                                    {
                                        MemoDataFieldProtokol.Data = ff.Protocol;
                                        SupervisorCore.HideWaitForm();
                                        return;
                                    }
                                    else
                                    {
                                        SupervisorCore.ShowWaitWindow($"Zpracovávám bankovní výpis číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}");
                                        // The fee argument is false for every Fio import, while
                                        // the Global Payment and Amazon paths pass true.
                                        var ok = import.ImportujBankovniTransakce(DatovyProstor, BU, ff.Value, cisloVypisu, "", "", false);

                                        if (!ok.IsSuccess)
                                        {
                                            SupervisorCore.ShowDialogMessage(Error);
                                            SupervisorCore.HideWaitForm();
                                            return;
                                        }
                                        else
                                        {
                                            BVOid = ok.Value.Oid;

                                            MemoDataFieldProtokol.Data = ok.Protocol;
                                            SupervisorCore.HideWaitForm();
                                        }

                                    }
                                }
                            }
                            else if (RadioEDitTypImportu.SelectedIndex == 1)
                            {
                                //naplneni polozek dokladu 
                                if ((dateEditOdeDne.Data is DateTime od) && (dateEditPoDen.Data is DateTime po))
                                {
                                    // Variant 1 runs only when both date fields hold DateTime
                                    // values; otherwise the click does nothing.
                                    using (DatovyProstor DatovyProstor = new DatovyProstor())
                                    {

                                        DateTime od_00_00_Hod = (DateTime)dateEditOdeDne.Data;
                                        DateTime po_00_00_Hod = (DateTime)dateEditPoDen.Data;

                                        string Idtran = "";
                                        string novyVS = "";
                                        // The ID and VS are used only when the box is checked and
                                        // the ID field is not blank; the VS may still be empty or
                                        // null here.
                                        if (checkJenID.Data is bool && (bool)checkJenID.Data)
                                        {
                                            if (!string.IsNullOrWhiteSpace(textEditIdObratu.Data?.ToString()))
                                            {
                                                Idtran = textEditIdObratu.Data?.ToString();
                                                novyVS = textEditVS.Data?.ToString();
                                            }
                                        }

                                        AXImportBankyFio import = new AXImportBankyFio();
                                        //Nacitam  obrat  od kazdeho dne z našeho intervalu
                                        var ff = await import.GetVypisFioZaObdobi(BU, od_00_00_Hod, po_00_00_Hod);
                                        // The whole period is fetched in one call and imported as
                                        // a single document with statement number 0.
                                        if (!ff.IsSuccess)
                                        {
                                            MemoDataFieldProtokol.Data = ff.Protocol;
                                            SupervisorCore.HideWaitForm();
                                            return;
                                        }
                                        else
                                        {
                                            SupervisorCore.ShowWaitWindow($"Zpracovávám bankovní výpis číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}");

                                            var ok = import.ImportujBankovniTransakce(DatovyProstor, BU, ff.Value, cisloVypisu, Idtran, novyVS, false);
                                            if (!ok.IsSuccess)
                                            {
                                                SupervisorCore.ShowDialogMessage(Error);
                                                SupervisorCore.HideWaitForm();
                                                return;
                                            }
                                            else
                                            {
                                                BVOid = ok.Value.Oid;
                                                MemoDataFieldProtokol.Data = ok.Protocol;
                                                SupervisorCore.HideWaitForm();
                                            }


                                        }
                                    }
                                }
                            }
                            else if (RadioEDitTypImportu.SelectedIndex == 2)
                            {
                                //Nacitam poslední Výpis  cislo=x & rok=z 
                                int rokVypisu = Convert.ToInt16(textEditVypisRok.Data);
                                // Convert.ToInt16 turns a null field into 0 and throws for values
                                // outside -32768 to 32767 or for non-numeric text; that exception
                                // goes to the outer catch.
                                cisloVypisu = Convert.ToInt16(textEditVypisCislo.Data);

                                // With statement number 0 variant 2 does nothing and shows no
                                // message.
                                if (cisloVypisu > 0)
                                {
                                    using (Session session = SupervisorCore.GetSession())
                                    {

                                        //Zjistim jestli se jedna o duplicitu
                                        var existujiciDoklad = session.Query<BankovniDoklad>().Where(x => x.Rada.Rada == BU.KodRadyBankovnichDokladu && x.VypisCislo == cisloVypisu && x.Rada.UcetniRok.KalendarniRok == rokVypisu).FirstOrDefault()?.ThisString;
                                        // The duplicate is matched on series, number and the
                                        // accounting year's KalendarniRok; answering No ends the
                                        // click before anything is fetched.
                                        if (!string.IsNullOrWhiteSpace(existujiciDoklad))
                                        {
                                            if (SupervisorCore.ShowDialogMessage($"DUPLICITA!{Environment.NewLine}Bankovní výpis číslo {cisloVypisu}{Environment.NewLine}již existuje na dokladu {existujiciDoklad}.{Environment.NewLine}"
                                                + $@"Přesto načíst?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                                            {
                                                return;
                                            }
                                        }
                                    }

                                    using (DatovyProstor DatovyProstor = new DatovyProstor())
                                    {
                                        AXImportBankyFio import = new AXImportBankyFio();
                                        // The statement is fetched by year and number rather than
                                        // by dates.
                                        var setCert = await import.GetVypisZUctuFioDenni(BU, rokVypisu, cisloVypisu);
                                        if (!setCert.IsSuccess)
                                        {
                                            MemoDataFieldProtokol.Data = setCert.Protocol;
                                            SupervisorCore.HideWaitForm();
                                            return;
                                        }
                                        else
                                        {
                                            var vypisGP = setCert.Value;
                                            SupervisorCore.ShowWaitWindow($"Zpracovávám bankovní výpis číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}");

                                            // Import happens before the PDF download, so a failed
                                            // PDF download still leaves the imported document in
                                            // place.
                                            var ok = import.ImportujBankovniTransakce(DatovyProstor, BU, vypisGP, cisloVypisu, "", "", false);

                                            if (ok.IsSuccess)
                                            {
                                                BVOid = ok.Value.Oid;
                                                //Stahnu pdf statement
                                                var pdf = await import.GetVypisZUctuFioDenniPdf(BU, rokVypisu, cisloVypisu);
                                                // The PDF call's IsSuccess is not checked before its
                                                // Value is read.
                                                var pdfby = pdf.Value.PdfVypis;

                                                // The PDF is named from the statement's own number
                                                // and year, and a name clash is solved the same way
                                                // as for Global Payment, with a GUID subfolder.
                                                string filename = $"{vypisGP.CisloVypisu}_{vypisGP.RokVypisu}.pdf";
                                                DirectoryInfo di = new DirectoryInfo(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadFolder());
                                                if (!di.Exists)
                                                    di.Create();
                                                if (di.Exists)
                                                {
                                                    string fullname = Path.Combine(di.FullName, filename);
                                                    if (System.IO.File.Exists(fullname))
                                                    {
                                                        string NewDir = Path.Combine(di.FullName, Guid.NewGuid().ToString());
                                                        System.IO.Directory.CreateDirectory(NewDir);
                                                        fullname = Path.Combine(NewDir, filename);
                                                    }
                                                    System.IO.File.WriteAllBytes(fullname, pdfby);
                                                    ok.Value.PrilozSoubor(fullname);
                                                    if (!DatovyProstor.Save(true))
                                                        SupervisorCore.LogException(DatovyProstor.Exception);
                                                }
                                                // The memo shows the import protocol followed by the
                                                // PDF protocol, replacing earlier text.
                                                MemoDataFieldProtokol.Data = ok.Protocol + pdf.Protocol;

                                                SupervisorCore.HideWaitForm();

                                            }
                                            else
                                            {
                                                SupervisorCore.ShowDialogMessage(Error);
                                                return;
                                            }
                                        }



                                    }

                                }
                            }
                        }

                    }
                    else if (BU.TypABO == TypABOEnum.GLOBAL_PAYMENT_API)
                    {
                        // Global Payment supports only variant 3; indexes 0 to 2 show the same
                        // message and stop, and index 4 falls through without a message.
                        if (RadioEDitTypImportu.SelectedIndex == 0)
                        {
                            Error = "Pro import transakcí Global Payment je nutné zvolit variantu -  Výpisy transakcí za období";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;
                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 1)
                        {
                            Error = "Pro import transakcí Global Payment je nutné zvolit variantu -  Výpisy transakcí za období";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;
                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 2)
                        {
                            Error = "Pro import transakcí Global Payment je nutné zvolit variantu -  Výpisy transakcí za období";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;
                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 3)
                        {//Nacitam  obrat  od kazdeho dne z našeho intervalu
                            // Both dates must be DateTime values, otherwise the click does
                            // nothing.
                            if ((dateEditOdeDne.Data is DateTime od) && (dateEditPoDen.Data is DateTime po))
                            {
                                using (DatovyProstor db = new DatovyProstor())
                                {
                                    DateTime od_00_00_Hod = (DateTime)dateEditOdeDne.Data;
                                    DateTime po_00_00_Hod = (DateTime)dateEditPoDen.Data;

                                    // When checked, the selected account is replaced in turn by
                                    // each Global Payment account of the company, ordered by
                                    // Cislo.
                                    if (checkVsechnyGPucty.Data is bool && (bool)checkVsechnyGPucty.Data)
                                    {
                                        // The company is resolved from the same DatovyProstor used
                                        // in Init, not from the local db, which this branch never
                                        // uses.
                                        var fi = SupervisorKlasikCore.DejFirmuProgramu(DatovyProstor);
                                        var bankovniUcty = fi.BankovniUcty.Where(x => x.TypABO == TypABOEnum.GLOBAL_PAYMENT_API).OrderBy(x => x.Cislo).ToArray();

                                        // With no Global Payment accounts the loop is skipped
                                        // silently.
                                        if (bankovniUcty.Count() > 0)
                                        {
                                            foreach (var BU2 in bankovniUcty)
                                            {
                                                BU = BU2;
                                                if (string.IsNullOrWhiteSpace(BU.KodRadyBankovnichDokladu))
                                                {
                                                    // A skipped account replaces the memo text instead
                                                    // of appending to it, so only the most recent skip
                                                    // message remains.
                                                    MemoDataFieldProtokol.Data = $"Nezadán kód řady pro bankovní účet {BU.ToString()} import přeskočen";
                                                }
                                                else
                                                {
                                                    // The call is not awaited, so the loop moves on to
                                                    // the next account as soon as this one reaches its
                                                    // first await; each account's run then continues on
                                                    // its own.
                                                    ZpracujTransakceBankovnihoUctu(BU, od_00_00_Hod, po_00_00_Hod);
                                                }
                                            }
                                        }
                                    }
                                    else if (string.IsNullOrWhiteSpace(BU.KodRadyBankovnichDokladu))
                                    {
                                        MemoDataFieldProtokol.Data = $"Nezadán kód řady pro bankovní účet {BU.ToString()} import přeskočen";
                                    }
                                    else
                                    {
                                        // Single-account run for the selected account; without a
                                        // series code the account is skipped with a memo note
                                        // instead.
                                        ZpracujTransakceBankovnihoUctu(BU, od_00_00_Hod, po_00_00_Hod);
                                    }

                                }
                            }
                        }

                    }
                    else if (BU.TypABO == TypABOEnum.AMAZON_SETTLEMENT_XML)
                    {

                        // Amazon imports need a series code before the variant is even checked.
                        if (string.IsNullOrWhiteSpace(BU.KodRadyBankovnichDokladu))
                        {
                            Error = $"Nezadán kód řady pro bankovní účet";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;

                        }

                        //Nacitam Výpis z XML souboru
                        int rokVypisu = Convert.ToInt16(textEditVypisRok.Data);
                        // Both fields are read before the variant check, so invalid text here
                        // fails even for variants that would only show a message.
                        int cisloVypisu = Convert.ToInt16(textEditVypisCislo.Data);
                        string novyVS = "";
                        string idTransakce = "";
                        bool fee = true;

                        // Indexes 0 to 3 show the same "choose the XML file variant" message, and
                        // only index 4 reads the file.
                        if (RadioEDitTypImportu.SelectedIndex == 0)
                        {
                            Error = "Pro import transakcí Amazon je nutné zvolit variantu - cesta k souboru XML";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;
                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 1)
                        {
                            Error = "Pro import transakcí Amazon je nutné zvolit variantu - cesta k souboru XML";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;
                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 2)
                        {
                            Error = "Pro import transakcí Amazon je nutné zvolit variantu - cesta k souboru XML";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;
                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 3)
                        {
                            Error = "Pro import transakcí Amazon je nutné zvolit variantu - cesta k souboru XML";
                            SupervisorCore.ShowDialogMessage(Error);
                            return;

                        }
                        else if (RadioEDitTypImportu.SelectedIndex == 4)
                        {
                            using (DatovyProstor DatovyProstor = new DatovyProstor())
                            {
                                // The path comes from the file picker or from manual entry, and a
                                // blank path stops with a message.
                                string OtevritCestu = textCestakSouboru?.Data as string;
                                if (string.IsNullOrWhiteSpace(OtevritCestu))
                                {
                                    Error = $"Není vybrán soubor k importu";
                                    SupervisorCore.ShowDialogMessage(Error);
                                    return;
                                }

                                // A positive statement number imports; 0 instead reports the
                                // highest existing number for that year, so the user can choose
                                // the next one.
                                if (cisloVypisu > 0)
                                {
                                    using (Session session = SupervisorCore.GetSession())
                                    {
                                        //Zjistim jestli se jedna o duplicitu
                                        var existujiciPoložky = session.Query<BankovniDoklad>().Where(x => x.Rada.Rada == BU.KodRadyBankovnichDokladu && x.VypisCislo == cisloVypisu).ToList();

                                        // The duplicate check matches the year by parsing the
                                        // accounting year's Nazev, the same way the Global Payment
                                        // path does.
                                        int rok_dokladu;
                                        BankovniDoklad existujici_doklad = null;
                                        foreach (var doklad in existujiciPoložky)
                                        {
                                            if (Int32.TryParse(doklad.Rada.UcetniRok.Nazev, out rok_dokladu) && rok_dokladu == rokVypisu)
                                            {
                                                existujici_doklad = doklad;
                                                break;
                                            }
                                        }

                                        var existujiciDoklad = existujici_doklad?.ThisString;
                                        if (!string.IsNullOrWhiteSpace(existujiciDoklad))
                                        {
                                            if (SupervisorCore.ShowDialogMessage($"DUPLICITA!{Environment.NewLine}Bankovní výpis číslo {cisloVypisu}{Environment.NewLine}již existuje na dokladu {existujiciDoklad}.{Environment.NewLine}"
                                                + $@"Přesto načíst?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                                            {
                                                return;
                                            }
                                        }
                                    }

                                    // The wait window opens before the file is read and is hidden
                                    // by the finally block.
                                    var import = new AXImportAmazonSettlement();
                                    SupervisorCore.ShowWaitWindow($"Zpracovávám bankovní výpis číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}");

                                    // A null result means the file could not be read or parsed,
                                    // and the click stops with a message naming the path.
                                    var vypis = await import.GetTransactionAmazonSettlement(BU, OtevritCestu, cisloVypisu);
                                    if (vypis != null)
                                    {
                                        // Imported with fee true and no ID or VS filter; a failure
                                        // shows the import protocol, then execution continues to
                                        // read ok.Value.
                                        var ok = import.ImportujBankovniTransakce(DatovyProstor, BU, vypis, cisloVypisu, idTransakce, novyVS, fee);
                                        if (!ok.IsSuccess)
                                        {
                                            SupervisorCore.ShowDialogMessage(ok.Protocol);
                                        }
                                        BVOid = ok.Value.Oid;

                                        MemoDataFieldProtokol.Data = ok.Protocol;
                                    }
                                    else
                                    {
                                        Error = $"Nelze načíst vybranný soubor {OtevritCestu}";
                                        SupervisorCore.ShowDialogMessage(Error);
                                        return;
                                    }

                                }
                                else
                                {

                                    using (Session session = SupervisorCore.GetSession())
                                    {

                                        // Takes the largest VypisCislo in this series whose year
                                        // Nazev equals the typed year; with no documents the
                                        // nullable Max gives null and ?? turns it into 0, so the
                                        // message then reports 0.
                                        int poslednyRok = session.Query<BankovniDoklad>().Where(x => x.Rada.Rada == BU.KodRadyBankovnichDokladu && x.Rada.UcetniRok.Nazev == rokVypisu.ToString()).Max(x => x.VypisCislo as int?) ?? 0;

                                        Error = $"Není vyplněno pole číslo výpisu, poslední Výpis v daném roce je číslo {Convert.ToString(poslednyRok)}";
                                        SupervisorCore.ShowDialogMessage(Error);
                                        return;
                                    }
                                }

                            }
                        }

                    }
                    else
                    {
                        // Any other account type only sets Error, which the check below then
                        // shows.
                        Error = $"Nelze pro ABO typ {BU.TypABO}";
                    }

                    // Only paths that fall through without returning reach this check; Error is
                    // still empty on most of them, and those show nothing.
                    if (!string.IsNullOrWhiteSpace(Error))
                    {
                        SupervisorCore.ShowDialogMessage(Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs after every early return and exception, so no path leaves the wait window
                // open.
                Torravio.Framework.SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Downloads the PDF of an already imported Fio statement again and attaches it to the
        /// existing document, found by series, statement number and year; nothing is imported.
        /// </summary>
        private async void ButtonGetPDF_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (LookupControlBU.Data is BankovniUcet)
                {
                    string chyba = "";
                    //Položky

                    //Fio banka
                    BankovniUcet BU = (BankovniUcet)LookupControlBU.Data;
                    // Only Fio accounts are supported; any other type shows a message.
                    if (BU.TypABO == TypABOEnum.Fio_XML)
                    {
                        // The same token and series requirement as the Fio import applies.
                        if (string.IsNullOrWhiteSpace(BU.Token) || string.IsNullOrWhiteSpace(BU.KodRadyBankovnichDokladu))
                        {
                            chyba = "Nekompletní parametry pro BÚ";
                        }
                        else
                        {
                            //naplneni polozek dokladu 
                            int cisloVypisu = 0;

                            //Nacitam poslední Výpis  cislo=x & rok=z 
                            int rokVypisu = Convert.ToInt16(textEditVypisRok.Data);
                            // Number and year use Convert.ToInt16 with the same null and overflow
                            // behaviour as in the import; a number of 0 or less ends silently.
                            cisloVypisu = Convert.ToInt16(textEditVypisCislo.Data);

                            if (cisloVypisu > 0)
                            {
                                using (DatovyProstor DatovyProstor = new DatovyProstor())
                                {

                                    AXImportBankyFio import = new AXImportBankyFio();
                                    SupervisorCore.ShowWaitWindow($"Zpracovávám bankovní výpis číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}");
                                    // The year is compared as text: the typed year's string must
                                    // equal the accounting year's Nazev exactly.
                                    BankovniDoklad bankdoklad = DatovyProstor.Query<BankovniDoklad>().Where(x => x.Rada.Rada == BU.KodRadyBankovnichDokladu && x.VypisCislo == cisloVypisu && x.Rada.UcetniRok.Nazev == rokVypisu.ToString()).FirstOrDefault();
                                    if (bankdoklad == null)
                                    {
                                        chyba = $"Nenalezen bankovní doklad pro stažení PDF číslo {cisloVypisu.ToString()} z bankovního účtu {BU.ToString()}";
                                    }
                                    else
                                    {
                                        BVOid = bankdoklad.Oid;
                                        // BVOid is set before downloading, so "open document"
                                        // works even when the download then fails.
                                        var pdf = await import.GetVypisZUctuFioDenniPdf(BU, rokVypisu, cisloVypisu);
                                        var pdfby = pdf.Value.PdfVypis;
                                        // A null PDF leaves the document unchanged and asks the
                                        // user to try again.
                                        if (pdfby == null)
                                        {
                                            chyba = $"Stažený PDF soubor je prázdný. Opakuj pokus o stažení.";
                                        }
                                        else
                                        {
                                            // Here the file name uses the typed number and year,
                                            // and a clash again goes into a GUID subfolder.
                                            string filename = $"{cisloVypisu}_{rokVypisu}.pdf";
                                            DirectoryInfo di = new DirectoryInfo(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadFolder());
                                            if (!di.Exists)
                                                di.Create();
                                            if (di.Exists)
                                            {
                                                string fullname = Path.Combine(di.FullName, filename);
                                                if (System.IO.File.Exists(fullname))
                                                {
                                                    string NewDir = Path.Combine(di.FullName, Guid.NewGuid().ToString());
                                                    System.IO.Directory.CreateDirectory(NewDir);
                                                    fullname = Path.Combine(NewDir, filename);
                                                }
                                                System.IO.File.WriteAllBytes(fullname, pdfby);
                                                bankdoklad.PrilozSoubor(fullname);
                                                if (!DatovyProstor.Save(true))
                                                    SupervisorCore.LogException(DatovyProstor.Exception);
                                            }
                                            // The memo is replaced with the PDF protocol only.
                                            MemoDataFieldProtokol.Data = pdf.Protocol;
                                            SupervisorCore.HideWaitForm();

                                        }
                                    }



                                }
                            }
                        }
                    }
                    else
                    {
                        // Message for accounts that are not Fio, shown just below.
                        chyba = $"Nelze pro ABO typ {BU.TypABO}";
                    }
                    if (!string.IsNullOrWhiteSpace(chyba))
                    {
                        SupervisorCore.ShowDialogMessage(chyba);
                    }

                }

            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Hides the wait window on every exit, including the silent ones.
                Torravio.Framework.SupervisorCore.HideWaitForm();
            }
        }
    }
}
