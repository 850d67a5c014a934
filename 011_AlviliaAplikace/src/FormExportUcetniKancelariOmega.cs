/*
 * Builds a form that exports accounting data for a chosen date range into tab-separated text files
 * in a configured folder. Init sets up the date fields, the section checkboxes and the output
 * folder. The folder comes from the CestaKSouboru row coded "ExportyOmega", or from the
 * application settings if that row gives null; the user can also pick it with a folder dialog.
 * ButtonExport_Clicked checks the folder and runs each selected section exporter in a fixed order.
 * Each exporter appends to one shared protocol string that ends up in the memo field. Each
 * non-blank result is written as its own cp1250 file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Torravio.Framework.Application;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using System.Linq;
using System.Net.Mail;
using System.IO;
using Alvilia.Komunikace.Core;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        private AXDateTimeDataField dateEditOdeDne;
        private AXDateTimeDataField dateEditPoDen;
        public List<int> listOid;
        private AXCheckBoxControl checkboxAdresar;
        private AXCheckBoxControl checkboxFV;
        private AXCheckBoxControl checkboxDDPP;
        private AXCheckBoxControl checkboxFD;
        private AXCheckBoxControl checkboxPO;
        private AXCheckBoxControl checkboxBV;
        private AXCheckBoxControl checkboxVZ;
        public Subjekt subjekt;
        public bool dleVyberuzKnihy;
        private AXLabelControl labelPodleKnihy;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXTextDataField TxtBoxSlozkaProSoubory;
        private AXButtonDataField ButtonExport;
        /// <summary>
        /// Set by the caller. A value of FV, ZV, FD, VZ, PO or BV forces that section to export
        /// even when its checkbox is cleared. ZV maps to the DDPP section, and the address book has
        /// no code.
        /// </summary>
        public string kodDokladu = "";
        /// <summary>
        /// Set once per click, so every file from one export shares the same timestamp suffix.
        /// </summary>
        DateTime datumCasExportu = DateTime.MinValue;
        public string oidObcan = "2490";
        /// <summary>
        /// The folder the export actually writes to. It is set in Init and in the folder dialog,
        /// not read back from the text field.
        /// </summary>
        public string slozkaProTxt;

        public FormExportUcetniKancelariOmega(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            dateEditOdeDne = new AXDateTimeDataField(this, "dateEditOdeDne");
            dateEditOdeDne.Caption = "Od data";
            dateEditOdeDne.Enabled = true;
            // The default range is the whole previous month. Taken on any day in March, the start
            // is 1 February (first of this month minus one month). The end is the last day of
            // February (first of this month minus one day).
            DateTime vychoziOd = DateTime.Today;
            vychoziOd = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime dteDatum = vychoziOd.AddMonths(-1);//dle dohody s úč.kanc. měsíc zpět je vhodnější volba
            vychoziOd = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime dtePoDatum = vychoziOd.AddDays(-1);//k poslednímu dni předchozího měsíce
            dateEditOdeDne.Data = dteDatum;
            Add(dateEditOdeDne);

            dateEditPoDen = new AXDateTimeDataField(this, "dateEditPoDen");
            dateEditPoDen.Caption = "Po datum";
            dateEditPoDen.Enabled = true;
            dateEditPoDen.Data = dtePoDatum;
            Add(dateEditPoDen);

            checkboxAdresar = new AXCheckBoxControl(this, "checkboxAdresar");
            checkboxAdresar.Caption = "Adresář";
            checkboxAdresar.Checked = true;
            checkboxAdresar.Enabled = true;
            Add(checkboxAdresar);

            checkboxFV = new AXCheckBoxControl(this, "checkboxFV");
            checkboxFV.Caption = "Faktury vystavené";
            checkboxFV.Checked = false;
            checkboxFV.Enabled = true;
            Add(checkboxFV);

            checkboxDDPP = new AXCheckBoxControl(this, "checkboxDDPP");
            checkboxDDPP.Caption = "Daňové doklady k přijaté platbě";
            checkboxDDPP.Checked = false;
            checkboxDDPP.Enabled = true;
            Add(checkboxDDPP);

            checkboxFD = new AXCheckBoxControl(this, "checkboxFD");
            checkboxFD.Caption = "Faktury došlé";
            checkboxFD.Checked = false;
            checkboxFD.Enabled = true;
            Add(checkboxFD);

            checkboxVZ = new AXCheckBoxControl(this, "checkboxVZ");
            checkboxVZ.Caption = "Vzájemné zápočty";
            checkboxVZ.Checked = false;
            checkboxVZ.Enabled = true;
            Add(checkboxVZ);


            checkboxPO = new AXCheckBoxControl(this, "checkboxPO");
            checkboxPO.Caption = "Pokladní doklady";
            checkboxPO.Checked = false;
            checkboxPO.Enabled = true;
            Add(checkboxPO);

            checkboxBV = new AXCheckBoxControl(this, "checkboxBV");
            checkboxBV.Caption = "Bankovní výpisy";
            checkboxBV.Checked = false;
            checkboxBV.Enabled = true;
            Add(checkboxBV);

            labelPodleKnihy = new AXLabelControl(this, "labelPodleKnihy");
            labelPodleKnihy.Caption = "";
            Add(labelPodleKnihy);

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);

            ButtonExport = new AXButtonDataField(this);
            ButtonExport.Name = "ButtonExport";
            ButtonExport.Caption = "Exportovat";
            Add(ButtonExport);
            ButtonExport.Clicked += ButtonExport_Clicked;


            using (Session session = SupervisorCore.GetSession())
            {
                // FirstOrDefault gives null when no row has this code or when its Cesta is null,
                // and either case falls back to the settings. An empty string does not fall back;
                // the export button later rejects it.
                slozkaProTxt = session.Query<CestaKSouboru>().Where(x => x.Kod == "ExportyOmega").Select(x => x.Cesta).FirstOrDefault();
                if (slozkaProTxt == null)
                {
                    slozkaProTxt = SupervisorKlasikCore.Nastaveni.Exporty;
                }
               

            }
            TxtBoxSlozkaProSoubory = new AXTextDataField(this);
            // This control name differs from the field name; the LinkOpened handler below is named
            // after it.
            TxtBoxSlozkaProSoubory.Name = "TxtBoxJmenoSouboru";
            TxtBoxSlozkaProSoubory.Caption = "Exportovat do složky";
            TxtBoxSlozkaProSoubory.IsHypertext = true;
            TxtBoxSlozkaProSoubory.HyperlinkType = AXControl.HyperlinkButtonTypeEnum.Hyper;
            TxtBoxSlozkaProSoubory.HyperlinkText = "...";
            TxtBoxSlozkaProSoubory.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            TxtBoxSlozkaProSoubory.Data = slozkaProTxt;

            Add(TxtBoxSlozkaProSoubory);
        }

        public override void AfterShown()
        {
            base.AfterShown();

            if (labelPodleKnihy != null)
            {
                labelPodleKnihy.Caption = "x";
            }
        }


        /// <summary>
        /// Updates both the displayed field and slozkaProTxt. This dialog is how the export folder
        /// changes, because the export reads slozkaProTxt and not the field's text.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxSlozkaProSoubory.Data = dialog.SelectedPath;
                    slozkaProTxt = dialog.SelectedPath;
                }
            }
        }

        private void ButtonExport_Clicked(object sender, EventArgs e)
        {
            // A missing or non-date value becomes DateTime.MinValue instead of throwing.
            DateTime dodatum = dateEditOdeDne.Data is DateTime ? (DateTime)dateEditOdeDne.Data : DateTime.MinValue;
            DateTime podatum = dateEditPoDen.Data is DateTime ? (DateTime)dateEditPoDen.Data : DateTime.MinValue;
            datumCasExportu = DateTime.Now;
            string slozkaExportu = "";

            // These checks return before any exporter shows a wait window, so no wait form is left
            // open on early exit.
            if (string.IsNullOrWhiteSpace(slozkaProTxt))
            {
                SupervisorCore.ShowDialogMessage("Nezadán adresář pro export (kód=ExportyOmega)", "");
                return;
            }
            if (!Directory.Exists(slozkaProTxt))
            {
                SupervisorCore.ShowDialogMessage($"Nenalezena složka pro export {Environment.NewLine}{slozkaProTxt}", "");
                return;
            }

            slozkaExportu = slozkaProTxt;

            // Passed by ref to every exporter in turn, so it collects the messages of all selected
            // sections in call order.
            string protokol = "";

            //export za účetní period podle zaškrtnutých voleb nebo kódu dokladu
            string Zez = "";

            if (checkboxAdresar.Checked)
            {
                #region export Firmy
                Zez = ExportAdresar(dodatum, podatum, ref protokol);
                if (!string.IsNullOrWhiteSpace(Zez))
                {
                    // The address book always goes to the same file name, so each export
                    // overwrites the previous one. An empty result leaves an existing Adresar.TXT
                    // untouched.
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"Adresar.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250

                }

                #endregion
            }


            if (checkboxFV.Checked || kodDokladu == "FV")
            {
                #region export FV
                Zez = ExportFV(dodatum, podatum, ref protokol);
                if (!string.IsNullOrWhiteSpace(Zez))
                {
                    // The yyyyMd format writes month and day without leading zeros. An export on
                    // the fifth of March at 14:07 yields FV_<year>35_1407.TXT. WriteAllText
                    // replaces a file of the same name from an export in the same minute.
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"FV_{datumCasExportu:yyyyMd}_{datumCasExportu:HHmm}.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250

                }
                #endregion
            }

            if (checkboxDDPP.Checked || kodDokladu == "ZV")
            {
                #region export FP
                Zez = ExportDDPP(dodatum, podatum, ref protokol);
                if (!string.IsNullOrWhiteSpace(Zez))
                {
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"DDPP_{datumCasExportu:yyyyMd}_{datumCasExportu:HHmm}.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250

                }
                #endregion


            }

            if (checkboxFD.Checked || kodDokladu == "FD")
            {
                #region export FD
                Zez = ExportFD(dodatum, podatum, ref protokol);
                if (!string.IsNullOrWhiteSpace(Zez))
                {
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"FD_{datumCasExportu:yyyyMd}_{datumCasExportu:HHmm}.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250

                }
                #endregion
            }

            if (checkboxVZ.Checked || kodDokladu == "VZ")
            {
                #region export VZ
                Zez = ExportVZ(dodatum, podatum, ref protokol);
                if (!string.IsNullOrWhiteSpace(Zez))
                {
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"VZ_{datumCasExportu:yyyyMd}_{datumCasExportu:HHmm}.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250

                }
                #endregion
            }



            if (checkboxPO.Checked || kodDokladu == "PO")
            {
                #region export PO
                Zez = ExportPO(dodatum, podatum, ref protokol);
                if (!string.IsNullOrWhiteSpace(Zez))
                {
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"PO_{datumCasExportu:yyyyMd}_{datumCasExportu:HHmm}.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250

                }

                #endregion
            }

            if (checkboxBV.Checked || kodDokladu == "BV")
            {

                #region export BV
                Zez = ExportBV(dodatum, podatum, ref protokol);

                //generuje samostatný soubor
                if (!string.IsNullOrWhiteSpace(Zez))
                    File.WriteAllText($"{Path.Combine(slozkaExportu, $"BV_{datumCasExportu:yyyyMd}_{datumCasExportu:HHmm}.TXT")}", Zez, Encoding.GetEncoding(1250)); //cp1250


                #endregion
            }

            // The protocol is shown only after all sections have run. An exception in any exporter
            // skips both this line and hiding the wait form.
            MemoDataFieldProtokol.Data = protokol;
            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Returns the folder text field's content formatted as a string, and an empty string when
        /// it holds null.
        /// </summary>
        public string JmenoSouboru
        {
            get
            {
                return $"{TxtBoxSlozkaProSoubory.Data}";
            }
        }

        public override string GetCaption()
        {
            return "Export dat účetní kanceláři";
        }


        /// <summary>
        /// Lists every company with a non-empty Ico, whatever Od and Do are. The output is a header
        /// line "R00\tT04" followed by one line per company. Each company line starts with R01 and
        /// has 27 tab-separated columns, and unset columns become empty fields in string.Join. With
        /// no matching companies it returns an empty string, and the caller then writes no file.
        /// </summary>
        public string ExportAdresar(DateTime Od, DateTime Do, ref string protokol)
        {
            string dataRadkyJednotlive = "";
            SupervisorCore.ShowWaitWindow($"Adresář", null);
            using (Session session = SupervisorCore.GetSession())
            {
                var query = session.Query<Firma>().Where(x => x.Ico != null && x.Ico != "");
                // Counting first runs a separate query, so the progress text can show the total
                // while the loop enumerates the query again.
                int pocet = query.Count();
                int i = 0;
                
                foreach (var firma in query)
                {
                    i++;
                    // Refreshes the wait window only on every 500th company. Updating on every row
                    // would redraw the UI constantly.
                    if (i % 500 == 0)
                    {
                        SupervisorCore.ShowWaitWindow($"Adresář {i}/{pocet}", null);
                    }
                    // The header is emitted only when at least one company exists. Each later line
                    // is prefixed with a newline, so the text has no trailing line break.
                    if (i == 1)
                    {
                        dataRadkyJednotlive = "R00\tT04";
                    }
                    string[] c = new string[27];
                    c[0] = "R01";
                    c[1] = firma.Nazev;
                    c[2] = firma.Ico;
                    var adresa = firma.Sidlo;
                    // Without a registered seat, columns 3 to 7 stay empty. Column 6 is never
                    // filled in either case.
                    if(adresa!=null)
                    {
                        c[3] = adresa.Ulice;
                        c[4] = adresa.PSC;
                        c[5] = adresa.Obec;
                        c[7] = adresa.Zeme?.Nazev;
                    }
                    
                    if(string.IsNullOrWhiteSpace(firma.SK_ICDPH))
                    {
                        c[12] = "F"; //neplatce
                    }
                    else
                    {
                        c[12] = "T";
                        // Values longer than two characters are split after the second character.
                        // A 12-character value puts its first 2 characters in column 24 and the
                        // other 10 in column 25. A value of one or two characters goes whole into
                        // column 25, and column 24 stays empty.
                        if (firma.SK_ICDPH.Length>2)
                        {
                            c[24] = firma.SK_ICDPH.Substring(0,2);
                            c[25] = firma.SK_ICDPH.Substring(2);
                        }
                        else
                        {
                            c[25] = firma.SK_ICDPH;
                        }
                        // The DIČ is written only for VAT payers. Non-payers leave column 26 empty
                        // even if they have one.
                        c[26] = firma.SK_DIC;
                    }
                    dataRadkyJednotlive += $"{Environment.NewLine}";
                    dataRadkyJednotlive += string.Join("\t", c);

                }
            }

            return dataRadkyJednotlive;
        }

     
    }
}
