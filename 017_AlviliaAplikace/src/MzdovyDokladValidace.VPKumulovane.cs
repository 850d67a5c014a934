/*
 * Builds the wage groups (SkupinaMzdovehoDokladu) of a payroll document for one employee and one
 * calendar month. It works from recorded work movements (PohybPrace), sickness records
 * (ZamestnanecNemocenska), public holidays and per-job reward records (ZamestnanecOdmeny). First a
 * per-day table (DenSichtovnice) is filled with each day's shift type, sickness and one detail per
 * movement. A first pass over that table picks a form and computes day and hour amounts per detail
 * by movement code. A second pass merges consecutive details into groups and adds the amounts into
 * numbered form rows. Manual rewards are then appended as separate groups.
 */
using Torravio.Framework;
using DevExpress.Utils;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;



namespace Alvilia.Aplikace
{

    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
    {


        /// <summary>
        /// Needs an editable document and an employee with current monthly data; otherwise chyba is
        /// overwritten with one message and nothing changes. Later mismatch messages are appended
        /// to chyba, so the caller sees every mismatch found in the month. The new groups are added
        /// to doklad.Skupiny next to any already there.
        /// </summary>
        public virtual void NactiZakladniMzduPodleVPKumulovane(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
        {
            // A read-only data space stops the run before any object is touched.
            if (doklad.DatovyProstor.ReadOnly)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }

            // The employee is fetched again in the document's own session, so the references
            // assigned to the document and its groups belong to that session.
            var zam = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);

            if (zam.AktualniMesicniUdaje == null)
            {
                chyba = "Chybí mzdové údaje zaměstnance";
                return;
            }

            // Change notifications of Skupiny stay suspended while groups are added below; they
            // are resumed as the last step.
            doklad.Skupiny.SuspendChangedEvents();

            doklad.Zamestnanec = zam;

            // Forms are found by Kod through a case-insensitive unique index, so "hvp" and "HVP"
            // give the same form.
            var formulare = new UniqueCaseInsensitiveIndex<MzdovyFormular>(doklad.Session, m => m.Kod);
            var hvp = formulare.Find("HVP");
            var mvp = formulare.Find("MVP");
            var dvp = formulare.Find("DVP");
            var n = formulare.Find("N"); // nemoc
            var ocr = formulare.Find("OCR"); // ošetřovné
            var shm = formulare.Find("SHM");
            var smm = formulare.Find("SMM");
            var pk = formulare.Find("PK");
            var dps = formulare.Find("DO");
            var nm = formulare.Find("NM");
            var odm = formulare.Find("ODM");

            // smena is true for a monthly-wage employee. It picks SMM over SHM for holiday work
            // and turns off the overtime, weekend and holiday hour split for PRA movements. It is
            // read from the passed employee object, not from the session copy.
            bool smena = false;
            if (zamestnanec.AktualniMesicniUdaje.MesicniMzda > 0)
            {
                smena = true;
            }

            // A missing or non-positive daily workload falls back to 7.5 hours.
            decimal denniUvazek = 7.5m;
            if (zamestnanec.AktualniMesicniUdaje.DenniUvazek > 0)
            {
                denniUvazek = zamestnanec.AktualniMesicniUdaje.DenniUvazek;
            }

            // Half a daily workload is credited for half-day leave or holiday. For example, 7.5
            // gives 3.75 and 8 gives 4.
            decimal pulDenniUvazek = AXMath.Round(denniUvazek / 2, 2);

            // Agreement type DPP takes the DO form, a positive monthly wage takes MVP, and
            // anything else takes HVP. That form is used for the PRA, D and P codes.
            MzdovyFormular vypMzdaFormular = null;

            if (zam.VydelecnaCinnost.Kod == "DPP")
            {
                vypMzdaFormular = dps;
            }
            else if (zam.AktualniMesicniUdaje.MesicniMzda > 0)
            {
                vypMzdaFormular = mvp;
            }
            else
            {
                vypMzdaFormular = hvp;
            }

            // The period runs from the first to the last day of the document's month. For a 30-day
            // month datumDo is day 30, and pocetDnu becomes 30.
            var datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
            var datumDo = datumOd.AddMonths(1).AddDays(-1);

            // Rewards are read once and used twice: as the premium percentage per job for worked
            // hours, and as manual reward groups at the end.
            var odmeny = doklad.Session.Query<ZamestnanecOdmeny>().Where(odm => odm.Zamestnanec == zamestnanec && odm.Rok == doklad.Rok && odm.Mesic == doklad.Mesic).ToList();

            var pocetDnu = (datumDo - datumOd).Days + 1;
            // Index i holds day i+1 of the month, and each Datum is at midnight.
            var sichtovnice = new DenSichtovnice[pocetDnu];
            for (int i = 0; i < pocetDnu; i++)
            {
                sichtovnice[i] = new DenSichtovnice();
                var den = datumOd.AddDays(i);
                sichtovnice[i].Datum = den;

                // v základu sobota a neděle jsou víkend všecvo ostatní je normál
                if (den.DayOfWeek == DayOfWeek.Saturday || den.DayOfWeek == DayOfWeek.Sunday)
                {
                    sichtovnice[i].TypSmeny = TypSmenyZakladniDokladEnum.Volno;
                }
                else
                {
                    sichtovnice[i].TypSmeny = TypSmenyZakladniDokladEnum.PracovniDen;
                }

                sichtovnice[i].Detaily = new List<DenSichtovniceDetail>();
            }

            // Movements are grouped by date with the time dropped, so each key equals a midnight
            // Datum in the table.
            var pohyby = doklad.Session.Query<PohybPrace>()
                .Where(x => x.Datum.Year == doklad.Rok && x.Datum.Month == doklad.Mesic && x.Zamestnanec.Oid == zamestnanec.Oid)
                .GroupBy(pohyb => pohyb.Datum.Date)
                .OrderBy(newGroup => newGroup.Key)
                ;

            foreach (var shift in pohyby)
            {
                // Klíč skupiny je datum
                DateTime den = shift.Key;
                // Every group key lies within the document's month, because the query filters by
                // year and month. So the lookup finds a matching day.
                var denSichtovnice = sichtovnice.Where(x => x.Datum == den).First();
                if (denSichtovnice != null)
                {
                    foreach (var pohyb in shift)
                    {

                        // každý pohyb je rádkem v detailu dne
                        var detail = new DenSichtovniceDetail();
                        denSichtovnice.Detaily.Add(detail);
                        detail.pohybPrace = pohyb;
                    }
                }
                else
                {
                    throw new Exception("Neočekávaná chyba");
                }
            }

            var akt = doklad.Session.Query<ZamestnanecNemocenska>();

            // The query selects sickness records that overlap the month. A null DatumDo is treated
            // as still running.
            var items2 = akt.Where(x => x.Datum <= datumDo && (x.DatumDo >= datumOd || x.DatumDo == null) && x.Zamestnanec.Oid == zam.Oid).ToList();

            foreach (var nem in items2)
            {
                // The record is clipped to the month. For example, a record from the 20th of the
                // previous month to the 5th marks days 1 to 5.
                var zacatek = nem.Datum;
                if (zacatek < datumOd)
                {
                    zacatek = datumOd;
                }
                var konec = nem.DatumDo ?? datumDo;
                if (konec > datumDo)
                {
                    konec = datumDo;
                }
                zacatek = zacatek.Date;
                konec = konec.Date;
                var den = zacatek;

                while (den <= konec)
                {
                    var denSvatek = sichtovnice.Where(x => x.Datum == den).First();
                    if (denSvatek != null)
                    {
                        // Kod "N" marks the day as sick for the first pass. If two records cover
                        // the same day, the later one in the list sets Nemocenska.
                        denSvatek.Kod = "N";
                        denSvatek.Nemocenska = nem;
                    }
                    else
                    {
                        throw new Exception("Neočekávaná chyba");
                    }
                    den = den.AddDays(1);

                }


            }

            // Holiday dates are compared with the table's midnight dates.
            var svatky = doklad.Session.Query<StatniSvatek>().Where(x => x.Datum >= datumOd && x.Datum <= datumDo).Select(x => x.Datum).ToArray();

            foreach (var dateSvatek in svatky)
            {
                var denSvatek = sichtovnice.Where(x => x.Datum == dateSvatek).First();
                if (denSvatek != null)
                {
                    // Only a day already marked Volno becomes Svatek. So Svatek occurs only on
                    // Saturdays and Sundays, and a weekday holiday stays PracovniDen.
                    if (denSvatek.TypSmeny == TypSmenyZakladniDokladEnum.Volno)
                    {
                        denSvatek.TypSmeny = TypSmenyZakladniDokladEnum.Svatek;
                    }
                }
                else
                {
                    throw new Exception("Neočekávaná chyba");
                }
            }



            // Střediska
            var zakazkyStredisko = new string[] { "01", "02", "03", "04", "05", "06", "07", "08", "09" };

            //  PROJDEME CELOU SICHTOVNICI DNÍ 

            foreach (var den in sichtovnice)
            {
                // PROJDEME VŠECHNY DETAILY výkazu práce v daném dni

                foreach (var detail in den.Detaily.Where(x => x.pohybPrace != null))
                {

                    // Every detail made above has a movement, so this filter skips nothing at this
                    // point.
                    var pohyb = detail.pohybPrace;

                    // atribut zakazka zakazka je právě jedna a pokud má kod ve výčtu, tak jí přepíšeme

                    var zakTmp = pohyb.Zakazka;
                    // Outside the PRA, D and P branch, a job is kept only if its code is in the
                    // list "01" to "09".
                    if (zakTmp != null && zakazkyStredisko.Contains(zakTmp.Kod))
                    {
                        detail.zakazka = pohyb.Zakazka;
                    }

                    // Days marked "N" skip the normal code mapping and go to the sickness branch
                    // below.
                    if (den.Kod != "N")
                    {
                        if (pohyb.Prace?.Kod == "SVA")
                        {
                            // Zero-hour holiday work on a Volno day goes to PK. A weekend holiday
                            // is already Svatek, so it falls through to SMM or SHM.
                            if (pohyb.Hodin == 0 && den.TypSmeny == TypSmenyZakladniDokladEnum.Volno)
                            {
                                detail.Formular = pk;
                            }
                            else
                            {
                                if (smena)
                                {
                                    detail.Formular = smm;
                                }
                                else
                                {
                                    detail.Formular = shm;
                                }
                            }

                        }

                        else if (pohyb.Prace?.Kod == "VIK")
                        {
                            // VIK always maps to PK. The second pass counts it as a day in row 9
                            // only when it joins an HVP, MVP or DVP group.
                            detail.Formular = pk;
                        }

                        // pokud je to den A nebo doplněn a nemá nemocenkou nebo ošetřovné, tak jedne o HoV nebo MR
                        else if (pohyb.Prace?.Kod == "PRA" || pohyb.Prace?.Kod == "D" || pohyb.Prace?.Kod == "P") // HOV nebo MR
                        {

                            decimal doplnekSvatekHod = 0;     // svátek doplněný
                            decimal doplnekDovolenaHod = 0;   // dovolená doplněná
                            decimal dny = 1;                  // pocet dnu (nabíhající na dalším radku)
                            decimal dny3 = 0;
                            decimal dny4 = 0;
                            decimal hodiny = 0;


                            // Here the job is copied whatever its code, not only the listed ones.
                            detail.zakazka = pohyb.Zakazka;

                            detail.Formular = vypMzdaFormular;

                            hodiny = Convert.ToDecimal(pohyb.Hodin);

                            // Breaks are deducted from the recorded hours. For example, 10 becomes
                            // 9.5, 12 becomes 11, and 4 stays 4.
                            if (hodiny >= 12)
                            {
                                // odečteme přestávky na jídlo
                                hodiny -= 1;
                            }
                            else if (hodiny > 4)
                            {
                                // odečteme přestávky na jídlo - 30 minut
                                hodiny -= 0.5m;
                            }

                            // D = dovolená
                            if (pohyb.Prace?.Kod == "D")
                            {
                                // Half-day leave moves half the workload out of worked hours. For
                                // example, 8 recorded hours with a 7.5 workload become 7.5 after
                                // the break, then 3.75 worked, with 3.75 credited as leave and 0.5
                                // days.
                                hodiny -= pulDenniUvazek;
                                doplnekDovolenaHod = pulDenniUvazek;
                                dny = 0.5m;
                                dny3 = 0.5m;
                            }

                            // svatek
                            if (pohyb.Prace?.Kod == "P")
                            {
                                // A half-day holiday works the same way as D, but its amounts go
                                // into Dny4 and hodiny4 for row 4.
                                hodiny -= pulDenniUvazek;
                                doplnekSvatekHod = pulDenniUvazek;
                                dny = 0.5m;
                                dny4 = 0.5m;
                            }

                            detail.Dny = dny;
                            detail.Dny3 = dny3;
                            detail.Dny4 = dny4;
                            // Worked hours cannot go below zero. For example, 3 recorded hours
                            // minus 3.75 give 0.
                            detail.hodiny = Math.Max(hodiny, 0);

                            // The premium comes from the first reward record with the same job,
                            // and is 0 when none matches.
                            var odmena = odmeny.FirstOrDefault(x => x.Zakazka == pohyb.Zakazka);
                            decimal premieProc = 0;
                            if (odmena != null)
                            {
                                premieProc = odmena.PremieProcent;
                            }

                            detail.mnozstvi2 = premieProc;
                            detail.hodiny3 = doplnekDovolenaHod;
                            detail.hodiny4 = doplnekSvatekHod;

                            if (!smena)
                            {
                                if (pohyb.Prace?.Kod == "PRA")
                                {
                                    // Overtime is the worked hours above the daily workload. For
                                    // example, 10 recorded hours become 9.5, and 9.5 − 7.5 gives 2
                                    // hours.
                                    decimal pohybTmp = Math.Max(hodiny - denniUvazek, 0);

                                    // Weekend PRA hours go wholly to hodiny8 and none to overtime.
                                    if (den.Datum.DayOfWeek == DayOfWeek.Saturday || den.Datum.DayOfWeek == DayOfWeek.Sunday)
                                    {
                                        detail.hodiny8 = hodiny;
                                    }
                                    else
                                    {
                                        detail.hodiny5 = pohybTmp;
                                    }

                                    // Svatek exists only on weekends, so holiday hours in hodiny7
                                    // always come with the same weekend hours in hodiny8.
                                    if (den.TypSmeny == TypSmenyZakladniDokladEnum.Svatek)
                                    {
                                        detail.hodiny7 = hodiny;
                                    }

                                }
                            }

                        }

                        // D+P dovřená plus svátek dohromady
                        else if (pohyb.Prace?.Kod == "D+P")
                        {
                            decimal hodinyCelkem = 0;
                            // Leave combined with a holiday uses the DVP form.
                            detail.Formular = dvp;
                            hodinyCelkem = Convert.ToDecimal(pohyb.Hodin);
                            if (hodinyCelkem >= 12)
                            {
                                // odečteme přestávky na jídlo
                                hodinyCelkem -= 1;
                            }
                            else if (hodinyCelkem > 4)
                            {
                                // odečteme přestávky na jídlo - 30 minut
                                hodinyCelkem -= 0.5m;
                            }

                            // It is credited as half a leave day with half the workload in row 3,
                            // and no worked hours.
                            detail.Dny = 0.5m;
                            detail.Dny3 = 0.5m;
                            detail.hodiny3 = pulDenniUvazek;
                        }

                        // školení
                        else if (pohyb.Prace?.Kod == "SKO")
                        {
                            // Training counts as one day, and on a weekend the daily workload is
                            // credited as hours for row 6.
                            detail.Formular = nm;
                            detail.Dny = 1;
                            if (den.Datum.DayOfWeek == DayOfWeek.Saturday || den.Datum.DayOfWeek == DayOfWeek.Sunday)
                            {
                                detail.hodiny6 = denniUvazek;
                            }
                        }


                        else if (pohyb.Prace?.Kod == "PRP")
                        {
                            detail.Formular = nm;
                            // Dny5 feeds only row 5, as days.
                            detail.Dny5 = 1;
                        }


                        // lékař 
                        else if (pohyb.Prace?.Kod == "PAR")
                        {
                            detail.Formular = nm;
                            // A doctor's visit counts as one day on the NM form.
                            detail.Dny = 1;
                        }

                        // dovolená 
                        else if (pohyb.Prace?.Kod == "DOV")
                        {
                            detail.Formular = dvp;
                            // A full leave day goes to DVP with one day for row 1.
                            detail.Dny = 1;
                        }

                        // nic uhraditelného 
                        else
                        {
                            // NEM, OCR or OSE without a sickness record for that day is reported. The
                            // detail is left without a form. The message is appended, so earlier
                            // messages are kept.
                            if (pohyb.Prace?.Kod == "NEM" || pohyb.Prace?.Kod == "OCR" || pohyb.Prace?.Kod == "OSE")
                            {
                                if (pohyb.Prace != null)
                                {
                                    chyba += string.Format("Nesoulad - dne {0:d} není nemocenská dávka, VP má kód {1}{2} ", den.Datum, pohyb.Prace.Kod, Environment.NewLine);
                                }
                            }
                        }
                    }
                    else
                    {
                        // nemocenska a ošetřovné
                        if (pohyb.Prace?.Kod == "NEM")
                        {
                            // A day marked "N" with a NEM or OSE code maps straight to N or OCR
                            // and adds no message.
                            detail.Formular = n;
                        }
                        else if (pohyb.Prace?.Kod == "OSE")
                        {
                            detail.Formular = ocr;
                        }
                        else
                        {
                            string ok = "";

                            // Any other code on a sick day takes the form for the type of sickness
                            // record and adds a mismatch message.
                            if (den.Nemocenska?.DruhDavky == DruhNemocenskeDavkyEnum.Podpora_při_ošetřování_člena_rodiny)
                            {

                                detail.Formular = ocr;
                                ok = "(ošetřovné)";
                            }
                            else
                            {
                                detail.Formular = n;
                                ok = "(nemocenská)";
                            }

                            if (pohyb.Prace != null)
                            {
                                chyba += string.Format("Nesoulad - dne {0:d} byla nemocenská dávka {1}, VP má kód {2}{3} ", den.Datum, ok, pohyb.Prace.Kod, Environment.NewLine);
                            }
                        }

                        // A sick-day detail keeps its job only when the job code is in the list
                        // "01" to "09".
                        if (!(zakazkyStredisko.Contains(detail.zakazka?.Kod ?? "")))
                        {
                            detail.zakazka = null;
                        }

                    }

                }

            }


            // podle indikovaných formulářů a nemocenkách vytáhneme datový podklad

            // předpoklad je ten, že v tuhle chvíli už jsou ve všech dnech vyplněny potřebné výkazy 

            SkupinaMzdovehoDokladu skupina = null;

            // With the Za_formular setting, PK details may join a running HVP, MVP or DVP group
            // instead of opening their own.
            bool pkKumulovatMD = false;

            if (SupervisorKlasikCore.Nastaveni.KumulaceMDdleVP == UrovenKumulaceMDdleVPEnum.Za_formular)
            {
                pkKumulovatMD = true;
            }

            // skupina carries over between details and across days. Days without movements are
            // skipped, so they do not break a running group.
            foreach (var den in sichtovnice)
            {
                // DETAILY

                foreach (var detail in den.Detaily)
                {
                    SkupinaMzdovehoDokladu prvek = null;

                    if (skupina != null)
                    {

                        // pokud se den vejde na stejný formulář, tak připojí ke stejnému záznamu 

                        if (skupina?.Formular == detail.Formular || (detail.Formular == pk && skupina.Formular == hvp && pkKumulovatMD) || (detail.Formular == pk && skupina.Formular == mvp && pkKumulovatMD) || (detail.Formular == pk && skupina.Formular == dvp && pkKumulovatMD))
                        {
                            // a není-li problém s nemocenkou

                            if (skupina?.Nemocenska == den.Nemocenska)
                            {
                                // a přitom buď přenášíme na stejnou zakázku nebo jde o formulář dovolené anebo nemoenky
                                if (skupina?.Zakazka == detail.zakazka || skupina?.Formular == dvp || skupina?.Formular == n)
                                {

                                    prvek = skupina;
                                    // Joining only moves the group's end date. The amounts are
                                    // added to its rows below.
                                    prvek.DatumDO = den.Datum;
                                }
                            }
                        }
                    }

                    // pokud se nevešlo na stejný formulář, tak založí nový 

                    if (prvek == null)
                    {
                        // The group is added to the document before its fields are set. Its rows
                        // are later looked up by RadekFormulare.Radek.
                        prvek = new SkupinaMzdovehoDokladu(doklad.Session);
                        doklad.Skupiny.Add(prvek);
                        prvek.Zamestnanec = zam;
                        prvek.DatumOD = den.Datum;
                        prvek.DatumDO = den.Datum;
                        prvek.Nemocenska = den.Nemocenska;
                        prvek.Formular = detail.Formular;
                        prvek.Zakazka = detail.zakazka;
                        // Job "01" sets the cost center with Kod "008", or none if no such center
                        // exists.
                        if (detail.zakazka != null && detail.zakazka.Kod == "01")
                        {
                            prvek.Stredisko = doklad.Session.Query<Stredisko>().Where(x => x.Kod == "008").FirstOrDefault();
                        }

                        if (detail.zakazka != null && detail.zakazka.Kod == "06")
                        {
                            // Job "06" sets the cost center "007" only when the form asks for a
                            // given value.
                            if (detail.Formular?.DoplnitStredisko == VariantaDoplneniStrediskoEnum.Zadaná_hodnota)
                            {
                                prvek.Stredisko = doklad.Session.Query<Stredisko>().Where(x => x.Kod == "007").FirstOrDefault();
                            }
                        }
                    }

                    // navázání referenčního prvku, dnem kdy vzniká dále

                    var pohyb = detail.pohybPrace;

                    // The current group becomes the reference for the next detail.
                    skupina = prvek;
                    var formular = prvek.Formular;

                    if (pohyb.Prace?.Kod == "VIK")
                    {
                        // skupina and prvek are the same object here, so the test reduces to the
                        // group form being HVP, MVP or DVP. A VIK detail that opened its own PK
                        // group adds nothing.
                        if ((skupina?.Formular == hvp && formular == hvp) || (skupina?.Formular == mvp && formular == mvp) || (skupina?.Formular == dvp && formular == dvp))
                        {
                            var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 9);
                            if (formPrace != null)
                            {
                                formPrace.Dny += 1;
                            }
                        }
                    }

                    // hov a mr 
                    if (pohyb.Prace?.Kod == "PRA" || pohyb.Prace?.Kod == "D" || pohyb.Prace?.Kod == "P")
                    {
                        // fond pracovní doby

                        var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                        // Each row is optional. When a group's form lacks a row number, that
                        // amount is not recorded.
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny;
                            formPrace.Hodiny += detail.hodiny;
                        }

                        // hlavní mzda 
                        formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 2);
                        if (formPrace != null)
                        {
                            // The premium is assigned, not added, so the last detail in the group
                            // sets it.
                            formPrace.Mnozstvi = detail.mnozstvi2;
                        }

                        // dovolená 
                        formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 3);
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny3;
                            formPrace.Hodiny += detail.hodiny3;
                        }

                        // svatky
                        formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 4);
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny4;
                            formPrace.Hodiny += detail.hodiny4;
                        }

                        // Rows 5 to 7 are touched only for positive amounts.
                        if (detail.hodiny5 > 0) //  NEODCHÁZENO - přesčas
                        {
                            formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 5);
                            if (formPrace != null)
                            {
                                formPrace.Hodiny += detail.hodiny5;
                            }
                        }

                        if (detail.hodiny6 > 0) //  HODINY SEM 
                        {
                            formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 6);
                            if (formPrace != null)
                            {
                                formPrace.Hodiny += detail.hodiny6;
                            }
                        }


                        if (detail.hodiny7 > 0) //  SVÁTEK SEM 
                        {
                            formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 7);
                            if (formPrace != null)
                            {
                                formPrace.Hodiny += detail.hodiny7;
                            }
                        }



                        //   SO a NE
                        formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 8);
                        // Row 8 is added for every PRA, D or P detail, with 0 when it is not a
                        // weekend.
                        if (formPrace != null)
                        {
                            formPrace.Hodiny += detail.hodiny8;
                        }


                    }

                    // D + P
                    if (pohyb.Prace?.Kod == "DOV" || pohyb.Prace?.Kod == "D+P")
                    {
                        // For DOV, row 1 gets one day. For D+P, row 1 gets 0.5 days, and row 3
                        // gets 0.5 days with half the workload as hours.
                        var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny;
                            formPrace.Hodiny += detail.hodiny;
                        }

                        formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 3);
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny3;
                            formPrace.Hodiny += detail.hodiny3;
                        }
                    }

                    // PRP
                    if (pohyb.Prace?.Kod == "PRP")
                    {
                        // radek 5 pouze dny 
                        var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 5);
                        // PRP adds days only, to row 5.
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny5;
                        }
                    }

                    // sko
                    if (pohyb.Prace?.Kod == "SKO")
                    {
                        // radek 1 pouze dny 
                        var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                        // Training adds its day to row 1 and its weekend hours to row 6.
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny;
                        }

                        formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 6);
                        if (formPrace != null)
                        {
                            formPrace.Hodiny += detail.hodiny6;
                        }
                    }

                    // par 
                    if (pohyb.Prace?.Kod == "PAR")
                    {
                        // radek 1 pouze dny 
                        var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                        // A doctor's visit adds its day to row 1 only.
                        if (formPrace != null)
                        {
                            formPrace.Dny += detail.Dny;
                        }
                    }
                }
            }

            // MANUÁLNÍ ODMĚNY 

            foreach (var odmena in odmeny.Where(x => x.Odmena1 > 0 || x.Odmena2 > 0))
            {
                // Each reward record with a positive amount gets its own ODM group. It has no
                // dates and is never merged with others.
                var prvek = new SkupinaMzdovehoDokladu(doklad.Session);
                doklad.Skupiny.Add(prvek);
                prvek.Zamestnanec = zam;
                prvek.Formular = odm;
                // Both reward amounts are summed into row 1's amount. For example, 1000 and 500
                // give 1500.
                decimal odmenyMzda = odmena.Odmena1 + odmena.Odmena2;
                var formPrace = prvek.Radky.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                if (formPrace != null)
                {
                    formPrace.Castka = odmenyMzda;
                }
                prvek.Zakazka = odmena.Zakazka;
            }


            // The wait form is hidden once the groups are built.
            Torravio.Framework.SupervisorCore.HideWaitForm();

            // Notifications are resumed after all groups, including reward groups, have been
            // added.
            doklad.Skupiny.ResumeChangedEvents();

        }



        // vnitřní třídy  
        public partial class DenSichtovnice
        {
            /// <summary>
            /// The day at midnight. Lookups in the method compare this value exactly.
            /// </summary>
            public DateTime Datum { get; set; }
            /// <summary>
            /// Starts as Volno or PracovniDen, and only Volno days can become Svatek.
            /// </summary>
            public TypSmenyZakladniDokladEnum? TypSmeny { get; set; }
            /// <summary>
            /// The sickness record covering this day. The grouping pass compares it by reference.
            /// </summary>
            public ZamestnanecNemocenska? Nemocenska { get; set; }

            /// <summary>
            /// One entry per work movement on this day, in query order.
            /// </summary>
            public List<DenSichtovniceDetail> Detaily { get; set; }

            /// <summary>
            /// "N" marks a sick day, and any other value leaves normal mapping.
            /// </summary>
            public string Kod { get; set; }
        }





        public partial class DenSichtovniceDetail
        {
            /// <summary>
            /// The source movement; the second pass reads its code again to decide which rows to
            /// fill.
            /// </summary>
            public PohybPrace pohybPrace { get; set; }

            /// <summary>
            /// Worked hours after breaks and half-day credits, added to row 1.
            /// </summary>
            public decimal hodiny { get; set; }
            /// <summary>
            /// Days for row 1. It is 1 for a full day and 0.5 for a half day.
            /// </summary>
            public decimal Dny { get; set; }
            /// <summary>
            /// Leave days for row 3.
            /// </summary>
            public decimal Dny3 { get; set; }

            /// <summary>
            /// Holiday days for row 4.
            /// </summary>
            public decimal Dny4 { get; set; }

            /// <summary>
            /// Days for row 5, set only for PRP.
            /// </summary>
            public decimal Dny5 { get; set; }

            public Stredisko stredisko { get; set; }
            /// <summary>
            /// The job the group is matched and saved by. It can be null.
            /// </summary>
            public Zakazka? zakazka { get; set; }

            /// <summary>
            /// Leave hours for row 3, equal to half the daily workload.
            /// </summary>
            public decimal hodiny3 { get; set; }

            /// <summary>
            /// Holiday hours for row 4.
            /// </summary>
            public decimal hodiny4 { get; set; }
            /// <summary>
            /// hodiny5 holds overtime hours for row 5. hodiny6 holds weekend training hours for row
            /// 6. hodiny7 holds holiday hours for row 7. hodiny8 holds weekend hours for row 8.
            /// </summary>
            public decimal hodiny5 { get; set; }
            public decimal hodiny6 { get; set; }
            public decimal hodiny7 { get; set; }
            public decimal hodiny8 { get; set; }
            /// <summary>
            /// The premium percentage, assigned to row 2's quantity.
            /// </summary>
            public decimal mnozstvi2 { get; set; }

            /// <summary>
            /// The form that drives grouping. It stays null for codes the first pass does not map.
            /// </summary>
            public MzdovyFormular? Formular { get; internal set; }
        }
    }
}
