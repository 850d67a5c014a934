/*
 * Picks one primary record (PrimarniPpv) among the BezPriznakuDto forms that share a person key,
 * and merges the summary data of such groups into that primary form. OznacPrimarniPpv marks a
 * primary in every group. SlucSouhrnnaDataZamestnanceDoPrimarnihoPpv keeps that mark for groups of
 * two or more forms and replaces the primary's SouhrnDataZec with a combined summary built by
 * VytvorSouhrnDataZamestnance. Both methods rank forms the same way, by VratPriorituPrimarnihoPpv
 * ascending and then by personal number, so without an existing mark they choose the same form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Alvilia.Aplikace.Forms;
using static Alvilia.Aplikace.Forms.FormSestava;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Re-marks the primary flag per person group, so that one form per group ends with
        /// PrimarniPpv true, groups with a single form included.
        /// </summary>
        private void OznacPrimarniPpv()
        {
            // Forms are grouped by the key from VratKlicOsobyProPrimarniPpv, so the flag is
            // decided per person and not per form.
            foreach (var skupina in FormulareBezPriznaku.GroupBy(VratKlicOsobyProPrimarniPpv))
            {
                foreach (var formular in skupina)
                {
                    // Clearing first drops flags left from an earlier run, so a form that no
                    // longer wins does not stay marked.
                    formular.PrimarniPpv = false;
                }

                // The lowest priority value wins, and ties go to the lowest OsobniCislo. A form
                // without Identifikace sorts after all numbered ones through int.MaxValue.
                // Example: two forms with priority 1 and numbers 7 and 3 give number 3 as primary.
                var primarni = skupina
                    .OrderBy(VratPriorituPrimarnihoPpv)
                    .ThenBy(x => x.Identifikace?.OsobniCislo ?? int.MaxValue)
                    .FirstOrDefault();
                if (primarni != null)
                {
                    primarni.PrimarniPpv = true;
                }
            }
        }

        /// <summary>
        /// Only groups with more than one form are merged, so a single form keeps its own summary
        /// unchanged.
        /// </summary>
        private void SlucSouhrnnaDataZamestnanceDoPrimarnihoPpv()
        {
            foreach (var skupina in FormulareBezPriznaku.GroupBy(VratKlicOsobyProPrimarniPpv).Where(x => x.Count() > 1))
            {
                // An existing mark, such as one set by OznacPrimarniPpv, is kept. The fallback
                // uses the same ranking as that method, so the choice matches when no form is
                // marked.
                var primarni = skupina.FirstOrDefault(x => x.PrimarniPpv)
                    ?? skupina.OrderBy(VratPriorituPrimarnihoPpv).ThenBy(x => x.Identifikace?.OsobniCislo ?? int.MaxValue).FirstOrDefault();
                if (primarni == null)
                    continue;

                // Resetting every flag and then setting one leaves a single primary, even if
                // several forms in the group were marked.
                foreach (var formular in skupina)
                {
                    formular.PrimarniPpv = false;
                }

                primarni.PrimarniPpv = true;
                // The arguments are evaluated before the assignment, so the builder still sees the
                // primary's original SouhrnDataZec as its base.
                primarni.SouhrnDataZec = VytvorSouhrnDataZamestnance(skupina.ToList(), primarni);
            }
        }

        /// <summary>
        /// Builds a new summary whose amounts are totals over every non-null summary in the list,
        /// the primary's own included when it is in the list. A flag is true when any summary has
        /// it. ZvyhodneniDetiMesic and RocniUhrny come from helpers that also receive the base
        /// summary.
        /// </summary>
        private SouhrnDataZecBezPriznakuDto VytvorSouhrnDataZamestnance(List<BezPriznakuDto> formulare, BezPriznakuDto primarniFormular)
        {
            // A null list acts as empty, and forms without a summary are skipped.
            var souhrny = (formulare ?? new List<BezPriznakuDto>())
                .Select(x => x.SouhrnDataZec)
                .Where(x => x != null)
                .ToList();
            // The base falls back from the primary's summary to the first available one, then to
            // an empty object, so the helpers never receive null.
            var zaklad = primarniFormular?.SouhrnDataZec ?? souhrny.FirstOrDefault() ?? new SouhrnDataZecBezPriznakuDto();

            // Each amount goes through SectiSouhrnneCastky. Some calls pass true as a second
            // argument and others do not, so keep that argument with its field when adding or
            // moving fields.
            return new SouhrnDataZecBezPriznakuDto
            {
                Prijmy = new PrijmyBezPriznakuDto
                {
                    ZuctovanoCelkem = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.ZuctovanoCelkem)),
                    OsvobozenoCelkem = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.OsvobozenoCelkem), true),
                    PrispevekZamestnavatele = new PrispevekZamestnavateleBezPriznakuDto
                    {
                        PrispevekPenzPripoj = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.PrispevekZamestnavatele?.PrispevekPenzPripoj), true),
                        PrispevekDoplnPenzPripoj = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.PrispevekZamestnavatele?.PrispevekDoplnPenzPripoj), true),
                        PrispevekPenzPoj = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.PrispevekZamestnavatele?.PrispevekPenzPoj), true),
                        PrispevekZivotPoj = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.PrispevekZamestnavatele?.PrispevekZivotPoj), true),
                        PrispevekDip = SectiSouhrnneCastky(souhrny.Select(x => x.Prijmy?.PrispevekZamestnavatele?.PrispevekDip), true)
                    }
                },
                ZalohaNaDan = new ZalohaNaDanBezPriznakuDto
                {
                    ZakladDane = SectiSouhrnneCastky(souhrny.Select(x => x.ZalohaNaDan?.ZakladDane), true),
                    VypoctenaZaloha = SectiSouhrnneCastky(souhrny.Select(x => x.ZalohaNaDan?.VypoctenaZaloha), true),
                    DanZalohaPoSleve = SectiSouhrnneCastky(souhrny.Select(x => x.ZalohaNaDan?.DanZalohaPoSleve)),
                    DanBonus = SectiSouhrnneCastky(souhrny.Select(x => x.ZalohaNaDan?.DanBonus), true)
                },
                ZvlastniSazbaDane = new ZvlastniSazbaDaneBezPriznakuDto
                {
                    ZakladDane = SectiSouhrnneCastky(souhrny.Select(x => x.ZvlastniSazbaDane?.ZakladDane), true),
                    SrazenaDan = SectiSouhrnneCastky(souhrny.Select(x => x.ZvlastniSazbaDane?.SrazenaDan), true)
                },
                ProhlaseniPoplatnika = souhrny.Any(x => x.ProhlaseniPoplatnika),
                ProhlaseniPoplatnikaDane = new ProhlaseniPoplatnikaDaneBezPriznakuDto
                {
                    ZakladniSleva = SectiSouhrnneCastky(souhrny.Select(x => x.ProhlaseniPoplatnikaDane?.ZakladniSleva), true),
                    ZakladniSlevaInvalidita12 = SectiSouhrnneCastky(souhrny.Select(x => x.ProhlaseniPoplatnikaDane?.ZakladniSlevaInvalidita12), true),
                    RozsirenaSlevaInvalidita3 = SectiSouhrnneCastky(souhrny.Select(x => x.ProhlaseniPoplatnikaDane?.RozsirenaSlevaInvalidita3), true),
                    SlevaZTPP = SectiSouhrnneCastky(souhrny.Select(x => x.ProhlaseniPoplatnikaDane?.SlevaZTPP), true),
                    DanoveZvyhodneniDetiMesic = SectiSouhrnneCastky(souhrny.Select(x => x.ProhlaseniPoplatnikaDane?.DanoveZvyhodneniDetiMesic), true),
                    SlevaDite = SectiSouhrnneCastky(souhrny.Select(x => x.ProhlaseniPoplatnikaDane?.SlevaDite), true),
                    ZvyhodneniDetiMesic = VyberZvyhodneniDetiMesic(zaklad, souhrny)
                },
                RocniUhrny = VytvorSouhrnneRocniUhrny(zaklad, souhrny),
                MzdaCista = new MzdaCistaBezPriznakuDto
                {
                    MzdaCista = SectiSouhrnneCastky(souhrny.Select(x => x.MzdaCista?.MzdaCista)),
                    SrazkyZeMzdyEvidovany = souhrny.Any(x => x.MzdaCista?.SrazkyZeMzdyEvidovany == true),
                    Srazky = new SrazkyBezPriznakuDto
                    {
                        SrazkaPlneniZel = SectiSouhrnneCastky(souhrny.Select(x => x.MzdaCista?.Srazky?.SrazkaPlneniZel), true),
                        SrazkaJalralixZec = SectiSouhrnneCastky(souhrny.Select(x => x.MzdaCista?.Srazky?.SrazkaJalralixZec), true),
                        SrazkaStrava = SectiSouhrnneCastky(souhrny.Select(x => x.MzdaCista?.Srazky?.SrazkaStrava), true),
                        SrazkaZavazkyZec = SectiSouhrnneCastky(souhrny.Select(x => x.MzdaCista?.Srazky?.SrazkaZavazkyZec), true)
                    }
                },
                ZdravPojZamestnavatel = new ZdravotniPojisteniCastkaDto
                {
                    ZdravotniPojisteni = SectiSouhrnneCastky(souhrny.Select(x => x.ZdravPojZamestnavatel?.ZdravotniPojisteni))
                },
                ZdravPojZamestnanec = new ZdravotniPojisteniCastkaDto
                {
                    ZdravotniPojisteni = SectiSouhrnneCastky(souhrny.Select(x => x.ZdravPojZamestnanec?.ZdravotniPojisteni))
                }
            };
        }
    }
}
