/*
 * Defines an XPO-backed line of a rental acquisition document. Each line holds its number and
 * kind, the goods product with quantity and purchase price, several target stores with transfer
 * dates, the rental product and series, and links to four product movements. Two computed
 * properties look up the goods product's selling price in the header's price list to update, then
 * derive a sale margin from it and the line's price. A companion rights class returns a different
 * right for a line once its transfer movement carries a reference string to a primary document.
 * Keyword objects and a short description combine header and product data.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Patří do dokladu typu <see cref="PorizeniPujcovna" />.
    /// </summary>
    [DataInfo("Řádek převodky půjčovny")]
    public class RadekPorizeniPujcovny : DatovyObjekt
    {
        /// <summary>
        /// Backing field for the many-to-one end of the association named below, which links this
        /// line to its header document.
        /// </summary>
        private PorizeniPujcovna _Hlavicka;
        /// <summary>
        /// Pokud je dohráno v dokladu, je zde toto.
        /// </summary>
        [Association("Pujcovna-RadkyPujcovny")]
        [AXBindable("Hlavicka")]
        public PorizeniPujcovna Hlavicka { get { return GetMemberValue<PorizeniPujcovna>(nameof(Hlavicka), ref _Hlavicka); } set { SetMemberValue<PorizeniPujcovna>(nameof(Hlavicka), value, ref _Hlavicka); } }

        private int _CisloRadku;
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku { get { return GetMemberValue(nameof(CisloRadku), ref _CisloRadku); } set { SetMemberValue(nameof(CisloRadku), value, ref _CisloRadku); } }

        private DruhPorizeniPujcovnyEnum _Druh;
        [AXBindable("Druh")]
        public DruhPorizeniPujcovnyEnum Druh { get { return GetMemberValue(nameof(Druh), ref _Druh); } set { SetMemberValue(nameof(Druh), value, ref _Druh); } }

        private bool _JePrijemZbozi;
        [AXBindable("Nákup na centrální sklad zboží?", ShortDisplayName = "Nákup?")]
        public bool JePrijemZbozi { get { return GetMemberValue(nameof(JePrijemZbozi), ref _JePrijemZbozi); } set { SetMemberValue(nameof(JePrijemZbozi), value, ref _JePrijemZbozi); } }

        private Produkt _ProduktZbozi;
        [AXBindable("Produkt zboží")]
        public Produkt ProduktZbozi { get { return GetMemberValue(nameof(ProduktZbozi), ref _ProduktZbozi); } set { SetMemberValue(nameof(ProduktZbozi), value, ref _ProduktZbozi); } }

        private double _Mnozstvi;
        [AXBindable("Množství")]
        public double Mnozstvi { get { return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); } set { SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); } }

        private decimal _Cena;
        [AXBindable("Cena")]
        public decimal Cena { get { return GetMemberValue(nameof(Cena), ref _Cena); } set { SetMemberValue(nameof(Cena), value, ref _Cena); } }

        /// <summary>
        /// Cache for ProdejniCena, so repeated reads for the same product do not query the session
        /// again.
        /// </summary>
        private CenaProduktu _CenaKAktualizaci;
        [NonPersistent, AXCalculated("ProduktZbozi")]
        [AXBindable("Prodejní cena zbožíi")]
        public CenaProduktu ProdejniCena
        {
            // Returns null, and clears the cache, when the header, the header's price list to
            // update, or the goods product is missing. Otherwise it queries again only when
            // nothing is cached or the cached price belongs to a product with a different Oid.
            get
            {
                if (Hlavicka != null && Hlavicka.CenikKAktualizaci != null && ProduktZbozi != null)
                {
                    // The query runs through the header's Session and takes the first price of the
                    // header's price list for this product. It yields null when that list has no
                    // price for the product.
                    if (_CenaKAktualizaci == null ||
                        _CenaKAktualizaci.Produkt.Oid != ProduktZbozi.Oid)
                        _CenaKAktualizaci = ((PersistentBase)Hlavicka).Session.Query<CenaProduktu>().FirstOrDefault(x => x.CenikNaObdobi == Hlavicka.CenikKAktualizaci && x.Produkt.Oid == ProduktZbozi.Oid);
                }
                else
                    _CenaKAktualizaci = null;
                // The returned object is the cached instance, so two reads with the same product
                // give the same reference.
                return _CenaKAktualizaci;
            }
        }

        [NonPersistent, AXCalculated("ProduktZbozi", "Cena")]
        [AXBindable("Marže prodej")]
        public decimal ProdejniMarze
        {
            get
            {
                // Margin is the selling price without VAT as a percentage above the purchase
                // price, rounded to two decimals. For example, Cena 80 and CenaBezDph 100 give 100
                // * 100 / 80 - 100 = 25.
                decimal ret = 0;
                // A zero Cena would divide by zero, and a missing selling price leaves nothing to
                // compare, so both cases return 0. ProdejniCena is read twice here, and each read
                // goes through its cache check.
                if (Cena != 0 && ProdejniCena != null)
                {
                    ret = AXMath.Round(100 * ProdejniCena.CenaBezDph / Cena - 100, 2);
                }
                return ret;
            }

        }

        private Sklad _NaSklad;
        /// <summary>
        /// Na jaký sklad se přijímá.
        /// </summary>
        [AXBindable("Na sklad")]
        public Sklad NaSklad { get { return GetMemberValue(nameof(NaSklad), ref _NaSklad); } set { SetMemberValue(nameof(NaSklad), value, ref _NaSklad); } }

        private DateTime? _DatumPrevoduProdejna;
        [AXBindable("Datum převodu na prodejnu", ShortDisplayName = "Datum převodu")]
        public DateTime? DatumPrevoduProdejna { get { return GetMemberValue(nameof(DatumPrevoduProdejna), ref _DatumPrevoduProdejna); } set { SetMemberValue(nameof(DatumPrevoduProdejna), value, ref _DatumPrevoduProdejna); } }

        private Sklad _NaSkladProdejny;
        [AXBindable("Na sklad prodejny", ShortDisplayName = "Prodejna")]
        public Sklad NaSkladProdejny { get { return GetMemberValue(nameof(NaSkladProdejny), ref _NaSkladProdejny); } set { SetMemberValue(nameof(NaSkladProdejny), value, ref _NaSkladProdejny); } }

        private DateTime? _DatumPrevodPujcovna;
        [AXBindable("Datum převodu na půjčovnu", ShortDisplayName = "Datum převodu")]
        public DateTime? DatumPrevodPujcovna { get { return GetMemberValue(nameof(DatumPrevodPujcovna), ref _DatumPrevodPujcovna); } set { SetMemberValue(nameof(DatumPrevodPujcovna), value, ref _DatumPrevodPujcovna); } }

        private Sklad _NaSkladPujcovny;
        [AXBindable("Na sklad půjčovny", ShortDisplayName = "Půjčovna")]
        public Sklad NaSkladPujcovny { get { return GetMemberValue(nameof(NaSkladPujcovny), ref _NaSkladPujcovny); } set { SetMemberValue(nameof(NaSkladPujcovny), value, ref _NaSkladPujcovny); } }

        private DateTime? _DatumPrijmuPujcovna;
        [AXBindable("Datum příjmu na centrální sklad půjčovny", ShortDisplayName = "Datum příjmu")]
        public DateTime? DatumPrijmuPujcovna { get { return GetMemberValue(nameof(DatumPrijmuPujcovna), ref _DatumPrijmuPujcovna); } set { SetMemberValue(nameof(DatumPrijmuPujcovna), value, ref _DatumPrijmuPujcovna); } }

        private bool _JePrijemPujcovny;
        [AXBindable("Příjem produktu na centrální sklad půjčovny", ShortDisplayName = "Příjem?")]
        public bool JePrijemPujcovny { get { return GetMemberValue(nameof(JePrijemPujcovny), ref _JePrijemPujcovny); } set { SetMemberValue(nameof(JePrijemPujcovny), value, ref _JePrijemPujcovny); } }

        private Produkt _ProduktPujcovna;
        [AXBindable("Produkt půjčovny")]
        public Produkt ProduktPujcovna { get { return GetMemberValue(nameof(ProduktPujcovna), ref _ProduktPujcovna); } set { SetMemberValue(nameof(ProduktPujcovna), value, ref _ProduktPujcovna); } }

        private Serie _SeriePujcovna;
        [AXBindable("Série")]
        public Serie SeriePujcovna { get { return GetMemberValue(nameof(SeriePujcovna), ref _SeriePujcovna); } set { SetMemberValue(nameof(SeriePujcovna), value, ref _SeriePujcovna); } }

        /// <summary>
        /// Returns false in place of the base class setting for this type.
        /// </summary>
        public override bool GenerujeGUID { get => false; }
        private string _VyrobniCislo;
        /// <summary>
        /// Not persisted, so the serial number lives only on the in-memory object and is not stored
        /// with the row.
        /// </summary>
        [NonPersistent]
        [AXBindable("Výrobní číslo")]
        public string VyrobniCislo { get { return GetMemberValue(nameof(VyrobniCislo), ref _VyrobniCislo); } set { SetMemberValue(nameof(VyrobniCislo), value, ref _VyrobniCislo); } }
        

        private string _Poznamka;
        [AXBindable("Poznámka")]
        [Size(1024)]
        public string Poznamka { get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); } set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); } }

        private string _PopisPrevodka;
        [AXBindable("Popis do převodky")]
        public string PopisPrevodka { get { return GetMemberValue<string>(nameof(PopisPrevodka), ref _PopisPrevodka); } set { SetMemberValue(nameof(PopisPrevodka), value, ref _PopisPrevodka); } }

        private Prijemka _Prijemka;
        /// <summary>
        /// Not persisted, like VyrobniCislo. The receipt reference exists only on the loaded
        /// object.
        /// </summary>
        [AXBindable("Prijemka")]
        [NonPersistent]
        public Prijemka Prijemka { get { return GetMemberValue(nameof(Prijemka), ref _Prijemka); } set { SetMemberValue(nameof(Prijemka), value, ref _Prijemka); } }

        private PohybProduktu _PohybNakup;
        [AXBindable("Pohyb nákup")]
        public PohybProduktu PohybNakup { get { return GetMemberValue(nameof(PohybNakup), ref _PohybNakup); } set { SetMemberValue(nameof(PohybNakup), value, ref _PohybNakup); } }

        private PohybProduktu _PohybSpotreba;
        [AXBindable("Pohyb spotřeba")]
        public PohybProduktu PohybSpotreba { get { return GetMemberValue(nameof(PohybSpotreba), ref _PohybSpotreba); } set { SetMemberValue(nameof(PohybSpotreba), value, ref _PohybSpotreba); } }

        private PohybProduktu _PohybZarazeni;
        [AXBindable("Pohyb zařazení")]
        public PohybProduktu PohybZarazeni { get { return GetMemberValue(nameof(PohybZarazeni), ref _PohybZarazeni); } set { SetMemberValue(nameof(PohybZarazeni), value, ref _PohybZarazeni); } }
        
        /// <summary>
        /// Of the four movement links, only this one is read by RadekPorizeniPujcovnyRights to
        /// decide the right for the line.
        /// </summary>
        private PohybProduktu _PohybPrevod;
        [AXBindable("Pohyb převod")]
        public PohybProduktu PohybPrevod { get { return GetMemberValue(nameof(PohybPrevod), ref _PohybPrevod); } set { SetMemberValue(nameof(PohybPrevod), value, ref _PohybPrevod); } }
        


        /// <summary>
        /// Extends the list returned by the base call with both products, the series and the note,
        /// and returns that same list. Null values are added unfiltered, so callers may see null
        /// entries when a product, series or note is unset.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            List<object> objs = base.DejObjektyKlicovychSlov(detailni);
            
            objs.AddRange([
                        ProduktPujcovna,
                        ProduktZbozi,
                        SeriePujcovna,
                        Poznamka,
                    ]);
            return objs;
        }

        public RadekPorizeniPujcovny(Session session)
            : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Set after the base initialization, so this is the group index the object holds once
            // this method returns.
            base.ValidationGroupIndex = -101;
        }

        public override string DejKratkyPopis()
        {
            // Produces "header number/product code". A missing header or product yields an empty
            // part, for example "/ABC" for a line with no header.
            return string.Format("{0}/{1}", this.Hlavicka?.Cislo, this.ProduktZbozi?.Kod);
        }

    }

    /// <summary>
    /// Rights class tied to RadekPorizeniPujcovny through the proxy attribute. It computes the data
    /// right for each line instance.
    /// </summary>
    [AXProxy(typeof(RadekPorizeniPujcovny))]
    public class RadekPorizeniPujcovnyRights : PravaKDatum
    {
        public RadekPorizeniPujcovnyRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Only the data argument matters here; propertyName is ignored. A line whose transfer
        /// movement exists and has a non-null VazbaNaPrimovyDokladString gets RightEnum.Rd. Any
        /// other line, a line without a transfer movement, null data, or an object of another type
        /// gets RightEnum.Any.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object? data = null)
        {
            if (data is RadekPorizeniPujcovny item)
            {
                if(item.PohybPrevod != null && item.PohybPrevod.VazbaNaPrimovyDokladString != null)
                {
                    return RightEnum.Rd;
                }
            }
            return RightEnum.Any;
        }
    }
}
