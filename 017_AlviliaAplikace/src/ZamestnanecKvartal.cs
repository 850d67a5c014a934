/*
 * Stores per-employee figures for one Rok and one Kvartal: days, hours, a base amount, premiums
 * for later quarters, half-year and yearly premiums, and averages. It is a plain persisted record.
 * Every property reads and writes through the base member-value helpers under a key equal to the
 * property name. Nothing here computes the averages or checks them against the amounts, and
 * neither Rok nor Kvartal is range-checked, so any int is accepted. It is linked to Zamestnanec
 * through a named XPO association.
 */
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec kvartál"), Mzdy]
    public class ZamestnanecKvartal : DatovyObjekt
    {
     
        private Zamestnanec _Zamestnanec;

        /// <summary>
        /// The association name must match the collection on the Zamestnanec side.
        /// </summary>
        [Association("Zamestnanec-KvartalniUdaje")]
        [AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get{ return this.GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec); }
            set{ this.SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec); }
        }

        private int _Rok;

        [AXBindable("Rok")]
        public int Rok
        {
            get{ return this.GetMemberValue<int>("Rok", ref _Rok); }
            set{ this.SetMemberValue<int>("Rok", value, ref _Rok); }
        }
       
        /// <summary>
        /// An int with no bounds enforced here. Which values count as valid quarters is up to the
        /// code that fills the record.
        /// </summary>
        private int _Kvartal;

        [AXBindable("Čtvrtletí")]
        public int Kvartal
        {
            get { return this.GetMemberValue<int>("Kvartal", ref _Kvartal); }
            set { this.SetMemberValue<int>("Kvartal", value, ref _Kvartal); }
        }

        /// <summary>
        /// Decimal, so fractional days such as half days can be stored.
        /// </summary>
        private decimal _Dny;

        [AXBindable("Dny")]
        public decimal Dny
        {
            get { return this.GetMemberValue<decimal>("Dny", ref _Dny); }
            set { this.SetMemberValue<decimal>("Dny", value, ref _Dny); }
        }
       
        private decimal _Hodiny;

        [AXBindable("Hodiny")]
        public decimal Hodiny
        {
            get { return this.GetMemberValue<decimal>("Hodiny", ref _Hodiny); }
            set { this.SetMemberValue<decimal>("Hodiny", value, ref _Hodiny); }
        }

        private decimal _Castka;

        [AXBindable("Castka")]
        public decimal Castka
        {
            get{ return this.GetMemberValue<decimal>("Castka", ref _Castka); }
            set{ this.SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }

        /// <summary>
        /// The digit in each name is one higher than the offset in its label: Castka2q is "+1kv",
        /// Castka3q is "+2kv" and Castka4q is "+3kv".
        /// </summary>
        private decimal _Castka2q;

        [AXBindable("Prémie +1kv")]
        public decimal Castka2q
        {
            get{ return this.GetMemberValue<decimal>("Castka2q", ref _Castka2q); }
            set{ this.SetMemberValue<decimal>("Castka2q", value, ref _Castka2q); }
        }

        private decimal _Castka3q;

        [AXBindable("Prémie +2kv")]
        public decimal Castka3q
        {
            get{ return this.GetMemberValue<decimal>("Castka3q", ref _Castka3q); }
            set{ this.SetMemberValue<decimal>("Castka3q", value, ref _Castka3q); }
        }

        private decimal _Castka4q;

        [AXBindable("Prémie +3kv")]
        public decimal Castka4q
        {
            get{ return this.GetMemberValue<decimal>("Castka4q", ref _Castka4q); }
            set{ this.SetMemberValue<decimal>("Castka4q", value, ref _Castka4q); }
        }

        private decimal _PremiePololetni;

        [AXBindable("Prémie pololetní")]
        public decimal PremiePololetni
        {
            get{ return this.GetMemberValue<decimal>("PremiePololetni", ref _PremiePololetni); }
            set{ this.SetMemberValue<decimal>("PremiePololetni", value, ref _PremiePololetni); }
        }

        private decimal _PremieRocni;

        [AXBindable("Prémie roční")]
        public decimal PremieRocni
        {
            get{ return this.GetMemberValue<decimal>("PremieRocni", ref _PremieRocni); }
            set{ this.SetMemberValue<decimal>("PremieRocni", value, ref _PremieRocni); }
        }

        /// <summary>
        /// Stored values only. Updating Castka, Hodiny or Dny does not recalculate PrumerHod,
        /// PravdepodobnyHodVydelek or PrumerDen.
        /// </summary>
        private decimal _PrumerHod;

        [AXBindable("Hodinový průměr")]
        public decimal PrumerHod
        {
            get{ return this.GetMemberValue<decimal>("PrumerHod", ref _PrumerHod); }
            set{ this.SetMemberValue<decimal>("PrumerHod", value, ref _PrumerHod); }
        }

        private decimal _PravdepodobnyVydelek;

        [AXBindable("Pravděpod. hod. výdělek")]
        public decimal PravdepodobnyHodVydelek
        {
            // The member key is the property name "PravdepodobnyHodVydelek", not the backing
            // field's shorter name, so renaming the field does not change the key.
            get{ return this.GetMemberValue<decimal>("PravdepodobnyHodVydelek", ref _PravdepodobnyVydelek); }
            set{ this.SetMemberValue<decimal>("PravdepodobnyHodVydelek", value, ref _PravdepodobnyVydelek); }
        }

        private decimal _PrumerDen;

        [AXBindable("Denní průměr")]
        public decimal PrumerDen
        {
            get{ return this.GetMemberValue<decimal>("PrumerDen", ref _PrumerDen); }
            set{ this.SetMemberValue<decimal>("PrumerDen", value, ref _PrumerDen); }
        }

        /// <summary>
        /// Returns false for every instance, as in the other record types that override this flag.
        /// </summary>
        public override bool GenerujeGUID
        {
            get{ return false;  }
        }

        public ZamestnanecKvartal(Session session) : base(session)
        {
            
        }
    }
}
