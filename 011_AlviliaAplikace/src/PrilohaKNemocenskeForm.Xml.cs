/*
 * Builds the XML attachment for one benefit claim as an in-memory XDocument and returns it, or
 * returns null after showing a dialog when required data is missing. Data comes from the form's
 * own controls, from MujZamestnanec, MojeFirma and MojePlatebniUdaje, and from the DLOData,
 * OPPData, OSEData and PPMData objects that the Pull methods fill at the start. The tree is built
 * top-down: each container element is appended and then looked up again by its local name before
 * children are added to it, so the order of Add calls sets the element order. KodDavky selects
 * which benefit section is written inside davka, and the AkcePodani flags further shape the DLO
 * and OSE sections.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
	{

		/// <summary>
		/// Produces the document in a fixed order: header (dokument), insured person (pojistenec),
		/// employment (zamestnani), an optional reference period (rozhodneObdobi), the benefit
		/// section (davka), optional free text, contact (kontaktPracovnik) and, for most codes,
		/// payment details (platebniSpojeni). It can return null in three places: when the employee
		/// has no identifier, and when OSE or DLO validation fails. Callers must check for null
		/// before saving or sending the result.
		/// </summary>
		private XDocument VygenerujXML2025()
		{
			// All four Pull calls run whatever KodDavky is, so DLOData, OPPData, OSEData and
			// PPMData are filled before any branch below reads them. PPMData is also read early,
			// in the cisloRozhodnuti condition, before the PPM branch itself runs.
			this.PullDataFromDLOForm();
			this.PullDataFromOPPForm();
			this.PullDataFromOSEForm();
			this.PullDataFromPPMForm();
			// Prijmy is overwritten with the normalized list before the reference period rows are
			// written from it. The new list stays on the form even if the method later returns
			// null.
			this.Prijmy = this.NormalizujPrijmyRozhodnehoObdobi(this.Prijmy);
			// Every element below is created in this namespace. All later lookups compare only
			// p.Name.LocalName, so the namespace plays no part in finding elements again.
			XNamespace ns = "http://schemas.cssz.cz/nem/NEMPRI25";
			// Array.Empty selects the params overload with no content, so the document starts with
			// only the declaration, and the root is added in a separate step.
			XDocument xml = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), Array.Empty<object>());
			// KodDavky drives every branch below. A value that matches none of the compared codes
			// still produces a davka with an empty child named after the lowercased code, with no
			// rozhodneObdobi and no platebniSpojeni.
			this.KodDavky = this.TypPrilohy;
			xml.Add(new XElement(ns + "NEMPRI", new XAttribute("version", "1.0")));
			XElement koren = xml.Root;
			// Exactly one datovaVeta is created, so each later koren.Element(ns + "datovaVeta")
			// call returns this same element.
			koren.Add(new XElement(ns + "datovaVeta", new XAttribute("poradoveCislo", "1")));
			koren.Element(ns + "datovaVeta").Add(new XElement(ns + "dokument"));
			// Only one dokument exists in the document, so FirstOrDefault returns the element that
			// was just added. Later steps follow the same pattern: append an empty container, then
			// fetch it by local name so children can be added to it.
			XElement dokument = (from p in xml.Descendants()
			where p.Name.LocalName == "dokument"
			select p).FirstOrDefault<XElement>();
			dokument.Add(new XElement(ns + "kodOSSZ", this.MojeFirma.CisloCSSZ));
			dokument.Add(new XElement(ns + "druhDavky", this.KodDavky));
			// The header always marks the submission as not corrective ("0"). This method has no
			// path that writes another value.
			dokument.Add(new XElement(ns + "opravnePodani", "0"));
			// DejText turns the control value into a string. Hyphens are removed first and
			// surrounding spaces are trimmed afterwards, so "123-456 " becomes "123456".
			string cisloRozhodnuti = PrilohaKNemocenskeForm.DejText(this.CisloRozhodnuti).Replace("-", "").Trim();
			// The decision number is written for every code except PPM with a nonzero PPM_Duvod,
			// and only when non-blank. For example, PPM with PPM_Duvod 2 omits it, while PPM with
			// PPM_Duvod 0 and "123456" writes it.
			if ((this.KodDavky != "PPM" || this.PPMData.PPM_Duvod == 0) && !string.IsNullOrWhiteSpace(cisloRozhodnuti))
			{
				dokument.Add(new XElement(ns + "cisloRozhodnuti", cisloRozhodnuti));
			}
			// The header always says "0" for zahranicni here. No field of the form changes it.
			dokument.Add(new XElement(ns + "zahranicni", "0"));
			string rodneCislo = string.Empty;
			// EvCisloSpCizince takes precedence, even when RC is also filled. The RC is used only
			// when no such number is present.
			if (!string.IsNullOrEmpty(this.MujZamestnanec.EvCisloSpCizince))
			{
				rodneCislo = this.MujZamestnanec.EvCisloSpCizince;
			}
			else if (!string.IsNullOrEmpty(this.MujZamestnanec.RC))
			{
				// Slashes are stripped from the RC, so "123456/7890" is written as "1234567890".
				// No other characters are removed.
				rodneCislo = this.MujZamestnanec.RC.Replace("/", "");
			}
			else
			{
				// With neither identifier the user sees an error dialog and the partly built
				// document is discarded. The Pull calls and the Prijmy replacement above have
				// already taken effect by then.
				SupervisorCore.ShowDialogMessage("Není zadáno rodné číslo ani evidenční číslo SP zahraničního pracovníka. XML nevygenerován", "", SupervisorCore.AXDialogButtons.OK, new SupervisorCore.AXDialogIcons?(SupervisorCore.AXDialogIcons.Error));
				return null;
			}
			// pojistenec is appended after dokument, and its three children are written in the
			// listed order. rodneCislo holds either the foreign number or the RC without the
			// slash.
			koren.Element(ns + "datovaVeta").Add(new XElement(ns + "pojistenec", new object[]
			{
				new XElement(ns + "jmeno", this.MujZamestnanec.Jmeno),
				new XElement(ns + "prijmeni", this.MujZamestnanec.Prijmeni),
				new XElement(ns + "rodneCislo", rodneCislo)
			}));
			koren.Element(ns + "datovaVeta").Add(new XElement(ns + "zamestnani"));
			XElement zamestnani = (from p in xml.Descendants()
			where p.Name.LocalName == "zamestnani"
			select p).FirstOrDefault<XElement>();
			// Employer data comes from MojeFirma and is written unchanged, in this order, for
			// every code.
			zamestnani.Add(new XElement(ns + "VSZamestnavatel", this.MojeFirma.Company_VS));
			zamestnani.Add(new XElement(ns + "ICZamestnavatel", this.MojeFirma.Company_ID));
			zamestnani.Add(new XElement(ns + "nazevZamestnavatel", this.MojeFirma.Company_Name));
			// zamestnanOd is always written. Unlike the end date, it has no MinValue check.
			zamestnani.Add(new XElement(ns + "zamestnanOd", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.ZamestnanOD)));
			// The end of employment is optional. It is written only when it has a value, and that
			// value is not DateTime.MinValue.
			DateTime? zamestnanDO = this.MujZamestnanec.ZamestnanDO;
			if (zamestnanDO != null)
			{
				zamestnanDO = this.MujZamestnanec.ZamestnanDO;
				DateTime minValue = DateTime.MinValue;
				// Because the outer if already ensured a value, this condition comes down to "the
				// value is not DateTime.MinValue". MinValue is treated as an unset date, here and
				// throughout the method.
				if ((zamestnanDO == null || zamestnanDO.GetValueOrDefault() != minValue) && zamestnanDO != null)
				{
					zamestnani.Add(new XElement(ns + "zamestnanDo", PrilohaKNemocenskeForm.UpravDatumProXML(zamestnanDO.Value)));
				}
			}
			zamestnani.Add(new XElement(ns + "druhCinnosti", this.MujZamestnanec.DruhCinnosti));
			// The three action flags come from the controls' Data as boxed booleans. A null or
			// non-boolean Data makes these casts throw before any benefit section is built.
			bool vznik = (bool)this.AkcePodaniVznik.Data;
			bool trvani = (bool)this.AkcePodaniTrvani.Data;
			bool ukonceni = (bool)this.AkcePodaniUkonceni.Data;
			// trvaniNeboUkonceni groups the two follow-up actions. OSE and DLO use it to decide on
			// the end-of-payment date, the care periods and podkladyProVyplatDavky.
			bool trvaniNeboUkonceni = trvani || ukonceni;
			// The reference period is written for NEM, VPM, OPP and PPM, and for DLO or OSE only
			// when vznik is set. The same condition reappears for platebniSpojeni near the end.
			if (this.KodDavky == "NEM" || this.KodDavky == "VPM" || this.KodDavky == "OPP" || this.KodDavky == "PPM" || (vznik && (this.KodDavky == "DLO" || this.KodDavky == "OSE")))
			{
				koren.Element(ns + "datovaVeta").Add(new XElement(ns + "rozhodneObdobi"));
				XElement rozhodneObdobi = (from p in xml.Descendants()
				where p.Name.LocalName == "rozhodneObdobi"
				select p).FirstOrDefault<XElement>();
				// The period bounds come from the form's RozhodneObdobiOd and RozhodneObdobiDo
				// fields. They are written whether the month list or the predicted income follows.
				rozhodneObdobi.Add(new XElement(ns + "rozhodneObdobiOd", PrilohaKNemocenskeForm.UpravDatumProXML(this.RozhodneObdobiOd)));
				rozhodneObdobi.Add(new XElement(ns + "rozhodneObdobiDo", PrilohaKNemocenskeForm.UpravDatumProXML(this.RozhodneObdobiDo)));
				// A zero PredpokladanyPrijem selects the detailed month list built from Prijmy.
				// Any other value, including a negative one, writes only pravdepodobnaVysePrijmu.
				if (this.MujZamestnanec.PredpokladanyPrijem == decimal.Zero)
				{
					rozhodneObdobi.Add(new XElement(ns + "seznamObdobi"));
					XElement seznamObdobi = (from p in xml.Descendants()
					where p.Name.LocalName == "seznamObdobi"
					select p).FirstOrDefault<XElement>();
					// One obdobi is written per entry of the normalized Prijmy, in list order. An
					// empty list produces an empty seznamObdobi, and both totals become 0.
					foreach (PrilohaKNemocenskeForm.ZapocitatelnyPrijem zapocitatelnyPrijem in this.Prijmy)
					{
						seznamObdobi.Add(new XElement(ns + "obdobi", new object[]
						{
							new XElement(ns + "kalendarniMesic", zapocitatelnyPrijem.Mesic),
							new XElement(ns + "kalendarniRok", zapocitatelnyPrijem.Rok),
							new XElement(ns + "zapocitatelnyPrijem", (int)zapocitatelnyPrijem.Prijem),
							new XElement(ns + "vylouceneDny", zapocitatelnyPrijem.VylucneDny)
						}));
					}
					// Each amount is truncated before summing, so with two months of 100.6 each the
					// total is 200, matching the rows 100 and 100.
					rozhodneObdobi.Add(new XElement(ns + "zapocitatelnyPrijemCelkem", this.Prijmy.Sum((PrilohaKNemocenskeForm.ZapocitatelnyPrijem x) => (int)x.Prijem)));
					// The excluded days total is the plain sum of VylucneDny over the same list.
					// For example, months with 3, 0 and 2 give 5.
					rozhodneObdobi.Add(new XElement(ns + "vylouceneDnyCelkem", this.Prijmy.Sum((PrilohaKNemocenskeForm.ZapocitatelnyPrijem x) => x.VylucneDny)));
				}
				else
				{
					decimal predpokladanyPrijem = default(decimal);
					predpokladanyPrijem = this.MujZamestnanec.PredpokladanyPrijem;
					// LINQ to XML writes a decimal in invariant form, so 12500.5 appears as
					// "12500.5" regardless of the current culture.
					rozhodneObdobi.Add(new XElement(ns + "pravdepodobnaVysePrijmu", predpokladanyPrijem));
				}
			}
			// This is the same single datovaVeta as before. The variable is reused later to append
			// davka, dalsiSdeleni, kontaktPracovnik and platebniSpojeni in that order.
			XElement datovaVeta = (from p in xml.Descendants()
			where p.Name.LocalName == "datovaVeta"
			select p).FirstOrDefault<XElement>();
			// davka gets one child whose name is KodDavky in lower case. For example, "OPP"
			// becomes opp and "DLO" becomes dlo.
			datovaVeta.Add(new XElement(ns + "davka"));
			((from p in xml.Descendants()
			where p.Name.LocalName == "davka"
			select p).FirstOrDefault<XElement>()).Add(new XElement(ns + this.KodDavky.ToLower()));
			// The davka variable holds that code-named child, not the davka element itself. All
			// benefit sections below are added inside it.
			XElement davka = (from p in xml.Descendants()
			where p.Name.LocalName == this.KodDavky.ToLower()
			select p).FirstOrDefault<XElement>();
			// NEM and VPM share one employer confirmation section. Its flags are written as "1" or
			// "0", whereas OSE, DLO and PPM use "true" or "false".
			if (this.KodDavky == "NEM" || this.KodDavky == "VPM")
			{
				davka.Add(new XElement(ns + "potvrzeniZamestnavatele"));
				XElement potvrzeni = (from p in xml.Descendants()
				where p.Name.LocalName == "potvrzeniZamestnavatele"
				select p).FirstOrDefault<XElement>();
				// The flag is "1" only for the exact string "ano". Null, "Ano" or any other text
				// gives "0", and the hour fields below are then left out.
				potvrzeni.Add(new XElement(ns + "pracoval", (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano")
				{
					// F2 formats with the current culture, so under a culture with a comma
					// separator 7.5 becomes "7,50". Replace then turns it into "7.50"; under a dot
					// culture the text is already "7.50".
					potvrzeni.Add(new XElement(ns + "pocetOdpracovanychHodin", this.MujZamestnanec.A_Hodin.ToString("F2").Replace(",", ".")));
					potvrzeni.Add(new XElement(ns + "pracovniDoba", this.MujZamestnanec.A_Smena_Hodin.ToString("F2").Replace(",", ".")));
				}
				// Income from small-scale work is written only when positive, truncated to int.
				// For example, 3999.90 becomes 3999.
				if (this.MujZamestnanec.B_Zapocitatelny_Prijem > decimal.Zero)
				{
					potvrzeni.Add(new XElement(ns + "prijemMalyRozsah", (int)this.MujZamestnanec.B_Zapocitatelny_Prijem));
				}
				// Pension data follows the same pattern: the flag is always written, and the
				// detail element is written only for "ano".
				potvrzeni.Add(new XElement(ns + "pobiraDuchod", (this.MujZamestnanec.C_Pobira_Duchod == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.C_Pobira_Duchod == "ano")
				{
					string druhDuchodu = string.Empty;
					// The C_Druh null test decides whether any pension code is written, but the
					// value itself is taken from C_KodDuchodu.
					if (this.MujZamestnanec.C_Druh != null)
					{
						// C_KodDuchodu "1" maps to "S", "2" to "I3" and "8" to "I1". Any other
						// code, including null, is copied unchanged.
						if (this.MujZamestnanec.C_KodDuchodu == "1")
						{
							druhDuchodu = "S";
						}
						else if (this.MujZamestnanec.C_KodDuchodu == "2")
						{
							druhDuchodu = "I3";
						}
						else if (this.MujZamestnanec.C_KodDuchodu == "8")
						{
							druhDuchodu = "I1";
						}
						else
						{
							druhDuchodu = this.MujZamestnanec.C_KodDuchodu;
						}
					}
					// When C_Druh is null an empty druhDuchodu element is still written, because
					// an empty string is added as content.
					potvrzeni.Add(new XElement(ns + "druhDuchodu", (this.MujZamestnanec.C_Druh != null) ? druhDuchodu : string.Empty));
				}
				potvrzeni.Add(new XElement(ns + "jeStudentem", (this.MujZamestnanec.D_Je_Studentem == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.D_Je_Studentem == "ano")
				{
					// spadaDoPrazdnin exists only for students. For a non-student the element is
					// left out, not written as "0".
					potvrzeni.Add(new XElement(ns + "spadaDoPrazdnin", (this.MujZamestnanec.D_Zamestnan_Jen_O_Prazdninach == "ano") ? "1" : "0"));
				}
				// These two flags are always written, with no dependent elements, apart from the
				// volnoBezNahrady dates below.
				potvrzeni.Add(new XElement(ns + "dobaVolnaPrvniZamestnani", (this.MujZamestnanec.E_Zamestnan_Jen_Na_Dobu_Volna == "ano") ? "1" : "0"));
				potvrzeni.Add(new XElement(ns + "volnoBezNahrady", (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano")
				{
					// Both dates of the unpaid leave period are written only when the leave flag
					// is "ano". F_Od and F_Do are not checked for MinValue.
					potvrzeni.Add(new XElement(ns + "volnoBezNahradyOd", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.F_Od)));
					potvrzeni.Add(new XElement(ns + "volnoBezNahradyDo", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.F_Do)));
				}
				// nastupujePPM follows the same pattern, with the child's birth date as its
				// dependent element.
				potvrzeni.Add(new XElement(ns + "nastupujePPM", (this.MujZamestnanec.G_PPM == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.G_PPM == "ano")
				{
					potvrzeni.Add(new XElement(ns + "narozeniDitete", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.G_Datum_Narozeni)));
				}
				// H_Tehotenstvi drives prevedenaNaJinouPraci and the transfer date. The same pair
				// appears in the OSE, DLO and PPM sections.
				potvrzeni.Add(new XElement(ns + "prevedenaNaJinouPraci", (this.MujZamestnanec.H_Tehotenstvi == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.H_Tehotenstvi == "ano")
				{
					potvrzeni.Add(new XElement(ns + "datumNaJinouPraci", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.H_DatumNaJinouPraci)));
				}
				// Execution and insolvence compare against "je" rather than "ano". A value of
				// "ano" in these fields would produce "0".
				potvrzeni.Add(new XElement(ns + "exekuce", (this.MujZamestnanec.I_Exekuce == "je") ? "1" : "0"));
				potvrzeni.Add(new XElement(ns + "insolvence", (this.MujZamestnanec.I_Insolvence == "je") ? "1" : "0"));
			}
			// The OPP section writes a reduced employer confirmation (A and B only), then
			// zadostODavku, then podkladyProVyplatDavky, all as children of opp.
			if (this.KodDavky == "OPP")
			{
				davka.Add(new XElement(ns + "potvrzeniZamestnavatele"));
				XElement potvrzeni = (from p in xml.Descendants()
				where p.Name.LocalName == "potvrzeniZamestnavatele"
				select p).FirstOrDefault<XElement>();
				potvrzeni.Add(new XElement(ns + "pracoval", (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano") ? "1" : "0"));
				if (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano")
				{
					potvrzeni.Add(new XElement(ns + "pocetOdpracovanychHodin", this.MujZamestnanec.A_Hodin.ToString("F2").Replace(",", ".")));
					potvrzeni.Add(new XElement(ns + "pracovniDoba", this.MujZamestnanec.A_Smena_Hodin.ToString("F2").Replace(",", ".")));
				}
				if (this.MujZamestnanec.B_Zapocitatelny_Prijem > decimal.Zero)
				{
					potvrzeni.Add(new XElement(ns + "prijemMalyRozsah", (int)this.MujZamestnanec.B_Zapocitatelny_Prijem));
				}
				// zadostODavku is looked up by local name right after being added. Only one exists
				// in an OPP document, so FirstOrDefault returns it.
				davka.Add(new XElement(ns + "zadostODavku"));
				XElement zadost = (from p in xml.Descendants()
				where p.Name.LocalName == "zadostODavku"
				select p).FirstOrDefault<XElement>();
				// The claim start date comes from OPPData, which PullDataFromOPPForm filled at the
				// top of the method.
				zadost.Add(new XElement(ns + "odeDne", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_D_NastupujeNaOPPDne)));
				zadost.Add(new XElement(ns + "dite"));
				XElement dite = (from p in xml.Descendants()
				where p.Name.LocalName == "dite"
				select p).FirstOrDefault<XElement>();
				dite.Add(new XElement(ns + "jmeno", this.OPPData.OPP_JmenoDitete));
				dite.Add(new XElement(ns + "prijmeni", this.OPPData.OPP_PrijmeniDitete));
				// The child's RC and birth date go through the shared helper that the OSE, DLO and
				// PPM persons also use. Name and surname are always written before it.
				PrilohaKNemocenskeForm.PridejNepovinneIdentifikacniUdajeOsoby(dite, ns, this.OPPData.OPP_RodneCisloDitete, this.OPPData.OPP_DatumNarozeniDitete);
				// OPP_D_DuvodOPP is cast to the DuvodOtcovske enum and written as its member name.
				// A number with no defined member would be written as digits.
				zadost.Add(new XElement(ns + "duvodOtcovske", ((PrilohaKNemocenskeForm.DuvodOtcovske)this.OPPData.OPP_D_DuvodOPP).ToString()));
				davka.Add(new XElement(ns + "podkladyProVyplatDavky"));
				XElement podklady = (from p in xml.Descendants()
				where p.Name.LocalName == "podkladyProVyplatDavky"
				select p).FirstOrDefault<XElement>();
				// The last-day hours are written only when OPP_E_PosledniDenOdpracoval is
				// positive. The same test gates datumNavratDoPrace further down, so these three
				// values appear together.
				if (this.OPPData.OPP_E_PosledniDenOdpracoval > decimal.Zero)
				{
					podklady.Add(new XElement(ns + "pracovniDobaPoslDenPD", this.OPPData.OPP_E_DelkaSmenyPosledniDen.ToString("F2").Replace(",", ".")));
					podklady.Add(new XElement(ns + "pocetOdpracHodinPoslDenPD", this.OPPData.OPP_E_PosledniDenOdpracoval.ToString("F2").Replace(",", ".")));
				}
				// planovaneSmeny is always written. planovaneSmenyOdpracoval follows only when it
				// is "1".
				podklady.Add(new XElement(ns + "planovaneSmeny", this.OPPData.OPP_E_VPrubehuVykonavalPraci ? "1" : "0"));
				if (this.OPPData.OPP_E_VPrubehuVykonavalPraci)
				{
					podklady.Add(new XElement(ns + "planovaneSmenyOdpracoval", this.OPPData.OPP_E_VPrubehuVykonalVsechnySmeny ? "1" : "0"));
				}
				if (this.OPPData.OPP_E_PosledniDenOdpracoval > decimal.Zero)
				{
					podklady.Add(new XElement(ns + "datumNavratDoPrace", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_ZahajilVykonZamestnaniDne)));
				}
				// Up to four work intervals are stored as date pairs: 1–2, 3–4, 5–6 and 7–8. The
				// list container is created only if at least one start date is set.
				if (this.OPPData.OPP_E_Pracoval1 > DateTime.MinValue || this.OPPData.OPP_E_Pracoval3 > DateTime.MinValue || this.OPPData.OPP_E_Pracoval5 > DateTime.MinValue || this.OPPData.OPP_E_Pracoval7 > DateTime.MinValue)
				{
					podklady.Add(new XElement(ns + "seznamPraceVeDnech"));
					XElement seznamPrace = (from p in xml.Descendants()
					where p.Name.LocalName == "seznamPraceVeDnech"
					select p).FirstOrDefault<XElement>();
					if (this.OPPData.OPP_E_Pracoval1 > DateTime.MinValue)
					{
						seznamPrace.Add(new XElement(ns + "obdobi"));
						// Several obdobi elements can already exist (seznamObdobi, earlier
						// intervals), so LastOrDefault is used. In document order the newly
						// appended obdobi is the last one, because its container was added last.
						XElement obdobi = (from p in xml.Descendants()
						where p.Name.LocalName == "obdobi"
						select p).LastOrDefault<XElement>();
						obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval1)));
						// Only the start date decides whether an interval is written. The end date
						// is written as it is, even when it is DateTime.MinValue.
						obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval2)));
					}
					if (this.OPPData.OPP_E_Pracoval3 > DateTime.MinValue)
					{
						seznamPrace.Add(new XElement(ns + "obdobi"));
						XElement obdobi = (from p in xml.Descendants()
						where p.Name.LocalName == "obdobi"
						select p).LastOrDefault<XElement>();
						obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval3)));
						obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval4)));
					}
					if (this.OPPData.OPP_E_Pracoval5 > DateTime.MinValue)
					{
						seznamPrace.Add(new XElement(ns + "obdobi"));
						XElement obdobi = (from p in xml.Descendants()
						where p.Name.LocalName == "obdobi"
						select p).LastOrDefault<XElement>();
						obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval5)));
						obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval6)));
					}
					if (this.OPPData.OPP_E_Pracoval7 > DateTime.MinValue)
					{
						seznamPrace.Add(new XElement(ns + "obdobi"));
						XElement obdobi = (from p in xml.Descendants()
						where p.Name.LocalName == "obdobi"
						select p).LastOrDefault<XElement>();
						obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval7)));
						obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OPPData.OPP_E_Pracoval8)));
					}
				}
				if (!string.IsNullOrEmpty(this.OPPData.OPP_E_DalsiSdeleni))
				{
					// Free text goes directly under datovaVeta after davka. It is appended before
					// kontaktPracovnik, so it precedes it in the output.
					datovaVeta.Add(new XElement(ns + "dalsiSdeleni", this.OPPData.OPP_E_DalsiSdeleni));
				}
			}
			// OSE first checks required fields and collects every problem into one message. Only
			// after that check passes is anything added to the ose element.
			if (this.KodDavky == "OSE")
			{
				StringBuilder chyby = new StringBuilder();
				// Validation reads the OSE_D controls' Data, while the XML below reads the OSEData
				// fields filled by PullDataFromOSEForm.
				if (string.IsNullOrEmpty(this.OSE_D_JmenoOsetrovaneOsoby.Data?.ToString()) || string.IsNullOrEmpty(this.OSE_D_PrijmeniOsetrovaneOsoby.Data?.ToString()))
				{
					chyby.AppendLine("Neúplné jméno ošetřované osoby");
				}
				if (string.IsNullOrEmpty(this.OSE_D_RodneCisloOsetrovaneOsoby.Data?.ToString()))
				{
					chyby.AppendLine("Nezadáno rodné číslo ošetřované osoby");
				}
				if (this.OSE_D_DatumNarozeniOsetrovaneOsoby.Data == null)
				{
					chyby.AppendLine("Nezadán datum narození ošetřované osoby");
				}
				// The payment start date is required only for vznik, and the end date only for
				// trvani or ukonceni. These match the odeDne and doDne rules below.
				if (vznik && this.OSE_D_VyplataOd.Data == null)
				{
					chyby.AppendLine("Není zadán datum Výplata ošetřovného od");
				}
				if (trvaniNeboUkonceni && this.OSE_D_VyplataDo.Data == null)
				{
					chyby.AppendLine("Není zadán datum Výplata ošetřovného do");
				}
				// Any collected line means the user gets one warning dialog listing all problems,
				// and the method returns null without finishing the document.
				if (!string.IsNullOrEmpty(chyby.ToString()))
				{
					SupervisorCore.ShowDialogMessage(chyby.ToString(), "", SupervisorCore.AXDialogButtons.OK, new SupervisorCore.AXDialogIcons?(SupervisorCore.AXDialogIcons.Warning));
					return null;
				}
				// The three action flags are added as int content, which LINQ to XML writes as "1"
				// or "0". Each flag is written even when false.
				davka.Add(new XElement(ns + "oseVznik", vznik ? 1 : 0));
				davka.Add(new XElement(ns + "oseTrvani", trvani ? 1 : 0));
				davka.Add(new XElement(ns + "oseUkonceni", ukonceni ? 1 : 0));
				// The employer confirmation is part of OSE only when vznik is set. Inside it the
				// flags are written as "true" or "false".
				if (vznik)
				{
					davka.Add(new XElement(ns + "potvrzeniZamestnavatele"));
					XElement potvrzeni = (from p in xml.Descendants()
					where p.Name.LocalName == "potvrzeniZamestnavatele"
					select p).FirstOrDefault<XElement>();
					potvrzeni.Add(new XElement(ns + "pracoval", (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano")
					{
						potvrzeni.Add(new XElement(ns + "pocetOdpracovanychHodin", this.MujZamestnanec.A_Hodin.ToString("F2").Replace(",", ".")));
						potvrzeni.Add(new XElement(ns + "pracovniDoba", this.MujZamestnanec.A_Smena_Hodin.ToString("F2").Replace(",", ".")));
					}
					if (this.MujZamestnanec.B_Zapocitatelny_Prijem > decimal.Zero)
					{
						potvrzeni.Add(new XElement(ns + "prijemMalyRozsah", (int)this.MujZamestnanec.B_Zapocitatelny_Prijem));
					}
					potvrzeni.Add(new XElement(ns + "jeStudentem", (this.MujZamestnanec.D_Je_Studentem == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.D_Je_Studentem == "ano")
					{
						potvrzeni.Add(new XElement(ns + "spadaDoPrazdnin", (this.MujZamestnanec.D_Zamestnan_Jen_O_Prazdninach == "ano") ? "true" : "false"));
					}
					potvrzeni.Add(new XElement(ns + "prevedenaNaJinouPraci", (this.MujZamestnanec.H_Tehotenstvi == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.H_Tehotenstvi == "ano")
					{
						potvrzeni.Add(new XElement(ns + "datumNaJinouPraci", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.H_DatumNaJinouPraci)));
					}
					potvrzeni.Add(new XElement(ns + "volnoBezNahrady", (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano")
					{
						potvrzeni.Add(new XElement(ns + "volnoBezNahradyOd", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.F_Od)));
						potvrzeni.Add(new XElement(ns + "volnoBezNahradyDo", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.F_Do)));
					}
				}
				// zadostODavku is always written for OSE. Its content depends on which action
				// flags are set.
				davka.Add(new XElement(ns + "zadostODavku"));
				XElement zadost = (from p in xml.Descendants()
				where p.Name.LocalName == "zadostODavku"
				select p).FirstOrDefault<XElement>();
				// odeDne comes from OSEData for vznik, and doDne for trvani or ukonceni. When both
				// apply, both dates are written.
				if (vznik)
				{
					zadost.Add(new XElement(ns + "odeDne", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_VyplataOd)));
				}
				if (trvaniNeboUkonceni)
				{
					zadost.Add(new XElement(ns + "doDne", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_VyplataDo)));
				}
				// The cared-for person is always written with name and surname from OSEData. RC
				// and birth date are added by the helper.
				zadost.Add(new XElement(ns + "osetrovanaOsoba"));
				XElement osoba = (from p in xml.Descendants()
				where p.Name.LocalName == "osetrovanaOsoba"
				select p).FirstOrDefault<XElement>();
				osoba.Add(new XElement(ns + "jmeno", this.OSEData.OSE_D_JmenoOsoby));
				osoba.Add(new XElement(ns + "prijmeni", this.OSEData.OSE_D_PrijmeniOsoby));
				PrilohaKNemocenskeForm.PridejNepovinneIdentifikacniUdajeOsoby(osoba, ns, this.OSEData.OSE_D_RodneCisloOsoby, this.OSEData.OSE_D_DatumNarozeniOsoby);
				if (vznik)
				{
					// Only OSE_D_DuvodOSE values 1 to 4 add a reason element. Any other value
					// writes no reason, and value 4 adds a nested school block.
					if (this.OSEData.OSE_D_DuvodOSE == 1)
					{
						zadost.Add(new XElement(ns + "onemocnela", "true"));
					}
					if (this.OSEData.OSE_D_DuvodOSE == 2)
					{
						zadost.Add(new XElement(ns + "narizenaKarantena", "true"));
					}
					if (this.OSEData.OSE_D_DuvodOSE == 3)
					{
						zadost.Add(new XElement(ns + "nemuzePecovatODite", "true"));
					}
					if (this.OSEData.OSE_D_DuvodOSE == 4)
					{
						// The school block has a name and an identification from OSEData, written
						// unchanged.
						zadost.Add(new XElement(ns + "uzavrenaSkola"));
						XElement skola = (from p in xml.Descendants()
						where p.Name.LocalName == "uzavrenaSkola"
						select p).FirstOrDefault<XElement>();
						skola.Add(new XElement(ns + "nazevZarizeniSkoly", this.OSEData.OSE_D_NazevZarizeni));
						skola.Add(new XElement(ns + "ICZarizeniSkoly", this.OSEData.OSE_D_ICZarizeni));
					}
					// These household and care flags are written only for vznik, each as "1" or
					// "0".
					zadost.Add(new XElement(ns + "spolecnaDomacnost", this.OSEData.OSE_D_MaSpolecnouDomacnost ? "1" : "0"));
					zadost.Add(new XElement(ns + "jeOsamely", this.OSEData.OSE_D_JeNeniOsamely ? "1" : "0"));
					zadost.Add(new XElement(ns + "vPeciDiteDo16Let", this.OSEData.OSE_D_MaNemaVPeciDiteDo16 ? "1" : "0"));
					zadost.Add(new XElement(ns + "narokNaPPMjinouOsobou", this.OSEData.OSE_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek ? "1" : "0"));
					// The two follow-up answers about the other person's entitlement appear only
					// when that entitlement flag is set.
					if (this.OSEData.OSE_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek)
					{
						zadost.Add(new XElement(ns + "narokNaRPjinaOsobaNecerpaVolnoNeboOSVC", this.OSEData.OSE_D_JinaOsobaNecerpaDovolenou ? "1" : "0"));
						zadost.Add(new XElement(ns + "jinaFOParagraf57", this.OSEData.OSE_D_JinaOsobaUtrpelaUraz ? "1" : "0"));
					}
				}
				// For trvani or ukonceni, pecovalOsobne is always written. Care periods are listed
				// only when at least one of the ten start dates is set.
				if (trvaniNeboUkonceni)
				{
					zadost.Add(new XElement(ns + "pecovalOsobne", this.OSEData.OSE_D_PeciPoskytovalPoCelouDobuNepritomnosti ? "1" : "0"));
					// Ten care intervals are stored as paired fields OdN and DoN, N from 1 to 10.
					// Each is written only when its start date is after DateTime.MinValue.
					if (this.OSEData.OSE_D_PoskytovalPeciOd1 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd2 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd3 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd4 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd5 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd6 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd7 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd8 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd9 > DateTime.MinValue || this.OSEData.OSE_D_PoskytovalPeciOd10 > DateTime.MinValue)
					{
						zadost.Add(new XElement(ns + "pecovalVeDnech"));
						XElement pecovani = (from p in xml.Descendants()
						where p.Name.LocalName == "pecovalVeDnech"
						select p).FirstOrDefault<XElement>();
						if (this.OSEData.OSE_D_PoskytovalPeciOd1 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd1)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo1)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd2 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd2)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo2)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd3 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd3)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo3)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd4 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd4)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo4)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd5 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd5)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo5)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd6 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd6)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo6)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd7 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd7)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo7)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd8 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd8)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo8)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd9 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd9)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo9)));
						}
						if (this.OSEData.OSE_D_PoskytovalPeciOd10 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciOd10)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_D_PoskytovalPeciDo10)));
						}
					}
				}
				if (vznik)
				{
					string kodVztahu = string.Empty;
					// The relationship code is taken from the dropdown's position: index 0 maps to
					// "PL" and index 6 to "JIN". With no selection (index -1) or any other index
					// no kodRodVztah is written.
					if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 0)
					{
						kodVztahu = "PL";
					}
					else if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 1)
					{
						kodVztahu = "MA";
					}
					else if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 2)
					{
						kodVztahu = "RP";
					}
					else if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 3)
					{
						kodVztahu = "SDO";
					}
					else if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 4)
					{
						kodVztahu = "SO";
					}
					else if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 5)
					{
						kodVztahu = "TCH";
					}
					else if (this.OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex == 6)
					{
						kodVztahu = "JIN";
					}
					if (!string.IsNullOrEmpty(kodVztahu))
					{
						zadost.Add(new XElement(ns + "kodRodVztah", kodVztahu));
					}
				}
				// podkladyProVyplatDavky exists in OSE only for trvani or ukonceni. Every podklady
				// write below happens inside this block, so it is never used while missing.
				if (trvaniNeboUkonceni)
				{
					davka.Add(new XElement(ns + "podkladyProVyplatDavky"));
					XElement podklady = (from p in xml.Descendants()
					where p.Name.LocalName == "podkladyProVyplatDavky"
					select p).FirstOrDefault<XElement>();
					// The last-day data is written only for ukonceni. Hours follow only when the
					// employee worked on that day.
					if (ukonceni)
					{
						podklady.Add(new XElement(ns + "pracovalPoslDenPD", this.OSEData.OSE_E_PosledniDenTrvaniPotrebyPracoval ? "1" : "0"));
						if (this.OSEData.OSE_E_PosledniDenTrvaniPotrebyPracoval)
						{
							// These OSE hours replace the comma with a dot, like the NEM and OPP
							// values.
							podklady.Add(new XElement(ns + "pracovniDobaPoslDenPD", this.OSEData.OSE_E_DelkaSmenyPosledniDen.ToString("F2").Replace(",", ".")));
							podklady.Add(new XElement(ns + "pocetOdpracHodinPoslDenPD", this.OSEData.OSE_E_PosledniDenOdpracoval.ToString("F2").Replace(",", ".")));
						}
					}
					// For OSE the four work intervals are nested under the planned-shifts flag.
					// Without planned shifts no seznamPraceVeDnech is written, even if dates are
					// filled.
					podklady.Add(new XElement(ns + "planovaneSmeny", this.OSEData.OSE_E_ZamestnanecMelVykonavatSmeny ? "1" : "0"));
					if (this.OSEData.OSE_E_ZamestnanecMelVykonavatSmeny)
					{
						podklady.Add(new XElement(ns + "planovaneSmenyOdpracoval", this.OSEData.OSE_E_ZamestnanecOdpracovalVsechnyNaplanovaneSmeny ? "1" : "0"));
						if (this.OSEData.OSE_E_VykonavalPraciOd1 > DateTime.MinValue || this.OSEData.OSE_E_VykonavalPraciOd2 > DateTime.MinValue || this.OSEData.OSE_E_VykonavalPraciOd3 > DateTime.MinValue || this.OSEData.OSE_E_VykonavalPraciOd4 > DateTime.MinValue)
						{
							podklady.Add(new XElement(ns + "seznamPraceVeDnech"));
							XElement seznamPrace = (from p in xml.Descendants()
							where p.Name.LocalName == "seznamPraceVeDnech"
							select p).FirstOrDefault<XElement>();
							if (this.OSEData.OSE_E_VykonavalPraciOd1 > DateTime.MinValue)
							{
								seznamPrace.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciOd1)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciDo1)));
							}
							if (this.OSEData.OSE_E_VykonavalPraciOd2 > DateTime.MinValue)
							{
								seznamPrace.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciOd2)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciDo2)));
							}
							if (this.OSEData.OSE_E_VykonavalPraciOd3 > DateTime.MinValue)
							{
								seznamPrace.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciOd3)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciDo3)));
							}
							if (this.OSEData.OSE_E_VykonavalPraciOd4 > DateTime.MinValue)
							{
								seznamPrace.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciOd4)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.OSEData.OSE_E_VykonavalPraciDo4)));
							}
						}
					}
				}
				// The OSE free text is appended to datovaVeta after davka, the same way as for
				// OPP.
				if (!string.IsNullOrEmpty(this.OSEData.OSE_E_DalsiSdeleni))
				{
					datovaVeta.Add(new XElement(ns + "dalsiSdeleni", this.OSEData.OSE_E_DalsiSdeleni));
				}
			}
			// DLO uses the same validation messages as OSE but reads the DLO_D controls. On
			// failure it shows one warning dialog and returns null.
			if (this.KodDavky == "DLO")
			{
				StringBuilder chyby = new StringBuilder();
				if (string.IsNullOrEmpty(this.DLO_D_JmenoOsetrovaneOsoby.Data?.ToString()) || string.IsNullOrEmpty(this.DLO_D_PrijmeniOsetrovaneOsoby.Data?.ToString()))
				{
					chyby.AppendLine("Neúplné jméno ošetřované osoby");
				}
				if (string.IsNullOrEmpty(this.DLO_D_RodneCisloOsetrovaneOsoby.Data?.ToString()))
				{
					chyby.AppendLine("Nezadáno rodné číslo ošetřované osoby");
				}
				if (this.DLO_D_DatumNarozeniOsetrovaneOsoby.Data == null)
				{
					chyby.AppendLine("Nezadán datum narození ošetřované osoby");
				}
				if (vznik && this.DLO_D_VyplataOd.Data == null)
				{
					chyby.AppendLine("Není zadán datum Výplata ošetřovného od");
				}
				if (trvaniNeboUkonceni && this.DLO_D_VyplataDo.Data == null)
				{
					chyby.AppendLine("Není zadán datum Výplata ošetřovného do");
				}
				if (!string.IsNullOrEmpty(chyby.ToString()))
				{
					SupervisorCore.ShowDialogMessage(chyby.ToString(), "", SupervisorCore.AXDialogButtons.OK, new SupervisorCore.AXDialogIcons?(SupervisorCore.AXDialogIcons.Warning));
					return null;
				}
				// DLO writes its action flags as "1" or "0" strings. The result is the same text
				// as the OSE int content.
				davka.Add(new XElement(ns + "dloVznik", vznik ? "1" : "0"));
				davka.Add(new XElement(ns + "dloTrvani", trvani ? "1" : "0"));
				davka.Add(new XElement(ns + "dloUkonceni", ukonceni ? "1" : "0"));
				// The DLO employer confirmation matches OSE's, except that spadaDoPrazdnin is
				// written even for non-students.
				if (vznik)
				{
					davka.Add(new XElement(ns + "potvrzeniZamestnavatele"));
					XElement potvrzeni = (from p in xml.Descendants()
					where p.Name.LocalName == "potvrzeniZamestnavatele"
					select p).FirstOrDefault<XElement>();
					potvrzeni.Add(new XElement(ns + "pracoval", (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano")
					{
						potvrzeni.Add(new XElement(ns + "pocetOdpracovanychHodin", this.MujZamestnanec.A_Hodin.ToString("F2").Replace(",", ".")));
						potvrzeni.Add(new XElement(ns + "pracovniDoba", this.MujZamestnanec.A_Smena_Hodin.ToString("F2").Replace(",", ".")));
					}
					if (this.MujZamestnanec.B_Zapocitatelny_Prijem > decimal.Zero)
					{
						potvrzeni.Add(new XElement(ns + "prijemMalyRozsah", (int)this.MujZamestnanec.B_Zapocitatelny_Prijem));
					}
					potvrzeni.Add(new XElement(ns + "jeStudentem", (this.MujZamestnanec.D_Je_Studentem == "ano") ? "true" : "false"));
					potvrzeni.Add(new XElement(ns + "spadaDoPrazdnin", (this.MujZamestnanec.D_Zamestnan_Jen_O_Prazdninach == "ano") ? "true" : "false"));
					potvrzeni.Add(new XElement(ns + "prevedenaNaJinouPraci", (this.MujZamestnanec.H_Tehotenstvi == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.H_Tehotenstvi == "ano")
					{
						potvrzeni.Add(new XElement(ns + "datumNaJinouPraci", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.H_DatumNaJinouPraci)));
					}
					potvrzeni.Add(new XElement(ns + "volnoBezNahrady", (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano") ? "true" : "false"));
					if (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano")
					{
						potvrzeni.Add(new XElement(ns + "volnoBezNahradyOd", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.F_Od)));
						potvrzeni.Add(new XElement(ns + "volnoBezNahradyDo", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.F_Do)));
					}
				}
				davka.Add(new XElement(ns + "zadostODavku"));
				XElement zadost = (from p in xml.Descendants()
				where p.Name.LocalName == "zadostODavku"
				select p).FirstOrDefault<XElement>();
				if (vznik)
				{
					zadost.Add(new XElement(ns + "odeDne", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_VyplataOd)));
				}
				if (trvaniNeboUkonceni)
				{
					zadost.Add(new XElement(ns + "doDne", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_VyplataDo)));
				}
				zadost.Add(new XElement(ns + "osetrovanaOsoba"));
				XElement osoba = (from p in xml.Descendants()
				where p.Name.LocalName == "osetrovanaOsoba"
				select p).FirstOrDefault<XElement>();
				osoba.Add(new XElement(ns + "jmeno", this.DLOData.DLO_D_JmenoOsoby));
				osoba.Add(new XElement(ns + "prijmeni", this.DLOData.DLO_D_PrijmeniOsoby));
				PrilohaKNemocenskeForm.PridejNepovinneIdentifikacniUdajeOsoby(osoba, ns, this.DLOData.DLO_D_RodneCisloOsoby, this.DLOData.DLO_D_DatumNarozeniOsoby);
				// In DLO, vznik and the follow-up data exclude each other. When vznik and trvani
				// are both set, only the vznik answers are written and pecovalOsobne and the care
				// periods are skipped.
				if (vznik)
				{
					zadost.Add(new XElement(ns + "jeStridani", this.DLOData.DLO_D_ZamestnanecSeBudeStridat ? "1" : "0"));
					// jinaFOParagraf57 depends on the entitlement flag. spolecnaDomacnost is
					// always written for vznik.
					zadost.Add(new XElement(ns + "narokNaPPMjinouOsobou", this.DLOData.DLO_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek ? "1" : "0"));
					if (this.DLOData.DLO_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek)
					{
						zadost.Add(new XElement(ns + "jinaFOParagraf57", this.DLOData.DLO_D_JinaOsobaUtrpelaUraz ? "1" : "0"));
					}
					zadost.Add(new XElement(ns + "spolecnaDomacnost", this.DLOData.DLO_D_MaSpolecnouDomacnost ? "1" : "0"));
				}
				else if (trvaniNeboUkonceni)
				{
					zadost.Add(new XElement(ns + "pecovalOsobne", this.DLOData.DLO_D_PeciPoskytovalPoCelouDobuNepritomnosti ? "1" : "0"));
					if (this.DLOData.DLO_D_PoskytovalPeciOd1 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd2 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd3 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd4 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd5 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd6 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd7 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd8 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd9 > DateTime.MinValue || this.DLOData.DLO_D_PoskytovalPeciOd10 > DateTime.MinValue)
					{
						zadost.Add(new XElement(ns + "pecovalVeDnech"));
						XElement pecovani = (from p in xml.Descendants()
						where p.Name.LocalName == "pecovalVeDnech"
						select p).FirstOrDefault<XElement>();
						if (this.DLOData.DLO_D_PoskytovalPeciOd1 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd1)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo1)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd2 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd2)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo2)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd3 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd3)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo3)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd4 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd4)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo4)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd5 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd5)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo5)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd6 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd6)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo6)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd7 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd7)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo7)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd8 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd8)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo8)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd9 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd9)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo9)));
						}
						if (this.DLOData.DLO_D_PoskytovalPeciOd10 > DateTime.MinValue)
						{
							pecovani.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciOd10)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_D_PoskytovalPeciDo10)));
						}
					}
				}
				// podklady stays null unless trvani or ukonceni is set. Every later use of it sits
				// behind a condition that implies trvaniNeboUkonceni.
				XElement podklady = null;
				if (trvaniNeboUkonceni)
				{
					davka.Add(new XElement(ns + "podkladyProVyplatDavky"));
					podklady = (from p in xml.Descendants()
					where p.Name.LocalName == "podkladyProVyplatDavky"
					select p).FirstOrDefault<XElement>();
				}
				// ukonceni alone makes trvaniNeboUkonceni true, so podklady was created above. The
				// return-to-work date also gates both hour values.
				if (ukonceni && this.DLOData.DLO_E_ZamestnanecZahajilPraciDne > DateTime.MinValue)
				{
					podklady.Add(new XElement(ns + "pracovniDobaPoslDenPD", this.DLOData.DLO_E_DelkaSmenyPosledniDen.ToString("F2").Replace(",", ".")));
					podklady.Add(new XElement(ns + "pocetOdpracHodinPoslDenPD", this.DLOData.DLO_E_PosledniDenOdpracoval.ToString("F2").Replace(",", ".")));
					podklady.Add(new XElement(ns + "datumNavratDoPrace", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_ZamestnanecZahajilPraciDne)));
				}
				if (trvaniNeboUkonceni)
				{
					// planovaneSmeny is always written here. The shift schedule list
					// (seznamRozvrhuSmen) follows only when it is true and at least one of its
					// four start dates is set.
					podklady.Add(new XElement(ns + "planovaneSmeny", this.DLOData.DLO_E_ZamestnanecMelVykonavatSmeny ? "1" : "0"));
					if (this.DLOData.DLO_E_ZamestnanecMelVykonavatSmeny)
					{
						if (this.DLOData.DLO_E_RozvrhDobyOd1 > DateTime.MinValue || this.DLOData.DLO_E_RozvrhDobyOd2 > DateTime.MinValue || this.DLOData.DLO_E_RozvrhDobyOd3 > DateTime.MinValue || this.DLOData.DLO_E_RozvrhDobyOd4 > DateTime.MinValue)
						{
							podklady.Add(new XElement(ns + "seznamRozvrhuSmen"));
							XElement seznamRozvrhu = (from p in xml.Descendants()
							where p.Name.LocalName == "seznamRozvrhuSmen"
							select p).FirstOrDefault<XElement>();
							if (this.DLOData.DLO_E_RozvrhDobyOd1 > DateTime.MinValue)
							{
								seznamRozvrhu.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyOd1)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyDo1)));
							}
							if (this.DLOData.DLO_E_RozvrhDobyOd2 > DateTime.MinValue)
							{
								seznamRozvrhu.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyOd2)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyDo2)));
							}
							if (this.DLOData.DLO_E_RozvrhDobyOd3 > DateTime.MinValue)
							{
								seznamRozvrhu.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyOd3)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyDo3)));
							}
							if (this.DLOData.DLO_E_RozvrhDobyOd4 > DateTime.MinValue)
							{
								seznamRozvrhu.Add(new XElement(ns + "obdobi"));
								XElement obdobi = (from p in xml.Descendants()
								where p.Name.LocalName == "obdobi"
								select p).LastOrDefault<XElement>();
								obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyOd4)));
								obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_RozvrhDobyDo4)));
							}
						}
					}
					// Unlike OSE, the DLO work intervals are not nested under planned shifts. They
					// are written whenever any of the four start dates is set.
					if (this.DLOData.DLO_E_VykonavalPraciOd1 > DateTime.MinValue || this.DLOData.DLO_E_VykonavalPraciOd2 > DateTime.MinValue || this.DLOData.DLO_E_VykonavalPraciOd3 > DateTime.MinValue || this.DLOData.DLO_E_VykonavalPraciOd4 > DateTime.MinValue)
					{
						podklady.Add(new XElement(ns + "seznamPraceVeDnech"));
						XElement seznamPrace = (from p in xml.Descendants()
						where p.Name.LocalName == "seznamPraceVeDnech"
						select p).FirstOrDefault<XElement>();
						if (this.DLOData.DLO_E_VykonavalPraciOd1 > DateTime.MinValue)
						{
							seznamPrace.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciOd1)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciDo1)));
						}
						if (this.DLOData.DLO_E_VykonavalPraciOd2 > DateTime.MinValue)
						{
							seznamPrace.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciOd2)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciDo2)));
						}
						if (this.DLOData.DLO_E_VykonavalPraciOd3 > DateTime.MinValue)
						{
							seznamPrace.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciOd3)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciDo3)));
						}
						if (this.DLOData.DLO_E_VykonavalPraciOd4 > DateTime.MinValue)
						{
							seznamPrace.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciOd4)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_VykonavalPraciDo4)));
						}
					}
					// maVolno and the pracovniVolno list appear only when leave was taken, so
					// inside this block maVolno is "1". Up to two leave intervals follow.
					if (this.DLOData.DLO_E_ZamestnanecCerpalPracovniVolno)
					{
						podklady.Add(new XElement(ns + "maVolno", this.DLOData.DLO_E_ZamestnanecCerpalPracovniVolno ? "1" : "0"));
						podklady.Add(new XElement(ns + "pracovniVolno"));
						XElement pracovniVolno = (from p in xml.Descendants()
						where p.Name.LocalName == "pracovniVolno"
						select p).LastOrDefault<XElement>();
						// Each leave interval is written only when its start date is after
						// DateTime.MinValue. The end date is copied as it is.
						if (this.DLOData.DLO_E_CerpalVolnoOd1 > DateTime.MinValue)
						{
							pracovniVolno.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_CerpalVolnoOd1)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_CerpalVolnoDo1)));
						}
						if (this.DLOData.DLO_E_CerpalVolnoOd2 > DateTime.MinValue)
						{
							pracovniVolno.Add(new XElement(ns + "obdobi"));
							XElement obdobi = (from p in xml.Descendants()
							where p.Name.LocalName == "obdobi"
							select p).LastOrDefault<XElement>();
							obdobi.Add(new XElement(ns + "od", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_CerpalVolnoOd2)));
							obdobi.Add(new XElement(ns + "do", PrilohaKNemocenskeForm.UpravDatumProXML(this.DLOData.DLO_E_CerpalVolnoDo2)));
						}
					}
				}
				if (!string.IsNullOrEmpty(this.DLOData.DLO_E_DalsiSdeleni))
				{
					datovaVeta.Add(new XElement(ns + "dalsiSdeleni", this.DLOData.DLO_E_DalsiSdeleni));
				}
			}
			// PPM writes a confirmation close to NEM's, but with "true" or "false" flags and no
			// student or unpaid leave items.
			if (this.KodDavky == "PPM")
			{
				davka.Add(new XElement(ns + "potvrzeniZamestnavatele"));
				XElement potvrzeni = (from p in xml.Descendants()
				where p.Name.LocalName == "potvrzeniZamestnavatele"
				select p).FirstOrDefault<XElement>();
				potvrzeni.Add(new XElement(ns + "pracoval", (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano") ? "true" : "false"));
				if (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano")
				{
					potvrzeni.Add(new XElement(ns + "pocetOdpracovanychHodin", this.MujZamestnanec.A_Hodin.ToString("F2").Replace(",", ".")));
					potvrzeni.Add(new XElement(ns + "pracovniDoba", this.MujZamestnanec.A_Smena_Hodin.ToString("F2").Replace(",", ".")));
				}
				if (this.MujZamestnanec.B_Zapocitatelny_Prijem > decimal.Zero)
				{
					potvrzeni.Add(new XElement(ns + "prijemMalyRozsah", (int)this.MujZamestnanec.B_Zapocitatelny_Prijem));
				}
				potvrzeni.Add(new XElement(ns + "pobiraDuchod", (this.MujZamestnanec.C_Pobira_Duchod == "ano") ? "true" : "false"));
				if (this.MujZamestnanec.C_Pobira_Duchod == "ano")
				{
					string druhDuchodu = string.Empty;
					if (this.MujZamestnanec.C_Druh != null)
					{
						if (this.MujZamestnanec.C_KodDuchodu == "1")
						{
							druhDuchodu = "S";
						}
						else if (this.MujZamestnanec.C_KodDuchodu == "2")
						{
							druhDuchodu = "I3";
						}
						else if (this.MujZamestnanec.C_KodDuchodu == "8")
						{
							druhDuchodu = "I1";
						}
						else
						{
							druhDuchodu = this.MujZamestnanec.C_KodDuchodu;
						}
					}
					potvrzeni.Add(new XElement(ns + "druhDuchodu", (this.MujZamestnanec.C_Druh != null) ? druhDuchodu : string.Empty));
				}
				else
				{
					// Unlike NEM, PPM writes druhDuchodu "N" when the employee draws no pension.
					// The same "S", "I3", "I1" mapping applies otherwise.
					potvrzeni.Add(new XElement(ns + "druhDuchodu", "N"));
				}
				potvrzeni.Add(new XElement(ns + "nastupujePPM", (this.MujZamestnanec.G_PPM == "ano") ? "true" : "false"));
				if (this.MujZamestnanec.G_PPM == "ano")
				{
					potvrzeni.Add(new XElement(ns + "narozeniDitete", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.G_Datum_Narozeni)));
				}
				potvrzeni.Add(new XElement(ns + "prevedenaNaJinouPraci", (this.MujZamestnanec.H_Tehotenstvi == "ano") ? "true" : "false"));
				if (this.MujZamestnanec.H_Tehotenstvi == "ano")
				{
					potvrzeni.Add(new XElement(ns + "datumNaJinouPraci", PrilohaKNemocenskeForm.UpravDatumProXML(this.MujZamestnanec.H_DatumNaJinouPraci)));
				}
				potvrzeni.Add(new XElement(ns + "exekuce", (this.MujZamestnanec.I_Exekuce == "je") ? "true" : "false"));
				potvrzeni.Add(new XElement(ns + "insolvence", (this.MujZamestnanec.I_Insolvence == "je") ? "true" : "false"));
				davka.Add(new XElement(ns + "zadostODavku"));
				// Only one zadostODavku exists in a PPM document, so LastOrDefault finds the same
				// element FirstOrDefault would.
				XElement zadost = (from p in xml.Descendants()
				where p.Name.LocalName == "zadostODavku"
				select p).LastOrDefault<XElement>();
				zadost.Add(new XElement(ns + "odeDne", PrilohaKNemocenskeForm.UpravDatumProXML(this.PPMData.PPM_D_NastupujeNaPPMDne)));
				// PPM_Duvod 1 to 4 map to "DOH", "ONE", "ROZ" and "UMR". A value above 4 writes an
				// empty duvodPece, and 0 writes none, which also keeps cisloRozhodnuti in the
				// header.
				if (this.PPMData.PPM_Duvod > 0)
				{
					string duvodPece = string.Empty;
					if (this.PPMData.PPM_Duvod == 1)
					{
						duvodPece = "DOH";
					}
					else if (this.PPMData.PPM_Duvod == 2)
					{
						duvodPece = "ONE";
					}
					else if (this.PPMData.PPM_Duvod == 3)
					{
						duvodPece = "ROZ";
					}
					else if (this.PPMData.PPM_Duvod == 4)
					{
						duvodPece = "UMR";
					}
					zadost.Add(new XElement(ns + "duvodPece", duvodPece));
				}
				// Up to two children are listed, each only when its first name is non-empty. The
				// deti container is omitted when both names are empty.
				if (!string.IsNullOrEmpty(this.PPMData.PPM_D_JmenoDitete1) || !string.IsNullOrEmpty(this.PPMData.PPM_D_JmenoDitete2))
				{
					zadost.Add(new XElement(ns + "deti"));
					XElement deti = (from p in xml.Descendants()
					where p.Name.LocalName == "deti"
					select p).LastOrDefault<XElement>();
					if (!string.IsNullOrEmpty(this.PPMData.PPM_D_JmenoDitete1))
					{
						deti.Add(new XElement(ns + "dite"));
						// LastOrDefault picks the dite just appended, which matters for the second
						// child, when an earlier dite already exists.
						XElement dite = (from p in xml.Descendants()
						where p.Name.LocalName == "dite"
						select p).LastOrDefault<XElement>();
						dite.Add(new XElement(ns + "jmeno", this.PPMData.PPM_D_JmenoDitete1));
						dite.Add(new XElement(ns + "prijmeni", this.PPMData.PPM_D_PrijmeniDitete1));
						PrilohaKNemocenskeForm.PridejNepovinneIdentifikacniUdajeOsoby(dite, ns, this.PPMData.PPM_D_RodneCisloDitete1, this.PPMData.PPM_D_DatumNarozeniDitete1);
					}
					if (!string.IsNullOrEmpty(this.PPMData.PPM_D_JmenoDitete2))
					{
						deti.Add(new XElement(ns + "dite"));
						XElement dite = (from p in xml.Descendants()
						where p.Name.LocalName == "dite"
						select p).LastOrDefault<XElement>();
						dite.Add(new XElement(ns + "jmeno", this.PPMData.PPM_D_JmenoDitete2));
						dite.Add(new XElement(ns + "prijmeni", this.PPMData.PPM_D_PrijmeniDitete2));
						PrilohaKNemocenskeForm.PridejNepovinneIdentifikacniUdajeOsoby(dite, ns, this.PPMData.PPM_D_RodneCisloDitete2, this.PPMData.PPM_D_DatumNarozeniDitete2);
					}
				}
			}
			// kontaktPracovnik is written for every code. Phone and e-mail are optional, and the
			// contact name is always present.
			datovaVeta.Add(new XElement(ns + "kontaktPracovnik"));
			XElement kontakt = (from p in xml.Descendants()
			where p.Name.LocalName == "kontaktPracovnik"
			select p).FirstOrDefault<XElement>();
			// The phone is trimmed both for the test and for output, so whitespace alone leaves it
			// out. The e-mail is neither tested nor written trimmed.
			if (!string.IsNullOrEmpty(this.Telefon.Data?.ToString()?.Trim()))
			{
				kontakt.Add(new XElement(ns + "telefon", this.Telefon.Data?.ToString()?.Trim()));
			}
			if (!string.IsNullOrEmpty(this.Email.Data?.ToString()))
			{
				kontakt.Add(new XElement(ns + "email", this.Email.Data?.ToString()));
			}
			// With an empty control the name is null. LINQ to XML ignores null content, so an
			// empty kontaktniPracovnik element is written.
			kontakt.Add(new XElement(ns + "kontaktniPracovnik", this.JmenoPracovnika.Data?.ToString()?.Trim()));
			// Payment details follow the same code test as rozhodneObdobi. A DLO or OSE follow-up
			// without vznik therefore carries no payment block.
			if (this.KodDavky == "NEM" || this.KodDavky == "VPM" || this.KodDavky == "OPP" || this.KodDavky == "PPM" || (vznik && (this.KodDavky == "DLO" || this.KodDavky == "OSE")))
			{
				datovaVeta.Add(new XElement(ns + "platebniSpojeni"));
				XElement platebniSpojeni = (from p in xml.Descendants()
				where p.Name.LocalName == "platebniSpojeni"
				select p).FirstOrDefault<XElement>();
				// All four payout flags are written from independent booleans. Several can be
				// true, and each true one adds its own block below.
				platebniSpojeni.Add(new XElement(ns + "vyplatitUcetCR", this.MojePlatebniUdaje.NaUcetCZ ? "true" : "false"));
				platebniSpojeni.Add(new XElement(ns + "vyplatitUcetCizina", this.MojePlatebniUdaje.NaUcetZahranici ? "true" : "false"));
				platebniSpojeni.Add(new XElement(ns + "vyplatitAdresa", this.MojePlatebniUdaje.Poukazkou ? "true" : "false"));
				platebniSpojeni.Add(new XElement(ns + "vyplatitHotovost", this.MojePlatebniUdaje.Hotovost ? "true" : "false"));
				if (this.MojePlatebniUdaje.NaUcetCZ)
				{
					platebniSpojeni.Add(new XElement(ns + "ucetCZ"));
					XElement ucetCZ = (from p in xml.Descendants()
					where p.Name.LocalName == "ucetCZ"
					select p).FirstOrDefault<XElement>();
					// The prefix and specific symbol are optional and checked null-safely. The
					// account number and bank code are always written when NaUcetCZ is set.
					if (this.MojePlatebniUdaje.PredcisliCZ?.Length > 0)
					{
						ucetCZ.Add(new XElement(ns + "predcisli", this.MojePlatebniUdaje.PredcisliCZ));
					}
					ucetCZ.Add(new XElement(ns + "ucetCislo", this.MojePlatebniUdaje.CisloUctuCZ));
					if (this.MojePlatebniUdaje.SpecifickySymbol?.Length > 0)
					{
						ucetCZ.Add(new XElement(ns + "specSymbol", this.MojePlatebniUdaje.SpecifickySymbol));
					}
					ucetCZ.Add(new XElement(ns + "bankaKod", this.MojePlatebniUdaje.KodBankyCZ));
				}
				if (this.MojePlatebniUdaje.NaUcetZahranici)
				{
					platebniSpojeni.Add(new XElement(ns + "ucetZahranici"));
					XElement ucetZahranici = (from p in xml.Descendants()
					where p.Name.LocalName == "ucetZahranici"
					select p).FirstOrDefault<XElement>();
					// The foreign account fields are read with .Length directly, so they must be
					// non-null whenever NaUcetZahranici is set. Empty strings just leave the
					// element out.
					if (this.MojePlatebniUdaje.StatZahranicni.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "stat", this.MojePlatebniUdaje.StatZahranicni));
					}
					if (this.MojePlatebniUdaje.IBAN.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "IBAN", this.MojePlatebniUdaje.IBAN));
					}
					if (this.MojePlatebniUdaje.CisloUctuZahranici.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "ucetCislo", this.MojePlatebniUdaje.CisloUctuZahranici));
					}
					if (this.MojePlatebniUdaje.NazevUctuPrijemceZahranici.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "ucetNazev", this.MojePlatebniUdaje.NazevUctuPrijemceZahranici));
					}
					if (this.MojePlatebniUdaje.NazevPeneznihoUstavuZahranici.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "bankaNazev", this.MojePlatebniUdaje.NazevPeneznihoUstavuZahranici));
					}
					if (this.MojePlatebniUdaje.TypIdBanky.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "bankaTypID", this.MojePlatebniUdaje.TypIdBanky));
					}
					if (this.MojePlatebniUdaje.IDKodBanky.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "bankaKod", this.MojePlatebniUdaje.IDKodBanky));
					}
					if (this.MojePlatebniUdaje.ObecZahranicni.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "obec", this.MojePlatebniUdaje.ObecZahranicni));
					}
					if (this.MojePlatebniUdaje.UliceZahranicni.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "ulice", this.MojePlatebniUdaje.UliceZahranicni));
					}
					if (this.MojePlatebniUdaje.CisloDomuZahranicni.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "cisloPopis", this.MojePlatebniUdaje.CisloDomuZahranicni));
					}
					if (this.MojePlatebniUdaje.PSCZahranicni.Length > 0)
					{
						ucetZahranici.Add(new XElement(ns + "psc", this.MojePlatebniUdaje.PSCZahranicni));
					}
				}
				if (this.MojePlatebniUdaje.Poukazkou)
				{
					// The postal address block follows the same rule: each part is written only
					// when non-empty. The orientation number is the only part checked for null.
					platebniSpojeni.Add(new XElement(ns + "adresa"));
					XElement adresa = (from p in xml.Descendants()
					where p.Name.LocalName == "adresa"
					select p).FirstOrDefault<XElement>();
					if (this.MojePlatebniUdaje.ObecPoukazka.Length > 0)
					{
						adresa.Add(new XElement(ns + "obec", this.MojePlatebniUdaje.ObecPoukazka));
					}
					if (this.MojePlatebniUdaje.UlicePoukazka.Length > 0)
					{
						adresa.Add(new XElement(ns + "ulice", this.MojePlatebniUdaje.UlicePoukazka));
					}
					if (this.MojePlatebniUdaje.CisloDomuPoukazka.Length > 0)
					{
						adresa.Add(new XElement(ns + "cisloPopis", this.MojePlatebniUdaje.CisloDomuPoukazka));
					}
					if (!string.IsNullOrEmpty(this.MojePlatebniUdaje.CisloOrientacniPoukazka))
					{
						adresa.Add(new XElement(ns + "cisloOrient", this.MojePlatebniUdaje.CisloOrientacniPoukazka));
					}
					if (this.MojePlatebniUdaje.PSCPoukazka.Length > 0)
					{
						adresa.Add(new XElement(ns + "psc", this.MojePlatebniUdaje.PSCPoukazka));
					}
				}
			}
			// The finished document is returned without validation against a schema. Saving or
			// sending it is left to the caller.
			return xml;
		}
	}
}
