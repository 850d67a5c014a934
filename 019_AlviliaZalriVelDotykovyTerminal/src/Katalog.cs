using DevExpress.Data.Filtering;
using Alvilia.Aplikace;
using System;
using System.Collections;
using System.Linq;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The product catalogue, found by code or name, optionally only what is in stock. A tap on a
    /// product gives it to the casing receipt that opened the catalogue, else adds it to the open
    /// order as other work, else shows its product card.
    /// </summary>
    public class Katalog : TabulkaSKlavesnici<Produkt>
    {
        private bool pouzeSkladem;

        /// <summary>The casing receipt that picks its casing here.</summary>
        public PrijemKostry PK { get; set; }

        public bool PouzeSkladem
        {
            get => pouzeSkladem;
            set { pouzeSkladem = value; Helper.SetPage(0); }
        }

        protected override SloupecDesc[] Sloupce => new[]
        {
            new SloupecDesc { Caption = "Kód", FieldName = "Kod" },
            new SloupecDesc { Caption = "Název", FieldName = "Nazev" },
            new SloupecDesc { Caption = "Skladem", FieldName = "Skladem" },
        };

        protected override IQueryable<Produkt> BaseQuery(IQueryable<Produkt> query) =>
            query.Where(x => !pouzeSkladem || x.ZustatekNaSkladech > 0).OrderBy(x => x.Nazev);

        protected override IList Vyber(IQueryable<Produkt> query) =>
            query.Select(x => new { x.Oid, x.Kod, x.Nazev, Skladem = x.ZustatekNaSkladech }).ToList();

        protected override CriteriaOperator Hledat(string text) =>
            new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("Kod"), new OperandValue(text))
                | new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty("Nazev"), new OperandValue(text));

        /// <summary>Only the products of the category.</summary>
        public void ApplyFilerKategorie(int kategorie)
        {
            Helper.BaseCriteria = x => x.Kategorie.Any(y => y.Kategorie != null && y.Kategorie.Oid == kategorie);
            Helper.SetPage(0);
        }

        /// <summary>Only casings: the products of types 30 and 40 that casing receipts take in.</summary>
        public void ApplyFilerKEX()
        {
            Helper.BaseCriteria = x => x.Typ2 != null && (x.Typ2.Kod == "30" || x.Typ2.Kod == "40");
        }

        protected override void Vybrano(object radek)
        {
            int oid = Oid(radek);
            if (PK != null)
            {
                PK.NastavKostru(oid);
                UI.NavigujNaPrijemKostry();
            }
            else if (UI.Zakazka != null && UI.Prace != null && UI.DatovyProstorZL != null)
            {
                Produkt produkt = UI.DatovyProstorZL.Session.GetObjectByKey<Produkt>(oid);
                var prace = new PraceNaZakazce { Produkt = produkt, Nazev = produkt.Nazev, Jednotka = produkt.Jednotka?.Kod, Strana = PraceNaZakazceStranaEnum.Jine, JinaPrace = true };
                prace.NastavCeny(new[] { new Tuple<decimal, bool>(produkt.CenaVynos, false) });
                prace.Cenik0 = true;
                prace.Mnozstvi = 1;
                prace.Castka = produkt.CenaVynos;
                UI.Prace.Add(prace);
                UI.OtevriZakazku();
            }
            else
                DotykackaWinSupervisor.NavigateTo<KartaProduktu>(ObrazovkaEnum.Produkt, k => k.Nastav(oid));
        }
    }

    /// <summary>The whole catalogue for work that the order sheet does not list.</summary>
    public class JinyProdukt : Katalog
    {
    }
}
