/*
 * Computes annual vacation entitlement in hours, its reduction, and the remaining vacation balance
 * from per-month employee data. UrciDnyVNeschopnosti and UrciDnyDovolene spread sick-leave and
 * vacation intervals over the MesicniUdaje list of a MujZamestnanec. Vypocet and VypocetDPPDPC
 * then turn that list into NarokNaDovolenou. StavDovolene builds one month's figures from wage
 * components and passes them to DejDovolenou to get the current balance. The remaining public
 * helpers give the entitlement formulas and a per-month aggregation of wage components.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;

namespace Alvilia.Aplikace
{
	public partial class BLMzdy
	{
        /// <summary>
        /// Sums worked hours from every month, subtracts vacation that was paid out or taken, and
        /// truncates the total to whole hours. The result goes to DejNarokNaDovolenouProDPPaDPC,
        /// which applies the 80-hour threshold.
        /// </summary>
        private static void VypocetDPPDPC(MujZamestnanec zamestnanec, decimal proplacenaDovolena = 0, decimal cerpanaDovolena = 0)
        {
            //Vyplňte odpracované hodiny ze všech měsíců (např. pro příjemce DPP/DPČ v období od 1.1.2025 do 1.9.2025)
            var odpracovaneHodiny = zamestnanec.MesicniUdaje.Sum(x => x.odpracovaneHodiny) - proplacenaDovolena - cerpanaDovolena;

            //Nárok na dovolenou pro DPP/DPČ = ODPRACOVANÉ_HODINY / 20 / 52 x 20 x POČET_TÝDNŮ_DOVOLENÉ
            zamestnanec.NarokNaDovolenou = DejNarokNaDovolenouProDPPaDPC((int)odpracovaneHodiny, zamestnanec.PocetTydnuDovolene);
        }

        /// <summary>
        /// Turns each month's hours into worked weeks and sums them, and grants entitlement only
        /// from 4 weeks upward. KraceniDovoleneZaNemoc keeps its incoming value only when 12 or
        /// more weeks are reached; in either case unexcused hours are added to it at the end.
        /// </summary>
        private static void Vypocet(MujZamestnanec zamestnanec)
        {
            int PocetTydnuDovolene = zamestnanec.PocetTydnuDovolene;
            decimal TydenniUvazek = 0;
            decimal DovKZapocteni = 0;
            decimal Start = 0;
            decimal PrepocetVTydny = 0;
            decimal celkDnyNemoci = 0;

            for (int i = 0; i < zamestnanec.MesicniUdaje.Count; i++)
            {
                // Entries whose mesic is 0 are skipped and add nothing to the weeks or the sick
                // days.
                if (zamestnanec.MesicniUdaje[i].mesic != 0)
                {
                    PrepocetVTydny = 0;
                    TydenniUvazek = zamestnanec.MesicniUdaje[i].tydenniUvazek;
                    // If any counted month has a zero weekly load, the method stops and sets
                    // entitlement to 0, which also avoids dividing by zero. KraceniDovoleneZaNemoc
                    // is then left unchanged.
                    if (TydenniUvazek == 0)
                    {
                        zamestnanec.NarokNaDovolenou = 0;
                        return;
                    }
                    // Sick days are valued at one fifth of the weekly load and removed before
                    // converting hours to weeks. Example: load 40, 160 hours, 2 sick days gives
                    // (160 − 2·8)/40 = 3.6 weeks.
                    PrepocetVTydny = (zamestnanec.MesicniUdaje[i].odpracovaneHodiny - zamestnanec.MesicniUdaje[i].dnyNeschopnosti * (zamestnanec.MesicniUdaje[i].tydenniUvazek / 5)) / TydenniUvazek;
                    DovKZapocteni += PrepocetVTydny;
                    celkDnyNemoci += zamestnanec.MesicniUdaje[i].dnyNeschopnosti;
                }
            }
            if (DovKZapocteni >= 4)
            {
                if (DovKZapocteni >= 12)
                {
                    // From 12 worked weeks on, sick days are counted back at 5 days per week.
                    // Example: 12 months of 3.6 weeks with 2 sick days each gives 43.2 + 24/5 = 48
                    // weeks.
                    DovKZapocteni += (celkDnyNemoci / 5);
                }
                else
                    zamestnanec.KraceniDovoleneZaNemoc = 0;
                // Only whole weeks count, and the result is rounded up to whole hours. Example:
                // floor(48) · 4 weeks of vacation · 40 hours / 52 = 147.69, so 148 hours.
                Start = Math.Floor(DovKZapocteni) * PocetTydnuDovolene * zamestnanec.PrumernaDelkaTydenniPracovniDoby / 52;
                zamestnanec.NarokNaDovolenou = Math.Ceiling(Start);
            }
            else
            {
                zamestnanec.NarokNaDovolenou = 0;
                zamestnanec.KraceniDovoleneZaNemoc = 0;
            }
            // Unexcused hours from all months, including months marked 0, are added to the
            // reduction on both the granted and the zero branch.
            zamestnanec.KraceniDovoleneZaNemoc = zamestnanec.KraceniDovoleneZaNemoc + zamestnanec.MesicniUdaje.Sum(x => x.neomluveneHodiny);
        }
        /// <summary>
        /// Returns null unless the document's employee is a Zamestnanec. Otherwise it returns the
        /// remaining vacation hours for the document's month, counting that month's data as it is
        /// in the document.
        /// </summary>
        public static decimal? StavDovolene(MzdovyDoklad doklad)
        {
            decimal? ret = null;
            if (doklad.Zamestnanec is Zamestnanec zam)
            {
                int rok;
                int mesic;
                using (DatovyProstor s = new DatovyProstor())
                {
                    var dok = new MzdovyDoklad(s.Session);
                    var d = doklad;
                    rok = d.Rok;
                    mesic = d.Mesic;
                    dok.Rok = rok;
                    dok.Mesic = mesic;
                    // Takes the latest payroll parameters of the same year whose month is not
                    // after the document's month.
                    dok.MzdoveParametry = s.Query<MzdoveParametry>().Where(x => x.Rok == rok && x.Mesic <= mesic).OrderByDescending(x => x.Mesic).FirstOrDefault();
                    var od = new OdvodyzMezd();
                    // Loads the employee's wage components for the same year and month from other
                    // documents, excluding series "UZ" and the document itself. The document's own
                    // rows are added below, so its current contents count once.
                    var vyplaty = s.Query<MzdovaSlozka>().Where(slozka => slozka.SkupinaDokladu.Doklad.Rok == rok && slozka.SkupinaDokladu.Doklad.Mesic == mesic
      && slozka.SkupinaDokladu.Zamestnanec.Oid == zam.Oid && slozka.SkupinaDokladu.Doklad.Rada.Rada != "UZ" && slozka.SkupinaDokladu.Doklad.Oid != doklad.Oid).ToList();
                    foreach (var skupina in doklad.Skupiny)
                    {
                        foreach (var slozka in skupina.Radky)
                        {
                            vyplaty.Add(slozka);
                        }
                    }

                    var z = s.Session.GetObjectByKey<Zamestnanec>(zam.Oid);

                    // Month figures by wage kind: hours of codes 120, 122 and of the
                    // wage-compensation group count as worked, code 195 gives sick days, and code
                    // 901 gives unexcused hours.
                    var ud = new MesicniUdaj()
                    {
                        odpracovaneHodiny = vyplaty.Sum(x => x.DruhMzdy.Kod == "122" || x.DruhMzdy.Kod == "120" || x.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.NáhradyMzdy ? x.Hodiny : 0),
                        dnyNeschopnosti = vyplaty.Sum(x => x.DruhMzdy.Kod == "195" ? x.Dny : 0),
                        neomluveneHodiny = vyplaty.Sum(x => x.DruhMzdy.Kod == "901" ? x.Hodiny : 0)
                    };
                    // Vacation taken in this month is the hours of every component whose kind has
                    // a nonzero CerpaniDovolene.
                    var cerpaniDovolene = vyplaty.Sum(x => x.DruhMzdy.CerpaniDovolene != 0 ? x.Hodiny : 0);
                    // The balance is asked for up to the previous month, and the current month's
                    // figures go in through MesicOdchodu.
                    var dov = DejDovolenou(z, rok, mesic-1, null, MesicOdchodu: ud);
                    // Balance = accrued to date + carried over − sickness reduction − vacation
                    // taken earlier − vacation taken this month − this month's unexcused hours.
                    ret = dov.DovolenaKeDni + dov.PrevodDovolene - dov.KraceniZaNemoc - dov.CerpaniDovolene - cerpaniDovolene - ud.neomluveneHodiny;
                }
            }
                return ret;
        }
        /// <summary>
        /// Limits a sick-leave record to year zaRok and to the months present in MesicniUdaje. It
        /// then adds the days DejDnyVObdobi counts with KtereDnyEnum.PD_Svátky to each month's
        /// dnyNeschopnosti.
        /// </summary>
        private static void UrciDnyVNeschopnosti(ZamestnanecNemocenska nem, MujZamestnanec zam, int zaRok)
        {
            DateTime DatOd = DateTime.MinValue, DatDo = DateTime.MinValue, DatOdMesic = DateTime.MinValue, DatDoMesic = DateTime.MinValue;
            var KE = DateTime.Parse(zaRok.ToString() + "-12-31");
            var mesUzav = UzaverkaMezd.AktualniUzaverka.Mesic;
            // KE2 is the last day of the current payroll closure month in zaRok, or null when the
            // closure month is 0.
            DateTime? KE2 = mesUzav != 0 ? (DateTime?)new DateTime(zaRok, mesUzav, DateTime.DaysInMonth(zaRok, mesUzav)) : null;

            // Open-ended sickness runs to the end of the closure month if there is one, otherwise
            // to 31 December.
            if (nem.DatumDo == null)
            {
                DatOd = nem.Datum;
                DatDo = KE;
                if (KE2 != null) DatDo = (DateTime)KE2;
            }
            else
            if (nem.DatumDo.Value.Year > zaRok)
            {
                // Sickness ending in a later year is cut at 31 December of zaRok.
                DatOd = nem.Datum;
                DatDo = DateTime.Parse("31.12." + zaRok.ToString());
            }
            else
            {
                DatOd = nem.Datum;
                DatDo = nem.DatumDo ?? KE;
            }
            // Sickness begun in an earlier year starts on 1 January; its end keeps the year-end
            // and closure limits set above.
            if (nem.Datum.Year < zaRok)
            {
                DatOd = DateTime.Parse("1.1." + zaRok.ToString());
            }

            // An end month beyond the number of month entries is moved to the last day of the last
            // entry's month. Example: 6 entries and an end in September gives 30 June.
            if (DatDo.Month > zam.MesicniUdaje.Count)
                DatDo = new DateTime(zaRok, zam.MesicniUdaje.Count, DateTime.DaysInMonth(zaRok, zam.MesicniUdaje.Count));

            if (DatDo != DateTime.MinValue)
            {
                // Within one month all days go to that month's entry, and no check of mesic is
                // made in this branch.
                if (DatDo.Month - DatOd.Month == 0)
                {
                    zam.MesicniUdaje[DatOd.Month - 1].dnyNeschopnosti += DejDnyVObdobi(DatOd, DatDo, KtereDnyEnum.PD_Svátky);
                }
                else
                {
                    // Over several months, the first part runs from the start to the month's end,
                    // the middle months are counted whole, and the last part runs from the 1st to
                    // the end date. Entries whose mesic is 0 receive nothing.
                    for (int i = 0; i <= DatDo.Month - DatOd.Month; i++)
                    {
                        if (i == 0)
                        {
                            DatOdMesic = DatOd;
                            DatDoMesic = DateTime.Parse(
                                            DateTime.DaysInMonth(DatOd.Year, DatOd.Month).ToString()
                                            + "." + DatOd.Month.ToString()
                                            + "." + DatOd.Year.ToString());
                            if (zam.MesicniUdaje[DatOd.Month - 1 + i].mesic != 0) zam.MesicniUdaje[DatOd.Month - 1 + i].dnyNeschopnosti += DejDnyVObdobi(DatOdMesic, DatDoMesic, KtereDnyEnum.PD_Svátky);
                        }
                        else
                        if (i == DatDo.Month - DatOd.Month)
                        {
                            DatOdMesic = DateTime.Parse("1."
                                            + DatDo.Month.ToString()
                                            + "." + DatDo.Year.ToString());
                            DatDoMesic = DatDo;
                            if (zam.MesicniUdaje[DatOd.Month - 1 + i].mesic != 0) zam.MesicniUdaje[DatOd.Month - 1 + i].dnyNeschopnosti += DejDnyVObdobi(DatOdMesic, DatDoMesic, KtereDnyEnum.PD_Svátky);

                        }
                        else
                        {
                            DatOdMesic = DateTime.Parse("1."
                                            + (DatOd.Month + i).ToString()
                                            + "." + DatOd.Year.ToString());
                            DatDoMesic = DateTime.Parse(
                                            DateTime.DaysInMonth(DatOd.Year, DatOd.Month + i).ToString()
                                            + "." + (DatOd.Month + i).ToString()
                                            + "." + DatOd.Year.ToString());

                            if (zam.MesicniUdaje[DatOd.Month - 1 + i].mesic != 0) zam.MesicniUdaje[DatOd.Month - 1 + i].dnyNeschopnosti += DejDnyVObdobi(DatOdMesic, DatDoMesic, KtereDnyEnum.PD_Svátky);

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Spreads a vacation record over the months of MesicniUdaje like UrciDnyVNeschopnosti, but
        /// adds to dnyDovolene. A half-day record counts 0.5 day less.
        /// </summary>
        private static void UrciDnyDovolene(ZamestnanecDovolena dov, MujZamestnanec zam, int Mesic)
        {
            DateTime DatOd = DateTime.MinValue, DatDo = DateTime.MinValue, DatOdMesic = DateTime.MinValue, DatDoMesic = DateTime.MinValue;

            DatOd = dov.DatumOd;
            DatDo = dov.DatumDo;

            // A start month beyond the month entries cancels the record. An end beyond them is cut
            // to the last day of the start month, so only the start month is counted.
            if (DatOd.Month > zam.MesicniUdaje.Count())
                DatDo = DateTime.MinValue;
            else
            if (DatDo.Month > zam.MesicniUdaje.Count())
                DatDo = DateTime.Parse(DateTime.DaysInMonth(DatOd.Year, DatOd.Month).ToString() + "." + DatOd.Month.ToString() + "." + DatOd.Year.ToString());

            if (DatDo != DateTime.MinValue)
            {
                if (DatDo.Month - DatOd.Month == 0)
                {
                    zam.MesicniUdaje[DatOd.Month - 1].dnyDovolene += DejDnyVObdobi(DatOd, DatDo, KtereDnyEnum.PD_Svátky);
                    // A half-day record gets its 0.5 reduction from the single month.
                    if (dov.PulDen)
                    {
                        zam.MesicniUdaje[DatOd.Month - 1].dnyDovolene = zam.MesicniUdaje[DatOd.Month - 1].dnyDovolene - 0.5M;
                    }
                }
                else
                {
                    for (int i = 0; i <= DatDo.Month - DatOd.Month; i++)
                    {
                        if (i == 0)
                        {
                            DatOdMesic = DatOd;
                            DatDoMesic = DateTime.Parse(
                                            DateTime.DaysInMonth(DatOd.Year, DatOd.Month).ToString()
                                            + "." + DatOd.Month.ToString()
                                            + "." + DatOd.Year.ToString());
                            if (zam.MesicniUdaje[DatOd.Month - 1 + i].mesic != 0) zam.MesicniUdaje[DatOd.Month - 1 + i].dnyDovolene += DejDnyVObdobi(DatOdMesic, DatDoMesic, KtereDnyEnum.PD_Svátky);
                        }
                        else
                        if (i == DatDo.Month - DatOd.Month)
                        {
                            DatOdMesic = DateTime.Parse("1."
                                            + DatDo.Month.ToString()
                                            + "." + DatDo.Year.ToString());
                            DatDoMesic = DatDo;
                            // The closing month is counted only when it is not after Mesic. Middle
                            // months are not checked against Mesic.
                            if (DatOdMesic.Month <= Mesic && zam.MesicniUdaje[DatOd.Month - 1 + i].mesic != 0)
                            {
                                zam.MesicniUdaje[DatOd.Month - 1 + i].dnyDovolene += DejDnyVObdobi(DatOdMesic, DatDoMesic, KtereDnyEnum.PD_Svátky);
                                if (dov.PulDen)
                                {
                                    // The half-day reduction goes to the start month's entry, and
                                    // only when the closing month was counted.
                                    zam.MesicniUdaje[DatOd.Month - 1].dnyDovolene = zam.MesicniUdaje[DatOd.Month - 1].dnyDovolene - 0.5M;
                                }
                            }
                        }
                        else
                        {
                            DatOdMesic = DateTime.Parse("1."
                                            + (DatOd.Month + i).ToString()
                                            + "." + DatOd.Year.ToString());
                            DatDoMesic = DateTime.Parse(
                                            DateTime.DaysInMonth(DatOd.Year, DatOd.Month + i).ToString()
                                            + "." + (DatOd.Month + i).ToString()
                                            + "." + DatOd.Year.ToString());

                            if (zam.MesicniUdaje[DatOd.Month - 1 + i].mesic != 0) zam.MesicniUdaje[DatOd.Month - 1 + i].dnyDovolene += DejDnyVObdobi(DatOdMesic, DatDoMesic, KtereDnyEnum.PD_Svátky);
                        }
                    }

                }
            }
        }

        //DPP a DPČ
        public static int DejNarokNaDovolenouProDPPaDPC(int odpracovaneHodiny, int pocetTydnuDovolene)
        {
            // Uses a fixed average week of 20 hours for DPP and DPČ.
            double Start = 0;
            int PrumernaDelkaTydenniPracovniDoby = 20;
            //Pokud pracovnik odpracoval 80 a vice hodin na DPP nebo DPC v aktualnim roce, má právo na poměrnou část dovolené, která je vypočtena podle následujícího vzorce: 
            //NarokNaDovolenou = Pokud Odpracované hodiny mensi nez 80 pak NarokNaDovolenou = 0 nebo NarokNaDovolenou = ODPRACOVANÉ_HODINY / PRUM_DELKA_TYDEN_PRAC_DOBY / 52 x PRUM_DELKA_TYDEN_PRAC_DOBY x POČET_TÝDNŮ_DOVOLENÉ
            if (odpracovaneHodiny >= 10 * 8)
            {
                // odpracovaneHodiny / 20 is integer division, so partial weeks are dropped before
                // the rest of the formula. Example: 250 hours and 4 weeks gives 12 / 52 · 20 · 4 =
                // 18.46, rounded up to 19.
                Start = Math.Ceiling(odpracovaneHodiny / PrumernaDelkaTydenniPracovniDoby / 52d * PrumernaDelkaTydenniPracovniDoby * pocetTydnuDovolene);
            }
            else
            {
                Start = 0;
            }
            return (int)Start;
        }

        /// <summary>
        /// Entitlement from an employment interval. Without an end date the interval runs to 31
        /// December of the start year. Fewer than 4 whole weeks gives 0.
        /// </summary>
        public static int DejNarokNaDovolenou(DateTime DatumNastupu, DateTime? DatumVystupu, int PocetTydnuDovolene, decimal TydenniUvazek)
        {
            var PocetDni = 0;

            if (DatumVystupu == null)
                DatumVystupu = new DateTime(DatumNastupu.Year, 12, 31);
            // Days counted with KtereDnyEnum.PD_Svátky are turned into whole weeks at 5 per week.
            // Example: 260 days gives 52 weeks.
            decimal za = Math.Floor(DejDnyVObdobi(DatumNastupu, (DateTime)DatumVystupu, KtereDnyEnum.PD_Svátky) / 5);
            if (za >= 4)
            {
                // Example: 52 weeks, 4 weeks of vacation and a 40-hour load gives ceiling(4 · 52 ·
                // 40 / 52) = 160.
                PocetDni = (int)Math.Ceiling((decimal)PocetTydnuDovolene * za * TydenniUvazek / 52);
            }
            else
            {
                PocetDni = 0;
            }
            return PocetDni;
        }
        /// <summary>
        /// určí počet dní dovolené ke krácení
        /// </summary>
        /// <param name="Zamc">třída se zaměstnancem</param>
        /// <returns>Nárok na dovolenou ke krácení</returns>
        public static decimal DejKraceniDovoleneZaNemoc(MujZamestnanec Zamc)
        {
            decimal NarokNaDovolenouKeKraceni = 0;
            // Sick days count 5 per week and parental-leave days 7 per week. A reduction applies
            // only when the combined weeks exceed 20.
            if ((int)(Zamc.MesicniUdaje.Sum(x => x.dnyNeschopnosti) / 5 + (int)Zamc.MesicniUdaje.Sum(x => x.dnyNaRodicovske) / 7) > 20)
            {
                {
                    var rodicDny = (int)Zamc.MesicniUdaje.Sum(x => x.dnyNaRodicovske) / 7;

                    // The reduction base is the weeks above 20. Example: 130 sick days and no
                    // parental leave gives 26 − 20 = 6.
                    var zakladKraceni = rodicDny + ((int)Zamc.MesicniUdaje.Sum(x => x.dnyNeschopnosti) / 5) - 20;

                    // Rounded down. Example: 6 · 4 weeks · 40 hours / 52 = 18.46, so 18 hours.
                    NarokNaDovolenouKeKraceni = Math.Floor((decimal)(zakladKraceni * Zamc.PocetTydnuDovolene) * Zamc.PrumernaDelkaTydenniPracovniDoby / 52M);
                }
            }
            return NarokNaDovolenouKeKraceni;
        }
        /// <summary>
        /// Returns worked days and hours per employee and month for year rok. Only wage components
        /// whose kind has PracovniDny set are included.
        /// </summary>
        public static List<TridaVyberuZeMzdovychSlozek> DejDataZeMzdovychSlozekProVypocetDovolene(
            List<Zamestnanec> Zamci, int rok)
        {
            // The list must hold at least one employee, because the first one's Session runs the
            // query.
            var mzda = Zamci.FirstOrDefault().Session.Query<MzdovaSlozka>();

            var data1 = mzda
                .Where(ms =>
                    Zamci.Contains(ms.SkupinaDokladu.Zamestnanec) &&
                    ms.SkupinaDokladu.Doklad.Rok == rok &&
                    ms.DruhMzdy.PracovniDny); 


            // Groups by personal number and month, and ZamOid receives the personal number. Name
            // and surname are taken with Max within each group, and the query runs at ToList.
            var data = data1
                .GroupBy(ms => new
                {                   
                    ZamCislo = ms.SkupinaDokladu.Zamestnanec.OsobniCislo,
                    Mesic = ms.SkupinaDokladu.Doklad.Mesic
                })
                 .Select(zs => new TridaVyberuZeMzdovychSlozek()
                {
                    ZamOid = zs.Key.ZamCislo,
                    Mesic = zs.Key.Mesic,
                    ZamestnanecJmeno = zs.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),  
                    ZamestnanecPrijmeni = zs.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                    OdpracovaneDny = zs.Sum(x => x.Dny),
                    OdpracovaneHodiny = zs.Sum(x => x.Hodiny)                    
                }).ToList();

            return data;

        }
    }
}
