/*
 * Decides access rights on Osoba data for the logged-in user. Without the PravoMzdy right, birth
 * number, birth date, birthplace and citizenship are hidden, and employees become read-only. Any
 * property name containing VychoziVazba is read-only while the person has no default link.
 * Everything else falls through to the base rules.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Osoba))]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Odebrat nepoužitý parametr", Justification = "<Čeká na vyřízení>")]
	public class PravaOsob : PravaKDatum
	{
		public PravaOsob(AXSpace dataSpace) : base(dataSpace) { }

		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			if (Role.RolePrihlasenehouzivatele.PravoMzdy == false)
			{
				if (propertyName != null)
				{
					// The hide check comes first, so these four properties stay hidden even on
					// employees.
					bool jeSpecifickaVlastnost = new string[] { nameof(Osoba.RodneCislo), nameof(Osoba.DatumNarozeni), nameof(Osoba.MistoNarozeni), nameof(Osoba.StatniPrislusnost) }.Contains( propertyName );
					if (jeSpecifickaVlastnost == true) { return RightEnum.Hide; }
				}
				if (data is Osoba osoba && osoba.JeZamestnanec == true)
				{
					return RightEnum.Read;
				}
			}
			// A substring match, so nested paths starting with VychoziVazba are covered too. This
			// applies to every user, including when data is not an Osoba.
			if (propertyName?.Contains(nameof(Osoba.VychoziVazba)) == true)
			{
				if ((data as Osoba)?.VychoziVazba == null)
				{
					return RightEnum.Read;
				}
			}
			return base.GetDataRightEnum(propertyName, data);
		}
	}
}
