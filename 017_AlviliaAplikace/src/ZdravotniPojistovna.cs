/*
 * Catalogue entry for a health insurance company, holding its code, abbreviation, name and an
 * optional linked Subjekt. DejKratkyPopis shows the code and the name joined by one space.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Šifeník zdravotní pojišťovny
	/// </summary>
	[DataInfo("Zdravotní pojišťovna")
		, Ciselnik]
	public class ZdravotniPojistovna : DatovyObjekt
	{
		public ZdravotniPojistovna(Session session) : base(session) { }

		private string _Kod;
		[AXBindable("Kód")
			]
		public string Kod
		{
			get
			{
				return GetMemberValue<string>(ref _Kod);
			}
			set
			{

				SetMemberValue<string>(value, ref _Kod);

			}
		}

		private string _Zkratka;
		[AXBindable("Zkratka")
			]
		public string Zkratka
		{
			get
			{
				return GetMemberValue<string>(ref _Zkratka);
			}
			set
			{

				SetMemberValue<string>(value, ref _Zkratka);

			}
		}

		private string _Nazev;
		[AXBindable("Název")
			]
		public string Nazev
		{
			get
			{
				return GetMemberValue<string>(ref _Nazev);
			}
			set
			{

				SetMemberValue<string>(value, ref _Nazev);

			}
		}

		private Subjekt _Subjekt;
		[AXBindable("Subjekt")
			]
		public Subjekt Subjekt
		{
			get
			{
				return GetMemberValue<Subjekt>(ref _Subjekt);
			}
			set
			{

				SetMemberValue<Subjekt>(value, ref _Subjekt);

			}
		}

        /// <summary>
        /// A null Kod or Nazev is formatted as empty, so the result can start or end with a space.
        /// </summary>
        public override string DejKratkyPopis()
		{
			return $"{Kod} {Nazev}";
		}
	}

}
