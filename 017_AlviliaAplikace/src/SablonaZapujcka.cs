/*
 * A document template for a loan. It holds Cenik references, cash-document print and display
 * switches, flags for the handover protocol and internal loans, two series codes and a collection
 * of SablonaRadekZapujcky lines. Properties use two storage styles: some keep a private field
 * passed by reference to GetMemberValue and SetMemberValue, while the rest have no field and call
 * GetMemberValue<T>(name) and SetMemberValue(value, name). Radky pairs with
 * SablonaRadekZapujcky.Sablona through their shared association name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona zápůjčky")]
    public class SablonaZapujcka : SablonaDokladu
    {
        private bool _PredaniSProtokolem;
        private bool _JeVnitroZapujcka;
        private string _KodRadyDLHodnota;
        private string _KodRadyProdejkaHodnota;

        public SablonaZapujcka(Session session) : base(session) { }

        #region properties
        [AXBindable("Cenik akce")]
        public Cenik CenikAkceHodnota
        {
            // In the fieldless style the setter takes the value first and the name second, whereas
            // the field-backed calls take the name first, then the value and then the field, so
            // the argument order differs between the two styles.
            get { return GetMemberValue<Cenik>(nameof(CenikAkceHodnota)); }
            set { SetMemberValue(value, nameof(CenikAkceHodnota)); }
        }

        [AXBindable("Cenik prodej")]
        public Cenik CenikProdejHodnota
        {
            get { return GetMemberValue<Cenik>(nameof(CenikProdejHodnota)); }
            set { SetMemberValue(value, nameof(CenikProdejHodnota)); }
        }

        [AXBindable("Ukládat bez dialogu vrácení ")]
        public bool PujcovnaUkladaniBezDialoguVraceni
        {
            get => GetMemberValue<bool>(nameof(PujcovnaUkladaniBezDialoguVraceni));
            set => SetMemberValue<bool>(value, nameof(PujcovnaUkladaniBezDialoguVraceni));
        }

        [AXBindable("S protokolem předání")]
		public bool PredaniSProtokolem
		{
			get => GetMemberValue(nameof(PredaniSProtokolem), ref _PredaniSProtokolem);
			set => SetMemberValue(nameof(PredaniSProtokolem), value, ref _PredaniSProtokolem);
		}

        [AXBindable("Automaticky otevřít předávácí protokol")]
        public bool ProtokolPredanPoUlozeni
        {
            get => GetMemberValue<bool>(nameof(ProtokolPredanPoUlozeni));
            set => SetMemberValue<bool>(value, nameof(ProtokolPredanPoUlozeni));
        }

        /// <summary>
        /// The four cash-document print and display switches are independent bools that default to
        /// false. Their identifiers contain an accented í, and nameof passes that exact spelling to
        /// the base class, so renaming one changes the name handed over.
        /// </summary>
        [AXBindable("Tisk pokladního dokladu při příjmu jistiny")]
        public bool VytisknoutPokladníDokladPrijemJistiny
        {
            get => GetMemberValue<bool>(nameof(VytisknoutPokladníDokladPrijemJistiny));
            set => SetMemberValue(value, nameof(VytisknoutPokladníDokladPrijemJistiny));
        }

        [AXBindable("Zobrazit pokladní doklad při příjmu jistiny")]
        public bool ZobrazitPokladníDokladPrijemJistiny
        {
            get => GetMemberValue<bool>(nameof(ZobrazitPokladníDokladPrijemJistiny));
            set => SetMemberValue(value, nameof(ZobrazitPokladníDokladPrijemJistiny));
        }

        [AXBindable("Tisk pokladního dokladu při vrácení jistiny")]
        public bool VytisknoutPokladníDokladVratkaJistiny
        {
            get => GetMemberValue<bool>(nameof(VytisknoutPokladníDokladVratkaJistiny));
            set => SetMemberValue(value, nameof(VytisknoutPokladníDokladVratkaJistiny));
        }

        [AXBindable("Zobrazit pokladní doklad při vrácení jistiny")]
        public bool ZobrazitPokladníDokladVratkaJistiny
        {
            get => GetMemberValue<bool>(nameof(ZobrazitPokladníDokladVratkaJistiny));
            set => SetMemberValue(value, nameof(ZobrazitPokladníDokladVratkaJistiny));
        }

        /// <summary>
        /// JeVnitroZapujcka and PredaniSProtokolem keep backing fields, while
        /// ProtokolPredanPoUlozeni does not, and nothing here links opening the protocol to
        /// PredaniSProtokolem being set.
        /// </summary>
        [AXBindable("Je vnitrozápůjčka?")]
        public bool JeVnitroZapujcka
        {
            get => GetMemberValue(nameof(JeVnitroZapujcka), ref _JeVnitroZapujcka);
            set => SetMemberValue(nameof(JeVnitroZapujcka), value, ref _JeVnitroZapujcka);
        }

        /// <summary>
        /// Both series codes are plain strings with no check, so a null or empty value is stored as
        /// given.
        /// </summary>
        [AXBindable("Kód řady DL")]
        public string KodRadyDLHodnota
        {
            get => GetMemberValue(nameof(KodRadyDLHodnota), ref _KodRadyDLHodnota);
            set => SetMemberValue(nameof(KodRadyDLHodnota), value, ref _KodRadyDLHodnota);
        }

        [AXBindable("Kód řady Přímý prodej")]
        public string KodRadyProdejkaHodnota
        {
            get => GetMemberValue(nameof(KodRadyProdejkaHodnota), ref _KodRadyProdejkaHodnota);
            set => SetMemberValue(nameof(KodRadyProdejkaHodnota), value, ref _KodRadyProdejkaHodnota);
        }

        /// <summary>
        /// This association name must match the one on SablonaRadekZapujcky.Sablona character for
        /// character. Radky itself is read-only and changes only as lines are added to or removed
        /// from it.
        /// </summary>
        [Association("SablonaZapujcky-RadkySablonyZapujcky"), AXBindable("Řádky"), PevnaVazba]
        public XPCollection<SablonaRadekZapujcky> Radky => GetCollection<SablonaRadekZapujcky>(nameof(Radky));
        #endregion
    }
}
