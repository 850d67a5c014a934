/*
 * Builds the groups (SkupinaMzdovehoDokladu) of a payroll document (MzdovyDoklad) for one
 * employee. NactiMzduZVykazuPrace walks that employee's PohybPrace records for the document's
 * month in date order. It merges consecutive records into one group or opens a new one, and picks
 * a payroll form (MzdovyFormular) from the work code. For "NEM" records it links a sickness record
 * from this month or the previous one. The three VytvorRadek helpers each add one program-filled
 * group for a date range and adjust the day and hour figures of its rows, such as the holiday row
 * (code "180") and the rows coded "122"/"120".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace

{
    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
    {
        /// <summary>
        /// Leaves chyba untouched on success and sets it only when the document's data space is
        /// read-only.
        /// </summary>
        public virtual void NactiMzduZVykazuPrace(MzdovyDoklad doklad, int zamestnanecOid, ref string chyba)
        {
            // This check comes before SuspendChangedEvents, so the early return leaves the group
            // collection's events untouched and needs no ResumeChangedEvents.
            if (doklad.DatovyProstor.ReadOnly == true)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }

            // Change events on Skupiny stay suspended while groups are added and edited, and are
            // resumed only at the end of the method.
            doklad.Skupiny.SuspendChangedEvents();

            var zam = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanecOid);
            doklad.Zamestnanec = zam;


            // The forms are looked up by code once, before the loop, so every group reuses the
            // same three instances; Find is case-insensitive on Kod.
            UniqueCaseInsensitiveIndex<MzdovyFormular> formIndex = new UniqueCaseInsensitiveIndex<MzdovyFormular>(doklad.Session, x => x.Kod);
            var formularH = formIndex.Find("H");
            var formularD = formIndex.Find("D");
            var formularN = formIndex.Find("N");


            var zakazka = default(Zakazka);
            var prace = "";

            SkupinaMzdovehoDokladu skupina = null;


            // Date ordering matters: the loop only compares each record with the group built from
            // the record before it.
            var PraceZaMesic = new XPQuery<PohybPrace>(doklad.Session)
                .Where(x => x.Datum.Year == doklad.Rok && x.Datum.Month == doklad.Mesic && x.Zamestnanec.Oid == zamestnanecOid).OrderBy(x=>x.Datum);

            // For January the previous month wraps to December of the year before; for example Rok
            // 2020, Mesic 1 gives predRok 2019 and predMesic 12.
            var predRok = doklad.Mesic == 1 ? doklad.Rok - 1 : doklad.Rok;
            var predMesic = doklad.Mesic == 1 ? 12 : doklad.Mesic - 1;
            // Sickness records from the previous month are included as well, so a sickness that
            // started there can still be linked to a record in this month.
            var NemZaMesic = new XPQuery<ZamestnanecNemocenska>(doklad.Session)
                .Where(x => ((x.Datum.Year == doklad.Rok && x.Datum.Month == doklad.Mesic) || (x.Datum.Year == predRok && x.Datum.Month == predMesic)) && x.Zamestnanec.Oid == zamestnanecOid).OrderBy(x => x.Datum);


            // A record joins the current group only when a group exists, its zakazka is set and
            // DatumDO is set, and two more tests pass. It must have the same zakazka or carry code
            // "NEM" or "VIK". Its code must also equal the remembered code prace, or either side
            // must be "VIK". Otherwise a new group is opened.
            foreach (var oznaceni in PraceZaMesic)
            {
                //duplicitní smena
                if (skupina != null && zakazka != null && (oznaceni.Zakazka == zakazka || oznaceni.Prace.Kod == "NEM" || oznaceni.Prace.Kod == "VIK") && skupina.DatumDO != null && (oznaceni.Prace.Kod == prace || oznaceni.Prace.Kod == "VIK" || prace == "VIK"))
                {
                    //sloučeni nasledujiciho useku
                    var formSlouceni = default(MzdovyFormular);
                    // When the group so far holds only "VIK" records, the first other code decides
                    // the group's form, for example "VIK" then "DOV" turns the H group into a D
                    // group. After another code, the form stays as it is.
                    if (prace == "VIK")
                    {
                        if (oznaceni.Prace?.Kod == "PRA")
                        {
                            formSlouceni = formularH;
                        }
                        else if (oznaceni.Prace?.Kod == "DOV")
                        {
                            formSlouceni = formularD;
                        }
                        else if (oznaceni.Prace?.Kod == "NEM")
                        {
                            formSlouceni = formularN;

                            // The sickness linked is the first in date order whose DatumDo is on
                            // or after the record's DatumDo; if none qualifies, the link is left
                            // unchanged.
                            if (NemZaMesic.Any() == true)
                            {
                                foreach (var nem in NemZaMesic)
                                {
                                    if (nem.DatumDo >= oznaceni.DatumDo)
                                    {
                                        skupina.Nemocenska = nem;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            formSlouceni = skupina.Formular;
                        }

                        // Replacing prace here means later records are compared with the real
                        // code, so "VIK","DOV","PRA" ends the merge at "PRA".
                        prace = oznaceni.Prace?.Kod;
                    }
                    else
                    {
                        formSlouceni = skupina.Formular;
                    }

                    // Merging only extends the end date; DatumOD stays at the first record of the
                    // run.
                    skupina.DatumDO = oznaceni.Datum;
                    skupina.Formular = formSlouceni;
                    continue;
                }


                // A new group starts as a single day, from DatumOD to DatumDO, and merges widen it
                // later.
                skupina = new SkupinaMzdovehoDokladu(((PersistentBase)doklad).Session);
                doklad.Skupiny.Add(skupina);
                skupina.Zamestnanec = zam;
                skupina.DatumOD = oznaceni.Datum;
                skupina.DatumDO = oznaceni.Datum;

                var form = default(MzdovyFormular);
                // A code other than these four leaves form as null, so the group gets no form.
                if (oznaceni.Prace?.Kod == "PRA" || oznaceni.Prace?.Kod == "VIK") //PRAC
                {
                    form = formularH;
                }
                else if (oznaceni.Prace?.Kod == "DOV") //Dovolena
                {
                    form = formularD;
                }
                else if (oznaceni.Prace?.Kod == "NEM") //Nemocenska
                {
                    form = formularN;

                    // This uses the same sickness matching as the merge branch.
                    if (NemZaMesic.Any() == true)
                    {
                        foreach (var nem in NemZaMesic)
                        {
                            if (nem.DatumDo >= oznaceni.DatumDo)
                            {
                                skupina.Nemocenska = nem;
                                break;
                            }
                        }
                    }
                }

                skupina.Formular = form;
                skupina.Zakazka = oznaceni.Zakazka;

                // The remembered zakazka is the one the next record is compared with in the merge
                // test.
                zakazka = oznaceni.Zakazka;

                // A new "VIK" group keeps prace as "VIK" only at the start or after another "VIK".
                // Otherwise it is remembered as "PRA", so a following "PRA" record merges into it.
                if (oznaceni.Prace?.Kod == "VIK")
                {
                    if (prace == string.Empty || prace == "VIK")
                    {
                        prace = "VIK";
                        continue;
                    }

                    prace = "PRA";
                    continue;
                }


                prace = oznaceni.Prace?.Kod;
            }


            // This runs only on the normal path, after all records have been processed.
            SupervisorCore.HideWaitForm();
            doklad.Skupiny.ResumeChangedEvents();
        }


        /// <summary>
        /// Adds a program-filled group and sets the days and hours of its first row coded "122",
        /// "120" or "100". With a single-day range, an explicit Dny or Hodiny is copied as is.
        /// Otherwise the figures come from the working days in the range times the employee's daily
        /// workload (DenniUvazek).
        /// </summary>
        private void VytvorRadek3(MzdovyDoklad doklad, Zamestnanec zam, DateTime DatumOd, DateTime DatumDo, MzdovyFormular f, bool PulDen = false, decimal Hodiny = 0, decimal Dny = 0)
        {
            var skupina = new SkupinaMzdovehoDokladu(((PersistentBase)doklad).Session);
            doklad.Skupiny.Add(skupina);
            skupina.Zamestnanec = zam;
            skupina.DatumOD = DatumOd;
            skupina.DatumDO = DatumDo;
            skupina.Formular = f;
            skupina.DoplnenoProgramem = true;

            // Only the first matching row is adjusted; if the group has no such row, the method
            // changes nothing beyond creating the group.
            var radek = (
                from x in skupina.Radky
                where x.DruhMzdy.Kod == "122" || x.DruhMzdy.Kod == "120" || x.DruhMzdy.Kod == "100"
                select x

            ).FirstOrDefault();

            if(radek != null)
            {
                if(DatumOd.Date == DatumDo.Date)
                {
                    if(Dny != 0  || Hodiny != 0)
                    {
                        radek.Dny = Dny;
                        radek.Hodiny = Hodiny;
                        return;
                    }
                    // Here both Dny and Hodiny are zero, so Dny becomes the working-day count of
                    // that one day (0 or 1), and the hours become that count times DenniUvazek.
                    var PracovniDny = BLMzdy.DejDnyVObdobi(DatumOd, DatumDo, BLMzdy.KtereDnyEnum.Pracovní_dny);
                    radek.Dny = (PracovniDny - Dny);
                    radek.Hodiny = (radek.Dny * zam.AktualniMesicniUdaje.DenniUvazek);
                }
                else
                {
                    var PracovniDny = BLMzdy.DejDnyVObdobi(DatumOd, DatumDo, BLMzdy.KtereDnyEnum.Pracovní_dny);
                    radek.Dny = PracovniDny - Dny;
                    // Hodiny is subtracted only when Dny is zero. For example, 5 working days, Dny
                    // 0, Hodiny 4 and DenniUvazek 8 give Dny 5 and Hodiny 40 - (8 - 4) = 36. With
                    // Dny 1, the result is 4 days and 32 hours, and Hodiny is ignored.
                    radek.Hodiny = ((PracovniDny - Dny) * zam.AktualniMesicniUdaje.DenniUvazek) - (Dny > 0 ? 0 : Hodiny > 0 ? zam.AktualniMesicniUdaje.DenniUvazek - Hodiny : 0);
                }
            }
        }



        /// <summary>
        /// Adds a program-filled group and fills its holiday row from the holidays in the range. It
        /// links the leave record covering the range and, for the listed form kinds, the first
        /// sickness in nemocenske that ends on or after DatumDo.
        /// </summary>
        private void VytvorRadek2(MzdovyDoklad doklad, Zamestnanec zam, DateTime DatumOd, DateTime DatumDo, MzdovyFormular f, List<ZamestnanecNemocenska> nemocenske, bool PulDen = false, MzdovyFormular formSv = null)
        {
            var skupina = new SkupinaMzdovehoDokladu(((PersistentBase)doklad).Session);
            doklad.Skupiny.Add(skupina);
            skupina.Zamestnanec = zam;
            skupina.DatumOD = DatumOd;
            skupina.DatumDO = DatumDo;
            // formSv, when given, takes precedence over f as the group's form, but the leave and
            // sickness branches below still test f.
            if(formSv!= null)
                skupina.Formular = formSv;
            else
                skupina.Formular = f;
            skupina.DoplnenoProgramem = true;

            //svatky
            var svatek = (
                from x in skupina.Radky
                where x.DruhMzdy.Kod == "180" 
                select x

            ).FirstOrDefault();
            // The holiday row counts the days of kind PD_Svátky in the range; for example, 1 such
            // day with DenniUvazek 8 gives 1 day and 8 hours.
            if(svatek != null)
            {
                svatek.Dny = BLMzdy.DejDnyVObdobi(DatumOd, DatumDo, BLMzdy.KtereDnyEnum.PD_Svátky);
                svatek.Hodiny = svatek.Dny * zam.AktualniMesicniUdaje.DenniUvazek;
            }



            if (f != null && f.GUID.ToString().Contains("Dovolená"))
            {
                // Picks the first entry of NacteneDovolene whose range fully contains DatumOd to
                // DatumDo.
                var dovolena = (
                from x in NacteneDovolene
                where DatumOd >= x.DatumOd && DatumDo <= x.DatumDo
                select x

                ).FirstOrDefault();

                skupina.Dovolena = dovolena;

                // A half-day leave removes half a day from the holiday row, so 1 day and 8 hours
                // become 0.5 and 4 with DenniUvazek 8.
                if (dovolena.PulDen && svatek != null)
                {
                    svatek.Dny -= 0.5M;
                    svatek.Hodiny -= 0.5M * zam.AktualniMesicniUdaje.DenniUvazek;
                }


            }

            if (f != null && (f.GUID.ToString().Contains("Nemocenská") || f.GUID.ToString().Contains("OCR") || f.GUID.ToString().Contains("OPP") || f.GUID.ToString().Contains("DLO") || f.GUID.ToString().Contains("MD")))
            {
                // The list is checked in its own order, and the first sickness ending on or after
                // DatumDo is linked.
                foreach (var nem in nemocenske)
                {
                    if (nem.DatumDo >= DatumDo)
                    {
                        skupina.Nemocenska = nem;
                        return;
                    }
                }
            }

        }



        /// <summary>
        /// Adds a program-filled group like VytvorRadek2. It then checks whether the group added
        /// just before ends with a partial holiday. If it does, it moves the new group's start back
        /// a day and takes half a day off its "122"/"120" row. A half-day leave that ends on the
        /// last day of the month also gets an extra half-day group.
        /// </summary>
        private void VytvorRadek(MzdovyDoklad doklad, Zamestnanec zam, DateTime DatumOd, DateTime DatumDo, MzdovyFormular f, List<ZamestnanecNemocenska> nemocenske, bool PulDen = false, MzdovyFormular formSv = null)
        {
            // The previous last group has to be read before the new group is added, or the new
            // group itself would be found.
            var posledni = doklad.Skupiny.LastOrDefault();

            var skupina = new SkupinaMzdovehoDokladu(((PersistentBase)doklad).Session);
            doklad.Skupiny.Add(skupina);
            skupina.Zamestnanec = zam;
            if (formSv != null)
                skupina.Formular = formSv;
            else
                skupina.Formular = f;
              skupina.DatumOD = DatumOd;
              skupina.DatumDO = DatumDo;
            skupina.DoplnenoProgramem = true;

            if (f != null && (f.GUID.ToString().Contains("Nemocenská") || f.GUID.ToString().Contains("OCR") || f.GUID.ToString().Contains("OPP") || f.GUID.ToString().Contains("DLO") || f.GUID.ToString().Contains("MD")))
            {
               foreach (var nem in nemocenske)
               {
                    if (nem.DatumDo >= DatumDo)
                    {
                        skupina.Nemocenska = nem;
                        break;
                    }
               }
            }


            if (f != null && f.GUID.ToString().Contains("Dovolená"))
            {
                var dovolena = (
                from x in NacteneDovolene
                where DatumOd >= x.DatumOd && DatumDo <= x.DatumDo
                select x

                ).FirstOrDefault();

                skupina.Dovolena = dovolena;

            }

            if (posledni != null)
            {
                // A partial holiday is a "180" row with a fractional day count, such as 1.5, or
                // with zero days but positive hours.
                var radekSvatek = (
                from x in posledni.Radky
                where x.DruhMzdy.Kod == "180" && ((x.Dny > 0 && x.Dny % 1 != 0) || ( x.Dny == 0 && x.Hodiny > 0))
                select x

                ).FirstOrDefault();


                if (radekSvatek != null)
                {
                    if (!PulDen)
                    {

                        // The start moves back one day, so the shared half day is covered by this
                        // group too, and its work row drops by 0.5 day.
                        skupina.DatumOD = skupina.DatumOD.Value.AddDays(-1);

                        var radek = (
                        from x in skupina.Radky
                        where x.DruhMzdy.Kod == "122" || x.DruhMzdy.Kod == "120"
                        select x

                        ).FirstOrDefault();

                        if (radek != null)
                        {

                            radek.Dny -= 0.5M;
                        }
                    }
                    else
                    {

                        var radek = (
                        from x in skupina.Radky
                        where x.DruhMzdy.Kod == "122" || x.DruhMzdy.Kod == "120" 
                        select x

                        ).FirstOrDefault();

                        // For a half-day call, a single-day range keeps its start, but the 0.5 day
                        // is still subtracted.
                        if (DatumOd != DatumDo)
                        {

                            skupina.DatumOD = skupina.DatumOD.Value.AddDays(-1);
                        }

                        if (radek != null)
                            radek.Dny = radek.Dny - 0.5M;

                    }

                }
            }

            // This applies only when the group ends on the last day of its month, for example day
            // 30 of a 30-day month, and the call is for a half-day leave.
            if (skupina.DatumDO == new DateTime(skupina.DatumDO.Value.Year, skupina.DatumDO.Value.Month, DateTime.DaysInMonth(skupina.DatumDO.Value.Year, skupina.DatumDO.Value.Month)) && f != null && f.GUID.ToString().Contains("Dovolená") && PulDen)
            {

                var skupina2 = new SkupinaMzdovehoDokladu(((PersistentBase)doklad).Session);
                doklad.Skupiny.Add(skupina2);
                skupina2.Zamestnanec = zam;

                // skupina2 has no form yet, so the search picks the form of the first other group
                // coded "M" or "H"; if none exists, skupina2 stays without a form.
                var novyForm = (
                from x in doklad.Skupiny
                where x.Formular != null && (x.Formular.Kod == "M" || x.Formular.Kod == "H")
                select x.Formular

                ).FirstOrDefault();


                if(novyForm != null)
                {
                    skupina2.Formular = novyForm;
                }

                skupina2.DatumOD = DatumDo;
                skupina2.DatumDO = DatumDo;

                var radek2 = (
                from x in skupina2.Radky
                where x.DruhMzdy.Kod == "122" || x.DruhMzdy.Kod == "120"
                select x

                ).FirstOrDefault();

                // The extra one-day group on DatumDo carries exactly half a day in its first
                // "122"/"120" row.
                if (radek2 != null)
                    radek2.Dny = 0.5M;


            }


            if (f != null && (f.GUID.ToString().Contains("Nemocenská") || f.GUID.ToString().Contains("OCR") || f.GUID.ToString().Contains("OPP") || f.GUID.ToString().Contains("DLO") || f.GUID.ToString().Contains("MD")))
            {
                foreach (var nem in nemocenske)
                {
                    if (nem.DatumDo >= DatumDo)
                    {
                        skupina.Nemocenska = nem;
                        break;
                    }
                }
            }



        }


    }

}
