using System.Linq;
using System;
using DevExpress.Xpo;

namespace Alvilia.Aplikace {
	/// <summary>
	/// Pomocna trida pro napocitani dochazky za mesic, jde o to
	/// rychle secist direct v xpo.
	/// A nedat tu napocitavani primo do XPCollection, to by bylo pomale.
	/// </summary>
	public class NapocetSmenZaMesic {
		public System.TimeSpan Evidovano = System.TimeSpan.Zero;
		public System.TimeSpan Vykazano = System.TimeSpan.Zero;
		public System.TimeSpan VykazanaAbsence = System.TimeSpan.Zero;
		public System.TimeSpan VykazanaPrace = System.TimeSpan.Zero;
		public System.TimeSpan VykazanoBezNV = System.TimeSpan.Zero;
		public float Fond = 0;
		public DateTime KeDni;


		public NapocetSmenZaMesic() { }


		internal void PridejSmenu(PracovniSmena item) {

			// Shifts starting after today are skipped entirely, so none of the totals include
			// future days.
			if(item.ZakladniDobaOd.Date <= System.DateTime.Today) {
				// KeDni keeps the latest start among counted shifts.
				if(item.ZakladniDobaOd > KeDni) {
					KeDni = item.ZakladniDobaOd;
				}
				if(item.ZakladniDobaOd.Date == DateTime.Today) {
					item.Dochazka.Load();
					// A shift is open when none of its attendance records marks the end of the
					// shift.
					bool jeOtevySmena = item.Dochazka.FirstOrDefault(p => p.JeKonecSmeny) == null;
					// An open shift today counts reported hours toward the fund, capped at the
					// daily fund, so unworked future hours of today are excluded. E.g. 3.5 h
					// reported of an 8 h fund adds 3.5.
					Fond += jeOtevySmena ? Math.Min((float)(item.Vykazano.TotalHours), item.DenniFond) : item.DenniFond;
				} else {
					Fond += item.DenniFond;
				}

				VykazanoBezNV += item.VykaznoBezNV;
				VykazanaAbsence += item.DenniVykazanaAbsence;
				Vykazano += item.Vykazano;
				VykazanaPrace += item.DenniVykazanaPrace;
				Evidovano += item.DenniDochazkaCelkem;
			}
		}
	}
}
