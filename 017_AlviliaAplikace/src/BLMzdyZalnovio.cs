/*
 * Payroll routines for the employee's yearly and monthly records, all static.
 * NapoctPodkladyProRocniZuctovaniDaneZamestnance gathers a year's income, insurance, advances and
 * bonuses from the wage items. VypoctiRocniZuctovaniDaneZamestnance then reads those figures to
 * work out the annual tax settlement. DejPrumer, DejPrumery and OrezPrumerNahradyNemoc form a
 * chain: an hourly or daily average, then a tiered cap for sickness compensation. ZuctujMzdy falls
 * back on OductujMzdy to undo a month's posting. The remaining routines open a new year card, lay
 * out shifts from a repeating template, or patch catalogues in place. The only shared state is a
 * static holiday array, loaded once and then reused by every later day count.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class BLMzdyZalnovio
    {

        /// <summary>
        /// Day categories for DejDnyVObdobi2. PD_Svátky is working days plus holidays.
        /// Kalendářní_dny is all three counters added together. Any other value makes the method
        /// return 0.
        /// </summary>
        public enum KtereDnyEnum
        {
            Pracovní_dny = 1,
            Svátky = 2,
            PD_Svátky = 3,
            So_a_Ne = 4,
            Kalendářní_dny = 7

        }
        /// <summary>
        /// Holiday dates, loaded from the database on the first call to DejDnyVObdobi2. They are
        /// kept for the life of the process, so holidays added later are not seen until a restart.
        /// </summary>
        static DateTime[] poleSvatky;

        /// <summary>
        /// Gathers the inputs of the annual tax settlement from the year's wage items of the
        /// employee: income is the sum of items in the tax base, insurance the employee's social
        /// (511) and health (512) insurance, and each month's advance before credits (501) less the
        /// taxpayer credits (503) and the child credit (504) is a withheld advance when positive
        /// and a paid bonus when negative. A closed settlement is left as it is.
        /// </summary>
        public static void NapoctPodkladyProRocniZuctovaniDaneZamestnance(ZamestnanecRok zamRok)
        {
            // A settlement marked closed, or a card without an employee, is left untouched. Every
            // aggregate below stays as stored.
            if (zamRok.RZD_uzavreno || zamRok.Zamestnanec == null) return;

            var rok = zamRok.Rok;
            var zamOid = zamRok.Zamestnanec.Oid;
            // The query loads every wage item of the employee for the year in one list. Items
            // without a wage kind are excluded, so the code filters below can read DruhMzdy
            // without null checks.
            var slozky = zamRok.Session.Query<MzdovaSlozka>()
                .Where(x => x.SkupinaDokladu.Zamestnanec.Oid == zamOid && x.SkupinaDokladu.Doklad.Rok == rok && x.DruhMzdy != null)
                .ToList();

            zamRok.RZD_prijmy = slozky.Where(x => x.DruhMzdy.ZakladDane).Sum(x => x.Castka);
            zamRok.RZD_pojistne = slozky.Where(x => x.DruhMzdy.Kod == "511" || x.DruhMzdy.Kod == "512").Sum(x => x.Castka);

            decimal zalohy = 0m;
            decimal bonusy = 0m;
            // The months are grouped so that the sign test runs on each month's net sum. Example:
            // monthly totals of 1,200, 800 and -300 give advances of 2,000 and bonuses of 300. A
            // month that sums to exactly 0 changes neither figure.
            foreach (var mesic in slozky.GroupBy(x => x.SkupinaDokladu.Doklad.Mesic))
            {
                // The three codes are added as stored, so any sign carried by the credit items is
                // kept in the month's total.
                var danPoSlevach = mesic.Where(x => x.DruhMzdy.Kod == "501" || x.DruhMzdy.Kod == "503" || x.DruhMzdy.Kod == "504").Sum(x => x.Castka);
                if (danPoSlevach > 0)
                    zalohy += danPoSlevach;
                else
                    bonusy -= danPoSlevach;
            }
            zamRok.RZD_zalohy = zalohy;
            zamRok.RZD_vyplacenebonusy = bonusy;
        }

        /// <summary>
        /// Computes the annual settlement from the figures already on the card: the year's income,
        /// advances, bonuses, non-taxable deductions (NCZD_celkem) and the SND_ credit fields. It
        /// combines them with the payer's other incomes and writes the tax, the credits, the child
        /// benefit and the final refund. A closed card, or a year without wage parameters, returns
        /// with nothing written.
        /// </summary>
        public static void VypoctiRocniZuctovaniDaneZamestnance(ZamestnanecRok zamRok, MzdoveParametry mzdPar = null)
        {
            if (zamRok.RZD_uzavreno) return;

            var rok = zamRok.Rok;
            var zam = zamRok.Zamestnanec;
            var ds = zamRok.DatovyProstor;

            if (mzdPar == null)
            {
                // When no parameters are passed in, the code uses the latest month's parameters of
                // the settlement year.
                mzdPar = ds.Query<MzdoveParametry>().Where(x => x.Rok == rok).OrderByDescending(x => x.Mesic).FirstOrDefault();
            }

            if (mzdPar == null) return;
            var od = new DateTime(rok, 1, 1);
            var pocetDnuVRoce = (decimal)(od.AddYears(1).AddDays(-1) - od).Days + 1;
            var dane10 = new decimal(15);
            var dane15 = new decimal(23);
            var danPredSlevami = 0m;
            // The amounts from other payers are summed from JinePrijmy and added to the employee's
            // own figures. Each total below is the sum of these two parts.
            zamRok.RZD_prijmyjiniplatci = zamRok.JinePrijmy.Sum(x => x.RZD_prijmy);
            zamRok.RZD_prijmycelkem = zamRok.RZD_prijmy + zamRok.RZD_prijmyjiniplatci;

            zamRok.RZD_zalohyjiniplatci = zamRok.JinePrijmy.Sum(x => x.RZD_zalohy);
            zamRok.RZD_zalohycelkem = zamRok.RZD_zalohy + zamRok.RZD_zalohyjiniplatci;

            zamRok.RZD_bonusyjiniplatci = zamRok.JinePrijmy.Sum(x => x.RZD_bonusy);
            zamRok.RZD_vyplacenebonusycelkem = zamRok.RZD_vyplacenebonusy + zamRok.RZD_bonusyjiniplatci;

            zamRok.RZD_danposleve = 0m;
            zamRok.RZD_preplatekcelkem = 0m;
            var zaklad = zamRok.RZD_prijmycelkem;

            // The taxable base is the combined income less the deductions. Only a positive base on
            // a card that asks for settlement goes on to the tax calculation. Anything else falls
            // to the branch that zeroes every result.
            zaklad -= zamRok.NCZD_celkem;

            zamRok.RZD_zaklad = 0m;
            if (zaklad>0 && zamRok.PozadujeRocniZuctovani )
            {
                // The base is rounded down to whole hundreds, for example 123,456.78 becomes
                // 123,400.
                zaklad = Math.Floor(zaklad / 100m) * 100m;
                zamRok.RZD_zakladPoOdpoctechZaokr = zaklad;

                var limitVyssiDan = mzdPar.LimitVyssiDan;
                // A limit of zero in the parameters is replaced by a fixed value for the few years
                // listed. For any other year it stays 0, and then the whole base is taxed at the
                // higher rate.
                if (limitVyssiDan == 0)
                {
                    if (rok == 2019) limitVyssiDan = 1672080;
                    if (rok == 2020) limitVyssiDan = 1672080;
                    if (rok == 2021) limitVyssiDan = 1701168;
                    if (rok == 2022) limitVyssiDan = 1867728;
                }
                // dane10 holds 15 and dane15 holds 23, as percentages. Example with a base of
                // 2,000,000 and a limit of 1,800,000: 270,000 plus 46,000 gives 316,000.
                if (zaklad <= limitVyssiDan)
                {
                    danPredSlevami = zaklad * dane10 / 100;
                }
                else
                {
                    danPredSlevami = limitVyssiDan * dane10 / 100 + (zaklad - limitVyssiDan) * dane15 / 100;
                }
                // The tax before credits is rounded up to a whole unit. It is stored both as the
                // recomputed tax and as the starting tax after credits.
                danPredSlevami = Math.Ceiling(danPredSlevami);
                zamRok.RZD_prepoctenaDan = danPredSlevami;
                zamRok.RZD_danposleve = danPredSlevami;

                // Credits count only when the employee signed the declaration. Without it, the
                // child fields are zeroed and the settlement differences below are not recomputed,
                // so the total further down reads the values already stored.
                if (zamRok.PodepsalProhlaseniKDani)
                {
                    var slevySkutecne = zamRok.SND_poplatnik + zamRok.SND_manzelka + zamRok.SND_invalidazakladni + zamRok.SND_invalidarozsirena + zamRok.SND_invalidaZTP
                        + zamRok.SND_student + zamRok.SND_skolka + zamRok.SND_exekuce;


                    zamRok.RZD_slevabezdeti = slevySkutecne;

                    // The non-child credits can lower the tax to zero but never below it.
                    var OdectenoOdDane = Math.Min(slevySkutecne, danPredSlevami);
                    zamRok.RZD_danposleve = danPredSlevami - OdectenoOdDane;
                    var bylJedno = false;
                    var slevaDeti = 0m;
                    var bonus = 0m;


                    // The child-benefit path also opens when no child credit is claimed but
                    // bonuses were paid during the year. The paid bonuses still have to be settled
                    // against a zero entitlement.
                    if (zamRok.SND_deti > 0 || zamRok.RZD_vyplacenebonusycelkem > 0)
                    {
                        bylJedno = true;

                        // If the child credit fits inside the remaining tax, it is all used as a
                        // credit and no bonus arises.
                        if (zamRok.SND_deti <= zamRok.RZD_danposleve)
                        {
                            slevaDeti = zamRok.SND_deti;
                            bonus = 0;
                        }
                        else
                        {
                            // Otherwise the credit is capped at the remaining tax. The excess
                            // becomes a bonus only if it is at least 100 and the year's total
                            // income reaches six times the minimum wage. Example: remaining tax
                            // 5,000 and child credit 8,000 give a credit of 5,000 and a bonus of
                            // 3,000.
                            if (zamRok.SND_deti - zamRok.RZD_danposleve < 100 || zamRok.RZD_prijmycelkem < mzdPar.MinimalniMzda * 6)
                            {
                                slevaDeti = zamRok.RZD_danposleve;
                                bonus = 0;
                            }
                            else
                            {
                                slevaDeti = zamRok.RZD_danposleve;
                                bonus = zamRok.SND_deti - zamRok.RZD_danposleve;
                            }
                        }
                    }

                    zamRok.RZD_jedanovezvyhodneni = bylJedno;
                    zamRok.RZD_slevadeti = slevaDeti;
                    zamRok.RZD_bonusdeti = bonus;
                    // With child benefit, the result is split into two parts. The first is the tax
                    // difference: advances less the tax after the child credit. The second is the
                    // bonus difference: the bonus due less the bonuses already paid. Their sum is
                    // the compensation, and the plain overpayment stays zero.
                    if (zamRok.RZD_jedanovezvyhodneni)
                    {
                        zamRok.RZD_preplateknedoplatek = 0;
                        zamRok.RZD_danposlevedeti = zamRok.RZD_danposleve - zamRok.RZD_slevadeti;
                        zamRok.RZD_rozdilnadani = zamRok.RZD_zalohycelkem - zamRok.RZD_danposlevedeti;
                        zamRok.RZD_rozdilnabonusu = zamRok.RZD_bonusdeti - zamRok.RZD_vyplacenebonusycelkem;
                        zamRok.RZD_kompenzacezvyhodneni = zamRok.RZD_rozdilnadani + zamRok.RZD_rozdilnabonusu;
                    }
                    else
                    {
                        // Without child benefit, the overpayment is the advances less the tax
                        // after credits. A negative value is an underpayment.
                        zamRok.RZD_preplateknedoplatek = zamRok.RZD_zalohycelkem - zamRok.RZD_danposleve;
                        zamRok.RZD_danposlevedeti = 0;
                        zamRok.RZD_rozdilnadani = 0;
                        zamRok.RZD_rozdilnabonusu = 0;
                        zamRok.RZD_kompenzacezvyhodneni = 0;
                    }

                }
                else
                {
                    zamRok.RZD_jedanovezvyhodneni = false;
                    zamRok.RZD_slevadeti = 0m;
                    zamRok.RZD_bonusdeti = 0m;
                }

                // The total is the overpayment plus the compensation. Only one of the two can be
                // non-zero after the child branches above.
                var preplacky = zamRok.RZD_preplatekcelkem = zamRok.RZD_preplateknedoplatek + zamRok.RZD_kompenzacezvyhodneni;
                // Results below 50 are dropped, and this includes every underpayment. For example
                // -1,200 and 49 both become 0, while 50 is kept.
                if (preplacky < 50) preplacky = 0;

                zamRok.RZD_preplatekcelkem = preplacky;
            }

            else
            {
                // With no positive base, or with no settlement requested, every result field is
                // cleared. Note that the income and advance totals above were already written.
                zamRok.RZD_zakladPoOdpoctechZaokr = 0;
                zamRok.RZD_prepoctenaDan = 0;
                zamRok.RZD_danposleve = 0;

                zamRok.RZD_slevabezdeti = 0;
                zamRok.RZD_danposleve = 0;
                zamRok.RZD_slevadeti = 0;
                zamRok.RZD_bonusdeti = 0;
                zamRok.RZD_preplateknedoplatek = 0;
                zamRok.RZD_danposlevedeti = 0;
                zamRok.RZD_rozdilnadani = 0;
                zamRok.RZD_rozdilnabonusu = 0;
                zamRok.RZD_kompenzacezvyhodneni = 0;
                zamRok.RZD_jedanovezvyhodneni = false;
                zamRok.RZD_slevadeti = 0m;
                zamRok.RZD_bonusdeti = 0m;
                zamRok.RZD_preplatekcelkem = 0m;
            }
            // The time of calculation is stamped only on runs that got past the early returns.
            zamRok.RZD_datum_vypoctu = DateTime.Now;
        }

        /// <summary>
        /// Runs the same tax and credit steps as VypoctiRocniZuctovaniDaneZamestnance, with these
        /// differences. It does not check whether the settlement is closed or requested. It does
        /// not recompute the totals from other payers, and it stops after setting the child credit
        /// and bonus, without settlement differences, a refund total or a timestamp.
        /// </summary>
        public static void VypoctiRocniZuctovaniDaneZamestnanceOld(ZamestnanecRok zamRok, MzdoveParametry mzdPar = null)
        {
            var rok = zamRok.Rok;
            var zam = zamRok.Zamestnanec;
            var ds = zamRok.DatovyProstor;

            if (mzdPar == null)
            {
                mzdPar = ds.Query<MzdoveParametry>().Where(x => x.Rok == rok).OrderByDescending(x => x.Mesic).FirstOrDefault();
            }

            if (mzdPar == null) return;
            var od = new DateTime(rok, 1, 1);
            var pocetDnuVRoce = (decimal)(od.AddYears(1).AddDays(-1) - od).Days + 1;
            var dane10 = new decimal(15);
            var dane15 = new decimal(23);

            var danPredSlevami = 0m;

            // This variant reads the stored total income as it is, so the other-payer totals must
            // already be up to date on the card.
            var zaklad = zamRok.RZD_prijmycelkem;

            zaklad -= zamRok.NCZD_celkem;

            zamRok.RZD_zaklad = 0m;
            // Unlike the current calculation, any positive base is taxed here, whether or not the
            // card requests settlement.
            if (zaklad > 0)
            {
                zaklad = Math.Floor(zaklad / 100m) * 100m;
                zamRok.RZD_zakladPoOdpoctechZaokr = zaklad;

                var limitVyssiDan = mzdPar.LimitVyssiDan;
                if (limitVyssiDan == 0)
                {
                    if (rok == 2019) limitVyssiDan = 1672080;
                    if (rok == 2020) limitVyssiDan = 1672080;
                    if (rok == 2021) limitVyssiDan = 1701168;
                    if (rok == 2022) limitVyssiDan = 1867728;
                }
                if (zaklad <= limitVyssiDan)
                {
                    danPredSlevami = zaklad * dane10 / 100;
                }
                else
                {
                    danPredSlevami = limitVyssiDan * dane10 / 100 + (zaklad - limitVyssiDan) * dane15 / 100;
                }
                danPredSlevami = Math.Ceiling(danPredSlevami);
                zamRok.RZD_prepoctenaDan = danPredSlevami;
                zamRok.RZD_danposleve = danPredSlevami;

                if (zamRok.PodepsalProhlaseniKDani)
                {
                    var slevySkutecne = zamRok.SND_poplatnik + zamRok.SND_invalidazakladni + zamRok.SND_invalidarozsirena + zamRok.SND_invalidaZTP
                        + zamRok.SND_student + zamRok.SND_skolka + zamRok.SND_exekuce + zamRok.SND_manzelka;


                    zamRok.RZD_slevabezdeti = slevySkutecne;
                    var slevaVyhledySkutecne = slevySkutecne;
                    var OdectenoOdDane = Math.Min(slevaVyhledySkutecne, danPredSlevami);
                    zamRok.RZD_danposleve = danPredSlevami - OdectenoOdDane;
                    var bylJedno = false;
                    var slevaDeti = 0m;
                    var bonus = 0m;

                    if (zamRok.SND_deti > 0 || zamRok.RZD_vyplacenebonusycelkem > 0)
                    {
                        bylJedno = true;

                        if (zamRok.SND_deti <= zamRok.RZD_danposleve)
                        {
                            slevaDeti = zamRok.SND_deti;
                            bonus = 0;
                        }
                        else
                        {
                            if (zamRok.SND_deti - zamRok.RZD_danposleve < 100 || zamRok.RZD_prijmycelkem < mzdPar.MinimalniMzda * 6)
                            {
                                slevaDeti = zamRok.RZD_danposleve;
                                bonus = 0;
                            }
                            else
                            {
                                slevaDeti = zamRok.RZD_danposleve;
                                bonus = zamRok.SND_deti - zamRok.RZD_danposleve;
                            }
                        }
                    }

                    zamRok.RZD_jedanovezvyhodneni = bylJedno;
                    zamRok.RZD_slevadeti = slevaDeti;
                    zamRok.RZD_bonusdeti = bonus;
                }
                else
                {
                    zamRok.RZD_jedanovezvyhodneni = false;
                    zamRok.RZD_slevadeti = 0m;
                    zamRok.RZD_bonusdeti = 0m;
                }
            }
        }

        /// <summary>
        /// Returns the employee's card for the given year, creating it if it is missing. When a
        /// previous year's card exists and the employment does not end in or before this year, it
        /// carries over leave and the tax declaration and copies or refreshes the year's tax
        /// credits. The two ref flags report whether the card was created and whether credits were
        /// copied.
        /// </summary>
        public static ZamestnanecRok PridejRokZamestnance(Zamestnanec zamestnanec, int rok, ref bool zalozenNovyRok, ref bool zkopirovanySlevy)
        {
            zalozenNovyRok = false;
            zkopirovanySlevy = false;
            // The lookup runs on the employee's year collection, so a card that was already
            // created but not yet saved in this session is found and reused.
            var zamRok = zamestnanec.RocniUdaje.FirstOrDefault(x => x.Rok == rok);
            if (zamRok == null)
            {
                zamRok = new ZamestnanecRok(zamestnanec.DatovyProstor.Session);
                zamRok.Rok = rok;

                zamestnanec.RocniUdaje.Add(zamRok);
                zalozenNovyRok = true;
            }
            // Validations are suspended so that the half-filled card does not fail validation
            // while its fields are set one by one. They are resumed just before the return.
            var zamRokValidace = zamRok.DejValidace<ZamestnanecRokValidace>();
            zamRokValidace.SuspendValidations();
            ZamestnanecRok minulyRok;

            minulyRok = zamestnanec.RocniUdaje.FirstOrDefault(x => x.Rok == rok - 1);
            int rokUkonceni = 0;
            if (zamestnanec.DatumUkonceni != null) rokUkonceni = zamestnanec.DatumUkonceni.Value.Year;
            // The carry-over needs the previous year's card. It also needs either no end date or
            // an end in a later year. An employee whose employment ends within the target year
            // gets the card but nothing carried over.
            if (minulyRok != null && (rokUkonceni == 0 || rokUkonceni > rok))
            {
                // prevezmu ze zaměstnání

                var slevyzak = zamestnanec.DatovyProstor.Query<SlevaNaDani>().Where(x => x.Rok == rok).ToList();

                // Carried hours are the previous year's entitlement plus the hours it carried in,
                // less the hours used. Example: 160 plus 20 less 150 gives 30.
                zamRok.DovolenaPrevodHodin = minulyRok.DovolenaNarokHodin + minulyRok.DovolenaPrevodHodin - minulyRok.DovolenaCerpaniHodin;
                zamRok.DovolenaNarok = minulyRok.DovolenaNarok;

                if (zamRok.DovolenaTydny == 0)
                {
                    zamRok.DovolenaTydny = minulyRok.DovolenaTydny;
                }

                // A manually entered entitlement is copied unchanged. Otherwise it is recomputed
                // from the December month card of the previous year, and only if that card has
                // positive weekly hours.
                if (minulyRok.DovolenaNarokRucniZadani)
                {
                    zamRok.DovolenaNarokRucniZadani = true;
                    zamRok.DovolenaNarokHodinZaklad = minulyRok.DovolenaNarokHodinZaklad;
                }
                else
                {
                    var mesicniUdaj = zamestnanec.MesicniUdaje.Where(x => x.Rok == rok - 1 && x.Mesic == 12).FirstOrDefault();

                    if (mesicniUdaj != null && mesicniUdaj.TydenniUvazek > 0)
                    {
                        var od = zamestnanec.DatumNastupu;
                        DateTime? doDatum = zamestnanec.DatumUkonceni;
                        decimal dovolenaNarok = 0;
                        var vypocitat = true;
                        // Agreement-type work (DPP, DPČ) and a missing activity give no
                        // entitlement. The value written below is then 0.
                        if (zamestnanec.VydelecnaCinnost == null || zamestnanec.VydelecnaCinnost.Kod == "DPP" || zamestnanec.VydelecnaCinnost.Kod == "DPČ")
                        {
                            vypocitat = false;
                        }
                        else
                        {
                            // A start in an earlier year is moved to the first day of the target
                            // year. A start after the target year gives no entitlement.
                            if (od.Year < rok)
                            {
                                od = new DateTime(rok, 1, 1);
                            }
                            else if (od.Year > rok)
                            {
                                vypocitat = false;
                            }

                            if (vypocitat)
                            {

                                // The end date is taken in this order: the termination date if it
                                // falls in or before the year, then the notice date, then the end
                                // of a fixed term. A date in a later year is left as it is.
                                if (doDatum != null && doDatum.Value.Year <= rok)
                                { }
                                else if (zamestnanec.VypovedKeDni != null && zamestnanec.VypovedKeDni.Value.Year <= rok) doDatum = zamestnanec.VypovedKeDni;
                                else if (zamestnanec.DobaUrcitaDo != null && zamestnanec.DobaUrcitaDo.Value.Year <= rok) doDatum = zamestnanec.DobaUrcitaDo;

                                // Employment that ended before the target year gives no
                                // entitlement.
                                if (doDatum != null && doDatum.Value.Year < rok) vypocitat = false;

                            }

                        }
                        dovolenaNarok = 0;
                        if (vypocitat)
                        {
                            // The weeks come from the new card, which was filled from the previous
                            // year above when it was zero.
                            int tydny = Convert.ToInt32(zamRok.DovolenaTydny);
                            dovolenaNarok = (decimal)BLMzdy.DejNarokNaDovolenou(od, doDatum, tydny, mesicniUdaj.TydenniUvazek);
                        }
                        zamRok.DovolenaNarokHodinZaklad = dovolenaNarok;
                    }
                }

                zamRok.PodepsalProhlaseniKDani = minulyRok.PodepsalProhlaseniKDani;
                zamRok.PozadujeRocniZuctovani = minulyRok.PozadujeRocniZuctovani;
                // The credits are copied only when the employee has none for the new year yet. The
                // flag is set even when no previous credit qualifies and nothing is copied.
                if (!zamestnanec.SlevyNaDani.Any(x => x.Rok == rok))
                {
                    zkopirovanySlevy = true;
                    // Only credits of the previous year that ran to month 12 and have a credit
                    // kind are candidates.
                    var minSlevy = zamestnanec.SlevyNaDani.Where(x => x.Rok == rok - 1 && x.MesicDO == 12 && x.DruhSlevy != null).ToList();

                    foreach (var slevaakt in minSlevy)
                    {
                        // The credit kind is looked up in the new year's catalogue by code. A
                        // previous credit whose code has no entry for the new year is skipped.
                        var slevanova = slevyzak.FirstOrDefault(x => x.Kod == slevaakt.DruhSlevy.Kod);
                        if (slevanova == null) continue;

                        var slevaNova = new ZamestnanecSlevaNaDani(zamestnanec.DatovyProstor.Session);
                        slevaakt.CloneMe(slevaNova);
                        slevaNova.Rok = rok;
                        slevaNova.DruhSlevy = slevanova;
                        slevaNova.MesicOd = 1;
                        // The amount comes from the new year's catalogue rather than from the old
                        // credit. The credit runs from month 1, while the other fields are cloned
                        // from the old one.
                        slevaNova.Castka = slevanova.Castka;
                        slevaNova.ZamestnanecRok = zamRok;
                    }
                }
                else
                {
                    // When the year already has credits, their amounts are refreshed from the
                    // catalogue and each is linked to this card. No new credits are made.
                    foreach (var slevaNova in zamestnanec.SlevyNaDani.Where(x => x.Rok == rok && x.DruhSlevy != null))
                    {
                        var slevanova = slevyzak.FirstOrDefault(x => x.Kod == slevaNova.DruhSlevy.Kod);
                        if (slevanova == null) continue;
                        slevaNova.Castka = slevanova.Castka;
                        slevaNova.ZamestnanecRok = zamRok;
                    }
                }
            }
            zamRokValidace.ResumeValidations();
            return zamRok;
        }

        /// <summary>
        /// Counts the working days, holidays, weekend days or all days from odeDne to poDen, with
        /// both ends included. Days with a non-working shift count as weekend. An empty or reversed
        /// range, or a span of 10,000 days or more, returns 0.
        /// </summary>
        public static decimal DejDnyVObdobi2(DateTime odeDne, DateTime poDen, BLMzdyZalnovio.KtereDnyEnum ktere, Zamestnanec zamestnanec = null)
        {
            odeDne = odeDne.Date;
            poDen = poDen.Date;
            // počet pracovních dnů v období - počítám svátky zvlášť
            var pocetDni = (decimal)0;

            // The holiday list is loaded once in its own session and reused by every later call.
            if (poleSvatky == null)
            {
                using (var session = SupervisorCore.GetSession())
                {
                    poleSvatky = session.Query<StatniSvatek>().Select(x => x.Datum).ToArray();
                }
            }

            if (poleSvatky != null && odeDne <= poDen)
            {
                if ((poDen - odeDne).TotalDays < 10000)
                {
                    var proDen = odeDne.Date;
                    var pocetSoaNe = 0;
                    var pocetSvatku = 0;
                    var pocetPracDni = 0;
                    // When the employee has a shift template, the employee's planned shifts in the
                    // range decide each day. A day without a shift, or whose shift has no kind,
                    // falls back to the calendar.
                    if (zamestnanec != null && zamestnanec.SablonaRozvrhuSmen != null)
                    {
                        var smeny = zamestnanec.Osoba.Smeny.Where(x => x.ZakladniDobaOd.Date >= odeDne.Date && x.ZakladniDobaOd.Date <= poDen.Date).ToList();

                        do
                        {
                            var smena = smeny.FirstOrDefault(x => x.ZakladniDobaOd.Date == proDen);

                            // Weekends are checked before holidays, so a holiday on a Saturday or
                            // Sunday counts as a weekend day and not as a holiday.
                            if (smena == null || smena.DruhSmeny == null)
                            {
                                if (proDen.DayOfWeek == DayOfWeek.Saturday || proDen.DayOfWeek == DayOfWeek.Sunday) pocetSoaNe++;
                                else if (poleSvatky.Any(x => x == proDen)) pocetSvatku++;
                                else pocetPracDni++;
                            }
                            else
                            {
                                // A shift of a non-working kind is counted in the weekend bucket
                                // whatever the weekday. A working shift on a holiday counts as a
                                // holiday.
                                if (smena.DruhSmeny.JePracovni == false) pocetSoaNe++;
                                else if (poleSvatky.Any(x => x == proDen)) pocetSvatku++;
                                else pocetPracDni++;

                            }

                            proDen = proDen.AddDays(1);
                        } while (proDen <= poDen);
                    }
                    else
                    {
                        do
                        {
                            if (proDen.DayOfWeek == DayOfWeek.Saturday || proDen.DayOfWeek == DayOfWeek.Sunday) pocetSoaNe++;
                            else if (poleSvatky.Any(x => x == proDen)) pocetSvatku++;
                            else pocetPracDni++;


                            proDen = proDen.AddDays(1);
                        } while (proDen <= poDen);
                    }

                    // Example: a Friday to Monday range with a holiday on Monday gives one working
                    // day, one holiday and two weekend days. PD_Svátky is then 2 and
                    // Kalendářní_dny is 4.
                    if (ktere == BLMzdyZalnovio.KtereDnyEnum.Pracovní_dny) pocetDni = pocetPracDni;
                    else if (ktere == BLMzdyZalnovio.KtereDnyEnum.Svátky) pocetDni = pocetSvatku;
                    else if (ktere == BLMzdyZalnovio.KtereDnyEnum.PD_Svátky) pocetDni = pocetSvatku + pocetPracDni;
                    else if (ktere == BLMzdyZalnovio.KtereDnyEnum.So_a_Ne) pocetDni = pocetSoaNe;
                    else if (ktere == BLMzdyZalnovio.KtereDnyEnum.Kalendářní_dny) pocetDni = pocetSvatku + pocetPracDni + pocetSoaNe;
                }
            }
            return pocetDni;
        }

        /// <summary>
        /// Selects which of the three values from DejPrumery DejPrumer returns.
        /// </summary>
        public enum TypPrumeruMzdyEnum
        {
            Denní_PPV = 0,
            Hodinový_PPV = 1,
            Hodinový_nem_náhrada = 2,
        }

        /// <summary>
        /// Returns one of the averages from DejPrumery: daily, hourly, or the hourly sickness
        /// compensation. Without wage parameters for the year up to the given month, it returns 0.
        /// </summary>
        public static decimal DejPrumer(Zamestnanec zamestnanec, int rok, int mesic, TypPrumeruMzdyEnum typ, Session session, MzdoveParametry mzdPar = null)
        {
            if (mzdPar == null)
            {
                // The parameters are the latest ones of the year whose month is not after the
                // requested month. They are read through the employee's session, not the session
                // argument.
                var dp = zamestnanec.Session.Query<MzdoveParametry>().Where(x => x.Rok == rok && x.Mesic <= mesic).OrderByDescending(x => x.Mesic).FirstOrDefault();
                mzdPar = dp;
            }
            var vysledek = (decimal)0;

            var p1 = (decimal)0;
            var p2 = (decimal)0;
            var p3 = (decimal)0;



            if (mzdPar != null)
            {
                DejPrumery(zamestnanec, rok, mesic, ref p1, ref p2, ref p3, session, mzdPar);

                // The three averages start at zero, and DejPrumery changes only those it can
                // compute.
                if (typ == TypPrumeruMzdyEnum.Denní_PPV) vysledek = p2;
                else if (typ == TypPrumeruMzdyEnum.Hodinový_PPV) vysledek = p1;
                else if (typ == TypPrumeruMzdyEnum.Hodinový_nem_náhrada) vysledek = p3;
            }

            return vysledek;
        }


        /// <summary>
        /// Works out the hourly and daily averages, first from the previous quarter's record and
        /// then from the latest month card. It raises the hourly value to the guaranteed minimum
        /// and derives the sickness compensation from it. Outputs are only assigned in some
        /// branches, so the caller's incoming values survive when no source applies.
        /// </summary>
        public static void DejPrumery(Zamestnanec zamestnanec, int rok, int mesic, ref decimal hodinovy, ref decimal denni, ref decimal nemoc, Session session, MzdoveParametry mzdPar)
        {
            if (mzdPar == null || session == null) return;


            // The previous quarter is taken. Month 12 gives quarter 4 and so quarter 3. Month 2
            // gives quarter 1 and so quarter 4 of the previous year.
            var kvartal = (mesic + 2) / 3;

            var minRok = rok;
            var minKvartal = kvartal - 1;

            if (minKvartal == 0)
            {
                minKvartal = 4;
                minRok--;
            }

            var zamKvart = session.Query<ZamestnanecKvartal>().Where(x => x.Zamestnanec.Oid == zamestnanec.Oid && x.Rok == minRok && x.Kvartal == minKvartal).FirstOrDefault();


            if (zamKvart != null)
            {
                // A quarter with at least 21 days uses its stored averages. Otherwise a positive
                // probable hourly earning is used instead.
                if (zamKvart.Dny >= 21)
                {
                    denni = zamKvart.PrumerDen;
                    hodinovy = zamKvart.PrumerHod;
                }
                else if (zamKvart.PravdepodobnyHodVydelek > 0)
                {
                    var mz = zamestnanec.MesicniUdaje.FirstOrDefault(x => x.Zamestnanec.Oid == zamestnanec.Oid && x.Rok == rok && x.Mesic == mesic);
                    // The daily value is the probable hourly earning times the weekly hours times
                    // 4.348. For example, 200 times 40 times 4.348 gives 34,784.
                    denni = zamKvart.PravdepodobnyHodVydelek * mz.TydenniUvazek * 4.348m;
                    hodinovy = zamKvart.PravdepodobnyHodVydelek;
                }
            }

            // The month card is used only when the quarter gave no hourly value. Its choice is the
            // latest card not after the requested month.
            if (hodinovy == 0)
            {
                var mz = zamestnanec.MesicniUdaje.Where(x => x.Rok < rok || (x.Rok == rok && x.Mesic <= mesic)).OrderByDescending(x => x.Rok * 100 + x.Mesic).FirstOrDefault();
                if (mz != null)
                {
                    if (mz.HodinovaMzda > 0)
                    {
                        hodinovy = AXMath.Round(mz.HodinovaMzda, 2);
                        // With an hourly wage, the daily value is that wage times the daily hours,
                        // rounded to whole units.
                        denni = AXMath.Round(hodinovy * mz.DenniUvazek, 0);
                    }
                    else
                    {
                        if (mz.MesicniMzda > 0)
                        {
                            // With a monthly wage, the wage plus the personal bonus is spread over
                            // 21.74 days and over weekly hours times 4.348 weeks. For example,
                            // 34,000 gives a daily value of 1,563.94 and, at 40 hours, an hourly
                            // value of 195.49.
                            denni = AXMath.Round((mz.MesicniMzda + mz.OsobniHodnoceni) / 21.74m, 2);
                            if (mz.TydenniUvazek > 0)
                            {
                                hodinovy = AXMath.Round((mz.MesicniMzda + mz.OsobniHodnoceni) / mz.TydenniUvazek / 4.348m, 2);
                            }

                        }

                    }
                }
            }

            // A positive guaranteed hourly wage sets a floor for the hourly value only. The daily
            // value is not raised.
            var zarucenaMzda = mzdPar.ZarucenaHodMzda;
            if (zarucenaMzda > 0)
            {
                // The working week is five times the default daily hours from settings, or 40
                // hours when that setting is not positive.
                var ucetPracTyd = (decimal)40;

                if (SupervisorKlasikCore.Nastaveni.ZakladniDenniUvazek > 0)
                {
                    ucetPracTyd = SupervisorKlasikCore.Nastaveni.ZakladniDenniUvazek * 5;
                }

                // The guaranteed wage is scaled to a 40-hour week. Example: 100 with a 37.5-hour
                // week gives 100 / 37.5 × 40 = 106.67, rounded to 106.7.
                var zarucHodMzda40h = AXMath.Round(zarucenaMzda / ucetPracTyd * 40, 1);
                if (hodinovy < zarucHodMzda40h) hodinovy = zarucHodMzda40h;
            }

            nemoc = OrezPrumerNahradyNemoc(hodinovy, mzdPar);
        }

        /// <summary>
        /// Applies a tiered reduction to an hourly amount, using three thresholds taken from Rpn1
        /// to Rpn3. Up to the first threshold 90% counts, up to the second 60%, and up to the third
        /// 30%. Anything above the third adds nothing. A non-positive amount or missing parameters
        /// give 0.
        /// </summary>
        public static decimal OrezPrumerNahradyNemoc(decimal castka, MzdoveParametry mzdoveParametry)
        {
            var vysledek = (decimal)0;
            if (castka > 0 && mzdoveParametry != null)
            {
                // Each threshold is 0.175 times its parameter, rounded to four places and then up
                // to whole cents. For example, 200 gives 35.00.
                var nahrada1zaok = Math.Ceiling(AXMath.Round(mzdoveParametry.Rpn1 * 0.175m, 4) * 100) / 100;
                var nahrada2zaok = Math.Ceiling(AXMath.Round(mzdoveParametry.Rpn2 * 0.175m, 4) * 100) / 100;
                var nahrada3zaok = Math.Ceiling(AXMath.Round(mzdoveParametry.Rpn3 * 0.175m, 4) * 100) / 100;

                // Example with thresholds of 35, 52 and 104 and an amount of 60: 31.5 plus 10.2
                // plus 2.4 gives 44.1.
                if (castka <= nahrada1zaok) vysledek = castka * 0.9m;
                else if (castka <= nahrada2zaok) vysledek = nahrada1zaok * 0.9m + (castka - nahrada1zaok) * 0.6m;
                else if (castka <= nahrada3zaok) vysledek = nahrada1zaok * 0.9m + (nahrada2zaok - nahrada1zaok) * 0.6m + (castka - nahrada2zaok) * 0.3m;
                else vysledek = nahrada1zaok * 0.9m + (nahrada2zaok - nahrada1zaok) * 0.6m + (nahrada3zaok - nahrada2zaok) * 0.3m;
            }
            return vysledek;
        }


        /// <summary>
        /// Estimates an average monthly gross and net pay at the given date from the hourly
        /// average. The net is the gross less employee social and health insurance and a monthly
        /// income tax, with part of the credits added back. It returns false and leaves both
        /// outputs unchanged when there is no session, no month card or no year card up to that
        /// date.
        /// </summary>
        public static bool DejPrumeryProPracovniUrad(Zamestnanec zam, DateTime keDni, ref decimal prumeHruba, ref decimal prumerCista, Session session = null)
        {
            var vyslo = false;
            var rok = keDni.Year;
            var mesic = keDni.Month;
            if (session == null) session = zam.Session;

            // The hourly average is computed before any other check, using parameters found
            // through the employee's session.
            var prumerUpraveny = DejPrumer(zam, rok, mesic, TypPrumeruMzdyEnum.Hodinový_PPV, session);
            var za = zam.MesicniUdaje.Where(x => (x.Rok < rok || (x.Rok == rok && x.Mesic <= mesic))).OrderByDescending(x => x.Rok * 100 + x.Mesic).FirstOrDefault();
            var zru = zam.RocniUdaje.Where(x => x.Rok <= rok).OrderByDescending(x => x.Rok).FirstOrDefault();


            if (session != null && za != null && zru != null)
            {
                // The gross is the hourly average times 4.348 weeks times the weekly hours,
                // rounded up. Example: 195.49 at 40 hours gives 34,000.
                prumeHruba = Math.Ceiling(prumerUpraveny * 4.348m * za.TydenniUvazek);
                prumerCista = prumeHruba;
                var mzdPar = session.Query<MzdoveParametry>().Where(x => x.Rok == rok && x.Mesic <= mesic).OrderByDescending(x => x.Mesic).FirstOrDefault();
                // Unlike the averages, missing parameters here throw rather than give 0.
                if (mzdPar == null) throw new Exception("Nenalezen mzdový parametr");




                var hruba = prumeHruba;
                if (hruba > 0)
                {
                    if (za.SocialniPojisteni)
                    {
                        var sazSociaPojem = mzdPar.SocPojZamProcent;
                        var socPoj = (decimal)0;
                        var socZaklad = hruba;
                        // The social insurance base is capped at the maximum assessment base. The
                        // health insurance base below has no cap. Each premium is rounded up to a
                        // whole unit.
                        if (hruba > mzdPar.SPmaxVymZaklad) socZaklad = mzdPar.SPmaxVymZaklad;
                        socPoj = Math.Ceiling((socZaklad * sazSociaPojem / 100));

                        prumerCista = prumerCista - socPoj;
                    }

                    hruba = prumeHruba;
                    if (hruba > 0 && za.ZdravotniPojisteni)
                    {
                        var sazZdrPojem = mzdPar.ZdrPojZamProcent;
                        var zdrPoj = (decimal)0;
                        var zdrZaklad = hruba;
                        zdrPoj = Math.Ceiling((zdrZaklad * sazZdrPojem / 100));
                        prumerCista = prumerCista - zdrPoj;
                    }

                    var dane10 = new decimal(15);
                    var dane15 = new decimal(23);

                    var danPredSlevami = (decimal)0;
                    var zaklad = prumeHruba;
                    if (zaklad > 0)
                    {

                        // The tax base is rounded up. Amounts under 100 go to whole units, so 45.3
                        // becomes 46. Larger amounts go to hundreds, so 12,310 becomes 12,400 and
                        // 12,300 stays 12,300.
                        if (zaklad < 100) zaklad = AXMath.Round(zaklad + (decimal)0.49, 0);
                        else zaklad = AXMath.Round((zaklad + (0.49m * 100)) / 100, 0) * 100;

                        // The yearly limit for the higher rate is divided by 12 to match a monthly
                        // base.
                        var limitVyssiDan = mzdPar.LimitVyssiDan/12;


                        if (zaklad <= limitVyssiDan)
                        {
                            danPredSlevami = zaklad * dane10 / 100;
                        }
                        else
                        {
                            danPredSlevami = limitVyssiDan * dane10 / 100 + (zaklad - limitVyssiDan) * dane15 / 100;
                        }
                        danPredSlevami = Math.Ceiling(danPredSlevami);

                        // Without a signed declaration, no credit is added back and the whole tax
                        // is deducted.
                        var bonusZaklad = 0m;
                        if (zru.PodepsalProhlaseniKDani)
                        {
                            // Only credits valid in the given month are used, and each adds a
                            // twelfth of its yearly amount. Only code 1, codes starting with 3 or
                            // 4, and code 5 are counted, so child credits are ignored.
                            var slevyNaDani = zam.SlevyNaDani.Where(x => x.Rok == rok && x.MesicOd <= mesic && x.MesicDO >= mesic).ToList();
                            var slevaPoplatnik = (decimal)0;
                            var slevaInvalidni = (decimal)0;
                            var slevaZTP = (decimal)0;
                            var slevaStudent = (decimal)0;

                            foreach (var slevaAkt in slevyNaDani)
                            {
                                if (slevaAkt.DruhSlevy.Kod == "1") slevaPoplatnik = slevaPoplatnik + slevaAkt.Castka / 12;
                                else if (slevaAkt.DruhSlevy.Kod.Substring(0, 1) == "3") slevaInvalidni = slevaInvalidni + slevaAkt.Castka / 12;
                                else if (slevaAkt.DruhSlevy.Kod.Substring(0, 1) == "4") slevaZTP = slevaZTP + slevaAkt.Castka / 12;
                                else if (slevaAkt.DruhSlevy.Kod == "5") slevaStudent = slevaStudent + slevaAkt.Castka / 12;
                            }

                            // Every branch ends with the smaller of the credits and the tax, so
                            // the amount added back never exceeds the tax.
                            var slevyNaDetiTinu = slevaPoplatnik + slevaInvalidni + slevaZTP + slevaStudent;
                            if (slevyNaDetiTinu <= danPredSlevami)
                                bonusZaklad = slevyNaDetiTinu;
                            else
                            {
                                if (slevyNaDetiTinu - danPredSlevami < 50)
                                    bonusZaklad = danPredSlevami;

                                else
                                {

                                    if (zaklad < mzdPar.MinimalniMzda)
                                        bonusZaklad = danPredSlevami;
                                    else
                                        bonusZaklad = danPredSlevami;
                                }
                            }


                        }

                        prumerCista = prumerCista - danPredSlevami;
                        prumerCista = prumerCista + bonusZaklad;
                    }

                }
                vyslo = true;
            }

            return vyslo;
        }



        /// <summary>
        /// Posts all of a month's payroll documents for the closing. Documents already posted are
        /// unposted first. Each document is posted and saved on its own, and if any one fails the
        /// whole month is unposted again. The protocol is replaced by a summary on success, or by
        /// the error list on failure.
        /// </summary>
        public static bool ZuctujMzdy(UzaverkaMezd uzaverka, ref string protokol, DateTime? splatno = null)
        {
            var ds = uzaverka.DatovyProstor;
            var vse = true;
            var chyby = "";
            var zuctovano = "";
            int ok = 0, fail = 0;
            var protokolOductu = "";
            if (uzaverka != null && uzaverka.MzdoveParametry != null)
            {
                bool oductovani = false;
                // Any posted document of the month makes the run start by unposting them all. If
                // that fails, nothing is posted and only an error is reported.
                if (ds.Query<MzdovyDoklad>().Where(x => x.JeZuctovan && x.Rok == uzaverka.Rok && x.Mesic == uzaverka.Mesic).Count() > 0)
                {
                    oductovani = true;
                    // máme nějaké zúčtované
                    if (OductujMzdy(uzaverka, ref protokolOductu))
                    {
                        oductovani = false;
                    }
                    protokol = protokol + protokolOductu;

                }
                if (!oductovani)
                {
                    var doklady = ds.Query<MzdovyDoklad>().Where(x => !x.JeZuctovan && x.Rok == uzaverka.Rok && x.Mesic == uzaverka.Mesic);
                    var pocet = doklady.Count();

                    // Each document is marked as opened only for posting before posting. Every
                    // success is saved on its own, so earlier documents stay posted while later
                    // ones are processed.
                    foreach (MzdovyDoklad akt in doklady)

                    {
                        akt.OtevrenJenKZuctovani = true;
                        if (akt.ZuctujDoklad(ref zuctovano))
                        {
                            if (ds.Ulozit())
                            {

                                ok++;
                            }
                            else
                            {
                                // A failed save or post discards the pending changes of the data
                                // space, so a broken document leaves no half-written state behind
                                // for the next one.
                                chyby = chyby + string.Format("Doklad {0}:{1}{2}{3}", akt.ThisString, zuctovano, ds.Exception?.Message, Environment.NewLine);
                                ds.Prerusit(false);
                                fail++;
                                vse = false;
                            }
                        }
                        else
                        {
                            chyby = chyby + string.Format("Doklad {0}:{1}{2}", akt.ThisString, zuctovano, Environment.NewLine);
                            ds.Prerusit(false);
                            fail++;
                            vse = false;
                        }
                    }
                    // One failure is enough to unpost every posted document of the month, which
                    // brings the month back to an all-or-nothing state.
                    if (!vse)
                    {
                        SupervisorCore.ShowWaitWindow($"Storno zúčtování");
                        if (!OductujMzdy(uzaverka, ref protokolOductu))
                        {
                            chyby = chyby + string.Format("Nezdařilo se storno již zúčtovaných mezd{0}{1}{0}", Environment.NewLine, protokolOductu);
                        }
                    }
                }
                else
                {
                    chyby = chyby + $"Nepodařilo se stornovat již zúčtované doklady {Environment.NewLine}";
                    ds.Prerusit(false);
                    fail++;
                    vse = false;
                }
            }
            // The text built from the unposting above is overwritten here, with either the summary
            // or the error list.
            if (vse)
            {
                protokol = string.Format("Zúčtováno {0} Chyby {1}{2}", ok, fail, Environment.NewLine);
            }
            else
            {
                protokol = chyby;
            }
            return vse;

        }

        /// <summary>
        /// Unposts every posted payroll document of the closing's month. Each document is saved
        /// separately, and a failed save is counted and its changes discarded. The protocol gets a
        /// count line followed by the errors, and the result is true only if every save succeeded.
        /// </summary>
        public static bool OductujMzdy(UzaverkaMezd uzaverka, ref string protokol)
        {

            var ds = uzaverka.DatovyProstor;
            var vse = true;
            var chyby = "";

            var ok = 0;
            var fail = 0;
            if (uzaverka != null && uzaverka.MzdoveParametry != null)
            {

                {


                    var doklady = ds.Query<MzdovyDoklad>().Where(x => x.JeZuctovan && x.Rok == uzaverka.Rok && x.Mesic == uzaverka.Mesic);
                    var pocet = doklady.Count();
                    foreach (var akt in doklady)
                    {
                        akt.OtevrenJenKZuctovani = true;
                        // The prescribed amount of each linked ledger item is zeroed before
                        // unposting the document.
                        foreach (UcetniZapis aktuz in akt.UcetniZapisy)
                        {
                            if (aktuz.PolozkaSalda != null)
                            {
                                aktuz.PolozkaSalda.CastkaPredpis = 0;
                            }
                        }




                        akt.OductujDoklad();

                        if (ds.Ulozit())
                        {
                            ok++;
                        }
                        else
                        {
                            chyby = chyby + string.Format("Doklad {0}:{1}{2}{3}", akt.ThisString, chyby, ds.Exception?.Message, Environment.NewLine);
                            ds.Prerusit(false);
                            fail++;
                            vse = false;
                        }

                    }
                }
            }
            protokol = string.Format("Odúčtováno dokladů {0} Chyby {1}{2}", ok, fail, Environment.NewLine);
            protokol = protokol + chyby;
            return vse;

        }


        /// <summary>
        /// Writes shifts for each day from odData to doData, using a template that repeats every
        /// PocetDnu days. It creates shifts for empty days and overwrites existing ones when
        /// prepsat is set. Approved leave is then filled into each day's shift, whether new or
        /// kept. The ref counters are increased, not reset.
        /// </summary>
        public static void RozepisSmeny(Zamestnanec zam, DateTime odData, DateTime doData, SablonaRozvrhuSmen sablona, Pracoviste pracoviste, ref int novychSmen, ref int opravenoSmen, bool prepsat = true)
        {
            var bl = new BLDochazka();
            // The approved leaves are loaded once for the whole range. The leave work item is
            // fetched only when there is at least one leave.
            var seznamDovolenych = BLDochazka.NactiSchvaleneDovolene(zam, odData, doData);
            var polozkaPraceDovolene = seznamDovolenych.Length > 0 ? bl.DejPraciDovolene(zam.Session) : null;

            for (var den = odData.Date; den <= doData.Date; den = den.AddDays(1))
            {
                // A template start after the day is moved back by one cycle. Example: a start on
                // the 10th, 7 days per cycle and the 3rd as the day give a start of the 3rd,
                // offset 0 and template day 1. The 12th gives offset 2 and template day 3.
                var datumZacatku = sablona.DatumZacatku.Date;
                if (datumZacatku > den) datumZacatku = datumZacatku.AddDays(-sablona.PocetDnu);

                var rozdil = (den - datumZacatku).Days;

                // A day more than one cycle before the template start gives a negative remainder.
                // Offsets beyond 27 do not match any case either, so such days get no template
                // shift.
                var denSmeny = rozdil % sablona.PocetDnu;

                DruhSmeny denSmena = null;

                var smenyVeZvolenemObdobi = zam.Osoba.Smeny.Where(x => x.ZakladniDobaOd.Date >= odData && x.ZakladniDobaOd.Date <= doData).ToList();



                switch (denSmeny)
                {
                    case 0: denSmena = sablona.Den1; break;
                    case 1: denSmena = sablona.Den2; break;
                    case 2: denSmena = sablona.Den3; break;
                    case 3: denSmena = sablona.Den4; break;
                    case 4: denSmena = sablona.Den5; break;
                    case 5: denSmena = sablona.Den6; break;
                    case 6: denSmena = sablona.Den7; break;
                    case 7: denSmena = sablona.Den8; break;
                    case 8: denSmena = sablona.Den9; break;
                    case 9: denSmena = sablona.Den10; break;
                    case 10: denSmena = sablona.Den11; break;
                    case 11: denSmena = sablona.Den12; break;
                    case 12: denSmena = sablona.Den13; break;
                    case 13: denSmena = sablona.Den14; break;
                    case 14: denSmena = sablona.Den15; break;
                    case 15: denSmena = sablona.Den16; break;
                    case 16: denSmena = sablona.Den17; break;
                    case 17: denSmena = sablona.Den18; break;
                    case 18: denSmena = sablona.Den19; break;
                    case 19: denSmena = sablona.Den20; break;
                    case 20: denSmena = sablona.Den21; break;
                    case 21: denSmena = sablona.Den22; break;
                    case 22: denSmena = sablona.Den23; break;
                    case 23: denSmena = sablona.Den24; break;
                    case 24: denSmena = sablona.Den25; break;
                    case 25: denSmena = sablona.Den26; break;
                    case 26: denSmena = sablona.Den27; break;
                    case 27: denSmena = sablona.Den28; break;
                }
                var seznamSmen = smenyVeZvolenemObdobi.Where(x => x.ZakladniDobaOd.Date == den).FirstOrDefault();

                // The non-short-circuit OR evaluates both sides. An existing shift is rewritten
                // only when overwriting is allowed. A day without a shift kind is not written.
                if (denSmena != null && (seznamSmen == null | prepsat))
                {

                    if (seznamSmen == null)
                    {
                        seznamSmen = new PracovniSmena(zam.Session);
                        seznamSmen.Subjekt = zam.Osoba;
                        novychSmen++;
                    }
                    else opravenoSmen++;
                    // The 8:00 to 16:00 times are only a first setting. They are replaced below by
                    // the shift kind's start and end.
                    seznamSmen.ZakladniDobaOd = den.AddHours(8);
                    seznamSmen.ZakladniDobaDo = den.AddHours(16);


                    // Without a length, the daily hours come from the start and end times, wrapped
                    // past midnight. For example, 22:00 to 6:00 gives -16 plus 24 modulo 24, which
                    // is 8 hours.
                    if (denSmena.Delka > 0)
                        seznamSmen.DenniFond = Convert.ToSingle(denSmena.Delka);
                    else
                        seznamSmen.DenniFond = Convert.ToSingle(((denSmena.Konec2 - denSmena.Zacatek2).TotalHours + 24) % 24);
                    seznamSmen.DruhSmeny = denSmena;

                    // An end earlier than the start is moved to the next day, so a night shift
                    // ends on the following date.
                    var cas1 = seznamSmen.DruhSmeny.Zacatek2;
                    var cas2 = seznamSmen.DruhSmeny.Konec2;
                    if (cas2<cas1)
                        cas2 += new TimeSpan(24,0,0);

                    if (seznamSmen.DruhSmeny.Delka > 0)
                        seznamSmen.DenniFond = Convert.ToSingle(seznamSmen.DruhSmeny.Delka);
                    seznamSmen.ZakladniDobaOd = seznamSmen.ZakladniDobaOd.Date + seznamSmen.DruhSmeny.Zacatek2;
                    seznamSmen.ZakladniDobaDo = seznamSmen.ZakladniDobaOd.Date + cas2;


                    seznamSmen.Pracoviste = pracoviste;

                }


                // Leave is applied to any shift found or created for the day, even when an
                // existing shift was not rewritten.
                if (seznamSmen != null && seznamDovolenych.Length > 0)
                    bl.DoplnSchvalenouDovolenouDoSmeny(seznamSmen, polozkaPraceDovolene, seznamDovolenych, out var upravovano);


            }
        }

        /// <summary>
        /// Entry point that sets the leave weeks on every qualifying year card, overwriting
        /// existing values, and shows a summary message.
        /// </summary>
        [GodFunction]
        public static void DoplnNarokDovoleneTydny()
        {
            DoplnNarokDovoleneTydnyInt(true, false);
        }

        /// <summary>
        /// Sets the leave weeks on the year cards of a fixed year in its own data space.
        /// Agreement-type activities and employees without an activity are excluded. When vsechny
        /// is false, only cards with zero weeks are filled. All changes are committed together at
        /// the end.
        /// </summary>
        public static void DoplnNarokDovoleneTydnyInt(bool vsechny, bool silent)
        {
            using (var ds = new DatovyProstor())
            {
                // The weeks come from settings, and 4 is used when the setting is zero.
                var dovolenaTydny = SupervisorKlasikCore.Nastaveni.DovolenaTydny;
                if (dovolenaTydny == 0) dovolenaTydny = 4;
                var lst = ds.Query<ZamestnanecRok>().Where(x => x.Rok == 2023 && x.Zamestnanec != null && x.Zamestnanec.VydelecnaCinnost != null
                  && x.Zamestnanec.VydelecnaCinnost.Kod != "DPP" && x.Zamestnanec.VydelecnaCinnost.Kod != "DPČ").ToList();
                var ok = 0;
                foreach (var akt in lst)
                {
                    if (akt.DovolenaTydny == 0 | vsechny)
                    {
                        var dn = akt.Zamestnanec.DatumUkonceni;
                        // An employee whose employment ended in an earlier year is skipped.
                        if (dn != null && dn.Value.Year <= 2022) continue;

                        {
                            var tydnu = dovolenaTydny;

                            akt.DovolenaTydny = tydnu;
                            ok++;

                        }

                    }
                }
                ds.CommitChanges();
                if (!silent)
                    SupervisorCore.ShowDialogMessage($"Doplněna dovolena {dovolenaTydny} týdnů (mimo DPP a DPČ) u {ok} zaměstnanců");
            }

        }

        /// <summary>
        /// Recomputes the leave entitlement, in hours, on the year card of each employee still
        /// employed in the closing year. The value comes from BLMzdy.DejDovolenou at the closing
        /// month. Changes are left in the closing's data space without saving, and the result is
        /// true even if nothing was updated.
        /// </summary>
        public static bool AktualizujNarokyDovolene(UzaverkaMezd uzaverka, ref string protokol)
        {
            var ds = uzaverka.DatovyProstor;
            var vse = true;
            if (uzaverka != null && uzaverka.MzdoveParametry != null)
            {
                var mesic = uzaverka.Mesic;

                var rok = uzaverka.Rok;



                // Only the key, end date and display name are loaded. The end-date filter then
                // runs in memory, keeping employees with no end or one in the year or later.
                var zams = ds.Query<Zamestnanec>().Select(x => new { oid = x.Oid, x.DatumUkonceni, jmeno = x.ThisString })
                    .ToList().Where(x => x.DatumUkonceni == null || x.DatumUkonceni.Value.Year >= rok);



                var ok = 0;
                foreach (var item in zams)
                {
                    SupervisorCore.ShowWaitWindow($"Aktualizace nároku dovolené - {item.jmeno} {rok}");

                    var zam = ds.Session.GetObjectByKey<Zamestnanec>(item.oid);
                    var nar = (decimal)0;
                    var zamrok = ds.Query<ZamestnanecRok>().FirstOrDefault(x => x.Zamestnanec.Oid == item.oid && x.Rok == rok);
                    if (zamrok != null)
                    {


                        // Employees without a year card for the year are skipped and not counted.
                        nar = BLMzdy.DejDovolenou(zam, rok, mesic, null, null, null).DovolenaKeDni;
                        zamrok.DovolenaNarokHodinZaklad = nar;
                        ok++;

                    }
                }

                protokol = string.Format("Aktualizovány nároky dovolené {0} zaměstnanců{1}", ok, Environment.NewLine);
                vse = true;

                SupervisorCore.HideWaitForm();
            }
            return vse;
        }

        /// <summary>
        /// Applies a fixed series of catalogue edits for the payroll sheet groups, rows, row links
        /// and wage kinds. Most steps check for an existing record before creating or changing one,
        /// so repeated runs change little. Any exception is shown and logged, and the remaining
        /// steps are then skipped.
        /// </summary>
        [GodFunction]
        public static void UpravaCiselnikyML()
        {
            try
            {
                using (Session session = SupervisorCore.GetSession())
                {
                    SkupinaRadkuMzdovehoListu skupinaRadku = session.Query<SkupinaRadkuMzdovehoListu>().FirstOrDefault(x => x.Poradi == 12); // Suma výplat
                    if (skupinaRadku != null)
                    {
                        skupinaRadku.Jednotka = JednotkaMzdovehoListuEnum.Částka;
                        skupinaRadku.Save();
                    }
                    skupinaRadku = session.Query<SkupinaRadkuMzdovehoListu>().FirstOrDefault(x => x.Poradi == 13); // Suma ostatních výplat
                    // The group is created only if it is missing. The row then moves to the group
                    // found or created here.
                    if (skupinaRadku == null)
                    {
                        skupinaRadku = new SkupinaRadkuMzdovehoListu(session);
                        skupinaRadku.Jednotka = JednotkaMzdovehoListuEnum.Částka;
                        skupinaRadku.Poradi = 13;

                        skupinaRadku.Save();
                    }
                    RadekMzdovehoListu radekML = session.Query<RadekMzdovehoListu>().FirstOrDefault(x => x.CisloRadku == 81); // Suma ostatních výplat
                    if (radekML != null)
                    {
                        radekML.Skupina = skupinaRadku;
                        radekML.Save();
                    }

                    skupinaRadku = session.Query<SkupinaRadkuMzdovehoListu>().FirstOrDefault(x => x.Poradi == 14); // Stravenky, příspěvky a náhrady
                    if (skupinaRadku == null)
                    {
                        skupinaRadku = new SkupinaRadkuMzdovehoListu(session);
                        skupinaRadku.Jednotka = JednotkaMzdovehoListuEnum.Částka;
                        skupinaRadku.Poradi = 14;
                        skupinaRadku.Nazev = "PŔÍSPĚVKY, NÁHRADY NÁKLADŮ";
                        skupinaRadku.Save();
                    }
                    // Rows 71 to 74 move to the group for the rows that follow. Row 75 is created
                    // in it when missing, and wage kind 356 is linked to that row.
                    foreach (var r in session.Query<RadekMzdovehoListu>().Where(x => x.CisloRadku >= 71 && x.CisloRadku <= 74))
                    {
                        r.Skupina = skupinaRadku;
                        r.Save();
                    }

                    radekML = session.Query<RadekMzdovehoListu>().FirstOrDefault(x => x.CisloRadku == 75);
                    if (radekML == null)
                    {
                        radekML = new RadekMzdovehoListu(session);
                        radekML.CisloRadku = 75;
                        radekML.Nazev = "Stravenky, stravování";
                        radekML.Skupina = skupinaRadku;
                        radekML.Save();
                    }


                    VazbaDruhMzdyMzdovyList vazbaDruhMzda;
                    var dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "356");
                    if (dm != null)
                    {
                        vazbaDruhMzda = session.Query<VazbaDruhMzdyMzdovyList>().FirstOrDefault(x => x.RadekMzdovehoListu == radekML && x.DruhMzdy == dm);
                        if (vazbaDruhMzda == null)
                        {
                            vazbaDruhMzda = new VazbaDruhMzdyMzdovyList(session);
                            vazbaDruhMzda.RadekMzdovehoListu = radekML;
                            vazbaDruhMzda.DruhMzdy = dm;
                            vazbaDruhMzda.Save();
                        }
                    }

                    // Row 106 is created only if group 15 exists and the row is missing. The
                    // existing link of kind 704 then moves from row 102 to the new row.
                    skupinaRadku = session.Query<SkupinaRadkuMzdovehoListu>().FirstOrDefault(x => x.Poradi == 15);
                    if (skupinaRadku != null)
                    {
                        radekML = session.Query<RadekMzdovehoListu>().FirstOrDefault(x => x.CisloRadku == 106);
                        if (radekML == null)
                        {
                            radekML = new RadekMzdovehoListu(session);
                            radekML.CisloRadku = 106;
                            radekML.Nazev = "Sleva SP podnik";
                            radekML.Skupina = skupinaRadku;
                            radekML.Save();
                            vazbaDruhMzda = session.Query<VazbaDruhMzdyMzdovyList>().FirstOrDefault(x => x.DruhMzdy.Kod == "704" && x.RadekMzdovehoListu.CisloRadku == 102);
                            if (vazbaDruhMzda != null)
                            {
                                vazbaDruhMzda.RadekMzdovehoListu = radekML;
                                vazbaDruhMzda.Save();
                            }
                        }
                    }
                    radekML = session.Query<RadekMzdovehoListu>().FirstOrDefault(x => x.CisloRadku == 141);
                    if (radekML != null)
                    {
                        radekML.Nazev = "Daň - záloha před slevou";
                        radekML.Save();
                    }

                    // The wage kinds with numeric codes 501 to 519 are linked to row 210 with a
                    // minus sign. A link that already exists for a kind is not added again.
                    var druhyMezdVariabilniSrazek = session.Query<DruhMzdy>().Where(x => System.Convert.ToInt32(x.Kod) >= 501 && System.Convert.ToInt32(x.Kod) <= 519);
                    radekML = session.Query<RadekMzdovehoListu>().FirstOrDefault(x => x.CisloRadku == 210); // exekuce
                    if (radekML != null)
                    {
                        foreach (var item in druhyMezdVariabilniSrazek)
                        {
                            if (!session.Query<VazbaDruhMzdyMzdovyList>().Any(x => x.RadekMzdovehoListu.Oid == radekML.Oid && x.DruhMzdy.Oid == item.Oid))
                            {
                                vazbaDruhMzda = new VazbaDruhMzdyMzdovyList(session) { RadekMzdovehoListu = radekML, DruhMzdy = item, PlusMinus = PlusMinusEnum.Mínus };
                                vazbaDruhMzda.Save();
                            }
                        }
                    }

                    // Links are removed in this order: kind 356 on row 201, then kinds 210 to 230
                    // on rows 81 and 210.
                    vazbaDruhMzda = session.Query<VazbaDruhMzdyMzdovyList>().FirstOrDefault(x => x.RadekMzdovehoListu.CisloRadku == 201 && x.DruhMzdy.Kod == "356");
                    if (vazbaDruhMzda != null)
                    {
                        vazbaDruhMzda.Delete();
                    }

                    foreach (var rad in session.Query<VazbaDruhMzdyMzdovyList>().Where(x => x.RadekMzdovehoListu.CisloRadku == 81 && System.Convert.ToInt32(x.DruhMzdy.Kod) >= 210 && System.Convert.ToInt32(x.DruhMzdy.Kod) <= 230))
                    {
                        rad.Delete();
                    }

                    foreach (var r in session.Query<VazbaDruhMzdyMzdovyList>().Where(x => x.RadekMzdovehoListu.CisloRadku == 210 && System.Convert.ToInt32(x.DruhMzdy.Kod) >= 210 && System.Convert.ToInt32(x.DruhMzdy.Kod) <= 230))
                    {
                        r.Delete();
                    }

                    // ELDP records with month 0 or empty are set to month 12.
                    session.ExecuteNonQuery("update ELDP set mesic = 12 from ELDP where mesic=0 or mesic is null");
                    session.ExecuteNonQuery("update ELDP set mesic = 12 from ELDP where mesic=0 or mesic is null");

                    // The leave-use setting is fixed on kinds 180 and 181 as leave taken, and on
                    // kind 182 as paid-out leave.
                    dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "180");
                    if (dm != null)
                    {
                        dm.CerpaniDovolene = CerpaniDovoleneEnum.Čerpání_dovolené;
                        dm.Save();
                    }

                    dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "181");
                    if (dm != null)
                    {
                        dm.CerpaniDovolene = CerpaniDovoleneEnum.Čerpání_dovolené;
                        dm.Save();
                    }

                    dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "182");
                    if (dm != null)
                    {
                        dm.CerpaniDovolene = CerpaniDovoleneEnum.Proplacená_dovolená;
                        dm.Save();
                    }

                    dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "183");
                    if (dm != null)
                    {
                        dm.PrumerDny = true;
                        dm.PrumerHodiny = true;
                        dm.PrumerCastka = 1;
                        dm.Save();
                    }

                    // ELDP records with starting month 0 or empty are set to month 1.
                    session.ExecuteNonQuery("update ELDP set mesicod = 1 from ELDP where mesicod=0 or mesicod is null");

                    // Kind 760 and the matching statutory deduction ZPOZ are created only when
                    // missing. The variable symbol is copied from deduction D1 when that exists.
                    if (!session.Query<DruhMzdy>().Any(x => x.Kod == "760")) //zákonné pojištění
                    {
                        dm = new DruhMzdy(session);
                        dm.Kod = "760";
                        dm.Nazev = "Zákonné pojištění odpovědnosti";
                        dm.Skupina = SkupinaDruhuMezdEnum.ZákladyVýpočty;
                        dm.PolozkaSaldaDal = "mZPOZ";
                        dm.VariantaSaldaDal = VariantaSaldaZeMzdyEnum.Zák_poj_zaměstnavatele;
                        dm.Save();
                    }

                    if (!session.Query<ZakonnaSrazkaZeMzdy>().Any(x => x.Kod == "ZPOZ")) //zákonné pojištění
                    {
                        var zp = new ZakonnaSrazkaZeMzdy(session);
                        zp.Kod = "ZPOZ";
                        zp.Nazev = "Zákonné pojištění odpovědnosti zaměstnavatele";
                        zp.Poznamka = "Zákonné pojištění odpovědnosti zaměstnavatele";
                        zp.Prijemce = session.Query<Firma>().Where(x => x.Ico == "47116617").FirstOrDefault();
                        zp.CisloBU = "40002-50404011/0100";
                        zp.VariabilniSymbol= session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "D1").FirstOrDefault()?.VariabilniSymbol;
                        zp.Save();
                    }


                    ZakonnaSrazkaZeMzdy.DoplniDatoveSchranky(session);

                    // The leave weeks are filled only where they are zero, without a message. This
                    // runs in its own data space and is not part of this session.
                    DoplnNarokDovoleneTydnyInt(false, true);


                    // The link of kind 505 to row 210, added by the 501 to 519 loop above, is
                    // removed again.
                    foreach (var item in session.Query<VazbaDruhMzdyMzdovyList>().Where(x=>x.RadekMzdovehoListu.CisloRadku==210 && System.Convert.ToInt32(x.DruhMzdy.Kod)==505))
                    {
                        item.Delete();
                    }


                    if (!session.Query<DruhMzdy>().Any(x => x.Kod == "770"))
                    {
                        dm = new DruhMzdy(session);
                        dm.Kod = "770";
                        dm.Nazev = "Základ pro výpočet exekuce od jiných plátců";
                        dm.Skupina = SkupinaDruhuMezdEnum.JinéOdměny;
                        dm.Nepenezni = true;
                        dm.ZakladExekuce = true;
                        dm.Save();
                    }

                    dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "183");
                    if (dm != null)
                    {
                        dm.DnyNaPrepoctenyStav = false;
                        dm.Save();
                    }

                    // Every step from here to the end of the block runs only when kind 184 exists.
                    dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "184");
                    if (dm != null)
                    {
                        dm.DnyNaPrepoctenyStav = false;
                        dm.Save();


                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "770");
                        if (dm != null)
                        {
                            dm.Nepenezni = true;
                            dm.Save();
                        }




                        // Kind 141 is cloned from 140 when missing, together with copies of all
                        // 140's sheet-row links pointing to the new kind. Kinds 188 from 185 and
                        // 128 from 122 are made the same way.
                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "140");
                        if (dm != null)
                        {

                            if (!session.Query<DruhMzdy>().Any(x => x.Kod == "141"))
                            {
                                var nova = new DruhMzdy(session);
                                dm.CloneMe(nova);
                                nova.Kod = "141";
                                nova.Nazev = "Příplatek za přesčas So,Ne";
                                nova.Save();



                                foreach (var item in session.Query<VazbaDruhMzdyMzdovyList>().Where(x => x.DruhMzdy == dm ))
                                {
                                    VazbaDruhMzdyMzdovyList nova2 = new VazbaDruhMzdyMzdovyList(session);
                                    item.CloneMe(nova2);
                                    nova2.DruhMzdy = nova;
                                    nova2.Save();


                                }

                            }

                        }


                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "185");
                        if (dm != null)
                        {
                            if (!session.Query<DruhMzdy>().Any(x => x.Kod == "188"))
                            {
                                var nova = new DruhMzdy(session);
                                dm.CloneMe(nova);
                                nova.Kod = "188";
                                nova.Nazev = "Náhrada - hodinový průměr 2";
                                nova.Save();

                                foreach (var item in session.Query<VazbaDruhMzdyMzdovyList>().Where(x => x.DruhMzdy == dm))
                                {
                                    VazbaDruhMzdyMzdovyList nova2 = new VazbaDruhMzdyMzdovyList(session);
                                    item.CloneMe(nova2);
                                    nova2.DruhMzdy = nova;
                                    nova2.Save();
                                }
                            }
                        }



                        // Kind 157 is cloned from 155 without copying links, and is given its own
                        // group and marked non-monetary.
                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "155");
                        if (dm != null)
                        {
                            if (!session.Query<DruhMzdy>().Any(x => x.Kod == "157"))
                            {
                                var nova = new DruhMzdy(session);
                                dm.CloneMe(nova);
                                nova.Kod = "157";
                                nova.Nazev = "Stravenky nad limit";
                                nova.Skupina = SkupinaDruhuMezdEnum.JinéOdměny;
                                nova.Nepenezni = true;
                                nova.Save();


                            }
                        }

                        // Employees without a creation date get their start date as the creation
                        // date.
                        session.ExecuteNonQuery("update Zamestnanec set DatumVzniku= DatumNastupu  where DatumVzniku is null");


                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "924");
                        if (dm != null)
                        {
                            dm.Nazev = "KD - rodičovská dovolená";
                            dm.Save();
                        }

                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "920");
                        if (dm != null)
                        {
                            dm.Nazev = "KD - Pracovní klid";
                            dm.Save();
                        }


                        var druhMzdyTyt = session.Query<MzdovyFormular>().FirstOrDefault(x => x.Kod == "MDN");
                        if (druhMzdyTyt != null) {
                            druhMzdyTyt.Nazev = "Rodičovská dovolená";
                            druhMzdyTyt.Save();
                        }


                        dm = session.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "122");
                        if (dm != null)
                        {
                            if (!session.Query<DruhMzdy>().Any(x => x.Kod == "128"))
                            {
                                var nova = new DruhMzdy(session);
                                dm.CloneMe(nova);
                                nova.Kod = "128";
                                nova.Nazev = "Práce přesčas";
                                nova.Save();
                                foreach (var item in session.Query<VazbaDruhMzdyMzdovyList>().Where(x => x.DruhMzdy == dm))
                                {
                                    VazbaDruhMzdyMzdovyList nova2 = new VazbaDruhMzdyMzdovyList(session);
                                    item.CloneMe(nova2);
                                    nova2.DruhMzdy = nova;
                                    nova2.Save();
                                }
                            }
                        }

                    }

                }



            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage("Chyba při aktualizaci číselníku ML");
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Entry point that opens the next January month card and the next year's card for every
        /// employee with a December card. A card is kept only when new tax credits were copied and
        /// the save succeeds. The result line of each employee goes into a protocol that is shown
        /// at the end.
        /// </summary>
        [GodFunction]
        public static void ZalozKartyZamestnancuLeden2025()
        {

            var protokol = "";
            using (var ds = new DatovyProstor())
            {
                // The December month cards of the source year are loaded in one list before any
                // changes are made.
                var lst = ds.Query<ZamestnanecMesic>().Where(x => x.Rok == 2024 && x.Mesic == 12).ToList();

                foreach (var item in lst)
                {
                    var chybaZam = "";
                    try
                    {

                        BLMzdy.NovyMesicZamestnance(item, 1, 2025);
                        var zkopirovanySlevy = false;
                        var zalozen = false;
                        // A null year card discards the changes made so far, as does a year card
                        // that already had credits. In both cases the employee's new January card
                        // is dropped as well.
                        if (BLMzdyZalnovio.PridejRokZamestnance(item.Zamestnanec, 2025, ref zalozen, ref zkopirovanySlevy) == null)
                        {
                            chybaZam = chybaZam + $"{item.Zamestnanec.ThisString} chyba, nelze vytvořit roční kartu 2025{Environment.NewLine}";
                            ds.Cancel(false);
                        }
                        else if (zkopirovanySlevy == false)
                        {
                            chybaZam = chybaZam + $"{item.Zamestnanec.ThisString} chyba, nelze vytvořit slevy na dani{Environment.NewLine}";
                            ds.Cancel(false);
                        }
                        else if (!ds.Save(true))
                        {
                            chybaZam = chybaZam + $"{item.Zamestnanec.ThisString} chyba, nelze uložit změny{Environment.NewLine}  {ds.Exception.Message}{Environment.NewLine}";
                        }


                    }
                    catch (Exception ex)
                    {
                        // An unexpected error replaces the employee's message, and the loop goes
                        // on with the next employee.
                        chybaZam = $"{item.Zamestnanec.ThisString} neočekávaná chyba{Environment.NewLine}{ex.Message}{Environment.NewLine}";
                    }
                    // An empty message means the employee's changes were saved, and the line reads
                    // OK.
                    if (!string.IsNullOrWhiteSpace(chybaZam))
                    {
                        protokol = protokol + chybaZam;
                    }
                    else
                        protokol = protokol + $"{item.Zamestnanec.ThisString} OK{Environment.NewLine}";
                }
            }
            SupervisorCore.ShowDialogMessage(protokol);
        }


    }

}
