/*
 * One medical check taken by an employee: which employee, which kind of check, the date it was
 * taken and the date the next one is due. A change to DatumAbsolvovani is handled by
 * ValidaceZdravotniProhlidkaZamestnance, which recomputes NasledujiciProhlidka from it.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Zdravotní prohlídka zaměstnance
	/// </summary>
	[DataInfo("Zdravotní prohlídka zaměstnance")
		]
	public class ZdravotniProhlidkaZamestnance : DatovyObjekt
	{
		public ZdravotniProhlidkaZamestnance(Session session) : base(session) { }

		private Zamestnanec _Zamestnanec;
		[AXBindable("Zaměstnanec"), Association("Zamestnanec-ZdravotniProhlidka")
			]
		public Zamestnanec Zamestnanec
		{
			get
			{
				return GetMemberValue<Zamestnanec>(ref _Zamestnanec);
			}
			set
			{

				SetMemberValue<Zamestnanec>(value, ref _Zamestnanec);

			}
		}

		private ZdravotniProhlidka _Prohlidka;
		[AXBindable("Zdravotní prohlídka")
			]
		public ZdravotniProhlidka Prohlidka
		{
			get
			{
				return GetMemberValue<ZdravotniProhlidka>(ref _Prohlidka);
			}
			set
			{

				SetMemberValue<ZdravotniProhlidka>(value, ref _Prohlidka);

			}
		}

		private Nullable<DateTime> _DatumAbsolvovani;
		[AXBindable("Uskutečněno")
			]
		public Nullable<DateTime> DatumAbsolvovani
		{
			get
			{
				return GetMemberValue<Nullable<DateTime>>(ref _DatumAbsolvovani);
			}
			set
			{

				SetMemberValue<Nullable<DateTime>>(value, ref _DatumAbsolvovani);

			}
		}

		/// <summary>
		/// Normally derived from DatumAbsolvovani by the validation rule, which leaves it unchanged
		/// when the completion date is null.
		/// </summary>
		private Nullable<DateTime> _NasledujiciProhlidka;
		[AXBindable("Následující prohlídka")
			]
		public Nullable<DateTime> NasledujiciProhlidka
		{
			get
			{
				return GetMemberValue<Nullable<DateTime>>(ref _NasledujiciProhlidka);
			}
			set
			{

				SetMemberValue<Nullable<DateTime>>(value, ref _NasledujiciProhlidka);

			}
		}

		/// <summary>
		/// Null-conditional access leaves out a missing check kind or employee name instead of
		/// failing.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return $"{Prohlidka?.Kod} {Zamestnanec?.Osoba?.CeleJmeno}";
		}
	}
}
