/*
 * Builds the annual-totals part of a monthly employee report, either from one employee-year's
 * payroll data or by merging several existing summaries into one. VytvorRocniUhrny reads the
 * annual card, the year's wage components, payroll-sheet rows and tax discounts, and fills amounts
 * and the annual-settlement result. Flags passed by the caller decide which sections it fills.
 * VytvorSouhrnneRocniUhrny and the Vyber helpers merge several summaries by summing amounts,
 * OR-ing flags and picking one child-benefit or partner-discount object. When picking, they prefer
 * the primary summary's object. SectiSouhrnneCastky decides whether a summed total of zero is
 * reported as null or kept as 0.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Merges the annual totals of all summaries into a new DTO. Amounts are summed over the
        /// summaries that have annual totals, and each boolean is true if any summary has it set.
        /// The primary summary is not added in; it only decides which partner-discount and
        /// child-benefit objects win when several qualify. A null primary is replaced by an empty
        /// DTO, so those pickers simply keep the list order.
        /// </summary>
        private RocniUhrnyBezPriznakuDto VytvorSouhrnneRocniUhrny(SouhrnDataZecBezPriznakuDto primarniSouhrn, List<SouhrnDataZecBezPriznakuDto> souhrny)
        {

            var souhrnneRocniUhrny = primarniSouhrn?.RocniUhrny ?? new RocniUhrnyBezPriznakuDto();
            var rocniUhrnyData = souhrny
                .Select(x => x.RocniUhrny)
                .Where(x => x != null)
                .ToList();

            return new RocniUhrnyBezPriznakuDto
            {
                PrijemSrazkDanZvlSazba = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.PrijemSrazkDanZvlSazba)),
                DanSrazenaZvlSazba = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.DanSrazenaZvlSazba)),
                PrijemZdanitelnyCelkem = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.PrijemZdanitelnyCelkem)),
                PrijemZdanitelnyDoplatek = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.PrijemZdanitelnyDoplatek)),
                ZalohaPrijmy = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.ZalohaPrijmy)),
                ZalohaDoplatky = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.ZalohaDoplatky)),
                RocniZuctovaniZadost = rocniUhrnyData.Any(x => x.RocniZuctovaniZadost),
                RocniZuctovaniZadostVyplnena = rocniUhrnyData.Any(x => x.RocniZuctovaniZadostVyplnena),
                RocniZuctovaniProvedeno = rocniUhrnyData.Any(x => x.RocniZuctovaniProvedeno),
                VysledekRocnihoZuctovani = new VysledekRocnihoZuctovaniBezPriznakuDto
                {
                    PreplatekRok = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.VysledekRocnihoZuctovani?.PreplatekRok), false),
                    DanPreplatekRok = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.VysledekRocnihoZuctovani?.DanPreplatekRok), false),
                    DanBonusPreplatekRok = SectiSouhrnneCastky(rocniUhrnyData.Select(x => x.VysledekRocnihoZuctovani?.DanBonusPreplatekRok), false),
                    UplatnenaSlevaNaPartnera = rocniUhrnyData.Any(x => x.VysledekRocnihoZuctovani?.UplatnenaSlevaNaPartnera == true),
                    SlevaNaPartnera = VyberSlevuNaPartnera(souhrnneRocniUhrny, rocniUhrnyData),
                    UplatnenoZvyhodneniNaDeti = rocniUhrnyData.Any(x => x.VysledekRocnihoZuctovani?.UplatnenoZvyhodneniNaDeti == true),
                    ZvyhodneniNaDeti = VyberRocniZvyhodneniNaDeti(souhrnneRocniUhrny, rocniUhrnyData)
                }
            };

        }

        /// <summary>
        /// Returns the first monthly child-benefit object that actually claims something, moving
        /// the primary summary's object to the front. Because OrderByDescending is stable, the
        /// other candidates keep their original order. If nothing qualifies, the result is an empty
        /// DTO rather than null.
        /// </summary>
        private ZvyhodneniDetiMesicBezPriznakuDto VyberZvyhodneniDetiMesic(SouhrnDataZecBezPriznakuDto primarniSouhrn, List<SouhrnDataZecBezPriznakuDto> souhrny)
        {
            return souhrny
                .Select(x => x.ProhlaseniPoplatnikaDane?.ZvyhodneniDetiMesic)
                .OrderByDescending(x => x == primarniSouhrn?.ProhlaseniPoplatnikaDane?.ZvyhodneniDetiMesic)
                .FirstOrDefault(MaMesicniZvyhodneniDeti) ?? new ZvyhodneniDetiMesicBezPriznakuDto();
        }

        /// <summary>
        /// An object qualifies if another person provides for the children, or if it lists other
        /// persons or supported children. A null object never qualifies.
        /// </summary>
        private bool MaMesicniZvyhodneniDeti(ZvyhodneniDetiMesicBezPriznakuDto zvyhodneni)
        {
            return zvyhodneni?.VyzivujeJinaOsoba == true ||
                zvyhodneni?.JineOsoby?.Any() == true ||
                zvyhodneni?.VyzivovaneDeti?.Any() == true;
        }

        /// <summary>
        /// Picks the partner discount to report, preferring the primary's. A candidate counts only
        /// if it has a positive RZD_slevamanzelka or RZD_vyzivovaneDite equal to "A". Null
        /// candidates fail both tests.
        /// </summary>
        private SlevaNaPartneraRocniBezPriznakuDto VyberSlevuNaPartnera(RocniUhrnyBezPriznakuDto primarniRocniUhrny, List<RocniUhrnyBezPriznakuDto> rocniUhrny)
        {
            return rocniUhrny
                .Select(x => x.VysledekRocnihoZuctovani?.SlevaNaPartnera)
                .OrderByDescending(x => x == primarniRocniUhrny?.VysledekRocnihoZuctovani?.SlevaNaPartnera)
                .FirstOrDefault(x => x?.RZD_slevamanzelka > 0 || x?.RZD_vyzivovaneDite == "A") ?? new SlevaNaPartneraRocniBezPriznakuDto();
        }

        /// <summary>
        /// Annual counterpart of VyberZvyhodneniDetiMesic. It uses the same stable preference for
        /// the primary's object and the same empty-DTO fallback.
        /// </summary>
        private ZvyhodneniNaDetiRocniBezPriznakuDto VyberRocniZvyhodneniNaDeti(RocniUhrnyBezPriznakuDto primarniRocniUhrny, List<RocniUhrnyBezPriznakuDto> rocniUhrny)
        {
            return rocniUhrny
                .Select(x => x.VysledekRocnihoZuctovani?.ZvyhodneniNaDeti)
                .OrderByDescending(x => x == primarniRocniUhrny?.VysledekRocnihoZuctovani?.ZvyhodneniNaDeti)
                .FirstOrDefault(MaRocniZvyhodneniNaDeti) ?? new ZvyhodneniNaDetiRocniBezPriznakuDto();
        }

        private bool MaRocniZvyhodneniNaDeti(ZvyhodneniNaDetiRocniBezPriznakuDto zvyhodneni)
        {
            return zvyhodneni?.VyzivujeJinaOsoba == true ||
                zvyhodneni?.JineOsoby?.Any() == true ||
                zvyhodneni?.VyzivovaneDeti?.Any() == true;
        }

        /// <summary>
        /// Null inputs are ignored. If every value is null, or the sequence is empty or null, the
        /// result is null whatever the flag. Otherwise the values are summed, and a zero sum
        /// becomes null only when nullPokudNula is true. For example, [null, 3, -3] gives null by
        /// default and 0 with false.
        /// </summary>
        private decimal? SectiSouhrnneCastky(IEnumerable<decimal?> castky, bool nullPokudNula = true)
        {
            var hodnoty = (castky ?? Enumerable.Empty<decimal?>()).Where(x => x.HasValue).Select(x => x.Value).ToList();
            if (!hodnoty.Any())
            {
                return null;
            }

            var suma = hodnoty.Sum();
            return !nullPokudNula || suma != decimal.Zero ? suma : (decimal?)null;
        }

        /// <summary>
        /// The match ignores case, so "3A" and "3a" both give "1". A null code is treated as empty
        /// and falls to the default "N", as does any unlisted code.
        /// </summary>
        private string PrevedPoradiVyhodneniDite(string kodSlevy)
        {
            switch ((kodSlevy ?? string.Empty).ToLowerInvariant())
            {
                case "3a":
                    return "1";
                case "3b":
                    return "2";
                case "3c":
                    return "3";
                case "3x":
                    return "N";
                default:
                    return "N";
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only entries are dropped before joining, so no doubled
        /// separators appear. With no remaining entries, the result is an empty string.
        /// </summary>
        private string SestavTextOsob(IEnumerable<string> polozky, string oddelovac = "; ")
        {
            return string.Join(oddelovac, polozky.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Builds the annual totals for one employee-year. The three flags switch on, in turn, the
        /// amount totals, the settlement-request flag and the settlement result. Without an annual
        /// card, only the amounts and the request-filled flag can be set.
        /// </summary>
        private RocniUhrnyBezPriznakuDto VytvorRocniUhrny(
            ZamestnanecRok rocniKarta,
            List<MzdovaSlozka> mzdoveSlozkyZaRok,
            List<ZamestnanecMzdovyList> radkyMzdovehoListuZaRok,
            List<ZamestnanecSlevaNaDani> slevyNaDaniZaRok,
            Zamestnanec zamestnanec,
            bool vcetneLednovychUhrnu,
            bool vcetneZadostiRocnihoZuctovani,
            bool vcetneVysledkuRocnihoZuctovani)
        {
            var rocniUhrny = new RocniUhrnyBezPriznakuDto
            {
                RocniZuctovaniZadostVyplnena = vcetneZadostiRocnihoZuctovani
            };

            // Each amount is first summed from the year's wage components. If that sum is zero,
            // the code falls back to the payroll-sheet rows or the annual card. A genuine zero
            // from the components is therefore indistinguishable from missing data.
            if (vcetneLednovychUhrnu)
            {
                var prijemSrazkDanZvlSazba = SectiCastkyDruhuMzdy(mzdoveSlozkyZaRok, "661");
                var danSrazenaZvlSazba = SectiCastkyDruhuMzdy(mzdoveSlozkyZaRok, "506", "510");

                if (prijemSrazkDanZvlSazba == decimal.Zero)
                {
                    prijemSrazkDanZvlSazba = SectiRadkyMzdovehoListu(radkyMzdovehoListuZaRok, 170);
                }

                if (danSrazenaZvlSazba == decimal.Zero)
                {
                    danSrazenaZvlSazba = SectiRadkyMzdovehoListu(radkyMzdovehoListuZaRok, 176, 177);
                }

                // Example: codes 601/621 sum to 0 and the card's RZD_prijmy is 300000. If other
                // payers add 50000, the reported total is 350000.
                var prijemZdanitelnyCelkem = SectiCastkyDruhuMzdy(mzdoveSlozkyZaRok, "601", "621");
                if (prijemZdanitelnyCelkem == decimal.Zero && rocniKarta != null)
                {
                    prijemZdanitelnyCelkem = rocniKarta.RZD_prijmy;
                }

                var zalohaPrijmy = SectiCastkyDruhuMzdy(mzdoveSlozkyZaRok, "501", "502", "503", "509");
                if (zalohaPrijmy == decimal.Zero && rocniKarta != null)
                {
                    zalohaPrijmy = rocniKarta.RZD_zalohy;
                }

                var prijmyJinychPlatcu = SectiJinePrijmyRzd(rocniKarta);
                var zalohyJinychPlatcu = SectiJineZalohyRzd(rocniKarta);

                // Other payers' income and advances are added after the fallback, so they are
                // counted whether the own-employer figure came from components or from the card.
                prijemZdanitelnyCelkem += prijmyJinychPlatcu;
                zalohaPrijmy += zalohyJinychPlatcu;

                rocniUhrny.PrijemSrazkDanZvlSazba = NullPokudNula(prijemSrazkDanZvlSazba);
                rocniUhrny.DanSrazenaZvlSazba = NullPokudNula(danSrazenaZvlSazba);
                rocniUhrny.PrijemZdanitelnyCelkem = NullPokudNula(prijemZdanitelnyCelkem);
                rocniUhrny.ZalohaPrijmy = NullPokudNula(zalohaPrijmy);
            }

            // Without a card there is no settlement data, so RocniZuctovaniZadost and the result
            // stay at their defaults.
            if (rocniKarta == null)
            {
                return rocniUhrny;
            }

            rocniUhrny.RocniZuctovaniZadost = rocniKarta.PozadujeRocniZuctovani;
            rocniUhrny.RocniZuctovaniProvedeno = vcetneVysledkuRocnihoZuctovani;

            if (!vcetneVysledkuRocnihoZuctovani)
            {
                return rocniUhrny;
            }

            // Child benefit is built first because the partner-discount builder takes it as input.
            var zvyhodneniNaDeti = VytvorRocniZvyhodneniNaDeti(slevyNaDaniZaRok, zamestnanec);
            var slevaNaPartnera = VytvorRocniSlevuNaPartnera(rocniKarta, slevyNaDaniZaRok, zamestnanec, zvyhodneniNaDeti);

            var uplatnenoZvyhodneniNaDeti = rocniKarta.RZD_jedanovezvyhodneni ||
                rocniKarta.RZD_slevadeti != decimal.Zero ||
                rocniKarta.RZD_bonusdeti != decimal.Zero ||
                zvyhodneniNaDeti.VyzivovaneDeti.Count > 0;
            // Which card field holds the tax overpayment depends on RZD_jedanovezvyhodneni. When
            // it is set, RZD_rozdilnadani is used; otherwise RZD_preplateknedoplatek is used.
            var preplatekDan = rocniKarta.RZD_jedanovezvyhodneni ? rocniKarta.RZD_rozdilnadani : rocniKarta.RZD_preplateknedoplatek;
            var preplatekBonus = rocniKarta.RZD_rozdilnabonusu;
            var preplatekRok = rocniKarta.RZD_preplatekcelkem;

            // When the card's total is zero, it is rebuilt from its parts. For example, a tax part
            // of 1200 and a bonus part of 800 give 2000.
            if (preplatekRok == decimal.Zero)
            {
                preplatekRok = preplatekDan + preplatekBonus;
            }

            var maVysledekRocnihoZuctovani = rocniUhrny.RocniZuctovaniProvedeno ||
                preplatekRok != decimal.Zero ||
                preplatekDan != decimal.Zero ||
                preplatekBonus != decimal.Zero ||
                rocniKarta.SND_manzelka != decimal.Zero ||
                uplatnenoZvyhodneniNaDeti;

            if (maVysledekRocnihoZuctovani)
            {
                rocniUhrny.VysledekRocnihoZuctovani = new VysledekRocnihoZuctovaniBezPriznakuDto
                {
                    PreplatekRok = preplatekRok,
                    DanPreplatekRok = preplatekDan,
                    DanBonusPreplatekRok = preplatekBonus,
                    UplatnenaSlevaNaPartnera = rocniKarta.SND_manzelka != decimal.Zero,
                    SlevaNaPartnera = slevaNaPartnera,
                    UplatnenoZvyhodneniNaDeti = uplatnenoZvyhodneniNaDeti,
                    ZvyhodneniNaDeti = zvyhodneniNaDeti
                };
            }

            return rocniUhrny;
        }

        /// <summary>
        /// Wage-type codes match case-insensitively. Components without a wage type are skipped,
        /// and a null list or no codes give 0.
        /// </summary>
        private decimal SectiCastkyDruhuMzdy(IEnumerable<MzdovaSlozka> mzdoveSlozky, params string[] kodyDruhuMzdy)
        {
            var kody = new HashSet<string>(kodyDruhuMzdy ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            return (mzdoveSlozky ?? Enumerable.Empty<MzdovaSlozka>())
                .Where(x => x.DruhMzdy != null && kody.Contains(x.DruhMzdy.Kod))
                .Sum(x => x.Castka);
        }

        /// <summary>
        /// Same approach as SectiCastkyDruhuMzdy, but matching payroll-sheet rows by row number.
        /// Rows without RadekML are skipped.
        /// </summary>
        private decimal SectiRadkyMzdovehoListu(IEnumerable<ZamestnanecMzdovyList> radkyMzdovehoListu, params int[] cislaRadku)
        {
            var cisla = new HashSet<int>(cislaRadku ?? Array.Empty<int>());
            return (radkyMzdovehoListu ?? Enumerable.Empty<ZamestnanecMzdovyList>())
                .Where(x => x.RadekML != null && cisla.Contains(x.RadekML.CisloRadku))
                .Sum(x => x.Hodnota);
        }

        /// <summary>
        /// Prefers the sum of the card's per-payer entries and uses the card's aggregate field only
        /// when that sum is zero. With no card, the result is 0.
        /// </summary>
        private decimal SectiJinePrijmyRzd(ZamestnanecRok rocniKarta)
        {
            if (rocniKarta == null)
            {
                return decimal.Zero;
            }

            var prijmyJinychPlatcu = rocniKarta.JinePrijmy.Sum(x => x.RZD_prijmy);
            return prijmyJinychPlatcu != decimal.Zero ? prijmyJinychPlatcu : rocniKarta.RZD_prijmyjiniplatci;
        }

        /// <summary>
        /// Mirrors SectiJinePrijmyRzd for advances. The per-payer RZD_zalohy sum is used first, and
        /// RZD_zalohyjiniplatci only when that sum is zero.
        /// </summary>
        private decimal SectiJineZalohyRzd(ZamestnanecRok rocniKarta)
        {
            if (rocniKarta == null)
            {
                return decimal.Zero;
            }

            var zalohyJinychPlatcu = rocniKarta.JinePrijmy.Sum(x => x.RZD_zalohy);
            return zalohyJinychPlatcu != decimal.Zero ? zalohyJinychPlatcu : rocniKarta.RZD_zalohyjiniplatci;
        }

    }

}
