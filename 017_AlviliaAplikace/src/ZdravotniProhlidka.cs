/*
 * Catalogue entry for a kind of medical check: a code, a note of up to 250 characters, validity in
 * months, the kind of check and a warning lead in days. ValidaceZdravotniProhlidkaZamestnance
 * reads and overwrites PlatnostMesicu when it computes an employee's next check.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	/// <summary>
	///  Šifeník Zdravotní prohlídky
	/// </summary>
	[DataInfo("Zdravotní prohlídka")
		,Ciselnik]
	public class ZdravotniProhlidka : DatovyObjekt
	{
		public ZdravotniProhlidka(Session session) : base(session) { }
		public enum DruhZdravotniProhlidkyEnum { Vstupní, Periodická, Mimořádná, Výstupní , Následná}

		private string _Kod;
		[DisplayName("Kód pro ČSSZ"),AXBindable("Kód")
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

		private string _Poznamka;
		[AXBindable("Poznamka"), Size(250)
			]
		public string Poznamka
		{
			get
			{
				return GetMemberValue<string>(ref _Poznamka);
			}
			set
			{

				SetMemberValue<string>(value, ref _Poznamka);

			}
		}

		/// <summary>
		/// Stored as a decimal but truncated to whole months where the next check is computed, so
		/// 6.5 counts as 6.
		/// </summary>
		private decimal _PlatnostMesicu;
		[AXBindable("Platnost měsíců")
			]
		public decimal PlatnostMesicu
		{
			get
			{
				return GetMemberValue<decimal>(ref _PlatnostMesicu);
			}
			set
			{

				SetMemberValue<decimal>(value, ref _PlatnostMesicu);

			}
		}

		private DruhZdravotniProhlidkyEnum _DruhProhlidky;
		/// <summary>
		/// Druh prohlídky
		/// </summary>
		[AXBindable("Druh prohlídky")
			]
		public DruhZdravotniProhlidkyEnum DruhProhlidky
		{
			get
			{
				return GetMemberValue<DruhZdravotniProhlidkyEnum>(ref _DruhProhlidky);
			}
			set
			{

				SetMemberValue<DruhZdravotniProhlidkyEnum>(value, ref _DruhProhlidky);

			}
		}

		private int _UpozorneniDny;
		[AXBindable("Upozornění dny")
			]
		public int UpozorneniDny
		{
			get
			{
				return GetMemberValue<int>(ref _UpozorneniDny);
			}
			set
			{

				SetMemberValue<int>(value, ref _UpozorneniDny);

			}
		}

        /// <summary>
        /// Short text is the code and the note joined by a space; either part may be empty.
        /// </summary>
        public override string DejKratkyPopis()
		{
			return $"{Kod} {Poznamka}";
		}
	}
}
