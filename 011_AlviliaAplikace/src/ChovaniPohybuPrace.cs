/*
 * Supplies the application behaviour for PohybPrace records: it reports VykazPrace as the type
 * reached and created from them, and it narrows lookup criteria depending on which member is being
 * looked up. Private helpers resolve per-movement settings from TypPrace, round hours by the
 * configured rounding type, and find a billing price. ZjistiCenuKVyuctovani chains the price
 * helpers in fixed priority and throws when none yields a price.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování pohybů práce.
    /// </summary>
    [AXProxy(typeof(PohybPrace))]
    public class ChovaniPohybuPrace : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Immutable bundle of the product, Rozpis flag and rounding type that apply to one
        /// movement.
        /// </summary>
        private sealed class NastaveniPohybu
        {
            public Produkt Produkt { get; }
            public bool Rozpis { get; }
            public TypPrace.TimeRoundingTypeEnum Rounding { get; }

            public NastaveniPohybu(Produkt produkt, bool rozpis, TypPrace.TimeRoundingTypeEnum rounding)
            {
                Produkt = produkt;
                Rozpis = rozpis;
                Rounding = rounding;
            }
        }

        /// <summary>
        /// Grouping key by product and rounding type; two keys are equal only when they hold the
        /// same Produkt instance (reference identity) and the same rounding value.
        /// </summary>
        private sealed class SkupinaUCTKey
        {
            public Produkt Produkt { get; }
            public TypPrace.TimeRoundingTypeEnum Rounding { get; }

            public SkupinaUCTKey(Produkt produkt, TypPrace.TimeRoundingTypeEnum rounding)
            {
                Produkt = produkt;
                Rounding = rounding;
            }

            public override bool Equals(object? obj)
            {
                return obj is SkupinaUCTKey other &&
                       ReferenceEquals(Produkt, other.Produkt) &&
                       Rounding == other.Rounding;
            }

            public override int GetHashCode() => HashCode.Combine(Produkt, Rounding);
        }

        /// <summary>
        /// Prvek dosažitelný s daty jakého typu chce rozhraní komunikovat. Není určující
        /// pro aplikaci, spíše využita při importu z XML (např.).
        /// </summary>
        /// <param name="zPrvku">Prvek, odkud je požadavek realizován (podle něj lze zjistit časť logiky).</param>
        public override Type? DejTypDatDosazitelnych(IAXInteractive? zPrvku)
        {
            return typeof(VykazPrace);
        }

        /// <summary>
        /// Vrací typ objektu, který bude vytvořen akcí Založ (do schránky)
        /// </summary>
        /// <returns>Seznam datových typů</returns>
        public override IList<Type>? DejTypyDatZalozitelnych(IAXInteractive? zPrvku)
        {
            return new List<Type>() { typeof(VykazPrace) };
        }

        /// <summary>
        /// Zařízení pro nastavení hledání.
        /// </summary>
        /// <param name="info">Objekt připravený pro řízení další fáze práce</param>
        /// <param name="zPrvku">Prvek, který volá</param>
        /// <param name="jakoClen">Volaný člen</param>
        /// <param name="data">Data</param>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive? zPrvku, string? jakoClen, IAXDataDescription? data)
        {
            // Requests offered must belong to no order, to an order without state, or to an active
            // order; the subject and order filters below are then AND-ed onto this, and the method
            // continues to the base call afterwards.
            if (jakoClen == "Pozadavek" && data is PohybPrace pohybPozadavek)
            {
                //Pouze nedokončené požadavky u stejné zakázky, náš a pokud máme ZV filtrujeme na to ZV
                info.Criteria = new NullOperator("Zakazka") | new NullOperator("Zakazka.Stav") | new BinaryOperator("Zakazka.Stav.JeAktivni", true);
                if (pohybPozadavek.Subjekt != null)
                    info.Criteria &= new BinaryOperator("Subjekt.Oid", pohybPozadavek.Subjekt.Oid) | new NullOperator("Subjekt");
                if (pohybPozadavek.Zakazka != null)
                    info.Criteria &= new BinaryOperator("Zakazka.Oid", pohybPozadavek.Zakazka.Oid);

                // The display expression depends on the hosting form's data type; any other type
                // keeps whatever column the info already had.
                if (zPrvku?.Form is Forms.FormData fdata && fdata.DataType != null )
                {
                    if (fdata.DataType == typeof(VykazPrace) )
                        info.NazevZobrazovanehoSloupce = "Prace.Nazev + ' ' + Zakazka.Nazev + ' ' + tostr(Hodin) + ' hod.'";
                    else if (fdata.DataType == typeof(Zakazka))
                        info.NazevZobrazovanehoSloupce = "Prace.Nazev + ' ' + Zamestnanec.ThisString + ' ' + tostr(Hodin) + ' hod.'";
                }
            }

            // Returning here skips base.NastavHledacek, so lookups for Ukol get no base setup at
            // all.
            if (jakoClen == "Ukol")
            {
                return;
            }

            if (jakoClen == "Zamestnanec")
            {
                if (data is PohybPrace pohyb)
                {
                    var dnes = DateTime.Today;
                    var dnesDatum = pohyb.Datum;

                    // Zakázka servisní - zobrazuí jenom ty, kteří jsou servisní technici
                    if (pohyb.Zakazka is ServisniZakazka)
                    {
                        // Combined with &= so it narrows any criteria already present rather than
                        // replacing them.
                        info.Criteria &= new BinaryOperator("Profese.ServisniTechnik", true);
                    }
                }
            }

            if (jakoClen == "Subjekt")
            {
                if (data is PohybPrace pohyb)
                {
                    var dnes = DateTime.Today;
                    var dnesDatum = pohyb.Datum;

                        // Collects the Osoba Oids of service-technician employees still employed
                        // on the movement's date (no end date, or an end date after it). The
                        // materialised list feeds an InOperator, and the assignment below replaces
                        // any earlier criteria.
                        var pouziteOsoby = new XPQuery<Zamestnanec>(pohyb.DatovyProstor)
                                .Where(z => z.Profese.ServisniTechnik == true
                                    && (z.DatumUkonceni == null || z.DatumUkonceni > dnesDatum))
                                .Select(z => z.Osoba.Oid)
                                .ToList();

                        // servisni zamestnanci jsou zalozeni jako subjekty
                        info.Criteria = new InOperator("Oid", pouziteOsoby)
                                    & new BinaryOperator("ServisniTechnik", true);
                }
            }

            if (jakoClen == "Zakazka")
            {
                // Only ObchodniZakazka records are offered, and the criteria are overwritten to
                // active states only.
                info.LookupInfoTypes = [typeof(ObchodniZakazka)];
                //Opět nedokončené
                info.Criteria = new BinaryOperator("Stav.JeAktivni", true);
            }

            // Reached for every member except Ukol, after the member-specific criteria are set.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        private static NastaveniPohybu ZjistiNastaveniZPohybu(PohybPrace pohyb, Produkt vychoziProdukt)
        {
            // Without a TypPrace the movement uses the default product, Rozpis true and no
            // rounding.
            if (pohyb.TypPrace == null)
                return new NastaveniPohybu(vychoziProdukt, true, TypPrace.TimeRoundingTypeEnum.None);

            return new NastaveniPohybu(
                pohyb.TypPrace.Produkt ?? vychoziProdukt,
                pohyb.TypPrace.Rozpis,
                pohyb.TypPrace.TimeRoundingType);
        }

        /// <summary>
        /// Ceiling variants always round up to the step, the Math variants round to nearest with
        /// halves away from zero. Example with 1.2 h: UpToHalfHour gives ceil(2.4)=3, /2 = 1.5;
        /// UpToQuarter gives ceil(4.8)=5, /4 = 1.25. None and any unlisted value return the input
        /// unchanged.
        /// </summary>
        private static double ZaokrouhliHodiny(double hodiny, TypPrace.TimeRoundingTypeEnum typ)
        {
            switch (typ)
            {
                case TypPrace.TimeRoundingTypeEnum.UpToHour:
                    return Math.Ceiling(hodiny);
                case TypPrace.TimeRoundingTypeEnum.UpToHalfHour:
                    return Math.Ceiling(hodiny * 2) / 2;
                case TypPrace.TimeRoundingTypeEnum.UpToQuarter:
                    return Math.Ceiling(hodiny * 4) / 4;
                case TypPrace.TimeRoundingTypeEnum.UpToTenth:
                    // Converting to decimal first makes the tenfold multiply exact in decimal
                    // arithmetic, so the ceiling is not pushed up a tenth by binary fraction
                    // error.
                    return (double)(Math.Ceiling((decimal)hodiny * 10) / 10);
                case TypPrace.TimeRoundingTypeEnum.MathToHour:
                    // Midpoints go away from zero: 2.5 becomes 3, not 2 as banker's rounding would
                    // give.
                    return Math.Round(hodiny, 0, MidpointRounding.AwayFromZero);
                case TypPrace.TimeRoundingTypeEnum.MathToHalfHour:
                    return Math.Round(hodiny * 2, 0, MidpointRounding.AwayFromZero) / 2;
                case TypPrace.TimeRoundingTypeEnum.MathToQuarter:
                    return Math.Round(hodiny * 4, 0, MidpointRounding.AwayFromZero) / 4;
                default:
                    return hodiny;
            }
        }

        /// <summary>
        /// Only an ObchodniZakazka with a billing-plan template can yield a price. The first
        /// template row for the product whose validity covers the date (bounds inclusive, null
        /// meaning open) and whose price is positive wins, so row order decides among overlaps;
        /// otherwise null.
        /// </summary>
        private static decimal? ZjistiCenuZeSablony(Zakazka zakazka, Produkt produkt, DateTime datum)
        {
            if (zakazka is not ObchodniZakazka obchodniZakazka)
                return null;

            var sablona = obchodniZakazka.SablonaPlanFakturace;

            if (sablona == null)
                return null;

            return sablona.Radek
                .FirstOrDefault(r =>
                    r.Produkt == produkt &&
                    (r.PlatnostOd == null || r.PlatnostOd <= datum) &&
                    (r.PlatnostDo == null || r.PlatnostDo >= datum) &&
                    r.Cena > 0)
                ?.Cena;
        }

        /// <summary>
        /// Returns the price of the first NettocenaProSubjekt record matching subject and product,
        /// or null when the subject is null or no record exists.
        /// </summary>
        private static decimal? ZjistiNettoCenuProSubjekt(DatovyProstor dp, Subjekt subjekt, Produkt produkt)
        {
            if (subjekt == null)
                return null;

            var nettocena = dp.Query<NettocenaProSubjekt>()
               .FirstOrDefault(n =>
                   n.Subjekt == subjekt &&
                   n.Produkt == produkt);
            return nettocena?.Cena;
        }

        /// <summary>
        /// Same template and validity filter as the price lookup, but it requires a positive
        /// minimum invoicing price and returns that value.
        /// </summary>
        private static decimal? ZjistiMinimalniFakturaci(Zakazka zakazka, Produkt produkt, DateTime datum)
        {
            if (zakazka is not ObchodniZakazka obchodniZakazka)
                return null;

var sablona = obchodniZakazka.SablonaPlanFakturace;
            if (sablona == null)
                return null;

            return sablona.Radek
                .FirstOrDefault(r =>
                    r.Produkt == produkt &&
                    (r.PlatnostOd == null || r.PlatnostOd <= datum) &&
                    (r.PlatnostDo == null || r.PlatnostDo >= datum) &&
                    r.MinFakturacniCena > 0)
                ?.MinFakturacniCena;
        }

        /// <summary>
        /// Priority: a positive CenaVynos on the movement, then the template price, then the net
        /// price for the order's customer (Odberatel). A zero or negative CenaVynos falls through;
        /// e.g. CenaVynos 0 with a template row at 500 returns 500.
        /// </summary>
        private static decimal ZjistiCenuKVyuctovani(
    DatovyProstor dp,
    PohybPrace pohyb,
    Zakazka zakazka,
    Produkt produkt,
    DateTime datum)
        {
            if (pohyb.CenaVynos > 0)
                return pohyb.CenaVynos;

            decimal? cena;

            cena = ZjistiCenuZeSablony(zakazka, produkt, datum);
            if (cena.HasValue)
                return cena.Value;

            cena = ZjistiNettoCenuProSubjekt(dp, zakazka.Odberatel, produkt);
            if (cena.HasValue)
                return cena.Value;

            // Reached when no source gives a price; the message carries the order and product
            // codes to locate the missing price.
            throw new InvalidOperationException(
                "Nelze určit cenu k fakturaci. Zakázka: " + zakazka.Kod + ", Produkt: " + produkt.Kod);
        }

        /// <summary>
        /// Switches the movement's invoicing state so it waits for manual invoicing instead of
        /// automatic billing.
        /// </summary>
        private static void OznacitKRucniFakturaci(PohybPrace pohyb)
        {
            pohyb.StavFakturace = PohybPrace.StavFakturaceEnum.CekaNaRucniFakturaci;
        }

    }
}
