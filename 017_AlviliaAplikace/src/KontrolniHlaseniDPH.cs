/*
 * A persistent XPO record for a VAT control statement: scalar header values with change-tracked
 * properties, five associated collections of detail rows, and read-only totals computed from those
 * rows by persistent alias expressions. Each scalar property reads and writes its backing field
 * through the base class's member-value helpers under its own name. The totals are not stored
 * values of their own; they are evaluated from the current rows of the associated collections.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Alvilia.Aplikace
{
	[DataInfo("Kontrolní hlášení DPH")]
	public partial class KontrolniHlaseniDPH : DatovyObjekt
	{
		public KontrolniHlaseniDPH( Session session ) : base( session )
		{ }

		/// <summary>
		/// Each property below keeps the same shape: a private backing field, the getter passing it
		/// by ref to GetMemberValue and the setter to SetMemberValue, keyed with nameof so a rename
		/// keeps the member name string in step.
		/// </summary>
		private int _Rok; [AXBindable( "Rok" )]
		public int Rok
		{
			get { return GetMemberValue( nameof( Rok ), ref _Rok ); }
			set { SetMemberValue( nameof( Rok ), value, ref _Rok ); }
		}

		private int _MesicOd; [AXBindable( "Měsíc od" )]
		public int MesicOd
		{
			get { return GetMemberValue( nameof( MesicOd ), ref _MesicOd ); }
			set { SetMemberValue( nameof( MesicOd ), value, ref _MesicOd ); }
		}

		private int _MesicDo; [AXBindable( "Měsíc do" )]
		public int MesicDo
		{
			get { return GetMemberValue( nameof( MesicDo ), ref _MesicDo ); }
			set { SetMemberValue( nameof( MesicDo ), value, ref _MesicDo ); }
		}

		private TypObdobíDHEnum _TypObdobi; [AXBindable( "Typ období (plátce)" )]
		public TypObdobíDHEnum TypObdobi
		{
			get { return GetMemberValue( nameof( TypObdobi ), ref _TypObdobi ); }
			set { SetMemberValue( nameof( TypObdobi ), value, ref _TypObdobi ); }
		}

		private int _Obdobi; [AXBindable( "Období" )]
		public int Obdobi
		{
			get { return GetMemberValue( nameof( Obdobi ), ref _Obdobi ); }
			set { SetMemberValue( nameof( Obdobi ), value, ref _Obdobi ); }
		}

		private TypHlaseniDPHEnum _TypPriznani; [AXBindable( "Typ přiznání" )]
		public TypHlaseniDPHEnum TypPriznani
		{
			get { return GetMemberValue( nameof( TypPriznani ), ref _TypPriznani ); }
			set { SetMemberValue( nameof( TypPriznani ), value, ref _TypPriznani ); }
		}

		private int _Verze; [AXBindable( "Verze" )]
		public int Verze
		{
			get { return GetMemberValue( nameof( Verze ), ref _Verze ); }
			set { SetMemberValue( nameof( Verze ), value, ref _Verze ); }
		}

		/// <summary>
		/// The backing field starts as null on a new object, so callers reading CJVyzvy must allow
		/// a missing value.
		/// </summary>
		private string _CJVyzvy; [AXBindable( "Č.j. výzvyy" )]
		public string CJVyzvy
		{
			get { return GetMemberValue( nameof( CJVyzvy ), ref _CJVyzvy ); }
			set { SetMemberValue( nameof( CJVyzvy ), value, ref _CJVyzvy ); }
		}

		private RychlaOdpovedKHDPHENum _RychlaOdpoved; [AXBindable( "RychlaOdpoved" )]
		public RychlaOdpovedKHDPHENum RychlaOdpoved
		{
			get { return GetMemberValue( nameof( RychlaOdpoved ), ref _RychlaOdpoved ); }
			set { SetMemberValue( nameof( RychlaOdpoved ), value, ref _RychlaOdpoved ); }
		}

		/// <summary>
		/// Both DateTime fields start at DateTime.MinValue until set, which is the value a reader
		/// sees for a date never filled in.
		/// </summary>
		private DateTime _DatumZjisteniDuvodu; [AXBindable( "Datum zjištění důvodů násl.př." )]
		public DateTime DatumZjisteniDuvodu
		{
			get { return GetMemberValue( nameof( DatumZjisteniDuvodu ), ref _DatumZjisteniDuvodu ); }
			set { SetMemberValue( nameof( DatumZjisteniDuvodu ), value, ref _DatumZjisteniDuvodu ); }
		}

		private DateTime _DatumSestaveni; [AXBindable( "Datum sestavení" )]
		public DateTime DatumSestaveni
		{
			get { return GetMemberValue( nameof( DatumSestaveni ), ref _DatumSestaveni ); }
			set { SetMemberValue( nameof( DatumSestaveni ), value, ref _DatumSestaveni ); }
		}

		private HlavickoveUdajeProFU _HlavickoveUdaje; [AXBindable( "Hlavičkové údaje" )]
		public HlavickoveUdajeProFU HlavickoveUdaje
		{
			get { return GetMemberValue( nameof( HlavickoveUdaje ), ref _HlavickoveUdaje ); }
			set { SetMemberValue( nameof( HlavickoveUdaje ), value, ref _HlavickoveUdaje ); }
		}

		/// <summary>
		/// XPO pairs this collection with the reference in KHDPHA1 that carries the same
		/// association name; there is no setter, so rows are added or removed through the returned
		/// collection itself. The other four collections follow the same pattern.
		/// </summary>
		[Association( "KHDPH-A1" ), AXBindable( "A1" ), PevnaVazba]
		public XPCollection<KHDPHA1> VetyA1
		{
			get { return GetCollection<KHDPHA1>( nameof( VetyA1 ) ); }
		}

		[Association( "KHDPH-A2" ), AXBindable( "A2" ), PevnaVazba]
		public XPCollection<KHDPHA2> VetyA2
		{
			get { return GetCollection<KHDPHA2>( nameof( VetyA2 ) ); }
		}

		[Association( "KHDPH-A4" ), AXBindable( "A4-A5" ), PevnaVazba]
		public XPCollection<KHDPHA4> VetyA4
		{
			get { return GetCollection<KHDPHA4>( nameof( VetyA4 ) ); }
		}

		[Association( "KHDPH-B1" ), AXBindable( "B1" ), PevnaVazba]
		public XPCollection<KHDPHB1> VetyB1
		{
			get { return GetCollection<KHDPHB1>( nameof( VetyB1 ) ); }
		}

		[Association( "KHDPH-B2" ), AXBindable( "B2-B3" ), PevnaVazba]
		public XPCollection<KHDPHB2> VetyB2
		{
			get { return GetCollection<KHDPHB2>( nameof( VetyB2 ) ); }
		}

		/// <summary>
		/// The alias sums one column over the VetyA4 rows and AXEvaluateAlias returns the result as
		/// decimal; the "n2" format shows it with two decimal places.
		/// </summary>
		[PersistentAlias( "VetyA4.Sum(Zaklad1)" ), AXBindable( "Součet A.4. +A.5. základní sazba", "n2" )]
		public decimal vazbaDAP1 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP1 ), true, false ); }

		/// <summary>
		/// Each row contributes Zaklad2 plus Zaklad3 before summing, so rows (100, 50) and (20, 0)
		/// give 170.
		/// </summary>
		[PersistentAlias( "VetyA4.Sum(Zaklad2+Zaklad3)" ), AXBindable( "Součet A.4. +A.5. snížená sazba", "n2" )]
		public decimal vazbaDAP2 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP2 ), true, false ); }

		[PersistentAlias( "VetyB2.Sum(Zaklad1)" ), AXBindable( "Součet B.2. +B.3. základní sazba", "n2" )]
		public decimal vazbaDAP40 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP40 ), true, false ); }

		[PersistentAlias( "VetyB2.Sum(Zaklad2+Zaklad3)" ), AXBindable( "Součet B.2. +B.3. snížená sazba", "n2" )]
		public decimal vazbaDAP41 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP41 ), true, false ); }

		/// <summary>
		/// Unlike the other totals, A1 rows are summed over a single Zaklad column rather than
		/// numbered ones.
		/// </summary>
		[PersistentAlias( "VetyA1.Sum(Zaklad)" ), AXBindable( "Součet A.1.", "n2" )]
		public decimal vazbaDAP25 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP25 ), true, false ); }

		[PersistentAlias( "VetyB1.Sum(Zaklad1)" ), AXBindable( "Součet B.1. základní sazba", "n2" )]
		public decimal vazbaDAP10 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP10 ), true, false ); }

		[PersistentAlias( "VetyB1.Sum(Zaklad2+Zaklad3)" ), AXBindable( "Součet B.1. snížená sazba", "n2" )]
		public decimal vazbaDAP11 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP11 ), true, false ); }

		/// <summary>
		/// All three numbered columns of every A2 row enter one total, so rows (10, 20, 30) and (5,
		/// 0, 0) give 65.
		/// </summary>
		[PersistentAlias( "VetyA2.Sum(Zaklad1+Zaklad2+Zaklad3)" ), AXBindable( "Součet A.2.", "n2" )]
		public decimal vazbaDAP3az13 { get => AXEvaluateAlias<decimal>( nameof( vazbaDAP3az13 ), true, false ); }

		/// <summary>
		/// Builds a one-line label from the period type, year, period number and return type; the
		/// enums are interpolated through ToString, so a value with no named member appears as its
		/// number.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return $"{TypObdobi} {Rok}/{Obdobi} {TypPriznani}";
		}
	}
}
