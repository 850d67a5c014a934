/*
 * Code-list (Ciselnik) entry for a material group that bundles per-group settings for products.
 * These are a unique short code, a name, a unit, a system product kind, stock and revenue accounts
 * with a stock-account modification, a product code prefix and length, and flags. Every property
 * is a plain GetMemberValue/SetMemberValue pair keyed by the property name. The only logic is
 * DejKratkyPopis, which joins code and name for display.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace

{
    /// <summary>
    /// Materiálová skupina s defaultními hodnotami pro Produkty
    /// </summary>
    [DataInfo("Materiálová skupina")]
    [Ciselnik]
    public class MaterialovaSkupina : DatovyObjekt
    {
        /// <summary>
        /// Passes the XPO Session to the base class; no defaults are assigned here, so every field
        /// starts at its type's default.
        /// </summary>
        public MaterialovaSkupina(Session session) : base(session)
        {
        
        }

        private string _Kod;
        /// <summary>
        /// The unique index makes the database reject a second group with the same Kod. Size(5)
        /// limits the column to five characters.
        /// </summary>
        [DevExpress.Xpo.Indexed(Unique = true)]
        [Torravio.Framework.MainDisplay]
        [Torravio.Framework.AXBindable("MS")]
        [DevExpress.Xpo.Size(5)]
        public string Kod
        {
            get
            {
                return GetMemberValue("Kod", ref this._Kod);
            }
            set
            {
                SetMemberValue("Kod", value, ref this._Kod);
            }
        }
        private DalsiCleneniProduktu _DalsiCleneni;
        /// <summary>
        /// Reference to a DalsiCleneniProduktu. It has no Association attribute, so it is a plain
        /// reference.
        /// </summary>
        [AXBindable("Další členění")]
        public DalsiCleneniProduktu DalsiCleneni
        {
            get
            {
                return GetMemberValue("DalsiCleneni", ref this._DalsiCleneni);
            }
            set
            {
                SetMemberValue("DalsiCleneni", value, ref this._DalsiCleneni);
            }
        }

        private bool _Vychozi;
        /// <summary>
        /// Stored per group. This class has no logic that reads it or compares it across groups.
        /// </summary>
        [AXBindable("Vychozi")]
        public bool Vychozi
        {
            get
            {
                return GetMemberValue("Vychozi", ref this._Vychozi);
            }
            set
            {
                SetMemberValue("Vychozi", value, ref this._Vychozi);
            }
        }

        private Jednotka _Jednotka;
        [AXBindable("Jednotka")]
        public Jednotka Jednotka
        {
            get
            {
                return GetMemberValue("Jednotka", ref this._Jednotka);
            }
            set
            {
                SetMemberValue("Jednotka", value, ref this._Jednotka);
            }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get
            {
                return GetMemberValue("Nazev", ref this._Nazev);
            }
            set
            {
                SetMemberValue("Nazev", value, ref this._Nazev);
            }
        }

        private DruhProduktuEnum _SystemovyDruhProduktu;
        /// <summary>
        /// Enum property whose unset value is the enum member with numeric value 0.
        /// </summary>
        [AXBindable("DruhProduktu")]
        public DruhProduktuEnum SystemovyDruhProduktu
        {
            get
            {
                return GetMemberValue("SystemovyDruhProduktu", ref this._SystemovyDruhProduktu);
            }
            set
            {
                SetMemberValue("SystemovyDruhProduktu", value, ref this._SystemovyDruhProduktu);
            }
        }
        private Ucet _Ucet;
        /// <summary>
        /// Ucet and UcetVynos are two separate references to the same Ucet type, stored in separate
        /// columns.
        /// </summary>
        [AXBindable("Účet zásoby")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue("Ucet", ref this._Ucet);
            }
            set
            {
                SetMemberValue("Ucet", value, ref this._Ucet);
            }
        }

        private ModifikaceUctuZasobyEnum _ModifikaceUctuZasoby;
        /// <summary>
        /// Stored next to Ucet. This class does not apply the modification to Ucet itself.
        /// </summary>
        [AXBindable("Modifikace účtu zásoby")]
        public ModifikaceUctuZasobyEnum ModifikaceUctuZasoby
        {
            get
            {
                return GetMemberValue("ModifikaceUctuZasoby", ref this._ModifikaceUctuZasoby);
            }
            set
            {
                SetMemberValue("ModifikaceUctuZasoby", value, ref this._ModifikaceUctuZasoby);
            }
        }

        private Ucet _UcetVynos;
        [AXBindable("Účet výnosu")]
        public Ucet UcetVynos
        {
            get
            {
                return GetMemberValue("UcetVynos", ref this._UcetVynos);
            }
            set
            {
                SetMemberValue("UcetVynos", value, ref this._UcetVynos);
            }
        }
        /// <summary>
        /// The backing field is named _ProduktyPujcovny, but the key passed to the helpers is the
        /// property name JsouProduktyPujcovny, like every other accessor here.
        /// </summary>
        private bool _ProduktyPujcovny;
        [AXBindable("Produkty půjčovny?")]
        public bool JsouProduktyPujcovny
        {
            get
            {
                return GetMemberValue("JsouProduktyPujcovny", ref this._ProduktyPujcovny);
            }
            set
            {
                SetMemberValue("JsouProduktyPujcovny", value, ref this._ProduktyPujcovny);
            }
        }

        private string _PrefixKoduProduktu;
        /// <summary>
        /// Free-text prefix with no Size attribute. It is stored independently of
        /// DelkaKoduProduktu.
        /// </summary>
        [AXBindable("Prefix kodu produktu")]
        public string PrefixKoduProduktu
        {
            get
            {
                return GetMemberValue("PrefixKoduProduktu", ref this._PrefixKoduProduktu);
            }
            set
            {
                SetMemberValue("PrefixKoduProduktu", value, ref this._PrefixKoduProduktu);
            }
        }

        private int _DelkaKoduProduktu;
        /// <summary>
        /// An int that is 0 when never set. Nothing in this class relates it to the length of
        /// PrefixKoduProduktu.
        /// </summary>
        [AXBindable("Délka kódu produktu")]
        public int DelkaKoduProduktu
        {
            get
            {
                return GetMemberValue("DelkaKoduProduktu", ref this._DelkaKoduProduktu);
            }
            set
            {
                SetMemberValue("DelkaKoduProduktu", value, ref this._DelkaKoduProduktu);
            }
        }
        private bool _NeniIntrastat;
        /// <summary>
        /// Boolean that defaults to false, so a new group has NeniIntrastat false unless a caller
        /// sets it.
        /// </summary>
        [AXBindable("Není intrastat")]
        public bool NeniIntrastat
        {
            get
            {
                return GetMemberValue("NeniIntrastat", ref this._NeniIntrastat);
            }
            set
            {
                SetMemberValue("NeniIntrastat", value, ref this._NeniIntrastat);
            }
        }

        private Produkt _ProduktServis;
        /// <summary>
        /// Reference to a Produkt with no Association, so the Produkt keeps no collection of the
        /// groups that point to it.
        /// </summary>
        [AXBindable("ProduktServis")]
        public Produkt ProduktServis
        {
            get
            {
                return GetMemberValue("ProduktServis", ref this._ProduktServis);
            }
            set
            {
                SetMemberValue("ProduktServis", value, ref this._ProduktServis);
            }
        }

        /// <summary>
        /// Joins Kod and Nazev with one space, so Kod "MAT" and Nazev "Steel" give "MAT Steel".
        /// string.Format renders a null argument as empty text, so a null Nazev gives "MAT " with a
        /// trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);

        }
    }
}
