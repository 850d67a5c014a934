/*
 * Drives the bank document card: it adds four action buttons to the menu and enables them only
 * while the document is being created or corrected. It also loads a bank statement file into the
 * document and, after a save, renames the loaded file. The statement import runs in a fixed order:
 * it checks the account's ABO type, asks for a file in a dialog that remembers the last folder for
 * the document series, hands the file to the matching BLBanka reader, and shows the import
 * protocol only when the import failed. GetInfoType marks the operational balances against the
 * booked balances, and a change of the document's bank account rebuilds the menu.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    public class FormDokladBankovniDoklad : Alvilia.Aplikace.Forms.FormDoklad<BankovniDoklad>
    {
        /// <summary>
        /// The four button fields stay null until GenerujMenu runs, which is why PriAktualizaciMenu
        /// checks each one before setting Enabled.
        /// </summary>
        private AXMenuButton tlacitkoNactiVypis;
        private AXMenuButton tlacitkoDoplnPolozky;
        private AXMenuButton tlacitkoPomocnikParovani;
        private AXMenuButton tlacitkoDohledejPolozky;

        public FormDokladBankovniDoklad(AXFormTask task = null) : base(task)
        {
            // Asks the base card to show its settle button as well.
            this.ZobrazovatTlacitkoZuctovat = true;
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // PridejTlacitkoAkce returns the created button, and it is kept in a field so
            // PriAktualizaciMenu can switch it on and off later.
            this.tlacitkoNactiVypis = this.PridejTlacitkoAkce(nameof(this.tlacitkoNactiVypis), this.tlacitkoNactiVypis_Clicked);
            this.tlacitkoNactiVypis.ImageName = "Backward";
            this.tlacitkoNactiVypis.Caption = "Načíst výpis";
            this.tlacitkoDoplnPolozky = this.PridejTlacitkoAkce(nameof(this.tlacitkoDoplnPolozky), this.tlacitkoDoplnPolozky_Clicked);
            this.tlacitkoDoplnPolozky.ImageName = "Find";
            this.tlacitkoDoplnPolozky.Caption = "Dohledat dle VS";
            this.tlacitkoPomocnikParovani = this.PridejTlacitkoAkce(nameof(this.tlacitkoPomocnikParovani), this.tlacitkoPomocnikParovani_Clicked);
            this.tlacitkoPomocnikParovani.ImageName = "Plus";
            this.tlacitkoPomocnikParovani.Caption = "Pomocník párování";
            this.tlacitkoDohledejPolozky = this.PridejTlacitkoAkce(nameof(this.tlacitkoDohledejPolozky), this.tlacitkoDohledejPolozky_Clicked);
            this.tlacitkoDohledejPolozky.ImageName = "Find";
            this.tlacitkoDohledejPolozky.Caption = "Dohledat dle klíčových slov a částky";
        }

        public override AXInfoEnumType GetInfoType(AXDataComponent control)
        {
            var doklad = this.Doklad;
            if (doklad != null)
            {
                // A null control gives a null FieldName, so it matches neither balance field and
                // falls through to the base result.
                if (control?.FieldName == nameof(doklad.PocatecniZustatekOperativni))
                {
                    // The opening operational balance gets a warning marker whenever it differs
                    // from the booked opening balance.
                    if (doklad.PocatecniZustatek == doklad.PocatecniZustatekOperativni)
                    {
                        return AXInfoEnumType.None;
                    }

                    return AXInfoEnumType.Warning;
                }
                if (control?.FieldName == nameof(doklad.KonecnyZustatekOperativni))
                {
                    // Info when no closing balance is booked yet, or when both pairs show the same
                    // movement. For example, opening 1000 and closing 1500 against operational 200
                    // and 700 give 500 on both sides, so Info; operational 200 and 600 give 400,
                    // so Critical.
                    if (doklad.Konecnyzustatek == 0m || doklad.Konecnyzustatek - doklad.PocatecniZustatek == doklad.KonecnyZustatekOperativni - doklad.PocatecniZustatekOperativni)
                    {
                        return AXInfoEnumType.Info;
                    }

                    return AXInfoEnumType.Critical;
                }
            }
            return base.GetInfoType(control);
        }

        private void tlacitkoDoplnPolozky_Clicked(object sender, EventArgs e)
        {
            // Lookup by variable symbol runs with no wait window and no catch here, so any
            // exception from DoplnPolozkySalda leaves this handler unhandled.
            if (this.Doklad != null)
            {
                this.Doklad.DoplnPolozkySalda();
            }
        }

        private void tlacitkoPomocnikParovani_Clicked(object sender, EventArgs e)
        {
            if (this.Doklad != null)
            {
                var bankovniDoklad = this.Doklad;
                try
                {
                    // A failure in the pairing helper is only logged, and the user gets no
                    // message.
                    bankovniDoklad.DoplnDruhPohybu(true);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
            }
        }
        private void tlacitkoDohledejPolozky_Clicked(object sender, EventArgs e)
        {
            if (this.Doklad != null)
            {
                var bankovniDoklad = this.Doklad;
                try
                {
                    // The wait window is opened inside the try, so the finally closes it even when
                    // the text search throws.
                    SupervisorCore.ShowWaitWindow("Dohledávání položek saldokonta");
                    bankovniDoklad.DoplnPolozkySaldaDleTextu();
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
                finally
                {
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// "Načíst výpis" depends on the document's bank account, so the menu follows the account
        /// the user picks on the card.
        /// </summary>
        protected override void PriZmeneDat(object sender, DevExpress.Xpo.ObjectChangeEventArgs e)
        {
            base.PriZmeneDat(sender, e);
            // Only a change of the bank account on the current document rebuilds the menu, and
            // other property changes leave it as it is.
            if (e.Object == this.Doklad && e.PropertyName == nameof(BankovniDoklad.BankovniUcet))
            {
                AktualizujMenu();
            }
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            BankovniUcet bankovniUcet = null;
            // The account is read through Data cast to BankovniDoklad, so a null or different
            // object leaves the account null and keeps the import button disabled.
            var bankovniDoklad = this.Data as BankovniDoklad;
            if (bankovniDoklad != null)
            {
                bankovniUcet = bankovniDoklad.BankovniUcet;
            }
            // Editing means creating (Zalozeni) or correcting (Oprava); the other three buttons
            // depend on this flag alone.
            var nadoklademJeEditovano = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            if (this.tlacitkoNactiVypis != null)
            {
                // The import needs editing, an account and a supported ABO type. The click handler
                // checks the account and type again, because the menu state may be stale.
                tlacitkoNactiVypis.Enabled = nadoklademJeEditovano && bankovniUcet != null && JePodporovanImportVypisu(bankovniUcet.TypABO);
            }
            if (this.tlacitkoDoplnPolozky != null)
            {
                tlacitkoDoplnPolozky.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacitkoDohledejPolozky != null)
            {
                tlacitkoDohledejPolozky.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacitkoPomocnikParovani != null)
            {
                tlacitkoPomocnikParovani.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
        }

        /// <summary>
        /// Whitelist of ABO types that can be imported. Every type listed here also has a reader
        /// case in NactiVypisPodleTypu, and a type added here without one would reach that method's
        /// default branch and fail with a protocol message.
        /// </summary>
        private static bool JePodporovanImportVypisu(TypABOEnum typABO)
        {
            switch (typABO)
            {
                case TypABOEnum.GPC:
                case TypABOEnum.ASPO33:
                case TypABOEnum.ING_PL_STA:
                case TypABOEnum.CSOB_KM:
                case TypABOEnum.CITFIN:
                case TypABOEnum.NemeckaABOBankAustria:
                case TypABOEnum.SAN_PL_CSV:
                case TypABOEnum.ING_CZ_STA:
                case TypABOEnum.Moneta:
                case TypABOEnum.UNICREDIT_STA:
                case TypABOEnum.JT:
                case TypABOEnum.TXT:
                case TypABOEnum.SantanderCZ:
                case TypABOEnum.Unicredit_txt:
                case TypABOEnum.Gemini_7_8:
                case TypABOEnum.Gemini_7_16:
                case TypABOEnum.Gemini_collative_7_16:
                case TypABOEnum.Gemini_collative_7_8:
                case TypABOEnum.Gemini_custom1:
                case TypABOEnum.Gemini_custom2:
                case TypABOEnum.ImportTransakci:
                case TypABOEnum.SCA:
                case TypABOEnum.Visa_CSV:
                case TypABOEnum.Rb_Ck:
                case TypABOEnum.Rb_XML:
                case TypABOEnum.Raiffeisenbank_ABO_SK:
                case TypABOEnum.Unicredit_ABO_xml:
                case TypABOEnum.Gemini_wincom_HB:
                case TypABOEnum.Gemini_wincom_HBT:
                case TypABOEnum.Gemini_war_custom_1:
                case TypABOEnum.Gemini_wincom_7_16BOS:
                case TypABOEnum.Gemini_wincom_GPC_7_16BOS:
                case TypABOEnum.Gemini_wincom_GPC_7_16BOT:
                case TypABOEnum.Gemini_wincom_GPC_7_16EXT:
                case TypABOEnum.Gemini_wincom_7_16EXT:
                case TypABOEnum.Gemini_wincom_SEPA_7_16BOS:
                case TypABOEnum.Gemini_wincom_SEPA_7_16BOT:
                case TypABOEnum.Gemini_WAR_custom_1:
                case TypABOEnum.Gemini_WAR_v3:
                case TypABOEnum.Gemini_COLLATIVE_7_16BOS_CZ:
                case TypABOEnum.Kb_xml:
                    return true;
                default:
                    return false;
            }
        }

        private void tlacitkoNactiVypis_Clicked(object sender, EventArgs e)
        {
            // protokol and jeChyba are declared outside the try so the finally block can show them
            // whatever path is taken.
            var protokol = "";
            var jeChyba = false;
            try
            {
                var bankovniDoklad = this.Doklad;
                if (bankovniDoklad == null)
                {
                    // With no document, the handler returns with jeChyba false, so the finally
                    // shows nothing.
                    return;
                }
                var bankovniUcet = bankovniDoklad.BankovniUcet;
                if (bankovniUcet == null || !JePodporovanImportVypisu(bankovniUcet.TypABO))
                {
                    // An unsupported account is reported as an error, so the finally displays this
                    // text in the protocol dialog.
                    jeChyba = true;
                    protokol = bankovniUcet == null
                        ? "Pro načtení výpisu není vybrán bankovní účet."
                        : $"Načtení výpisu není pro ABO typ {bankovniUcet.TypABO} podporováno.";
                    return;
                }

                var jmenoSouboru = VyberSouborBankovnihoVypisu(bankovniDoklad, DejFiltrSouboru(bankovniUcet.TypABO));
                // A cancelled dialog returns an empty string and ends the import silently, without
                // showing any error.
                if (string.IsNullOrWhiteSpace(jmenoSouboru))
                {
                    return;
                }
                SupervisorCore.ShowWaitWindow();
                // The reader returns true on success, and only a false result makes the protocol
                // visible to the user.
                jeChyba = !NactiVypisPodleTypu(bankovniDoklad, jmenoSouboru, ref protokol);
            }
            catch (Exception ex)
            {
                jeChyba = true;
                // Any exception marks the import as failed and adds its message to whatever
                // protocol the reader had already written.
                ZpracujVyjimkuImportu(ex, ref protokol);
            }
            finally
            {
                // The finally runs after the early returns as well, so closing the wait window and
                // showing the protocol happen on every path.
                SupervisorCore.HideWaitForm();
                ZobrazProtokolImportu(protokol, jeChyba);
            }
        }

        /// <summary>
        /// Builds OpenFileDialog filter strings as description|pattern pairs. Supported types not
        /// listed here, such as ING_PL_STA, ING_CZ_STA, Moneta, UNICREDIT_STA and JT, get null, and
        /// the dialog then opens without a filter.
        /// </summary>
        private static string DejFiltrSouboru(TypABOEnum typABO)
        {
            switch (typABO)
            {
                case TypABOEnum.GPC:
                case TypABOEnum.ASPO33:
                case TypABOEnum.CSOB_KM:
                case TypABOEnum.CITFIN:
                case TypABOEnum.SAN_PL_CSV:
                case TypABOEnum.Rb_Ck:
                case TypABOEnum.Unicredit_txt:
                case TypABOEnum.Raiffeisenbank_ABO_SK:
                case TypABOEnum.Gemini_wincom_HB:
                case TypABOEnum.Gemini_wincom_HBT:
                case TypABOEnum.Gemini_war_custom_1:
                case TypABOEnum.Gemini_wincom_7_16BOS:
                case TypABOEnum.Gemini_wincom_GPC_7_16BOS:
                case TypABOEnum.Gemini_wincom_GPC_7_16BOT:
                case TypABOEnum.Gemini_wincom_GPC_7_16EXT:
                case TypABOEnum.Gemini_wincom_7_16EXT:
                case TypABOEnum.Gemini_wincom_SEPA_7_16BOS:
                case TypABOEnum.Gemini_wincom_SEPA_7_16BOT:
                    return "gpc soubory (*.gpc)|*.gpc|csv soubory (*.csv)|*.csv|Všechny soubory (*.*)|*.*|gpc! soubory (*.gpc!)|*.gpc!";
                case TypABOEnum.NemeckaABOBankAustria:
                    return "Gemini/ABO soubory (*.ace;*.gpc)|*.ace;*.gpc|Všechny soubory (*.*)|*.*";
                case TypABOEnum.Rb_XML:
                case TypABOEnum.Unicredit_ABO_xml:
                    return "XML soubory (*.xml)|*.xml|Všechny soubory (*.*)|*.*";
                case TypABOEnum.Visa_CSV:
                case TypABOEnum.Gemini_custom1:
                case TypABOEnum.Gemini_custom2:
                case TypABOEnum.Kb_xml:
                    return "Tabulkové soubory (*.xls;*.xlsx)|*.xls;*.xlsx|Všechny soubory (*.*)|*.*";
                case TypABOEnum.TXT:
                    return "Textové soubory (*.txt)|*.txt|Všechny soubory (*.*)|*.*";
                case TypABOEnum.SantanderCZ:
                case TypABOEnum.ImportTransakci:
                case TypABOEnum.SCA:
                case TypABOEnum.Gemini_7_8:
                case TypABOEnum.Gemini_7_16:
                case TypABOEnum.Gemini_collative_7_16:
                case TypABOEnum.Gemini_collative_7_8:
                case TypABOEnum.Gemini_WAR_custom_1:
                case TypABOEnum.Gemini_WAR_v3:
                case TypABOEnum.Gemini_COLLATIVE_7_16BOS_CZ:
                    return "CSV soubory (*.csv)|*.csv|Všechny soubory (*.*)|*.*";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the BLBanka reader by the account's ABO type. The caller must already have checked
        /// that BankovniUcet is not null, because it is dereferenced here without a check.
        /// </summary>
        private static bool NactiVypisPodleTypu(BankovniDoklad bankovniDoklad, string jmenoSouboru, ref string protokol)
        {
            switch (bankovniDoklad.BankovniUcet.TypABO)
            {
                case TypABOEnum.CSOB_KM:
                    return BLBanka.NactiVypisCSOB(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.CITFIN:
                    return BLBanka.NactiVypisCITFIN(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.SAN_PL_CSV:
                    return BLBanka.NactiVypisSantanderPL(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.GPC:
                case TypABOEnum.ASPO33:
                case TypABOEnum.Rb_Ck:
                case TypABOEnum.Unicredit_txt:
                case TypABOEnum.Raiffeisenbank_ABO_SK:
                case TypABOEnum.NemeckaABOBankAustria:
                case TypABOEnum.Gemini_wincom_HB:
                case TypABOEnum.Gemini_wincom_HBT:
                case TypABOEnum.Gemini_war_custom_1:
                case TypABOEnum.Gemini_wincom_7_16BOS:
                case TypABOEnum.Gemini_wincom_GPC_7_16BOS:
                case TypABOEnum.Gemini_wincom_GPC_7_16BOT:
                case TypABOEnum.Gemini_wincom_GPC_7_16EXT:
                case TypABOEnum.Gemini_wincom_7_16EXT:
                case TypABOEnum.Gemini_wincom_SEPA_7_16BOS:
                case TypABOEnum.Gemini_wincom_SEPA_7_16BOT:
                    return BLBanka.NactiVypisGpc(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.ING_PL_STA:
                    return BLBanka.NactiVypisIngPl(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.ING_CZ_STA:
                    return BLBanka.NactiVypisIngCz(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.UNICREDIT_STA:
                    return BLBanka.NactiVypisUnicredit(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.JT:
                    return BLBanka.ZkusNacistPohybySBAXML(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.Moneta:
                    return BLBanka.NactiVypisPKO(bankovniDoklad, jmenoSouboru, ref protokol);
                case TypABOEnum.TXT:
                case TypABOEnum.Visa_CSV:
                case TypABOEnum.SantanderCZ:
                case TypABOEnum.ImportTransakci:
                case TypABOEnum.SCA:
                case TypABOEnum.Gemini_7_8:
                case TypABOEnum.Gemini_7_16:
                case TypABOEnum.Gemini_collative_7_16:
                case TypABOEnum.Gemini_collative_7_8:
                case TypABOEnum.Gemini_custom1:
                case TypABOEnum.Gemini_custom2:
                case TypABOEnum.Unicredit_ABO_xml:
                case TypABOEnum.Rb_XML:
                case TypABOEnum.Kb_xml:
                case TypABOEnum.Gemini_WAR_custom_1:
                case TypABOEnum.Gemini_WAR_v3:
                case TypABOEnum.Gemini_COLLATIVE_7_16BOS_CZ:
                    return BLBanka.NactiVypisPlateb(bankovniDoklad, jmenoSouboru, ref protokol);
                default:
                    // The default branch writes its own protocol text and reports failure, which
                    // the caller turns into an error dialog.
                    protokol = $"Načtení výpisu není pro ABO typ {bankovniDoklad.BankovniUcet.TypABO} podporováno.";
                    return false;
            }
        }

        private static string VyberSouborBankovnihoVypisu(BankovniDoklad bankovniDoklad, string filter = null)
        {
            // The remembered folder is keyed by document series. For example, series "BV1" gives
            // "ImportBV_BV1", and a document with no series shares the key "ImportBV_".
            var kodCesty = "ImportBV_" + (bankovniDoklad.Rada?.Rada ?? string.Empty);
            using (Session session = SupervisorCore.GetSession())
            {
                // The first CestaKSouboru with this code is used. When none exists, the dialog
                // opens in its default folder and a record is created only after the user confirms
                // a file.
                CestaKSouboru cesta = session.Query<CestaKSouboru>()
                    .FirstOrDefault(x => x.Kod == kodCesty);
                using (var dialog = new OpenFileDialog())
                {
                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        dialog.Filter = filter;
                    }
                    if (cesta != null)
                    {
                        dialog.InitialDirectory = cesta.Cesta;
                    }
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        // On cancel, nothing is saved and the empty result tells the caller to
                        // stop.
                        return string.Empty;
                    }

                    var jmenoSouboru = dialog.FileName;
                    if (cesta == null)
                    {
                        cesta = new CestaKSouboru(session)
                        {
                            Kod = kodCesty
                        };
                    }
                    // Only the folder of the chosen file is stored, so the next import for the
                    // same series opens there.
                    cesta.Cesta = Path.GetDirectoryName(jmenoSouboru);
                    cesta.Save();
                    return jmenoSouboru;
                }
            }
        }

        private static void ZpracujVyjimkuImportu(Exception ex, ref string protokol)
        {
            SupervisorCore.LogException(ex);
            var zprava = "Neočekávaná chyba importu: " + ex.Message;
            // The exception text is appended on a new line so that messages the reader wrote
            // before failing are kept.
            protokol = string.IsNullOrWhiteSpace(protokol)
                ? zprava
                : protokol + Environment.NewLine + zprava;
        }

        private static void ZobrazProtokolImportu(string protokol, bool chyba)
        {
            // A successful import shows nothing even when the reader filled the protocol; an error
            // with an empty protocol shows nothing either.
            if (!chyba || string.IsNullOrWhiteSpace(protokol))
            {
                return;
            }
            SupervisorCore.ShowDialogMessage(
                protokol,
                "Protokol importu",
                SupervisorCore.AXDialogButtons.OK,
                SupervisorCore.AXDialogIcons.Exclamation);
        }
        /// <summary>
        /// After the base save, marks the imported statement file as processed by renaming its
        /// extension. For example, "vypis.gpc" becomes "vypis.gp!", ".xml" becomes ".xm!" and
        /// ".sta" becomes ".st!"; the comparison is case-insensitive through ToUpper. Files with
        /// any other extension, such as ".csv", keep both their name and the stored path.
        /// </summary>
        protected override void PoUlozit()
        {
            base.PoUlozit();
            if (this.Doklad != null)
            {
                var bankDoklad = this.Doklad;
                if (!string.IsNullOrEmpty(bankDoklad.SouborSNactenymVypisem))
                {
                    var gpcSoubor = bankDoklad.SouborSNactenymVypisem;
                    var extenze = Path.GetExtension(gpcSoubor);
                    if (extenze != null && extenze.ToUpper() == ".GPC")
                    {
                        var zpracovanySoubor = Path.ChangeExtension(gpcSoubor, "gp!");
                        try
                        {
                            // The finally clears the stored path even when the move throws. The
                            // rename is therefore not attempted again on the next save, while the
                            // exception still reaches the caller.
                            File.Move(gpcSoubor, zpracovanySoubor);
                        }
                        finally
                        {
                            bankDoklad.SouborSNactenymVypisem = "";
                        }
                    }
                    else if (extenze != null && extenze.ToUpper() == ".XML")
                    {
                        var zpracovanySoubor = Path.ChangeExtension(gpcSoubor, "xm!");
                        try
                        {
                            File.Move(gpcSoubor, zpracovanySoubor);
                        }
                        finally
                        {
                            bankDoklad.SouborSNactenymVypisem = "";
                        }
                    }
                    else if (extenze != null && extenze.ToUpper() == ".STA")
                    {
                        var zpracovanySoubor = Path.ChangeExtension(gpcSoubor, "st!");
                        try
                        {
                            File.Move(gpcSoubor, zpracovanySoubor);
                        }
                        finally
                        {
                            bankDoklad.SouborSNactenymVypisem = "";
                        }
                    }

                }
            }
        }
    }
}
