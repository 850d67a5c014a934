/*
 * A persisted price-sheet record holding a name, a subject, a "CenikJine" price list, up to five
 * CenikZL price lists and owned collections of prices, discounts, packages and rows. The static
 * DejCenuPolozky resolves one product's price in each requested price list from the CenaZL rows of
 * a given sheet, preferring subject-specific prices over general ones. ValidaceZL watches the
 * non-persistent SubjektProCeny and, when it changes, asks every row to reload its price.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Zakázkový list")]
    public class ZakazkovyList : DatovyObjekt
    {
        public ZakazkovyList(Session session)
            : base(session)
        {
        }
        string _Nazev; [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }
        Subjekt _Subjekt; [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>("Subjekt", ref _Subjekt); }
            set { SetMemberValue<Subjekt>("Subjekt", value, ref _Subjekt); }
        }
        Cenik _CenikJine; [AXBindable("CenikJine")]
        public Cenik CenikJine
        {
            get { return GetMemberValue<Cenik>("CenikJine", ref _CenikJine); }
            set { SetMemberValue<Cenik>("CenikJine", value, ref _CenikJine); }
        }
        CenikZL _Cenik1; [AXBindable("Ceník 1")]
        public CenikZL Cenik1
        {
            get { return GetMemberValue<CenikZL>("Cenik1", ref _Cenik1); }
            set { SetMemberValue<CenikZL>("Cenik1", value, ref _Cenik1); }
        }
        CenikZL _Cenik2; [AXBindable("Ceník 2")]
        public CenikZL Cenik2
        {
            get { return GetMemberValue<CenikZL>("Cenik2", ref _Cenik2); }
            set { SetMemberValue<CenikZL>("Cenik2", value, ref _Cenik2); }
        }
        CenikZL _Cenik3; [AXBindable("Ceník 3")]
        public CenikZL Cenik3
        {
            get { return GetMemberValue<CenikZL>("Cenik3", ref _Cenik3); }
            set { SetMemberValue<CenikZL>("Cenik3", value, ref _Cenik3); }
        }
        CenikZL _Cenik4; [AXBindable("Ceník 4")]
        public CenikZL Cenik4
        {
            get { return GetMemberValue<CenikZL>("Cenik4", ref _Cenik4); }
            set { SetMemberValue<CenikZL>("Cenik4", value, ref _Cenik4); }
        }
        CenikZL _Cenik5; [AXBindable("Ceník 5")]
        public CenikZL Cenik5
        {
            get { return GetMemberValue<CenikZL>("Cenik5", ref _Cenik5); }
            set { SetMemberValue<CenikZL>("Cenik5", value, ref _Cenik5); }
        }
        /// <summary>
        /// Marked NonPersistent, so this value is not stored. ValidaceZL reacts to changes of it by
        /// reloading row prices.
        /// </summary>
        Subjekt _SubjektProCeny; [AXBindable("SubjektProCeny"), NonPersistent]
        public Subjekt SubjektProCeny
        {
            get { return GetMemberValue<Subjekt>("SubjektProCeny", ref _SubjektProCeny); }
            set { SetMemberValue<Subjekt>("SubjektProCeny", value, ref _SubjektProCeny); }
        }
        [AXBindable("Ceny"), PevnaVazba]
        [Association("ZakazkovyList-Ceny")]
        public XPCollection<CenaZL> Ceny
        {
            get { return GetCollection<CenaZL>("Ceny"); }
        }
        [AXBindable("Slevy"), PevnaVazba]
        [Association("ZakazkovyList-Slevy")]
        public XPCollection<SlevaZL> Slevy
        {
            get { return GetCollection<SlevaZL>("Slevy"); }
        }
        [AXBindable("Balíčky"), PevnaVazba]
        [Association("ZakazkovyList-Balicky")]
        public XPCollection<BalicekZL> Balicky
        {
            get { return GetCollection<BalicekZL>("Balicky"); }
        }
        /// <summary>
        /// Rebuilt on every read from the five slots in order, with empty slots skipped. With only
        /// Cenik1 and Cenik3 set, the array has two elements, so an index does not match the slot
        /// number.
        /// </summary>
        public CenikZL[] Ceniky
        {
            get
            {
                var list = new List<CenikZL>()
                { };

                if (Cenik1 != null)
                    list.Add(Cenik1);
                if (Cenik2 != null)
                    list.Add(Cenik2);
                if (Cenik3 != null)
                    list.Add(Cenik3);
                if (Cenik4 != null)
                    list.Add(Cenik4);
                if (Cenik5 != null)
                    list.Add(Cenik5);
                return list.ToArray();
            }
        }

        /// <summary>
        /// Returns the name, which may be null if none was set.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        [AXBindable("Řádky"), PevnaVazba]
        [Association("ZakazkovyList-Radky")]
        public XPCollection<RadekZL> Radky
        {
            get { return GetCollection<RadekZL>("Radky"); }
        }

        /// <summary>
        /// Returns one (price, isSubjectSpecific) tuple per entry of ceniky, in the same order. A
        /// null or empty ceniky gives an empty array without querying.
        /// </summary>
        public static Tuple<decimal, bool>[] DejCenuPolozky(ZakazkovyList zl,
            Produkt produkt, Subjekt subjekt, params CenikZL[] ceniky)
        {
            if (ceniky == null || !ceniky.Any())
                return new Tuple<decimal, bool>[0];
            var klice = ceniky.Select(x => x.Oid).ToList();
            // The null-conditional gives null when the logged-in user has no subject, so only
            // general prices or prices for the given subject can then match.
            var subjektstrediska = Uzivatel.PrihlasenehyUzivatel.Subjekt?.Oid;
            var subjektzakazky = subjekt?.Oid;

            // A single query loads every candidate for all requested lists: matching list, product
            // and sheet, and either no subject, the user's subject or the given subject. The loop
            // below only filters this in-memory list.
            var cenyVsech = zl.Session.Query<CenaZL>().Where(x =>
                klice.Contains(x.Cenik.Oid) && x.Produkt == produkt
                && x.ZakazkovyList == zl
                && (x.Subjekt == null || x.Subjekt.Oid == subjektstrediska || x.Subjekt.Oid == subjektzakazky)
                ).ToList();

            var res = new Tuple<decimal, bool>[ceniky.Length];

            for (int i = 0; i < ceniky.Length; i++)
            {
                // A list with no matching price yields (0, false), which cannot be told apart from
                // a stored price of zero.
                decimal cena = 0;
                bool jeSubjektova = false;
                // Orders candidates as: the given subject first (0), then the user's subject (1),
                // then general prices (2). If a list has a general price of 100 and a price of 90
                // for the given subject, the result is (90, true).
                var cena1 = cenyVsech.Where(x => x.Cenik?.Oid == ceniky[i].Oid)
                    .OrderBy(x => x.Subjekt == null ? 2 : (x.Subjekt.Oid == subjektzakazky ? 0 : 1)).FirstOrDefault();
                if (cena1 != null)
                {
                    cena = cena1.Cena;
                    jeSubjektova = cena1.Subjekt != null; //Subjekt cenik
                }
                res[i] = new Tuple<decimal, bool>(cena, jeSubjektova);
            }

            return res;
        }
    }

    [AXProxy(typeof(ZakazkovyList))]
    public class ValidaceZL : Validace<ZakazkovyList>
    {
        public ValidaceZL(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        /// <summary>
        /// Only SubjektProCeny is listed, so it is the only property this proxy checks.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string>(){
                     "SubjektProCeny"
                };
            }
        }

        /// <summary>
        /// Changes to any other property are ignored here. A new SubjektProCeny makes each row
        /// reload its price through NactiCenu.
        /// </summary>
        public override void OnChanged(ZakazkovyList data, IAXObjectChangedEventArgs e)
        {
            if (e.IsPropertyChanged("SubjektProCeny"))
            {
                foreach (var item in data.Radky)
                {
                    item.NactiCenu();
                }
            }
        }
    }
}
