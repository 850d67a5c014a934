/*
 * Builds an XML export of one subject's personal data and writes it to a file the user picks. For
 * a person it writes the first name, surname and birth date, and for a company it writes the name,
 * Ico and Dic. It then adds postal addresses, e-mails, phone numbers and bank accounts, with a
 * group only when it has items. Init creates a path field whose link opens a save dialog, plus an
 * export button. The caller must set subjekt before export, and JmenoSouboru supplies the target
 * path from the field. The outcome is reported in one message, either the path written or the
 * exception text.
 */
using System;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;
using System.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dialog exportu osobních údajů do souboru XML
    /// </summary>
    public class DialogExportOsobnichUdaju : FormKlasik
    {
        #region ======== ovládací prvky formu

        /// <summary>
        /// These fields are assigned only in Init, so they stay null until Init has run.
        /// </summary>
        private AXButtonDataField ButtonExport;
        private AXButtonDataField ButtonVyberSoubor;
        private AXTextDataField TxtBoxJmenoSouboru;

        #endregion

        #region ======== Promněné

        /// <summary>
        /// List oidů entity pro export osobních údajů
        /// </summary>
        public System.Collections.Generic.List<Int32> listOid;

        /// <summary>
        /// Subjekt pro export něj dat
        /// </summary>
        public Subjekt subjekt;

        #endregion

        #region ======== Konstruktor & init

        public DialogExportOsobnichUdaju(AXFormTask task = null) : base(task) { }

        #region ----------- Init(doplňující informace)

        /// <summary>
        /// Calls base.Init first and then creates the fields and attaches their events. The target
        /// path is picked through the path field's LinkOpened event.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            #region ------------ Button Export osobnich údajů 

            this.TxtBoxJmenoSouboru = new AXTextDataField(this);
            this.TxtBoxJmenoSouboru.Name = "TxtBoxJmenoSouboru";
            this.TxtBoxJmenoSouboru.Caption = "Exportovat do souboru";
            this.TxtBoxJmenoSouboru.IsHypertext = true;
            this.TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            this.Add(this.TxtBoxJmenoSouboru);

            this.ButtonExport = new AXButtonDataField(this);
            this.ButtonExport.Name = "ButtonExport";
            this.ButtonExport.Caption = "Exportovat";
            this.Add(this.ButtonExport);
            this.ButtonExport.Clicked += ButtonExport_Clicked;

            this.ButtonVyberSoubor = new AXButtonDataField(this);
            this.ButtonVyberSoubor.Name = "ButtonVyberSoubor";
            this.ButtonVyberSoubor.Caption = "...";
            this.Add(this.ButtonVyberSoubor);
            this.ButtonVyberSoubor.Clicked += ButtonVyberSoubor_Clicked;


            #endregion

            this.IsNested = true;
        }

        /// <summary>
        /// With AddExtension and DefaultExt set, a name typed without an extension gets ".xml"
        /// appended. Cancelling the dialog leaves the path field unchanged, and the using block
        /// disposes the dialog either way.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (SaveFileDialog dlgOtevriSoubor = new SaveFileDialog())
            {
                dlgOtevriSoubor.FileName = "Osobní údaje";
                dlgOtevriSoubor.AddExtension = true;
                dlgOtevriSoubor.DefaultExt = "xml";
                
                if (dlgOtevriSoubor.ShowDialog() == DialogResult.OK)
                    this.TxtBoxJmenoSouboru.Data = dlgOtevriSoubor.FileName;
            }
        }

        private void ButtonVyberSoubor_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A null subjekt makes the click do nothing, with no message shown. A subject that is
        /// neither Osoba nor Firma gets no identity elements but still gets its contact groups.
        /// </summary>
        private void ButtonExport_Clicked(object sender, EventArgs e)
        {
            if (subjekt == null) return;

            XElement root = new XElement("Export");

            Subjekt sb_subjekt = subjekt;
            Osoba subjektOsoba = null;
            Firma subjektFirma = null;
            string fileName = "";

            _ = this.DatovyProstor;
            #region Vypis

            #region Evidencehe udaje
            XElement xEvidUdaje = new XElement("EvidovaneUdaje");
            root.Add(xEvidUdaje);

            if (sb_subjekt is Osoba) // je to osoba
            {
                subjektOsoba = (Osoba)sb_subjekt;
                xEvidUdaje.Add(new XElement("Jmeno", subjektOsoba.Jmeno));
                xEvidUdaje.Add(new XElement("Prijmeni", subjektOsoba.Prijmeni));
                // A missing birth date produces an empty DatumNarozeni element. Otherwise the date
                // is formatted with the current culture's short date pattern.
                xEvidUdaje.Add(new XElement("DatumNarozeni", (subjektOsoba.DatumNarozeni != null) ? ((DateTime)subjektOsoba.DatumNarozeni).ToShortDateString() : null));
                
            }
            else if (sb_subjekt is Firma) // je to firma
            {
                subjektFirma = (Firma)sb_subjekt;

                xEvidUdaje.Add(new XElement("Nazev", subjektFirma.Nazev));
                xEvidUdaje.Add(new XElement("Ico", subjektFirma.Ico));
                xEvidUdaje.Add(new XElement("Dic", subjektFirma.Dic));
            }
            #endregion
            #region Adresy
            // Each group wrapper is created only when its collection has items, so a subject with
            // no postal addresses has no PostovniAdresy element at all.
            if (sb_subjekt.PostovniAdresyOsoby.Any()) // pokud existují nějaké adresy
            {
                XElement xAdresy = new XElement("PostovniAdresy");
                xEvidUdaje.Add(xAdresy);

                foreach (PostovniAdresa pa in sb_subjekt.PostovniAdresyOsoby) // procházej všechny adresy pokud je
                {
                    XElement xAdresa = new XElement("Adresa");
                    xAdresy.Add(xAdresa);

                    xAdresa.Add(new XElement("Ulice", pa.Ulice));
                    xAdresa.Add(new XElement("PSC", pa.PSC));
                    xAdresa.Add(new XElement("Obec", pa.Obec));
                    
                }
                
            }
            #endregion
            #region eMail
            if (sb_subjekt.ElektronickeAdresyOsoby.Any()) // pokud existují nějaké adresy
            {
                XElement xAdresy = new XElement("ElektronickeAdresy");
                xEvidUdaje.Add(xAdresy);

                foreach (ElektronickaAdresa pa in sb_subjekt.ElektronickeAdresyOsoby) // procházej všechny adresy pokud je
                {
                    xAdresy.Add(new XElement("Email", pa.Email));
                }
            }
            #endregion
            #region Telefony
            if (sb_subjekt.TelefonniKontaktyOsoby.Any()) // pokud existují nějaké telefony
            {
                XElement xTelefony = new XElement("TelefonniKontakty");
                xEvidUdaje.Add(xTelefony);

                foreach (Telefon pa in sb_subjekt.TelefonniKontaktyOsoby) // procházej všechny telefony pokud je
                {
                    xTelefony.Add(new XElement("Cislo", pa.Cislo));
                }
            }
            #endregion

            #region ucty bankovni
            if (sb_subjekt.BankovniUcty.Any()) // pokud existují nějaké účty
            {
                XElement xUcty = new XElement("BankovniUcty");
                xEvidUdaje.Add(xUcty);

                foreach (BankovniUcet bu in sb_subjekt.BankovniUcty) // procházej všechny účty pokud je
                {
                    XElement xUcet = new XElement("Ucet");
                    xUcty.Add(xUcet);

                    xUcet.Add(new XElement("Cislo", bu.CisloBUKomplet));
                    // The interpolation turns a missing bank into an empty string instead of
                    // leaving the element content null.
                    xUcet.Add(new XElement("Banka", $"{bu.Banka?.Nazev}"));
                }
            }
            #endregion

            #endregion

            #region Ulozeni

            try
            {
                // The file's top element is EvidovaneUdaje. If the path is empty, Save throws, and
                // the catch below reports the error.
                xEvidUdaje.Save(this.JmenoSouboru);
                fileName = $"Osobní údaje vyexportovány do souboru{Environment.NewLine}{this.JmenoSouboru}";
            }
            catch (Exception exc)
            {
                // fileName is still empty at this point, so += simply sets the error text.
                fileName += $"CHYBA při exportu údajů:{Environment.NewLine}{exc.Message}";
            }

            // This runs on both success and failure, showing whichever text was built above.
            SupervisorCore.ShowDialogMessage(fileName);
            #endregion
        }

        /// <summary>
        /// Jméno souboru XML
        /// </summary>
        public string JmenoSouboru => $"{TxtBoxJmenoSouboru.Data}";

        #endregion

        #endregion

        #region ======== Form caption and type

        /// <summary>
        /// Caption of task creating current form
        /// </summary>
        public override string GetCaption()
        {
            return "Export osobních údajů";
        }

        #endregion
    }
}
