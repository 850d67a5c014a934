/*
 * Sets up and checks a VAT control statement record as its data rule. When such a record is first
 * created, it fills in defaults and picks the year and period that follow the latest existing
 * statement. Header data is copied from that statement, or else from the latest VAT return, or
 * else from the program's company. On a new record, a change to Obdobi or TypObdobi recomputes the
 * month range and version, and PropertiesToValidate names those two properties. On Apply, a
 * missing period or year sets the error.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace {

	/// <summary>
	/// Validace kontrolního hlášení DPH.
	/// </summary>
	[AXProxy(typeof(KontrolniHlaseniDPH))]
	public class KHDPHValiadce : AXDataRule<KontrolniHlaseniDPH> {

		public KHDPHValiadce(AXSpace dataSpace) : base(dataSpace) {}


		public override void OnChanged(KontrolniHlaseniDPH data, IAXObjectChangedEventArgs e) {
			base.OnChanged(data, e);

			// Only a freshly created, unsaved record gets defaults, and its header is replaced
			// with a new empty one before anything is copied into it.
			if (e.Reason == IAXObjectChangedReasonEnum.New && data.IsNew) {
				data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);
				data.TypPriznani = TypHlaseniDPHEnum.Řádné;
                data.TypObdobi = TypObdobíDHEnum.Měsíční;
				data.DatumSestaveni = DateTime.Today;
				data.RychlaOdpoved = RychlaOdpovedKHDPHENum.Není_rychlá_odpověď;

                HlavickoveUdajeProFU ha = data.HlavickoveUdaje;

                HlavickoveUdajeProFU poslha = null;

                // Ordering by year, then starting month, then version returns the highest version
                // of the most recent period.
                var posl = new XPQuery<KontrolniHlaseniDPH>(data.Session).OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd)
						.ThenByDescending(x => x.Verze).FirstOrDefault();
				
					if (posl != null)
					{
						// Example: a last statement ending in month 12 of year R gives year R+1,
						// period 1; otherwise period 5 of year R becomes period 6 of the same
						// year.
						if (posl.MesicDo == 12)
						{
							data.Rok = posl.Rok + 1;
							data.Obdobi = 1;
						}
						else
						{
							data.Rok = posl.Rok;
							data.Obdobi = posl.Obdobi + 1;
						}
						poslha = posl.HlavickoveUdaje;
					}
					else
					{
						// With no earlier statement, the header source falls back to the latest
						// VAT return, ordered the same way.
						var pri = new XPQuery<PriznaniKDPH>(data.Session).OrderByDescending(x => x.Rok)
							.ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
						if (pri != null)
						{
							poslha = pri.HlavickoveUdaje;
						}
					}

					// Copies the tax office, payer identity, contact, address, compiler and
					// authorised-person fields one by one into the new header.
					if (poslha != null)
					{
						ha.CisloFU = poslha.CisloFU;
						ha.PracovisteFU = poslha.PracovisteFU;
						ha.TypPlatce = poslha.TypPlatce;
						ha.TypSubjektu = poslha.TypSubjektu;
						ha.DIC = poslha.DIC;
						ha.ObchodniJmenoPlatce = poslha.ObchodniJmenoPlatce;
						ha.PrijmeniPlatce = poslha.PrijmeniPlatce;
						ha.JmenoPlatce = poslha.JmenoPlatce;
						ha.Email = poslha.Email;
						ha.Telefon = poslha.Telefon;
						ha.Ulice = poslha.Ulice;
						ha.CisloPopisne = poslha.CisloPopisne;
						ha.CisloOrientacni = poslha.CisloOrientacni;
						ha.PSC = poslha.PSC;
						ha.Obec = poslha.Obec;
						ha.SestavilJmeno = poslha.SestavilJmeno;
						ha.SestavilPrijmeni = poslha.SestavilPrijmeni;
						ha.SestavilTelefon = poslha.SestavilTelefon;
						ha.JmenoOpravneneOsoby = poslha.JmenoOpravneneOsoby;
						ha.PrijmeniOpravneneOsoby = poslha.PrijmeniOpravneneOsoby;
						ha.VztahOpravneneOsoby = poslha.VztahOpravneneOsoby;
						ha.EkonomickaCinnost = poslha.EkonomickaCinnost;
					}
					else {
					  // Without any earlier filing, the header defaults to a legal-entity payer
					  // with the company's name and tax ID, and the ?. reads leave e-mail, phone
					  // and address null when those parts are absent.
					  var firma = SupervisorKlasikCore.DejFirmuProgramu(data.Session);
						ha.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
						ha.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
						ha.ObchodniJmenoPlatce = firma.Nazev;
						ha.DIC = firma.Dic;
						ha.Email = firma.VychoziEmail?.Email;
						ha.Telefon = firma.VychoziTelefon?.Cislo;
						ha.Ulice = firma.Sidlo?.Ulice;
						ha.PSC = firma.Sidlo?.PSC;
						ha.Obec = firma.Sidlo?.Obec;
					}
			}


			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted) {
				if (data.IsNew) {
					// Example: monthly period 4 gives months 4 to 4, and quarterly period 2 gives
					// MesicDo 6 and MesicOd 4.
					if (e.PropertyName == "Obdobi" || e.PropertyName == "TypObdobi") {
						if (data.TypObdobi == TypObdobíDHEnum.Měsíční) {
							data.MesicOd = data.Obdobi;
							data.MesicDo = data.Obdobi;
						}
						else {
							data.MesicDo = data.Obdobi * 3;
							data.MesicOd = data.MesicDo - 2;
						}
						// Version is counted from earlier control statements of the same year
						// and period.
						var max = new XPQuery<KontrolniHlaseniDPH>(data.Session).Where(x => x.Rok == data.Rok && x.Obdobi == data.Obdobi).Max(x => (int?)x.Verze) ?? 0;
						// Max over no rows yields null, coalesced to 0, so the first statement for
						// a year and period gets version 1.
						data.Verze = max + 1;
					}
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.Apply) {
				// The old error is cleared first, so a corrected record passes on the next Apply.
				e.Error = null;
				if (data.Obdobi == 0 || data.Rok == 0) {
					e.Error = "Nezadáno období přiznání DPH";
				}
			}
		}

		public override Collection<string> PropertiesToValidate {
			get { return new Collection<string> {"Obdobi", "TypObdobi"}; }
		}

	}		
}
