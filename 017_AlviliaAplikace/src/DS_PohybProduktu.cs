/*
 * Stores one record that ties a quantity, a document string and two amounts to reference objects:
 * date, item, branch, warehouse, movement kind, Stredisko, Cinnost, Stroj and ObchodniZastupce.
 * Most public members are read-only PersistentAlias properties. They follow those references to
 * expose names, codes and address data as flat bindable columns. Navigation aliases go through
 * AXEvaluateAlias, while the three margin aliases use EvaluateAlias and Convert.ToDecimal.
 * MarzeCastka is derived from Castka and CastkaSklad, and both percentage aliases reuse
 * MarzeCastka, so all three follow any change to those two stored amounts.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Model;

using System;

namespace Alvilia.Aplikace
{


    [DataInfo("DS pohyb produktu")]
    public class DS_PohybProduktu : DatovyObjekt
    {
        private DS_Stroj _Stroj;

        private string _Doklad;

        private DS_ObchodniZastupce _ObchodniZastupce;

        private DS_Datum _Datum;

        private DS_Sklad _Sklad;

        private DS_Cinnost _Cinnost;

        private DS_Stredisko _Stredisko;

        private DS_DruhPohybu _DruhPohybu;

        private DS_PobockaFirmy _Pobocka;

        /// <summary>
        /// _CastkaNaklad backs CastkaSklad and _CastkaVynos backs Castka. The alias expressions
        /// refer to the property names, not to these field names.
        /// </summary>
        private decimal _CastkaNaklad;

        private decimal _CastkaVynos;

        private double _Mnozstvi;

        private DS_Polozka _Polozka;

        /// <summary>
        /// XPO creates and loads persistent objects through this Session constructor, so it must
        /// stay even though it adds nothing.
        /// </summary>
        public DS_PohybProduktu(Session session)
            : base(session)


        {

        }
        /// <summary>
        /// Each alias getter passes its own property name, the member whose PersistentAlias
        /// expression gets evaluated. Renaming a property therefore means renaming that string as
        /// well.
        /// </summary>
        [AXBindable("Datum")]
        [PersistentAlias("Datum.Datum")]
        public DateTime Datum_Datum { get { return this.AXEvaluateAlias<DateTime>("Datum_Datum", true, false); } }

        /// <summary>
        /// Year and month come from the KalendarniRok and KalendarniMesic objects of the date
        /// record, not from the DateTime value itself.
        /// </summary>
        [AXBindable("Rok")]
        [PersistentAlias("Datum.KalendarniRok.Rok")]
        public int Datum_KalendarniRok_Rok { get { return this.AXEvaluateAlias<int>("Datum_KalendarniRok_Rok", true, false); } }

        [AXBindable("Měsíc")]
        [PersistentAlias("Datum.KalendarniMesic.Mesic")]
        public int Datum_KalendarniMesic_Mesic { get { return this.AXEvaluateAlias<int>("Datum_KalendarniMesic_Mesic", true, false); } }

        [AXBindable("Rok průběžný")]
        [PersistentAlias("Datum.RokPrubezny")]
        public int Datum_RokPrubezny { get { return this.AXEvaluateAlias<int>("Datum_RokPrubezny", true, false); } }

        [AXBindable("Datum")]
        public DS_Datum Datum { get => GetMemberValue(ref _Datum); set => SetMemberValue(value, ref _Datum); }

        /// <summary>
        /// Three aliases climb the category tree: the item's own Kategorie is labelled Podkategorie
        /// 2, its Kategorie1 parent Podkategorie, and that parent's Kategorie0 Kategorie.
        /// </summary>
        [AXBindable("Podkategorie 2")]
        [PersistentAlias("Polozka.Kategorie.Nazev")]
        public string Polozka_Kategorie_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Kategorie_Nazev", true, false); } }

        [AXBindable("Podkategorie")]
        [PersistentAlias("Polozka.Kategorie.Kategorie1.Nazev")]
        public string Polozka_Kategorie_Kategorie1_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Kategorie_Kategorie1_Nazev", true, false); } }

        [AXBindable("Kategorie")]
        [PersistentAlias("Polozka.Kategorie.Kategorie1.Kategorie0.Nazev")]
        public string Polozka_Kategorie_Kategorie1_Kategorie0_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Kategorie_Kategorie1_Kategorie0_Nazev", true, false); } }

        [AXBindable("Produkt")]
        [PersistentAlias("Polozka.Nazev")]
        public string Polozka_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Nazev", true, false); } }

        /// <summary>
        /// The item code is the item's string member also named Polozka, hence the doubled name.
        /// </summary>
        [AXBindable("Produkt kód")]
        [PersistentAlias("Polozka.Polozka")]
        public string Polozka_Polozka { get { return this.AXEvaluateAlias<string>("Polozka_Polozka", true, false); } }

        [AXBindable("Dodavatel")]
        [PersistentAlias("Polozka.Dodavatel.Nazev")]
        public string Polozka_Dodavatel_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Dodavatel_Nazev", true, false); } }

        [AXBindable("MS")]
        [PersistentAlias("Polozka.MaterialovaSkupina.Nazev")]
        public string Polozka_MaterialovaSkupina_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_MaterialovaSkupina_Nazev", true, false); } }

        [AXBindable("Typ")]
        [PersistentAlias("Polozka.Typ1.Nazev")]
        public string Polozka_Typ1_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Typ1_Nazev", true, false); } }

        [AXBindable("Výrobce")]
        [PersistentAlias("Polozka.Vyrobce.Nazev")]
        public string Polozka_Vyrobce_Nazev { get { return this.AXEvaluateAlias<string>("Polozka_Vyrobce_Nazev", true, false); } }

        /// <summary>
        /// Every Polozka_ alias above reads through this reference.
        /// </summary>
        [AXBindable("Položka")]
        public DS_Polozka Polozka { get => GetMemberValue(ref _Polozka); set => SetMemberValue(value, ref _Polozka); }

        [AXBindable("Pobočka")]
        [PersistentAlias("Pobocka.Nazev")]
        public string Pobocka_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Nazev", true, false); } }

        /// <summary>
        /// The property is named Firma but returns the firm's name string, so the alias key passed
        /// is "Firma".
        /// </summary>
        [AXBindable("Firma")]
        [PersistentAlias("Pobocka.Firma.Nazev")]
        public string Firma { get { return this.AXEvaluateAlias<string>("Firma", true, false); } }
        [AXBindable("Firma oid")]
        [PersistentAlias("Pobocka.Firma.Oid")]
        public string PobockaFirmaOid { get { return this.AXEvaluateAlias<string>("PobockaFirmaOid", true, false); } }

        /// <summary>
        /// The firm-level columns from here to PSČ read Pobocka.Firma. The Pobočka-prefixed columns
        /// further down read the branch's own fields, so the two sets can differ for one record.
        /// </summary>
        [AXBindable("Ičo")]
        [PersistentAlias("Pobocka.Firma.Ico")]
        public string Pobocka_Firma_Ico { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_Ico", true, false); } }

        [AXBindable("Obec")]
        [PersistentAlias("Pobocka.Firma.Obec")]
        public string Pobocka_Firma_Obec { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_Obec", true, false); } }

        [AXBindable("Okres")]
        [PersistentAlias("Pobocka.Firma.Okres.Nazev")]
        public string Pobocka_Firma_Okres_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_Okres_Nazev", true, false); } }

        [AXBindable("Kraj")]
        [PersistentAlias("Pobocka.Firma.Okres.Kraj.Nazev")]
        public string Pobocka_Firma_Okres_Kraj_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_Okres_Kraj_Nazev", true, false); } }

        [AXBindable("Země")]
        [PersistentAlias("Pobocka.Firma.Zeme.Nazev")]
        public string Pobocka_Firma_Zeme_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_Zeme_Nazev", true, false); } }

        [AXBindable("PSČ")]
        [PersistentAlias("Pobocka.Firma.psc")]
        public string Pobocka_Firma_psc { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_psc", true, false); } }

        [AXBindable("Pobočka PSČ")]
        [PersistentAlias("Pobocka.psc")]
        public string Pobocka_psc { get { return this.AXEvaluateAlias<string>("Pobocka_psc", true, false); } }

        [AXBindable("Pobočka obec")]
        [PersistentAlias("Pobocka.Obec")]
        public string Pobocka_Obec { get { return this.AXEvaluateAlias<string>("Pobocka_Obec", true, false); } }

        [AXBindable("Pobočka okres")]
        [PersistentAlias("Pobocka.Okres.Nazev")]
        public string Pobocka_Okres_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Okres_Nazev", true, false); } }

        [AXBindable("Pobočka kraj")]
        [PersistentAlias("Pobocka.Okres.Kraj.Nazev")]
        public string Pobocka_Okres_Kraj_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Okres_Kraj_Nazev", true, false); } }

        [AXBindable("Pobočka země")]
        [PersistentAlias("Pobocka.Zeme.Nazev")]
        public string Pobocka_Zeme_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Zeme_Nazev", true, false); } }

        [AXBindable("Firma typ")]
        [PersistentAlias("Pobocka.Firma.TypFirmy.Nazev")]
        public string Pobocka_Firma_TypFirmy_Nazev { get { return this.AXEvaluateAlias<string>("Pobocka_Firma_TypFirmy_Nazev", true, false); } }

        /// <summary>
        /// Every Pobocka_ alias and the Firma aliases above depend on this reference.
        /// </summary>
        [AXBindable("Pobočka")]
        public DS_PobockaFirmy Pobocka { get => GetMemberValue(ref _Pobocka); set => SetMemberValue(value, ref _Pobocka); }

        [AXBindable("Sklad")]
        [PersistentAlias("Sklad.Nazev")]
        public string Sklad_Nazev { get { return this.AXEvaluateAlias<string>("Sklad_Nazev", true, false); } }

        [AXBindable("Sklad kód")]
        [PersistentAlias("Sklad.Kod")]
        public string Sklad_Kod { get { return this.AXEvaluateAlias<string>("Sklad_Kod", true, false); } }

        [AXBindable("Sklad")]
        public DS_Sklad Sklad { get => GetMemberValue(ref _Sklad); set => SetMemberValue(value, ref _Sklad); }

        [AXBindable("DP")]
        [PersistentAlias("DruhPohybu.Nazev")]
        public string DruhPohybu_Nazev { get { return this.AXEvaluateAlias<string>("DruhPohybu_Nazev", true, false); } }

        [AXBindable("Druh pohybu")]
        public DS_DruhPohybu DruhPohybu { get => GetMemberValue(ref _DruhPohybu); set => SetMemberValue(value, ref _DruhPohybu); }

        /// <summary>
        /// Quantity is a double, while both amounts are decimal.
        /// </summary>
        [AXBindable("Množství")]
        public double Mnozstvi { get => GetMemberValue(ref _Mnozstvi); set => SetMemberValue(value, ref _Mnozstvi); }

        /// <summary>
        /// Displayed as Částka and stored in _CastkaVynos. It is the minuend of MarzeCastka.
        /// </summary>
        [AXBindable("Částka")]
        public decimal Castka { get => GetMemberValue(ref _CastkaVynos); set => SetMemberValue(value, ref _CastkaVynos); }

        /// <summary>
        /// Stored in _CastkaNaklad. It is the subtrahend of MarzeCastka and the base of
        /// PrirazkaProcenta.
        /// </summary>
        [AXBindable("Částka sklad")]
        public decimal CastkaSklad { get => GetMemberValue(ref _CastkaNaklad); set => SetMemberValue(value, ref _CastkaNaklad); }

        /// <summary>
        /// Example: Castka 120 and CastkaSklad 100 give 20. The result is negative when CastkaSklad
        /// exceeds Castka. Convert.ToDecimal turns a null evaluation result into 0.
        /// </summary>
        [PersistentAlias("Castka-CastkaSklad")]
        [AXBindable("Marže částka")]
        public decimal MarzeCastka { get { return Convert.ToDecimal(this.EvaluateAlias("MarzeCastka")); } }

        /// <summary>
        /// Markup is computed on CastkaSklad. With the example above, 20/100*100 gives 20.00, shown
        /// by the mask as "20.00 %". When CastkaSklad is 0, Iif returns 0 instead of dividing.
        /// </summary>
        [PersistentAlias("Iif(CastkaSklad=0,0,Round(MarzeCastka/CastkaSklad*100,2))")]
        [AXBindable("Přirážka %", Mask = "##0.00 '%'")]
        public decimal PrirazkaProcenta { get { return Convert.ToDecimal(this.EvaluateAlias("PrirazkaProcenta")); } }

        /// <summary>
        /// Margin is computed on Castka. With the example above, 20/120*100 = 16.666… is rounded to
        /// 16.67. When Castka is 0, the result is 0.
        /// </summary>
        [PersistentAlias("Iif(Castka=0,0,Round(MarzeCastka/Castka*100,2))")]
        [AXBindable("Marže %", Mask = "##0.00 '%'")]
        public decimal MarzeProcenta { get { return Convert.ToDecimal(this.EvaluateAlias("MarzeProcenta")); } }

        [AXBindable("Středisko")]
        [PersistentAlias("Stredisko.Nazev")]
        public string Stredisko_Nazev { get { return this.AXEvaluateAlias<string>("Stredisko_Nazev", true, false); } }

        [AXBindable("Středisko")]
        public DS_Stredisko Stredisko { get => GetMemberValue(ref _Stredisko); set => SetMemberValue(value, ref _Stredisko); }

        [AXBindable("Činnost")]
        [PersistentAlias("Cinnost.Nazev")]
        public string Cinnost_Nazev { get { return this.AXEvaluateAlias<string>("Cinnost_Nazev", true, false); } }

        [AXBindable("Činnost")]
        public DS_Cinnost Cinnost { get => GetMemberValue(ref _Cinnost); set => SetMemberValue(value, ref _Cinnost); }

        [AXBindable("Stroj název")]
        [PersistentAlias("Stroj.Nazev")]
        public string Stroj_Nazev { get { return this.AXEvaluateAlias<string>("Stroj_Nazev", true, false); } }

        /// <summary>
        /// The code column carries the caption Stroj, the same caption as the reference property
        /// below. The name uses Stroj název.
        /// </summary>
        [AXBindable("Stroj")]
        [PersistentAlias("Stroj.Kod")]
        public string Stroj_Kod { get { return this.AXEvaluateAlias<string>("Stroj_Kod", true, false); } }

        [AXBindable("Stroj")]
        public DS_Stroj Stroj { get => GetMemberValue(ref _Stroj); set => SetMemberValue(value, ref _Stroj); }

        /// <summary>
        /// Plain stored string with no alias or index.
        /// </summary>
        [AXBindable("Doklad")]
        public string Doklad { get => GetMemberValue(ref _Doklad); set => SetMemberValue(value, ref _Doklad); }

        [AXBindable("OZ")]
        [PersistentAlias("ObchodniZastupce.Nazev")]
        public string ObchodniZastupce_Nazev { get { return this.AXEvaluateAlias<string>("ObchodniZastupce_Nazev", true, false); } }

        [AXBindable("ObchodniZastupce")]
        public DS_ObchodniZastupce ObchodniZastupce { get => GetMemberValue(ref _ObchodniZastupce); set => SetMemberValue(value, ref _ObchodniZastupce); }
        public override bool GenerujeGUID => false;

    }

}
