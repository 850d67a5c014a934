/*
 * Rebuilds FormulareBezPriznaku for the current rok and mesic. A set of bulk queries loads the
 * month, year, ML-row, component, sickness and relief records for the distinct positive
 * ZamestnanecOid values in MojiZamestnanci, and these are grouped into dictionaries keyed by oid.
 * Each entry of MojiZamestnanci, taken in surname then first-name order, becomes one
 * BezPriznakuDto. Its amounts are sums over ML rows picked by CisloRadku and over components
 * picked by DruhMzdy code or flag. Previous-year data is queried only in the first three months,
 * and partly only in January. ZachovejIdFormularuOpravnehoHlaseniPredNactenimZErp runs before the
 * list is cleared, each new form passes through ObnovIdFormulareZPuvodnihoOpravnehoHlaseni before
 * it is added, and two passes over the finished list close the method.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        #region NactiFormulareBezPriznaku
        /// <summary>
        /// Takes no parameters. It reads the fields rok, mesic and MojiZamestnanci and writes
        /// FormulareBezPriznaku, nactenyRokFormularuOsob and nactenyMesicFormularuOsob.
        /// </summary>
        private void NactiFormulareBezPriznaku()
        {
            // Runs before the Clear below, so it still sees the forms from the previous load. With
            // the two lines swapped it would only ever get an empty list.
            ZachovejIdFormularuOpravnehoHlaseniPredNactenimZErp();

            // The list is emptied before the empty-oid check. When MojiZamestnanci has no positive
            // ZamestnanecOid, the method therefore ends with no forms rather than with the old
            // ones.
            FormulareBezPriznaku.Clear();

            // Zero and negative oids are dropped and duplicates merged, so the Contains filters
            // below get a short unique list. Entries with such oids still reach the loop, but no
            // ZamestnanecMesic matches them, so they are skipped there.
            var oidyZamestnancu = MojiZamestnanci.Select(x => x.ZamestnanecOid).Where(x => x > 0).Distinct().ToList();
            // Returning here skips storing the loaded rok and mesic, all queries, and the two
            // passes after the loop.
            if (!oidyZamestnancu.Any()) return;

            var prvniDenMesice = new DateTime(rok, mesic, 1);
            // Month end is the first day of the next month minus one day. For mesic 4 that is day
            // 1 of month 5 minus a day, giving day 30. For mesic 12, AddMonths rolls into the next
            // year and day 31 results.
            var posledniDenMesice = prvniDenMesice.AddMonths(1).AddDays(-1);
            // jeLeden alone gates the previous-year components and ML rows; jeLeden or jeUnor
            // gates the previous-year annual record.
            var jeLeden = mesic == 1;
            var jeUnor = mesic == 2;

            // Stored only after the early return, so an empty selection keeps whatever rok and
            // mesic were recorded before.
            nactenyRokFormularuOsob = rok;
            nactenyMesicFormularuOsob = mesic;

            SupervisorCore.ShowWaitWindow("Načítám údaje o zaměstnancích...");
            // Every query materialises its rows with ToList. The loop then looks rows up in these
            // lists and dictionaries instead of querying once per oid.
            var zamestnanciMesic = DatovyProstor.Session.Query<ZamestnanecMesic>().Where(x => x.Rok == rok && x.Mesic == mesic && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList();
            var zamestnanciRok = DatovyProstor.Session.Query<ZamestnanecRok>().Where(x => x.Rok == rok && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList();

            int rokRocnichDanovychUdaju = rok - 1;
            // Loaded only for mesic 1 to 3. From month 4 on the list is empty, so
            // rocniUdajePredchozihoRoku in the loop is always null, whatever maRocniZuctovani
            // says.
            var zamestnanciRokPredchozi = mesic <= 3 ? DatovyProstor.Session.Query<ZamestnanecRok>().Where(x => x.Rok == rokRocnichDanovychUdaju && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList() : new List<ZamestnanecRok>();
            var zamestnanci = DatovyProstor.Session.Query<Zamestnanec>().Where(x => oidyZamestnancu.Contains(x.Oid)).ToList();
            var mzdoveListy = DatovyProstor.Session.Query<ZamestnanecMzdovyList>().Where(x => x.Rok == rok && x.Mesic == mesic && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList();
            SupervisorCore.ShowWaitWindow("Načítám mzdové složky...");
            // Components are matched to the period and the oid through SkupinaDokladu, using
            // Doklad.Rok, Doklad.Mesic and SkupinaDokladu.Zamestnanec.
            var mzdoveSlozky = DatovyProstor.Session.Query<MzdovaSlozka>().Where(x => x.SkupinaDokladu.Doklad.Rok == rok && x.SkupinaDokladu.Doklad.Mesic == mesic && oidyZamestnancu.Contains(x.SkupinaDokladu.Zamestnanec.Oid)).ToList();
            // A DruhDavkyEnum.RD record counts when it overlaps the month: it starts on or before
            // the last day, and it either has no DatumDo or ends on or after the first day. A
            // record starting late in the previous month with no end qualifies. One ending on the
            // last day of the previous month does not.
            var nemocenske = DatovyProstor.Session.Query<ZamestnanecNemocenska>().Where(x => x.DruhDavky == DruhDavkyEnum.RD && x.Datum <= posledniDenMesice && (!x.DatumDo.HasValue || x.DatumDo.Value >= prvniDenMesice) && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList();
            // Only in January is every previous-year component with a DruhMzdy loaded. In other
            // months these two lists are empty, so later lookups find nothing.
            var mzdoveSlozkyPredchozihoRoku = jeLeden ? DatovyProstor.Session.Query<MzdovaSlozka>().Where(x => x.SkupinaDokladu.Doklad.Rok == rokRocnichDanovychUdaju && x.DruhMzdy != null && oidyZamestnancu.Contains(x.SkupinaDokladu.Zamestnanec.Oid)).ToList() : new List<MzdovaSlozka>();
            var mzdoveListyPredchozihoRoku = jeLeden ? DatovyProstor.Session.Query<ZamestnanecMzdovyList>().Where(x => x.Rok == rokRocnichDanovychUdaju && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList() : new List<ZamestnanecMzdovyList>();

            var slevyNaDani = DatovyProstor.Session.Query<ZamestnanecSlevaNaDani>().Where(x => x.Rok == rok && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList();
            // Follows the same first-quarter rule as the previous-year ZamestnanecRok query.
            var slevyNaDaniPredchozihoRoku = mesic <= 3 ? DatovyProstor.Session.Query<ZamestnanecSlevaNaDani>().Where(x => x.Rok == rokRocnichDanovychUdaju && oidyZamestnancu.Contains(x.Zamestnanec.Oid)).ToList() : new List<ZamestnanecSlevaNaDani>();

            // Grouping by oid turns each per-record search in the loop into a dictionary lookup.
            // An oid with no rows simply has no key.
            var mzdoveListyPodleOidu = mzdoveListy.GroupBy(x => x.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            // Only the first ZamestnanecRok per oid is kept; any further records for the same
            // previous year are ignored.
            var rocniUdajePredchozihoRokuPodleOidu = zamestnanciRokPredchozi.GroupBy(x => x.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.First());
            var mzdoveSlozkyPodleOidu = mzdoveSlozky.GroupBy(x => x.SkupinaDokladu.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            var nemocenskePodleOidu = nemocenske.GroupBy(x => x.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            var mzdoveSlozkyPredchozihoRokuPodleOidu = mzdoveSlozkyPredchozihoRoku.GroupBy(x => x.SkupinaDokladu.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            var mzdoveListyPredchozihoRokuPodleOidu = mzdoveListyPredchozihoRoku.GroupBy(x => x.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            // A HashSet gives constant-time Contains for the per-entry check in the loop.
            var oidySRocnimZuctovanim = new HashSet<int>(DejOidyZamestnancuSRocnimZuctovanimVeMzde(rok, mesic));
            var slevyNaDaniPodleOidu = slevyNaDani.GroupBy(x => x.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            var slevyNaDaniPredchozihoRokuPodleOidu = slevyNaDaniPredchozihoRoku.GroupBy(x => x.Zamestnanec.Oid).ToDictionary(x => x.Key, x => x.ToList());
            // Per oid, Dny and Hodiny are summed only over components whose DruhMzdy has T20 set.
            // An oid whose components include no T20 gets 0 and 0. An oid with no components at
            // all gets no key, and that later reads as null and is reported as 0.
            var odpracovanoPodleOidu = mzdoveSlozky.GroupBy(x => x.SkupinaDokladu.Zamestnanec.Oid).ToDictionary(x => x.Key, x => new
            {
                Dny = x.Where(y => y.DruhMzdy != null && y.DruhMzdy.T20).Sum(y => y.Dny),
                Hodiny = x.Where(y => y.DruhMzdy != null && y.DruhMzdy.T20).Sum(y => y.Hodiny)
            });

            // This order fixes the order of FormulareBezPriznaku. OrderBy is stable, so entries
            // with equal names keep their MojiZamestnanci order.
            var serazeniZamestnanci = MojiZamestnanci
                .OrderBy(x => x.Prijmeni)
                .ThenBy(x => x.Jmeno)
                .ToList();
            SupervisorCore.ShowWaitWindow("Připravuji formuláře osob...");
            foreach (var zam in serazeniZamestnanci)
            {
                // zamestnanecRok may be null; its one use reads it through ?. with a false
                // default. A missing ZamestnanecMesic or Zamestnanec skips the entry, and no form
                // is produced for it.
                var zamestnanecMesic = zamestnanciMesic.FirstOrDefault(x => x.Zamestnanec.Oid == zam.ZamestnanecOid);
                var zamestnanecRok = zamestnanciRok.FirstOrDefault(x => x.Zamestnanec.Oid == zam.ZamestnanecOid);
                var osobaZamestnance = zamestnanci.FirstOrDefault(x => x.Oid == zam.ZamestnanecOid);
                if (zamestnanecMesic == null || osobaZamestnance == null) continue;

                // Missing keys are replaced by empty lists, so the sums below yield 0 instead of
                // failing on a lookup.
                var mzdoveListyZamestnance = mzdoveListyPodleOidu.TryGetValue(zam.ZamestnanecOid, out var mzdoveListyTemp) ? mzdoveListyTemp : new List<ZamestnanecMzdovyList>();
                var odpracovano = odpracovanoPodleOidu.TryGetValue(zam.ZamestnanecOid, out var odpracovanoTemp) ? odpracovanoTemp : null;
                var konecPracovnihoPomeru = osobaZamestnance.DatumUkonceni;
                // The insured period starts at the later of DatumNastupu and day 1: a start on day
                // 10 gives day 10, a start in an earlier month gives day 1. It ends at month end
                // unless DatumUkonceni falls on or before that day.
                var datumOd = osobaZamestnance.DatumNastupu > prvniDenMesice ? osobaZamestnance.DatumNastupu : prvniDenMesice;
                var datumDo = posledniDenMesice;
                if (konecPracovnihoPomeru.HasValue && konecPracovnihoPomeru.Value <= posledniDenMesice)
                {
                    datumDo = konecPracovnihoPomeru.Value;
                }

                // Each tax amount is the sum of Hodnota over ML rows with the given CisloRadku.
                // Rows with a null RadekML compare as false and drop out, and no matching rows
                // give 0.
                var zakladDaneZalohy = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 140).Sum(x => x.Hodnota);
                var zakladDaneZvlastniSazba = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 170).Sum(x => x.Hodnota);
                var zalohaPoSleve = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 145).Sum(x => x.Hodnota);
                var vypoctenaZaloha = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 141 || x.RadekML?.CisloRadku == 142).Sum(x => x.Hodnota);
                // Math.Abs keeps danovyBonus non-negative whatever sign rows 146 carry; a sum of
                // -800 becomes 800.
                var danovyBonus = Math.Abs(mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 146).Sum(x => x.Hodnota));
                var srazenaDanZvlastniSazba = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 176 || x.RadekML?.CisloRadku == 177).Sum(x => x.Hodnota);
                var zakladDaneCelkem = zakladDaneZalohy + zakladDaneZvlastniSazba;
                var podepsalProhlaseni = zamestnanecRok?.PodepsalProhlaseniKDani ?? false;
                // True when any of the three amounts is non-zero, or when there is a signed
                // declaration and a bonus. With all three amounts at 0, a bonus of 800 and no
                // ZamestnanecRok, the result is false, because podepsalProhlaseni defaults to
                // false.
                var maZalohu = zakladDaneZalohy != 0 || vypoctenaZaloha != 0 || zalohaPoSleve != 0 || (podepsalProhlaseni && danovyBonus != 0);
                var zakladniSleva = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 135).Sum(x => x.Hodnota);
                var slevyZamestnance = slevyNaDaniPodleOidu.TryGetValue(zam.ZamestnanecOid, out var slevyZamestnanceTemp) ? slevyZamestnanceTemp : new List<ZamestnanecSlevaNaDani>();
                var maRocniZuctovani = oidySRocnimZuctovanim.Contains(zam.ZamestnanecOid);
                // Previous-year components and ML rows are used only in January, which matches
                // when they were loaded.
                var nacistPredchoziRok = jeLeden;
                var jeLedenNeboUnor = jeLeden || jeUnor;
                // Lookup only in January or February, or when the oid is in oidySRocnimZuctovanim.
                // In month 3 the oid must be in that set. From month 4 the dictionary is empty, so
                // the result is null either way.
                var rocniUdajePredchozihoRoku = (jeLedenNeboUnor || maRocniZuctovani) && rocniUdajePredchozihoRokuPodleOidu.TryGetValue(zam.ZamestnanecOid, out var rocniUdajeTemp)
                    ? rocniUdajeTemp
                    : null;
                // Both conditions must hold: the oid is in oidySRocnimZuctovanim, and the
                // previous-year record has PozadujeRocniZuctovani. A null record gives false.
                var provadiRocniZuctovani = maRocniZuctovani && (rocniUdajePredchozihoRoku?.PozadujeRocniZuctovani ?? false);
                var mzdoveSlozkyPredchozihoRokuZamestnance = nacistPredchoziRok && mzdoveSlozkyPredchozihoRokuPodleOidu.TryGetValue(zam.ZamestnanecOid, out var mzdoveSlozkyPredchozihoRokuTemp)
                    ? mzdoveSlozkyPredchozihoRokuTemp
                    : new List<MzdovaSlozka>();
                var mzdoveListyPredchozihoRokuZamestnance = nacistPredchoziRok && mzdoveListyPredchozihoRokuPodleOidu.TryGetValue(zam.ZamestnanecOid, out var mzdoveListyPredchozihoRokuTemp)
                    ? mzdoveListyPredchozihoRokuTemp
                    : new List<ZamestnanecMzdovyList>();
                // Previous-year reliefs are passed on only when provadiRocniZuctovani is true.
                // Because they are loaded only for mesic up to 3, later months always get an empty
                // list.
                var slevyPredchozihoRokuZamestnance = provadiRocniZuctovani && slevyNaDaniPredchozihoRokuPodleOidu.TryGetValue(zam.ZamestnanecOid, out var slevyPredchozihoRokuTemp)
                    ? slevyPredchozihoRokuTemp
                    : new List<ZamestnanecSlevaNaDani>();
                // Each of the three values comes from SectiMesicniSlevuNaDani for the current
                // mesic, filtered by the relief code given.
                var slevaInvalidita12 = SectiMesicniSlevuNaDani(slevyZamestnance, mesic, "4");
                var slevaInvalidita3 = SectiMesicniSlevuNaDani(slevyZamestnance, mesic, "4a");
                var slevaZtpp = SectiMesicniSlevuNaDani(slevyZamestnance, mesic, "4b");
                // A relief counts here when DruhSlevy.Kod starts with "3", MesicOd is not after
                // mesic, and MesicDO is not before it. For mesic 5, a relief for months 1 to 4 is
                // excluded and one for months 5 to 12 is included. Sorting by code and then by
                // name fixes the child order in both the list and the text.
                var slevyNaDeti = slevyZamestnance
                    .Where(x => x.DruhSlevy != null
                        && !string.IsNullOrWhiteSpace(x.DruhSlevy.Kod)
                        && x.DruhSlevy.Kod.StartsWith("3", StringComparison.OrdinalIgnoreCase)
                        && x.MesicOd <= mesic
                        && !(x.MesicDO < mesic))
                    .OrderBy(x => x.DruhSlevy.Kod)
                    .ThenBy(x => x.Prijmeni)
                    .ThenBy(x => x.Jmeno)
                    .ToList();
                // Each relief's Castka is divided by 12 and the results are summed: 15204 and
                // 22320 give 1267 + 1860 = 3127. slevaNaDite subtracts danovyBonus, so a bonus of
                // 1000 leaves 2127, and a bonus of 3500 would go negative and is clamped to 0.
                var zvyhodneniNaDeti = slevyNaDeti.Sum(x => x.Castka / 12m);
                var slevaNaDite = zvyhodneniNaDeti - danovyBonus;
                if (slevaNaDite < 0) slevaNaDite = 0m;
                // Another person is built only when VyzivujeTytezDetiVeSpolecneDomacnosti is set,
                // using the Manzelka fields of the same Zamestnanec.
                var jinaOsoba = osobaZamestnance.VyzivujeTytezDetiVeSpolecneDomacnosti
                    ? new OsobaJmhzBezPriznakuDto
                    {
                        Jmeno = osobaZamestnance.ManzelkaJmeno,
                        Prijmeni = osobaZamestnance.ManzelkaPrijmeni,
                        RodneCislo = osobaZamestnance.ManzelkaRodneCislo
                    }
                    : null;
                // && binds tighter than ||, so the list is empty when jinaOsoba is null or all
                // three fields are blank. A single non-blank field is enough to keep the person.
                var jineOsoby = jinaOsoba == null || string.IsNullOrWhiteSpace(jinaOsoba.Jmeno) && string.IsNullOrWhiteSpace(jinaOsoba.Prijmeni) && string.IsNullOrWhiteSpace(jinaOsoba.RodneCislo)
                    ? new List<OsobaJmhzBezPriznakuDto>()
                    : new List<OsobaJmhzBezPriznakuDto> { jinaOsoba };
                // One child DTO is made per filtered relief, in the sorted order. PrukazZtpp is
                // always false, and Poradi comes from the relief code via
                // PrevedPoradiVyhodneniDite.
                var vyzivovaneDeti = slevyNaDeti
                    .Select(x => new VyzivovaneDiteJmhzBezPriznakuDto
                    {
                        Dite = new OsobaJmhzBezPriznakuDto
                        {
                            Jmeno = x.Jmeno,
                            Prijmeni = x.Prijmeni,
                            DatumNarozeni = x.DatumNarozeni,
                            RodneCislo = x.RodneCislo
                        },
                        PrukazZtpp = false,
                        Poradi = PrevedPoradiVyhodneniDite(x.DruhSlevy?.Kod)
                    })
                    .ToList();
                // The two text fields join the per-person texts with Environment.NewLine, in the
                // same order as the lists beside them.
                var zvyhodneniDeti = new ZvyhodneniDetiMesicBezPriznakuDto
                {
                    VyzivujeJinaOsoba = osobaZamestnance.VyzivujeTytezDetiVeSpolecneDomacnosti,
                    JineOsoby = jineOsoby,
                    VyzivovaneDeti = vyzivovaneDeti,
                    JineOsobyText = SestavTextOsob(jineOsoby.Select(SestavTextOsoby), Environment.NewLine),
                    VyzivovaneDetiText = SestavTextOsob(vyzivovaneDeti.Select(SestavTextVyzivovanehoDite), Environment.NewLine)
                };

                var zuctovanyPrijem = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 81).Sum(x => x.Hodnota);
                var vymerovaciZaklad = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 101).Sum(x => x.Hodnota);
                // vymerovaciZaklad is multiplied by 0.248 and rounded up with Math.Ceiling: 10001
                // gives 2480.248, which becomes 2481. For a negative base, Ceiling rounds toward
                // zero.
                var socialniPojisteniZamestnavatele = Math.Ceiling(vymerovaciZaklad * 0.248m);
                var zdravotniPojisteniZamestnavatele = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 120).Sum(x => x.Hodnota);
                var zdravotniPojisteniZamestnance = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 121).Sum(x => x.Hodnota);
                var cistaMzda = mzdoveListyZamestnance.Where(x => x.RadekML?.CisloRadku == 210).Sum(x => x.Hodnota);
                // A negative net amount is reported as 0.
                if (cistaMzda < 0) cistaMzda = 0m;
                // Only whether this sum is above 0 is used, as SrazkyZeMzdyEvidovany.
                var srazkyZeMzdy = mzdoveListyZamestnance
                    .Where(x => x.RadekML?.CisloRadku == 220 ||
                        x.RadekML?.CisloRadku == 221 ||
                        x.RadekML?.CisloRadku == 222 ||
                        x.RadekML?.CisloRadku == 223 ||
                        x.RadekML?.CisloRadku == 224 ||
                        x.RadekML?.CisloRadku == 225 ||
                        x.RadekML?.CisloRadku == 226 ||
                        x.RadekML?.CisloRadku == 227 ||
                        x.RadekML?.CisloRadku == 228 ||
                        x.RadekML?.CisloRadku == 231 ||
                        x.RadekML?.CisloRadku == 232
                    )
                    .Sum(x => x.Hodnota);

                // Later this value is rounded to an int with Math.Round, which rounds halves to
                // even: 30.5 becomes 30 and 31.5 becomes 32. The same rounding applies to
                // odpracovano.Dny.
                var kalendarniDny = zamestnanecMesic.KalendarniDny;
                var stanovenyFond = zamestnanecMesic.PracovniHodiny;
                var sjednanyFond = zamestnanecMesic.PracovniHodiny;
                var tydenniUvazek = zamestnanecMesic.TydenniUvazek;
                var mzdoveSlozkyZamestnance = mzdoveSlozkyPodleOidu.TryGetValue(zam.ZamestnanecOid, out var mzdoveSlozkyTemp) ? mzdoveSlozkyTemp : new List<MzdovaSlozka>();
                // Component sums by DruhMzdy.Kod use Castka. Components without a DruhMzdy are
                // skipped by the null check.
                var srazkaStrava = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && (x.DruhMzdy.Kod == "561" || x.DruhMzdy.Kod == "562")).Sum(x => x.Castka);
                var srazkaJalralix = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.Kod == "550").Sum(x => x.Castka);
                var srazkaPlneniZel = 0m;
                var srazkaZavazky = 0m;
                var osvobozenePrijmy = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && (x.DruhMzdy.Kod == "220" || x.DruhMzdy.Kod == "221" || x.DruhMzdy.Kod == "230" || x.DruhMzdy.Kod == "356" || x.DruhMzdy.Kod == "213" || x.DruhMzdy.Kod == "215")).Sum(x => x.Castka);
                // Only components whose Srazka has a non-zero DruhPrispevkuZamestnavatele are
                // kept. They are then split into five sums by enum value, and only positive sums
                // reach the DTO; the rest become null.
                var slozkySPrispevkem = mzdoveSlozkyZamestnance.Where(x => x.Srazka != null && x.Srazka.DruhPrispevkuZamestnavatele != 0).ToList();
                var prispevekPenzPripoj = slozkySPrispevkem.Where(x => x.Srazka.DruhPrispevkuZamestnavatele == DruhPrispevkuEnum.a_penzijní_připojištění).Sum(x => x.Castka);
                var prispevekDoplnPenzPripoj = slozkySPrispevkem.Where(x => x.Srazka.DruhPrispevkuZamestnavatele == DruhPrispevkuEnum.b_doplňkové_penzijní_spoření).Sum(x => x.Castka);
                var prispevekPenzPoj = slozkySPrispevkem.Where(x => x.Srazka.DruhPrispevkuZamestnavatele == DruhPrispevkuEnum.c_penzijní_pojištění).Sum(x => x.Castka);
                var prispevekZivotPoj = slozkySPrispevkem.Where(x => x.Srazka.DruhPrispevkuZamestnavatele == DruhPrispevkuEnum.d_životní_pojištění).Sum(x => x.Castka);
                var prispevekDip = slozkySPrispevkem.Where(x => x.Srazka.DruhPrispevkuZamestnavatele == DruhPrispevkuEnum.e_dlouholetý_investiční_produkt).Sum(x => x.Castka);
                var osvobozenoCelkem = osvobozenePrijmy;
                // Takes the larger of zuctovanyPrijem and taxable plus exempt income, but never
                // below 0. With 30000 against 28000 + 5000, the result is 33000.
                var zuctovanoCelkem = Math.Max(0, Math.Max(zuctovanyPrijem, zakladDaneCelkem + osvobozenoCelkem));
                var hodinyPrescas = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.T21).Sum(x => x.Hodiny);
                var hodinyRizikove = mzdoveSlozkyZamestnance.Where(x => x.PraceVRizikovychProfesich).Sum(x => x.Hodiny);
                var kategorizaceRizika = PrevedKategorizaciRizikaProJmhz(osobaZamestnance.KategorizaceRizika);
                var kategorizaceRizikaText = PrevedKategorizaciRizikaTextProJmhz(osobaZamestnance.KategorizaceRizika);
                // Each hour total sums Hodiny over the components that the named predicate
                // accepts. Every predicate tests the whole list on its own, so the totals are
                // computed independently of one another.
                var hodinyNeschopnost = mzdoveSlozkyZamestnance.Where(JeDocasnaNeschopnostSNahradou).Sum(x => x.Hodiny);
                var hodinyDovolena = mzdoveSlozkyZamestnance.Where(JeDovolena).Sum(x => x.Hodiny);
                var hodinyOcr = mzdoveSlozkyZamestnance.Where(JeOcr).Sum(x => x.Hodiny);
                var hodinySNahradou = mzdoveSlozkyZamestnance.Where(JeNeodpracovanaSNahradou).Sum(x => x.Hodiny);
                var hodinyBezNahrady = mzdoveSlozkyZamestnance.Where(JeNeodpracovanaBezNahrady).Sum(x => x.Hodiny);
                var hodinyNeomluvenaAbsence = mzdoveSlozkyZamestnance.Where(JeNeomluvenaAbsence).Sum(x => x.Hodiny);
                var hodinyNeodpracCelkem = mzdoveSlozkyZamestnance.Where(JeNeodpracovanaCelkem).Sum(x => x.Hodiny);
                // Positive and negative settlement amounts are summed separately and then both
                // added to the vacation amount, which is clamped at 0. 4000 + 500 - 1000 gives
                // 3500, and 1000 + 0 - 2500 gives 0.
                var vyporadaniDovoleneKladne = mzdoveSlozkyZamestnance.Where(x => JeVyporadaniDovolene(x) && x.Castka > 0).Sum(x => x.Castka);
                var vyporadaniDovoleneZaporne = mzdoveSlozkyZamestnance.Where(x => JeVyporadaniDovolene(x) && x.Castka < 0).Sum(x => x.Castka);
                // A negative total of these components is reported as 0.
                var nahradaMzdyZuctovana = Math.Max(0, mzdoveSlozkyZamestnance.Where(JeNahradaMzdyZuctovana).Sum(x => x.Castka));
                var nahradaDovolena = Math.Max(0, mzdoveSlozkyZamestnance.Where(JeDovolena).Sum(x => x.Castka) + vyporadaniDovoleneKladne + vyporadaniDovoleneZaporne);
                var nahradaNeschopnost = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && (x.DruhMzdy.Kod == "195" || x.DruhMzdy.Kod == "196" || x.DruhMzdy.Kod == "197")).Sum(x => x.Castka);
                var nahradaSvatky = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && (x.DruhMzdy.Kod == "183" || x.DruhMzdy.Kod == "184")).Sum(x => x.Castka);
                var nahradaPrekazkyZamestnavatel = 0m;
                var nahradaPrekazkyZamestnanec = mzdoveSlozkyZamestnance.Where(JePrekazkaNaStraneZamestnance).Sum(x => x.Castka);
                // A negative sum is clamped to 0; the hour count of the same components is clamped
                // the same way further down.
                if (nahradaPrekazkyZamestnanec < 0) nahradaPrekazkyZamestnanec = 0m;
                var druhyTarif = new[] { "100", "102", "110", "117", "118", "120", "122", "125", "126", "127", "128", "250" };
                // The base amount sums Castka of components whose DruhMzdy.Kod is in druhyTarif.
                var tarif = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && druhyTarif.Contains(x.DruhMzdy.Kod)).Sum(x => x.Castka);
                var odmenyPravidelne = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.T28).Sum(x => x.Castka);
                // Irregular bonuses take components flagged T29 plus code 152.
                var odmenyNepravidelne = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && (x.DruhMzdy.T29 || x.DruhMzdy.Kod == "152")).Sum(x => x.Castka);
                var priplatekPrescas = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.T30).Sum(x => x.Castka);
                var priplatekNocni = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.Kod == "132").Sum(x => x.Castka);
                var priplatekSobotaNedele = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.Kod == "143").Sum(x => x.Castka);
                var priplatekSvatek = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && x.DruhMzdy.Kod == "142").Sum(x => x.Castka);
                // The total includes T30 and T31 components and codes 132, 142 and 143, but any
                // DruhMzdy flagged T34 is left out. So it can be smaller than the sum of the
                // separate Prescas, Nocni, SobotaNedele and Svatek values.
                var priplatkyCelkem = mzdoveSlozkyZamestnance.Where(x => x.DruhMzdy != null && !x.DruhMzdy.T34 && (x.DruhMzdy.T31 || x.DruhMzdy.T30 || x.DruhMzdy.Kod == "132" || x.DruhMzdy.Kod == "142" || x.DruhMzdy.Kod == "143")).Sum(x => x.Castka);
                // The four parts are summed and a negative result is clamped to 0.
                var mzdaZuctovana = Math.Max(0, tarif + odmenyPravidelne + odmenyNepravidelne + priplatkyCelkem);
                hodinyDovolena = mzdoveSlozkyZamestnance.Where(JeDovolena).Sum(x => x.Hodiny);
                hodinyNeschopnost = mzdoveSlozkyZamestnance.Where(JeDocasnaNeschopnostSNahradou).Sum(x => x.Hodiny);
                hodinyBezNahrady = mzdoveSlozkyZamestnance.Where(JeNeodpracovanaBezNahrady).Sum(x => x.Hodiny);
                hodinyOcr = mzdoveSlozkyZamestnance.Where(JeOcr).Sum(x => x.Hodiny);
                var hodinyPrekazkaZamestnavatel = 0m;
                var hodinyPrekazkaZamestnanec = mzdoveSlozkyZamestnance.Where(JePrekazkaNaStraneZamestnance).Sum(x => x.Hodiny);
                if (hodinyPrekazkaZamestnanec < 0) hodinyPrekazkaZamestnanec = 0m;
                hodinySNahradou = mzdoveSlozkyZamestnance.Where(JeNeodpracovanaSNahradou).Sum(x => x.Hodiny);
                hodinyNeodpracCelkem = mzdoveSlozkyZamestnance.Where(JeNeodpracovanaCelkem).Sum(x => x.Hodiny);
                // The activity code comes from VydelecnaCinnost.Kod, which may be null, together
                // with PoradiCinnosti. It feeds Identifikace.DruhCinnosti, the scenario and the
                // ELDP values.
                var kod = BLMzdy.UrciDruhPracovniCinnosti(
                    osobaZamestnance.VydelecnaCinnost?.Kod,
                    osobaZamestnance.PoradiCinnosti);
                var nemocenskeZamestnance = nemocenskePodleOidu.TryGetValue(zam.ZamestnanecOid, out var nemocenskeTemp) ? nemocenskeTemp : new List<ZamestnanecNemocenska>();
                // The result is turned into Pojisteni.EldpSeznam by VytvorEldpSeznam.
                var eldpUdaje = VypocitejMesicniEldpUdaje(osobaZamestnance, mzdoveSlozkyZamestnance, nemocenskeZamestnance, prvniDenMesice, posledniDenMesice, kod);
                // The average from BLMzdyZalnovio for this person, rok and mesic becomes
                // Vydelek.VydelekPrumernyHod.
                var prumernyVydelek = BLMzdyZalnovio.DejPrumer(osobaZamestnance, rok, mesic, BLMzdyZalnovio.TypPrumeruMzdyEnum.Pracovnepravni, DatovyProstor.Session);
                // Receives previous-year inputs already narrowed by the flags above. Outside the
                // first quarter every list passed is empty and the record is null.
                var rocniUhrny = VytvorRocniUhrny(rocniUdajePredchozihoRoku, mzdoveSlozkyPredchozihoRokuZamestnance, mzdoveListyPredchozihoRokuZamestnance, slevyPredchozihoRokuZamestnance, osobaZamestnance, nacistPredchoziRok, jeLedenNeboUnor, provadiRocniZuctovani);
                // Only the date part is compared with day 1. An end on the last day of the
                // previous month gives true, and an end on day 1 of this month gives false.
                var ukoncenPredMesicem = osobaZamestnance.DatumUkonceni.HasValue && osobaZamestnance.DatumUkonceni.Value.Date < prvniDenMesice;
                // If any of the five amounts is non-zero, a person who ended before the month gets
                // TypOdlozenehoPrijmu "1"; otherwise "4".
                var maPrijem = zuctovanyPrijem != 0 || zakladDaneZalohy != 0 || zakladDaneZvlastniSazba != 0 || vymerovaciZaklad != 0 || osvobozenoCelkem != 0;
                // Most optional amounts become null unless above 0. ZalohaNaDan.ZakladDane is also
                // filled when there is a signed declaration and no taxable base. Every
                // ProhlaseniPoplatnikaDane amount needs podepsalProhlaseni, and without it
                // ZvyhodneniDetiMesic is an empty DTO. The SlevaZamestnance and
                // SlevaZamestnavatele fields are set only when SlevaDuchodce or Sleva5P is
                // non-zero. KodStatu is set only when ObecPrace exists.
                var formular = new BezPriznakuDto
                {
                    ZamestnanecOid = osobaZamestnance.Oid,
                    Scenar = ukoncenPredMesicem
                        ? ScenarFormulareOsobyEnum.OdlozenyPrijem
                        : UrciScenarFormulareOsoby(kod),
                    TypOdlozenehoPrijmu = ukoncenPredMesicem
                        ? (maPrijem ? "1" : "4")
                        : null,
                    DatumUkonceniPpv = konecPracovnihoPomeru,
                    Identifikace = new IdentifikaceBezPriznakuDto
                    {
                        OsobniCislo = osobaZamestnance.OsobniCislo,
                        IdPpv = osobaZamestnance.IDPPV,
                        IkMpsv = osobaZamestnance.Oic,
                        Prijmeni = zam.Prijmeni,
                        Jmeno = zam.Jmeno,
                        RodneCislo = zam.RC,
                        DatumNarozeni = zam.DatumNarozeni,
                        DatumNastupu = osobaZamestnance.DatumNastupu,
                        DruhCinnosti = kod
                    },
                    SouhrnDataZec = new SouhrnDataZecBezPriznakuDto
                    {
                        Prijmy = new PrijmyBezPriznakuDto
                        {
                            ZuctovanoCelkem = zuctovanoCelkem,
                            OsvobozenoCelkem = osvobozenoCelkem > 0 ? osvobozenoCelkem : null,
                            PrispevekZamestnavatele = new PrispevekZamestnavateleBezPriznakuDto
                            {
                                PrispevekPenzPripoj = prispevekPenzPripoj > 0 ? prispevekPenzPripoj : null,
                                PrispevekDoplnPenzPripoj = prispevekDoplnPenzPripoj > 0 ? prispevekDoplnPenzPripoj : null,
                                PrispevekPenzPoj = prispevekPenzPoj > 0 ? prispevekPenzPoj : null,
                                PrispevekZivotPoj = prispevekZivotPoj > 0 ? prispevekZivotPoj : null,
                                PrispevekDip = prispevekDip > 0 ? prispevekDip : null
                            }
                        },
                        ZalohaNaDan = new ZalohaNaDanBezPriznakuDto
                        {
                            ZakladDane = maZalohu || (podepsalProhlaseni && zakladDaneCelkem == 0) ? zakladDaneZalohy : null,
                            VypoctenaZaloha = maZalohu ? vypoctenaZaloha : null,
                            DanZalohaPoSleve = maZalohu ? zalohaPoSleve : null,
                            DanBonus = podepsalProhlaseni && danovyBonus != 0 ? danovyBonus : null
                        },
                        ZvlastniSazbaDane = new ZvlastniSazbaDaneBezPriznakuDto
                        {
                            ZakladDane = zakladDaneZvlastniSazba > 0 ? zakladDaneZvlastniSazba : null,
                            SrazenaDan = srazenaDanZvlastniSazba > 0 ? srazenaDanZvlastniSazba : null
                        },
                        ProhlaseniPoplatnika = podepsalProhlaseni,
                        ProhlaseniPoplatnikaDane = new ProhlaseniPoplatnikaDaneBezPriznakuDto
                        {
                            ZakladniSleva = podepsalProhlaseni && zakladniSleva > 0 ? zakladniSleva : null,
                            ZakladniSlevaInvalidita12 = podepsalProhlaseni && slevaInvalidita12 > 0 ? slevaInvalidita12 : null,
                            RozsirenaSlevaInvalidita3 = podepsalProhlaseni && slevaInvalidita3 > 0 ? slevaInvalidita3 : null,
                            SlevaZTPP = podepsalProhlaseni && slevaZtpp > 0 ? slevaZtpp : null,
                            DanoveZvyhodneniDetiMesic = podepsalProhlaseni && zvyhodneniNaDeti > 0 ? zvyhodneniNaDeti : null,
                            SlevaDite = podepsalProhlaseni && slevaNaDite > 0 ? slevaNaDite : null,
                            ZvyhodneniDetiMesic = podepsalProhlaseni ? zvyhodneniDeti : new ZvyhodneniDetiMesicBezPriznakuDto()
                        },
                        RocniUhrny = rocniUhrny,
                        MzdaCista = new MzdaCistaBezPriznakuDto
                        {
                            MzdaCista = cistaMzda,
                            SrazkyZeMzdyEvidovany = srazkyZeMzdy > 0,
                            Srazky = new SrazkyBezPriznakuDto
                            {
                                SrazkaPlneniZel = srazkaPlneniZel,
                                SrazkaJalralixZec = srazkaJalralix,
                                SrazkaStrava = srazkaStrava,
                                SrazkaZavazkyZec = srazkaZavazky
                            }
                        },
                        ZdravPojZamestnavatel = new ZdravotniPojisteniCastkaDto
                        {
                            ZdravotniPojisteni = zdravotniPojisteniZamestnavatele
                        },
                        ZdravPojZamestnanec = new ZdravotniPojisteniCastkaDto
                        {
                            ZdravotniPojisteni = zdravotniPojisteniZamestnance
                        }
                    },
                    Pojisteni = new PojisteniBezPriznakuDto
                    {
                        Trvani = new TrvaniPojisteniBezPriznakuDto
                        {
                            PojisteniOd = datumOd,
                            PojisteniDo = datumDo
                        },
                        VymerovaciZaklad = new VymerovaciZakladBezPriznakuDto
                        {
                            CastkaOdvodPojistneho = vymerovaciZaklad
                        },
                        PojisteniZamestnanec = new PojisteniSocialniCastkaDto
                        {
                            SocialniPojisteni = zam.ZamestnanecSP
                        },
                        PojisteniZamestnavatel = new PojisteniSocialniCastkaDto
                        {
                            SocialniPojisteni = socialniPojisteniZamestnavatele
                        },
                        SlevaZamestnance = new SlevaZamestnanceBezPriznakuDto
                        {
                            SlevaZamestnanceEvidovana = zam.SlevaDuchodce != 0 ? true : null,
                            VyseSlevy = zam.SlevaDuchodce != 0 ? Math.Abs(zam.SlevaDuchodce) : null
                        },
                        SlevaZamestnavatele = new SlevaZamestnavateleBezPriznakuDto
                        {
                            SlevaZamestnavateleEvidovana = zam.Sleva5P != 0 ? true : null,
                            PracovniDobaKratsi = zam.Sleva5P != 0 ? zam.KratsiRozsahPracovniDoby : null,
                            DuvodUplatneni = zam.Sleva5P != 0 ? DejDuvodUplatneniSlevyZamestnavatele(zam.DuvodSlevy5P) : null
                        },
                        EldpSeznam = VytvorEldpSeznam(eldpUdaje)
                    },
                    VykonavanaPozice = new VykonavanaPoziceBezPriznakuDto
                    {
                        MistoVykonuPrace = new MistoVykonuPraceBezPriznakuDto
                        {
                            Obec = osobaZamestnance.ObecPrace?.Nazev,
                            KodObce = osobaZamestnance.ObecPrace?.Kod,
                            KodStatu = osobaZamestnance.ObecPrace != null ? "CZ" : null
                        },
                        UplatnujiPrispevekApz = false,
                        FunkcniPozitky = false,
                        DocasnePrideleniEvidovano = false,
                        FondPracovniDoby = new FondPracovniDobyBezPriznakuDto
                        {
                            StanovenyFond = stanovenyFond,
                            SjednanyFond = sjednanyFond,
                            StanovenaTydenniDoba = tydenniUvazek
                        }
                    },
                    PrubehZamestnani = new PrubehZamestnaniBezPriznakuDto
                    {
                        OdpracovaneDny = new OdpracovaneDnyBezPriznakuDto
                        {
                            DnyEvidencniStav = (int)Math.Round(kalendarniDny, 0),
                            DnyOdpracovanePocet = odpracovano == null ? 0 : (int)Math.Round(odpracovano.Dny, 0)
                        },
                        OdpracovaneHodiny = new OdpracovaneHodinyBezPriznakuDto
                        {
                            Pocet = odpracovano?.Hodiny ?? 0,
                            Rozpad = new RozpadOdpracovanychHodinBezPriznakuDto
                            {
                                Prescas = hodinyPrescas,
                                Riziko = new RizikovaPraceBezPriznakuDto
                                {
                                    HodinyOdpracovanePocet = hodinyRizikove > 0 && kategorizaceRizika != null ? hodinyRizikove : null,
                                    KategorizaceRizika = hodinyRizikove > 0 ? kategorizaceRizika : null,
                                    KategorizaceRizikaText = hodinyRizikove > 0 ? kategorizaceRizikaText : null
                                }
                            }
                        },
                        NeodpracovaneHodiny = new NeodpracovaneHodinyBezPriznakuDto
                        {
                            HodinyNeodpracCelkem = hodinyNeodpracCelkem,
                            HodinyNeodpracNahrada = hodinySNahradou,
                            HodinyNeodpracBezNahrady = hodinyBezNahrady,
                            HodinyNeodpracNeschop = hodinyNeschopnost,
                            HodinyNeodpracDovol = hodinyDovolena,
                            HodinyNeodpracOcr = hodinyOcr,
                            HodinyNeodpracNeomluvenaAbsence = hodinyNeomluvenaAbsence
                        },
                        PrekazkyVPraci = new PrekazkyVPraciBezPriznakuDto
                        {
                            PrekazkaZamestnanec = hodinyPrekazkaZamestnanec,
                            PrekazkaZamestnavatel = hodinyPrekazkaZamestnavatel
                        }
                    },
                    Prijem = new PrijemBezPriznakuDto
                    {
                        Dan = new PrijemDanBezPriznakuDto
                        {
                            ZakladDane = NullPokudNula(zakladDaneCelkem)
                        }
                    },
                    Mzda = new MzdaBezPriznakuDto
                    {
                        MzdaZuctovana = mzdaZuctovana,
                        MzdaRozpad = new MzdaRozpadBezPriznakuDto
                        {
                            Tarif = tarif,
                            OdmenyPravidelne = odmenyPravidelne,
                            OdmenyNepravidelne = odmenyNepravidelne,
                            Priplatky = new PriplatkyBezPriznakuDto
                            {
                                Celkem = priplatkyCelkem,
                                Prescas = priplatekPrescas,
                                Nocni = priplatekNocni,
                                SobotaNedele = priplatekSobotaNedele,
                                Svatek = priplatekSvatek
                            }
                        },
                        Nahrady = new NahradyBezPriznakuDto
                        {
                            MzdyZuctovane = nahradaMzdyZuctovana,
                            Dovolena = nahradaDovolena,
                            Svatky = nahradaSvatky,
                            PrekazkyZamestnavatel = nahradaPrekazkyZamestnavatel,
                            PrekazkyZamestnanec = nahradaPrekazkyZamestnanec,
                            DocasnaNeschopnost = nahradaNeschopnost
                        },
                        Vydelek = new VydelekBezPriznakuDto
                        {
                            VydelekPrumernyHod = prumernyVydelek
                        }
                    }
                };
                // Called on the finished form just before it joins the list.
                ObnovIdFormulareZPuvodnihoOpravnehoHlaseni(formular);
                FormulareBezPriznaku.Add(formular);
            }
            // Runs once after the loop, over all forms built in this call; OznacPrimarniPpv runs
            // first, then the merge.
            OznacPrimarniPpv();
            SlucSouhrnnaDataZamestnanceDoPrimarnihoPpv();
        }
        #endregion
    }
}
