using DevExpress.Data.Filtering;
using Alvilia.Aplikace;
using System.Collections;
using System.Linq;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The address book: companies found by name or ID number. A tap gives the company to the order
    /// header or the casing receipt that opened it and goes back there.
    /// </summary>
    public class Adresar : TabulkaSKlavesnici<Firma>
    {
        /// <summary>The order header that picks its customer here.</summary>
        public Hlavicka ZL { get; set; }

        /// <summary>The casing receipt that picks its supplier here.</summary>
        public PrijemKostry PK { get; set; }

        protected override SloupecDesc[] Sloupce => new[]
        {
            new SloupecDesc { Caption = "Název", FieldName = "Nazev" },
            new SloupecDesc { Caption = "IČO", FieldName = "Ico" },
        };

        protected override IQueryable<Firma> BaseQuery(IQueryable<Firma> query) => query.OrderBy(x => x.Nazev);

        protected override IList Vyber(IQueryable<Firma> query) => query.Select(x => new { x.Oid, x.Nazev, x.Ico }).ToList();

        protected override CriteriaOperator Hledat(string text) =>
            new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("Nazev"), new OperandValue(text))
                | new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty("Ico"), new OperandValue(text));

        protected override void Vybrano(object radek)
        {
            int oid = Oid(radek);
            if (ZL != null)
            {
                ZL.NastavOdberatele(oid);
                UI.NavigujNaHlavicku();
            }
            else if (PK != null)
            {
                PK.SubjektOid = oid;
                UI.NavigujNaPrijemKostry(oid);
            }
        }
    }
}
