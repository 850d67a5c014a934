/*
 * Builds the row list for the production plan. Production orders are limited to the records the
 * data space exposes for their type, then filtered by start date range and system state. Each
 * order is expanded into one RadekPlanuVyroby per product line whose product is in the caller's
 * product query. Nacti drives this: it calls Pristupne and VyberPrikazy, copies product and series
 * data onto each row, and optionally looks up a colour value per series. DoplnVyrobniPrikaz then
 * stamps the order number, start date and state name, and the rows are sorted by start date and
 * then order number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class CursorMTZvyroby
    {
        public Produkt produkt { get; set; }
        public DateTime? datum { get; set; }
        public decimal skladem { get; set; }
        public decimal prijem { get; set; }
        public decimal vydej { get; set; }
        public decimal zustatek { get; set; }
    }

    public class RadekPlanuVyroby
    {
        public int VyrobniPrikazOid { get; set; }
        public long CisloVyrobnihoPrikazu { get; set; }
        public int RadekOid { get; set; }
        public int ProduktOid { get; set; }
        public string KodProduktu { get; set; }
        public string NazevProduktu { get; set; }
        public int? SerieOid { get; set; }
        public string VyrobniCislo { get; set; }
        public string SerioveCislo { get; set; }
        /// <summary>
        /// Prefers the production number and falls back to the series number when the production
        /// number is null, empty or whitespace; for example, "" and "S-1" give "S-1".
        /// </summary>
        public string CisloSerie
        {
            get
            {
                return string.IsNullOrWhiteSpace(VyrobniCislo)
                    ? SerioveCislo
                    : VyrobniCislo;
            }
        }
        public double Mnozstvi { get; set; }
        public DateTime TerminVyroby { get; set; }
        public string Stav { get; set; }
        public string Barva { get; set; }
        public string ZvlastniPozadavky { get; set; }
    }

    public static class PlanVyrobyData
    {
        /// <summary>
        /// Turns the type criteria the data space gives for T into a LINQ expression and appends it
        /// as a Where. The non-generic cast is needed because AppendWhere works on IQueryable, and
        /// the result is cast back to IQueryable&lt;T&gt;.
        /// </summary>
        public static IQueryable<T> Pristupne<T>(AXSpace prostor) where T : DatovyObjekt
        {
            var converter = new CriteriaToExpressionConverter();
            return (IQueryable<T>)((IQueryable)prostor.Query<T>())
                .AppendWhere(converter, prostor.GetTypeCriteria(typeof(T)));
        }

        public static IQueryable<VyrobniPrikaz> VyberPrikazy(IQueryable<VyrobniPrikaz> prikazy, DateTime od, DateTime doData, VyberStavuPlanuVyroby stav)
        {
            // Only dates count, so a one-day range covers that whole day. An od later than doData
            // after truncation throws, and a stav value outside the enum throws
            // ArgumentOutOfRangeException.
            od = od.Date;
            doData = doData.Date;
            if (od > doData)
            {
                throw new InvalidOperationException("Datum od nesmí být pozdější než datum do.");
            }
            if (!Enum.IsDefined(typeof(VyberStavuPlanuVyroby), stav))
            {
                throw new ArgumentOutOfRangeException(nameof(stav));
            }

            var dotaz = prikazy.Where(x => x.Datum >= od);
            // The upper bound is exclusive at the next midnight; for example, doData 5 March gives
            // Datum < 6 March. When doData is the last representable date, AddDays(1) would
            // overflow, so no upper bound is added.
            if (doData < DateTime.MaxValue.Date)
            {
                var konec = doData.AddDays(1);
                dotaz = dotaz.Where(x => x.Datum < konec);
            }

            // VeVyrobe keeps system state 20, Vyrobeno keeps 30, and any other defined value keeps
            // both. Orders without a state are always left out.
            if (stav == VyberStavuPlanuVyroby.VeVyrobe)
            {
                return dotaz.Where(x => x.Stav != null && (int) x.Stav.SystemovyStav == 20);
            }
            if (stav == VyberStavuPlanuVyroby.Vyrobeno)
            {
                return dotaz.Where(x => x.Stav != null && (int) x.Stav.SystemovyStav == 30);
            }

            return dotaz.Where(x => x.Stav != null && ((int) x.Stav.SystemovyStav == 20 || (int) x.Stav.SystemovyStav == 30));
        }

        /// <summary>
        /// Řádky plánu: výrobky výrobních příkazů vybraných podle VyberPrikazy, jen produkty z dotazu
        /// <paramref name="produkty"/>; barva je hodnota zvoleného parametru na sérii řádku. Seřazeno podle
        /// termínu zahájení a čísla příkazu.
        /// </summary>
        public static List<RadekPlanuVyroby> Nacti(AXSpace prostor, IQueryable<Produkt> produkty, DateTime od, DateTime doData, VyberStavuPlanuVyroby stav, int? parametrBarvyOid)
        {
            // The product query runs once into a set of keys, so each product line is checked in
            // memory.
            var kliceProduktu = new HashSet<int>(produkty.Select(p => p.Oid));
            var radky = new List<RadekPlanuVyroby>();
            foreach (var prikaz in VyberPrikazy(Pristupne<VyrobniPrikaz>(prostor), od, doData, stav).ToList())
            {
                foreach (var vyrobek in prikaz.Vyrobky)
                {
                    // Lines without a product, or whose product is outside the query, produce no
                    // row.
                    if (vyrobek.Produkt == null || !kliceProduktu.Contains(vyrobek.Produkt.Oid))
                        continue;
                    var serie = vyrobek.Serie;
                    var radek = new RadekPlanuVyroby
                    {
                        VyrobniPrikazOid = prikaz.Oid,
                        RadekOid = vyrobek.Oid,
                        ProduktOid = vyrobek.Produkt.Oid,
                        KodProduktu = vyrobek.Produkt.Kod,
                        NazevProduktu = vyrobek.Produkt.Nazev,
                        SerieOid = serie?.Oid,
                        VyrobniCislo = serie?.VyrobniCislo,
                        SerioveCislo = serie?.Cislo,
                        Mnozstvi = vyrobek.Mnozstvi,
                        ZvlastniPozadavky = vyrobek.Poznamka
                    };
                    // This runs one query per row that has a series, and the first matching
                    // parameter value wins. With no match, no chosen parameter or no series, Barva
                    // stays null.
                    if (parametrBarvyOid.HasValue && serie != null)
                    {
                        radek.Barva = prostor.Query<HodnotaParametruProduktu>()
                            .FirstOrDefault(h => h.Serie != null && h.Serie.Oid == serie.Oid && h.Parametr != null && h.Parametr.Oid == parametrBarvyOid.Value)?.Hodnota;
                    }
                    // Order data is filled last. This call throws if the order date lies outside
                    // od..doData, which VyberPrikazy already excludes from its query.
                    DoplnVyrobniPrikaz(radek, prikaz.Cislo, prikaz.Datum, prikaz.Stav?.Nazev, od, doData);
                    radky.Add(radek);
                }
            }
            // OrderBy is stable, so lines of the same order keep their Vyrobky order.
            return radky.OrderBy(r => r.TerminVyroby).ThenBy(r => r.CisloVyrobnihoPrikazu).ToList();
        }

        /// <summary>
        /// Validates the start date before writing anything. A missing date, DateTime.MinValue, or
        /// a day outside od..doData (compared as dates only) throws with the order number and ID
        /// and leaves the row unchanged.
        /// </summary>
        public static void DoplnVyrobniPrikaz(RadekPlanuVyroby radek, long cislo, DateTime? termin, string stav, DateTime od, DateTime doData)
        {
            if (!termin.HasValue
                || termin.Value == DateTime.MinValue
                || termin.Value.Date < od.Date
                || termin.Value.Date > doData.Date)
            {
                throw new InvalidOperationException($"Výrobní příkaz {cislo} (ID {radek.VyrobniPrikazOid}) nemá platný termín zahájení ve zvoleném období.");
            }

            radek.CisloVyrobnihoPrikazu = cislo;
            radek.TerminVyroby = termin.Value;
            radek.Stav = stav;
        }
    }

}
