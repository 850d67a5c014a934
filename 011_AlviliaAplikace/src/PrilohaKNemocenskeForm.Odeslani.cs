/*
 * Builds the XML attachment for a selected sickness benefit and delivers it in one of three ways:
 * as a VREP message, as a data-box message, or as a file saved to a directory the user enters.
 * Each button handler runs the same checks first: the company header fields are filled, the
 * employee has sickness records, and a benefit is selected. The year of the selected benefit
 * (RokVybraneDavky) then decides whether VygenerujXML or VygenerujXML2025 builds the document.
 * Each delivery saves the form data through UlozDataAVratPrilohuOid and then records the result
 * through UlozNemocenskeHlaseni, with the delivery mode, state, file name and any message
 * identifiers. DejObjektPopisu collects the form's values into one object after pulling data from
 * four sub-forms, and the nested *_DataToReport classes are plain holders with non-null defaults.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : Forms.FormSestavaTyp2<MzdovaSlozka>
    {
        private static string koduloziste = "komunikaceSP";

        /// <summary>
        /// Vrací název soubor pro export nemocenské dávky
        /// </summary>
        /// <returns></returns>
        private string DejNazevSouboruProNemocenskePodani()
        {
            // Builds the submission file name from today's date and the employee's upper-cased
            // surname. The prefix depends on the year of the selected benefit, not on today's
            // year. Example: a 2024 benefit, today 5 March 2025, surname Novák gives
            // "NEMPRI20_20250305_NOVÁK.xml". Month and day are padded by hand to two digits.
            // MujZamestnanec must be set before this is called.
            return (RokVybraneDavky < 2025 ? @"NEMPRI20_" : @"NEMPRI25_") + DateTime.Today.Year.ToString() + (DateTime.Today.Month < 10 ? "0" + DateTime.Today.Month.ToString() : DateTime.Today.Month.ToString()) + (DateTime.Today.Day < 10 ? "0" + DateTime.Today.Day.ToString() : DateTime.Today.Day.ToString()) + "_" + MujZamestnanec!.Prijmeni.ToUpper() + ".xml";
        }
        /// <summary>
        /// Vrací název souboru pro export přílohy k návrhu na výplatu nemocenské
        /// </summary>
        /// <returns></returns>
        private string DejNazevSouboruProExportNemocenske()
        {
            // Export file name with one fixed prefix for all benefit years and an upper-case
            // ".XML" extension. Example: today 5 March 2025, surname Novák gives
            // "PRINEM_20250305_NOVÁK.XML". An export on the same day for an employee with the same
            // surname gets the same name.
            return @"PRINEM_" + DateTime.Today.Year.ToString() + (DateTime.Today.Month < 10 ? "0" + DateTime.Today.Month.ToString() : DateTime.Today.Month.ToString()) + (DateTime.Today.Day < 10 ? "0" + DateTime.Today.Day.ToString() : DateTime.Today.Day.ToString()) + "_" + MujZamestnanec!.Prijmeni.ToUpper() + ".XML";
        }

        /// <summary>
        /// Odešle přílohu k dávce zprávou VREP
        /// </summary>
        private async void ButtonPoslatPresVREP_Clicked(object sender, EventArgs e)
        {
            // These three guard checks are repeated in all three handlers, and they stop before
            // any XML is generated. This handler and the data-box one use a warning icon; the file
            // export uses a stop icon.
            if (MojeFirma.Company_VS == null || MojeFirma.CisloCSSZ == null || MojeFirma.NazevCSSZ == null)
            {
                SupervisorCore.ShowDialogMessage("Nejsou zadány potřebné hlavičkové údaje. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                return;
            }

            if (Nemocenske.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Zaměstnanec nemá nemocenské. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                return;
            }
            if (VybranaDavkaOid == null)
            {
                SupervisorCore.ShowDialogMessage("Není vybrána nemocenská dávka. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                return;
            }

            // The selected benefit's Oid is read once, so the save, the send and the record below
            // all refer to the same benefit.
            int nemocenskaOid = VybranaDavkaOid.Value;

            XDocument? doc;
            // Benefits from before 2025 use the older XML layout, and 2025 or later use the new
            // one. Either generator may return null, which the check below handles.
            if (RokVybraneDavky < 2025)
            {
                doc = VygenerujXML();
            }
            else
            {
                doc = VygenerujXML2025();
            }

            if (doc != null)
            {
                // The VREP send call takes an XmlDocument, so the LINQ document is converted. The
                // XDocument itself is still what gets stored in the record.
                XmlDocument docXML = BLKomunikaceMzdy.ToXmlDocument(doc);

                // This note is sent with the message and is also the key used to find that message
                // afterwards, so both uses must share the exact string. The date is formatted
                // without separators, e.g. "05032025".
                string poznamka = "Příloha k dávce " + DateTime.Today.ToString("ddMMyyyy");
                string nazevSouboru = DejNazevSouboruProNemocenskePodani();
                // The form data is stored before the send attempt, so it stays saved even if
                // sending fails or throws.
                var prilohaOid = UlozDataAVratPrilohuOid(nemocenskaOid);
                try
                {
                    // The newest VREP message Oid is taken before sending, so the lookup after the
                    // send only considers messages created after this point that carry the same
                    // note.
                    int posledniOid = DejPosledniOidVrepZpravy();
                    await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.PrilohaKDavceNem, null, docXML, null, poznamka);
                    var reference = NajdiNovouVrepZpravu(posledniOid, poznamka);
                    // If no new matching message is found, no record is written and no dialog is
                    // shown.
                    if (reference != null)
                    {
                        // No file path is stored because nothing is written to disk. The found
                        // message's Oid and CorrelationID link the record to the sent message.
                        UlozNemocenskeHlaseni(doc, NemocenskeHlaseniZpusobOdeslaniEnum.VREP, NemocenskeHlaseniStavEnum.Odeslano, nazevSouboru, nemocenskaOid, null, prilohaOid, reference.Oid, reference.CorrelationID);
                    }
                }
                catch (Exception exc)
                {
                    // Covers the send, the lookup and the record save. Generation and
                    // UlozDataAVratPrilohuOid run outside this try.
                    SupervisorCore.ShowException(exc);
                }
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Hlášení nevygenerováno.", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
            }
        }

        /// <summary>
        /// Pairs a VREP message's Oid with its CorrelationID, the two values passed to
        /// UlozNemocenskeHlaseni after a VREP send.
        /// </summary>
        private class VrepZpravaReference
        {
            public int Oid { get; set; }
            public string? CorrelationID { get; set; }
        }

        /// <summary>
        /// Sends the same attachment to the data box of the social-security office. The whole body
        /// sits in try/finally, so the wait window is hidden on every exit, including the early
        /// returns and exceptions.
        /// </summary>
        private async void ButtonPoslatPresISDS_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (MojeFirma.Company_VS == null || MojeFirma.CisloCSSZ == null || MojeFirma.NazevCSSZ == null)
                {
                    SupervisorCore.ShowDialogMessage("Nejsou zadány potřebné hlavičkové údaje. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                    return;
                }

                if (Nemocenske.Count == 0)
                {
                    SupervisorCore.ShowDialogMessage("Zaměstnanec nemá nemocenské. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                    return;
                }
                if (VybranaDavkaOid == null)
                {
                    SupervisorCore.ShowDialogMessage("Není vybrána nemocenská dávka. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                    return;
                }

                int nemocenskaOid = VybranaDavkaOid.Value;

                // With a single element, this gives the data box ID of the first withholding
                // record whose Kod is "SP", or null when there is none or its ID is null.
                var idDS = new[]
                {
                    DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "SP").Select(x => x.IDDatoveSchranky).FirstOrDefault(),
                }.FirstOrDefault(x => x != null);

                // A missing data box ID skips generation entirely and shows the message at the
                // end.
                if (idDS != null)
                {
                    // The wait window is shown before the XML is generated, so it covers both
                    // generation and sending.
                    SupervisorCore.ShowWaitWindow("Odesílám přehled", null);

                    XDocument? doc;
                    if (RokVybraneDavky < 2025)
                    {
                        doc = VygenerujXML();
                    }
                    else
                    {
                        doc = VygenerujXML2025();
                    }

                    if (doc != null)
                    {
                        byte[] bytaDoc;
                        string nazevSouboru;

                        // The document is serialized to bytes in memory because the data-box API
                        // takes file contents, not a document object.
                        using (MemoryStream stream = new MemoryStream())
                        {
                            doc.Save(stream);
                            bytaDoc = stream.ToByteArray();
                        }

                        nazevSouboru = DejNazevSouboruProNemocenskePodani();
                        // The API takes parallel lists in which each name matches the content at
                        // the same index. Here there is exactly one attachment.
                        List<byte[]> bytaDocArray = new List<byte[]>() { bytaDoc };
                        List<string> nazevSouboruArray = new List<string>() { nazevSouboru };

                        // Stored before sending, so the form data stays saved even when the send
                        // reports failure.
                        var prilohaOid = UlozDataAVratPrilohuOid(nemocenskaOid);

                        // The subject is built from today's month and year with no padding or
                        // space, e.g. "Příloha k žádosti o dávku3/2025" in March 2025.
                        bool poslano = await BLKomunikaceMzdy.PosliDatovouZpravu(idDS, "Příloha k žádosti o dávku" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString(), nazevSouboruArray, bytaDocArray);

                        // The wait window is hidden before the result dialogs. The finally block
                        // hides it again on the exception paths.
                        SupervisorCore.HideWaitForm();

                        if (poslano == true)
                        {
                            // Only a successful send writes a record, with the Datova_schranka
                            // mode and Odeslano state.
                            UlozNemocenskeHlaseni(doc, NemocenskeHlaseniZpusobOdeslaniEnum.Datova_schranka, NemocenskeHlaseniStavEnum.Odeslano, nazevSouboru, nemocenskaOid, null, prilohaOid); // Send does not return Correlation ID
                            SupervisorCore.ShowDialogMessage("Hlášení bylo odesláno.", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                        }
                        else
                        {
                            // On failure the data saved above stays, but no report record is
                            // written.
                            SupervisorCore.ShowDialogMessage("Hlášení nebylo odesláno.", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                        }
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Hlášení nevygenerováno.", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                    }
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
                }
            }
            catch (Exception exc)
            {
                SupervisorCore.ShowException(exc);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Saves the attachment to a file in a user-chosen directory instead of sending it. This
        /// handler is synchronous and catches no exceptions.
        /// </summary>
        private void ButtonExport_Clicked(object sender, EventArgs e)
        {
            if (MojeFirma.Company_VS == null || MojeFirma.CisloCSSZ == null || MojeFirma.NazevCSSZ == null)
            {
                SupervisorCore.ShowDialogMessage("Nejsou zadány potřebné hlavičkové údaje. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Stop);
                return;
            }

            if (Nemocenske.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Zaměstnanec nemá nemocenské. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Stop);
                return;
            }
            if (VybranaDavkaOid == null)
            {
                SupervisorCore.ShowDialogMessage("Není vybrána nemocenská dávka. XML nevygenerován", String.Empty, AXDialogButtons.OK, AXDialogIcons.Stop);
                return;
            }

            int nemocenskaOid = VybranaDavkaOid.Value;

            XDocument? doc = null;
            if (RokVybraneDavky < 2025)
            {
                doc = VygenerujXML();
            }
            else
            {
                doc = VygenerujXML2025();
            }

            if (doc != null)
            {
                // The NazevSouboru control holds a directory, not a file name. An empty or null
                // value becomes an empty string.
                string cesta = NazevSouboru.Data?.ToString() ?? String.Empty;

                // The directory must already exist; it is not created. An empty path also fails
                // here.
                if (cesta == null || cesta == String.Empty || Directory.Exists(cesta) == false)
                {
                    SupervisorCore.ShowDialogMessage("Neexistující nebo nezadaná cesta k souboru", String.Empty, AXDialogButtons.OK, AXDialogIcons.Stop);
                    return;
                }

                // Unlike the two send paths, the export always uses the PRINEM name, whatever the
                // benefit year.
                String nazevSouboru = DejNazevSouboruProExportNemocenske();

                var plnaCesta = System.IO.Path.Combine(cesta, nazevSouboru);

                // XDocument.Save writes over an existing file with the same name at this path.
                doc.Save(plnaCesta);

                // The data is stored only after the file is written. The record keeps the full
                // path with the Pouze_ulozeno mode and the Vygenerovano state, not Odeslano.
                var prilohaOid = UlozDataAVratPrilohuOid(nemocenskaOid);
                UlozNemocenskeHlaseni(doc, NemocenskeHlaseniZpusobOdeslaniEnum.Pouze_ulozeno, NemocenskeHlaseniStavEnum.Vygenerovano, nazevSouboru, nemocenskaOid, plnaCesta, prilohaOid);
                SupervisorCore.ShowDialogMessage("XML soubor uložen do odresáře " + cesta, String.Empty, AXDialogButtons.OK, AXDialogIcons.Warning);
            }
        }

        // Implementace pro FormSestavaTyp2
        public override object DejObjektPopisu()
        { 
            // These pulls run before the object below is built, so anything they update in
            // DLOData, OPPData, OSEData and PPMData is reflected in it.
            PullDataFromDLOForm();
            PullDataFromOPPForm();
            PullDataFromOSEForm();
            PullDataFromPPMForm();

            // Anonymous object that gathers the form's values under fixed property names. The
            // null-forgiving operators do not change any value, so nulls pass through as they are.
            // Text controls with null Data become empty strings, and only the phone number is
            // trimmed. AkcePodani is passed as the selected index.
            return new
            {
                Tabulky = DejPopisCriteria(),
                PlatebniUdaje = MojePlatebniUdaje!,
                SumaPrijmu = SumaPrijmu!,
                SumaVylucnychDnu = SumaVylucnychDnu!,
                TypPrilohy = TypPrilohy!,
                ListekVybraneDavky = ListekVybraneDavky!,
                FiremniUdaje = MojeFirma!,
                DLOData = DLOData!,
                OSEData = OSEData!,
                OPPData = OPPData!,
                PPMData = PPMData!,
                AkcePodani = (int?)AkcePodani.SelectedIndex,
                DatumAkcePodaniVznik = AkcePodaniVznik.Data,
                DatumAkcePodaniTrvani = AkcePodaniTrvani.Data,
                DatumAkcePodaniUkonceni = AkcePodaniUkonceni.Data,
                PocatecniDatum = RozhodneObdobiOd,
                KoncovyDatum = RozhodneObdobiDo,
                PracovnikJmeno = JmenoPracovnika.Data != null ? JmenoPracovnika.Data.ToString() : string.Empty,
                PracovnikTel = Telefon.Data != null ? Telefon.Data.ToString()!.Trim() : string.Empty,
                PracovnikEmail = Email.Data != null ? Email.Data.ToString() : string.Empty,
                VyplnenoKde = VyplnenoKde.Data != null ? VyplnenoKde.Data.ToString() : string.Empty,
                VyplnenoDne = VyplnenoDne.Data,
            };
        }

        /// <summary>
        /// Report fields for one benefit type. Unset dates read as DateTime.MinValue and unset
        /// strings as empty rather than null.
        /// </summary>
        public class OPP_DataToReport
        {
            public int OPP_D_DuvodOPP { get; set; }

            public string OPP_PrijmeniDitete { get; set; } = string.Empty;
            public string OPP_JmenoDitete { get; set; } = string.Empty;
            public string OPP_RodneCisloDitete { get; set; } = string.Empty;
            public DateTime OPP_DatumNarozeniDitete { get; set; } = DateTime.MinValue;
            public DateTime OPP_D_NastupujeNaOPPDne { get; set; } = DateTime.MinValue;

            public bool OPP_E_VPrubehuVykonavalPraci { get; set; }
            public bool OPP_E_VPrubehuVykonalVsechnySmeny { get; set; }
            public decimal OPP_E_PosledniDenOdpracoval { get; set; }
            public decimal OPP_E_DelkaSmenyPosledniDen { get; set; }

            /// <summary>
            /// Eight fixed date slots; a slot that is not filled stays at DateTime.MinValue.
            /// </summary>
            public DateTime OPP_E_Pracoval1 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval2 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval3 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval4 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval5 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval6 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval7 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_Pracoval8 { get; set; } = DateTime.MinValue;
            public DateTime OPP_E_ZahajilVykonZamestnaniDne { get; set; } = DateTime.MinValue;
            public string OPP_E_DalsiSdeleni { get; set; } = string.Empty;
        }

        /// <summary>
        /// Report fields for another benefit type, with the same defaults. Periods are stored as
        /// numbered Od/Do pairs, where slot n's Od goes with slot n's Do: ten care periods, six
        /// schedule periods, four work periods and two leave periods.
        /// </summary>
        public class DLO_DataToReport
        {
            public string DLO_D_PrijmeniOsoby { get; set; } = string.Empty;
            public string DLO_D_JmenoOsoby { get; set; } = string.Empty;
            public string DLO_D_RodneCisloOsoby { get; set; } = string.Empty;
            public DateTime DLO_D_DatumNarozeniOsoby { get; set; } = DateTime.MinValue;
            /// <summary>
            /// Unlike the dates, the relationship is nullable and stays null when not set.
            /// </summary>
            public DLO_D_VztahOsetrovaneOsoby? DLO_D_VztahOsoby { get; set; }
            public bool DLO_D_MaSpolecnouDomacnost { get; set; }
            public bool DLO_D_PeciPoskytovalPoCelouDobuNepritomnosti { get; set; }
            public bool DLO_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek { get; set; }
            public bool DLO_D_JinaOsobaUtrpelaUraz { get; set; }
            public bool DLO_D_ZamestnanecSeBudeStridat { get; set; }
            public DateTime DLO_D_VyplataOd { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_VyplataDo { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd3 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo3 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd4 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo4 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd5 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo5 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd6 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo6 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd7 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo7 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd8 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo8 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd9 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo9 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciOd10 { get; set; } = DateTime.MinValue;
            public DateTime DLO_D_PoskytovalPeciDo10 { get; set; } = DateTime.MinValue;
            public bool DLO_E_ZamestnanecMelVykonavatSmeny { get; set; }
            public bool DLO_E_ZamestnanecCerpalPracovniVolno { get; set; }
            public DateTime DLO_E_RozvrhDobyOd1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyDo1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyOd2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyDo2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyOd3 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyDo3 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyOd4 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyDo4 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyOd5 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyDo5 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyOd6 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_RozvrhDobyDo6 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciOd1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciDo1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciOd2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciDo2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciOd3 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciDo3 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciOd4 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_VykonavalPraciDo4 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_CerpalVolnoOd1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_CerpalVolnoDo1 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_CerpalVolnoOd2 { get; set; } = DateTime.MinValue;
            public DateTime DLO_E_CerpalVolnoDo2 { get; set; } = DateTime.MinValue;
            /// <summary>
            /// These decimals default to 0 when not set.
            /// </summary>
            public decimal DLO_E_PosledniDenOdpracoval { get; set; }
            public decimal DLO_E_DelkaSmenyPosledniDen { get; set; }
            public DateTime DLO_E_ZamestnanecZahajilPraciDne { get; set; } = DateTime.MinValue;
            public string DLO_E_DalsiSdeleni { get; set; } = string.Empty;
        }

        /// <summary>
        /// Report fields for a third benefit type, with the same numbered Od/Do slots and non-null
        /// defaults: ten care periods and four work periods.
        /// </summary>
        public class OSE_DataToReport
        {
            public string OSE_D_NazevZarizeni { get; set; } = string.Empty;
            public string OSE_D_ICZarizeni { get; set; } = string.Empty;
            public string OSE_D_PrijmeniOsoby { get; set; } = string.Empty;
            public string OSE_D_JmenoOsoby { get; set; } = string.Empty;
            public string OSE_D_RodneCisloOsoby { get; set; } = string.Empty;
            public DateTime OSE_D_DatumNarozeniOsoby { get; set; } = DateTime.MinValue;
            public int OSE_D_DuvodOSE { get; set; } = 0;
            /// <summary>
            /// Uses the same relationship enum type as the DLO class.
            /// </summary>
            public DLO_D_VztahOsetrovaneOsoby? OSE_D_VztahOsoby { get; set; }
            public bool OSE_D_MaSpolecnouDomacnost { get; set; }
            public bool OSE_D_JeNeniOsamely { get; set; }
            public bool OSE_D_MaNemaVPeciDiteDo16 { get; set; }
            public bool OSE_D_PeciPoskytovalPoCelouDobuNepritomnosti { get; set; }
            public bool OSE_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek { get; set; }
            public bool OSE_D_JinaOsobaUtrpelaUraz { get; set; }
            public bool OSE_D_JinaOsobaNecerpaDovolenou { get; set; }
            public DateTime OSE_D_VyplataOd { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_VyplataDo { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd1 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo1 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd2 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo2 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd3 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo3 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd4 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo4 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd5 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo5 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd6 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo6 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd7 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo7 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd8 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo8 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd9 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo9 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciOd10 { get; set; } = DateTime.MinValue;
            public DateTime OSE_D_PoskytovalPeciDo10 { get; set; } = DateTime.MinValue;
            public bool OSE_E_ZamestnanecMelVykonavatSmeny { get; set; }
            public DateTime OSE_E_VykonavalPraciOd1 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciDo1 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciOd2 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciDo2 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciOd3 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciDo3 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciOd4 { get; set; } = DateTime.MinValue;
            public DateTime OSE_E_VykonavalPraciDo4 { get; set; } = DateTime.MinValue;
            public bool OSE_E_ZamestnanecOdpracovalVsechnyNaplanovaneSmeny { get; set; }
            public bool OSE_E_PosledniDenTrvaniPotrebyPracoval { get; set; }
            public decimal OSE_E_PosledniDenOdpracoval { get; set; }
            public decimal OSE_E_DelkaSmenyPosledniDen { get; set; }
            public string OSE_E_DalsiSdeleni { get; set; } = string.Empty;
        }

        /// <summary>
        /// Passes the item's year and month to JeMesicVRozhodnemObdobi. Its signature lets it be
        /// passed directly as a predicate over RozhodneObdobiPolozka items.
        /// </summary>
        private bool JePolozkaVRozhodnemObdobi(RozhodneObdobiPolozka x) { return JeMesicVRozhodnemObdobi(x.Rok, x.Mesic); }
    }
}
