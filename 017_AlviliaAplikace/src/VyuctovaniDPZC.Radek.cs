/*
 * Stores the rows of an annual DPZC settlement and adds a rights proxy and a validation rule for
 * the settlement header. Each row links to its parent settlement through the
 * "VyuctovaniDPZC-Radky" association and holds a month, an employee count, the numbered Sl columns
 * and several totals. RZDpreplatek is not stored; it is computed from two stored totals. The
 * rights proxy gives different access to Rok, DatumOd and DatumDo than to the other properties,
 * depending on whether the settlement has any rows. The validation rule fills defaults when a
 * settlement is created, resets the date range on undelete, and rejects saves that have no year or
 * no rows.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Klasik.Aplikace.VyuctovaniDPZCRadek
	/// </summary>
	[DataInfo("Vyúčtování DPZČ řádky")]
	public class VyuctovaniDPZCRadek : DatovyObjekt
	{
		#region Constructor

		/// <summary>
		/// The session passed here is the one the row is loaded and saved in, so it must be the
		/// same session as its parent settlement.
		/// </summary>
		public VyuctovaniDPZCRadek(Session session)
			: base(session)
		{
		}


		#endregion


		// -- Property Vyuctovani --------------
		VyuctovaniDPZC _Vyuctovani;

		/// <summary>
		/// This is the single-object end of the association whose collection end is the parent's
		/// Radky. Setting it adds the row to that collection, and the row count drives both the
		/// rights proxy and the save check below.
		/// </summary>
		[Association("VyuctovaniDPZC-Radky"), AXBindable("Vyuctovani")]
		public VyuctovaniDPZC Vyuctovani
		{
			get
			{
				return GetMemberValue<VyuctovaniDPZC>("Vyuctovani", ref _Vyuctovani);
			}
			set
			{
				SetMemberValue<VyuctovaniDPZC>("Vyuctovani", value, ref _Vyuctovani);
			}
		}
		// -- Property Mesic --------------
		int _Mesic;

		[AXBindable("Měsíc")]
		public int Mesic
		{
			get
			{
				return GetMemberValue<int>("Mesic", ref _Mesic);
			}
			set
			{
				SetMemberValue<int>("Mesic", value, ref _Mesic);
			}
		}
		// -- Property PocetZamestnancu --------------
		int _PocetZamestnancu;

		[AXBindable("Zaměstnanců")]
		public int PocetZamestnancu
		{
			get
			{
				return GetMemberValue<int>("PocetZamestnancu", ref _PocetZamestnancu);
			}
			set
			{
				SetMemberValue<int>("PocetZamestnancu", value, ref _PocetZamestnancu);
			}
		}
		// -- Property Sl1 --------------
		decimal _Sl1;

		/// <summary>
		/// Only this column sets a ShortDisplayName; the other Sl columns show just their bound
		/// label.
		/// </summary>
		[AXBindable("sl.1", ShortDisplayName = "Zálohy předpis")]
		public decimal Sl1
		{
			get
			{
				return GetMemberValue<decimal>("Sl1", ref _Sl1);
			}
			set
			{
				SetMemberValue<decimal>("Sl1", value, ref _Sl1);
			}
		}
		// -- Property Sl2 --------------
		decimal _Sl2;

		[AXBindable("Sl.2")]
		public decimal Sl2
		{
			get
			{
				return GetMemberValue<decimal>("Sl2", ref _Sl2);
			}
			set
			{
				SetMemberValue<decimal>("Sl2", value, ref _Sl2);
			}
		}
		// -- Property Sl3a --------------
		string _Sl3a;

		/// <summary>
		/// Sl3a is the only text column in the Sl series; every other Sl column is a decimal.
		/// </summary>
		[AXBindable("Sl3a")]
		public string Sl3a
		{
			get
			{
				return GetMemberValue<string>("Sl3a", ref _Sl3a);
			}
			set
			{
				SetMemberValue<string>("Sl3a", value, ref _Sl3a);
			}
		}
		// -- Property Sl3b --------------
		decimal _Sl3b;

		[AXBindable("Sl3b")]
		public decimal Sl3b
		{
			get
			{
				return GetMemberValue<decimal>("Sl3b", ref _Sl3b);
			}
			set
			{
				SetMemberValue<decimal>("Sl3b", value, ref _Sl3b);
			}
		}
		// -- Property Sl4 --------------
		decimal _Sl4;

		[AXBindable("Sl4")]
		public decimal Sl4
		{
			get
			{
				return GetMemberValue<decimal>("Sl4", ref _Sl4);
			}
			set
			{
				SetMemberValue<decimal>("Sl4", value, ref _Sl4);
			}
		}
		// -- Property Sl5 --------------
		decimal _Sl5;

		[AXBindable("Sl5")]
		public decimal Sl5
		{
			get
			{
				return GetMemberValue<decimal>("Sl5", ref _Sl5);
			}
			set
			{
				SetMemberValue<decimal>("Sl5", value, ref _Sl5);
			}
		}
		// -- Property Sl6 --------------
		decimal _Sl6;

		[AXBindable("Sl6")]
		public decimal Sl6
		{
			get
			{
				return GetMemberValue<decimal>("Sl6", ref _Sl6);
			}
			set
			{
				SetMemberValue<decimal>("Sl6", value, ref _Sl6);
			}
		}
		// -- Property Sl7 --------------
		decimal _Sl7;

		[AXBindable("Sl7")]
		public decimal Sl7
		{
			get
			{
				return GetMemberValue<decimal>("Sl7", ref _Sl7);
			}
			set
			{
				SetMemberValue<decimal>("Sl7", value, ref _Sl7);
			}
		}
		// -- Property Sl8 --------------
		decimal _Sl8;

		[AXBindable("Sl8")]
		public decimal Sl8
		{
			get
			{
				return GetMemberValue<decimal>("Sl8", ref _Sl8);
			}
			set
			{
				SetMemberValue<decimal>("Sl8", value, ref _Sl8);
			}
		}
		// -- Property Sl9 --------------
		decimal _Sl9;

		[AXBindable("Sl9")]
		public decimal Sl9
		{
			get
			{
				return GetMemberValue<decimal>("Sl9", ref _Sl9);
			}
			set
			{
				SetMemberValue<decimal>("Sl9", value, ref _Sl9);
			}
		}
		// -- Property Sl10 --------------
		decimal _Sl10;

		[AXBindable("Sl10")]
		public decimal Sl10
		{
			get
			{
				return GetMemberValue<decimal>("Sl10", ref _Sl10);
			}
			set
			{
				SetMemberValue<decimal>("Sl10", value, ref _Sl10);
			}
		}
		// -- Property Sl11 --------------
		decimal _Sl11;

		[AXBindable("Sl11")]
		public decimal Sl11
		{
			get
			{
				return GetMemberValue<decimal>("Sl11", ref _Sl11);
			}
			set
			{
				SetMemberValue<decimal>("Sl11", value, ref _Sl11);
			}
		}
		// -- Property Zalohy --------------
		decimal _Zalohy;

		[AXBindable("Zalohy")]
		public decimal Zalohy
		{
			get
			{
				return GetMemberValue<decimal>("Zalohy", ref _Zalohy);
			}
			set
			{
				SetMemberValue<decimal>("Zalohy", value, ref _Zalohy);
			}
		}
		// -- Property Bonus --------------
		decimal _Bonus;

		[AXBindable("Bonus")]
		public decimal Bonus
		{
			get
			{
				return GetMemberValue<decimal>("Bonus", ref _Bonus);
			}
			set
			{
				SetMemberValue<decimal>("Bonus", value, ref _Bonus);
			}
		}
		// -- Property RZD --------------
		decimal _RZD;

		/// <summary>
		/// The backing field is named _RZD, but the member name passed to the accessors is
		/// "RZDcelkem". That name must match the property name and the PersistentAlias of
		/// RZDpreplatek, or the calculation reads the wrong member.
		/// </summary>
		[AXBindable("RZD celkem")]
		public decimal RZDcelkem
		{
			get
			{
				return GetMemberValue<decimal>("RZDcelkem", ref _RZD);
			}
			set
			{
				SetMemberValue<decimal>("RZDcelkem", value, ref _RZD);
			}
		}
		// -- Property RZDbonus --------------
		decimal _RZDbonus;

		[AXBindable("Doplatek na bonusu")]
		public decimal RZDbonus
		{
			get
			{
				return GetMemberValue<decimal>("RZDbonus", ref _RZDbonus);
			}
			set
			{
				SetMemberValue<decimal>("RZDbonus", value, ref _RZDbonus);
			}
		}
		// -- Property RZDpreplatek --------------

		[AXBindable("Přeplatek"), AXCalculated("RZDcelkem", "RZDbonus"), PersistentAlias("RZDcelkem-RZDbonus")]
		public decimal RZDpreplatek
		{
			get
			{
				// The value is evaluated from the alias RZDcelkem-RZDbonus. For example, 12000 and
				// 9500 give 2500, and it turns negative when RZDbonus exceeds RZDcelkem. There is
				// no setter, and AXCalculated names the two inputs it depends on.
				return AXEvaluateAlias<decimal>("RZDpreplatek", true, false);
			}
		}
		// -- Property PlatbyZalohoveDane --------------
		decimal _PlatbyZalohoveDane;

		[AXBindable("PlatbyZalohoveDane")]
		public decimal PlatbyZalohoveDane
		{
			get
			{
				return GetMemberValue<decimal>("PlatbyZalohoveDane", ref _PlatbyZalohoveDane);
			}
			set
			{
				SetMemberValue<decimal>("PlatbyZalohoveDane", value, ref _PlatbyZalohoveDane);
			}
		}

	}

	/// <summary>
	/// This is registered as a proxy for the settlement header, not for the row class defined
	/// above.
	/// </summary>
	[AXProxy(typeof(VyuctovaniDPZC))]
	class VyuctovaniDPZCRights : PravaKDatum
	{
		public VyuctovaniDPZCRights(AXSpace dataSpace) : base(dataSpace)
		{ }

		/// <summary>
		/// For a settlement with no rows, every property gets Read except Rok, DatumOd and DatumDo,
		/// which get ExcludeRights. Once at least one row exists the mapping is inverted, so only
		/// those three properties get Read.
		/// </summary>
		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			// A null value or any other type gives null here and falls through to the base rule.
			VyuctovaniDPZC dataTyped = data as VyuctovaniDPZC;
			if (dataTyped != null)
			{
				//Pokud jsem VYPRÁZDNĚNÝ, chci mít práva na VŠECHNO!
				if (dataTyped.Radky.Count == 0)
				{
					RightEnum right = RightEnum.Read;
					if (propertyName == "Rok" || propertyName == "DatumOd" || propertyName == "DatumDo")
					{
						right = RightEnum.ExcludeRights;
					}
					return right;
				}
				//Pokud jsem VYPLNĚNÝ, chci mít práva jen pro Rok a DatumOD a Datumdo
				else
				{
					RightEnum right = RightEnum.ExcludeRights;
					if (propertyName == "Rok" || propertyName == "DatumOd" || propertyName == "DatumDo")
					{
						right = RightEnum.Read;
					}
					return right;
				}
				
			}
			return base.GetDataRightEnum(propertyName, data);
		}

	}

	[AXProxy(typeof(VyuctovaniDPZC))]
	public class VyuctovaniDPZCValidace : AXDataRule<VyuctovaniDPZC>
	{
		public VyuctovaniDPZCValidace(Torravio.Framework.AXSpace dataSpace) : base(dataSpace)
		{
		} 

		/// <summary>
		/// The three reason checks are independent ifs, so a single event can match more than one
		/// block.
		/// </summary>
		public override void OnChanged(VyuctovaniDPZC data, Torravio.Framework.IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			//nové vyúčtování
			if(e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.AfterCreated && data.IsNew)
			{
				// The header object is created in the settlement's own session, so it is saved
				// together with the settlement.
				data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);
				data.TypVyuctovani = TypVyuctovaniDPZCEnum.Řádné;
				data.DatumSestaveni = DateTime.Today;

				var hd = data.HlavickoveUdaje;
				HlavickoveUdajeProFU hdPred = null;

				// The settlement with the highest Rok counts as the predecessor. If it has Rok N,
				// the new settlement gets N+1 and starts from that settlement's header.
				var predchoziKniha = data.Session.Query<VyuctovaniDPZC>().OrderByDescending(x => x.Rok).FirstOrDefault();

				if (predchoziKniha != null)
				{
					data.Rok = predchoziKniha.Rok + 1;
					hdPred = predchoziKniha.HlavickoveUdaje;
				}
				else
				{
					// With no earlier settlement, the year defaults to the previous calendar year.
					// The header comes from the newest VAT return, ordered by Rok, then MesicOd,
					// then Verze, and is null when no return exists.
					data.Rok = DateTime.Today.Year - 1;
					hdPred = data.Session.Query<PriznaniKDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).
						ThenByDescending(x => x.Verze).FirstOrDefault()?.HlavickoveUdaje;
				}

				//datumOD a do je teď stejné jako období
				data.DatumOd = new DateTime(data.Rok, 1, 1);
				// One year after 1 January, minus one day, always lands on 31 December of Rok, so
				// the range covers the whole calendar year.
				data.DatumDo = data.DatumOd.AddYears(1).AddDays(-1);

				//hlavičkové údaje doplním z předchozího záznamu, pokud existuje
				if (hdPred != null)
				{
					// The values are copied field by field, so the new header is a separate object
					// and later edits do not touch the predecessor's header.
					hd.CisloFU = hdPred.CisloFU;
					hd.PracovisteFU = hdPred.PracovisteFU;
					hd.TypPlatce = hdPred.TypPlatce;
					hd.TypSubjektu = hdPred.TypSubjektu;
					hd.DIC = hdPred.DIC;
					hd.ObchodniJmenoPlatce = hdPred.ObchodniJmenoPlatce;
					hd.PrijmeniPlatce = hdPred.PrijmeniPlatce;
					hd.JmenoPlatce = hdPred.JmenoPlatce;
					hd.Email = hdPred.Email;
					hd.Telefon = hdPred.Telefon;
					hd.Ulice = hdPred.Ulice;
					hd.CisloPopisne = hdPred.CisloPopisne;
					hd.CisloOrientacni = hdPred.CisloOrientacni;
					hd.PSC = hdPred.PSC;
					hd.Obec = hdPred.Obec;
					hd.SestavilJmeno = hdPred.SestavilJmeno;
					hd.SestavilPrijmeni = hdPred.SestavilPrijmeni;
					hd.SestavilTelefon = hdPred.SestavilTelefon;
					hd.JmenoOpravneneOsoby = hdPred.JmenoOpravneneOsoby;
					hd.PrijmeniOpravneneOsoby = hdPred.PrijmeniOpravneneOsoby;
					hd.VztahOpravneneOsoby = hdPred.VztahOpravneneOsoby;
				}
				else //pokud není předchozí, vyplním z firmy
				{
					// In this branch the payer type and subject type are fixed to payer and legal
					// entity. Contact and address values come from the company, and the
					// null-conditional reads leave a field null when the company has no default
					// email, phone or registered office. The preparer and authorized-person fields
					// stay unset.
					var firma = SupervisorKlasikCore.DejFirmuProgramu(data.Session);
					hd.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
					hd.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
					hd.ObchodniJmenoPlatce = firma.Nazev;
					hd.DIC = firma.Dic;
					hd.Email = firma.VychoziEmail?.Email;
					hd.Telefon = firma.VychoziTelefon?.Cislo;
					hd.Ulice = firma.Sidlo?.Ulice;
					hd.PSC = firma.Sidlo?.PSC;
					hd.Obec = firma.Sidlo?.Obec;
				}
			}

			//pokud se obnoví záznam z Delete, tak by neměl mít období do 12 měsíců a taky od-do
			if(e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.UndeleteChanged
				&& !data.IsDeleted && e.PropertyName == "Rok")
			{
				// When Rok changes during an undelete of a record that is no longer deleted, the
				// range is rebuilt from Rok so that it spans exactly that year again.
				data.DatumOd = new DateTime(data.Rok, 1, 1);
				data.DatumDo = data.DatumOd.AddYears(1).AddDays(-1);
			}

			// Both checks run in turn. When both fail, the second assignment overwrites the first,
			// so the "empty settlement" message is the one reported.
			if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.BeforeSave)
			{
				if(data.Rok == 0)
				{
					e.Error = "Nezadán rok vyúčtování";
				}

				if (!data.Radky.Any())
				{
					e.Error = "Vyúčtováni je prázdné";
				}
			}
		}

		/// <summary>
		/// A new collection is built on every access, so changing the returned list has no effect
		/// on later calls.
		/// </summary>
		public override Collection<string> PropertiesToValidate => new Collection<string>() { "Obdobi", "TypObdobi", "Rok" };

	}
}
