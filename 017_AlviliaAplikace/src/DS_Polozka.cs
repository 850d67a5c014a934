/*
 * Holds a DS_Polozka record with its code, name and references to supplier, Vyrobce, category,
 * material group and type. The static DSNactiDodavatele refills supplier references in bulk. It
 * reads each Produkt code with its supplier's Ičo and resolves that Ičo to a DS_Firma. It then
 * assigns the firm to every DS_Polozka whose Polozka code matches, and saves all changes in one
 * call.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{

    [DataInfo("DS položka")]
    public class DS_Polozka : DatovyObjekt
    {

        private DS_Firma _Dodavatel;

        private DS_Vyrobce _Vyrobce;

        private DS_KategoriepPolozky2 _Kategorie;

        private DS_MaterialovaSkupina _MaterialovaSkupina;

        private DS_TypPolozky1 _Typ1;

        private string _Polozka;

        private string _Nazev;

        public DS_Polozka(Session session)
            : base(session)



        {

        }
        public override bool GenerujeGUID => false;

        [GodFunction]
        public static void DSNactiDodavatele()
        {
            using (var prostor = new DatovyProstor())
            {
                // Index of firms keyed by Ico. It turns each product's supplier Ičo into a
                // DS_Firma without a query per product.
                var slovnikDodavatelu = new UniqueIndex<string, DS_Firma>(prostor.Session, firma => firma.Ico);
                Dictionary<string, DS_Firma> slovnikKontaktuProduktuANazvuDodavatele = new Dictionary<string, DS_Firma>();


                //nacti kody produktu a ico dodavatele 
                var seznamPolozekPosta = prostor.Query<Produkt>()
                    .Where(x => x.Dodavatel != null)
                    .Select(x => new { kod = x.Kod, dodavatel = x.Dodavatel.Firma.Ico });

                // ToDictionary keys on the product code, so two products sharing a code, or a null
                // code, throw before any record is changed.
                var sl = seznamPolozekPosta.ToList().ToDictionary(x => x.kod);


                foreach (var polozka in sl)
                {
                    // Maps each product code to whatever Find returns for that supplier Ičo. The
                    // item loop below then assigns it unchanged.
                    slovnikKontaktuProduktuANazvuDodavatele[polozka.Key] = slovnikDodavatelu.Find(polozka.Value.dodavatel);
                }

                // Items whose code has no matching product keep their current supplier. An item
                // with a null Polozka is skipped.
                foreach (var polozka in prostor.Query<DS_Polozka>().ToList())
                {

                    if (polozka.Polozka != null && slovnikKontaktuProduktuANazvuDodavatele.TryGetValue(polozka.Polozka, out DS_Firma dodavatel))
                    {
                        polozka.Dodavatel = dodavatel;
                    }

                }

                // One Save covers every assignment. On failure the space's Exception is shown
                // through SupervisorCore instead of being thrown.
                if (!prostor.Save())
                {
                    SupervisorCore.ShowException(prostor.Exception);
                }
                   
            }
        }

        [AXBindable("Dodavatel")]
        public DS_Firma Dodavatel { get => GetMemberValue(ref _Dodavatel); set => SetMemberValue(value, ref _Dodavatel); }

        [AXBindable("Vyrobce")]
        public DS_Vyrobce Vyrobce { get => GetMemberValue(ref _Vyrobce); set => SetMemberValue(value, ref _Vyrobce); }

        [AXBindable("Polozka"), Indexed()]
        public string Polozka { get => GetMemberValue(ref _Polozka); set => SetMemberValue(value, ref _Polozka); }

        [AXBindable("Nazev"), Indexed()]
        public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(value, ref _Nazev); }

        [AXBindable("Typ")]
        public DS_TypPolozky1 Typ1 { get => GetMemberValue(ref _Typ1); set => SetMemberValue(value, ref _Typ1); }

        [AXBindable("MS")]
        public DS_MaterialovaSkupina MaterialovaSkupina { get => GetMemberValue(ref _MaterialovaSkupina); set => SetMemberValue(value, ref _MaterialovaSkupina); }
        [AXBindable("Kategorie")]
        public DS_KategoriepPolozky2 Kategorie { get => GetMemberValue(ref _Kategorie); set => SetMemberValue(value, ref _Kategorie); }

        /// <summary>
        /// Joins code and name with a space: Polozka "A100" and Nazev "Šroub" give "A100 Šroub". A
        /// null part becomes empty.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Polozka} {Nazev}";
        }
    }

}
