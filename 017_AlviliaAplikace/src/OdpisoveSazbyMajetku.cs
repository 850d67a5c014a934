/*
 * Stores depreciation rates as a code-list row for a calendar year and a depreciation group. It
 * holds the period in years, first-year and further-year values for straight and accelerated
 * depreciation, the same pair for revalued assets, and a first-year increase. Every property reads
 * and writes through the base GetMemberValue and SetMemberValue, passing its own name and backing
 * field. Nothing here checks ranges or uniqueness, so values are stored as entered.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Odpisoe sazby 
    /// </summary>
    [DataInfo("Odpisové sazby majetku")]
    [Ciselnik()]
    public class OdpisoveSazbyMajetku : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public OdpisoveSazbyMajetku(Session session) 
            : base(session) { }

        /// <summary>
        /// A plain integer year with no link to an accounting-year object here.
        /// </summary>
        private int _KalendarniRok;
        [AXBindable("Kalendářní rok")]
        public int KalendarniRok
        {
            get { return GetMemberValue<int>("KalendarniRok", ref this._KalendarniRok); }
            set { SetMemberValue<int>("KalendarniRok",value, ref this._KalendarniRok); }
        }

        /// <summary>
        /// Reference to an OdpisovaSkupinaMajetku row. It may be null, which DejKratkyPopis
        /// handles.
        /// </summary>
        private OdpisovaSkupinaMajetku _Skupina;
        [AXBindable("Skupina")]
        public OdpisovaSkupinaMajetku Skupina
        {
            get { return GetMemberValue<OdpisovaSkupinaMajetku>("Skupina", ref this._Skupina); }
            set { SetMemberValue<OdpisovaSkupinaMajetku>("Skupina",value, ref this._Skupina); }
        }

        /// <summary>
        /// Whole years only.
        /// </summary>
        private int _DobaLet;
        [AXBindable("Doba let")]
        public int DobaLet
        {
            get { return GetMemberValue<int>("DobaLet", ref this._DobaLet); }
            set { SetMemberValue<int>("DobaLet",value, ref this._DobaLet); }
        }

        /// <summary>
        /// Rates are decimals with no rounding or range applied in this class. Straight and
        /// accelerated values always come in pairs.
        /// </summary>
        private decimal _PrvniRokRovnomerne;
        [AXBindable("První rok rovnoměrně")]
        public decimal PrvniRokRovnomerne
        {
            get { return GetMemberValue<decimal>("PrvniRokRovnomerne", ref this._PrvniRokRovnomerne); }
            set { SetMemberValue<decimal>("PrvniRokRovnomerne",value, ref this._PrvniRokRovnomerne); }
        }

        private decimal _PrvniRokZrychlene;
        [AXBindable("První rok zrychleně")]
        public decimal PrvniRokZrychlene
        {
            get { return GetMemberValue<decimal>("PrvniRokZrychlene", ref this._PrvniRokZrychlene); }
            set { SetMemberValue<decimal>("PrvniRokZrychlene",value, ref this._PrvniRokZrychlene); }
        }

        private decimal _DalsiRokyRovnomerne;
        [AXBindable("Další roky rovnoměrně")]
        public decimal DalsiRokyRovnomerne
        {
            get { return GetMemberValue<decimal>("DalsiRokyRovnomerne", ref this._DalsiRokyRovnomerne); }
            set { SetMemberValue<decimal>("DalsiRokyRovnomerne",value, ref this._DalsiRokyRovnomerne); }
        }

        private decimal _DalsiRokyZrychlene;
        [AXBindable("Další roky zrychleně")]
        public decimal DalsiRokyZrychlene
        {
            get { return GetMemberValue<decimal>("DalsiRokyZrychlene", ref this._DalsiRokyZrychlene); }
            set { SetMemberValue<decimal>("DalsiRokyZrychlene",value, ref this._DalsiRokyZrychlene); }
        }

        /// <summary>
        /// This property is spelled Zhodnocenyrovnomerne with a lower-case r, and the same spelling
        /// is passed as the member name.
        /// </summary>
        private decimal _Zhodnocenyrovnomerne;
        [AXBindable("Zhodnocený rovnoměrně")]
        public decimal Zhodnocenyrovnomerne
        {
            get { return GetMemberValue<decimal>("Zhodnocenyrovnomerne", ref this._Zhodnocenyrovnomerne); }
            set { SetMemberValue<decimal>("Zhodnocenyrovnomerne",value, ref this._Zhodnocenyrovnomerne); }
        }

        private decimal _ZhodnocenyZrychlene;
        [AXBindable("Zhodnocený zrychleně")]
        public decimal ZhodnocenyZrychlene
        {
            get { return GetMemberValue<decimal>("ZhodnocenyZrychlene", ref this._ZhodnocenyZrychlene); }
            set { SetMemberValue<decimal>("ZhodnocenyZrychlene",value, ref this._ZhodnocenyZrychlene); }
        }

        /// <summary>
        /// Only a first-year increase is stored; this class has no further-year counterpart.
        /// </summary>
        private decimal _ZvyseniPrvniRok;
        [AXBindable("Zvýšení první rok")]
        public decimal ZvyseniPrvniRok
        {
            get { return GetMemberValue<decimal>("ZvyseniPrvniRok", ref this._ZvyseniPrvniRok); }
            set { SetMemberValue<decimal>("ZvyseniPrvniRok",value, ref this._ZvyseniPrvniRok); }
        }


        public override string DejKratkyPopis()
        {
            // Gives the year and the group code separated by one space. With no group, the text
            // ends in that trailing space.
            return $"{this.KalendarniRok} {Skupina?.Kod}";
        }
    }
}
