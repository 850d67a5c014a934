/*
 * Reacts to changes of an attendance entry. New entries are stamped with the current system time
 * and a user-edit origin. Picking a shift fills the user and, if still unset, the time, and
 * choosing a Typ sets the four kind flags. A time on another day is moved onto the shift's date.
 * Changes to time, type code or flags, a shift switch or a deletion mark the affected shifts for
 * recalculation.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ZaznamDochazky))]
	public class ZaznamDochazkyValidace : AXDataRule<ZaznamDochazky>
	{

		private BLDochazka blDochazka = new BLDochazka();

		public ZaznamDochazkyValidace(AXSpace dataSpace)
			: base(dataSpace) { }

		public override void OnChanged(ZaznamDochazky data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if ((e.Reason == IAXObjectChangedReasonEnum.Creating) && (data.IsNew))
			{
				data.CasSystem = DateTime.Now;
				data.TypZapisu = ZaznamDochazky.TypZapisuDochazkyEnum.EditaceUživatelem;
			}

			if ((e.Reason == IAXObjectChangedReasonEnum.UpdateOfData) && (data.TypZapisu == ZaznamDochazky.TypZapisuDochazkyEnum.EditaceUživatelem)
				&& (e.PropertyName == "Smena") && (data.Smena is not null))
			{
				data.Kdo = data.Smena.Subjekt.Uzivatel;
				if (data.Cas == DateTime.MinValue)
					data.Cas = data.Smena.ZakladniDobaOd;
			}

			// Only an arrival gets its TypDochazky replaced with the value from
			// BLDochazka.DejTypSmeny; other types keep theirs.
			if ((e.Reason == IAXObjectChangedReasonEnum.UpdateOfData) && (e.PropertyName == "Typ") && (e.NewValue is ZaznamDochazky.TypDochazkyEnum.Příchod))
			{
				data.TypDochazky = BLDochazka.DejTypSmeny(data.Session);
			}

			if ((e.Reason == IAXObjectChangedReasonEnum.UpdateOfData) && (e.PropertyName == "Typ") && (e.NewValue is ZaznamDochazky.TypDochazkyEnum))
			{
				switch ((ZaznamDochazky.TypDochazkyEnum)e.NewValue)
				{
					case ZaznamDochazky.TypDochazkyEnum.Začátek:
						// A start whose type code equals BLDochazka.KodTypDochazky also counts as
						// an arrival, so both flags are set. A missing TypDochazky or any other
						// code sets the start flag alone. Jiný has no case and leaves the flags
						// untouched.
						if ((data.TypDochazky is null) || (data.TypDochazky.Kod != BLDochazka.KodTypDochazky))
						{
							data.JeZacatekSmeny = true;
							data.JePrichod = false;
							data.JeOdchod = false;
							data.JeKonecSmeny = false;
						}
						else
						{
							data.JeZacatekSmeny = true;
							data.JePrichod = true;
							data.JeOdchod = false;
							data.JeKonecSmeny = false;
						}
						break;
					case ZaznamDochazky.TypDochazkyEnum.Příchod:
						data.JeZacatekSmeny = false;
						data.JePrichod = true;
						data.JeOdchod = false;
						data.JeKonecSmeny = false;
						break;
					case ZaznamDochazky.TypDochazkyEnum.Odchod:
						data.JeZacatekSmeny = false;
						data.JePrichod = false;
						data.JeOdchod = true;
						data.JeKonecSmeny = false;
						break;
					case ZaznamDochazky.TypDochazkyEnum.Konec:
						data.JeZacatekSmeny = false;
						data.JePrichod = false;
						data.JeOdchod = false;
						data.JeKonecSmeny = true;
						break;
				}
			}

			// Keeps the time of day but takes the date from the shift's ZakladniDobaOd, so
			// 23:10:05 on any other day becomes 23:10:05 on the shift's day. Fractions of a second
			// are dropped. The return skips every later step of this call.
			if ((e.Reason == IAXObjectChangedReasonEnum.UpdateOfData) && (e.PropertyName == "Cas") && (data.Smena is not null) && (data.Cas.Date != data.Smena.ZakladniDobaOd.Date))
			{
				data.Cas = data.Smena.ZakladniDobaOd.Date.AddHours(data.Cas.Hour).AddMinutes(data.Cas.Minute).AddSeconds(data.Cas.Second);
				return;
			}

			if ((e.Reason == IAXObjectChangedReasonEnum.UpdateOfData) && (e.PropertyName == "Smena"))
			{
				// Both the old and the new shift are flagged, so an entry moving between shifts is
				// recounted on each side.
				if (e.OldValue is PracovniSmena puvodniSmena)
				{
					puvodniSmena.PrepocistDochazku = true;
					puvodniSmena.ValidationGroupIndex = 1;
				}
				if (e.NewValue is PracovniSmena novaSmena)
				{
					novaSmena.PrepocistDochazku = true;
					novaSmena.ValidationGroupIndex = 1;
					data.Kdo = data.Smena.Subjekt.Uzivatel;
				}
			}

			if (data.Smena is not null)
			{
				if ((e.Reason == IAXObjectChangedReasonEnum.Deleted) || e.IsPropertyChanged(new string[] { "Cas", "TypDochazky", "JePrichod", "JeOdchod", "JeZacatekSmeny", "JeKonecSmeny" }))
				{
					data.Smena.PrepocistDochazku = true;
					data.Smena.ValidationGroupIndex = 1;
				}
			}

			// Links to neighbours marked Fake are dropped before the entry is deleted.
			if (e.Reason == IAXObjectChangedReasonEnum.Deleting)
			{
				if (data.Nasledujici?.Fake ?? false)
				{
					data.Nasledujici = null;
				}
				if (data.Predchazejici?.Fake ?? false)
				{
					data.Predchazejici = null;
				}
			}
        }

        /// <summary>
        /// The Smena and Cas names come from the Fields operands. The rest are plain strings and
        /// must match the property names checked in OnChanged.
        /// </summary>
        public override Collection<string> PropertiesToValidate
		{
			get
			{
				var fields = ZaznamDochazky.Fields;
				return new Collection<string>() { fields.Smena.PropertyName, fields.Cas.PropertyName, "Typ","TypDochazky","JePrichod","JeOdchod","JeZacatekSmeny","JeKonecSmeny"};
			}
		}
	}
}
