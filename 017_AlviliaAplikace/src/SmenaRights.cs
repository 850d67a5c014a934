/*
 * Decides access rights to PracovniSmena data per property. It checks, in order, for
 * administrators, then the two daily totals, then Dochazka and PohybyPrace on an actual shift, and
 * otherwise falls back to the base rules.
 */
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(PracovniSmena))]
	class SmenaRights : PravaKDatum
	{
		public SmenaRights(AXSpace dataSpace) : base(dataSpace)
		{

		}

		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			// Checked first, so administrators get full rights even to the daily totals that
			// everyone else may only read.
			if (Role.RolePrihlasenehouzivatele?.JeAdministrator ?? false)
			{
				return RightEnum.Plne;
			}
			if (propertyName == nameof(PracovniSmena.DenniVykazanaPrace) || propertyName == nameof(PracovniSmena.DenniDochazkaPrace))
			{
				return RightEnum.Cteni;
			}
			PracovniSmena smena = data as PracovniSmena;
			if (smena != null)
			{
				if (propertyName == nameof(PracovniSmena.Dochazka))
				{
					if (Role.RolePrihlasenehouzivatele?.PravoSpravce ?? false)
					{
						return RightEnum.Plne;
					}
					return RightEnum.Cteni;

				}
				if (propertyName == nameof(PracovniSmena.PohybyPrace))
				{
					if (smena.Subjekt?.Oid == Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid)
					{
						// The check is inclusive: a shift whose ZakladniDobaOd falls exactly seven
						// days before today is already read-only for its owner.
						if (smena?.ZakladniDobaOd <= DateTime.Today.AddDays(-7))
						{
							return RightEnum.Cteni;
						}
						return RightEnum.Plne;
					}
					return RightEnum.Zadne;
				}
			}

			return base.GetDataRightEnum(propertyName, data);

		}
	}
}
