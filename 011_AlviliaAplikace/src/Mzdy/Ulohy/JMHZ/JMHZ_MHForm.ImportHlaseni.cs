/*
 * Loads a filed JMHZ report from an XML file, or from the first XML entry in a zip, and copies its
 * contents into this form's state. NactiXmlDokumentZHlaseni finds the document, preferring an
 * attached file and falling back to the report's file name. NactiJmhzXmlDoFormulare then fills, in
 * order, the header (Hlavicka), the summary (Souhrn), the insurance totals (Soucty) and the
 * per-person forms (FormulareBezPriznaku). Those forms are then matched to Zamestnanec records
 * through the session to complete their identification and refresh TabulkaPojistne. A header-only
 * import clears all person and total data instead.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.IO;
using System.IO.Compression;
using Torravio.Model;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Core;
using DevExpress.Utils;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Applies a filing type taken from an import. Zero, negative and values outside
        /// JMHZTypPodaniEnum are ignored and leave the current header untouched.
        /// </summary>
        private void NastavTypPodaniPoImportu(int typPodani)
        {
            if (typPodani <= 0)
            {
                return;
            }

            if (!Enum.IsDefined(typeof(JMHZTypPodaniEnum), (JMHZTypPodaniEnum)typPodani))
            {
                return;
            }

            Hlavicka.TypPodani = (JMHZTypPodaniEnum)typPodani;
            // The code is taken from Hlavicka after assignment, so the header, the code and the
            // editor below all hold the same accepted value before ZmenaDatHlavicka runs.
            TypPodaniKod = DejTypPodaniKod(Hlavicka.TypPodani);
            // The editor may be absent, so only its displayed value is guarded; the header and
            // code are updated either way.
            if (TypPodani != null)
            {
                TypPodani.Data = Hlavicka.TypPodani;
            }

            ZmenaDatHlavicka();
        }

        /// <summary>
        /// Makes the year and month editors read-only once a filed report is loaded. Each editor is
        /// skipped when it is null.
        /// </summary>
        private void UzamkniObdobiNactenehoHlaseni()
        {
            if (Rok != null)
            {
                Rok.Enabled = false;
                Rok.AlwaysEditable = false;
            }

            if (Mesic != null)
            {
                Mesic.Enabled = false;
                Mesic.AlwaysEditable = false;
            }
        }

        private async Task<XDocument> NactiXmlDokumentZHlaseni(JMHZHlaseni hlaseni)
        {
            // An attached XML file wins when its path resolves to an existing file; otherwise the
            // report's own file name is tried.
            var cesta = await NajdiPrilozenyXmlSoubor(hlaseni);
            if (!string.IsNullOrWhiteSpace(cesta) && File.Exists(cesta))
            {
                return XDocument.Load(cesta);
            }

            // A null report yields a null name, which NactiXmlDokumentZCesty turns into a null
            // result instead of an exception.
            return NactiXmlDokumentZCesty(hlaseni?.NazevSouboru);
        }

        /// <summary>
        /// Treats a file as a possible XML report unless its name shows another extension.
        /// CelyNazev is preferred and Nazev is used when it is null. A missing name or a name
        /// without an extension counts as possible, and the check ignores case: "podani.XML" passes
        /// and "podani.pdf" fails.
        /// </summary>
        private static bool JeMoznyXmlSoubor(Soubor soubor)
        {
            var nazev = soubor?.CelyNazev ?? soubor?.Nazev;
            if (string.IsNullOrWhiteSpace(nazev))
            {
                return true;
            }

            var pripona = Path.GetExtension(nazev);
            return string.IsNullOrWhiteSpace(pripona)
                || string.Equals(pripona, ".xml", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Resolves a readable path for the current version of a file. A locally uploaded copy is
        /// used when it still exists on disk. Otherwise the version is downloaded into the platform
        /// temp folder. Null means neither path exists.
        /// </summary>
        private static async Task<string> DejCestuKSouboru(Soubor soubor)
        {
            var lokalniSoubor = soubor?.AktualniVerze?.LokalniNahravanySoubor;
            if (!string.IsNullOrWhiteSpace(lokalniSoubor) && File.Exists(lokalniSoubor))
            {
                return lokalniSoubor;
            }

            // The download only happens when the local copy is missing, and it is skipped entirely
            // when there is no current version.
            var docasnySoubor = soubor?.AktualniVerze != null ? await soubor.AktualniVerze.Stahnout(PlatformSuperVisor.GetTempFolder()) : null;
            if (!string.IsNullOrWhiteSpace(docasnySoubor) && File.Exists(docasnySoubor))
            {
                return docasnySoubor;
            }

            return null;
        }

        /// <summary>
        /// Parses the whole file and accepts it when the root element's local name is "jmhz" in any
        /// letter case, whatever its namespace.
        /// </summary>
        private static bool JeJmhzPodaniXml(string cesta)
        {
            try
            {
                var dokument = XDocument.Load(cesta);
                return string.Equals(dokument.Root?.Name.LocalName, "jmhz", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                // Unreadable or malformed files are logged as warnings and treated as "not a JMHZ
                // filing", so callers can probe candidate files without catching exceptions.
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                return false;
            }
        }

        /// <summary>
        /// Opens a path by its extension, ignoring case: ".xml" is parsed directly, and ".zip"
        /// yields the first entry in archive order whose full name ends in ".xml". A missing file,
        /// any other extension or a zip without such an entry gives null.
        /// </summary>
        private XDocument NactiXmlDokumentZCesty(string cesta)
        {
            if (string.IsNullOrWhiteSpace(cesta) || !File.Exists(cesta))
            {
                return null;
            }

            var pripona = Path.GetExtension(cesta);
            if (string.Equals(pripona, ".xml", StringComparison.OrdinalIgnoreCase))
            {
                return XDocument.Load(cesta);
            }

            if (string.Equals(pripona, ".zip", StringComparison.OrdinalIgnoreCase))
            {
                using ZipArchive archive = ZipFile.OpenRead(cesta);
                var zipEntry = archive.Entries.FirstOrDefault(x => x.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
                if (zipEntry == null)
                {
                    return null;
                }
                using Stream stream = zipEntry.Open();
                // XDocument.Load reads the stream completely here, so disposing the entry stream
                // and the archive at the end of the method does not affect the returned document.
                return XDocument.Load(stream);
            }

            return null;
        }

        /// <summary>
        /// With jenHlavicka set, only the header is taken from the file and every total and person
        /// list is emptied. Otherwise all sections are loaded. The order matters: the header sets
        /// rok and mesic first, and the ERP matching needs the person forms already read. A
        /// document without a root changes nothing.
        /// </summary>
        private void NactiJmhzXmlDoFormulare(XDocument dokument, bool jenHlavicka = false)
        {
            var root = dokument?.Root;
            if (root == null)
            {
                return;
            }

            NactiJmhzHlavicku(root);
            if (jenHlavicka)
            {
                VycistiDataProStorno();
                ObnovDataSourcePoImportu();
                return;
            }
            // NactiJmhzPvpoj sets PocetPojistencu from the current person list; NactiFormulareOsob
            // runs after it and overwrites that count with the imported number of forms.
            NactiJmhzSouhrn(root);
            NactiJmhzPvpoj(root);
            NactiFormulareOsob(root);
            DoplnIdentifikaciFormularuOsobZErp();
            SlucSouhrnnaDataZamestnanceDoPrimarnihoPpv();
            ObnovDataSourcePoImportu();
        }

        /// <summary>
        /// Replaces the summary and totals with new empty objects and empties the employee lists
        /// and the person forms. This leaves the header as the only imported data, with
        /// PocetZamestnancu forced to 0.
        /// </summary>
        private void VycistiDataProStorno()
        {
            Souhrn = new SouhrnUdajeDto();
            Soucty = new Soucet();
            MojiZamestnanci.Clear();
            MojiZachranari.Clear();
            ZamestnanciSeSlevou.Clear();
            ZamestnanciSlevaDuchodce.Clear();
            FormulareBezPriznaku.Clear();
            Hlavicka.PocetZamestnancu = 0;
        }

        /// <summary>
        /// Reads the filing header. Values are taken from the XML before NactiHlavickoveUdaje runs
        /// and are written again after it, so the imported values are the ones left in Hlavicka. A
        /// missing hlavicka element leaves the form untouched.
        /// </summary>
        private void NactiJmhzHlavicku(XElement root)
        {
            var hlavicka = root.Element(JmhzPodaniNamespace + "hlavicka");
            if (hlavicka == null)
            {
                return;
            }

            string idPodani = DejText(hlavicka, JmhzPodaniNamespace, "idPodani");
            var typPodani = DejTypPodaniFormulare(DejText(hlavicka, JmhzPodaniNamespace, "typPodani"));
            string variabilniSymbol = DejText(hlavicka, JmhzPodaniNamespace, "variabilniSymbol");
            // A missing or unparsable formularePocetCelkem gives 0 employees.
            int pocetZamestnancu = DejInt(hlavicka, JmhzPodaniNamespace, "formularePocetCelkem") ?? 0;
            if (!string.IsNullOrWhiteSpace(idPodani))
            {
                Hlavicka.IdPodani = idPodani;
            }
            Hlavicka.TypPodani = typPodani;
            // The first pass stores the variable symbol even when it is empty; the second pass
            // below only overwrites it with a non-empty value.
            Hlavicka.VariabilniSymbol = variabilniSymbol;
            Hlavicka.PocetZamestnancu = pocetZamestnancu;
            var mesic = DejInt(hlavicka, JmhzPodaniNamespace, "mesic");
            var rok = DejInt(hlavicka, JmhzPodaniNamespace, "rok");
            // Month and year reach the form fields, the print period and the editors (as text). A
            // missing value keeps the period already on the form.
            if (mesic.HasValue)
            {
                this.mesic = mesic.Value;
                MesicTisku = mesic.Value;
                Mesic.Data = mesic.Value.ToString();
            }

            if (rok.HasValue)
            {
                this.rok = rok.Value;
                RokTisku = rok.Value;
                Rok.Data = rok.Value.ToString();
            }
            // Records the period the loaded person forms belong to; when the XML has no month or
            // year, this is the form's previous period.
            nactenyRokFormularuOsob = this.rok;
            nactenyMesicFormularuOsob = this.mesic;
            // Header values the XML carries are reapplied below after this call.
            NactiHlavickoveUdaje();
            if (!string.IsNullOrWhiteSpace(idPodani))
            {
                Hlavicka.IdPodani = idPodani;
            }
            Hlavicka.TypPodani = typPodani;
            if (!string.IsNullOrWhiteSpace(variabilniSymbol))
            {
                Hlavicka.VariabilniSymbol = variabilniSymbol;
            }
            Hlavicka.PocetZamestnancu = pocetZamestnancu;
            TypPodani.Data = Hlavicka.TypPodani;
            TypPodaniKod = DejTypPodaniKod(Hlavicka.TypPodani);
        }

        private void NactiJmhzSouhrn(XElement root)
        {
            // The summary is rebuilt on every import, so a document without a souhrn section
            // leaves an empty summary rather than old values.
            Souhrn = new SouhrnUdajeDto();
            var souhrn = root.Element(JmhzSouhrnNamespace + "souhrn");
            if (souhrn == null)
            {
                return;
            }

            var danUdajeMesic = souhrn.Element(JmhzSouhrnNamespace + "danUdajeMesic");
            Souhrn.DanUdajeMesic.DanZalohaPoSleve = DejDecimal(danUdajeMesic, JmhzSouhrnNamespace, "danZalohaPoSleve");
            // The bonus is stored as an absolute value, so an imported -1500 and 1500 both become
            // 1500.
            Souhrn.DanUdajeMesic.DanBonus = AbsolutniHodnota(DejDecimal(danUdajeMesic, JmhzSouhrnNamespace, "danBonus"));
            // Pokud je danUdajeRok pritomno vse, co potrebujeme je pretizit (aby je user nemusel vyplnovat) Pokud ne nechame rucni vyplneni
            var danUdajeRok = souhrn.Element(JmhzSouhrnNamespace + "danUdajeRok");
            if (danUdajeRok != null)
            {
                Souhrn.DanUdajeRok.ZahrnoutDoHlaseni = true;
                Souhrn.DanUdajeRok.DanPreplatek = DejDecimal(danUdajeRok, JmhzSouhrnNamespace, "danPreplatek");
                Souhrn.DanUdajeRok.DanBonusDoplatek = DejDecimal(danUdajeRok, JmhzSouhrnNamespace, "danBonusDoplatek");
            }
            else
            {
                NactiSouhrnUdajeRok();
                // The flag is set after NactiSouhrnUdajeRok, so the yearly block ends up excluded
                // from the filing whatever that call leaves in it.
                Souhrn.DanUdajeRok.ZahrnoutDoHlaseni = false;
            }

            var zamestnavatelUdajeRok = souhrn.Element(JmhzSouhrnNamespace + "zamestnavatelUdajeRok");
            if (zamestnavatelUdajeRok != null)
            {
                Souhrn.ZamestnavatelUdajeRok.FormaVlastnictvi = DejEnumInt<FormaVlastnictviEnum>(DejText(zamestnavatelUdajeRok, JmhzSouhrnNamespace, "formaVlastnictvi"));
                var zamestnavaniOzp = zamestnavatelUdajeRok.Element(JmhzSouhrnNamespace + "zamestnavaniOzp");
                Souhrn.ZamestnavatelUdajeRok.ZamestnavaniOzp.ZecPocetPrepRok = DejDecimal(zamestnavaniOzp, JmhzSouhrnNamespace, "zecPocetPrepRok");
                Souhrn.ZamestnavatelUdajeRok.ZamestnavaniOzp.ZecPocetPrepOzpRok = DejDecimal(zamestnavaniOzp, JmhzSouhrnNamespace, "zecPocetPrepOzpRok");
                Souhrn.ZamestnavatelUdajeRok.ZamestnavaniOzp.PodilZamZtp = DejDecimal(zamestnavaniOzp, JmhzSouhrnNamespace, "podilZamZtp");
                // A missing kolektivniSmlouvy wrapper gives null here, and then no agreements are
                // added; each present agreement element adds one entry.
                var kolektivniSmlouvy = zamestnavatelUdajeRok.Element(JmhzSouhrnNamespace + "kolektivniSmlouvy")?.Elements(JmhzSouhrnNamespace + "kolektivniSmlouva");
                if (kolektivniSmlouvy != null)
                {
                    foreach (var kolektivniSmlouvaElement in kolektivniSmlouvy)
                    {
                        Souhrn.ZamestnavatelUdajeRok.KolektivniSmlouvy.Add(new KolektivniSmlouvaDto()
                        {
                            TypKolektSmlouvy = DejEnumInt<TypKolektivniSmlouvyEnum>(DejText(kolektivniSmlouvaElement, JmhzSouhrnNamespace, "typKolektSmlouvy"))
                        });
                    }
                }
            }

            var specifickaSkutecnost = souhrn.Element(JmhzSouhrnNamespace + "specifickaSkutecnost");
            if (specifickaSkutecnost != null)
            {
                Souhrn.SpecifickaSkutecnost.Typ = DejText(specifickaSkutecnost, JmhzSouhrnNamespace, "typ");
                Souhrn.SpecifickaSkutecnost.Datum = DejDatum(specifickaSkutecnost, JmhzSouhrnNamespace, "datum");
            }
        }

        /// <summary>
        /// Rebuilds the insurance totals from the PVPOJ section; a missing section or subsection
        /// leaves the matching fields at their Soucet defaults.
        /// </summary>
        private void NactiJmhzPvpoj(XElement root)
        {
            Soucty = new Soucet();
            var pvpoj = root.Element(JmhzPvpojNamespace + "PVPOJ");

            var pojistne = pvpoj?.Element(JmhzPvpojNamespace + "pojistne");
            if (pojistne != null)
            {
                // Assessment bases of employer groups A, B and C are summed, with a missing group
                // counted as 0: A=100000, B absent, C=20000 gives 120000.
                Soucty.UhrnZakladu =
                    (DejDecimal(pojistne, JmhzPvpojNamespace, "zakladZamestnavateleA") ?? 0m) +
                    (DejDecimal(pojistne, JmhzPvpojNamespace, "zakladZamestnavateleB") ?? 0m) +
                    (DejDecimal(pojistne, JmhzPvpojNamespace, "zakladZamestnavateleC") ?? 0m);

                Soucty.VysePojistnehoZaZamestnavatele =
                    (DejDecimal(pojistne, JmhzPvpojNamespace, "pojistneZamestnavateleA") ?? 0m) +
                    (DejDecimal(pojistne, JmhzPvpojNamespace, "pojistneZamestnavateleB") ?? 0m) +
                    (DejDecimal(pojistne, JmhzPvpojNamespace, "pojistneZamestnavateleC") ?? 0m);

                Soucty.VysePojistnehoZaZamestnance = DejDecimal(pojistne, JmhzPvpojNamespace, "pojistneZamestnance") ?? 0m;
            }

            var slevaZamestnavatele = pvpoj?.Element(JmhzPvpojNamespace + "slevaZamestnavatele");
            if (slevaZamestnavatele != null)
            {
                Soucty.PocetPojistencuSeSlevou = DejInt(slevaZamestnavatele, JmhzPvpojNamespace, "pocetZamestnancu") ?? 0;
                Soucty.UhrnZakladuSeSlevou = DejDecimal(slevaZamestnavatele, JmhzPvpojNamespace, "uhrnVymerovacichZakladu") ?? 0m;
                // The minus applies to the nullable value before ?? 0m, so an absent discount
                // becomes 0 and pojistneSleva=5000 is stored as -5000.
                Soucty.CelkemSleva = -DejDecimal(slevaZamestnavatele, JmhzPvpojNamespace, "pojistneSleva") ?? 0m;
            }

            var slevyZamestnancu = pvpoj?.Element(JmhzPvpojNamespace + "slevyZamestnancu");
            if (slevyZamestnancu != null)
            {
                Soucty.PocetPojistencuSlevaDuchodce = DejInt(slevyZamestnancu, JmhzPvpojNamespace, "pocetZamestnancu") ?? 0;
                Soucty.UhrnZakladuSeSlevouDuchodce = DejDecimal(slevyZamestnancu, JmhzPvpojNamespace, "uhrnVymerovacichZakladu") ?? 0m;
                // Same sign rule as the employer discount: the imported amount is stored negated,
                // and an absent value becomes 0.
                Soucty.UhrnPojistnehSlevaDUchodce = -DejDecimal(slevyZamestnancu, JmhzPvpojNamespace, "pojistneSleva") ?? 0m;
            }
            Soucty.PocetPojistencu = FormulareBezPriznaku?.Count ?? 0;
        }

        /// <summary>
        /// Replaces the person forms with those in formulareOsob, one entry per formularOsoby
        /// element in document order. A missing container leaves an empty list, and both the
        /// insured count and the header's employee count follow the list size.
        /// </summary>
        private void NactiFormulareOsob(XElement root)
        {
            FormulareBezPriznaku.Clear();

            var formulareOsob = root.Element(JmhzPodaniNamespace + "formulareOsob");

            foreach (var formularOsoby in formulareOsob?.Elements(JmhzPodaniNamespace + "formularOsoby") ?? Enumerable.Empty<XElement>())
            {
                BezPriznakuDto vstup = NactiFormularOsoby(formularOsoby);
                FormulareBezPriznaku.Add(vstup);
            }
            Soucty.PocetPojistencu = FormulareBezPriznaku.Count;
            Hlavicka.PocetZamestnancu = FormulareBezPriznaku.Count;
        }

        /// <summary>
        /// Parses the person forms of a document into a new list without changing the form's own
        /// state; a document without formulareOsob yields an empty list.
        /// </summary>
        private List<BezPriznakuDto> NactiFormulareOsobProIdFormulare(XDocument dokument)
        {
            var formulareOsob = dokument?.Root?.Element(JmhzPodaniNamespace + "formulareOsob");
            if (formulareOsob == null)
            {
                return new List<BezPriznakuDto>();
            }

            return formulareOsob.Elements(JmhzPodaniNamespace + "formularOsoby")
                .Select(NactiFormularOsoby)
                .Where(x => x != null)
                .ToList();
        }

        /// <summary>
        /// Links imported person forms to employees in the database. One query loads every employee
        /// whose Oic or IDPPV is among the distinct normalised identifiers of the forms. Each form
        /// is then matched in memory. Matched forms get the employee's Oid, identification, end
        /// date and scenario. Nothing runs without forms, a session or any identifier.
        /// </summary>
        private void DoplnIdentifikaciFormularuOsobZErp()
        {
            if (FormulareBezPriznaku == null || FormulareBezPriznaku.Count == 0 || DatovyProstor?.Session == null)
            {
                return;
            }

            var ikMpsv = FormulareBezPriznaku
                .Select(x => NormalizujIdentifikator(x?.Identifikace?.IkMpsv))
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()
                .ToList();
            var idPpv = FormulareBezPriznaku
                .Select(x => NormalizujIdentifikator(x?.Identifikace?.IdPpv))
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()
                .ToList();

            if (ikMpsv.Count == 0 && idPpv.Count == 0)
            {
                return;
            }

            // The query compares the stored Oic and IDPPV values with the normalised identifiers;
            // NajdiZamestnanceProImport normalises both sides again before picking a match.
            var zamestnanci = DatovyProstor.Session.Query<Zamestnanec>()
                .Where(x =>
                    (x.Oic != null && ikMpsv.Contains(x.Oic)) ||
                    (x.IDPPV != null && idPpv.Contains(x.IDPPV)))
                .ToList();

            foreach (var formular in FormulareBezPriznaku)
            {
                var zamestnanec = NajdiZamestnanceProImport(zamestnanci, formular?.Identifikace);
                if (zamestnanec == null)
                {
                    continue;
                }

                formular.ZamestnanecOid = zamestnanec.Oid;
                DoplnIdentifikaciFormulareOsobyZErp(formular.Identifikace, zamestnanec);
                formular.DatumUkonceniPpv = zamestnanec.DatumUkonceni;
                // Forms read as OdlozenyPrijem keep that scenario; every other matched form gets
                // its scenario from the activity type the ERP data just set.
                if (formular.Scenar != ScenarFormulareOsobyEnum.OdlozenyPrijem)
                {
                    formular.Scenar = UrciScenarFormulareOsoby(formular.Identifikace?.DruhCinnosti);
                }
            }

            // The table is rebuilt after matching so it shows the ERP names and birth numbers
            // rather than only the imported ones.
            ObnovTabulkuPojistnePoImportu();
        }

        /// <summary>
        /// Picks one employee for a form, comparing normalised identifiers without regard to case.
        /// An employee matching both ikMpsv and idPpv comes first. Next comes the only employee
        /// with that idPpv, then the only one with that ikMpsv. An ambiguous or empty result gives
        /// null.
        /// </summary>
        private Zamestnanec NajdiZamestnanceProImport(
            List<Zamestnanec> zamestnanci,
            IdentifikaceBezPriznakuDto identifikace)
        {
            if (identifikace == null || zamestnanci == null || zamestnanci.Count == 0)
            {
                return null;
            }

            var ikMpsv = NormalizujIdentifikator(identifikace.IkMpsv);
            var idPpv = NormalizujIdentifikator(identifikace.IdPpv);

            if (!string.IsNullOrWhiteSpace(ikMpsv) && !string.IsNullOrWhiteSpace(idPpv))
            {
                // Example: two employees share ikMpsv X with PPV P1 and P2; a form with X and P2
                // picks the second, while a form carrying only X finds two candidates and is left
                // unmatched.
                var zamestnanec = zamestnanci.FirstOrDefault(x =>
                    string.Equals(NormalizujIdentifikator(x.Oic), ikMpsv, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(NormalizujIdentifikator(x.IDPPV), idPpv, StringComparison.OrdinalIgnoreCase));
                if (zamestnanec != null)
                {
                    return zamestnanec;
                }
            }

            if (!string.IsNullOrWhiteSpace(idPpv))
            {
                var zamPodlePpv = zamestnanci.Where(x => string.Equals(NormalizujIdentifikator(x.IDPPV), idPpv, StringComparison.OrdinalIgnoreCase)).ToList();
                if (zamPodlePpv.Count == 1)
                {
                    return zamPodlePpv[0];
                }
            }

            if (!string.IsNullOrWhiteSpace(ikMpsv))
            {
                var zamPodleIk = zamestnanci.Where(x => string.Equals(NormalizujIdentifikator(x.Oic), ikMpsv, StringComparison.OrdinalIgnoreCase)).ToList();
                if (zamPodleIk.Count == 1)
                {
                    return zamPodleIk[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Overwrites the form's identification with the employee's data. ikMpsv and idPpv are
        /// replaced only by non-empty ERP values, so imported identifiers survive when the employee
        /// has none. Names, birth number, birth and start dates and personal number are taken as
        /// they are, even when null.
        /// </summary>
        private void DoplnIdentifikaciFormulareOsobyZErp(IdentifikaceBezPriznakuDto identifikace, Zamestnanec zamestnanec)
        {
            identifikace.OsobniCislo = zamestnanec.OsobniCislo;

            if (!string.IsNullOrWhiteSpace(zamestnanec.Oic))
            {
                identifikace.IkMpsv = zamestnanec.Oic;
            }
            if (!string.IsNullOrWhiteSpace(zamestnanec.IDPPV))
            {
                identifikace.IdPpv = zamestnanec.IDPPV;
            }
            identifikace.Prijmeni = zamestnanec.Osoba?.Prijmeni;
            identifikace.Jmeno = zamestnanec.Osoba?.Jmeno;
            identifikace.RodneCislo = zamestnanec.Osoba?.RodneCislo;
            identifikace.DatumNarozeni = zamestnanec.Osoba?.DatumNarozeni;
            identifikace.DatumNastupu = zamestnanec.DatumNastupu;
            // The activity type is derived from the employee's gainful activity code and activity
            // order, replacing the value read from the XML.
            identifikace.DruhCinnosti = BLMzdy.UrciDruhPracovniCinnosti(zamestnanec.VydelecnaCinnost?.Kod, zamestnanec.PoradiCinnosti);
        }

        /// <summary>
        /// Shows the imported person forms in TabulkaPojistne, sorted by surname and then first
        /// name. Missing assessment bases and premiums show as 0. Update is called after replacing
        /// Data so the table redraws.
        /// </summary>
        private void ObnovTabulkuPojistnePoImportu()
        {
            if (TabulkaPojistne == null)
            {
                return;
            }

            var pohledPodleImportu = FormulareBezPriznaku
                .OrderBy(x => x.Identifikace?.Prijmeni)
                .ThenBy(x => x.Identifikace?.Jmeno)
                .Select(x => new
                {
                    Jmeno = x.Identifikace?.Jmeno,
                    Prijmeni = x.Identifikace?.Prijmeni,
                    RC = x.Identifikace?.RodneCislo,
                    DatumNarozeni = x.Identifikace?.DatumNarozeni,
                    ZakladSP = x.Pojisteni?.VymerovaciZaklad?.CastkaOdvodPojistneho ?? 0m,
                    PodnikSP = x.Pojisteni?.PojisteniZamestnavatel?.SocialniPojisteni ?? 0m,
                    ZamestnanecSP = x.Pojisteni?.PojisteniZamestnanec?.SocialniPojisteni ?? 0m
                })
                .ToList();

            TabulkaPojistne.Data = pohledPodleImportu;
            TabulkaPojistne.Update();
        }

        /// <summary>
        /// Builds one person form from its element: the form header first, then the scenario
        /// section. A bezPriznaku section returns at once. cinnostKS and odlozenyPrijem are both
        /// checked, and when both are present the later one sets the final scenario and overwrites
        /// shared fields. Without any of the three sections the form holds only header values.
        /// </summary>
        private BezPriznakuDto NactiFormularOsoby(XElement formularElement)
        {
            var formular = new BezPriznakuDto();
            var hlavicka = formularElement.Element(JmhzPodaniNamespace + "hlavicka");
            formular.IdFormulare = DejText(hlavicka, JmhzPodaniNamespace, "idFormulare");
            formular.TypFormulare = DejText(hlavicka, JmhzPodaniNamespace, "typFormulare");
            formular.PrimarniPpv = DejBool(hlavicka, JmhzPodaniNamespace, "primarniPpv");

            var bezPriznaku = formularElement.Element(JmhzFormNamespace + "bezPriznaku");
            if (bezPriznaku != null)
            {
                formular.Scenar = ScenarFormulareOsobyEnum.BezPriznaku;
                NactiIdentifikaci(formular, bezPriznaku.Element(JmhzFormNamespace + "identifikace"));
                NactiSouhrnDataZec(formular, bezPriznaku.Element(JmhzFormNamespace + "souhrnDataZec"));
                NactiPojisteni(formular, bezPriznaku.Element(JmhzFormNamespace + "pojisteni"));
                NactiVykonavanouPozici(formular, bezPriznaku.Element(JmhzFormNamespace + "vykonavanaPozice"));
                NactiPrubehZamestnani(formular, bezPriznaku.Element(JmhzFormNamespace + "prubehZamestnani"));
                NactiPrijem(formular, bezPriznaku.Element(JmhzFormNamespace + "prijem"));
                NactiMzdu(formular, bezPriznaku.Element(JmhzFormNamespace + "mzda"));
                return formular;
            }

            // This scenario reads no prubehZamestnani or mzda, unlike bezPriznaku.
            var cinnostKs = formularElement.Element(JmhzFormNamespace + "cinnostKS");
            if (cinnostKs != null)
            {
                formular.Scenar = ScenarFormulareOsobyEnum.CinnostKS;
                NactiIdentifikaci(formular, cinnostKs.Element(JmhzFormNamespace + "identifikace"));
                NactiSouhrnDataZec(formular, cinnostKs.Element(JmhzFormNamespace + "souhrnDataZec"));
                NactiPojisteni(formular, cinnostKs.Element(JmhzFormNamespace + "pojisteni"));
                NactiVykonavanouPozici(formular, cinnostKs.Element(JmhzFormNamespace + "vykonavanaPozice"));
                NactiPrijem(formular, cinnostKs.Element(JmhzFormNamespace + "prijem"));
            }

            var odlozenyPrijem = formularElement.Element(JmhzFormNamespace + "odlozenyPrijem");
            if (odlozenyPrijem != null)
            {
                // Only this scenario reads its own typ value, and its insurance goes through
                // NactiPojisteniOdlozenyPrijem instead of NactiPojisteni.
                formular.Scenar = ScenarFormulareOsobyEnum.OdlozenyPrijem;
                formular.TypOdlozenehoPrijmu = DejText(odlozenyPrijem, JmhzFormNamespace, "typ");
                NactiIdentifikaci(formular, odlozenyPrijem.Element(JmhzFormNamespace + "identifikace"));
                NactiSouhrnDataZec(formular, odlozenyPrijem.Element(JmhzFormNamespace + "souhrnDataZec"));
                NactiPojisteniOdlozenyPrijem(formular, odlozenyPrijem.Element(JmhzFormNamespace + "pojisteni"));
                NactiPrijem(formular, odlozenyPrijem.Element(JmhzFormNamespace + "prijem"));
            }

            return formular;
        }

        /// <summary>
        /// Copies identifiers, names, dates and activity type into the form's existing Identifikace
        /// object; a missing element leaves it unchanged. The birth number is not read here; in
        /// this document it is set by DoplnIdentifikaciFormulareOsobyZErp.
        /// </summary>
        private void NactiIdentifikaci(BezPriznakuDto formular, XElement identifikace)
        {
            if (identifikace == null)
            {
                return;
            }

            formular.Identifikace.IkMpsv = DejText(identifikace, JmhzFormNamespace, "ikMpsv");
            formular.Identifikace.IdPpv = DejText(identifikace, JmhzFormNamespace, "idPpv");
            formular.Identifikace.Prijmeni = DejText(identifikace, JmhzFormNamespace, "prijmeni");
            formular.Identifikace.Jmeno = DejText(identifikace, JmhzFormNamespace, "jmeno");
            formular.Identifikace.DatumNarozeni = DejDatum(identifikace, JmhzFormNamespace, "datumNarozeni");
            formular.Identifikace.DatumNastupu = DejDatum(identifikace, JmhzFormNamespace, "datumNastupu");
            formular.Identifikace.DruhCinnosti = DejText(identifikace, JmhzFormNamespace, "druhCinnosti");
        }
    }
}
