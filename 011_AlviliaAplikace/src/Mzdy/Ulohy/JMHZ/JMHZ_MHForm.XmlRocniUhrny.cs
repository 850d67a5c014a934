/*
 * Builds optional XML sections in the JMHZ form namespace for one employee's month. It covers the
 * taxpayer declaration with its monthly child benefit, the annual totals with the annual
 * settlement request and result, and the deductions. Each builder returns null when there is
 * nothing to report, and LINQ to XML ignores null content, so an empty section is left out of its
 * parent. Data comes from the form DTO's SouhrnDataZec and passes down through nested builders,
 * and every person record goes through VytvorOsobuElement, which normalizes names. The month used
 * is MesicTisku when positive, otherwise mesic, and it decides which annual items appear.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Properties;
using DevExpress.XtraReports.UI;
using System.Xml.Linq;
using Torravio.Framework.Application;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Linq;


namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        private XElement VytvorProhlaseniPoplatnikaDaneElement(BezPriznakuDto? formular)
        {
            // The declaration is built only when the ProhlaseniPoplatnika flag is explicitly true;
            // a null form, a null summary or a false flag all return null here.
            if (formular?.SouhrnDataZec?.ProhlaseniPoplatnika != true)
            {
                return null;
            }

            ProhlaseniPoplatnikaDaneBezPriznakuDto? prohlaseni = formular?.SouhrnDataZec?.ProhlaseniPoplatnikaDane;
            bool obsahujeZvyhodneniDetiMesic = prohlaseni?.ZvyhodneniDetiMesic?.JineOsoby?.Any() == true;
            bool obsahujeVyzivovaneDeti = prohlaseni?.ZvyhodneniDetiMesic?.VyzivovaneDeti?.Any() == true;
            // Groups the child-related content: amounts that pass MaNenuloveCeleKoruny, the
            // VyzivujeJinaOsoba flag, or a non-empty person or child list.
            bool maProhlaseniPoplatnikaDane =
                MaNenuloveCeleKoruny(prohlaseni?.DanoveZvyhodneniDetiMesic) ||
                MaNenuloveCeleKoruny(prohlaseni?.SlevaDite) ||
                prohlaseni?.ZvyhodneniDetiMesic?.VyzivujeJinaOsoba == true ||
                obsahujeZvyhodneniDetiMesic ||
                obsahujeVyzivovaneDeti;
            bool maSlevyNaPoplatniky =
                MaNenuloveCeleKoruny(prohlaseni?.ZakladniSlevaInvalidita12) ||
                MaNenuloveCeleKoruny(prohlaseni?.RozsirenaSlevaInvalidita3) ||
                MaNenuloveCeleKoruny(prohlaseni?.SlevaZTPP);

            // A true flag alone is not enough: with the basic credit, the disability and ZTPP
            // credits and all child data empty, no element is produced.
            if (!MaNenuloveCeleKoruny(prohlaseni?.ZakladniSleva) && !maSlevyNaPoplatniky && !maProhlaseniPoplatnikaDane)
            {
                return null;
            }

            // Each child helper can return null and is then dropped, so only the parts with
            // content appear, in the order written here.
            return new XElement(JmhzFormNamespace + "prohlaseniPoplatnikaDane",
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "zakladniSleva", prohlaseni?.ZakladniSleva),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "zakladniSlevaInvalidita12", prohlaseni?.ZakladniSlevaInvalidita12),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "rozsirenaSlevaInvalidita3", prohlaseni?.RozsirenaSlevaInvalidita3),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "slevaZTPP", prohlaseni?.SlevaZTPP),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "danoveZvyhodneniDetiMesic", prohlaseni?.DanoveZvyhodneniDetiMesic),
                VytvorZvyhodneniDetiMesicElement(prohlaseni?.ZvyhodneniDetiMesic),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "slevaDite", prohlaseni?.SlevaDite));
        }

        private XElement VytvorZvyhodneniDetiMesicElement(ZvyhodneniDetiMesicBezPriznakuDto? zvyhodneni)
        {
            // Null lists and empty lists are treated alike, as having no entries.
            bool obsahujeJineOsoby = zvyhodneni?.JineOsoby?.Any() == true;
            bool obsahujeVyzivovaneDeti = zvyhodneni?.VyzivovaneDeti?.Any() == true;

            // Returns null when the object is missing, or when VyzivujeJinaOsoba is false and both
            // lists are empty; a true flag alone keeps the element.
            if (zvyhodneni == null || (!zvyhodneni.VyzivujeJinaOsoba && !obsahujeJineOsoby && !obsahujeVyzivovaneDeti))
            {
                return null;
            }

            // Once the element exists, vyzivujeJinaOsoba is always written, even as false, while
            // each list wrapper appears only when it has entries.
            return new XElement(JmhzFormNamespace + "zvyhodneniDetiMesic",
                new XElement(JmhzFormNamespace + "vyzivujeJinaOsoba", zvyhodneni.VyzivujeJinaOsoba),
                obsahujeJineOsoby ? new XElement(JmhzFormNamespace + "jineOsoby", zvyhodneni.JineOsoby.Select(VytvorJinouOsobuElement)) : null,
                obsahujeVyzivovaneDeti ? new XElement(JmhzFormNamespace + "vyzivovaneDeti", zvyhodneni.VyzivovaneDeti.Select(VytvorVyzivovaneDiteElement)) : null);
        }

        private XElement VytvorJinouOsobuElement(OsobaJmhzBezPriznakuDto osoba)
        {
            // A null person yields null, which the jineOsoby wrapper skips.
            return VytvorOsobuElement(JmhzFormNamespace + "jinaOsoba", osoba);
        }

        private XElement VytvorVyzivovaneDiteElement(VyzivovaneDiteJmhzBezPriznakuDto dite)
        {
            if (dite == null)
            {
                // Null entries in the list become null content and are skipped.
                return null;
            }

            return new XElement(JmhzFormNamespace + "vyzivovaneDite",
                VytvorOsobuElement(JmhzFormNamespace + "dite", dite.Dite),
                new XElement(JmhzFormNamespace + "prukazZtpp", dite.PrukazZtpp),
                new XElement(JmhzFormNamespace + "poradi", string.IsNullOrWhiteSpace(dite.Poradi) ? "N" : dite.Poradi));
        }

        private XElement VytvorRocniUhrnyElement(BezPriznakuDto? formular)
        {
            RocniUhrnyBezPriznakuDto? rocniUhrny = formular?.SouhrnDataZec?.RocniUhrny;
            // MesicTisku wins when it is positive. Example: MesicTisku 0 and mesic 1 give 1, so
            // the January items below are included.
            int effectiveMesic = MesicTisku > 0 ? MesicTisku : mesic;
            bool vcetneLednovychUdaju = effectiveMesic == 1;
            // The settlement request is written only in months 1 and 2, and only when
            // RocniZuctovaniZadostVyplnena is true. Example: month 2 with the request filled
            // writes rocniZuctovaniZadost but none of the January income totals.
            bool vcetneZadostiRocnihoZuctovani = (effectiveMesic == 1 || effectiveMesic == 2) && rocniUhrny?.RocniZuctovaniZadostVyplnena == true;
            // This value also forces the result element below, so a settlement flagged as done
            // writes a result even when all its amounts are zero.
            bool vcetneVysledkuRocnihoZuctovani = rocniUhrny?.RocniZuctovaniProvedeno == true || MaVysledekRocnihoZuctovani(rocniUhrny?.VysledekRocnihoZuctovani);

            // MaRocniUhrny returns false for a null rocniUhrny, so the member accesses below
            // cannot hit null.
            if (!MaRocniUhrny(rocniUhrny, vcetneLednovychUdaju, vcetneZadostiRocnihoZuctovani, vcetneVysledkuRocnihoZuctovani))
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "rocniUhrny",
                vcetneLednovychUdaju ? VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "prijemSrazkDanZvlSazba", rocniUhrny.PrijemSrazkDanZvlSazba) : null,
                vcetneLednovychUdaju ? VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "danSrazenaZvlSazba", rocniUhrny.DanSrazenaZvlSazba) : null,
                vcetneLednovychUdaju ? VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "prijemZdanitelnyCelkem", rocniUhrny.PrijemZdanitelnyCelkem) : null,
                vcetneLednovychUdaju ? VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "prijemZdanitelnyDoplatek", rocniUhrny.PrijemZdanitelnyDoplatek) : null,
                vcetneLednovychUdaju ? VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "zalohaPrijmy", rocniUhrny.ZalohaPrijmy) : null,
                vcetneLednovychUdaju ? VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "zalohaDoplatky", rocniUhrny.ZalohaDoplatky) : null,
                vcetneZadostiRocnihoZuctovani ? new XElement(JmhzFormNamespace + "rocniZuctovaniZadost", rocniUhrny.RocniZuctovaniZadost) : null,
                new XElement(JmhzFormNamespace + "rocniZuctovaniProvedeno", rocniUhrny.RocniZuctovaniProvedeno),
                VytvorVysledekRocnihoZuctovaniElement(rocniUhrny.VysledekRocnihoZuctovani, vcetneVysledkuRocnihoZuctovani));
        }

        private bool MaRocniUhrny(RocniUhrnyBezPriznakuDto? rocniUhrny, bool vcetneLednovychUdaju, bool vcetneZadostiRocnihoZuctovani, bool vcetneVysledkuRocnihoZuctovani)
        {
            // Amounts count only in January. Example: in month 5, a nonzero ZalohaPrijmy with no
            // request and no result gives false, and the whole section is omitted.
            return rocniUhrny != null && (
                (vcetneLednovychUdaju && (
                    MaNenuloveCeleKoruny(rocniUhrny.PrijemSrazkDanZvlSazba) ||
                    MaNenuloveCeleKoruny(rocniUhrny.DanSrazenaZvlSazba) ||
                    MaNenuloveCeleKoruny(rocniUhrny.PrijemZdanitelnyCelkem) ||
                    MaNenuloveCeleKoruny(rocniUhrny.PrijemZdanitelnyDoplatek) ||
                    MaNenuloveCeleKoruny(rocniUhrny.ZalohaPrijmy) ||
                    MaNenuloveCeleKoruny(rocniUhrny.ZalohaDoplatky))) ||
                vcetneZadostiRocnihoZuctovani ||
                vcetneVysledkuRocnihoZuctovani);
        }

        private bool MaVysledekRocnihoZuctovani(VysledekRocnihoZuctovaniBezPriznakuDto? vysledek)
        {
            // True when any overpayment amount passes MaNenuloveCeleKoruny, when either flag is
            // set, or when the partner, other-person or child lists have entries.
            return vysledek != null && (
                MaNenuloveCeleKoruny(vysledek.PreplatekRok) ||
                MaNenuloveCeleKoruny(vysledek.DanPreplatekRok) ||
                MaNenuloveCeleKoruny(vysledek.DanBonusPreplatekRok) ||
                vysledek.UplatnenaSlevaNaPartnera ||
                vysledek.SlevaNaPartnera?.Partneri?.Any() == true ||
                vysledek.UplatnenoZvyhodneniNaDeti ||
                vysledek.ZvyhodneniNaDeti?.JineOsoby?.Any() == true ||
                vysledek.ZvyhodneniNaDeti?.VyzivovaneDeti?.Any() == true);
        }

        private XElement VytvorVysledekRocnihoZuctovaniElement(VysledekRocnihoZuctovaniBezPriznakuDto? vysledek, bool vynutit = false)
        {
            // vynutit skips the content check, so the caller can require the element even when
            // every value is empty.
            if (!vynutit && !MaVysledekRocnihoZuctovani(vysledek))
            {
                return null;
            }

            // When forced with no result at all, an empty DTO stands in, so the amounts and flags
            // are written with that DTO's default values.
            vysledek = vysledek ?? new VysledekRocnihoZuctovaniBezPriznakuDto();

            // The three amounts go through NaCeleKoruny and are written together with both flags
            // every time; the partner and child parts appear only when they have data.
            return new XElement(JmhzFormNamespace + "vysledekRocnihoZuctovani",
                new XElement(JmhzFormNamespace + "preplatekRok", NaCeleKoruny(vysledek.PreplatekRok)),
                new XElement(JmhzFormNamespace + "danPreplatekRok", NaCeleKoruny(vysledek.DanPreplatekRok)),
                new XElement(JmhzFormNamespace + "danBonusPreplatekRok", NaCeleKoruny(vysledek.DanBonusPreplatekRok)),
                new XElement(JmhzFormNamespace + "uplatnenaSlevaNaPartnera", vysledek.UplatnenaSlevaNaPartnera),
                VytvorSlevaNaPartneraRocniElement(vysledek.SlevaNaPartnera),
                new XElement(JmhzFormNamespace + "uplatnenoZvyhodneniNaDeti", vysledek.UplatnenoZvyhodneniNaDeti),
                VytvorZvyhodneniNaDetiRocniElement(vysledek.ZvyhodneniNaDeti));
        }

        private XElement VytvorSlevaNaPartneraRocniElement(SlevaNaPartneraRocniBezPriznakuDto? slevaNaPartnera)
        {
            // Keeps only partners whose PartnerUdaje reports filled data; a partner with null
            // PartnerUdaje drops out. A null Partneri list leaves the result null, which the check
            // below treats as empty.
            List<PartnerRocniBezPriznakuDto>? neprazdniPartneri = slevaNaPartnera?.Partneri?
                .Where(partner => partner.PartnerUdaje?.MaVyplnenaData() == true)
                .ToList();

            if (neprazdniPartneri?.Any() != true)
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "slevaNaPartnera",
                neprazdniPartneri.Select(VytvorPartneraRocniElement));
        }

        private XElement VytvorPartneraRocniElement(PartnerRocniBezPriznakuDto partner)
        {
            if (partner == null)
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "partner",
                VytvorOsobuElement(JmhzFormNamespace + "partnerUdaje", partner.PartnerUdaje),
                new XElement(JmhzFormNamespace + "deti", partner.Deti.Select(dite => VytvorOsobuElement(JmhzFormNamespace + "dite", dite))),
                new XElement(JmhzFormNamespace + "prukazZtpp", partner.PrukazZtpp),
                new XElement(JmhzFormNamespace + "slevaPocetMesicu", partner.SlevaPocetMesicu.GetValueOrDefault()),
                partner.SlevaPocetMesicuZtpp.HasValue ? new XElement(JmhzFormNamespace + "slevaPocetMesicuZtpp", partner.SlevaPocetMesicuZtpp.Value) : null);
        }

        private XElement VytvorZvyhodneniNaDetiRocniElement(ZvyhodneniNaDetiRocniBezPriznakuDto? zvyhodneni)
        {
            bool obsahujeVyzivovaneDeti = zvyhodneni?.VyzivovaneDeti?.Any() == true;

            // Here the children list is required: other persons alone, or the flag alone, produce
            // no element. The monthly VytvorZvyhodneniDetiMesicElement accepts either.
            if (!obsahujeVyzivovaneDeti)
            {
                return null;
            }

            bool obsahujeJineOsoby = zvyhodneni.JineOsoby?.Any() == true;

            return new XElement(JmhzFormNamespace + "zvyhodneniNaDeti",
                new XElement(JmhzFormNamespace + "vyzivujeJinaOsoba", zvyhodneni.VyzivujeJinaOsoba),
                obsahujeJineOsoby ? new XElement(JmhzFormNamespace + "jineOsoby", zvyhodneni.JineOsoby.Select(VytvorJinouOsobuRocniElement)) : null,
                new XElement(JmhzFormNamespace + "vyzivovaneDeti", zvyhodneni.VyzivovaneDeti.Select(VytvorVyzivovaneDiteRocniElement)));
        }

        private XElement VytvorJinouOsobuRocniElement(JinaOsobaRocniBezPriznakuDto osoba)
        {
            if (osoba == null)
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "jinaOsoba",
                VytvorOsobuElement(JmhzFormNamespace + "osoba", osoba.Osoba),
                new XElement(JmhzFormNamespace + "mesiceVyzivovani", string.IsNullOrWhiteSpace(osoba.MesiceVyzivovani) ? "NNNNNNNNNNNN" : osoba.MesiceVyzivovani));
        }

        private XElement VytvorVyzivovaneDiteRocniElement(VyzivovaneDiteRocniBezPriznakuDto dite)
        {
            if (dite == null)
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "vyzivovaneDite",
                VytvorOsobuElement(JmhzFormNamespace + "dite", dite.Dite),
                VytvorVolitelnyTextElement(JmhzFormNamespace + "prukazZtpp", string.IsNullOrWhiteSpace(dite.PrukazZtpp) ? null : dite.PrukazZtpp),
                new XElement(JmhzFormNamespace + "poradi", string.IsNullOrWhiteSpace(dite.Poradi) ? "NNNNNNNNNNNN" : dite.Poradi));
        }

        private XElement VytvorOsobuElement(XName nazev, OsobaJmhzBezPriznakuDto osoba)
        {
            // Null persons return null, so callers can pass list entries or optional DTO members
            // directly.
            if (osoba == null)
            {
                return null;
            }

            string jmenoProVycerpajici = NormalizujTextOsobyProJmhz(osoba.Jmeno);
            string prijmeniProVycerpajici = NormalizujTextOsobyProJmhz(osoba.Prijmeni);

            // A blank first name or surname still writes its element, with empty text. The birth
            // date goes through NaDatum and the birth number through NormalizujRodneCisloProJmhz.
            return new XElement(nazev,
                new XElement(JmhzFormNamespace + "jmeno", jmenoProVycerpajici ?? string.Empty),
                new XElement(JmhzFormNamespace + "prijmeni", prijmeniProVycerpajici ?? string.Empty),
                VytvorVolitelnyTextElement(JmhzFormNamespace + "datumNarozeni", NaDatum(osoba.DatumNarozeni)),
                VytvorVolitelnyTextElement(JmhzFormNamespace + "rodneCislo", NormalizujRodneCisloProJmhz(osoba.RodneCislo)));
        }

        private string NormalizujTextOsobyProJmhz(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            // Non-breaking spaces become normal spaces before trimming, and FormC composes base
            // letters with their combining accents into single characters.
            string vysledek = text.Replace('\u00A0', ' ').Normalize(NormalizationForm.FormC).Trim();
            vysledek = Regex.Replace(vysledek, "\\s+", " ");

            // Returns null instead of an empty string, so callers can substitute their own
            // default.
            return string.IsNullOrWhiteSpace(vysledek) ? null : vysledek;
        }

        private XElement VytvorSrazkyElement(BezPriznakuDto formular)
        {
            SrazkyBezPriznakuDto? srazky = formular?.SouhrnDataZec?.MzdaCista?.Srazky;
            // Raw decimals are compared with zero and null counts as zero, so any nonzero value
            // keeps the section, not only amounts that pass MaNenuloveCeleKoruny.
            bool maSrazky =
                (srazky?.SrazkaPlneniZel ?? 0m) != 0m ||
                (srazky?.SrazkaJalralixZec ?? 0m) != 0m ||
                (srazky?.SrazkaStrava ?? 0m) != 0m ||
                (srazky?.SrazkaZavazkyZec ?? 0m) != 0m;

            if (!maSrazky)
            {
                return null;
            }

            return new XElement(JmhzFormNamespace + "srazky",
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "srazkaPlneniZel", srazky?.SrazkaPlneniZel),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "srazkaJalralixZec", srazky?.SrazkaJalralixZec),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "srazkaStrava", srazky?.SrazkaStrava),
                VytvorVolitelnyNenulovyCeleCisloElement(JmhzFormNamespace + "srazkaZavazkyZec", srazky?.SrazkaZavazkyZec));
        }

        private XElement VytvorPojisteniElement(BezPriznakuDto formular)
        {
            // Delegates to the three-argument overload with both flags set to true.
            return VytvorPojisteniElement(formular, true, true);
        }
    }
}
