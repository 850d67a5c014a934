/*
 * Downloads the Czech National Bank daily exchange-rate text file, stores its rates as
 * KurzovniListek sheets with one KurzovniListekMena row per currency, and looks stored rates up
 * again. The ranged NactiKurzyCNB walks day by day from poDen back to odeDne. For each day it
 * finds or creates that day's sheet, has NactiKurzCNB fill it using one shared HttpClient and one
 * currency index, and then saves or discards it, collecting a text log. NactiKurzCNB picks the
 * bank date, parses the pipe-separated file and writes per-unit rates into the sheet without
 * saving. The parameterless overload runs a one-week window and logs the text, and DejKurz reads a
 * rate back by date range.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class BLKurzy
    {
        /// <summary>
        /// Načte a uloží kurzovní lístky z ČNB pro dny od data poDen zpět do data odeDne.
        /// </summary>
        static public async Task<string> NactiKurzyCNB(DateTime odeDne, DateTime poDen)
        {
            // Collects each day's messages from NactiKurzCNB and then the final counts; this is
            // the returned text.
            string protokol = "";
            // One data space serves the whole run; each day's sheet is saved through it before
            // moving to the previous day.
            using (DatovyProstor ds = new DatovyProstor())
            {
                // Built once and shared by every day; file currency codes are matched to Mena.Kod
                // ignoring case, and codes with no match are skipped later.
                UniqueCaseInsensitiveIndex<Mena> dicMeny = new UniqueCaseInsensitiveIndex<Mena>(ds, x => x.Kod);
                using (HttpClient client = new HttpClient())
                {
                    int pocetNove = 0;
                    int pocetExistujici = 0;
                    // The loop body runs before the end test, so poDen is processed once even when
                    // odeDne lies after it.
                    DateTime datum = poDen;
                    bool dale = true;
                    VariantaNacteniKurzuEnum varianta = SupervisorKlasikCore.Nastaveni.VariantaNacteniKurzovyListek;
                    while (dale)
                    {
                        // Only the date part of DatumOd is compared, so an existing sheet is
                        // reused only when it starts on this day.
                        KurzovniListek listek = ds.Query<KurzovniListek>().Where(x => x.DatumOd.Date == datum.Date).FirstOrDefault();
                        // vytvoř nový listek
                        if (listek == null)
                        {
                            // A new sheet covers exactly one day (DatumOd = DatumDo = datum) and
                            // counts as new until it is discarded or fails to save.
                            listek = new KurzovniListek(ds);
                            listek.DatumOd = datum;
                            listek.DatumDo = datum;
                            pocetNove++;
                        }
                        // když se opakuje načtení kurzovního lístku, tak odstraň veškeré kurzy, které nemají měnu
                        else
                        {
                            // ToList takes a copy first so rows can be deleted while iterating;
                            // rows with a currency stay and are overwritten in place by
                            // NactiKurzCNB.
                            foreach (var radek in listek.Meny.Where(x => x.Mena == null).ToList())
                            {
                                radek.Delete();
                            }

                            pocetExistujici++;
                        }

                        // For an existing sheet DatumOd has the same date as datum, so both
                        // branches request the same day.
                        CnbResult vysledek = await NactiKurzCNB(listek.DatumOd, listek, dicMeny, client);

                        protokol += vysledek.Protokol;

                        if (!vysledek.Ok)
                        {
                            // kurz nebyl nalezen
                            if (listek.IsNew)
                            {
                                // nový kurzovní lístek bez měn se neukládá
                                listek.Delete();
                                // Keeps pocetNove equal to sheets actually kept; an existing sheet
                                // is left in place when no rate was found.
                                pocetNove--;
                            }
                        }
                        // ulož
                        else
                        {
                            // On failure the exception held by ds is logged and pocetNove drops by
                            // one, and the loop continues with the previous day.
                            if (!ds.Save(true))
                            {
                                pocetNove--;
                                SupervisorCore.LogException(ds.Exception);
                            }
                        }

                        datum = datum.AddDays(-1);

                        // The walk runs backwards from poDen down to odeDne, across a year end
                        // too. For example, poDen = 3 January and odeDne = 27 December handles
                        // 3 January back to 27 December.
                        if (datum < odeDne)
                        {
                            // konec, pokud je datum před počátečním dnem
                            dale = false;
                        }
                    }

                    protokol += $"Vytvořeno {pocetNove} nových kurzovních lístků. {Environment.NewLine}Opraveno {pocetExistujici} existujících lístků.";

                    return protokol;
                }
            }
        }

        /// <summary>
        /// Ok is false when the file's date did not match the requested bank date and was not
        /// accepted in the dialog; Protokol carries the message for the caller's log.
        /// </summary>
        public class CnbResult
        {
            public bool Ok { get; set; }

            public string Protokol { get; set; }
        }

        /// <summary>
        /// Fills listek from the bank file for naDen and leaves the changes unsaved in the sheet's
        /// own data space; the caller decides whether to save. With dotaz true the user may accept
        /// a file published for a different date.
        /// </summary>
        static public async Task<CnbResult> NactiKurzCNB(DateTime naDen, KurzovniListek listek, UniqueCaseInsensitiveIndex<Mena> dicMeny, HttpClient client, bool dotaz = false)
        {
            // cs-CZ parses the dd.MM.yyyy header date and decimal-comma rates such as 25,125.
            CultureInfo kulturaKurzuZCNB = new CultureInfo("cs-CZ");

            string protokol = "";
            // Taking the sheet's data space means new rate rows and the holiday query use the same
            // session as the sheet.
            DatovyProstor ds = listek.DatovyProstor;
            DateTime datumKurzuCNB = naDen;
            VariantaNacteniKurzuEnum varianta = SupervisorKlasikCore.Nastaveni.VariantaNacteniKurzovyListek;
            switch (varianta)
            {
                case VariantaNacteniKurzuEnum.Minulé_datum:
                    // With the previous-date variant a Tuesday sheet gets Monday's rates.
                    datumKurzuCNB = datumKurzuCNB.AddDays(-1);
                    break;
            }

            // přeskoč neděle, soboty a svátky, ty nemají kurzovní lístky
            while (datumKurzuCNB.DayOfWeek == DayOfWeek.Saturday || datumKurzuCNB.DayOfWeek == DayOfWeek.Sunday 
                || ds.Query<StatniSvatek>().Any(x => x.Datum.Date == datumKurzuCNB.Date))
            {
                // Example: naDen is a Monday with the previous-date variant, so the date moves to
                // Sunday, then Saturday, then Friday; if Friday is in StatniSvatek it moves on to
                // Thursday. Each pass queries the holiday table.
                datumKurzuCNB = datumKurzuCNB.AddDays(-1);
            }

            // A failed HTTP request makes GetByteArrayAsync throw, and the exception is not caught
            // here, so it ends the whole multi-day run in the caller.
            string url = $"http://www.cnb.cz/cs/financni_trhy/devizovy_trh/kurzy_devizoveho_trhu/denni_kurz.txt?date={datumKurzuCNB.ToString("dd.MM.yyyy")}";

            // stáhni data
            byte[] data = await client.GetByteArrayAsync(url);

            // An empty file leaves ok true with nothing filled.
            bool ok = true;
            int radekCislo = 0;

            using (StreamReader sr = new StreamReader(new MemoryStream(data)))
            {
                // Reading stops once ok is false, so no rates are taken from a rejected file.
                for (string radek; (radek = sr.ReadLine()) != null && ok;)
                {
                    radekCislo++;

                    // první řádek obsahuje datum lístku
                    if (radekCislo == 1)
                    {
                        // The first ten characters of the header line hold the sheet date in cs-CZ
                        // form.
                        DateTime datumKurzovnihoListku = Convert.ToDateTime(radek.Substring(0, 10), kulturaKurzuZCNB);

                        // Compared with the adjusted bank date, not with naDen.
                        if (datumKurzovnihoListku.Date != datumKurzuCNB)
                        {
                            ok = false;

                            if (dotaz)
                            {
                                // Only OK in the dialog accepts; the rates are then stored on the
                                // sheet for naDen.
                                ok = SupervisorCore.ShowDialogMessage($"K dizpozici kurzovní lístek ze dne {datumKurzovnihoListku}{Environment.NewLine}Použít pro datum {naDen}?", "Nenalezen kurz") == SupervisorCore.AXDialogResultEnum.OK;
                            }

                            if (!ok)
                            {
                                protokol += $"Kurzovní lístek ČNB pro den {datumKurzuCNB} nebyl načten{Environment.NewLine}";
                            }
                        }
                    }
                    // řádky s kurzy jsou až od třetího
                    else if (radekCislo >= 3)
                    {
                        string[] zaznam = radek.Split(new string[] { "|" }, StringSplitOptions.None);
                        string naJednotku = zaznam[2].Trim();
                        string kodMeny = zaznam[3].Trim();
                        string hodnotaBase = zaznam[4].Trim();

                        // Convert.ToInt16 throws OverflowException for amounts above 32767, and
                        // that exception propagates.
                        int naJednotkuInt = Convert.ToInt16(naJednotku, kulturaKurzuZCNB);
                        float hodnota = Convert.ToSingle(hodnotaBase, kulturaKurzuZCNB);
                        if (naJednotkuInt > 1)
                        {
                            // Normalises to a rate for one unit: amount 100 with rate 5,123 stores
                            // 0.05123.
                            hodnota /= naJednotkuInt;
                        }

                        Mena mena = dicMeny.Find(kodMeny);
                        if (mena != null)
                        {
                            // Reads x.Mena.Oid on every row; the caller has already deleted rows
                            // whose Mena is null.
                            KurzovniListekMena vazbaListku = listek.Meny.Where(x => x.KurzovniListek == listek && x.Mena.Oid == mena.Oid).FirstOrDefault();
                            if (vazbaListku == null)
                            {
                                // v tabulce neni kurz pro danou menu, doplnime
                                vazbaListku = new KurzovniListekMena(ds);
                                // Adding the row to listek.Meny links it to this sheet through the
                                // association.
                                listek.Meny.Add(vazbaListku);
                                vazbaListku.Mena = mena;
                            }
                            // Any earlier rate for this currency on the sheet is overwritten.
                            vazbaListku.KurzMeny = hodnota;
                        }
                    }
                }

                return new CnbResult() { Ok = ok, Protokol = protokol };
            }
        }

        [GodFunction]
        static async public Task NactiKurzyCNB()
        {
            // Loads the last seven days through today and logs the result.
            string protokol = "OK. ";

            // Both bounds are inclusive, so eight dates are visited, starting with today.
            protokol += await NactiKurzyCNB(DateTime.Today.AddDays(-7), DateTime.Today);

            // The returned text, prefixed with "OK. ", goes to the event log.
            SupervisorCore.LogEvent("kurzovní lístek", protokol);
        }

        /// <summary>
        /// Načte kurz pro dané datum a danou měnu.
        /// </summary>
        static public float DejKurz(Mena mena, DateTime datum)
        {
            // Stays 1 for the national currency or for an unset date.
            float kurz = 1;
            // Drops the time so the comparisons below work on whole days.
            datum = datum.Date;
            // kurzem nakládáme pouze pro cizí měny a když je zadáno datum
            if (mena.Oid != Mena.OidNarodniMeny && datum != DateTime.MinValue)
            {
                // An expression tree rather than a delegate, so it can be translated into a query
                // or handed to the cache. It selects the row whose sheet range DatumOd..DatumDo
                // contains the date.
                Expression<Func<KurzovniListekMena, bool>> podminkaKurzovnihoListku = 
                    x => x.Mena.Oid == mena.Oid 
                    && x.KurzovniListek.DatumOd.Date <= datum.Date 
                    && x.KurzovniListek.DatumDo.Date >= datum.Date;
                // A Mena outside a DatovyProstor, or one without a cache, falls back to a direct
                // query through its Session.
                DavkovaCacheCiselnikuDokladu cache = mena.DatovyProstor?.DavkovaCacheCiselnikuDokladu;
                KurzovniListekMena kurzovniListekMenyOdpovidajiciDatu = cache != null
                    ? cache.NajdiKurz(mena.Oid, datum, podminkaKurzovnihoListku)
                    : mena.Session.Query<KurzovniListekMena>().Where(podminkaKurzovnihoListku).FirstOrDefault();
                
                if (kurzovniListekMenyOdpovidajiciDatu != null)
                {
                    kurz = kurzovniListekMenyOdpovidajiciDatu.KurzMeny;
                }
                else
                {
                    // 0 means "foreign currency with no rate for this date", which callers can
                    // tell apart from the 1 returned for the national currency.
                    kurz = 0;
                }
            }

            return kurz;
        }
    }
}
