/*
 * Models one payroll line within a payroll document group, holding days, hours, quantity, rate and
 * amount together with cost-centre, activity, contract and machine assignments. A companion rights
 * class narrows what can be edited on a line. When a line is tied to a form row, that row's flags
 * make individual value properties read-only; in every other case the base rules decide.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
	[DataInfo("Složka mzdy")]
	[Mzdy]
	public class MzdovaSlozka : DatovyObjekt
	{
		private SkupinaMzdovehoDokladu _SkupinaDokladu;
		private DruhMzdy _druhMzdy;
		private decimal _Dny;
		private decimal _Hodiny;
		private decimal _Mnozstvi;
		private decimal _Sazba;
		private decimal _Castka;
		private Stredisko _Stredisko;
		private Cinnost _Cinnost;
		private Zakazka _Zakazka;
		private Stroj _Stroj;
		private string _Poznamka;
		private MzdovyFormularRadek _RadekFormulare;
		private ZamestnanecSrazka _Srazka;

		public MzdovaSlozka(Session session) : base(session)
		{
		}

		public override bool GenerujeGUID
		{
			get { return false; }
		}

		/// <summary>
		/// XPO pairs the two ends of a relation by this association name, so it has to match the
		/// name used on the SkupinaMzdovehoDokladu side.
		/// </summary>
		[AXBindable("Skupina")]
		[Association("SkupinaMD-RadkyMD")]
		public SkupinaMzdovehoDokladu SkupinaDokladu
		{
			get { return GetMemberValue(nameof(SkupinaDokladu), ref _SkupinaDokladu); }
			set { SetMemberValue(nameof(SkupinaDokladu), value, ref _SkupinaDokladu); }
		}

		[AXBindable("Druh mzdy")]
		public DruhMzdy DruhMzdy
		{
			get { return GetMemberValue(nameof(DruhMzdy), ref _druhMzdy); }
			set { SetMemberValue(nameof(DruhMzdy), value, ref _druhMzdy); }
		}

		[AXBindable("Dny")]
		public decimal Dny
		{
			get { return GetMemberValue(nameof(Dny), ref _Dny); }
			set { SetMemberValue(nameof(Dny), value, ref _Dny); }
		}

		[AXBindable("Hodiny")]
		public decimal Hodiny
		{
			get { return GetMemberValue(nameof(Hodiny), ref _Hodiny); }
			set { SetMemberValue(nameof(Hodiny), value, ref _Hodiny); }
		}

		[AXBindable("Množství")]
		public decimal Mnozstvi
		{
			get { return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); }
			set { SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); }
		}

		[AXBindable("Sazba")]
		public decimal Sazba
		{
			get { return GetMemberValue(nameof(Sazba), ref _Sazba); }
			set { SetMemberValue(nameof(Sazba), value, ref _Sazba); }
		}

		[AXBindable("Částka")]
		public decimal Castka
		{
			get { return GetMemberValue(nameof(Castka), ref _Castka); }
			set { SetMemberValue(nameof(Castka), value, ref _Castka); }
		}

		[AXBindable("Středisko")]
		public Stredisko Stredisko
		{
			get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
			set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
		}

		[AXBindable("Činnost")]
		public Cinnost Cinnost
		{
			get { return GetMemberValue(nameof(Cinnost), ref _Cinnost); }
			set { SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }
		}

		[AXBindable("Zakázka")]
		public Zakazka Zakazka
		{
			get { return GetMemberValue(nameof(Zakazka), ref _Zakazka); }
			set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }
		}

		[AXBindable("Stroj")]
		public Stroj Stroj
		{
			get { return GetMemberValue(nameof(Stroj), ref _Stroj); }
			set { SetMemberValue(nameof(Stroj), value, ref _Stroj); }
		}

		/// <summary>
		/// A size of -1 maps to an unlimited-length text column in XPO.
		/// </summary>
		[AXBindable("Poznamka")]
		[Size(-1)]
		public string Poznamka
		{
			get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
			set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
		}

		[AXBindable("Řádek formuláře")]
		public MzdovyFormularRadek RadekFormulare
		{
			get { return GetMemberValue(nameof(RadekFormulare), ref _RadekFormulare); }
			set { SetMemberValue(nameof(RadekFormulare), value, ref _RadekFormulare); }
		}

		/// <summary>
		/// The association name links this line to the collection on the ZamestnanecSrazka side of
		/// the relation.
		/// </summary>
		[AXBindable("Srážka")]
		[Association("ZamestnanecSrazka-Srazeno")]
		public ZamestnanecSrazka Srazka
		{
			get { return GetMemberValue(nameof(Srazka), ref _Srazka); }
			set { SetMemberValue(nameof(Srazka), value, ref _Srazka); }
		}

		/// <summary>
		/// Unlike the other properties, this one has no backing field and keeps its value in XPO's
		/// own property storage.
		/// </summary>
		[AXBindable("PraceVRizikovychProfesich")]
		public bool PraceVRizikovychProfesich
		{
			get { return GetPropertyValue<bool>(nameof(PraceVRizikovychProfesich)); }
			set { SetPropertyValue<bool>(nameof(PraceVRizikovychProfesich), value); }
		}

		/// <summary>
		/// Formats as "document employee, wage kind"; a null SkupinaDokladu or DruhMzdy leaves its
		/// parts empty.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return string.Format("{0} {1}, {2}", SkupinaDokladu?.Doklad.ThisString, SkupinaDokladu?.Zamestnanec?.ThisString, DruhMzdy?.Nazev);
		}

	}


	/// <summary>
	/// Calculates access rights for MzdovaSlozka data, locking down properties according to the
	/// form row the line belongs to.
	/// </summary>
	[AXProxy(typeof(MzdovaSlozka))]
	public class MzdovaSlozkaRights : PravaKDatum
	{
		public MzdovaSlozkaRights(AXSpace dataSpace) : base(dataSpace)
		{
		}

		/// <summary>
		/// Checks run in order: data that is not a MzdovaSlozka, a line without a form row and a
		/// whole-object request all fall back to the base rules before any per-property limit
		/// applies.
		/// </summary>
		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			var slozka = data as MzdovaSlozka;
			if (slozka == null)
			{
				return base.GetDataRightEnum(propertyName, data);
			}

			MzdovyFormularRadek radek = slozka.RadekFormulare;
			if (radek == null)
			{
				return base.GetDataRightEnum(propertyName, data);
			}

			// A request for the whole object follows the base rules; limits apply only per property.
			if (propertyName == null)
			{
				return base.GetDataRightEnum(propertyName, data);
			}

			// Each value property becomes Read when the form row does not expose it; for example,
			// with ZpristupnitHodiny false Hodiny is Read, while Dny still follows the base rules
			// if ZpristupnitDny is true.
			if (propertyName == nameof(MzdovaSlozka.Dny) && !radek.ZpristupnitDny)
				return RightEnum.Read;
			if (propertyName == nameof(MzdovaSlozka.Hodiny) && !radek.ZpristupnitHodiny)
				return RightEnum.Read;
			if (propertyName == nameof(MzdovaSlozka.Mnozstvi) && !radek.ZpristupnitMnozstvi)
				return RightEnum.Read;
			if (propertyName == nameof(MzdovaSlozka.Sazba) && !radek.ZpristupnitSazbu)
				return RightEnum.Read;
			if (propertyName == nameof(MzdovaSlozka.Castka) && !radek.ZpristupnitCastku)
				return RightEnum.Read;
			// Once a line has a form row, its link to that row and its wage kind are always Read,
			// whatever the row's flags.
			if (new[]
			{
				nameof(MzdovaSlozka.RadekFormulare),
				nameof(MzdovaSlozka.DruhMzdy)
			}.Contains(propertyName))
			{
				return RightEnum.Read;
			}

			// Properties not named above keep the base rights.
			return base.GetDataRightEnum(propertyName, data);
		}
	}
}
