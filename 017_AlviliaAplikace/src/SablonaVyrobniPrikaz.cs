/*
 * A document template for a production order, built on SablonaDokladu, that adds two series-code
 * strings and three variant/value pairs for the component Sklad, Stredisko and Cinnost. Each pair
 * stores a VariantaDoplneniZSablonyEnum next to a referenced object. Every property passes its
 * backing field by reference to GetMemberValue and SetMemberValue under its nameof name. The class
 * holds settings only and has no logic of its own.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona výrobního příkazu")]
    public class SablonaVyrobniPrikaz : SablonaDokladu
    {
        private string _KodRadyPR;

        private string _KodRadyVY;

        /// <summary>
        /// Each Varianta field pairs with the Hodnota field after it, but the two halves are stored
        /// independently, and nothing here checks that a Hodnota is set or cleared to match its
        /// Varianta.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _SkladKomponentaVarianta;

		private Sklad _SkladKomponentaHodnota;

		private VariantaDoplneniZSablonyEnum _StrediskoKomponentyVarianta;

		private Stredisko _StrediskoKomponentyHodnota;

		private VariantaDoplneniZSablonyEnum _CinnostKomponentyVarianta;

		private Cinnost _CinnostKomponentyHodnota;

		public SablonaVyrobniPrikaz(Session session) : base(session) { }

		/// <summary>
		/// Both constructors hand straight to SablonaDokladu with no extra setup, so a new template
		/// starts with null references, null strings and zero-valued enums.
		/// </summary>
		public SablonaVyrobniPrikaz(AXSpace dataSpace) : base(dataSpace) { }

		#region properties

        /// <summary>
        /// KodRadyPR and KodRadyVY are free strings, and nothing here validates them, so a null or
        /// empty code is stored as given.
        /// </summary>
        [AXBindable("Kód řady příjemek")]
        public string KodRadyPR
        {
            get => GetMemberValue(nameof(KodRadyPR), ref _KodRadyPR);
            set => SetMemberValue(nameof(KodRadyPR), value, ref _KodRadyPR);
        }

        [AXBindable("Kód řady výdejek")]
        public string KodRadyVY
        {
            get => GetMemberValue(nameof(KodRadyVY), ref _KodRadyVY);
            set => SetMemberValue(nameof(KodRadyVY), value, ref _KodRadyVY);
        }

		[AXBindable("Sklad komponenty")]
		public VariantaDoplneniZSablonyEnum SkladKomponentaVarianta
		{
			get => GetMemberValue(nameof(SkladKomponentaVarianta), ref _SkladKomponentaVarianta);
			set => SetMemberValue(nameof(SkladKomponentaVarianta), value, ref _SkladKomponentaVarianta);
		}

		[AXBindable("Sklad komponenty hodnota")]
		public Sklad SkladKomponentaHodnota
		{
			get => GetMemberValue(nameof(SkladKomponentaHodnota), ref _SkladKomponentaHodnota);
			set => SetMemberValue(nameof(SkladKomponentaHodnota), value, ref _SkladKomponentaHodnota);
		}

		[AXBindable("Středisko komponenty")]
		public VariantaDoplneniZSablonyEnum StrediskoKomponentyVarianta
		{
			get => GetMemberValue(nameof(StrediskoKomponentyVarianta), ref _StrediskoKomponentyVarianta);
			set => SetMemberValue(nameof(StrediskoKomponentyVarianta), value, ref _StrediskoKomponentyVarianta);
		}

		[AXBindable("Středisko komponenty hodnota")]
		public Stredisko StrediskoKomponentyHodnota
		{
			get => GetMemberValue(nameof(StrediskoKomponentyHodnota), ref _StrediskoKomponentyHodnota);
			set => SetMemberValue(nameof(StrediskoKomponentyHodnota), value, ref _StrediskoKomponentyHodnota);
		}

		[AXBindable("Činnost komponenty")]
		public VariantaDoplneniZSablonyEnum CinnostKomponentyVarianta
		{
			get => GetMemberValue(nameof(CinnostKomponentyVarianta), ref _CinnostKomponentyVarianta);
			set => SetMemberValue(nameof(CinnostKomponentyVarianta), value, ref _CinnostKomponentyVarianta);
		}

		[AXBindable("Činnost komponenty hodnota")]
		public Cinnost CinnostKomponentyHodnota
		{
			get => GetMemberValue(nameof(CinnostKomponentyHodnota), ref _CinnostKomponentyHodnota);
			set => SetMemberValue(nameof(CinnostKomponentyHodnota), value, ref _CinnostKomponentyHodnota);
		}
		#endregion
	}
}
