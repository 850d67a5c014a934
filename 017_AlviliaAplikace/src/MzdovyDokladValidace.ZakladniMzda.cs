/*
 * Fills a payroll document with the rows that cover one employee's employed days in the document's
 * month. The method first checks the input and trims the month to the employment start and end
 * dates. It then reads the sick-leave and vacation records that overlap that range and merges them
 * into one list sorted by start date. It emits rows in date order through VytvorRadek: a base-pay
 * row for each gap, then a row for each absence. Change events on the document's groups are
 * suspended while the rows are created and resumed at the end.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
{
    /// <summary>
    /// Errors come back through chyba, and the method then returns before any change is made to the
    /// document. On success chyba is left untouched, so the caller has to check whether it was set.
    /// </summary>
    public virtual void NactiZakladniMzdu(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
    {
        if(zamestnanec == null)
        {
            chyba = "Není zadán zaměstnanec";
            return;
        }
        if(doklad.DatovyProstor.ReadOnly)
        {
            chyba = "Doklad není ve stavu editace";
            return;
        }
        // The employee is loaded again by key in the document's own XPO session. XPO does not let
        // an object from another session be assigned to doklad.Zamestnanec, and the rest of the
        // method works with this copy.
        var reloadZamestnanec = ((DatovyObjekt)doklad).Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);
        // The current monthly data is needed further down, where MesicniMzda chooses between the M
        // and H groups.
        if(reloadZamestnanec.AktualniMesicniUdaje == null)
        {
            chyba = "Chybí mzdové údaje zaměstnance";
            return;
        }

        // The range starts as the whole document month, for example day 1 to day 30 for month 4.
        // Every later comparison uses this range after it has been narrowed by the employment
        // dates.
        var datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
        var datumDo = datumOd.AddMonths(1).AddDays(-1);
        var probihaZamestnanec = true;
        // An employee who starts on the 10th moves the range start to the 10th. A start date after
        // the month's last day means the employee was not employed in that month at all.
        if(reloadZamestnanec.DatumNastupu.Date > datumOd) {
            if (reloadZamestnanec.DatumNastupu.Date > datumDo) {
                probihaZamestnanec = false;
            } else {
                datumOd = reloadZamestnanec.DatumNastupu.Date;
            }
        }
        // An end date inside the month pulls the range end back to that day. An end date before
        // the range start means the employee was not employed during the range.
        if(reloadZamestnanec.DatumUkonceni != null)
        {
            var datumDoZamestnanec = reloadZamestnanec.DatumUkonceni.Value;
            if(datumDoZamestnanec < datumDo)
            {
                if(datumDoZamestnanec < datumOd) {
                    probihaZamestnanec = false;
                } else {
                    datumDo = datumDoZamestnanec;
                }
            }
        }

        if(!probihaZamestnanec) {
            chyba = "Není v pracovním poměru";
            return;
        }

        // Suspension happens only after all the early returns, so a rejected input never leaves
        // the events suspended. ResumeChangedEvents at the end of the method undoes it.
        doklad.Skupiny.SuspendChangedEvents();

        doklad.Zamestnanec = reloadZamestnanec;

        // Groups are looked up by Kod without regard to case. H, D, M, DO and S are the only codes
        // fetched by name. Sick-leave groups are found later by matching DruhNemocenske.
        var skupinySeznam = new UniqueCaseInsensitiveIndex<MzdovyFormular>(((DatovyObjekt)doklad).Session,x => x.Kod);
        var skupinaH = skupinySeznam.Find("H");
        var skupinaD = skupinySeznam.Find("D");
        var skupinaM = skupinySeznam.Find("M");
        var skupinaDo = skupinySeznam.Find("DO");
        var skupinaS = skupinySeznam.Find("S");

        MzdovyFormular skupina = null;

        var jeDPP = false;
        // A DPP employee always gets the DO group. jeDPP also skips all absence handling below, so
        // such an employee receives one row for the whole range.
        if(reloadZamestnanec.VydelecnaCinnost.Kod == "DPP") {
            skupina = skupinaDo;
            jeDPP = true;
        } else {
            // Any positive MesicniMzda selects the M group. Zero or a negative value falls back to
            // H.
            if(reloadZamestnanec.AktualniMesicniUdaje.MesicniMzda > 0) {
                skupina = skupinaM;
            } else {
                skupina = skupinaH;
            }
        }

        // Keeps sick-leave records that start on or before the range end and either end on or
        // after the range start or have no end date (still open).
        var nemocenskaRadky = from x in ((DatovyObjekt)doklad).Session.Query<ZamestnanecNemocenska>()
                              where x.Datum.Date <= datumDo.Date && (x.DatumDo.Value.Date >= datumOd.Date || x.DatumDo == null) && x.Zamestnanec.Oid == zamestnanec.Oid
                              orderby x.Datum
                              select x;

        // Keeps vacations that overlap the range, with both ends counted as inside it.
        var zamestnanciDovolene = from x in ((DatovyObjekt)doklad).Session.Query<ZamestnanecDovolena>()
                                  where x.DatumOd <= datumDo && x.DatumDo >= datumOd && x.Zamestnanec.Oid == zamestnanec.Oid
                                  orderby x.DatumOd
                                  select x;

        // Sick-leave records are added before vacations. OrderBy in LINQ to Objects is stable, so
        // when the two kinds start on the same day, the sick leave comes first in the sorted list.
        var vsechnyRadky = new List<DatovyObjekt>();
        foreach(var nemocenska in nemocenskaRadky) {
            vsechnyRadky.Add(nemocenska);
        }
        foreach(var dovolena in zamestnanciDovolene) {
            vsechnyRadky.Add(dovolena);
        }

        // This date-sorted sick-leave list is passed unchanged to every VytvorRadek call.
        var serazeneNemocenskyPodleData = (from x in nemocenskaRadky
                                           orderby x.Datum
                                           select x).ToList();

        // The vacations found are stored on the instance as a list.
        NacteneDovolene = zamestnanciDovolene.ToList();

        var serazeneRadky = new List<DatovyObjekt>();

        // Vacations are sorted by DatumOd and sick leave by Datum, which gives one timeline of
        // absences.
        serazeneRadky = (
                        from x in vsechnyRadky
                        orderby (x as ZamestnanecDovolena) is not null ? (x as ZamestnanecDovolena).DatumOd : (x as ZamestnanecNemocenska).Datum
                        select x
                        ).ToList();

        // These hold the current absence's start and end and the next absence's start. The loop
        // below overwrites them as it walks the timeline.
        var casZacatkuMorsky = DateTime.MinValue;
        var casKonceMorsky = DateTime.MinValue;
        var casZacatuNasledujicihoMorskeho = DateTime.MinValue;

        var casVeryOd = datumOd;
        var casVeryDo = datumDo;
        var pulDnePrvniPolozkou = false;

        if(serazeneRadky.Count() > 0 && !jeDPP)
        {
            MzdovyFormular? druhPodleTabulky = null;

            // An open-ended sick leave first runs to the document month's last day. That date is
            // parsed from a day.month.year string, for example "30.4." plus the year for month 4.
            // The group is the first one whose DruhNemocenske equals DruhDavky, or null if none
            // matches.
            if(serazeneRadky[0] is ZamestnanecNemocenska zamestNemocneJedna)
            {
                casZacatkuMorsky = zamestNemocneJedna.Datum;
                casKonceMorsky = zamestNemocneJedna.DatumDo != null ? (DateTime)zamestNemocneJedna.DatumDo : Convert.ToDateTime($"{DateTime.DaysInMonth(doklad.Rok, doklad.Mesic)}.{doklad.Mesic}.{doklad.Rok}");
                druhPodleTabulky = skupinySeznam.Select(x => x.Value).Where(x => x.DruhNemocenske == zamestNemocneJedna.DruhDavky).FirstOrDefault();
                pulDnePrvniPolozkou = false;
            }

            // A vacation always uses the D group and carries its half-day flag.
            if(serazeneRadky[0] is ZamestnanecDovolena zamestDovolenaJedna)
            {
                casZacatkuMorsky = zamestDovolenaJedna.DatumOd;
                casKonceMorsky = zamestDovolenaJedna.DatumDo;
                druhPodleTabulky = skupinaD;
                pulDnePrvniPolozkou = zamestDovolenaJedna.PulDen;
            }

            //Prvni polozka existuje vždy
            if(casZacatkuMorsky.Date != casVeryOd.Date)
            {
                // An absence that starts before the range start is written here, clipped to the
                // range. Its row runs from the range start to its end, and the end is capped at
                // the range end. The loop and the last-item block then skip it through their start
                // >= casVeryOd checks, so it is not written twice.
                if(casZacatkuMorsky < casVeryOd)
                {
                    // to znamena, ze nemocenka zaciná pred začátkem pracovního poměru - ať nezasáhne do fce validtimerange

                    if (casKonceMorsky > casVeryDo) casKonceMorsky = casVeryDo;
                    // RozdelDovolenouPodleSvatku splits a vacation around holidays. Parts marked
                    // "Práce" get the base group plus S, and the other parts stay D. With a single
                    // part, the whole span becomes one D row.
                    if(druhPodleTabulky == skupinaD)
                    {
                        // Tímto se zajistí korektní zpracování dovolené podle svátku viz funkce RozdelDovolenouPodleSvatku
                        var rozdelenaDovolena = BLMzdy.RozdelDovolenouPodleSvatku(casVeryOd, casKonceMorsky);
                        if(rozdelenaDovolena.Count() > 1)
                        {
                            foreach(var row in rozdelenaDovolena)
                            {
                                if(row.Druh == "Práce") {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, skupina, serazeneNemocenskyPodleData, false, skupinaS);

                                } else {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, druhPodleTabulky, serazeneNemocenskyPodleData, false);
                                }
                            }
                        } else {
                            VytvorRadek(doklad, reloadZamestnanec, casVeryOd, casKonceMorsky, druhPodleTabulky, serazeneNemocenskyPodleData, false);
                        }
                    } else {
                        VytvorRadek(doklad, reloadZamestnanec, casVeryOd, casKonceMorsky, druhPodleTabulky, serazeneNemocenskyPodleData, false);
                    }
                } else {
                    // If the first absence starts later than the range start, the days before it
                    // get a base row. For example, with the range starting on day 1 and a vacation
                    // from the 10th, the row covers days 1 to 9. If the absence starts exactly on
                    // the range start, no row is written here.
                    VytvorRadek(doklad, reloadZamestnanec, casVeryOd, casZacatkuMorsky.AddDays(-1), skupina, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                }
            }
            // Each pass writes absence i and the gap between it and absence i+1. The last absence
            // is not handled here but in the block after the loop.
            for(int i = 0; i < serazeneRadky.Count() - 1; i++)
            {
                #region První morskej řádek

                if(serazeneRadky[i] is ZamestnanecNemocenska morskyZamestNemocnaJedna)
                {
                    casZacatkuMorsky = morskyZamestNemocnaJedna.Datum;
                    // Inside the loop, an open-ended sick leave runs to the range end instead of
                    // the month end.
                    casKonceMorsky = morskyZamestNemocnaJedna.DatumDo != null ? (DateTime)morskyZamestNemocnaJedna.DatumDo : casVeryDo;
                    druhPodleTabulky = skupinySeznam.Select(x => x.Value).Where(x => x.DruhNemocenske == morskyZamestNemocnaJedna.DruhDavky).FirstOrDefault();
                    pulDnePrvniPolozkou = false;
                }

                if(serazeneRadky[i] is ZamestnanecDovolena morskyZamestDovolenaJedna)
                {
                    casZacatkuMorsky = morskyZamestDovolenaJedna.DatumOd;
                    casKonceMorsky = morskyZamestDovolenaJedna.DatumDo;
                    druhPodleTabulky = skupinaD;
                    pulDnePrvniPolozkou = morskyZamestDovolenaJedna.PulDen;
                }

                // In a pass, the absence row is written only if the absence starts on or after the
                // range start.
                if(casZacatkuMorsky >= casVeryOd)
                    if(druhPodleTabulky == skupinaD)
                    {
                        var rozdelenaDovolena = BLMzdy.RozdelDovolenouPodleSvatku(casZacatkuMorsky, casKonceMorsky);
                        if(rozdelenaDovolena.Count() > 1)
                        {
                            foreach(var row in rozdelenaDovolena)
                            {
                                if(row.Druh == "Práce") {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, skupina, serazeneNemocenskyPodleData, pulDnePrvniPolozkou, skupinaS);

                                } else {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, druhPodleTabulky, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                                }
                            }
                        } else {
                            VytvorRadek(doklad, reloadZamestnanec, casZacatkuMorsky, casKonceMorsky, druhPodleTabulky, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                        }
                    } else {
                        VytvorRadek(doklad, reloadZamestnanec, casZacatkuMorsky, casKonceMorsky, druhPodleTabulky, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                    }
                        #endregion

                #region Druhej morskej řádek

                // Reading the next absence also overwrites the group and the half-day flag. The
                // gap row below therefore uses the next absence's half-day flag.
                if(serazeneRadky[i + 1] is ZamestnanecNemocenska morskyDruhyZamestNemocenskaJedna)
                {
                    casZacatuNasledujicihoMorskeho = morskyDruhyZamestNemocenskaJedna.Datum;
                    druhPodleTabulky = skupinySeznam.Select(x => x.Value).Where(x => x.DruhNemocenske == morskyDruhyZamestNemocenskaJedna.DruhDavky).FirstOrDefault();
                    pulDnePrvniPolozkou = false;
                }

                if(serazeneRadky[i + 1] is ZamestnanecDovolena morskyDruhyZamestDovolenaJedna)
                {
                    casZacatuNasledujicihoMorskeho = morskyDruhyZamestDovolenaJedna.DatumOd;
                    druhPodleTabulky = skupinaD;
                    pulDnePrvniPolozkou = morskyDruhyZamestDovolenaJedna.PulDen;
                }

                //Je potřeba ošetřit aby z toho nevznikl řádek o délce 0
                if(casKonceMorsky.Date != casZacatuNasledujicihoMorskeho.AddDays(-1).Date || (serazeneRadky[i] is ZamestnanecDovolena morDovPulden && morDovPulden.PulDen == true))
                {
                    // The gap row is skipped only when the next absence starts the day after this
                    // one ends and this one is not a half-day vacation. For a half-day vacation
                    // that touches the next absence, a one-day base row is written on its last
                    // day. Otherwise the gap runs between the two absences. For example, sick days
                    // 3 to 5 followed by a vacation from the 9th give a base row for days 6 to 8.
                    if(casKonceMorsky.Date == casZacatuNasledujicihoMorskeho.AddDays(-1).Date) {
                        VytvorRadek(doklad, reloadZamestnanec, casKonceMorsky, casZacatuNasledujicihoMorskeho.AddDays(-1), skupina, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);

                    } else {
                        VytvorRadek(doklad, reloadZamestnanec, casKonceMorsky.AddDays(1), casZacatuNasledujicihoMorskeho.AddDays(-1), skupina, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                    }
                }
                #endregion
            }

            // The last absence is read again so that its dates set casKonceMorsky for the trailing
            // gap below.
            MzdovyFormular druhPodleTabulkyPosledni = null;

            if(serazeneRadky[serazeneRadky.Count() - 1] is ZamestnanecNemocenska posledniNemocenska)

            {
                casZacatkuMorsky = posledniNemocenska.Datum;
                // An open-ended final sick leave runs to the range end, so no trailing gap follows
                // it.
                casKonceMorsky = posledniNemocenska.DatumDo != null ? (DateTime)posledniNemocenska.DatumDo : casVeryDo;
                druhPodleTabulkyPosledni = skupinySeznam.Select(x => x.Value).Where(x => x.DruhNemocenske == posledniNemocenska.DruhDavky).FirstOrDefault();
                pulDnePrvniPolozkou = false;
            }

            if(serazeneRadky[serazeneRadky.Count() - 1] is ZamestnanecDovolena posledniDovolena)
            {
                casZacatkuMorsky = posledniDovolena.DatumOd;
                casKonceMorsky = posledniDovolena.DatumDo;
                druhPodleTabulkyPosledni = skupinaD;
                pulDnePrvniPolozkou = posledniDovolena.PulDen;
            }

            // If the last absence starts before the range, it was already written by the
            // first-item block. This block therefore handles only absences that start on or after
            // the range start.
            if(casZacatkuMorsky >= casVeryOd)
            {
                // An absence that runs past the range is cut off at casVeryDo, both when a
                // vacation is split and when one row is written.
                if(casKonceMorsky > casVeryDo)
                {
                    if(druhPodleTabulkyPosledni == skupinaD)
                    {
                        var rozdelenaDovolena = BLMzdy.RozdelDovolenouPodleSvatku(casZacatkuMorsky, casVeryDo);
                        if(rozdelenaDovolena.Count() > 1)
                        {
                            foreach(var row in rozdelenaDovolena)
                            {
                                if(row.Druh == "Práce") {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, skupina, serazeneNemocenskyPodleData, pulDnePrvniPolozkou, skupinaS);
                                } else {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, druhPodleTabulkyPosledni, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                                }
                            }
                        } else {
                            VytvorRadek(doklad, reloadZamestnanec, casZacatkuMorsky, casVeryDo, druhPodleTabulkyPosledni, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                        }
                    } else {
                        VytvorRadek(doklad, reloadZamestnanec, casZacatkuMorsky, casVeryDo, druhPodleTabulkyPosledni, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                    }
                } else {
                    if(druhPodleTabulkyPosledni == skupinaD)
                    {
                        var rozdelenaDovolena = BLMzdy.RozdelDovolenouPodleSvatku(casZacatkuMorsky, casKonceMorsky);
                        if(rozdelenaDovolena.Count() > 1)
                        {
                            foreach(var row in rozdelenaDovolena)
                            {
                                if(row.Druh == "Práce") {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, skupina, serazeneNemocenskyPodleData, pulDnePrvniPolozkou, skupinaS);

                                } else {
                                    VytvorRadek(doklad, reloadZamestnanec, row.Od, row.Do, druhPodleTabulkyPosledni, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                                }
                            }
                        } else {
                            VytvorRadek(doklad, reloadZamestnanec, casZacatkuMorsky, casKonceMorsky, druhPodleTabulkyPosledni, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                        }
                    } else {
                        VytvorRadek(doklad, reloadZamestnanec, casZacatkuMorsky, casKonceMorsky, druhPodleTabulkyPosledni, serazeneNemocenskyPodleData, pulDnePrvniPolozkou);
                    }
                }
            }

            // The days after the last absence get a base row. For example, with sick leave ending
            // on the 20th and the range ending on the 31st, the row covers days 21 to 31. If the
            // absence ends on or after the range end, no row is written.
            if(casKonceMorsky < casVeryDo)
            {
                VytvorRadek(doklad, reloadZamestnanec, casKonceMorsky.AddDays(1), casVeryDo, skupina, serazeneNemocenskyPodleData, false);
            }
        } else {
            // With no absences in the range, or for a DPP employee, one row with the base group
            // covers the whole range.
            VytvorRadek(doklad, reloadZamestnanec, casVeryOd, casVeryDo, skupina, serazeneNemocenskyPodleData, false);
        }
        // The wait form is hidden before the group change events are turned back on.
        SupervisorCore.HideWaitForm();
        // Resuming the events matches the suspension made after validation.
        doklad.Skupiny.ResumeChangedEvents();
    }
}
