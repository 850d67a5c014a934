/*
 * Holds one planned cost and revenue row of a Zakazka, with its planned, expected and actual
 * amounts. PrepoctiZakazku reads the order's product requests, work requests, product and work
 * movements, and invoice and cash lines from the order's session. It writes per-type totals into
 * the expected (Rozpocet) and actual (Skutecnost) amounts of every row. Then it sets the order's
 * three result fields from those rows.
 */
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Zakázka plán náklad výnos")]
    public class ZakazkaPlanNakladVynos : DatovyObjekt
    {
        public ZakazkaPlanNakladVynos(Session session) : base(session) { }

        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue<int>(); }
            set { SetMemberValue<int>(value); }
        }

        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue<string>(value); }
        }

        [AXBindable("Typ")]
        public PlanovanzNakladZakazkyTypEnum Typ
        {
            get { return GetMemberValue<PlanovanzNakladZakazkyTypEnum>(); }
            set { SetMemberValue<PlanovanzNakladZakazkyTypEnum>(value); }
        }

        /// <summary>
        /// Both sides of the "Zakazka-PlanNakladVynos" association use this name, so each row
        /// appears in zakazka.PlanNakladVynos, which the recalculation loops over.
        /// </summary>
        [AXBindable("Zakazka"), Association("Zakazka-PlanNakladVynos")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>(); }
            set { SetMemberValue<Zakazka>(value); }
        }

        /// <summary>
        /// Neither planned amount is written by PrepoctiZakazku, but CastkaNaklad is read by it for
        /// PlanovanyHV.
        /// </summary>
        [AXBindable("Plánovaný náklad")]
        public decimal CastkaNaklad
        {
            get { return GetMemberValue<decimal>(); }
            set { SetMemberValue<decimal>(value); }
        }

        [AXBindable("Plánovaný výnos")]
        public decimal CastkaVynos
        {
            get { return GetMemberValue<decimal>(); }
            set { SetMemberValue<decimal>(value); }
        }

        /// <summary>
        /// This and the three amounts below are overwritten on each PrepoctiZakazku run for every
        /// row type, so values typed into them do not survive a recalculation.
        /// </summary>
        [AXBindable("Očekávaný náklad ")]
        public decimal CastkaNakladRozpocet
        {
            get { return GetMemberValue<decimal>(); }
            set { SetMemberValue<decimal>(value); }
        }

        [AXBindable("Očekávaný výnos")]
        public decimal CastkaVynosRozpocet
        {
            get { return GetMemberValue<decimal>(); }
            set { SetMemberValue<decimal>(value); }
        }

        [AXBindable("Skutečný náklad")]
        public decimal CastkaNakladSkutecnost
        {
            get { return GetMemberValue<decimal>(); }
            set { SetMemberValue<decimal>(value); }
        }
        [AXBindable("Skutečný výnos")]
        public decimal CastkaVynosSkutecnost
        {
            get { return GetMemberValue<decimal>(); }
            set { SetMemberValue<decimal>(value); }
        }

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(); }
            set { SetMemberValue<Stredisko>(value); }
        }

        /// <summary>
        /// Each member chooses, in PrepoctiZakazku, which source sums fill a row. Two rows of the
        /// same type get identical figures, and both count in the order totals.
        /// </summary>
        public enum PlanovanzNakladZakazkyTypEnum
        {
            Materiál,
            Služba,
            Práce,
            Subdodávka,
            Nákupy
        }

        /// <summary>
        /// Takes the session from the order, so the queries and the row changes use that session.
        /// Every source is loaded once with ToArray and then summed in memory for each row. An
        /// empty source sums to 0.
        /// </summary>
        public static void PrepoctiZakazku(Zakazka zakazka)
        {
            var session = zakazka.Session;
            // Issue-side product requests keep the stock-item flag, so Materiál rows take the
            // stock items and Služba rows take the rest.
            var psz = session.Query<PozadavekNaProdukt>().Where(x => x.Strana == DruhPrijemVydejEnum.Výdej && x.Zakazka.Oid == zakazka.Oid).Select(x => new { JeSkladovaPolozka = x.Produkt.JeSkladovaPolozka, CastkaNaklad = x.CastkaNaklad, CastkaVynos = x.CastkaVynos }).ToArray();
            // Receipt-side requests count only if they have no product or a non-stock product.
            // These feed Subdodávka and Nákupy.
            var psp = session.Query<PozadavekNaProdukt>().Where(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.Zakazka.Oid == zakazka.Oid && (x.Produkt == null || !x.Produkt.JeSkladovaPolozka)).Select(x => new { CastkaNaklad = x.CastkaNaklad, CastkaVynos = x.CastkaVynos }).ToArray();
            var psh = session.Query<PozadavekNaPraci>().Where(x => x.Zakazka.Oid == zakazka.Oid).Select(x => new { CastkaNaklad = x.CastkaNaklad, CastkaVynos = x.CastkaVynos }).ToArray();
            var pds = session.Query<PohybProduktu>().Where(x => x.Strana == DruhPrijemVydejEnum.Výdej && x.Zakazka.Oid == zakazka.Oid).Select(x => new { JeSkladovaPolozka = x.Produkt.JeSkladovaPolozka, CastkaVynos = x.CastkaVynos, CastkaNaklad = x.CastkaNaklad }).ToArray();
            // Only lines whose account code begins with "5" are taken. Their single Castka is
            // projected under the name CastkaVynos so that it can be concatenated with the cash
            // lines below.
            var fad = session.Query<RadekFakturyDosle>().Where(x => x.Ucet.Kod.StartsWith("5") && x.Zakazka.Oid == zakazka.Oid).Select(x => new { CastkaVynos = x.Castka }).ToArray();
            var pp = session.Query<RadekPokladnihoDokladu>().Where(x => x.Ucet.Kod.StartsWith("5") && x.Zakazka.Oid == zakazka.Oid).Select(x => new { CastkaVynos = x.Castka }).ToArray();
            // Concat works because both projections have the same anonymous shape with a single
            // decimal member.
            var fs5 = fad.Concat(pp).ToArray();
            var pda = session.Query<PohybPrace>().Where(x => x.Zakazka.Oid == zakazka.Oid).Select(x => new { CastkaVynos = x.CastkaVynos, CastkaNaklad = x.CastkaNaklad }).ToArray();

            foreach (var item in zakazka.PlanNakladVynos)
            {
                if (item.Typ == PlanovanzNakladZakazkyTypEnum.Materiál)
                {
                    item.CastkaNakladRozpocet = psz.Where(x => x.JeSkladovaPolozka).Sum(x => x.CastkaNaklad);
                    item.CastkaVynosRozpocet = psz.Where(x => x.JeSkladovaPolozka).Sum(x => x.CastkaVynos);
                    item.CastkaNakladSkutecnost = pds.Where(x => x.JeSkladovaPolozka).Sum(x => x.CastkaNaklad);
                    item.CastkaVynosSkutecnost = pds.Where(x => x.JeSkladovaPolozka).Sum(x => x.CastkaVynos);
                }

                if (item.Typ == PlanovanzNakladZakazkyTypEnum.Služba)
                {
                    item.CastkaNakladRozpocet = psz.Where(x => !x.JeSkladovaPolozka).Sum(x => x.CastkaNaklad);
                    item.CastkaVynosRozpocet = psz.Where(x => !x.JeSkladovaPolozka).Sum(x => x.CastkaVynos);
                    item.CastkaNakladSkutecnost = pds.Where(x => !x.JeSkladovaPolozka).Sum(x => x.CastkaNaklad);
                    item.CastkaVynosSkutecnost = pds.Where(x => !x.JeSkladovaPolozka).Sum(x => x.CastkaVynos);
                }

                // Both actual amounts take the same fs5 sum of Castka, so actual cost equals
                // actual revenue for this type.
                if (item.Typ == PlanovanzNakladZakazkyTypEnum.Subdodávka)
                {
                    item.CastkaNakladRozpocet = psp.Sum(x => x.CastkaNaklad);
                    item.CastkaVynosRozpocet = psp.Sum(x => x.CastkaVynos);
                    item.CastkaNakladSkutecnost = fs5.Sum(x => x.CastkaVynos);
                    item.CastkaVynosSkutecnost = fs5.Sum(x => x.CastkaVynos);
                }

                // Sums the Materiál and Služba figures together with the Subdodávka figures. For
                // example, psz costs of 1000 and psp costs of 400 give an expected cost of 1400.
                if (item.Typ == PlanovanzNakladZakazkyTypEnum.Nákupy)
                {
                    item.CastkaNakladRozpocet = psz.Sum(x => x.CastkaNaklad) + psp.Sum(x => x.CastkaNaklad);
                    item.CastkaVynosRozpocet = psz.Sum(x => x.CastkaVynos) + psp.Sum(x => x.CastkaVynos);
                    item.CastkaNakladSkutecnost = pds.Sum(x => x.CastkaNaklad) + fs5.Sum(x => x.CastkaVynos);
                    item.CastkaVynosSkutecnost = pds.Sum(x => x.CastkaVynos) + fs5.Sum(x => x.CastkaVynos);
                }

                if (item.Typ == PlanovanzNakladZakazkyTypEnum.Práce)
                {
                    item.CastkaNakladRozpocet = psh.Sum(x => x.CastkaNaklad);
                    item.CastkaVynosRozpocet = psh.Sum(x => x.CastkaVynos);
                    item.CastkaNakladSkutecnost = pda.Sum(x => x.CastkaNaklad);
                    item.CastkaVynosSkutecnost = pda.Sum(x => x.CastkaVynos);
                }
            }

            // Both the planned and the expected result subtract from the order's CenaPlanVynos.
            // For example, 100000 minus row costs of 30000 and 20000 gives a PlanovanyHV of 50000.
            var cp = zakazka.CenaPlanVynos;
            zakazka.PlanovanyHV = cp - zakazka.PlanNakladVynos.Sum(x => x.CastkaNaklad); 
            zakazka.OcekavanyHV = cp - zakazka.PlanNakladVynos.Sum(x => x.CastkaNakladRozpocet);
            // Both sides of this difference come from the recomputed actual amounts across all
            // rows, so it reflects only the data loaded above.
            zakazka.SkutecnyHV = zakazka.PlanNakladVynos.Sum(x => x.CastkaVynosSkutecnost) - zakazka.PlanNakladVynos.Sum(x => x.CastkaNakladSkutecnost);
        }
    }
}
