/*
 * Holds one persistent line of a balance revaluation, linked to a closing document and to one
 * ledger balance item. It stores the paid, delivered and prescribed amounts, the old and new
 * exchange rates, and the sums already posted to MD and Dal. DouctovatMD and DouctovatDal derive
 * what is still to be posted on each side. Each is computed in the getter and also declared as a
 * PersistentAlias expression, so XPO can evaluate it inside queries.
 */
using System;

using DevExpress.Xpo;

using Torravio.Framework;
namespace Alvilia.Aplikace
{
	[DataInfo("Řádek přecenění salda")]
	public class RadekPreceneniSalda : DatovyObjekt
	{
		public RadekPreceneniSalda(Session session) : base(session) { }

		#region Persistent field

		UzaverkovyUcetniDoklad _Doklad;
		PolozkaSaldokonta _PolozkaSalda;
		decimal _CastkaUhrazeno;
		decimal _CastkaDodano;
		decimal _CastkaPredpis;
		string _Poznamka;
		float _Kurz_puvodni;
		float _Kurz_novy;
		decimal _ZuctovanoMD;
		decimal _ZuctovanoDal;

		#endregion Persistent field

		#region Informace

		public override bool GenerujeGUID { get { return false; } }

		#endregion Informace

		#region Method

		/// <summary>
		/// The short description is the balance item's string, or an empty string when no item is
		/// linked.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return PolozkaSalda?.ThisString ?? "";
		}

		#endregion Method

		#region Association links

		/// <summary>
		/// In XPO the association name must match the one on the collection side in
		/// UzaverkovyUcetniDoklad.
		/// </summary>
		[Association("UZ-Radky")]
		[AXBindable("Doklad")]
		public UzaverkovyUcetniDoklad Doklad
		{
			get { return GetMemberValue(ref _Doklad); }
			set { SetMemberValue(ref _Doklad, value); }
		}

		[Association("PolozkaSalda-Preceneni")]
		[AXBindable("Položka salda")]
		public PolozkaSaldokonta PolozkaSalda
		{
			get { return GetMemberValue(ref _PolozkaSalda); }
			set { SetMemberValue(ref _PolozkaSalda, value); }
		}

		#endregion Association links

		#region Informace

		[AXBindable("Uhrazeno", "n2")]
		public decimal CastkaUhrazeno
		{
			get { return GetMemberValue(ref _CastkaUhrazeno); }
			set { SetMemberValue(ref _CastkaUhrazeno, value); }
		}

		[AXBindable("Dodáno")]
		public decimal CastkaDodano
		{
			get { return GetMemberValue(ref _CastkaDodano); }
			set { SetMemberValue(ref _CastkaDodano, value); }
		}

		[AXBindable("Předpis", "n2")]
		public decimal CastkaPredpis
		{
			get { return GetMemberValue(ref _CastkaPredpis); }
			set { SetMemberValue(ref _CastkaPredpis, value); }
		}

		/// <summary>
		/// In XPO, a size of -1 makes this an unlimited-length text column.
		/// </summary>
		[AXBindable("Poznámka")]
		[Size(-1)]
		public string Poznamka
		{
			get { return GetMemberValue(ref _Poznamka); }
			set { SetMemberValue(ref _Poznamka, value); }
		}

		[AXBindable("Kurz původní")]
		public float Kurz_puvodni
		{
			get { return GetMemberValue(ref _Kurz_puvodni); }
			set { SetMemberValue(ref _Kurz_puvodni, value); }
		}

		[AXBindable("Kurz nový")]
		public float Kurz_novy
		{
			get { return GetMemberValue(ref _Kurz_novy); }
			set { SetMemberValue(ref _Kurz_novy, value); }
		}

		[AXBindable("Zúčtováno MD")]
		public decimal ZuctovanoMD
		{
			get { return GetMemberValue(ref _ZuctovanoMD); }
			set { SetMemberValue(ref _ZuctovanoMD, value); }
		}

		[AXBindable("Zúčtováno Dal")]
		public decimal ZuctovanoDal
		{
			get { return GetMemberValue(ref _ZuctovanoDal); }
			set { SetMemberValue(ref _ZuctovanoDal, value); }
		}

		[PersistentAlias("Round(Iif(PolozkaSalda.JePohledavka,Iif(PolozkaSalda.Druh=1,CastkaUhrazeno,CastkaPredpis),Iif(PolozkaSalda.Druh=11,CastkaDodano,CastkaUhrazeno))*Round(ToDecimal(Kurz_novy),4),2)-ZuctovanoMD")]
		[AXBindable("Doúčtovat MD")]
		public decimal DouctovatMD
		{
			get
			{
				// For a receivable, an advance given uses the paid amount and anything else uses
				// the prescribed amount. Otherwise, an advance received uses the delivered amount
				// and anything else the paid amount. The getter reads PolozkaSalda without a null
				// check, so the item must be set.
				decimal cast = default(decimal);

				if (PolozkaSalda.JePohledavka)
				{
					if (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha)
					{
						cast = CastkaUhrazeno;
					}
					else
					{
						cast = CastkaPredpis;
					}
				}
				else
				{
					if (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
					{
						cast = CastkaDodano;
					}
					else
					{
						cast = CastkaUhrazeno;
					}
				}

				// The float rate is converted to decimal before multiplying, and the result is
				// rounded to 2 places before the posted sum is subtracted. For example, 1000 ×
				// 25.5 gives 25500.00, and with 25000 already posted this returns 500.00.
				return AXMath.Round(cast * Convert.ToDecimal(Kurz_novy), 2) - ZuctovanoMD;
			}
		}

		[PersistentAlias("Round(Iif(PolozkaSalda.JePohledavka,Iif(PolozkaSalda.Druh=1,CastkaDodano,CastkaUhrazeno),Iif(PolozkaSalda.Druh=11,CastkaUhrazeno,CastkaPredpis))*Round(ToDecimal(Kurz_novy),4),2)-ZuctovanoDal")]
		[AXBindable("Doúčtovat DAL")]
		public decimal DouctovatDal
		{
			get
			{
				// This mirrors the MD choice with the sides swapped. A receivable advance uses the
				// delivered amount and other receivables the paid amount. A payable advance uses
				// the paid amount and other payables the prescribed amount.
				decimal cast = default(decimal);

				if (PolozkaSalda.JePohledavka)
				{
					if (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha)
					{
						cast = CastkaDodano;
					}
					else
					{
						cast = CastkaUhrazeno;
					}
				}
				else
				{
					if (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
					{
						cast = CastkaUhrazeno;
					}
					else
					{
						cast = CastkaPredpis;
					}
				}

				return AXMath.Round(cast * Convert.ToDecimal(Kurz_novy), 2) - ZuctovanoDal;
			}
		}
		#endregion Informace
	}
}
