/*
 * Validation proxy for ServisniZakazka that adds invoicing, order-code formatting and state
 * handling on save. Fakturovat gathers the uninvoiced DodaciList records that carry movements of
 * the order. It then creates a FakturaVystavena in the Stredisko's series, fills in the customer
 * and payment method, saves it and can print it. OnChanged copies ZakazkovyList from a newly set
 * Balicek. On save it requires SPZ, and it recomputes Stav through NastavStavZakazky unless the
 * current state code is ST. DejKodZakazky reshapes the order number into a dashed code.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ServisniZakazka))]
    public class ServisniZakazkaSolrozoValidace : ServisniZakazkaValidace
    {
        public static string KodMSProMAterialZL { get; } = "7";

        public ServisniZakazkaSolrozoValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        /// <summary>
        /// Returns the saved invoice, or null when there are no matching DodaciList records, no
        /// Stredisko, a blank KodRadyFV, no matching series, a failed movement load or a failed
        /// save.
        /// </summary>
        public static FakturaVystavena Fakturovat(ServisniZakazka zakazka
            , int? vytisknout = null, string kodUhrady = null)
        {
            // The query selects DodaciList Oids that have no SkupinaFaktury and at least one
            // movement whose Zakazka is this order. It is deferred, so Any() runs it here and the
            // load step runs it again.
            IQueryable<int> dodaciListy = from x in zakazka.Session.Query<DodaciList>()
                                          where x.SkupinaFaktury == null
                                          && x.PohybyProduktu.Any(y => y.Zakazka.Oid == zakazka.Oid)
                                          select x.Oid;
            if (dodaciListy.Any())
            {
                Stredisko stredisko = zakazka.Stredisko;
                if (stredisko != null)
                {
                    RadaDokladu rada = null;
                    string kodRady = stredisko.KodRadyFV;
                    // The series must belong to the FakturaVystavena document type, so its key is
                    // looked up first.
                    int typDokladu = SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaVystavena));
                    if (!string.IsNullOrWhiteSpace(kodRady))
                    {
                        // The invoice is created inside this data space, and leaving the using
                        // block disposes the space on every path, including the early returns.
                        using (var datovyProstor = new DatovyProstor<FakturaVystavena>())
                        {
                            // The series must match the type key, the current accounting year and
                            // the Stredisko's code. If several match, the first one is taken.
                            rada = datovyProstor.Session.Query<RadaDokladu>()
                            .FirstOrDefault(x => x.TypDokladu.Oid == typDokladu
                                        && x.UcetniRok.Oid == UcetniRok.AktualniRok.Oid
                                        && x.Rada == kodRady);
                            if (rada != null)
                            {
                                FakturaVystavena fakturaVystavena = Doklad.Poridit<FakturaVystavena>(rada);
                                string chybovaHlaska = null;
                                // A failure while loading movements stops the invoicing
                                // without saving.
                                if (!fakturaVystavena.NactiPohybyZDodacichListu(dodaciListy, ref chybovaHlaska))
                                {
                                    return null;
                                }
                                if (!string.IsNullOrEmpty(kodUhrady))
                                {
                                    // An unknown kodUhrady leaves the payment method that the new
                                    // invoice already has.
                                    ZpusobUhrady zpusobUhrady = datovyProstor.Session.Query<ZpusobUhrady>().Where(x => x.Kod == kodUhrady).FirstOrDefault();
                                    if (zpusobUhrady != null)
                                    {
                                        fakturaVystavena.ZpusobUhrady = zpusobUhrady;
                                    }
                                }
                                // The customer is fetched into the invoice's session, so that a
                                // customer from the order's session is not assigned directly. A
                                // null Odberatel leaves Subjekt null.
                                fakturaVystavena.Subjekt = zakazka.Odberatel?.GetDataObject(datovyProstor.Session) as Subjekt;
                                // Only a Firma customer gets PravniSubjektJmeno, copied from the
                                // order's customer name.
                                if (fakturaVystavena.Subjekt is Firma)
                                {
                                    fakturaVystavena.PravniSubjektJmeno = zakazka.NazevOdberatele;
                                }
                                if (datovyProstor.Ulozit())
                                {
                                    // A null vytisknout compares as false, so only positive values
                                    // print, and the value is passed as the count argument.
                                    if (vytisknout > 0) fakturaVystavena.Vytisknout((int)vytisknout);
                                    return fakturaVystavena;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Every read of the getter appends the three names to the base collection before
                // returning it.
                base.PropertiesToValidate.AddRange(new Collection<string>() { "Stredisko", "Balicek", "DatumUkonceni" }.ToArray());
                return base.PropertiesToValidate;
            }
        }

        /// <summary>
        /// Na serv. zakázce se při uložení kontroluje vyplnění spz a nastavuje se stav zakázky.
        /// </summary>
        public override void OnChanged(ServisniZakazka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // The package's ZakazkovyList is copied only when Balicek itself changed and is not
            // null.
            if (e.IsPropertyChanged("Balicek") && data.Balicek != null)
            {
                data.ZakazkovyList = data.Balicek.ZakazkovyList;
            }
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectSaving)
            {
                if (string.IsNullOrWhiteSpace(data.SPZ))
                {
                    // Setting e.Error reports the missing SPZ, and in that case Stav is not
                    // recalculated.
                    e.Error = "Nezadána SPZ";
                }
                else if (data.Stav?.Kod != "ST")
                {
                    NastavStavZakazky(data);
                }
            }
        }

        /// <summary>
        /// Dashed code: Cislo 1520045 becomes "1520045", which is longer than 3 characters, so the
        /// result is "20"+"15", "2" and "0045", giving "2015-2-0045". Values of up to 3 characters
        /// use the base code.
        /// </summary>
        public override string DejKodZakazky(Zakazka data)
        {
            String kod = data.Cislo.ToString();
            if (kod.Length > 3)
            {
                return string.Format("{0}-{1}-{2}", "20" + kod.Substring(0, 2), kod.Substring(2, 1), kod.Substring(3));
            }
            else
            {
                return base.DejKodZakazky(data);
            }
        }

        /// <summary>
        /// The first date that is set decides the state, checked in the order DatumUkonceni,
        /// DatumZahajeni, DatumPrijezdu. An order with none of them set gets NA.
        /// </summary>
        private void NastavStavZakazky(ServisniZakazka data)
        {
            string kodStavu = "";
            if (data.DatumUkonceni != null)
            {
                // A finished order with any Fakturace entry gets UZ, and one without gets FA.
                if (data.Fakturace.Count() > 0)
                {
                    kodStavu = "UZ";
                }
                else
                {
                    kodStavu = "FA";
                }
            }
            else if (data.DatumZahajeni != null)
            {
                kodStavu = "PR";
            }
            else if (data.DatumPrijezdu != null)
            {
                kodStavu = "CE";
            }
            else
            {
                kodStavu = "NA";
            }
            // If no StavZakazky has the chosen code, Stav becomes null.
            data.Stav = data.Session.Query<StavZakazky>().FirstOrDefault(x => x.Kod == kodStavu);
        }
    }
}
