/*
 * Adds rows to a payroll document's groups (doklad.Skupiny) for one employee and one month, in
 * three operations. One adds rows for sick leave and vacation records that overlap the month. One
 * fills the days that existing groups leave uncovered with rows of a default wage form, and may
 * append an extra "ZA" group. One removes every group flagged DoplnenoProgramem. The first two
 * share the same checks and clip the calendar month to the employment dates, then suspend the
 * collection's change events while rows are created and resume them at the end. Errors go into the
 * ref chyba string with an early return instead of an exception.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DateTime = System.DateTime;

namespace Alvilia.Aplikace
{
    /// <summary> Validace pro mzdový doklad. </summary>
    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
    {
        /// <summary>
        /// Stops with a message if the document is read-only, the employee has no current monthly
        /// data, or vacation or sick leave rows already exist. Otherwise it turns each overlapping
        /// sick leave and vacation record into rows through VytvorRadek2, in order of start date.
        /// For a DPP employee the checks and clipping still run, but no rows are added.
        /// </summary>
        public virtual void DoplnDovoleneANemocenske(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
        {
            if (doklad.DatovyProstor.ReadOnly)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }
            // The employee is reloaded by key in the document's own Session, so the object
            // assigned to the document and its rows belongs to that session rather than to
            // whatever session the caller's instance came from.
            Zamestnanec z = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);
            if (z.AktualniMesicniUdaje == null)
            {
                chyba = "Chybí mzdové údaje zaměstnance";
                return;
            }
            // The duplicate check matches a substring of each group form's short description, so
            // any form whose description contains either word blocks a second run.
            if (doklad.Skupiny.Where(x => x.Formular.DejKratkyPopis().Contains("Dovolená") || x.Formular.DejKratkyPopis().Contains("Nemocenská")).Any())
            {
                chyba = "Dovolené a nemocenské jsou již doplněny.";
                return;
            }
            // The wait window is shown only after the cheap checks, and both later exits hide it
            // again, at the "not employed" return and at the end.
            SupervisorCore.ShowWaitWindow();
            DateTime datumOd = DateTime.MinValue;
            DateTime datumDo = DateTime.MinValue;
            // The period runs from the first to the last day of the document's month; for a 30-day
            // month, day 1 plus one month is day 1 of the next month, and minus one day gives day
            // 30.
            datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
            datumDo = datumOd.AddMonths(1).AddDays(-1);
            bool jeVPracPomeru = true;
            // A start date after the month's end means the employee was not employed that month; a
            // start date inside the month moves the period start to that day.
            if (z.DatumNastupu.Date > datumOd)
            {
                if (z.DatumNastupu.Date > datumDo)
                {
                    jeVPracPomeru = false;
                }
                else
                {
                    datumOd = z.DatumNastupu.Date;
                }
            }
            // A termination before the period start means the employee was not employed; a
            // termination before the period end moves the end to that day.
            if (z.DatumUkonceni != null)
            {
                DateTime ukonceni = z.DatumUkonceni.GetValueOrDefault();
                if (ukonceni < datumDo)
                {
                    if (ukonceni < datumOd)
                    {
                        jeVPracPomeru = false;
                    }
                    else
                    {
                        datumDo = ukonceni;
                    }
                }
            }
            if (jeVPracPomeru == false)
            {
                SupervisorCore.HideWaitForm();
                chyba = "Není v pracovním poměru";
                return;
            }
            // Předběžně pozastavíme změnu výpočtů až do doplnění všech řádků.
            doklad.Skupiny.SuspendChangedEvents();
            doklad.Zamestnanec = z;
            // Forms are looked up by Kod in a case-insensitive unique index over the document's
            // session.
            UniqueCaseInsensitiveIndex<MzdovyFormular> formulare = new UniqueCaseInsensitiveIndex<MzdovyFormular>(doklad.Session, x => x.Kod);
            MzdovyFormular hg = formulare.Find("HG");
            MzdovyFormular dg = formulare.Find("DG");
            MzdovyFormular n = formulare.Find("N");
            MzdovyFormular mg = formulare.Find("MG");
            MzdovyFormular d0 = formulare.Find("DO");
            MzdovyFormular s = formulare.Find("S");
            MzdovyFormular za = formulare.Find("ZA");
            MzdovyFormular nejblizsiFormular = null;
            bool jdeODPP = false;
            // The default form is "DO" for a DPP activity, "MG" when the monthly wage is positive,
            // and "HG" otherwise. The DPP flag later suppresses all row creation.
            if (z.VydelecnaCinnost.Kod == "DPP")
            {
                nejblizsiFormular = d0;
                jdeODPP = true;
            }
            else if (z.AktualniMesicniUdaje.MesicniMzda > 0)
            {
                nejblizsiFormular = mg;
            }
            else
            {
                nejblizsiFormular = hg;
            }
            // Sick leave overlaps the period when it starts on or before the period end and either
            // has no end (open-ended) or ends on or after the period start.
            var nemocenske = doklad.Session.Query<ZamestnanecNemocenska>().Where(x => x.Datum.Date <= datumDo.Date && (x.DatumDo.Value.Date >= datumOd.Date || x.DatumDo == null) && x.Zamestnanec.Oid == zamestnanec.Oid).OrderBy(x => x.Datum);
            // Vacation overlaps when it starts on or before the period end and ends on or after
            // the period start; both queries filter on the passed employee's Oid.
            var dovolene = doklad.Session.Query<ZamestnanecDovolena>().Where(x => x.DatumOd.Date <= datumDo.Date && x.DatumDo.Date >= datumOd.Date && x.Zamestnanec.Oid == zamestnanec.Oid).OrderBy(x => x.DatumOd.Date);

            // Both kinds are merged into one list so that rows are created chronologically
            // regardless of kind, using DatumOd for vacation and Datum for sick leave as the sort
            // key.
            List<DatovyObjekt> vsechnyMistana = new List<DatovyObjekt>();
            foreach (ZamestnanecNemocenska n1 in nemocenske)
            {
                vsechnyMistana.Add(n1);
            }
            foreach (ZamestnanecDovolena d1 in dovolene)
            {
                vsechnyMistana.Add(d1);
            }

            // This sick leave list is passed to every VytvorRadek2 call, including the calls for
            // vacation sections; the vacation list is kept in NacteneDovolene.
            List<ZamestnanecNemocenska> nac_nem = nemocenske.OrderBy(x => x.Datum).ToList();
            NacteneDovolene = dovolene.ToList();
            List<DatovyObjekt> serazene = new List<DatovyObjekt>();
            serazene = vsechnyMistana.OrderBy(x =>
                                {
                                    if (x is ZamestnanecDovolena)
                                    {
                                        ZamestnanecDovolena d1 = x as ZamestnanecDovolena;
                                        return d1.DatumOd;
                                    }
                                    else
                                    {
                                        ZamestnanecNemocenska n1 = x as ZamestnanecNemocenska;
                                        return n1.Datum;
                                    }
                                }).ToList();

            DateTime prvni = DateTime.MinValue;
            DateTime posledni = DateTime.MinValue;
            DateTime novyOd = DateTime.MinValue;
            DateTime novyDo = DateTime.MinValue;
            DateTime axOd = datumOd;
            DateTime axDo = datumDo;
            // With no records, or for DPP, no rows are added, but the wait window is still hidden
            // and events resumed below.
            if (serazene.Count > 0 && !jdeODPP)
            {
                bool pulden = false;
                MzdovyFormular formular = null;
                for (int i = 0; i < serazene.Count; i++)
                {
                    DatovyObjekt o = serazene[i];
                    ZamestnanecNemocenska n1 = o as ZamestnanecNemocenska;
                    if (n1 != null)
                    {
                        // Sick leave starting before the range starts at the range start.
                        prvni = n1.Datum < axOd ? axOd : n1.Datum;
                        // An open-ended sick leave, or one ending after the period, stops at the
                        // period end. For a period of days 1–30, sick leave running from day 20 of
                        // the previous month to day 5 yields days 1–5.
                        posledni = n1.DatumDo == null || n1.DatumDo.Value > axDo ? axDo : n1.DatumDo.Value;
                        // The sick leave form is the first form whose DruhNemocenske equals the
                        // record's DruhDavky, and it is null if none matches. Half day is reset
                        // because only vacation carries it.
                        formular = formulare.Select(x => x.Value).Where(x => x.DruhNemocenske == n1.DruhDavky).FirstOrDefault();
                        pulden = false;
                    }

                    // The list holds only these two types, so exactly one of the two blocks sets
                    // the span and form for each item.
                    ZamestnanecDovolena d1 = serazene[i] as ZamestnanecDovolena;
                    if (d1 != null)
                    {
                        prvni = d1.DatumOd < axOd ? axOd : d1.DatumOd;
                        posledni = d1.DatumDo > axDo ? axDo : d1.DatumDo;
                        formular = dg;
                        pulden = d1.PulDen;
                    }

                    // A vacation span is split by BLMzdy.RozdelDovolenouPodleSvatku. Sections of
                    // kind "Práce" get a row with the default form and the "S" form passed last;
                    // all other sections get a row with the vacation form. A span that is not
                    // split gives a single row.
                    if (formular == dg)
                    {
                        List<BLMzdy.RozdeleneUsekyDovolene> rozdelene = BLMzdy.RozdelDovolenouPodleSvatku(prvni, posledni);
                        if (rozdelene.Count() > 1)
                        {
                            bool pulDenPouzije = false;
                            foreach (var r in rozdelene)
                            {
                                // Only the final section carries the record's half-day flag, so a
                                // half day lands on the last day of the vacation.
                                if (r == rozdelene.LastOrDefault())
                                {
                                    pulDenPouzije = pulden;
                                }
                                else
                                {
                                    pulDenPouzije = false;
                                }
                                if (r.Druh == "Práce")
                                {
                                    VytvorRadek2(doklad, z, r.Od, r.Do, nejblizsiFormular, nac_nem, pulDenPouzije, s);
                                }
                                else
                                {
                                    VytvorRadek2(doklad, z, r.Od, r.Do, formular, nac_nem, pulDenPouzije, null);
                                }
                            }


                        }
                        else
                        {
                            VytvorRadek2(doklad, z, prvni, posledni, formular, nac_nem, pulden, null);
                        }
                    }
                    else
                    {

                        VytvorRadek2(doklad, z, prvni, posledni, formular, nac_nem, pulden, null);
                    }



                }
            }

            SupervisorCore.HideWaitForm();
            doklad.Skupiny.ResumeChangedEvents();
        }

        /// <summary>
        /// Stops with a message if no employee is given, the document is read-only, monthly data is
        /// missing, or the document's calendar and working days already equal those in its
        /// ZamestnanecMesic. Otherwise, after the same clipping, it adds rows through VytvorRadek3
        /// with the default form for each gap in the period that existing groups leave uncovered.
        /// </summary>
        public virtual void DoplnMzdovyDoklad(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
        {
            if (zamestnanec == null)
            {
                chyba = "Není zadán zaměstnanec";
                return;
            }
            if (doklad.DatovyProstor.ReadOnly)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }
            Zamestnanec z = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);
            if (z.AktualniMesicniUdaje == null)
            {
                chyba = "Chybí mzdové údaje zaměstnance";
                return;
            }
            if (doklad.ZamestnanecMesic != null && doklad.DnyKalendarni == doklad.ZamestnanecMesic.KalendarniDny && doklad.DnyPracovni == doklad.ZamestnanecMesic.PracovniDny)
            {
                chyba = "Doklad je již doplněn.";
                return;
            }


            DateTime datumOd = DateTime.MinValue;
            DateTime datumDo = DateTime.MinValue;
            datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
            datumDo = datumOd.AddMonths(1).AddDays(-1);
            bool jeVPracPomeru = true;
            if (z.DatumNastupu.Date > datumOd)
            {
                if (z.DatumNastupu.Date > datumDo)
                {
                    jeVPracPomeru = false;
                }
                else
                {
                    datumOd = z.DatumNastupu.Date;
                }
            }
            if (z.DatumUkonceni != null)
            {
                DateTime ukonceni = z.DatumUkonceni.GetValueOrDefault();
                if (ukonceni < datumDo)
                {
                    if (ukonceni < datumOd)
                    {
                        jeVPracPomeru = false;
                    }
                    else
                    {
                        datumDo = ukonceni;
                    }
                }
            }
            if (jeVPracPomeru == false)
            {
                chyba = "Není v pracovním poměru";
                return;
            }
            // Předběžně pozastavíme změnu výpočtů až do doplnění všech řádků.
            doklad.Skupiny.SuspendChangedEvents();
            doklad.Zamestnanec = z;
            UniqueCaseInsensitiveIndex<MzdovyFormular> formulare = new UniqueCaseInsensitiveIndex<MzdovyFormular>(doklad.Session, x => x.Kod);
            MzdovyFormular hg = formulare.Find("HG");
            MzdovyFormular mg = formulare.Find("MG");
            MzdovyFormular d0 = formulare.Find("DO");
            MzdovyFormular za = formulare.Find("ZA");

            MzdovyFormular nejblizsiFormular = null;
            if (z.VydelecnaCinnost.Kod == "DPP")
            {
                nejblizsiFormular = d0;
            }
            else if (z.AktualniMesicniUdaje.MesicniMzda > 0)
            {
                nejblizsiFormular = mg;
            }
            else
            {
                nejblizsiFormular = hg;
            }



            // Groups sharing an end date collapse into one entry with the earliest start and
            // summed working hours and days. GroupBy keeps the order of first appearance, so the
            // entries follow the earliest start dates.
            var lim = doklad.Skupiny.OrderBy(x => x.DatumOD).GroupBy(x => x.DatumDO).Select(grupa => new { DatumDO = grupa.Key, DatumOD = grupa.Min(z => z.DatumOD), Hodiny = grupa.Sum(z => z.HodinyPracovni), Dny = grupa.Sum(z => z.DnyPracovni) }).ToList();
            DateTime axOd = datumOd;
            DateTime axDo = datumDo;
            var prvni = lim.FirstOrDefault();
            var posledni = lim.LastOrDefault();
            if (prvni != null)
            {
                // Leading gap: if the first entry starts on day 5 of a period beginning on day 1,
                // a row covers days 1–4.
                if (prvni.DatumOD > axOd)
                {
                    VytvorRadek3(doklad, z, axOd, prvni.DatumOD.Value.AddDays(-1), nejblizsiFormular, false, 0, 0);
                }
            }
            // With more than two entries, each consecutive pair is compared, the previous entry at
            // i-1 and the next at i.
            if (lim.Count > 2)
            {
                for (int i = 1; i <= lim.Count - 1; i++)
                {
                    var lastRadek = lim[i - 1];
                    var radek = lim[i];
                    decimal hodiny = lastRadek.Hodiny;
                    decimal dny = lastRadek.Dny;
                    // The remainder of the previous entry's hours divided by the daily workload
                    // shows whether it ended on a whole day; it is 0 when the workload is not
                    // positive. With a zero remainder, a previous end on day 10 and a next start
                    // on day 15 give a row for days 11–14, and a next start on day 11 gives no
                    // row.
                    decimal modulo = z.AktualniMesicniUdaje.DenniUvazek > 0 ? hodiny % z.AktualniMesicniUdaje.DenniUvazek : 0;
                    if (modulo == 0)
                    {
                        if (lastRadek.DatumDO != radek.DatumOD.Value.AddDays(-1))
                        {
                            VytvorRadek3(doklad, z, lastRadek.DatumDO.Value.AddDays(1), radek.DatumOD.Value.AddDays(-1), nejblizsiFormular, false, 0, 0);
                        }
                    }
                    else if (modulo != 0)
                    {
                        // A non-zero remainder leaves a partial day. With a workload of 8 and 20
                        // hours, modulo is 4 and denPouzit is 4. Because modulo plus denPouzit
                        // equals the workload, denPouzityDny is 1 minus the summed days when those
                        // are positive, and 0 otherwise.
                        decimal denPouzit = doklad.Zamestnanec.AktualniMesicniUdaje.DenniUvazek - modulo;
                        decimal denPouzityDny = dny > 0 ? ((modulo + denPouzit) / z.AktualniMesicniUdaje.DenniUvazek - dny) : 0;
                        // Here the row starts on the previous end date itself, so the unfinished
                        // day is included with the top-up hours and days.
                        if (lastRadek.DatumDO != radek.DatumOD.Value.AddDays(-1) || denPouzit != 0 || denPouzityDny != 0)
                        {
                            // For adjacent entries whose summed working days are zero, the day
                            // count is forced to 1.
                            if (lastRadek.DatumDO == radek.DatumOD.Value.AddDays(-1) && dny == 0)
                            {
                                denPouzityDny = 1;
                            }
                            VytvorRadek3(doklad, z, lastRadek.DatumDO.Value, radek.DatumOD.Value.AddDays(-1), nejblizsiFormular, false, denPouzit, denPouzityDny);
                        }
                    }


                }
            }
            else if (lim.Count == 2)
            {
                // With exactly two entries the same rules apply, except that with a remainder the
                // row is always created, with no adjacency check.
                var lastRadek = prvni;
                var radek = posledni;
                decimal hodiny = lastRadek.Hodiny;
                decimal dny = lastRadek.Dny;
                decimal modulo = z.AktualniMesicniUdaje.DenniUvazek > 0 ? hodiny % z.AktualniMesicniUdaje.DenniUvazek : 0;
                if (modulo == 0)
                {
                    if (lastRadek.DatumDO.Value.Date != radek.DatumOD.Value.AddDays(-1).Date)
                    {
                        VytvorRadek3(doklad, z, lastRadek.DatumDO.Value.AddDays(1), radek.DatumOD.Value.AddDays(-1), nejblizsiFormular, false, 0, 0);
                    }
                }
                else if (modulo != 0)
                {
                    decimal denPouzit = doklad.Zamestnanec.AktualniMesicniUdaje.DenniUvazek - modulo;
                    decimal denPouzityDny = dny > 0 ? ((modulo + denPouzit) / z.AktualniMesicniUdaje.DenniUvazek - dny) : 0;
                    VytvorRadek3(doklad, z, lastRadek.DatumDO.Value, radek.DatumOD.Value.AddDays(-1), nejblizsiFormular, false, denPouzit, denPouzityDny);
                }
            }

            // Trailing gap: with a zero remainder, the row runs from the day after the last end to
            // the period end, unless the last entry ends exactly on the period end. With a
            // remainder, the row starts on the last end date itself.
            if (posledni != null)
            {
                if (posledni.DatumDO.Value.Date <= axDo.Date)
                {
                    decimal hodiny = posledni.Hodiny;
                    decimal dny = posledni.Dny;
                    decimal modulo = z.AktualniMesicniUdaje.DenniUvazek > 0 ? hodiny % z.AktualniMesicniUdaje.DenniUvazek : 0;
                    if (modulo == 0)
                    {
                        if (posledni.DatumDO.Value.Date != axDo.Date)
                        {
                            VytvorRadek3(doklad, z, posledni.DatumDO.Value.AddDays(1), axDo, nejblizsiFormular, false, 0, 0);
                        }
                    }
                    else if (modulo != 0)
                    {

                        decimal denPouzit = doklad.Zamestnanec.AktualniMesicniUdaje.DenniUvazek - modulo;
                        decimal denPouzityDny = dny > 0 ? ((modulo + denPouzit) / z.AktualniMesicniUdaje.DenniUvazek - dny) : 0;
                        VytvorRadek3(doklad, z, posledni.DatumDO.Value, axDo, nejblizsiFormular, false, denPouzit, denPouzityDny);
                    }
                }
            }
            // With no groups at all, one row covers the whole clipped period.
            if (posledni == null)
            {
                VytvorRadek3(doklad, z, axOd, axDo, nejblizsiFormular, false, 0, 0);
            }

            // Sums Dny over all rows of all groups, including those just created, whose wage kind
            // code is "122" or "120".
            decimal dnyPracNemo = 0;
            foreach (SkupinaMzdovehoDokladu s in doklad.Skupiny)
            {
                foreach (MzdovaSlozka m in s.Radky)
                {
                    if (m.DruhMzdy != null)
                    {
                        if (m.DruhMzdy.Kod == "122" || m.DruhMzdy.Kod == "120")
                        {
                            dnyPracNemo += m.Dny;
                        }
                    }
                }
            }

            if (dnyPracNemo > 0)
            {
                // The extra group uses the "ZA" form and is flagged DoplnenoProgramem, so
                // OdstranVlozeneRadky can remove it later.
                SkupinaMzdovehoDokladu sk = new SkupinaMzdovehoDokladu(doklad.Session);
                sk.Doklad = doklad;
                sk.Zamestnanec = z;
                sk.Formular = za;
                sk.DoplnenoProgramem = true;
                // The group is added to the document only if its rows contain one with code "356"
                // and a positive rate; that row's days are then set to the sum. Otherwise the new
                // group is not added.
                var cv = sk.Radky.Where(x => x.DruhMzdy.Kod == "356").Select(x => x).FirstOrDefault();
                var pom = sk.Radky.ToList();
                var pom1 = sk.Radky.Select(x => x.DruhMzdy?.Kod).ToList();
                if (cv != null)
                {
                    if (cv.Sazba > 0)
                    {
                        cv.Dny = dnyPracNemo;
                        doklad.Skupiny.Add(sk);
                    }
                }
            }
            //Serad skupiny
            doklad.Skupiny.Sorting.Add(new SortProperty("DatumDO", DevExpress.Xpo.DB.SortingDirection.Ascending));
            // Events resume only after all rows exist and the DatumDO sort is in place.
            doklad.Skupiny.ResumeChangedEvents();
        }

        /// <summary>
        /// Removes every group flagged DoplnenoProgramem and re-sorts the groups by DatumDO; chyba
        /// is never set.
        /// </summary>
        public virtual void OdstranVlozeneRadky(MzdovyDoklad doklad, ref string chyba)
        {
            #region vymazani radku
            doklad.Skupiny.SuspendChangedEvents();
            // ToList takes a snapshot first, because removing items from the collection while
            // enumerating it directly would break the enumeration.
            foreach (SkupinaMzdovehoDokladu s in doklad.Skupiny.Where(x => x.DoplnenoProgramem).ToList())
            {
                doklad.Skupiny.Remove(s);

            }
            //Serad skupiny
            doklad.Skupiny.Sorting.Add(new SortProperty("DatumDO", DevExpress.Xpo.DB.SortingDirection.Ascending));
            // Events are resumed once, after all removals, matching the single suspend above.
            doklad.Skupiny.ResumeChangedEvents();
            #endregion
        }

    }
}
