/*
 * Stores one package shipped through Balikobot as a persistent record tied to a document through
 * the "Doklad-Balikobot" association. Each stored property reads and writes its backing field
 * through the base class's GetMemberValue and SetMemberValue, inside the Session passed to the
 * constructor. The record keeps the carrier's identifiers and URLs, the last status text and enum
 * with the time they were refreshed, and the package's weight and dimensions. TrackingURL is the
 * one computed value.
 */
using Torravio.Framework;
using BalikoBot;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
	[DataInfo("Balikobot package")]
	public class BalikobotPackage : DatovyObjekt
	{
		private TypPrepravceEnum _TypPrepravce;

		private ManipulacniJednotkaBaliku _Jednotka;

		private Carriers _CarrierBalikobot;

		private Doklad _Doklad;

		private int _PackageID;

		private string _TrackURL;

		private string _CarrierID;

		private string _LabelURL;

		private string _Status;

		private DateTime? _DatumZmenyStavu;

		private BalikoBotTrackStatuses _StatusBalikobot;

		private double _Vaha;

		private double _Sirka;

		private double _Vyska;

		private double _Delka;

		/// <summary>
		/// Static, so one value is shared by every package in the process, and assigning it changes
		/// it for all of them.
		/// </summary>
		public static string NazevReportuStitku { get; set; } = "torravio_balikobot_stitky";

		public BalikobotPackage(Session session) : base(session)
		{
		}

		[AXBindable("Typ přepravce")]
		public TypPrepravceEnum TypPrepravce
		{
			get => GetMemberValue(nameof(TypPrepravce), ref _TypPrepravce);
			set => SetMemberValue(nameof(TypPrepravce), value, ref _TypPrepravce);
		}

		[AXBindable("Manipulační jednotka", ShortDisplayName = "MJ")]
		public ManipulacniJednotkaBaliku MJ
		{
			get => GetMemberValue(nameof(MJ), ref _Jednotka);
			set => SetMemberValue(nameof(MJ), value, ref _Jednotka);
		}

		[AXBindable("Carrier Balikobot")]
		public Carriers CarrierBalikobot
		{
			get => GetMemberValue(nameof(CarrierBalikobot), ref _CarrierBalikobot);
			set => SetMemberValue(nameof(CarrierBalikobot), value, ref _CarrierBalikobot);
		}

		public override bool GenerujeGUID => false;

		[AXBindable("Doklad")]
		[Association("Doklad-Balikobot")]
		public Doklad Doklad
		{
			get => GetMemberValue(nameof(Doklad), ref _Doklad);
			set => SetMemberValue(nameof(Doklad), value, ref _Doklad);
		}

		[AXBindable("Package ID")]
		public int PackageID
		{
			get => GetMemberValue(nameof(PackageID), ref _PackageID);
			set => SetMemberValue(nameof(PackageID), value, ref _PackageID);
		}

		[AXBindable("Track URL")]
		public string TrackURL
		{
			get => GetMemberValue(nameof(TrackURL), ref _TrackURL);
			set => SetMemberValue(nameof(TrackURL), value, ref _TrackURL);
		}

		[AXBindable("Carrier ID")]
		public string CarrierID
		{
			get => GetMemberValue(nameof(CarrierID), ref _CarrierID);
			set => SetMemberValue(nameof(CarrierID), value, ref _CarrierID);
		}

		[AXBindable("Label URL")]
		public string LabelURL
		{
			get => GetMemberValue(nameof(LabelURL), ref _LabelURL);
			set => SetMemberValue(nameof(LabelURL), value, ref _LabelURL);
		}

		/// <summary>
		/// In queries the PersistentAlias expression is evaluated instead of the getter. In memory
		/// a non-null TrackURL wins, even an empty one. Otherwise the delivery method's tracking
		/// link is joined with CarrierID: a link "abc/" and CarrierID "42" give "abc/42". A missing
		/// Doklad or link adds nothing, so the result is just CarrierID.
		/// </summary>
		[AXBindable("Tracking URL")]
		[PersistentAlias("IsNull(TrackURL,Doklad.ZpusobDodani.OdkazNaSledovaniZasilky+CarrierID)")]
		public string TrackingURL => TrackURL ?? (Doklad?.ZpusobDodani?.OdkazNaSledovaniZasilky + CarrierID);

		[AXBindable("Status")]
		public string Status
		{
			get => GetMemberValue(nameof(Status), ref _Status);
			set => SetMemberValue(nameof(Status), value, ref _Status);
		}

		/// <summary>
		/// Null means the status was never refreshed. The update loop treats null as due and polls
		/// those packages first.
		/// </summary>
		[AXBindable("Datum změny stavu")]
		public DateTime? DatumZmenyStavu
		{
			get => GetMemberValue(nameof(DatumZmenyStavu), ref _DatumZmenyStavu);
			set => SetMemberValue(nameof(DatumZmenyStavu), value, ref _DatumZmenyStavu);
		}

		[AXBindable("Status Balíkobot")]
		[ColumnDefaultValue(BalikoBotTrackStatuses.Undefined)]
		public BalikoBotTrackStatuses StatusBalikobot
		{
			get => GetMemberValue(nameof(StatusBalikobot), ref _StatusBalikobot);
			set => SetMemberValue(nameof(StatusBalikobot), value, ref _StatusBalikobot);
		}

		[AXBindable("Váha")]
		public double Vaha
		{
			get => GetMemberValue(nameof(Vaha), ref _Vaha);
			set => SetMemberValue(nameof(Vaha), value, ref _Vaha);
		}

		[AXBindable("Šířka")]
		public double Sirka
		{
			get => GetMemberValue(nameof(Sirka), ref _Sirka);
			set => SetMemberValue(nameof(Sirka), value, ref _Sirka);
		}

		[AXBindable("Výška")]
		public double Vyska
		{
			get => GetMemberValue(nameof(Vyska), ref _Vyska);
			set => SetMemberValue(nameof(Vyska), value, ref _Vyska);
		}

		[AXBindable("Délka")]
		public double Delka
		{
			get => GetMemberValue(nameof(Delka), ref _Delka);
			set => SetMemberValue(nameof(Delka), value, ref _Delka);
		}
	}
}
