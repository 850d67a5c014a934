/*
 * Service orders on the TabulkaSKlavesnici table. BaseQuery limits them to the terminal's centre
 * with the latest planned start first. Vyber projects the rows shown under Sloupce. Hledat matches
 * plate or customer, and a tap loads and opens the order. The subclasses below narrow the list
 * through Filtr.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace;
using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The service orders of the terminal's centre, newest first, found by plate number or customer. A
    /// tap opens the order (its header while it has not started, else its order sheet).
    /// </summary>
    public class Zakazky : TabulkaSKlavesnici<ServisniZakazka>
    {
        /// <summary>
        /// Each FieldName must match a property name of the row projected in Vyber.
        /// </summary>
        protected override SloupecDesc[] Sloupce => new[]
        {
            new SloupecDesc { Caption = "SPZ", FieldName = "SPZ" },
            new SloupecDesc { Caption = "Odběratel", FieldName = "Odberatel" },
            new SloupecDesc { Caption = "Zahájení", FieldName = "Zahajeni" },
        };

        protected override IQueryable<ServisniZakazka> BaseQuery(IQueryable<ServisniZakazka> query)
        {
            // 0 shows every centre. Unlike Pohyby, orders with no centre are left out once a
            // centre is set.
            int stredisko = Form1.Stredisko?.Oid ?? 0;
            return query.Where(x => stredisko == 0 || (x.Stredisko != null && x.Stredisko.Oid == stredisko)).OrderByDescending(x => x.DatumZahajeniPlan);
        }

        protected override IList Vyber(IQueryable<ServisniZakazka> query) =>
            query.Select(x => new { x.Oid, x.SPZ, Odberatel = x.NazevOdberatele, Zahajeni = x.DatumZahajeniPlan }).ToList();

        /// <summary>
        /// The two conditions are joined with OR, so text found in either the plate or the customer
        /// name matches.
        /// </summary>
        protected override CriteriaOperator Hledat(string text) =>
            new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("SPZ"), new OperandValue(text))
                | new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("NazevOdberatele"), new OperandValue(text));

        protected override void Vybrano(object radek)
        {
            // Opens only when the order was loaded.
            if (UI.NactiZakazku(Oid(radek)))
                UI.OtevriZakazku();
        }
    }

    /// <summary>The orders not finished yet.</summary>
    public class OtevreneZakazky : Zakazky
    {
        public override Expression<Func<ServisniZakazka, bool>> Filtr => x => x.DatumUkonceni == null;
    }

    /// <summary>The open orders planned for today.</summary>
    public class OtevreneDnesniZakazky : Zakazky
    {
        public override Expression<Func<ServisniZakazka, bool>> Filtr
        {
            get
            {
                // Computed on every read, so the bounds follow the current day. The range includes
                // today and excludes tomorrow: a planned start at 23:59 today counts, one at 00:00
                // tomorrow does not.
                DateTime dnes = DateTime.Today, zitra = DateTime.Today.AddDays(1);
                return x => x.DatumUkonceni == null && x.DatumZahajeniPlan >= dnes && x.DatumZahajeniPlan < zitra;
            }
        }
    }

    /// <summary>The open orders planned for tomorrow.</summary>
    public class OtevreneZitrejsiZakazky : Zakazky
    {
        public override Expression<Func<ServisniZakazka, bool>> Filtr
        {
            get
            {
                // The same half-open range moved one day ahead: from tomorrow up to, but not
                // including, the day after.
                DateTime zitra = DateTime.Today.AddDays(1), pozitri = DateTime.Today.AddDays(2);
                return x => x.DatumUkonceni == null && x.DatumZahajeniPlan >= zitra && x.DatumZahajeniPlan < pozitri;
            }
        }
    }
}
