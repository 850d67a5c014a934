/*
 * Builds a query over DS_PohybProduktu rows whose DruhPohybu code begins with "5" and turns each
 * row into a flat AnalyzaProdejuPivotRow. GetQueryWherePart adds the code filter on top of the
 * inherited conditions. GetQuerySelectPart projects the inherited selection into the row type, so
 * the caller gets a non-generic IQueryable whose element type is AnalyzaProdejuPivotRow. The
 * static constructor registers the data source with DataSourcesColl the first time the type is
 * used.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    public class AnalyzaProdejuDs : DSPohybProduktuQueryDs
    {
        public AnalyzaProdejuDs(AXForm form, string name = null)
            : base(form, name)
        {
        }

        /// <summary>
        /// Keeps every condition of the base query and adds a prefix test on DruhPohybu.Kod; a code
        /// "51" passes, but "15" does not.
        /// </summary>
        protected override IQueryable<DS_PohybProduktu> GetQueryWherePart()
        {
            return base.GetQueryWherePart().Where(x => x.DruhPohybu.Kod.StartsWith("5"));
        }

        /// <summary>
        /// Expects the base select part to return an IQueryable of DS_PohybProduktu; any other
        /// element type makes the cast on the next line throw InvalidCastException.
        /// </summary>
        protected override IQueryable GetQuerySelectPart(IQueryable<DS_PohybProduktu> query)
        {
            // Each listed property is copied by name into a new AnalyzaProdejuPivotRow. Source
            // properties not named here are dropped from the result. A property added to the row
            // class keeps its default value unless it is also assigned here.
            return ((IQueryable<DS_PohybProduktu>)base.GetQuerySelectPart(query)).Select(x => new AnalyzaProdejuPivotRow
            {
                Oid = x.Oid,
                Guid = x.Guid,
                ThisString = x.ThisString,
                Datum_Datum = x.Datum_Datum,
                Datum_KalendarniRok_Rok = x.Datum_KalendarniRok_Rok,
                Datum_KalendarniMesic_Mesic = x.Datum_KalendarniMesic_Mesic,
                Datum_RokPrubezny = x.Datum_RokPrubezny,
                Polozka_Kategorie_Nazev = x.Polozka_Kategorie_Nazev,
                Polozka_Kategorie_Kategorie1_Nazev = x.Polozka_Kategorie_Kategorie1_Nazev,
                Polozka_Kategorie_Kategorie1_Kategorie0_Nazev = x.Polozka_Kategorie_Kategorie1_Kategorie0_Nazev,
                Polozka_Nazev = x.Polozka_Nazev,
                Polozka_Polozka = x.Polozka_Polozka,
                Polozka_Dodavatel_Nazev = x.Polozka_Dodavatel_Nazev,
                Polozka_MaterialovaSkupina_Nazev = x.Polozka_MaterialovaSkupina_Nazev,
                Polozka_Typ1_Nazev = x.Polozka_Typ1_Nazev,
                Polozka_Vyrobce_Nazev = x.Polozka_Vyrobce_Nazev,
                Pobocka_Nazev = x.Pobocka_Nazev,
                Firma = x.Firma,
                PobockaFirmaOid = x.PobockaFirmaOid,
                Pobocka_Firma_Ico = x.Pobocka_Firma_Ico,
                Pobocka_Firma_Obec = x.Pobocka_Firma_Obec,
                Pobocka_Firma_Okres_Nazev = x.Pobocka_Firma_Okres_Nazev,
                Pobocka_Firma_Okres_Kraj_Nazev = x.Pobocka_Firma_Okres_Kraj_Nazev,
                Pobocka_Firma_Zeme_Nazev = x.Pobocka_Firma_Zeme_Nazev,
                Pobocka_Firma_psc = x.Pobocka_Firma_psc,
                Pobocka_psc = x.Pobocka_psc,
                Pobocka_Obec = x.Pobocka_Obec,
                Pobocka_Okres_Nazev = x.Pobocka_Okres_Nazev,
                Pobocka_Okres_Kraj_Nazev = x.Pobocka_Okres_Kraj_Nazev,
                Pobocka_Zeme_Nazev = x.Pobocka_Zeme_Nazev,
                Pobocka_Firma_TypFirmy_Nazev = x.Pobocka_Firma_TypFirmy_Nazev,
                Sklad_Nazev = x.Sklad_Nazev,
                Sklad_Kod = x.Sklad_Kod,
                DruhPohybu_Nazev = x.DruhPohybu_Nazev,
                Mnozstvi = x.Mnozstvi,
                Castka = x.Castka,
                CastkaSklad = x.CastkaSklad,
                MarzeCastka = x.MarzeCastka,
                PrirazkaProcenta = x.PrirazkaProcenta,
                MarzeProcenta = x.MarzeProcenta,
                Stredisko_Nazev = x.Stredisko_Nazev,
                Cinnost_Nazev = x.Cinnost_Nazev,
                Stroj_Nazev = x.Stroj_Nazev,
                Stroj_Kod = x.Stroj_Kod,
                Doklad = x.Doklad,
                ObchodniZastupce_Nazev = x.ObchodniZastupce_Nazev
            });
        }

        #region Static Contructor
        /// <summary>
        /// C# runs this once, before the first instance is created or a static member is used, so
        /// the registration happens only when the type is first touched.
        /// </summary>
        static AnalyzaProdejuDs()
        {
            DataSourcesColl.RegisterDatasource(typeof(AnalyzaProdejuDs));
        }
        #endregion
    }

    /// <summary>
    /// Flat row shape produced by the projection; each property must accept the type of the
    /// DS_PohybProduktu property assigned to it there, otherwise the projection does not compile.
    /// </summary>
    internal sealed class AnalyzaProdejuPivotRow
    {
        public int Oid { get; set; }
        /// <summary>
        /// Nullable, so a null source value is carried through as null.
        /// </summary>
        public Guid? Guid { get; set; }
        public string ThisString { get; set; }
        public DateTime Datum_Datum { get; set; }
        public int Datum_KalendarniRok_Rok { get; set; }
        public int Datum_KalendarniMesic_Mesic { get; set; }
        public int Datum_RokPrubezny { get; set; }
        public string Polozka_Kategorie_Nazev { get; set; }
        public string Polozka_Kategorie_Kategorie1_Nazev { get; set; }
        public string Polozka_Kategorie_Kategorie1_Kategorie0_Nazev { get; set; }
        public string Polozka_Nazev { get; set; }
        public string Polozka_Polozka { get; set; }
        public string Polozka_Dodavatel_Nazev { get; set; }
        public string Polozka_MaterialovaSkupina_Nazev { get; set; }
        public string Polozka_Typ1_Nazev { get; set; }
        public string Polozka_Vyrobce_Nazev { get; set; }
        public string Pobocka_Nazev { get; set; }
        public string Firma { get; set; }
        /// <summary>
        /// Typed as string, unlike the int Oid, so it is compared and grouped as text.
        /// </summary>
        public string PobockaFirmaOid { get; set; }
        public string Pobocka_Firma_Ico { get; set; }
        public string Pobocka_Firma_Obec { get; set; }
        public string Pobocka_Firma_Okres_Nazev { get; set; }
        public string Pobocka_Firma_Okres_Kraj_Nazev { get; set; }
        public string Pobocka_Firma_Zeme_Nazev { get; set; }
        public string Pobocka_Firma_psc { get; set; }
        public string Pobocka_psc { get; set; }
        public string Pobocka_Obec { get; set; }
        public string Pobocka_Okres_Nazev { get; set; }
        public string Pobocka_Okres_Kraj_Nazev { get; set; }
        public string Pobocka_Zeme_Nazev { get; set; }
        public string Pobocka_Firma_TypFirmy_Nazev { get; set; }
        public string Sklad_Nazev { get; set; }
        public string Sklad_Kod { get; set; }
        public string DruhPohybu_Nazev { get; set; }
        /// <summary>
        /// Mnozstvi is a double, while Castka through MarzeProcenta are decimal, so sums over
        /// Mnozstvi use binary floating point and can show rounding, such as 0.1 + 0.2 giving
        /// 0.30000000000000004.
        /// </summary>
        public double Mnozstvi { get; set; }
        public decimal Castka { get; set; }
        public decimal CastkaSklad { get; set; }
        public decimal MarzeCastka { get; set; }
        public decimal PrirazkaProcenta { get; set; }
        public decimal MarzeProcenta { get; set; }
        public string Stredisko_Nazev { get; set; }
        public string Cinnost_Nazev { get; set; }
        public string Stroj_Nazev { get; set; }
        public string Stroj_Kod { get; set; }
        public string Doklad { get; set; }
        public string ObchodniZastupce_Nazev { get; set; }
    }
}
