/*
 * Handles two steps of a monthly payroll closing (UzaverkaMezd). StornujCisteMzdy finds one
 * payroll document in the "UZ" series for the closing's month and deletes all its groups and their
 * rows, working in its own data space that is saved only if every step succeeded.
 * AktualizujMzdoveListy walks the month's employee records and, for each, calls
 * AktualizujMzdovyListZamestnance. That method replaces the employee's payroll-sheet rows for the
 * month with totals of the month's wage components, routed to sheet rows by wage-type links with a
 * plus or minus sign. Outcomes are reported through the protokol string passed by reference.
 */
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public partial class BLMzdy
    {
        /// <summary>
        /// Only the document's groups and rows are deleted; the MzdovyDoklad object itself remains.
        /// Any exception sets ret to false with its message in protokol, and since Save runs only
        /// while ret is true, a failure leaves every deletion unsaved.
        /// </summary>
        public static bool StornujCisteMzdy(UzaverkaMezd uzaverka, ref string protokol)
        {
            // This is a separate data space from the closing's own, so the deletions below are
            // committed only by the Save call at the end of this method.
            DatovyProstor prostor = new DatovyProstor("MzdovyDoklad", false);
            bool ret = true;
            try
            {
                if (uzaverka != null && uzaverka.MzdoveParametry != null)
                {
                    int DIMzdovyDoklad = SupervisorKlasikCore.DejKlicDataInfa(typeof(MzdovyDoklad));
                    MzdovyDoklad zalohovyDoklad;

                    // For month 2 of a leap year: day 1 of month 3 minus one day gives day 29 of
                    // month 2. The series is chosen by the accounting year that contains this last
                    // day of the month.
                    DateTime datumPo = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1);
                    datumPo = datumPo.AddMonths(1);
                    DateTime datumPosledniho = datumPo.AddDays(-1);

                    RadaDokladu rada = prostor.Query<RadaDokladu>().FirstOrDefault(x =>
                                            x.UcetniRok.DatumOd.Date <= datumPosledniho && x.UcetniRok.DatumDo.Date >= datumPosledniho &&
                                            x.TypDokladu.Oid == DIMzdovyDoklad && x.Rada == "UZ");
                    if (rada == null)
                    {
                        protokol = $"Nenalezena uzávěrková řada mzdových dokladů";
                        return false;
                    }

                    var druhCisteMzdy = prostor.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "568");

                    // The document number is derived from the series start, e.g. CisloOd 1000 and
                    // month 3 give 1903.
                    long cislo = rada.CisloOd + 900 + uzaverka.Mesic;

                    zalohovyDoklad = prostor.Query<MzdovyDoklad>().Where(x =>
                                                x.Cislo == cislo && x.Rada.Oid == rada.Oid)
                                                    .FirstOrDefault();

                    if (zalohovyDoklad != null)
                    {
                        // ToList takes copies, so the loops run over fixed lists while Delete
                        // changes the underlying collections.
                        foreach (var skupina in zalohovyDoklad.Skupiny.ToList())
                        {
                            foreach (var radek in skupina.Radky.ToList())
                            {
                                radek.Delete();
                            }
                            skupina.Delete();
                        }
                        protokol = $"Stornovány čisté mzdy";
                    }
                    else
                    {
                        protokol = $"Nenalezen mzdový doklad čistých mezd - řada {rada} číslo {cislo}";
                        ret = false;
                    }
                }
                else
                {
                    ret = false;
                    protokol = $"Neočekávaná chyba - nenalezeny mzdové parametry";
                }
            }
            catch (Exception e)
            {
                ret = false;
                protokol = $"Neočekávaná chyba - {e.Message}";
            }

            if (ret)
            {
                ret = prostor.Save(true);
                // On a failed save, protokol carries the data space's exception message, or
                // nothing after the dash if there is none.
                if (!ret) protokol = $"Neočekávaná chyba při uložení změn - {prostor.Exception?.Message}";
            }
            return ret;
        }

        public static bool AktualizujMzdoveListy(UzaverkaMezd uzaverka, ref string protokol)
        {
            DatovyProstor prostor = uzaverka?.DatovyProstor;
            
            bool ret = true;
            if (uzaverka != null && uzaverka.MzdoveParametry != null)
            {
                int mesic = uzaverka.Mesic;
                int rok = uzaverka.Rok;
                // Records without an employee are filtered out, so sl.Zamestnanec below is never
                // null.
                IQueryable<ZamestnanecMesic> zamestnanci0 = prostor.Query<ZamestnanecMesic>().Where(x => x.Zamestnanec != null && x.Rok == rok && x.Mesic == mesic);
                int pocet =0;
                foreach (var sl in zamestnanci0)
                {
                    pocet++;
                    // The boolean result is ignored, and each rebuild runs in the employee's own
                    // data space rather than in prostor.
                    AktualizujMzdovyListZamestnance(sl.Zamestnanec, rok, mesic);
                    SupervisorCore.ShowWaitWindow($"Aktualizace ML - {sl.Zamestnanec.ThisString} {rok}/{mesic}", null);
                }
                // pocet counts every record visited, e.g. three records give "Aktualizovány ML 3
                // zaměstnanců".
                protokol = $"Aktualizovány ML {pocet} zaměstnanců{Environment.NewLine}";
                ret = true;
                // The wait window, refreshed once per employee inside the loop, is closed only
                // after the loop ends.
                SupervisorCore.HideWaitForm();
            }
            return ret;
        }

        public static bool AktualizujMzdovyListZamestnance(Zamestnanec zamestnanec, int rok, int mesic)
        {
           return AktualizujMzdovyListZamestnance(zamestnanec.Oid, rok, mesic, zamestnanec.DatovyProstor);
        }
        /// <summary>
        /// Existing rows for the employee, year and month are deleted first; with no matching
        /// components the employee is left with no rows for that month.
        /// </summary>
        public static bool AktualizujMzdovyListZamestnance(int zamestnanecOid, int rok, int mesic, DatovyProstor prostor)
        {
            bool ret = true;
            // Loading the employee through this session lets the query below compare it with
            // objects from the same session.
            Zamestnanec zam = prostor.Session.GetObjectByKey<Zamestnanec>(zamestnanecOid);
            var ver = prostor.Query<ZamestnanecMzdovyList>().Where(x => x.Zamestnanec != null && x.Zamestnanec.Oid == zam.Oid && x.Rok == rok && x.Mesic == mesic).ToList();
            prostor.Session.Delete(ver);

            var lll = prostor.Query<MzdovaSlozka>().Where(x => x.SkupinaDokladu.Zamestnanec == zam
                            && x.SkupinaDokladu.Doklad.Rok == rok && x.SkupinaDokladu.Doklad.Mesic == mesic);
            var vazby = prostor.Query<VazbaDruhMzdyMzdovyList>();
            
            // The group join followed by "from y in xv" behaves as an inner join: a component
            // whose wage type has no link is dropped, and one with several links is counted once
            // per link.
            var zSumy= from x in lll 
                       join v in vazby
                       on x.DruhMzdy equals v.DruhMzdy
                       into xv
                       from y in xv
                       select new { x.Dny, x.Hodiny, x.Castka, y.RadekMzdovehoListu, y.PlusMinus, Jednotka = y.RadekMzdovehoListu.Skupina.Jednotka };

            // ToList runs the query, and the grouping by sheet row is then done in memory.
            var gg1 = from nap in zSumy.ToList().AsEnumerable()
                     group nap by nap.RadekMzdovehoListu into g
                     select g;

            foreach (var zamestnanecRadek in gg1)
            {
                ZamestnanecMzdovyList obecnaRadka = new ZamestnanecMzdovyList(prostor);
                obecnaRadka.Zamestnanec = zam;
                obecnaRadka.Rok = rok;
                obecnaRadka.Mesic = mesic;
                obecnaRadka.RadekML = zamestnanecRadek.Key;
                // Every item in a group has the same sheet row and therefore the same unit, so Max
                // just picks that shared value.
                var jednotka = zamestnanecRadek.Max(x => x.Jednotka);

                decimal dny = 0;
                decimal hod = 0;
                decimal castka = 0;
                foreach (var item in zamestnanecRadek.AsEnumerable())
                {
                    // Minus links subtract, e.g. 1000 linked Plus and 200 linked Minus give a
                    // castka of 800.
                    if (item.PlusMinus == PlusMinusEnum.Plus)
                    {
                        dny += item.Dny;
                        hod += item.Hodiny;
                        castka += item.Castka;
                    }
                    else
                    {
                        dny -= item.Dny;
                        hod -= item.Hodiny;
                        castka -= item.Castka;
                    }
                }
                // Only the total matching the row's unit is stored; for any other unit Hodnota is
                // left unassigned.
                if (jednotka == JednotkaMzdovehoListuEnum.Dny)
                {
                    obecnaRadka.Hodnota = dny;
                }
                else if (jednotka == JednotkaMzdovehoListuEnum.Hodiny)
                {
                    obecnaRadka.Hodnota = hod;
                }
                else if (jednotka == JednotkaMzdovehoListuEnum.Částka)
                {
                    obecnaRadka.Hodnota = castka;
                }

            }

            // ret starts true and is never reassigned, so this method returns true on every path
            // shown.
            return ret;
        }
    }
}
