/*
 * Runs two steps of a payroll closing for its month. The first finds the employees still employed
 * after that month, finds or creates each one's record for the closing quarter, and hands it to
 * the per-employee average calculation. The second writes one payroll document per quarter in the
 * closing series "UZ". The document holds a single row with the given insurance amount and has the
 * supplied report attached. Both methods report through the `protokol` text, and the second saves
 * its own data space only if every step succeeds.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLMzdy
    {
        public static bool VypoctiPrumery(UzaverkaMezd uzaverka, ref string protokol)
        {
            DatovyProstor ds = uzaverka?.DatovyProstor;
            bool vysledek = true;

            if (uzaverka != null && uzaverka.MzdoveParametry != null)
            {
                // Quarter from month by rounding up: month 5 gives (5 + 2) / 3 = 2, and month 12
                // gives 4.
                var rcu = new { mesicDo = uzaverka.Mesic, kvartal = (uzaverka.Mesic + 2) / 3, rok = uzaverka.Rok };

                // Cutoff is the first day of the month after the closing. For closing month 3 the
                // cutoff is the first day of month 4, so an employee whose end date falls in month
                // 3 is left out.
                var query = from a in ds.Query<Zamestnanec>()
                            where ((a.DatumUkonceni == null) || (a.DatumUkonceni >= new DateTime(rcu.rok, rcu.mesicDo, 1).AddMonths(1)))
                            select new { oid = a.Oid, jmeno = a.ThisString };

                int pocet = 0;
                foreach (var item in query)
                {
                    // Reuses the employee's existing record for this year and quarter, so reruns
                    // do not create duplicates.
                    var zk = (from a in ds.Query<ZamestnanecKvartal>() where a.Zamestnanec.Oid == item.oid && a.Rok == rcu.rok && a.Kvartal == rcu.kvartal select a).FirstOrDefault();
                    if (zk == null)
                    {
                        zk = new ZamestnanecKvartal(ds);
                        zk.Rok = rcu.rok;
                        zk.Kvartal = rcu.kvartal;
                        // The query projected only the key and display text, so the employee
                        // object is loaded from the session by its key.
                        zk.Zamestnanec = ds.Session.GetObjectByKey<Zamestnanec>(item.oid);
                    }
                    pocet++;
                    SupervisorCore.ShowWaitWindow($"Výpočet průměru - {item.jmeno} {rcu.rok}/{rcu.kvartal}q");

                    VypoctiPrumerProPracovnePravniVztahy(zk);
                }
                // Work happens only when the closing and its payroll parameters are present;
                // otherwise `protokol` is left unchanged.
                protokol = $"Vypočteny průměry {pocet} zaměstnanců{Environment.NewLine}";
                vysledek = true;
                SupervisorCore.HideWaitForm();
            }
            return vysledek;
        }

        public static bool VytvorZakonnePojisteni(UzaverkaMezd uzaverka, decimal castka, Stream sestava, ref string protokol)
        {
            // Uses its own data space rather than the closing's, so nothing from here is stored
            // until the save at the end.
            DatovyProstor ds = new DatovyProstor("MzdovyDoklad");
            bool vysledek = true;
            try
            {
                if (uzaverka != null && uzaverka.MzdoveParametry != null)
                {
                    int diMzdovyDoklad = SupervisorKlasikCore.DejKlicDataInfa(typeof(MzdovyDoklad));

                    // Last day of the closing month: the first day of the next month minus one
                    // day. It selects the accounting year whose range contains that day.
                    DateTime datumPosledniho = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(-1);

                    var rada = (from a in ds.Query<RadaDokladu>()
                                where a.UcetniRok.DatumOd.Date <= datumPosledniho
                                    && a.UcetniRok.DatumDo.Date >= datumPosledniho
                                    && a.TypDokladu.Oid == diMzdovyDoklad
                                    && a.Rada == "UZ"

                                select a).FirstOrDefault();

                    if (rada == null)
                    {
                        protokol = "Nenalezena uzávěrková řada mzdových dokladů";
                        return false;
                    }
                    DruhMzdy druhMzdy = (from a in ds.Query<DruhMzdy>()
                                         where a.Kod == "760"

                                         select a).FirstOrDefault();

                    int kvartal = ((uzaverka.Mesic - 1) / 3) + 1;
                    // Fixed number per quarter, for example CisloOd 1000 in quarter 2 gives 1952.
                    // A rerun for the same quarter finds and rewrites the same document.
                    long cisloDokladu = rada.CisloOd + 950 + kvartal;

                    MzdovyDoklad MD = (from a in ds.Query<MzdovyDoklad>()
                                       where a.Cislo == cisloDokladu && a.Rada.Oid == rada.Oid
                                       select a).FirstOrDefault();

                    if (MD == null)
                    {
                        Doklad MD1 = Doklad.Poridit(rada, cisloDokladu);
                        if (MD1 is MzdovyDoklad)
                        {
                            MD = (MzdovyDoklad)MD1;
                            MD.Rok = uzaverka.Rok;
                            MD.Mesic = uzaverka.Mesic;

                            // Takes the latest parameters of the same year whose month is not
                            // after the document's month.
                            MD.MzdoveParametry = (from a in ds.Query<MzdoveParametry>()
                                                  where a.Rok == MD.Rok && a.Mesic <= MD.Mesic
                                                  orderby a.Mesic descending
                                                  select a).FirstOrDefault();
                        }
                    }
                    else
                    {
                        // Clears every existing group and its rows so the rerun leaves only the
                        // row added below. `ToList` takes a copy so deleting does not change the
                        // collection being iterated.
                        foreach (var skupina in MD.Skupiny.ToList())
                        {
                            foreach (var r in skupina.Radky.ToList()) r.Delete();
                            skupina.Delete();
                        }
                    }
                    if (MD != null)
                    {
                        decimal pojisteni = castka;


                        var skupina = new SkupinaMzdovehoDokladu(ds);
                        MD.Skupiny.Add(skupina);
                        MzdovaSlozka radek = new MzdovaSlozka(ds);
                        skupina.Radky.Add(radek);
                        radek.DruhMzdy = druhMzdy;
                        radek.Castka = pojisteni;

                        // The cost-centre and activity codes come from settings and are applied
                        // only when those settings demand them; an unknown code leaves the field
                        // null.
                        if (SupervisorKlasikCore.Nastaveni.PovinneStredisko)
                        {
                            string kodStrediska = SupervisorKlasikCore.Nastaveni.StrediskoPodnikovaRezie;
                            radek.Stredisko = (from a in radek.Session.Query<Stredisko>() where a.Kod == kodStrediska select a).FirstOrDefault();
                        }
                        if (SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
                        {
                            string kodCinnost=SupervisorKlasikCore.Nastaveni.CinnostPodnikovaRezie;
                            radek.Cinnost = (from a in radek.Session.Query<Cinnost>() where a.Kod == kodCinnost select a).FirstOrDefault();
                        }

                        string nazev = $"Zákonné pojištění {kvartal} kvartál {uzaverka.Rok}";
                        // Attaches the report stream to the document under a name built from
                        // quarter and year.
                        MD.PrilozSoubor(sestava, nazev);


                        protokol = $"Vytvořeno zákonné pojištění zaměstnanců ve výši {pojisteni:n0} Kč{Environment.NewLine}";

                        vysledek = true;
                    }
                    else
                    {
                        vysledek = false;
                        protokol = $"Nelze pořídit mzdový doklad - řada {rada} číslo {cisloDokladu}";
                    }
                }

            }
            catch (Exception ex)
            {
                // After an exception nothing is saved, because the save below runs only while the
                // result is still true.
                vysledek = false;
                protokol = $"Neočekávaná chyba - {ex.Message}";
            }
            if (vysledek)
            {
                // The save result becomes the return value, and its exception message is reported
                // when the save fails.
                vysledek = ds.Save(true);
                if (!vysledek)
                {
                    protokol = $"Neočekávaná chyba při uložení změn - {ds.Exception?.Message}";
                }
            }
            return vysledek;
        }
    }
}
