using DevExpress.Data.Filtering;
using Alvilia.Aplikace;
using System.Collections;
using System.Linq;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The treads: the allowed values of the product parameter "profile". A tap gives the tread to the
    /// casing receipt and goes back to it.
    /// </summary>
    public class Dezeny : TabulkaSKlavesnici<PripustnaHodnotaParametruProduktu>
    {
        public PrijemKostry PK { get; set; }

        protected override SloupecDesc[] Sloupce => new[]
        {
            new SloupecDesc { Caption = "Kód", FieldName = "Kod" },
            new SloupecDesc { Caption = "Dezén", FieldName = "Hodnota" },
        };

        protected override IQueryable<PripustnaHodnotaParametruProduktu> BaseQuery(IQueryable<PripustnaHodnotaParametruProduktu> query) =>
            query.Where(x => x.Parametr != null && x.Parametr.Kod == "profile").OrderBy(x => x.Poradi);

        protected override IList Vyber(IQueryable<PripustnaHodnotaParametruProduktu> query) => query.Select(x => new { x.Oid, x.Kod, x.Hodnota }).ToList();

        protected override CriteriaOperator Hledat(string text) =>
            new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("Hodnota"), new OperandValue(text));

        protected override void Vybrano(object radek)
        {
            PK?.NastavDezen(Oid(radek));
            UI.NavigujNaPrijemKostry();
        }
    }
}
