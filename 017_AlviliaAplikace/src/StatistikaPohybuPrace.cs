/*
 * Holds one statistics row for a work movement. It references the PohybPrace it describes, a Stroj
 * and a Zakazka, and records a date with start and end times. It also holds durations for break,
 * operation, engine running, output, idle time and MTH, plus numeric odometer, distance,
 * refuelling, consumption and average-consumption figures. Every property only stores and returns
 * its value through GetMemberValue and SetMemberValue. The class computes nothing and keeps no
 * relation among the figures.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace {
	[DataInfo("Statistika pohybu práce")]
	public class StatistikaPohybuPrace : DatovyObjekt {

		/// <summary>
		/// These fields have no access modifier, so C# makes them private. The later value fields
		/// sit next to their own properties rather than in a block at the top.
		/// </summary>
		PohybPrace _Pohyb;

		Stroj _Stroj;

		Zakazka _Zakazka;

		public StatistikaPohybuPrace(Session session) : base(session)
		{
		}

		[AXBindable("Pohyb")]
		public PohybPrace Pohyb
		{
			// The accessors key on string literals instead of nameof. Each literal equals its
			// property's name, so renaming a property means changing its literal too, or the key
			// and the name drift apart.
			get { return GetMemberValue<PohybPrace>("Pohyb", ref _Pohyb); }
			set { SetMemberValue("Pohyb", value, ref _Pohyb); }
		}

		[AXBindable("Stroj")]
		public Stroj Stroj
		{
			get { return GetMemberValue<Stroj>("Stroj", ref _Stroj); }
			set { SetMemberValue("Stroj", value, ref _Stroj); }
		}

		[AXBindable("Zakazka")]
		public Zakazka Zakazka
		{
			get { return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka); }
			set { SetMemberValue("Zakazka", value, ref _Zakazka); }
		}

		DateTime _Datum;

		[AXBindable("Datum")]
		public DateTime Datum
		{
			// Datum, Zacatek and Konec are independent DateTime members; nothing checks that Konec
			// follows Zacatek or that both fall on Datum.
			get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
			set { SetMemberValue("Datum", value, ref _Datum); }
		}

		DateTime _Zacatek;

		[AXBindable("Začátek")]
		public DateTime Zacatek
		{
			get { return GetMemberValue<DateTime>("Zacatek", ref _Zacatek); }
			set { SetMemberValue("Zacatek", value, ref _Zacatek); }
		}

		DateTime _Konec;

		[AXBindable("Konec")]
		public DateTime Konec
		{
			get { return GetMemberValue<DateTime>("Konec", ref _Konec); }
			set { SetMemberValue("Konec", value, ref _Konec); }
		}

		/// <summary>
		/// Prestavka and the other TimeSpan durations are not derived from Zacatek and Konec here;
		/// they hold whatever is assigned.
		/// </summary>
		TimeSpan _Prestavka;

		[AXBindable("Přestávka")]
		public TimeSpan Prestavka
		{
			get { return GetMemberValue<TimeSpan>("Prestavka", ref _Prestavka); }
			set { SetMemberValue("Prestavka", value, ref _Prestavka); }
		}

		TimeSpan _DobaProvozu;

		[AXBindable("Doba provozu")]
		public TimeSpan DobaProvozu
		{
			get { return GetMemberValue<TimeSpan>("DobaProvozu", ref _DobaProvozu); }
			set { SetMemberValue("DobaProvozu", value, ref _DobaProvozu); }
		}

		TimeSpan _DobaBehuMotoru;

		[AXBindable("Doba běhu motoru")]
		public TimeSpan DobaBehuMotoru
		{
			get { return GetMemberValue<TimeSpan>("DobaBehuMotoru", ref _DobaBehuMotoru); }
			set { SetMemberValue("DobaBehuMotoru", value, ref _DobaBehuMotoru); }
		}

		TimeSpan _Vykon;

		[AXBindable("Výkon")]
		public TimeSpan Vykon
		{
			get { return GetMemberValue<TimeSpan>("Vykon", ref _Vykon); }
			set { SetMemberValue("Vykon", value, ref _Vykon); }
		}

		TimeSpan _Volnobeh;

		[AXBindable("Volnoběh")]
		public TimeSpan Volnobeh
		{
			get { return GetMemberValue<TimeSpan>("Volnobeh", ref _Volnobeh); }
			set { SetMemberValue("Volnobeh", value, ref _Volnobeh); }
		}

		TimeSpan _MTH;

		[AXBindable("MTH")]
		public TimeSpan MTH
		{
			get { return GetMemberValue<TimeSpan>("MTH", ref _MTH); }
			set { SetMemberValue("MTH", value, ref _MTH); }
		}

		/// <summary>
		/// TachometrMTH is a TimeSpan while TachometrKM is a double, so the two meter readings use
		/// different types and cannot be compared or combined directly.
		/// </summary>
		TimeSpan _TachometrMTH;

		[AXBindable("Tachometr MTH")]
		public TimeSpan TachometrMTH
		{
			get { return GetMemberValue<TimeSpan>("TachometrMTH", ref _TachometrMTH); }
			set { SetMemberValue("TachometrMTH", value, ref _TachometrMTH); }
		}

		double _TachometrKM;

		[AXBindable("Tachometr km")]
		public double TachometrKM
		{
			get { return GetMemberValue<double>("TachometrKM", ref _TachometrKM); }
			set { SetMemberValue("TachometrKM", value, ref _TachometrKM); }
		}

		double _KM;

		[AXBindable("KM")]
		public double KM
		{
			get { return GetMemberValue<double>("KM", ref _KM); }
			set { SetMemberValue("KM", value, ref _KM); }
		}

		double _Tankovani;

		[AXBindable("Tankování")]
		public double Tankovani
		{
			get { return GetMemberValue<double>("Tankovani", ref _Tankovani); }
			set { SetMemberValue("Tankovani", value, ref _Tankovani); }
		}

		double _Spotreba;

		[AXBindable("Spotřeba l")]
		public double Spotreba
		{
			get { return GetMemberValue<double>("Spotreba", ref _Spotreba); }
			set { SetMemberValue("Spotreba", value, ref _Spotreba); }
		}

		/// <summary>
		/// The averages are stored, not calculated. Changing Spotreba, MTH or KM does not update
		/// them, and since no division happens here, a zero MTH or KM causes no error in this
		/// class.
		/// </summary>
		double _Prumer_L_MTH;

		[AXBindable("Prumer l/MTH")]
		public double Prumer_L_MTH
		{
			get { return GetMemberValue<double>("Prumer_L_MTH", ref _Prumer_L_MTH); }
			set { SetMemberValue("Prumer_L_MTH", value, ref _Prumer_L_MTH); }
		}

		double _Prumer_L_100KM;

		[AXBindable("Prumer l/100km")]
		public double Prumer_L_100KM
		{
			get { return GetMemberValue<double>("Prumer_L_100KM", ref _Prumer_L_100KM); }
			set { SetMemberValue("Prumer_L_100KM", value, ref _Prumer_L_100KM); }
		}
	}
}
