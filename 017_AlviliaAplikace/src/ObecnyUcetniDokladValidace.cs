/*
 * Keeps a general accounting document consistent with its accounting entries and VAT rows as
 * change events arrive, always after the base OnChanged. Property assignments propagate Datum,
 * DUZP, MesicDPH, DIC and EvidencniCisloDD to children, and toggling DPHpocitat either
 * recalculates VAT or strips VAT data from entries. A validation event with no property name
 * tidies the VAT rows and derives JeDanovyDoklad and MesicDPH.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace {
	[AXProxy(typeof(ObecnyUcetniDoklad))]
	public class ObecnyUcetniDokladValidace : DokladValidace<ObecnyUcetniDoklad> {

		public ObecnyUcetniDokladValidace(AXSpace dataSpace) : base(dataSpace) {
		}

		public override void OnChanged(ObecnyUcetniDoklad data, IAXObjectChangedEventArgs e) {

			base.OnChanged(data, e);

			DateTime datumDokladu;

			// Entries that carried the old document date follow the new one: moving Datum from 1
			// March to 5 March re-dates only entries dated 1 March.
			if (e.IsPropertyChanged(nameof(ObecnyUcetniDoklad.Datum))) {
				var p = e.OldValue;
				if (p is DateTime p1) {
					datumDokladu = p1;
					foreach (var uz in data.UcetniZapisy.ToList()) {
						if (uz.Datum == datumDokladu) {
							uz.Datum = data.Datum;
						}
					}
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.PROPERTYASSIGNED && !data.IsDeleted) {
				if (e.PropertyName == nameof(ObecnyUcetniDoklad.DPHpocitat)) {

					if (data.DPHpocitat) {
						data.PrepoctiDPH();
						data.DUZP = data.Datum;
						data.TriggerPropertyChanged(nameof(ObecnyUcetniDoklad.DUZP));
					}
					else {
						// Turning VAT off clears the VAT group and tax base on every entry, with
						// that entry's validator, when it has one, suspended around both
						// assignments.
						foreach (var uz in data.UcetniZapisy) {
							var uzv = uz.DejValidace<UcetniZapisValidace>();
							uzv?.SuspendValidations();
							uz.SkupinaDPH = null;
							uz.ZakladDane = 0.0M;
							uzv?.ResumeValidations();
						}
					}
				}

				// Header edits reach the VAT rows only while VAT is calculated.
				if (data.DPHpocitat) {
					if (e.PropertyName == nameof(ObecnyUcetniDoklad.Datum)) {
						data.DUZP = data.Datum;
					}

					if (e.PropertyName == nameof(ObecnyUcetniDoklad.DUZP)) {
						int mesic = 0;
						int rok = 0;
						DateTime tmp = data.DUZP;
						mesic = tmp.Month;
						tmp = data.DUZP;
						rok = tmp.Year;
						// The VAT month is looked up again only when it no longer matches the
						// month and year of DUZP; FirstOrDefault leaves it null when no such
						// MesicDPH exists.
						if (data.MesicDPH is null || data.MesicDPH.Mesic != mesic || data.MesicDPH.Rok != rok) {
							data.MesicDPH = data.Session.Query<MesicDPH>().FirstOrDefault(x => x.Rok == rok && x.Mesic == mesic);
						}
						foreach (var rdph in data.RadkyDPH) {
							rdph.Datum = data.DUZP;
						}
					}

					if (e.PropertyName == nameof(ObecnyUcetniDoklad.MesicDPH)) {
						foreach (var rdph in data.RadkyDPH) {
							rdph.MesicDPH = data.MesicDPH;
						}
					}

					if (e.PropertyName == nameof(ObecnyUcetniDoklad.DIC)) {
						foreach (var rdph in data.RadkyDPH) {
							rdph.DIC = data.DIC;
						}
					}

					if (e.PropertyName == nameof(ObecnyUcetniDoklad.EvidencniCisloDD)) {
						foreach (var rdph in data.RadkyDPH) {
							rdph.EvidencniCisloDD = data.EvidencniCisloDD;
						}
					}
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.VALIDATE && !data.IsDeleted && e.PropertyName == null) {

				if (data.RadkyDPH.Count > 0) {
					data.JeDanovyDoklad = true;
					foreach (var r in data.RadkyDPH.ToList()) {
						// Rows with zero base and zero total are deleted; the rest take a missing
						// month (null or before 1990), DIC, date or evidence number from the
						// header and lose CekaNaSchvaleni.
						if (r.ZakladCM == 0 && r.CelkemCM == 0) {
							r.Delete();
						}
						else {
							if (r.MesicDPH is null || r.MesicDPH.Rok < 1990) {
								r.MesicDPH = data.MesicDPH;
							}
							if (string.IsNullOrWhiteSpace(r.DIC)) {
								r.DIC = data.DIC;
							}
							datumDokladu = r.Datum;
							if (datumDokladu.Year < 1990) {
								r.Datum = data.DUZP;
							}
							if (string.IsNullOrWhiteSpace(r.EvidencniCisloDD)) {
								r.EvidencniCisloDD = data.EvidencniCisloDD;
							}
							r.CekaNaSchvaleni = false;
						}
					}

					// The header month survives only if it matches every row: header null with
					// rows A, A gives A; rows A, B, or header X with row A, give null.
					if (!data.DPHpocitat) {
						MesicDPH m = data.MesicDPH;
						foreach (var r in data.RadkyDPH) {
							if (m is null) {
								m = r.MesicDPH;
							}
							else if (m is not null && m != r.MesicDPH) {
								m = null;
								break;
							}
						}
						data.MesicDPH = m;
					}
				}
				else {
					data.JeDanovyDoklad = false;
					data.MesicDPH = null;
				}
			}
		}

		public override Collection<string> PropertiesToValidate {
			get {
				var c = base.PropertiesToValidate;
				c.Add(nameof(ObecnyUcetniDoklad.DUZP));
				c.Add(nameof(ObecnyUcetniDoklad.MesicDPH));
				c.Add(nameof(ObecnyUcetniDoklad.EvidencniCisloDD));
				c.Add(nameof(ObecnyUcetniDoklad.DPHpocitat));
				return c;
			}
		}

		/// <summary>
		/// Only a SablonaObecnyUcetniDoklad template sets DPHpocitat, after the base has applied
		/// its template defaults.
		/// </summary>
		public override void NastavHodnotyPodleSablony(ObecnyUcetniDoklad data) {
			base.NastavHodnotyPodleSablony(data);
			var sablona = data.Sablona as SablonaObecnyUcetniDoklad;
			if (sablona is not null) {
				data.DPHpocitat = sablona.DPHdleUcetnichZapisu;
			}
		}
	}
}
