/*
 * Persistent record of one waste movement: its date, the waste by code, name and category, a
 * handling code, a DruhPrijemVydejEnum side, a decimal quantity, a Subjekt partner and a producer
 * plant string. The waste details are held as plain strings, not references to other records.
 * DejKratkyPopis joins the two codes with the date to make a short label.
 */
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Pohyb nakládání s odpady")]
	
	public class PohybOdpadu : DatovyObjekt
	{
        public PohybOdpadu(DevExpress.Xpo.Session session) : base(session)
        {
        }

			/// <summary>
			/// Non-nullable, so the backing field starts at DateTime.MinValue rather than holding
			/// no value.
			/// </summary>
			private DateTime _Datum;
			[AXBindable("Datum")]
			public DateTime Datum
			{
				get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
				set { SetMemberValue("Datum", value, ref _Datum); }
			}

				private string _OdpadKod;
				[AXBindable("Kód odpadu")]
				public string OdpadKod
				{
					get { return GetMemberValue<string>("OdpadKod", ref _OdpadKod); }
					set { SetMemberValue("OdpadKod", value, ref _OdpadKod); }
				}

			private string _OdpadNazev;
			[AXBindable("Odpad")]
			public string OdpadNazev
			{
				get { return GetMemberValue<string>("OdpadNazev", ref _OdpadNazev); }
				set { SetMemberValue("OdpadNazev", value, ref _OdpadNazev); }
			}

				private string _OdpadKategorie;
				[AXBindable("Kategorie odpadu")]
				public string OdpadKategorie
				{
					get { return GetMemberValue<string>("OdpadKategorie", ref _OdpadKategorie); }
					set { SetMemberValue("OdpadKategorie", value, ref _OdpadKategorie); }
				}

			private string _NakladaniKod;
			[AXBindable("Způsob nakl. kód")]
			public string NakladaniKod
			{
				get { return GetMemberValue<string>("NakladaniKod", ref _NakladaniKod); }
				set { SetMemberValue("NakladaniKod", value, ref _NakladaniKod); }
			}

				private DruhPrijemVydejEnum _Strana;
				[AXBindable("Strana")]
				public DruhPrijemVydejEnum Strana
				{
					get { return GetMemberValue<DruhPrijemVydejEnum>("Strana", ref _Strana); }
					set { SetMemberValue("Strana", value, ref _Strana); }
				}

			private decimal _Mnozstvi;
			[AXBindable("Množství")]
			public decimal Mnozstvi
			{
				get { return GetMemberValue<decimal>("Mnozstvi", ref _Mnozstvi); }
				set { SetMemberValue("Mnozstvi", value, ref _Mnozstvi); }
			}

		private Subjekt _Partner;
		[AXBindable("Partner")]
		public Subjekt Partner
		{
			get { return GetMemberValue<Subjekt>("Partner", ref _Partner); }
			set { SetMemberValue("Partner", value, ref _Partner); }
		}

		private string _PuvodceProvoz;
		[AXBindable("Původce IČP")]
		public string PuvodceProvoz
		{
			get { return GetMemberValue<string>("PuvodceProvoz", ref _PuvodceProvoz); }
			set { SetMemberValue("PuvodceProvoz", value, ref _PuvodceProvoz); }
		}

        public override string DejKratkyPopis()
        {
	
			// {2:d} uses the current culture's short date pattern and drops the time. Null codes
			// format as empty text, so with OdpadKod "A1" and NakladaniKod null the result is "A1"
			// and two spaces, followed by the date.
			return string.Format("{0} {1} {2:d}", OdpadKod, NakladaniKod, Datum);
		}

	}

}
