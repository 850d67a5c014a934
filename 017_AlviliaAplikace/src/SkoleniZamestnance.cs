/*
 * Records one employee's training: which employee, which Skoleni catalogue item, the planned and
 * actual dates, the certificate obtained and the date until which it is valid. The three dates are
 * nullable, so a record can exist before the training is scheduled or held.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
	[DataInfo("Školení zaměstnance")]
	[Mzdy]
	public class SkoleniZamestnance : DatovyObjekt
	{

		private Zamestnanec _Zamestnanec;
		private Skoleni _Skoleni;
		private DateTime? _DatumPlan;
		private DateTime? _DatumSkutecnost;
		private string _Osvedceni;
		private DateTime? _PlatneDo;


		public SkoleniZamestnance(Session session) : base(session)
		{
		}

		[AXBindable("Zaměstnanec")]
		[Association("Zamestnanec-Skoleni")]
		public Zamestnanec Zamestnanec
		{
			get { return GetMemberValue<Zamestnanec>(nameof(Zamestnanec), ref _Zamestnanec); }
			set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
		}

		[AXBindable("Školení")]
		public Skoleni Skoleni
		{
			get { return GetMemberValue<Skoleni>(nameof(Skoleni), ref _Skoleni); }
			set { SetMemberValue(nameof(Skoleni), value, ref _Skoleni); }
		}

		[AXBindable("Plánováno")]
		public DateTime? DatumPlan
		{
			get { return GetMemberValue<DateTime?>(nameof(DatumPlan), ref _DatumPlan); }
			set { SetMemberValue(nameof(DatumPlan), value, ref _DatumPlan); }
		}

		[AXBindable("Uskutečněno")]
		public DateTime? DatumSkutecnost
		{
			get { return GetMemberValue<DateTime?>(nameof(DatumSkutecnost), ref _DatumSkutecnost); }
			set { SetMemberValue(nameof(DatumSkutecnost), value, ref _DatumSkutecnost); }
		}

		[AXBindable("Osvědčení")]
		public string Osvedceni
		{
			get { return GetMemberValue<string>(nameof(Osvedceni), ref _Osvedceni); }
			set { SetMemberValue(nameof(Osvedceni), value, ref _Osvedceni); }
		}

		/// <summary>
		/// Stored as entered; this class does not derive it from DatumSkutecnost and
		/// Skoleni.PlatnostMesicu.
		/// </summary>
		[AXBindable("Platné do")]
		public DateTime? PlatneDo
		{
			get { return GetMemberValue<DateTime?>(nameof(PlatneDo), ref _PlatneDo); }
			set { SetMemberValue(nameof(PlatneDo), value, ref _PlatneDo); }
		}


		public override string DejKratkyPopis()
		{
			// Null-conditional access turns a missing Skoleni, Zamestnanec or Osoba into an empty
			// part instead of an exception. With no Skoleni, the label begins with the space.
			return Skoleni?.Kod + " " + Zamestnanec?.Osoba?.CeleJmeno;
		}

	}
}
