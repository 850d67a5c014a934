/*
 * Builds the annual tax-relief parts of a form from an employee's yearly card and tax-relief
 * entries, and turns them into readable text. VytvorRocniZvyhodneniNaDeti produces a list of
 * children with 12-character month masks. VytvorRocniSlevuNaPartnera takes that result, keeps the
 * children under three, and caps the partner relief months by them. Month logic reads the shared
 * field rok, and the evaluated calendar year is rok minus one. The rest of the file covers text
 * helpers that collapse month masks into ranges, a person key and priority for choosing a primary
 * record, and assembly of an ELDP list with a fallback single entry.
 */
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

#nullable disable

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        private SlevaNaPartneraRocniBezPriznakuDto VytvorRocniSlevuNaPartnera(ZamestnanecRok rocniKarta, List<ZamestnanecSlevaNaDani> slevyNaDaniZaRok, Zamestnanec zamestnanec, ZvyhodneniNaDetiRocniBezPriznakuDto rocniZvyhodneniNaDeti)
        {
            SlevaNaPartneraRocniBezPriznakuDto vysledek = new SlevaNaPartneraRocniBezPriznakuDto();

            // With no card, a zero SND_manzelka amount or no employee, the empty result is
            // returned, so it has no partner and no partner text.
            if (rocniKarta == null || rocniKarta.SND_manzelka == decimal.Zero || zamestnanec == null)
            {
                return vysledek;
            }

            // Only children under three in at least one month of the evaluated year are kept; a
            // null child-benefit result or child list gives an empty list.
            List<OsobaJmhzBezPriznakuDto> deti = rocniZvyhodneniNaDeti?.VyzivovaneDeti?
                .Select(x => x?.Dite)
                .Where(x => x != null)
                .Where(JeDiteProRocniSlevuNaPartnera)
                .ToList() ?? new List<OsobaJmhzBezPriznakuDto>();

            int? pocetMesicuSlevyNaPartnera = VypocitejPocetMesicuSlevyNaPartnera(slevyNaDaniZaRok, rocniKarta.SND_manzelka);
            int pocetMesicuSlevyNaPartneraDleDeti = VypocitejPocetMesicuSlevyNaPartneraDleDeti(deti);

            // The children's months cap the relief months only when there is at least one, e.g. 12
            // relief months and 5 months with a child under three give 5; with no such child the
            // relief count stands, even when it is null.
            if (pocetMesicuSlevyNaPartneraDleDeti > 0)
            {
                pocetMesicuSlevyNaPartnera = pocetMesicuSlevyNaPartnera.HasValue
                    ? Math.Min(pocetMesicuSlevyNaPartnera.Value, pocetMesicuSlevyNaPartneraDleDeti)
                    : pocetMesicuSlevyNaPartneraDleDeti;
            }

            // Partner identity comes from the employee's Manzelka fields; PrukazZtpp is always
            // false here.
            PartnerRocniBezPriznakuDto partner = new PartnerRocniBezPriznakuDto
            {
                PartnerUdaje = new OsobaJmhzBezPriznakuDto
                {
                    Jmeno = zamestnanec.ManzelkaJmeno,
                    Prijmeni = zamestnanec.ManzelkaPrijmeni,
                    RodneCislo = zamestnanec.ManzelkaRodneCislo
                },
                PrukazZtpp = false,
                SlevaPocetMesicu = pocetMesicuSlevyNaPartnera
            };

            foreach (OsobaJmhzBezPriznakuDto dite in deti)
            {
                partner.Deti.Add(dite);
            }

            vysledek.Partneri.Add(partner);
            // Each partner's text goes on its own line; here there is only ever one partner.
            vysledek.PartneriText = SestavTextOsob(vysledek.Partneri.Select(SestavTextPartnera), Environment.NewLine);

            return vysledek;
        }

        private bool JeDiteProRocniSlevuNaPartnera(OsobaJmhzBezPriznakuDto dite)
        {
            // A child qualifies when any of the 12 month flags is set.
            bool[] mesice = VypocitejMesiceDiteDoTriLetVRocnimObdobi(dite);

            return mesice.Any(x => x);
        }

        private int VypocitejPocetMesicuSlevyNaPartneraDleDeti(IEnumerable<OsobaJmhzBezPriznakuDto> deti)
        {
            // Flags are ORed across children, so months covered by two children count once; e.g.
            // months 1-3 and 2-6 give 6.
            bool[] souhrn = new bool[12];

            foreach (OsobaJmhzBezPriznakuDto dite in deti ?? Enumerable.Empty<OsobaJmhzBezPriznakuDto>())
            {
                bool[] mesice = VypocitejMesiceDiteDoTriLetVRocnimObdobi(dite);

                for (int indexMesice = 0; indexMesice < souhrn.Length; indexMesice++)
                {
                    souhrn[indexMesice] = souhrn[indexMesice] || mesice[indexMesice];
                }
            }

            return souhrn.Count(x => x);
        }

        private bool[] VypocitejMesiceDiteDoTriLetVRocnimObdobi(OsobaJmhzBezPriznakuDto dite)
        {
            bool[] mesice = new bool[12];
            // With no usable birth date, all 12 flags stay false and the child never counts.
            DateTime? datumNarozeni = DejDatumNarozeniDite(dite);

            if (!datumNarozeni.HasValue)
            {
                return mesice;
            }

            // The third birthday itself is exclusive: a month counts only if the child is born
            // and still under three on its first day. Born 15.3.2021 gives 15.3.2024, so for
            // year 2024 months January to March count (three months).
            DateTime datumTretihoRoku = datumNarozeni.Value.Date.AddYears(3);
            // Months are checked in the year before rok, not in rok itself.
            int rokVyuctu = this.rok - 1;

            for (int mesic = 1; mesic <= 12; mesic++)
            {
                DateTime prvniDenMesice = new DateTime(rokVyuctu, mesic, 1);
                // A month also needs the child to be born on or before its first day, so a child
                // born 15.3.2024 counts from April 2024.
                mesice[mesic - 1] = datumTretihoRoku > prvniDenMesice && datumNarozeni.Value.Date <= prvniDenMesice;
            }

            return mesice;
        }

        private DateTime? DejDatumNarozeniDite(OsobaJmhzBezPriznakuDto dite)
        {
            // An explicit DatumNarozeni takes precedence over RodneCislo parsing.
            if (dite?.DatumNarozeni.HasValue == true)
            {
                return dite.DatumNarozeni.Value.Date;
            }

            // Non-digit characters are dropped first, so "210315/1234" becomes "2103151234"; fewer
            // than six digits give null.
            string rodneCislo = new string((dite?.RodneCislo ?? string.Empty).Where(char.IsDigit).ToArray());

            if (rodneCislo.Length < 6)
            {
                return null;
            }

            if (!int.TryParse(rodneCislo.Substring(0, 2), out int rok)
                || !int.TryParse(rodneCislo.Substring(2, 2), out int mesic)
                || !int.TryParse(rodneCislo.Substring(4, 2), out int den))
            {
                return null;
            }

            // The month part has 70, 50 or 20 subtracted when it exceeds that value, checked from
            // the largest down, so "55" becomes 5 and "73" becomes 3.
            if (mesic > 70)
            {
                mesic -= 70;
            }
            else if (mesic > 50)
            {
                mesic -= 50;
            }
            else if (mesic > 20)
            {
                mesic -= 20;
            }

            // Two-digit years up to the last two digits of rok go to the 2000s, others to the
            // 1900s; with rok 2025, "21" gives 2021 and "30" gives 1930.
            int rokVRodnemCisle = rok <= this.rok % 100 ? 2000 + rok : 1900 + rok;

            // Impossible dates such as day 31 in April or month 0 make the DateTime constructor
            // throw, and that is reported as null.
            try
            {
                return new DateTime(rokVRodnemCisle, mesic, den);
            }
            catch
            {
                return null;
            }
        }

        private int? VypocitejPocetMesicuSlevyNaPartnera(IEnumerable<ZamestnanecSlevaNaDani> slevyNaDaniZaRok, decimal castkaSlevy)
        {
            bool[] mesice = new bool[12];

            foreach (ZamestnanecSlevaNaDani slevaNaDani in slevyNaDaniZaRok ?? Enumerable.Empty<ZamestnanecSlevaNaDani>())
            {
                // Only entries whose trimmed DruhSlevy.Kod equals "2" are counted.
                if (!string.Equals(slevaNaDani.DruhSlevy?.Kod?.Trim(), "2", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // A MesicOd of zero or less means January and a MesicDO of zero or less means
                // December, so an entry without bounds covers the whole year.
                int poMesic = Math.Max(1, slevaNaDani.MesicOd <= 0 ? 1 : slevaNaDani.MesicOd);
                int doMesic = Math.Min(12, slevaNaDani.MesicDO <= 0 ? 12 : slevaNaDani.MesicDO);

                for (int mesic = poMesic; mesic <= doMesic; mesic++)
                {
                    mesice[mesic - 1] = true;
                }
            }

            // Overlapping entries are merged through the month flags, so months 1-6 and 4-9 give
            // 9, not 12.
            int pocetMesicu = mesice.Count(x => x);

            if (pocetMesicu > 0)
            {
                return pocetMesicu;
            }

            if (castkaSlevy == decimal.Zero)
            {
                return null;
            }

            // Without matching entries, the count is derived from the amount: its absolute value
            // divided by 2070, rounded away from zero and clamped to 1-12; e.g. 6210 gives 3, and
            // 500 gives 1 because 0 is raised to 1.
            return Math.Max(1, Math.Min(12, (int)Math.Round(Math.Abs(castkaSlevy) / 2070m, MidpointRounding.AwayFromZero)));
        }

        private string SestavTextPartnera(PartnerRocniBezPriznakuDto partner)
        {
            if (partner == null)
            {
                return null;
            }

            string textUdaju = SestavTextOsoby(partner.PartnerUdaje);
            string textDeti = SestavTextOsob(partner.Deti.Select(SestavTextOsoby), "; ");
            // The month count is shown as "mesicu N"; null counts are omitted.
            string textMesicuSlevy = partner.SlevaPocetMesicu.HasValue ? $"mesicu {partner.SlevaPocetMesicu.Value}" : null;

            // Blank parts are skipped, giving e.g. "name (RodneCislo), mesicu 3, child1; child2".
            return string.Join(", ", new[] { textUdaju, textMesicuSlevy, textDeti }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        private ZvyhodneniNaDetiRocniBezPriznakuDto VytvorRocniZvyhodneniNaDeti(List<ZamestnanecSlevaNaDani> slevyNaDaniZaRok, Zamestnanec zamestnanec)
        {
            ZvyhodneniNaDetiRocniBezPriznakuDto vysledek = new ZvyhodneniNaDetiRocniBezPriznakuDto
            {
                VyzivujeJinaOsoba = zamestnanec?.VyzivujeTytezDetiVeSpolecneDomacnosti ?? false
            };

            if (vysledek.VyzivujeJinaOsoba)
            {
                JinaOsobaRocniBezPriznakuDto jinaOsobaProManzelku = new JinaOsobaRocniBezPriznakuDto
                {
                    Osoba = new OsobaJmhzBezPriznakuDto
                    {
                        Jmeno = zamestnanec.ManzelkaJmeno,
                        Prijmeni = zamestnanec.ManzelkaPrijmeni,
                        RodneCislo = zamestnanec.ManzelkaRodneCislo
                    },
                    MesiceVyzivovani = "AAAAAAAAAAAA"
                };

                // The other person is added only if at least one of name, surname or RodneCislo is
                // filled in.
                if (!string.IsNullOrWhiteSpace(jinaOsobaProManzelku.Osoba.Jmeno) || !string.IsNullOrWhiteSpace(jinaOsobaProManzelku.Osoba.Prijmeni) || !string.IsNullOrWhiteSpace(jinaOsobaProManzelku.Osoba.RodneCislo))
                {
                    vysledek.JineOsoby.Add(jinaOsobaProManzelku);
                }
            }

            // Entries whose code starts with "3" are grouped by trimmed name, surname, date part
            // of the birth date and trimmed RodneCislo, so several period rows for one child build
            // one mask.
            foreach (IGrouping<(string Jmeno, string Prijmeni, DateTime? DatumNarozeni, string RodneCislo), ZamestnanecSlevaNaDani> skupinaDlouhodobe in
                     (slevyNaDaniZaRok ?? new List<ZamestnanecSlevaNaDani>())
                     .Where(x => x.DruhSlevy != null && !string.IsNullOrWhiteSpace(x.DruhSlevy.Kod) && x.DruhSlevy.Kod.StartsWith("3", StringComparison.OrdinalIgnoreCase))
                     .ToList()
                     .GroupBy(x => ((x.Jmeno ?? string.Empty).Trim(), (x.Prijmeni ?? string.Empty).Trim(), x.DatumNarozeni?.Date, (x.RodneCislo ?? string.Empty).Trim())))
            {
                // Each group starts as 12 'N' characters, one per month, January first.
                char[] mesice = Enumerable.Repeat('N', 12).ToArray();

                foreach (ZamestnanecSlevaNaDani slevaNaDani in skupinaDlouhodobe)
                {
                    // The first character of PrevedPoradiVyhodneniDite's result marks the months;
                    // an empty result yields '\0', which is turned into 'N'.
                    char hodnota = PrevedPoradiVyhodneniDite(slevaNaDani.DruhSlevy?.Kod).FirstOrDefault();

                    if (hodnota == '\0')
                    {
                        hodnota = 'N';
                    }

                    // Later entries in input order overwrite earlier ones on overlapping months,
                    // and a MesicDO of zero or less runs to December.
                    int poMesic = Math.Max(1, slevaNaDani.MesicOd);
                    int doMesic = Math.Min(12, slevaNaDani.MesicDO <= 0 ? 12 : slevaNaDani.MesicDO);

                    for (int mesic = poMesic; mesic <= doMesic; mesic++)
                    {
                        mesice[mesic - 1] = hodnota;
                    }
                }

                VyzivovaneDiteRocniBezPriznakuDto vyzivovaneDite = new VyzivovaneDiteRocniBezPriznakuDto
                {
                    Dite = new OsobaJmhzBezPriznakuDto
                    {
                        Jmeno = skupinaDlouhodobe.Key.Jmeno,
                        Prijmeni = skupinaDlouhodobe.Key.Prijmeni,
                        DatumNarozeni = skupinaDlouhodobe.Key.DatumNarozeni,
                        RodneCislo = skupinaDlouhodobe.Key.RodneCislo
                    },
                    PrukazZtpp = "NNNNNNNNNNNN",
                    Poradi = new string(mesice)
                };

                vysledek.VyzivovaneDeti.Add(vyzivovaneDite);
            }

            // Texts are built after the lists are complete, one person per line.
            vysledek.JineOsobyText = SestavTextOsob(vysledek.JineOsoby.Select(SestavTextRocniJineOsoby), Environment.NewLine);
            vysledek.VyzivovaneDetiText = SestavTextOsob(vysledek.VyzivovaneDeti.Select(SestavTextRocniVyzivovanehoDite), Environment.NewLine);

            return vysledek;
        }

        private decimal? NullPokudNula(decimal hodnota)
        {
            // Zero maps to null, so zero amounts can be left out of the output.
            return hodnota == decimal.Zero ? null : hodnota;
        }

        private decimal SectiMesicniSlevuNaDani(IEnumerable<ZamestnanecSlevaNaDani> slevy, int mesic, string kod)
        {
            if (slevy == null || string.IsNullOrWhiteSpace(kod))
            {
                return decimal.Zero;
            }

            // An entry counts for a month only when MesicOd and MesicDO both enclose it, so a
            // MesicDO of zero excludes it, unlike the annual counts above. Each adds one twelfth
            // of Castka, e.g. 24000 adds 2000.
            return slevy
                .Where(x => x.DruhSlevy != null
                    && string.Equals(x.DruhSlevy.Kod?.Trim(), kod, StringComparison.OrdinalIgnoreCase)
                    && x.MesicOd <= mesic
                    && x.MesicDO >= mesic)
                .Sum(x => x.Castka / 12m);
        }

        private string SestavTextRocniJineOsoby(JinaOsobaRocniBezPriznakuDto osoba)
        {
            if (osoba == null)
            {
                return null;
            }

            string textOsoby = SestavTextOsoby(osoba.Osoba);
            // The maintenance mask is listed as ranges only, without the letter.
            string textMesicu = SestavPopisMesicoveMasky(osoba.MesiceVyzivovani, "měsíce", false);

            return string.Join(", ", new[] { textOsoby, textMesicu }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        private string SestavTextRocniVyzivovanehoDite(VyzivovaneDiteRocniBezPriznakuDto dite)
        {
            if (dite == null)
            {
                return null;
            }

            string textOsoby = SestavTextOsoby(dite.Dite);
            // Order is listed with its value per range, while ZTP/P shows ranges only.
            string textPoradi = SestavPopisMesicoveMasky(dite.Poradi, "pořadí", true);
            string textZtpp = SestavPopisMesicoveMasky(dite.PrukazZtpp, "ZTP/P", false);

            return string.Join(", ", new[] { textOsoby, textPoradi, textZtpp }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        private static string SestavPopisMesicoveMasky(string maska, string popisek, bool uvadetHodnotu)
        {
            if (string.IsNullOrWhiteSpace(maska))
            {
                return null;
            }

            // A mask made only of empty values yields no ranges and so no text.
            List<string> useky = SestavUsekyMesicoveMasky(maska.Trim(), uvadetHodnotu).ToList();

            if (useky.Count == 0)
            {
                return null;
            }

            return $"{popisek} {string.Join("; ", useky)}";
        }

        private static IEnumerable<string> SestavUsekyMesicoveMasky(string maska, bool uvadetHodnotu)
        {
            if (string.IsNullOrWhiteSpace(maska))
            {
                yield break;
            }

            // Upper-casing makes 'n' count as an empty value.
            char[] hodnoty = maska.Trim().ToUpperInvariant().ToCharArray();
            int zacatek = 0;
            char hodnota = hodnoty[0];

            // The loop runs one step past the end so that the last run is emitted. E.g.
            // "NN11122NNNNN" gives "3-5: 1" and "6-7: 2", with N runs skipped.
            for (int index = 1; index <= hodnoty.Length; index++)
            {
                if (index < hodnoty.Length && hodnoty[index] == hodnota)
                {
                    continue;
                }

                if (!JePrazdnaMesicovaHodnota(hodnota))
                {
                    // A single-month run is printed as one number, otherwise as first-last with
                    // 1-based months.
                    string rozsah = zacatek == index - 1
                        ? $"{zacatek + 1}"
                        : $"{zacatek + 1}-{index}";

                    yield return uvadetHodnotu ? $"{rozsah}: {hodnota}" : rozsah;
                }

                if (index < hodnoty.Length)
                {
                    zacatek = index;
                    hodnota = hodnoty[index];
                }
            }
        }

        private static bool JePrazdnaMesicovaHodnota(char hodnota)
        {
            // Whitespace, 'N', '0' and '-' all mean no value for the month.
            return char.IsWhiteSpace(hodnota) || hodnota == 'N' || hodnota == '0' || hodnota == '-';
        }

        private string SestavTextOsoby(OsobaJmhzBezPriznakuDto osoba)
        {
            if (osoba == null)
            {
                return null;
            }

            string jmeno = string.Join(" ", new[] { osoba.Jmeno, osoba.Prijmeni }.Where(x => !string.IsNullOrWhiteSpace(x)));

            // RodneCislo in parentheses wins over the birth date, which is used only when
            // RodneCislo is blank.
            if (!string.IsNullOrWhiteSpace(osoba.RodneCislo))
            {
                return $"{jmeno} ({osoba.RodneCislo})";
            }

            if (osoba.DatumNarozeni.HasValue)
            {
                return $"{jmeno} ({osoba.DatumNarozeni.Value:dd.MM.yyyy})";
            }

            return jmeno;
        }

        /// <summary>
        /// Monthly counterpart of the annual child text: order is a plain string and ZTP/P is a
        /// flag, so no month ranges are built.
        /// </summary>
        private string SestavTextVyzivovanehoDite(VyzivovaneDiteJmhzBezPriznakuDto dite)
        {
            if (dite == null)
            {
                return null;
            }

            string textOsoby = SestavTextOsoby(dite.Dite);
            string textPoradi = string.IsNullOrWhiteSpace(dite.Poradi) ? null : $"pořadí {dite.Poradi}";
            string textZtpp = dite.PrukazZtpp ? "ZTP/P" : null;

            return string.Join(", ", new[] { textOsoby, textPoradi, textZtpp }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        private string VratKlicOsobyProPrimarniPpv(BezPriznakuDto formular)
        {
            // A filled IkMpsv alone identifies the person as "IK:<value>".
            if (!string.IsNullOrWhiteSpace(formular?.Identifikace?.IkMpsv))
            {
                return $"IK:{formular.Identifikace.IkMpsv}";
            }

            // Otherwise the key is "surname|name|yyyy-MM-dd" with trimmed parts and empty strings
            // for missing ones, so two records match only if all three agree.
            return string.Join(
                "|",
                formular?.Identifikace?.Prijmeni?.Trim() ?? string.Empty,
                formular?.Identifikace?.Jmeno?.Trim() ?? string.Empty,
                formular?.Identifikace?.DatumNarozeni?.Date.ToString("yyyy-MM-dd") ?? string.Empty);
        }

        /// <summary>
        /// Returns 0 for codes 1-9, 1 for a single letter A-J, 2 for the listed letter codes and 3
        /// for anything else, including null; the groups do not overlap, so check order does not
        /// change the result.
        /// </summary>
        private int VratPriorituPrimarnihoPpv(BezPriznakuDto formular)
        {
            string druhCinnosti = formular?.Identifikace?.DruhCinnosti;

            if (JePracovniPomer(druhCinnosti))
            {
                return 0;
            }

            if (JeDpc(druhCinnosti))
            {
                return 1;
            }

            if (JeDpp(druhCinnosti))
            {
                return 2;
            }

            return 3;
        }

        private bool JePracovniPomer(string druhCinnosti)
        {
            // int.TryParse accepts forms such as "05", which therefore count as 5.
            return int.TryParse(druhCinnosti, out int kod)
                   && kod >= 1
                   && kod <= 9;
        }

        private bool JeDpc(string druhCinnosti)
        {
            // The check is case-sensitive, so lower-case letters fall through to the next tests.
            return !string.IsNullOrWhiteSpace(druhCinnosti)
                   && druhCinnosti.Length == 1
                   && druhCinnosti[0] >= 'A'
                   && druhCinnosti[0] <= 'J';
        }

        private bool JeDpp(string druhCinnosti)
        {
            if (string.IsNullOrWhiteSpace(druhCinnosti))
            {
                return false;
            }

            // Exact, case-sensitive match against the listed codes.
            return new[] { "T", "U", "V", "W", "X", "Y", "Z", "ZA", "ZB", "ZC" }.Contains(druhCinnosti);
        }

        private EldpSeznamBezPriznakuDto VytvorEldpSeznam(MesicniEldpUdajeDto mesicniEldp)
        {
            EldpSeznamBezPriznakuDto vysledek = new EldpSeznamBezPriznakuDto();

            // Null items are dropped from the supplied ELDP list.
            if (mesicniEldp?.Eldp?.Any() == true)
            {
                vysledek.Eldp = mesicniEldp.Eldp
                    .Where(x => x != null)
                    .ToList();
            }

            // When no item is left, one entry is built from the top-level fields of mesicniEldp,
            // with VylouceneDnyDetail passed through ZkopirujVylouceneDnyDetail.
            if (!vysledek.Eldp.Any() && mesicniEldp != null)
            {
                vysledek.Eldp.Add(new EldpBezPriznakuDto
                {
                    Kod = mesicniEldp.Kod,
                    PlatnostOd = mesicniEldp.PlatnostOd,
                    PlatnostDo = mesicniEldp.PlatnostDo,
                    PocetDnu = mesicniEldp.PocetDnu,
                    VymerovaciZaklad = mesicniEldp.VymerovaciZaklad,
                    VylouceneDny = mesicniEldp.VylouceneDny,
                    VylouceneDnyDetail = ZkopirujVylouceneDnyDetail(mesicniEldp.VylouceneDnyDetail),
                    OdecitaneDny = mesicniEldp.OdecitaneDny
                });
            }

            // AktualniEldp is the first entry, or a new empty one when mesicniEldp is null and
            // nothing was added, so callers never get null here.
            vysledek.AktualniEldp = vysledek.Eldp.FirstOrDefault() ?? new EldpBezPriznakuDto();

            return vysledek;
        }
    }
}
