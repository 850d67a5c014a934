using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    using Torravio.Framework;
    using Torravio.Framework.Application;
    using Torravio.Framework.Core;
    using Torravio.Model;

    using BalikoBot;

    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;


    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Vytvoří blok příjmu pro XML formulář bez příznaku.
        /// </summary>
        /// <param name="formular">Plně rozparsovaný XML formulář.</param>
        /// <returns>XML element příjmu.</returns>
        private XElement VytvorPrijemElement(BezPriznakuDto formular)
        {
            // Income is always written, even when the base is zero or the form is null, because
            // NaCeleKoruny turns null into 0.
            return new XElement(JmhzFormNamespace + "prijem",
                new XElement(JmhzFormNamespace + "dan",
                    new XElement(JmhzFormNamespace + "zakladDane", NaCeleKoruny(formular?.Prijem?.Dan?.ZakladDane))));
        }

        /// <summary>
        /// Vytvoří blok mzdy pro XML formulář bez příznaku.
        /// </summary>
        /// <param name="formular">Plně rozparsovaný XML formulář.</param>
        /// <returns>XML element mzdy.</returns>
        private XElement VytvorMzdaElement(BezPriznakuDto formular)
        {
            List<XElement> polozky = new List<XElement>();
            // The accounted wage is always present and written as whole crowns, so 12 345,50
            // becomes 12346 and a missing value becomes 0.
            polozky.Add(new XElement(JmhzFormNamespace + "mzdaZuctovana", NaCeleKoruny(formular?.Mzda?.MzdaZuctovana)));

            XElement mzdaRozpad = VytvorMzdaRozpadElement(formular);
            if (mzdaRozpad != null)
            {
                polozky.Add(mzdaRozpad);
            }

            XElement nahrady = VytvorNahradyElement(formular);
            // Replacements are appended between mzdaRozpad and vydelek, so the order of the blocks
            // in the mzda element is fixed: mzdaZuctovana, mzdaRozpad, nahrady, vydelek.
            if (nahrady != null)
            {
                polozky.Add(nahrady);
            }

            // The average hourly earnings keep three decimals, so 215,45678 is written as 215,457
            // (rounding halves away from zero).
            polozky.Add(new XElement(JmhzFormNamespace + "vydelek",
                new XElement(JmhzFormNamespace + "vydelekPrumernyHod", NaDesetinne(formular?.Mzda?.Vydelek?.VydelekPrumernyHod, 3))));

            return new XElement(JmhzFormNamespace + "mzda", polozky);
        }

        /// <summary>
        /// Vytvoří volitelný element rozpadu mzdy.
        /// </summary>
        /// <param name="formular">Plně rozparsovaný XML formulář.</param>
        /// <returns>Element pro mzdaRozpad nebo null.</returns>
        private XElement VytvorMzdaRozpadElement(BezPriznakuDto formular)
        {
            var rozpad = formular?.Mzda?.MzdaRozpad;
            // The breakdown is left out only when every amount, including all supplements, is
            // missing or exactly zero. A value such as 0,3 counts as non-zero here, yet it is
            // written below as 0.
            if ((rozpad?.Tarif ?? 0) == 0
                && (rozpad?.OdmenyPravidelne ?? 0) == 0
                && (rozpad?.OdmenyNepravidelne ?? 0) == 0
                && (rozpad?.Priplatky?.Celkem ?? 0) == 0
                && (rozpad?.Priplatky?.Prescas ?? 0) == 0
                && (rozpad?.Priplatky?.Nocni ?? 0) == 0
                && (rozpad?.Priplatky?.SobotaNedele ?? 0) == 0
                && (rozpad?.Priplatky?.Svatek ?? 0) == 0)
            {
                return null;
            }

            // Tariff and the two bonus kinds are always written once the breakdown exists. The
            // supplements element may be null, and XElement skips null content.
            return new XElement(JmhzFormNamespace + "mzdaRozpad", new object[]
            {
                new XElement(JmhzFormNamespace + "tarif", NaCeleKoruny(rozpad?.Tarif)),
                new XElement(JmhzFormNamespace + "odmenyPravidelne", NaCeleKoruny(rozpad?.OdmenyPravidelne)),
                new XElement(JmhzFormNamespace + "odmenyNepravidelne", NaCeleKoruny(rozpad?.OdmenyNepravidelne)),
                VytvorPriplatkyElement(rozpad?.Priplatky)
            });
        }

        /// <summary>
        /// Vytvoří element priplatků do uvedeného rozpadu mzdy.
        /// </summary>
        /// <param name="priplatky">Příplatky z rozpadu mzdy.</param>
        /// <returns>Element pro priplatky nebo null.</returns>
        private XElement VytvorPriplatkyElement(PriplatkyBezPriznakuDto priplatky)
        {
            // Same test as in the breakdown. When this returns null, the parent is still written,
            // just without priplatky.
            if ((priplatky?.Celkem ?? 0) == 0
                && (priplatky?.Prescas ?? 0) == 0
                && (priplatky?.Nocni ?? 0) == 0
                && (priplatky?.SobotaNedele ?? 0) == 0
                && (priplatky?.Svatek ?? 0) == 0)
            {
                return null;
            }

            // The total is required once the element exists. Each single supplement is written
            // only if it rounds to a non-zero crown amount, so 0,4 is omitted and 0,5 gives 1.
            return new XElement(JmhzFormNamespace + "priplatky", new object[]
            {
                new XElement(JmhzFormNamespace + "celkem", NaCeleKoruny(priplatky?.Celkem)),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "prescas", priplatky?.Prescas),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "nocni", priplatky?.Nocni),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "sobotaNedele", priplatky?.SobotaNedele),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "svatek", priplatky?.Svatek)
            });
        }

        /// <summary>
        /// Vytvoří element náhrad pro blok mzdy ve formuláři bez příznaku.
        /// </summary>
        /// <param name="formular">Plně rozparsovaný formulář (náhrady mzdy).</param>
        /// <returns>Element náhrad nebo null.</returns>
        private XElement VytvorNahradyElement(BezPriznakuDto formular)
        {
            var nahrady = formular?.Mzda?.Nahrady;
            // Compensations are left out entirely only when all six amounts are missing or zero.
            // Otherwise mzdyZuctovane is always written and the rest only when they round to
            // non-zero.
            if ((nahrady?.MzdyZuctovane ?? 0) == 0
                && (nahrady?.Dovolena ?? 0) == 0
                && (nahrady?.Svatky ?? 0) == 0
                && (nahrady?.PrekazkyZamestnavatel ?? 0) == 0
                && (nahrady?.PrekazkyZamestnanec ?? 0) == 0
                && (nahrady?.DocasnaNeschopnost ?? 0) == 0)
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "nahrady", new object[]
            {
                new XElement(JmhzFormNamespace + "mzdyZuctovane", NaCeleKoruny(nahrady?.MzdyZuctovane)),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "dovolena", nahrady?.Dovolena),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "svatky", nahrady?.Svatky),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "prekazkyZamestnavatel", nahrady?.PrekazkyZamestnavatel),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "prekazkyZamestnanec", nahrady?.PrekazkyZamestnanec),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "docasnaNeschopnost", nahrady?.DocasnaNeschopnost),
            });
        }

        /// <summary>
        /// Vytvoří element s celočíselnou hodnotou, pokud je hodnota předaná.
        /// </summary>
        /// <param name="nazev">Název XML elementu.</param>
        /// <param name="hodnota">Celočíselná hodnota.</param>
        /// <returns>Element nebo null.</returns>
        private XElement VytvorVolitelnyCeleCisloElement(XName nazev, int? hodnota)
        {
            if (hodnota == null)
            {
                return null;
            }

            return new XElement(nazev, hodnota.Value);
        }

        /// <summary>
        /// Vytvoří element s celočíselnou hodnotou, pokud se po zaokrouhlení nevypíše jako 0.
        /// </summary>
        /// <param name="nazev">Název XML elementu.</param>
        /// <param name="hodnota">Číselná hodnota.</param>
        /// <returns>Element nebo null.</returns>
        private XElement VytvorVolitelnyNenulovyCeleCisloElement(XName nazev, decimal? hodnota)
        {
            // This checks the rounded value, not the raw one, so the XML never carries a 0 for an
            // optional amount. For example, -0,4 is skipped and -0,5 gives -1.
            if (!MaNenuloveCeleKoruny(hodnota))
            {
                return null;
            }

            return new XElement(nazev, NaCeleKoruny(hodnota));
        }

        /// <summary>
        /// Vytvoří element s absolutní celočíselnou hodnotou, pokud se po zaokrouhlení nevypíše jako 0.
        /// </summary>
        /// <param name="nazev">Název XML elementu.</param>
        /// <param name="hodnota">Číselná hodnota v korunách.</param>
        /// <returns>Element nebo null.</returns>
        private XElement VytvorVolitelnyNenulovyCeleCisloAbsElement(XName nazev, decimal? hodnota)
        {
            // The check is made on the absolute value, so a negative amount is exported without
            // its sign, for example -120,6 becomes 121.
            if (!MaNenuloveCeleKorunyAbs(hodnota))
            {
                return null;
            }

            return new XElement(nazev, NaCeleKoruny(Math.Abs(hodnota.Value)));
        }

        /// <summary>
        /// Vytvoří element s nenulovým celočíselným počtem.
        /// Element nevytvoří tehdy, kdy by v exportu musel být nulový.
        /// </summary>
        /// <param name="nazev">Název XML elementu.</param>
        /// <param name="hodnota">Počet, hodin nebo dnů.</param>
        /// <returns>Element nebo null.</returns>
        private XElement VytvorVolitelnyNenulovyCeleCisloElement(XName nazev, int? hodnota)
        {
            // Zero counts are treated as missing, so the element appears only for values other
            // than zero.
            if (hodnota == null || hodnota.Value == 0)
            {
                return null;
            }

            return new XElement(nazev, hodnota.Value);
        }

        /// <summary>
        /// Vytvoří element s nenulovým desetinným číslem.
        /// </summary>
        /// <param name="nazev">Název XML elementu.</param>
        /// <param name="hodnota">Číselná hodnota.</param>
        /// <param name="desetinnaMista">Počet desetinných míst.</param>
        /// <returns>Element nebo null.</returns>
        private XElement VytvorVolitelnyNenulovyDesetinneElement(XName nazev, decimal? hodnota, int desetinnaMista)
        {
            // Non-zero is judged after rounding to desetinnaMista places, so 0,0004 with 3 places
            // is skipped.
            if (!MaNenuloveDesetinne(hodnota, desetinnaMista))
            {
                return null;
            }

            return new XElement(nazev, NaDesetinne(hodnota, desetinnaMista));
        }

        /// <summary>
        /// Vytvoří element s textovou hodnotou, pokud není prázdná.
        /// </summary>
        /// <param name="nazev">Název XML elementu.</param>
        /// <param name="hodnota">Textová hodnota.</param>
        /// <returns>Element nebo null.</returns>
        private XElement VytvorVolitelnyTextElement(XName nazev, string hodnota)
        {
            // Whitespace-only text is treated as empty, and no element is created for it.
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                return null;
            }

            return new XElement(nazev, hodnota);
        }

        /// <summary>
        /// Převede korunové hodnoty na celou částku ve formátu JMHZ XML.
        /// </summary>
        /// <param name="hodnota">Číselná hodnota v korunách.</param>
        /// <returns>Celá částka v korunách vhodná pro XML formulář.</returns>
        private int NaCeleKoruny(decimal? hodnota)
        {
            // Rounding halves away from zero, not the default banker's rounding: 2,5 gives 3 and
            // -2,5 gives -3. The cast to int throws OverflowException if the value is beyond the
            // int range.
            return (int)Math.Round(hodnota ?? 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Převede desetinnou hodnotu na požadovaný počet desetinných míst.
        /// </summary>
        /// <param name="hodnota">Číselná hodnota.</param>
        /// <param name="desetinnaMista">Počet desetinných míst.</param>
        /// <returns>Zaokrouhlená desetinná hodnota.</returns>
        private decimal NaDesetinne(decimal? hodnota, int desetinnaMista)
        {
            return Math.Round(hodnota ?? 0, desetinnaMista, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Ověří, zda po zaokrouhlení na celé koruny vzniká nenulová hodnota.
        /// </summary>
        /// <param name="hodnota">Číselná hodnota v korunách.</param>
        /// <returns>True, pokud se hodnota při exportu nevypíše jako 0.</returns>
        private bool MaNenuloveCeleKoruny(decimal? hodnota)
        {
            return hodnota.HasValue && NaCeleKoruny(hodnota) != 0;
        }

        /// <summary>
        /// Ověří, zda po zaokrouhlení absolutní hodnoty na celé koruny vzniká nenulová hodnota.
        /// </summary>
        /// <param name="hodnota">Číselná hodnota v korunách.</param>
        /// <returns>True, pokud se absolutní hodnota při exportu nevypíše jako 0.</returns>
        private bool MaNenuloveCeleKorunyAbs(decimal? hodnota)
        {
            return hodnota.HasValue && NaCeleKoruny(Math.Abs(hodnota.Value)) != 0;
        }

        /// <summary>
        /// Ověří, zda po zaokrouhlení na povoleny pocet desetinnych mist vzniká nenulova hodnota.
        /// </summary>
        /// <param name="hodnota">Ciselna hodnota.</param>
        /// <param name="desetinnaMista">Pocet desetinnych mist.</param>
        /// <returns>True, pokud se hodnota pri exportu nevypise jako 0.</returns>
        private bool MaNenuloveDesetinne(decimal? hodnota, int desetinnaMista)
        {
            return hodnota.HasValue && NaDesetinne(hodnota.Value, desetinnaMista) != 0;
        }

        /// <summary>
        /// Vypočítá délku pojištění v kalendářních dnech včetně hraničních dnů.
        /// </summary>
        /// <param name="datumOd">Začátek období pojištění.</param>
        /// <param name="datumDo">Konec období pojištění.</param>
        /// <returns>Počet kalendářních dnů pojištění.</returns>
        private int VypocitejPocetDnuPojisteni(DateTime datumOd, DateTime datumDo)
        {
            // A reversed period yields 0 days instead of a negative count.
            if (datumDo < datumOd)
            {
                return 0;
            }

            // Both boundary days are counted, so from 1 to 31 January gives 30 + 1 = 31. Only
            // whole days are counted, so any time of day is dropped.
            return (datumDo - datumOd).Days + 1;
        }

        /// <summary>
        /// Převede volitelné datum do formátu vyžadovaného JMHZ XML.
        /// </summary>
        /// <param name="datum">Datum pro export.</param>
        /// <returns>Datum ve formátu yyyy-MM-dd nebo null.</returns>
        private string NaDatum(DateTime? datum)
        {
            return datum?.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Převede důvod uplatnění slevy zaměstnavatele do XML kódu.
        /// </summary>
        /// <param name="duvodUplatneni">Důvod uplatnění uložený v aplikaci.</param>
        /// <returns>Jednoznakový kód důvodu uplatnění pro XML.</returns>
        private string DejDuvodUplatneniSlevyZamestnavateleXml(string duvodUplatneni)
        {
            if (string.IsNullOrWhiteSpace(duvodUplatneni))
            {
                // An empty reason defaults to code A.
                return "A";
            }

            // Only the first character after trimming is exported, so a value like "B - text"
            // becomes B.
            return duvodUplatneni.Trim().Substring(0, 1);
        }

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            int jmhzHlaseniOid = Parameters.TryGetParameter<int>(ParametrJmhzHlaseniOid);
            int jmhzTypPodani = Parameters.TryGetParameter<int>(ParametrJmhzTypPodani);
            bool jmhzJenHlavicka = Parameters.TryGetParameter<bool>(ParametrJmhzJenHlavicka);
            bool jmhzVyberNutnyPredOdeslanim = Parameters.TryGetParameter<bool>(ParametrJmhzVyberNutnyPredOdeslanim);
            string jmhzNeprijateIdFormulare = Parameters.TryGetParameter<string>(ParametrJmhzNeprijateIdFormulare);

            // Form IDs not accepted from earlier submissions are applied before any saved report
            // is loaded, so a later load can replace them.
            NastavNeprijatePuvodniIdFormulare(RozdelParametrIdFormularu(jmhzNeprijateIdFormulare));

            if (jmhzHlaseniOid > 0)
            {
                // The load is run synchronously, blocking the UI thread, so the form is filled
                // before OnRunning returns.
                NactiUlozeneJmhzHlaseni(jmhzHlaseniOid, jmhzTypPodani, jmhzJenHlavicka, jmhzVyberNutnyPredOdeslanim).GetAwaiter().GetResult();
            }
        }

        private static IEnumerable<string> RozdelParametrIdFormularu(string hodnota)
        {
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                return Array.Empty<string>();
            }

            return hodnota
                .Split(new[] { ';', ',', '|', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .Where(x => !string.IsNullOrWhiteSpace(x));
        }

        public override void AfterShown()
        {
            base.AfterShown();

            if (!obnovitFormulareOsobPoZobrazeni)
            {
                return;
            }

            if (SynchronizingObject != null)
            {
                // The refresh is queued through the synchronizing object and delayed by 200 ms, so
                // it runs after the form has been shown. It is not awaited here.
                SynchronizingObject.BeginInvoke(new Action(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(200);
                    ObnovFormulareOsobPoZobrazeni();
                }), null);

                return;
            }

            ObnovFormulareOsobPoZobrazeni();
        }

        private void ObnovFormulareOsobPoZobrazeni()
        {
            // The flag is checked again and then cleared, so the refresh runs only once even if it
            // is queued and also called directly.
            if (!obnovitFormulareOsobPoZobrazeni)
            {
                return;
            }

            obnovitFormulareOsobPoZobrazeni = false;

            if (FormulareBezPriznaku == null || FormulareBezPriznaku.Count == 0)
            {
                // With no person forms there is nothing to refresh, and the wait window for the
                // next switch is turned off.
                zobrazitWaitPriPristimPrepnutiFormulareOsoby = false;
                return;
            }

            bool waitFormZobrazen = false;

            try
            {
                SupervisorCore.ShowWaitWindow("Připravuji formuláře osob...", string.Empty);
                waitFormZobrazen = true;

                // A negative index means no person form has been selected yet, so the first one is
                // shown.
                int indexAktualniho = AktualniIndexFormulareOsoby >= 0
                    ? AktualniIndexFormulareOsoby
                    : 0;

                NastavAktualniFormularOsoby(indexAktualniho);
            }
            catch (Exception ex)
            {
                // A failure is only logged. The finally block still closes the wait window.
                SupervisorCore.LogException(ex);
            }
            finally
            {
                if (waitFormZobrazen)
                {
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        private async Task NactiUlozeneJmhzHlaseni(int hlaseniOid, int typPodani, bool jenHlavicka, bool vyberNutnyPredOdeslanim)
        {
            bool waitFormZobrazen = false;

            try
            {
                SupervisorCore.ShowWaitWindow("Načítám uložené JMHZ hlášení", string.Empty);
                waitFormZobrazen = true;

                using (DatovyProstor<JMHZHlaseni> prostor = new DatovyProstor<JMHZHlaseni>())
                {
                    JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(hlaseniOid);
                    if (hlaseni == null)
                    {
                        // Each early exit closes the wait window first and clears the flag, so the
                        // message is not hidden behind it and the finally block does not close it
                        // twice.
                        SupervisorCore.HideWaitForm();
                        waitFormZobrazen = false;
                        SupervisorCore.ShowDialogMessage("Uložené JMHZ hlášení nebylo nalezeno.", "");
                        return;
                    }

                    // The Oid is kept only when the stored report may be updated by this
                    // submission type. Otherwise 0 means a new report will be created.
                    nacteneJmhzHlaseniOid = MuzeSeAktualizovatNacteneJmhzHlaseni(hlaseni, typPodani)
                        ? hlaseni.Oid
                        : 0;

                    XDocument xmlDokument = await NactiXmlDokumentZHlaseni(hlaseni);
                    if (xmlDokument == null)
                    {
                        SupervisorCore.HideWaitForm();
                        waitFormZobrazen = false;
                        SupervisorCore.ShowDialogMessage("U uloženého JMHZ hlášení se nepodařilo najít XML soubor.", "");
                        return;
                    }

                    // The check for an existing regular report is turned off only while the import
                    // runs, and the finally block always restores it.
                    potlacitKontroluExistujicihoRadnehoHlaseni = true;

                    try
                    {
                        NactiJmhzXmlDoFormulare(xmlDokument, jenHlavicka);
                        NastavTypPodaniPoImportu(typPodani);
                        // The submission type must be set before the period is locked, and before
                        // the corrective check that follows, because that check reads it.
                        UzamkniObdobiNactenehoHlaseni();

                        // A header-only import has no person forms, so the original form IDs for a
                        // corrective report are not looked up.
                        if (!jenHlavicka && JeAktualniPodaniOpravne())
                        {
                            await NastavPodkladyOpravnehoHlaseniPoImportu(prostor, hlaseni);
                        }

                        // Sending buttons are set first. For a cancellation, the next call enables
                        // them again, whatever waiting was requested.
                        NastavCekaniNaVyberNavazujicihoHlaseni(vyberNutnyPredOdeslanim);
                        NastavOvladaniProStorno();
                    }
                    finally
                    {
                        potlacitKontroluExistujicihoRadnehoHlaseni = false;
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);

                if (waitFormZobrazen)
                {
                    SupervisorCore.HideWaitForm();
                    waitFormZobrazen = false;
                }

                SupervisorCore.ShowDialogMessage("Uložené JMHZ hlášení se nepodařilo načíst do formuláře." + Environment.NewLine + ex.Message, "",
                    SupervisorCore.AXDialogButtons.OK,
                    SupervisorCore.AXDialogIcons.Error);
            }
            finally
            {
                if (waitFormZobrazen)
                {
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        private async Task NastavPodkladyOpravnehoHlaseniPoImportu(DatovyProstor<JMHZHlaseni> prostor, JMHZHlaseni hlaseni)
        {
            // Reports are tried in order: first the loaded report itself, then its regular report.
            // The first one whose XML contains person forms supplies the original form IDs.
            foreach (JMHZHlaseni podkladoveHlaseni in DejPodkladovaHlaseniProOpravne(prostor, hlaseni))
            {
                XDocument xmlPodkladoveHlaseni = await NactiXmlDokumentZHlaseni(podkladoveHlaseni);
                List<BezPriznakuDto> formulare = NactiFormulareOsobProIdFormulare(xmlPodkladoveHlaseni);
                if (formulare.Count > 0)
                {
                    UlozPuvodniIdFormularuOpravnehoHlaseni(formulare);
                    NastavNeprijatePuvodniIdFormulare(
                        await ChovaniJMHZHlaseni.NajdiNeprijateIdFormulareZVysledkuKonkretnihoHlaseni(
                            podkladoveHlaseni));
                    return;
                }
            }

            // When no source report yields forms, the forms just loaded into this window are used
            // as the originals.
            UlozPuvodniIdFormularuOpravnehoHlaseni(FormulareBezPriznaku);
        }

        private IEnumerable<JMHZHlaseni> DejPodkladovaHlaseniProOpravne(DatovyProstor<JMHZHlaseni> prostor, JMHZHlaseni hlaseni)
        {
            if (hlaseni != null)
            {
                yield return hlaseni;
            }

            JMHZHlaseni radneHlaseni = NajdiRadneHlaseniProOpravne(prostor, hlaseni);
            // The regular report is not returned a second time when it is the loaded report
            // itself.
            if (radneHlaseni != null && radneHlaseni.Oid != hlaseni?.Oid)
            {
                yield return radneHlaseni;
            }
        }

        private JMHZHlaseni NajdiRadneHlaseniProOpravne(DatovyProstor<JMHZHlaseni> prostor, JMHZHlaseni hlaseni)
        {
            if (prostor?.Session == null || hlaseni == null)
            {
                return null;
            }

            if (hlaseni.TypPodani == JMHZTypPodaniEnum.R_Řádné)
            {
                return hlaseni;
            }

            string idRadnehoPodani = NormalizujIdentifikator(hlaseni.IdRadnehoPodani);
            if (string.IsNullOrWhiteSpace(idRadnehoPodani))
            {
                // When there is no regular-submission ID, the report's own submission ID is used
                // instead.
                idRadnehoPodani = NormalizujIdentifikator(hlaseni.IdPodani);
            }
            if (string.IsNullOrWhiteSpace(idRadnehoPodani))
            {
                return null;
            }

            IQueryable<JMHZHlaseni> dotaz = prostor.Session.Query<JMHZHlaseni>()
                .Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné);

            // Year, month and variable symbol narrow the search only when they are filled in.
            if (hlaseni.Rok > 0)
            {
                dotaz = dotaz.Where(x => x.Rok == hlaseni.Rok);
            }

            if (hlaseni.Mesic > 0)
            {
                dotaz = dotaz.Where(x => x.Mesic == hlaseni.Mesic);
            }

            if (!string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol))
            {
                dotaz = dotaz.Where(x => x.VariabilniSymbol == hlaseni.VariabilniSymbol);
            }

            // The ID is compared in memory, after normalization and ignoring case, because the
            // query cannot call NormalizujIdentifikator.
            return dotaz.ToList().FirstOrDefault(x =>
                string.Equals(NormalizujIdentifikator(x.IdPodani), idRadnehoPodani, StringComparison.OrdinalIgnoreCase));
        }

        private static bool MuzeSeAktualizovatNacteneJmhzHlaseni(JMHZHlaseni hlaseni, int typPodani)
        {
            if (hlaseni == null)
            {
                return false;
            }

            // With no type given, only a regular report may be updated.
            if (typPodani <= 0)
            {
                return hlaseni.TypPodani == JMHZTypPodaniEnum.R_Řádné;
            }

            // An undefined type number never permits an update.
            if (!Enum.IsDefined(typeof(JMHZTypPodaniEnum), typPodani))
            {
                return false;
            }

            return (int)hlaseni.TypPodani == typPodani;
        }

        /// <summary>
        /// Nastaví, zda se má před odesláním čekat na výběr navazujícího hlášení.
        /// Dokud se čeká, jsou akční tlačítka neaktivní.
        /// </summary>
        /// <param name="cekatNaVyber">True = odesílací tlačítka budou dočasně neaktivní.</param>
        private void NastavCekaniNaVyberNavazujicihoHlaseni(bool cekatNaVyber)
        {
            nacteneNavazujiciHlaseniCekaNaVyber = cekatNaVyber;
            // While the form waits for the user to choose a report, every sending and result query
            // button is disabled.
            NastavAkcniTlacitkaJmhz(!cekatNaVyber);
        }

        /// <summary>
        /// Zpřístupní nebo zakáže odesílací část formuláře JMHZ.
        /// </summary>
        /// <param name="povoleno">True, pokud mají být odesílací tlačítka dostupná.</param>
        private void NastavAkcniTlacitkaJmhz(bool povoleno)
        {
            // Each button is checked for null, so this can run before the controls exist.
            if (buttonExportToXML != null)
            {
                buttonExportToXML.Enabled = povoleno;
            }

            if (odeslatPresVREP != null)
            {
                odeslatPresVREP.Enabled = povoleno;
            }

            if (odeslatPresDS != null)
            {
                odeslatPresDS.Enabled = povoleno;
            }

            if (dotazNaVysledekPresVREP != null)
            {
                dotazNaVysledekPresVREP.Enabled = povoleno;
            }

            if (dotazNaVysledekPresDS != null)
            {
                dotazNaVysledekPresDS.Enabled = povoleno;
            }
        }

        /// <summary>
        /// U storno hlášení povolí odesílací tlačítka a zakáže tlačítko výběru.
        /// </summary>
        private void NastavOvladaniProStorno()
        {
            // Only a cancelling submission changes the controls. For any other type, the button
            // state stays as it was.
            if (Hlavicka?.TypPodani != JMHZTypPodaniEnum.S_Storno)
            {
                return;
            }

            NastavAkcniTlacitkaJmhz(true);

            // For a cancellation, the report cannot be chosen again.
            if (TlacitkoVybrat != null)
            {
                TlacitkoVybrat.Enabled = false;
            }
        }
    }
}
