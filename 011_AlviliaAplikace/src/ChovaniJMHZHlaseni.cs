/*
 * Adds four actions to the JMHZ report book's context menu: submit a report, or send a DZMH status
 * query, either through VREP or through a data box (DS). It also parses received protocol XML to
 * find which form IDs were rejected. Each action handles the selected Oids one at a time, opening
 * a DatovyProstor per record. It validates the record, builds or loads the XML, sends it and, for
 * submissions, marks the record sent and saves. The internal lookup methods walk the chain of
 * regular, corrective and storno reports for a period. They collect candidate results from
 * attachments and received data messages and keep the one with the latest protocol date.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(JMHZHlaseni))]
	public class ChovaniJMHZHlaseni : ChovaniDatVAplikaci
	{
		/// <summary>
		/// XML namespace put on every element that VygenerujDzmhXml builds. All parsing in this
		/// class matches elements by local name only, so incoming documents are read whatever
		/// namespace they use.
		/// </summary>
		private static readonly XNamespace DzmhNamespace = "http://schemas.cssz.cz/JMHZ/dotazNaStav/2025";

		/// <summary>
		/// Common shape for results read from three kinds of XML: ProtokolOZpracovani, a CSSZ_JMHZ
		/// ProcessingResult and DZMHOdpoved. Properties a source does not carry stay null, and the
		/// matching methods treat a null value as "matches anything".
		/// </summary>
		private class JmhzProtokolKompletnostiInfo
		{
			public string VariabilniSymbol { get; set; }
			public string IdPodani { get; set; }
			/// <summary>
			/// Null when the source XML had no parsable value; JeProtokolProHlaseni and
			/// JeDzmhOdpovedProHlaseni then skip the month or year check.
			/// </summary>
			public int? Mesic { get; set; }
			public int? Rok { get; set; }
			public DateTime? DatumPodani { get; set; }
			/// <summary>
			/// Preferred sort key in DejDatumProtokoluProRazeni. When it is null, DatumPodani is
			/// used, and DateTime.MinValue when both are null.
			/// </summary>
			public DateTime? DatumProtokolu { get; set; }
			/// <summary>
			/// Filled only by NactiProtokolZpracovani. JeProtokolZpracovaniProHlaseni uses it to
			/// link a protocol found in a data message to this report through shared form IDs.
			/// </summary>
			public List<string> VsechnyIdFormulare { get; } = new List<string>();
			/// <summary>
			/// Normalized IDs of forms reported as errors. Duplicates can occur here; the two
			/// internal public lookups remove them case-insensitively before returning.
			/// </summary>
			public List<string> NeprijateIdFormulare { get; } = new List<string>();
		}

		/// <summary>
		/// Carries only the Oid and CorrelationID out of the short-lived DatovyProstor in
		/// NajdiNovouVrepZpravu. The caller then reloads the message by Oid in its own session
		/// before assigning it.
		/// </summary>
		private class VrepZpravaReference
		{
			public int Oid { get; set; }
			public string CorrelationID { get; set; }
		}

		/// <summary>
		/// Adds the four send and query items only when the menu is built for FormKniha; every
		/// other form gets the base menu unchanged.
		/// </summary>
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			List<AXMenuItem> klikacky = base.DejMenuAkci(proPrvek);
			if (proPrvek.Form is Forms.FormKniha)
			{
				klikacky.Add(VytvorTlacitko(proPrvek.Form, "Odeslat přes VREP", "ExportToXML", OdeslatPresVrep_Clicked));
				klikacky.Add(VytvorTlacitko(proPrvek.Form, "Dotaz na výsledek přes VREP", "ExportToXML", DotazNaVysledekPresVrep_Clicked));
				klikacky.Add(VytvorTlacitko(proPrvek.Form, "Dotaz na výsledek přes DS", "ExportToXML", DotazNaVysledekPresDs_Clicked));
				klikacky.Add(VytvorTlacitko(proPrvek.Form, "Odeslat přes DS", "ExportToXML", OdeslatPresDs_Clicked));
			}

			return klikacky;
		}

		/// <summary>
		/// The item is created with the form, so the click handlers can get that form back from the
		/// sender through TryGetKniha. Each item opens as a popup and is always enabled.
		/// </summary>
		private static AXMenuItem VytvorTlacitko(AXForm form, string caption, string imageName, EventHandler clicked)
		{
			AXMenuItem cmd = new AXMenuItem(form, null)
			{
				Enabled = true,
				Caption = caption,
				ImageName = imageName,
				ShowMode = AXMenuItem.MenuShowModeEnum.PopUp
			};
			cmd.Clicked += clicked;
			return cmd;
		}

		/// <summary>
		/// Selected records are sent one after another, each awaited before the next starts. The
		/// book is reloaded once, after the whole loop.
		/// </summary>
		private async void OdeslatPresVrep_Clicked(object sender, EventArgs e)
		{
			if (!TryGetKniha(sender, out Forms.FormKniha form))
				return;

			foreach (int oid in DejVybraneOid(form))
				await OdesliHlaseniPresVrepAsync(oid);

			form.ReloadData(false);
		}

		/// <summary>
		/// For each selected record, this sends a new DZMH query through VREP; it does not read a
		/// stored VREP result.
		/// </summary>
		private async void DotazNaVysledekPresVrep_Clicked(object sender, EventArgs e)
		{
			if (!TryGetKniha(sender, out Forms.FormKniha form))
				return;

			foreach (int oid in DejVybraneOid(form))
				await OdesliDzmhDotazPresVrepAsync(oid);

			form.ReloadData(false);
		}

		private async void OdeslatPresDs_Clicked(object sender, EventArgs e)
		{
			if (!TryGetKniha(sender, out Forms.FormKniha form))
				return;

			foreach (int oid in DejVybraneOid(form))
				await OdesliHlaseniPresDsAsync(oid);

			form.ReloadData(false);
		}

		private async void DotazNaVysledekPresDs_Clicked(object sender, EventArgs e)
		{
			if (!TryGetKniha(sender, out Forms.FormKniha form))
				return;

			foreach (int oid in DejVybraneOid(form))
				await OdesliDzmhDotazPresDsAsync(oid);

			form.ReloadData(false);
		}

		/// <summary>
		/// Returns false when the sender is not an AXMenuItem, or when its form is not a FormKniha.
		/// In that case the handlers do nothing.
		/// </summary>
		private static bool TryGetKniha(object sender, out Forms.FormKniha form)
		{
			form = (sender as AXMenuItem)?.Form as Forms.FormKniha;
			return form != null;
		}

		private static IEnumerable<int> DejVybraneOid(Forms.FormKniha form)
		{
			// ToArray fixes the list of keys before any send is awaited, so the set of records
			// processed does not follow later changes to the selection.
			return form.SelectedDataObjects.Select(x => (int)x.Key).ToArray();
		}

		/// <summary>
		/// Submits one report through VREP. It sends the XML returned by NactiOdesilatelneXml, then
		/// marks the record sent in the same DatovyProstor. Nothing is saved when validation fails
		/// or the XML is not found.
		/// </summary>
		private static async Task OdesliHlaseniPresVrepAsync(int oid)
		{
			using (DatovyProstor<JMHZHlaseni> prostor = new DatovyProstor<JMHZHlaseni>())
			{
				JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(oid);
				// Null means the record is missing or failed a check; NactiOdesilatelneXml has
				// already shown the reason to the user.
				XDocument dokument = await NactiOdesilatelneXml(hlaseni, prostor);
				if (dokument == null)
					return;

				// The note is also how the stored VREP message is found again. Month 3, for
				// example, gives "JMHZ 3-" followed by the year, with no zero padding.
				string poznamkaVrep = $"JMHZ {hlaseni.Mesic}-{hlaseni.Rok}";
				// Snapshot of the highest VREPZprava Oid before sending. Any message with the same
				// note and a higher Oid is then taken to be the one this send created.
				int posledniOidVrepZpravy = DejPosledniOidVrepZpravy();
				await BLKomunikaceMzdy.OdesliVREPZpravu(
					TypVREPZpravy.LokalniOdesilaniVREPZpravy,
					null,
					BLKomunikaceMzdy.ToXmlDocument(dokument),
					null,
					poznamkaVrep);

				// May be null when no matching message appears. The report is still marked as
				// sent, but without VREPZprava and CorrelationID, so the VREP result read in
				// NactiVysledekPresVrepAsync will refuse it.
				VrepZpravaReference novaVrepZprava = NajdiNovouVrepZpravu(posledniOidVrepZpravy, poznamkaVrep);
				hlaseni.ZpusobOdeslani = JMHZZpusobOdeslaniEnum.VREP;
				hlaseni.Stav = JMHZStavHlaseniEnum.Odesláno;
				hlaseni.DatumOdeslani = DateTime.Now;
				// For a storno report, this changes the original regular report in the same
				// session, so the single Save below persists both changes together.
				OznacRadneHlaseniJakoStornovane(prostor, hlaseni);
				if (novaVrepZprava != null)
				{
					hlaseni.VREPZprava = prostor.Session.GetObjectByKey<VREPZprava>(novaVrepZprava.Oid);
					hlaseni.CorrelationID = novaVrepZprava.CorrelationID;
				}

				// A failed save is logged and rethrown. The exception leaves the click handler's
				// loop, and the remaining selected records are not processed.
				if (!prostor.Save())
				{
					prostor.Exception.LogException(LogSeverityEnum.Error);
					throw prostor.Exception;
				}
			}
		}

		/// <summary>
		/// Submits one report as an attachment of a data message. The record is changed and saved
		/// only after PosliDatovouZpravu reports success.
		/// </summary>
		private static async Task OdesliHlaseniPresDsAsync(int oid)
		{
			using (DatovyProstor<JMHZHlaseni> prostor = new DatovyProstor<JMHZHlaseni>())
			{
				JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(oid);
				XDocument dokument = await NactiOdesilatelneXml(hlaseni, prostor);
				if (dokument == null)
					return;

				// The target data-box ID comes from the first ZakonnaSrazkaZeMzdy whose Kod is
				// "JMHZ". A blank value stops the send before anything is serialized.
				string idDatoveSchranky = (from x in prostor.Session.Query<ZakonnaSrazkaZeMzdy>() where x.Kod == "JMHZ" select x.IDDatoveSchranky).FirstOrDefault();
				if (string.IsNullOrWhiteSpace(idDatoveSchranky))
				{
					SupervisorCore.ShowDialogMessage("Datová schránka pro posílání JMHZ není nastavena.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}

				byte[] obsahSouboru;
				using (MemoryStream ms = new MemoryStream())
				{
					// The whole XDocument, including its declaration, is written to memory and
					// sent as the attachment's bytes.
					dokument.Save(ms);
					obsahSouboru = ms.ToArray();
				}

				// Attachment names and contents are passed as two parallel lists, so index 0 of
				// each belongs to the same file.
				string nazevSouboru = DejNazevJmhzXmlSouboru(hlaseni);
				List<byte[]> prilohy = new List<byte[]> { obsahSouboru };
				List<string> nazvy = new List<string> { nazevSouboru };

				SupervisorCore.ShowWaitWindow("Odesílám měsíční hlášení", string.Empty);
				bool uspech;
				// The finally block hides the wait window even when sending throws.
				try
				{
					uspech = await BLKomunikaceMzdy.PosliDatovouZpravu(idDatoveSchranky, DejPoznamkuDatoveZpravyJmhz(hlaseni), nazvy, prilohy);
				}
				finally
				{
					SupervisorCore.HideWaitForm();
				}

				// A failed send leaves the record unchanged and unsaved, so it can be sent again
				// later.
				if (!uspech)
				{
					SupervisorCore.ShowDialogMessage("Měsíční hlášení nebylo odesláno.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}

				hlaseni.ZpusobOdeslani = JMHZZpusobOdeslaniEnum.Datová_schránka;
				hlaseni.Stav = JMHZStavHlaseniEnum.Odesláno;
				hlaseni.DatumOdeslani = DateTime.Now;
				OznacRadneHlaseniJakoStornovane(prostor, hlaseni);
				if (!prostor.Save())
				{
					prostor.Exception.LogException(LogSeverityEnum.Error);
					throw prostor.Exception;
				}

				SupervisorCore.ShowDialogMessage("Měsíční hlášení bylo odesláno.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
			}
		}

		/// <summary>
		/// Sends a DZMH status query for an already sent report through a data box. It needs the
		/// date sent, the variable symbol and IdPodani. The report record itself is never changed
		/// or saved.
		/// </summary>
		private static async Task OdesliDzmhDotazPresDsAsync(int oid)
		{
			using (DatovyProstor<JMHZHlaseni> prostor = new DatovyProstor<JMHZHlaseni>())
			{
				JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(oid);
				if (hlaseni == null)
					return;

				if (!hlaseni.DatumOdeslani.HasValue)
				{
					SupervisorCore.ShowDialogMessage("Dotaz DZMH lze odeslat jen u hlášení, které má zadané datum odeslání.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}

				if (string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol))
				{
					SupervisorCore.ShowDialogMessage("U hlášení není vyplněný variabilní symbol.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}

				if (string.IsNullOrWhiteSpace(hlaseni.IdPodani))
				{
					SupervisorCore.ShowDialogMessage("U hlášení není vyplněné ID JMHZ hlášení.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}

				string idDatoveSchranky = (from x in prostor.Session.Query<ZakonnaSrazkaZeMzdy>() where x.Kod == "JMHZ" select x.IDDatoveSchranky).FirstOrDefault();
				if (string.IsNullOrWhiteSpace(idDatoveSchranky))
				{
					SupervisorCore.ShowDialogMessage("Datová schránka pro posílání JMHZ/DZMH není nastavena.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}

				// The query contains only the variable symbol and IdPodani exactly as stored on
				// the record.
				XDocument dzmhDokument = VygenerujDzmhXml(hlaseni.VariabilniSymbol, hlaseni.IdPodani);
				byte[] obsahSouboru;
				using (MemoryStream ms = new MemoryStream())
				{
					dzmhDokument.Save(ms);
					obsahSouboru = ms.ToArray();
				}

				List<byte[]> prilohy = new List<byte[]> { obsahSouboru };
				List<string> nazvy = new List<string> { DejNazevDzmhXmlSouboru(hlaseni) };

				SupervisorCore.ShowWaitWindow("Odesílám dotaz na stav JMHZ přes datovou schránku", string.Empty);
				bool uspech;
				try
				{
					uspech = await BLKomunikaceMzdy.PosliDatovouZpravu(idDatoveSchranky, DejPoznamkuDatoveZpravyDzmh(hlaseni), nazvy, prilohy);
				}
				finally
				{
					SupervisorCore.HideWaitForm();
				}

				// The outcome is only shown to the user; nothing records that a query was sent.
				SupervisorCore.ShowDialogMessage(uspech ? "Dotaz DZMH byl odeslán přes datovou schránku." : "Dotaz DZMH nebyl odeslán přes datovou schránku.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
			}
		}

		/// <summary>
		/// Same checks as the data-box query, but no data-box setting is needed. The DZMH note
		/// doubles as the VREP note, so NajdiNovouVrepZpravu can find the message this call stored.
		/// </summary>
		private static async Task OdesliDzmhDotazPresVrepAsync(int oid)
		{
			using (DatovyProstor<JMHZHlaseni> prostor = new DatovyProstor<JMHZHlaseni>())
			{
				JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(oid);
				if (hlaseni == null)
					return;

				if (!hlaseni.DatumOdeslani.HasValue)
				{
					SupervisorCore.ShowDialogMessage("Dotaz DZMH lze odeslat jen u hlášení, které má zadané datum odeslání.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}

				if (string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol))
				{
					SupervisorCore.ShowDialogMessage("U hlášení není vyplněný variabilní symbol.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}

				if (string.IsNullOrWhiteSpace(hlaseni.IdPodani))
				{
					SupervisorCore.ShowDialogMessage("U hlášení není vyplněné ID JMHZ hlášení.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}

				XDocument dzmhDokument = VygenerujDzmhXml(hlaseni.VariabilniSymbol, hlaseni.IdPodani);
				string poznamkaVrep = DejPoznamkuDatoveZpravyDzmh(hlaseni);
				int posledniOidVrepZpravy = DejPosledniOidVrepZpravy();
				await BLKomunikaceMzdy.OdesliVREPZpravu(
					TypVREPZpravy.LokalniOdesilaniVREPZpravy,
					null,
					BLKomunikaceMzdy.ToXmlDocument(dzmhDokument),
					null,
					poznamkaVrep);

				// The query has already been sent at this point; a null here only means the stored
				// message could not be identified by note and Oid.
				if (NajdiNovouVrepZpravu(posledniOidVrepZpravy, poznamkaVrep) == null)
				{
					SupervisorCore.ShowDialogMessage("Dotaz DZMH byl odeslán přes VREP, ale nepodařilo se dohledat uloženou VREP zprávu.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}

				SupervisorCore.ShowDialogMessage("Dotaz DZMH byl odeslán přes VREP. Výsledek načtěte v knize VREP zpráv.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
			}
		}

		/// <summary>
		/// Reads the VREP result for a report that was sent through VREP and has a CorrelationID.
		/// It stores the returned text and the current time on the report. An empty result leaves
		/// the record unsaved.
		/// </summary>
		private static async Task NactiVysledekPresVrepAsync(int oid)
		{
			using (DatovyProstor<JMHZHlaseni> prostor = new DatovyProstor<JMHZHlaseni>())
			{
				JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(oid);
				if (hlaseni == null)
					return;

				if (!hlaseni.DatumOdeslani.HasValue || hlaseni.ZpusobOdeslani != JMHZZpusobOdeslaniEnum.VREP)
				{
					SupervisorCore.ShowDialogMessage("Dotaz na výsledek VREP lze provést jen u hlášení odeslaného přes VREP.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}

				if (string.IsNullOrWhiteSpace(hlaseni.CorrelationID))
				{
					SupervisorCore.ShowDialogMessage("U hlášení není uložené CorrelationID VREP podání.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}

				// Uses the class stored on the linked VREP message, and "CSSZ_JMHZ" when there is
				// no message or its class is blank.
				string cssZClass = hlaseni.VREPZprava?.CSSZClass;
				if (string.IsNullOrWhiteSpace(cssZClass))
					cssZClass = "CSSZ_JMHZ";

				string vysledek = await ChovaniVREPZpravy.NactiAVypisVysledekPodaniVrep(hlaseni.CorrelationID, cssZClass);
				if (string.IsNullOrWhiteSpace(vysledek))
					return;

				hlaseni.DatumVysledku = DateTime.Now;
				hlaseni.VysledekPodani = vysledek;
				if (!prostor.Save())
				{
					prostor.Exception.LogException(LogSeverityEnum.Error);
					throw prostor.Exception;
				}
			}
		}

		/// <summary>
		/// Note for the data message. Corrective reports get today's date as ddMMyyyy, so
		/// corrective sends of the same period on different days get different notes. Any type
		/// other than corrective or storno is labelled regular.
		/// </summary>
		private static string DejPoznamkuDatoveZpravyJmhz(JMHZHlaseni hlaseni)
		{
			string zaklad = $"JMHZ {hlaseni.Mesic}/{hlaseni.Rok}";
			switch (hlaseni.TypPodani)
			{
				case JMHZTypPodaniEnum.O_Opravné:
					return zaklad + " - Opravné " + DateTime.Now.ToString("ddMMyyyy");
				case JMHZTypPodaniEnum.S_Storno:
					return zaklad + " - Storno";
				default:
					return zaklad + " - Řádné";
			}
		}

		/// <summary>
		/// The suffix is chosen from the enum member name's prefix, case-insensitively. Month 3
		/// with O_Opravné, for example, gives "JMHZ_3_", the year, then "_Oprava.XML". Types
		/// without an O_ or S_ prefix get "_Radne.XML".
		/// </summary>
		private static string DejNazevJmhzXmlSouboru(JMHZHlaseni hlaseni)
		{
			string zaklad = $"JMHZ_{hlaseni.Mesic}_{hlaseni.Rok}";
			string typPodani = hlaseni.TypPodani.ToString();
			if (typPodani.StartsWith("O_", StringComparison.OrdinalIgnoreCase))
				return zaklad + "_Oprava.XML";
			if (typPodani.StartsWith("S_", StringComparison.OrdinalIgnoreCase))
				return zaklad + "_Storno.XML";
			return zaklad + "_Radne.XML";
		}

		private static string DejPoznamkuDatoveZpravyDzmh(JMHZHlaseni hlaseni)
		{
			return $"DZMH {hlaseni.Mesic}/{hlaseni.Rok} - dotaz na vysledek JMHZ";
		}

		/// <summary>
		/// Uses at most the first 8 characters of IdPodani as stored, without
		/// NormalizujTextovyIdentifikator, so braces and case are kept. A blank IdPodani is
		/// replaced by the current local time as yyyyMMddHHmmss.
		/// </summary>
		private static string DejNazevDzmhXmlSouboru(JMHZHlaseni hlaseni)
		{
			string kod = hlaseni.IdPodani;
			if (!string.IsNullOrWhiteSpace(kod) && kod.Length > 8)
				kod = kod.Substring(0, 8);
			if (string.IsNullOrWhiteSpace(kod))
				kod = DateTime.Now.ToString("yyyyMMddHHmmss");

			return $"DZMH_{hlaseni.Mesic}_{hlaseni.Rok}_{kod}.XML";
		}

		/// <summary>
		/// Root DZMH element with a version attribute, a VENDOR element naming the product, then
		/// variabilniSymbol and idPodani. Every element uses DzmhNamespace, while the attributes
		/// have no namespace.
		/// </summary>
		private static XDocument VygenerujDzmhXml(string variabilniSymbol, string idPodani)
		{
			XDocument dokument = new XDocument(
				new XDeclaration("1.0", "utf-8", null),
				new XElement(DzmhNamespace + "DZMH",
					new XAttribute("verze", "2025.0"),
					new XElement(DzmhNamespace + "VENDOR",
						new XAttribute("productName", "Torravio ERP"),
						new XAttribute("productVersion", "JMHZ-DZMH")),
					new XElement(DzmhNamespace + "variabilniSymbol", variabilniSymbol),
					new XElement(DzmhNamespace + "idPodani", idPodani)));

			return dokument;
		}

		/// <summary>
		/// Acts only on a storno that has IdRadnehoPodani. It finds the first regular report whose
		/// IdPodani is exactly equal (not normalized) and sets it to Stornováno. The caller must
		/// save the session afterwards.
		/// </summary>
		private static void OznacRadneHlaseniJakoStornovane(DatovyProstor<JMHZHlaseni> prostor, JMHZHlaseni hlaseni)
		{
			if (prostor == null || hlaseni?.TypPodani != JMHZTypPodaniEnum.S_Storno || string.IsNullOrWhiteSpace(hlaseni.IdRadnehoPodani))
				return;

			JMHZHlaseni puvodni = prostor.Session.Query<JMHZHlaseni>()
				.Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné)
				.Where(x => x.IdPodani == hlaseni.IdRadnehoPodani)
				.FirstOrDefault();

			if (puvodni != null)
				puvodni.Stav = JMHZStavHlaseniEnum.Stornováno;
		}

		/// <summary>
		/// Checks run in a fixed order: not yet sent, no other regular report already sent for the
		/// period, and a follow-up's original already sent. Only then is the XML loaded. Each
		/// failed step shows its own message and returns null.
		/// </summary>
		private static async Task<XDocument> NactiOdesilatelneXml(JMHZHlaseni hlaseni, DatovyProstor<JMHZHlaseni> prostor)
		{
			if (hlaseni == null)
				return null;

			if (hlaseni.DatumOdeslani.HasValue)
			{
				SupervisorCore.ShowDialogMessage("Hlášení už bylo odesláno. Z knihy JMHZ hlášení lze odeslat jen neodeslané záznamy.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				return null;
			}

			if (ExistujeJineOdeslaneRadneHlaseniProObdobi(hlaseni, prostor))
			{
				SupervisorCore.ShowDialogMessage(
					$"Řádné hlášení za období {hlaseni.Mesic}/{hlaseni.Rok} už bylo odesláno. Tento záznam nelze odeslat jako další řádné hlášení. Vytvořte opravné hlášení nebo storno z karty JMHZ hlášení.",
					"",
					SupervisorCore.AXDialogButtons.OK,
					SupervisorCore.AXDialogIcons.Information);
				return null;
			}

			if (!JeNavazujiciHlaseniKRadnemuOdeslanemu(hlaseni, prostor))
				return null;

			XDocument dokument = await NactiXmlDokumentZHlaseni(hlaseni);
			if (dokument == null)
				SupervisorCore.ShowDialogMessage("U uloženého JMHZ hlášení se nepodařilo najít XML soubor.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);

			return dokument;
		}

		/// <summary>
		/// Applies only to regular reports. It looks for another regular report of the same month
		/// and year that has been sent and is not stornoed, excluding this one by Oid. The
		/// variable-symbol filter is added only when this report has one; a blank symbol matches
		/// reports with any symbol.
		/// </summary>
		private static bool ExistujeJineOdeslaneRadneHlaseniProObdobi(JMHZHlaseni hlaseni, DatovyProstor<JMHZHlaseni> prostor)
		{
			if (hlaseni == null || hlaseni.TypPodani != JMHZTypPodaniEnum.R_Řádné)
				return false;

			var dotaz = prostor.Session.Query<JMHZHlaseni>()
				.Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné)
				.Where(x => x.Stav != JMHZStavHlaseniEnum.Stornováno)
				.Where(x => x.Rok == hlaseni.Rok && x.Mesic == hlaseni.Mesic)
				.Where(x => x.DatumOdeslani != null)
				.Where(x => x.Oid != hlaseni.Oid);

			if (!string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol))
				dotaz = dotaz.Where(x => x.VariabilniSymbol == hlaseni.VariabilniSymbol);

			return dotaz.Any();
		}

		/// <summary>
		/// Regular reports always pass. Corrective and storno reports need IdRadnehoPodani
		/// pointing, by exact IdPodani match, to a regular report that already has DatumOdeslani.
		/// Every failure shows a message and returns false.
		/// </summary>
		private static bool JeNavazujiciHlaseniKRadnemuOdeslanemu(JMHZHlaseni hlaseni, DatovyProstor<JMHZHlaseni> prostor)
		{
			if (hlaseni.TypPodani == JMHZTypPodaniEnum.R_Řádné)
				return true;

			if (string.IsNullOrWhiteSpace(hlaseni.IdRadnehoPodani))
			{
				SupervisorCore.ShowDialogMessage("Opravné nebo storno hlášení nemá vyplněný GUID původního řádného hlášení.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				return false;
			}

			JMHZHlaseni puvodni = prostor.Session.Query<JMHZHlaseni>()
				.Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné)
				.Where(x => x.IdPodani == hlaseni.IdRadnehoPodani)
				.FirstOrDefault();

			if (puvodni != null && puvodni.DatumOdeslani.HasValue)
				return true;

			SupervisorCore.ShowDialogMessage("Opravné nebo storno hlášení nelze odeslat, protože původní řádné hlášení ještě není odeslané.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
			return false;
		}

		/// <summary>
		/// The newest attached file is tried first. Only when none yields an existing path does the
		/// code fall back to the path stored in NazevSouboru, which may be an .xml or a .zip.
		/// </summary>
		private static async Task<XDocument> NactiXmlDokumentZHlaseni(JMHZHlaseni hlaseni)
		{
			string cesta = await NajdiPrilozenyXmlSoubor(hlaseni);
			if (!string.IsNullOrWhiteSpace(cesta) && File.Exists(cesta))
				return XDocument.Load(cesta);

			return NactiXmlDokumentZCesty(hlaseni?.NazevSouboru);
		}

		/// <summary>
		/// Attachment links are ordered by descending link Oid, so the newest file is tried first.
		/// A file named .xml is preferred, otherwise the newest file of any type is used. The local
		/// upload path is used when it exists; otherwise the current version is downloaded to the
		/// temp folder.
		/// </summary>
		private static async Task<string> NajdiPrilozenyXmlSoubor(JMHZHlaseni hlaseni)
		{
			if (hlaseni == null)
				return null;

			List<Soubor> soubory = hlaseni.GUID?.Slozka?.Soubory?
				.Where(x => x.Soubor != null)
				.OrderByDescending(x => x.Oid)
				.Select(x => x.Soubor)
				.ToList();

			if (soubory == null || soubory.Count == 0)
				return null;

			// Only one file is chosen here. If its path cannot be resolved, no other attachment is
			// tried.
			Soubor soubor = soubory.FirstOrDefault(x => x.CelyNazev != null && x.CelyNazev.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) ?? soubory.FirstOrDefault();
			string cesta = soubor?.AktualniVerze?.LokalniNahravanySoubor;
			if (!string.IsNullOrWhiteSpace(cesta) && File.Exists(cesta))
				return cesta;

			if (soubor?.AktualniVerze == null)
				return null;

			cesta = await soubor.AktualniVerze.Stahnout(PlatformSuperVisor.GetTempFolder());
			if (!string.IsNullOrWhiteSpace(cesta) && File.Exists(cesta))
				return cesta;

			return null;
		}

		/// <summary>
		/// Loads a plain .xml file, or the first entry ending in .xml inside a .zip. Any other
		/// extension, a missing file or a zip without an XML entry gives null.
		/// </summary>
		private static XDocument NactiXmlDokumentZCesty(string cesta)
		{
			if (string.IsNullOrWhiteSpace(cesta) || !File.Exists(cesta))
				return null;

			string pripona = Path.GetExtension(cesta);
			if (string.Equals(pripona, ".xml", StringComparison.OrdinalIgnoreCase))
				return XDocument.Load(cesta);

			if (string.Equals(pripona, ".zip", StringComparison.OrdinalIgnoreCase))
			{
				using (ZipArchive archiv = ZipFile.OpenRead(cesta))
				{
					ZipArchiveEntry entryXml = archiv.Entries.FirstOrDefault(x => x.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
					if (entryXml == null)
						return null;

					// The document is fully loaded before the entry stream and the archive are
					// disposed.
					using (Stream stream = entryXml.Open())
						return XDocument.Load(stream);
				}
			}

			return null;
		}

		/// <summary>
		/// Highest VREPZprava Oid, or 0 when the table is empty, because FirstOrDefault on int
		/// returns 0.
		/// </summary>
		private static int DejPosledniOidVrepZpravy()
		{
			using (DatovyProstor<VREPZprava> prostor = new DatovyProstor<VREPZprava>())
			{
				return prostor.Session.Query<VREPZprava>()
					.OrderByDescending(x => x.Oid)
					.Select(x => x.Oid)
					.FirstOrDefault();
			}
		}

		/// <summary>
		/// Takes the newest message with an Oid above the snapshot and a note exactly equal to the
		/// one sent. It runs in its own DatovyProstor, so it reads what the sending call stored.
		/// </summary>
		private static VrepZpravaReference NajdiNovouVrepZpravu(int posledniOid, string poznamka)
		{
			using (DatovyProstor<VREPZprava> prostor = new DatovyProstor<VREPZprava>())
			{
				VREPZprava zprava = prostor.Session.Query<VREPZprava>()
					.Where(x => x.Oid > posledniOid)
					.Where(x => x.Poznamka == poznamka)
					.OrderByDescending(x => x.Oid)
					.FirstOrDefault();

				if (zprava == null)
					return null;

				return new VrepZpravaReference
				{
					Oid = zprava.Oid,
					CorrelationID = zprava.CorrelationID
				};
			}
		}

		/// <summary>
		/// Best result across the whole chain of submissions for the report's period. It returns
		/// the rejected form IDs of that result without duplicates, or null when no result is found
		/// anywhere.
		/// </summary>
		internal static async Task<List<string>> NajdiNeprijateIdFormulareZProtokoluKompletnosti(JMHZHlaseni hlaseni)
		{
			var posledniVysledek = await NajdiPosledniVysledekHlaseni(hlaseni);
			// When no result exists, the null-conditional makes the whole expression null, so
			// Distinct is never called on a missing list.
			return posledniVysledek?.NeprijateIdFormulare
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.ToList();
		}

		/// <summary>
		/// Same as above, but only the given report's own attachments and matching data messages
		/// are searched.
		/// </summary>
		internal static async Task<List<string>> NajdiNeprijateIdFormulareZVysledkuKonkretnihoHlaseni(JMHZHlaseni hlaseni)
		{
			var posledniVysledek = await NajdiPosledniVysledekKonkretnihoHlaseni(hlaseni);
			return posledniVysledek?.NeprijateIdFormulare
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.ToList();
		}

		/// <summary>
		/// Finds the best result of each report in the chain, then keeps the one with the latest
		/// protocol date, or submission date when there is no protocol date. Reports with no result
		/// are ignored.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiPosledniVysledekHlaseni(JMHZHlaseni hlaseni)
		{
			var retezec = DejHlaseniRetezcePodani(hlaseni);
			var vysledky = new List<JmhzProtokolKompletnostiInfo>();

			foreach (JMHZHlaseni kandidat in retezec)
				vysledky.Add(await NajdiPosledniVysledekKonkretnihoHlaseni(kandidat));

			return vysledky
				.Where(x => x != null)
				.OrderByDescending(DejDatumProtokoluProRazeni)
				.FirstOrDefault();
		}

		/// <summary>
		/// Collects one candidate from each of four sources: the report's own attachments, DZMH
		/// replies, completeness protocols and processing protocols in received messages. It then
		/// returns the latest. Ties keep the earlier source, because OrderByDescending is a stable
		/// sort.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiPosledniVysledekKonkretnihoHlaseni(JMHZHlaseni hlaseni)
		{
			var vysledky = new List<JmhzProtokolKompletnostiInfo>();
			vysledky.Add(await NajdiPosledniVysledekVPrilohach(hlaseni));
			vysledky.Add(await NajdiDzmhOdpovedVDatovychZpravach(hlaseni));
			vysledky.Add(await NajdiProtokolKompletnostiVDatovychZpravach(hlaseni));
			vysledky.Add(await NajdiProtokolZpracovaniVDatovychZpravach(hlaseni));

			return vysledky
				.Where(x => x != null)
				.OrderByDescending(DejDatumProtokoluProRazeni)
				.FirstOrDefault();
		}

		/// <summary>
		/// The chain root is the normalized IdPodani of a regular report. For other types it is
		/// IdRadnehoPodani, or their own IdPodani when that is blank. Without a root or a session,
		/// the chain is just the report itself.
		/// </summary>
		private static List<JMHZHlaseni> DejHlaseniRetezcePodani(JMHZHlaseni hlaseni)
		{
			if (hlaseni == null)
				return new List<JMHZHlaseni>();

			string idRadnehoPodani = NormalizujTextovyIdentifikator(JeRadnePodani(hlaseni) ? hlaseni.IdPodani : (string.IsNullOrWhiteSpace(hlaseni.IdRadnehoPodani) ? hlaseni.IdPodani : hlaseni.IdRadnehoPodani));
			if (string.IsNullOrWhiteSpace(idRadnehoPodani) || hlaseni.Session == null)
				return new List<JMHZHlaseni> { hlaseni };

			// Candidates are limited to the same month and year, and to the same variable symbol
			// when this report has one.
			var dotaz = hlaseni.Session.Query<JMHZHlaseni>()
				.Where(x => x.Rok == hlaseni.Rok && x.Mesic == hlaseni.Mesic);

			if (!string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol))
				dotaz = dotaz.Where(x => x.VariabilniSymbol == hlaseni.VariabilniSymbol);

			// The list is materialized first, because the predicate calls
			// NormalizujTextovyIdentifikator on loaded objects. Members are the regular report
			// with the root ID, plus follow-ups pointing to it or, with no pointer, carrying the
			// root ID themselves. They are ordered regular first, then by PoradiOpravy, then by
			// Oid.
			return dotaz.ToList()
				.Where(x =>
				{
					string idPodani = NormalizujTextovyIdentifikator(x.IdPodani);
					string idRadne = NormalizujTextovyIdentifikator(x.IdRadnehoPodani);
					return (JeRadnePodani(x) && string.Equals(idPodani, idRadnehoPodani, StringComparison.OrdinalIgnoreCase))
						|| (!JeRadnePodani(x) && (string.Equals(idRadne, idRadnehoPodani, StringComparison.OrdinalIgnoreCase) || (string.IsNullOrWhiteSpace(idRadne) && string.Equals(idPodani, idRadnehoPodani, StringComparison.OrdinalIgnoreCase))));
				})
				.OrderBy(x => JeRadnePodani(x) ? 0 : 1)
				.ThenBy(x => x.PoradiOpravy)
				.ThenBy(x => x.Oid)
				.ToList();
		}

		/// <summary>
		/// Tests the enum member name for an "R_" prefix with case-sensitive ordinal comparison,
		/// unlike the case-insensitive prefix tests in DejNazevJmhzXmlSouboru.
		/// </summary>
		private static bool JeRadnePodani(JMHZHlaseni hlaseni)
		{
			return hlaseni != null && hlaseni.TypPodani.ToString().StartsWith("R_", StringComparison.Ordinal);
		}

		/// <summary>
		/// Reads each XML attachment once and tries all three result formats on it. prilohaHlaseni
		/// is true, so a document stored on the report itself is accepted under the looser rules.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiPosledniVysledekVPrilohach(JMHZHlaseni hlaseni)
		{
			var vysledky = new List<JmhzProtokolKompletnostiInfo>();
			foreach (XDocument dokument in await NactiXmlDokumentyZPriloh(hlaseni))
			{
				foreach (JmhzProtokolKompletnostiInfo odpoved in NactiDzmhOdpovedi(dokument))
				{
					if (JeDzmhOdpovedProHlaseni(odpoved, hlaseni, prilohaHlaseni: true))
						vysledky.Add(odpoved);
				}

				var protokol = NactiProtokolKompletnosti(dokument);
				if (JeProtokolProHlaseni(protokol, hlaseni))
					vysledky.Add(protokol);

				var protokolZpracovani = NactiProtokolZpracovani(dokument);
				if (await JeProtokolZpracovaniProHlaseni(protokolZpracovani, hlaseni, prilohaHlaseni: true))
					vysledky.Add(protokolZpracovani);
			}

			return vysledky.OrderByDescending(DejDatumProtokoluProRazeni).FirstOrDefault();
		}

		/// <summary>
		/// Sort key: protocol date, else submission date, else DateTime.MinValue, so undated
		/// results sort last.
		/// </summary>
		private static DateTime DejDatumProtokoluProRazeni(JmhzProtokolKompletnostiInfo protokol)
		{
			return protokol?.DatumProtokolu ?? protokol?.DatumPodani ?? DateTime.MinValue;
		}

		/// <summary>
		/// Considers only the 200 newest received messages whose note contains "DZMH".
		/// prilohaHlaseni is false, so a reply must carry an IdPodani that ties it to this report
		/// or to a correction of it.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiDzmhOdpovedVDatovychZpravach(JMHZHlaseni hlaseni)
		{
			if (hlaseni?.Session == null)
				return null;

			var kandidatniZpravy = hlaseni.Session.Query<DatovaZprava>()
				.Where(x => x.SmerPosty == SmerPostyEnum.Přijatá)
				.Where(x => x.Poznamka != null && x.Poznamka.Contains("DZMH"))
				.OrderByDescending(x => x.Dodano)
				.Take(200)
				.ToList();

			return await NajdiPosledniDzmhOdpoved(kandidatniZpravy, hlaseni, prilohaHlaseni: false);
		}

		/// <summary>
		/// Treats the report itself as the only object whose attachments are searched, so the
		/// looser attachment rules apply.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiDzmhOdpovedVPrilohach(JMHZHlaseni hlaseni)
		{
			return await NajdiPosledniDzmhOdpoved(new[] { hlaseni }, hlaseni, prilohaHlaseni: true);
		}

		/// <summary>
		/// Collects every matching DZMH reply from all XML attachments of the given objects and
		/// returns the one with the latest date. An empty or null sequence gives null.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiPosledniDzmhOdpoved(IEnumerable<DatovyObjekt> objekty, JMHZHlaseni hlaseni, bool prilohaHlaseni)
		{
			var odpovedi = new List<JmhzProtokolKompletnostiInfo>();

			foreach (DatovyObjekt objekt in objekty ?? Enumerable.Empty<DatovyObjekt>())
			{
				foreach (XDocument dokument in await NactiXmlDokumentyZPriloh(objekt))
				{
					foreach (JmhzProtokolKompletnostiInfo odpoved in NactiDzmhOdpovedi(dokument))
					{
						if (JeDzmhOdpovedProHlaseni(odpoved, hlaseni, prilohaHlaseni))
							odpovedi.Add(odpoved);
					}
				}
			}

			return odpovedi.OrderByDescending(DejDatumProtokoluProRazeni).FirstOrDefault();
		}

		/// <summary>
		/// The database filter takes the 200 newest received messages whose note contains the
		/// protocol phrase. The in-memory filter then also requires the variable symbol and the
		/// period in the note.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiProtokolKompletnostiVDatovychZpravach(JMHZHlaseni hlaseni)
		{
			if (hlaseni?.Session == null)
				return null;

			var kandidatniZpravy = hlaseni.Session.Query<DatovaZprava>()
				.Where(x => x.SmerPosty == SmerPostyEnum.Přijatá)
				.Where(x => x.Poznamka != null && x.Poznamka.Contains("JMHZ Protokol o kompletnosti"))
				.OrderByDescending(x => x.Dodano)
				.Take(200)
				.ToList()
				.Where(x => OdpovidaPoznamkaProtokoluKompletnosti(x.Poznamka, hlaseni))
				.ToList();

			return await NajdiPosledniProtokolKompletnosti(kandidatniZpravy, hlaseni);
		}

		private static async Task<JmhzProtokolKompletnostiInfo> NajdiProtokolKompletnostiVPrilohach(JMHZHlaseni hlaseni)
		{
			return await NajdiPosledniProtokolKompletnosti(new[] { hlaseni }, hlaseni);
		}

		/// <summary>
		/// Candidate messages only need a note mentioning JMHZ or the report's variable symbol.
		/// Because this filter is broad, JeProtokolZpracovaniProHlaseni also requires shared form
		/// IDs before a protocol is accepted.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiProtokolZpracovaniVDatovychZpravach(JMHZHlaseni hlaseni)
		{
			if (hlaseni?.Session == null)
				return null;

			string variabilniSymbol = hlaseni.VariabilniSymbol;
			var kandidatniZpravy = hlaseni.Session.Query<DatovaZprava>()
				.Where(x => x.SmerPosty == SmerPostyEnum.Přijatá)
				.Where(x => x.Poznamka != null && (x.Poznamka.Contains("CSSZ_JMHZ") || x.Poznamka.Contains("JMHZ") || (!string.IsNullOrWhiteSpace(variabilniSymbol) && x.Poznamka.Contains(variabilniSymbol))))
				.OrderByDescending(x => x.Dodano)
				.Take(200)
				.ToList();

			return await NajdiPosledniProtokolZpracovani(kandidatniZpravy, hlaseni, prilohaHlaseni: false);
		}

		private static async Task<JmhzProtokolKompletnostiInfo> NajdiProtokolZpracovaniVPrilohach(JMHZHlaseni hlaseni)
		{
			return await NajdiPosledniProtokolZpracovani(new[] { hlaseni }, hlaseni, prilohaHlaseni: true);
		}

		/// <summary>
		/// Reads a CSSZ_JMHZ processing result from every XML attachment of the given objects,
		/// keeps those that match the report, and returns the latest.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiPosledniProtokolZpracovani(IEnumerable<DatovyObjekt> objekty, JMHZHlaseni hlaseni, bool prilohaHlaseni)
		{
			var protokoly = new List<JmhzProtokolKompletnostiInfo>();

			foreach (DatovyObjekt objekt in objekty ?? Enumerable.Empty<DatovyObjekt>())
			{
				foreach (XDocument dokument in await NactiXmlDokumentyZPriloh(objekt))
				{
					var protokol = NactiProtokolZpracovani(dokument);
					if (await JeProtokolZpracovaniProHlaseni(protokol, hlaseni, prilohaHlaseni))
						protokoly.Add(protokol);
				}
			}

			return protokoly.OrderByDescending(DejDatumProtokoluProRazeni).FirstOrDefault();
		}

		/// <summary>
		/// Same as NajdiPosledniProtokolZpracovani but for ProtokolOZpracovani documents. It uses
		/// only the field checks of JeProtokolProHlaseni.
		/// </summary>
		private static async Task<JmhzProtokolKompletnostiInfo> NajdiPosledniProtokolKompletnosti(IEnumerable<DatovyObjekt> objekty, JMHZHlaseni hlaseni)
		{
			var protokoly = new List<JmhzProtokolKompletnostiInfo>();

			foreach (DatovyObjekt objekt in objekty ?? Enumerable.Empty<DatovyObjekt>())
			{
				foreach (XDocument dokument in await NactiXmlDokumentyZPriloh(objekt))
				{
					var protokol = NactiProtokolKompletnosti(dokument);
					if (JeProtokolProHlaseni(protokol, hlaseni))
						protokoly.Add(protokol);
				}
			}

			return protokoly.OrderByDescending(DejDatumProtokoluProRazeni).FirstOrDefault();
		}

		/// <summary>
		/// The note must contain the protocol phrase, the variable symbol when the report has one,
		/// and the period. Month 3 is accepted as "03/" or "3/" followed by the year.
		/// </summary>
		private static bool OdpovidaPoznamkaProtokoluKompletnosti(string poznamka, JMHZHlaseni hlaseni)
		{
			if (string.IsNullOrWhiteSpace(poznamka) || hlaseni == null)
				return false;

			if (!poznamka.Contains("JMHZ Protokol o kompletnosti"))
				return false;

			if (!string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol) && !poznamka.Contains(hlaseni.VariabilniSymbol))
				return false;

			string mesicRok = $"{hlaseni.Mesic:00}/{hlaseni.Rok}";
			string mesicRokBezNuly = $"{hlaseni.Mesic}/{hlaseni.Rok}";
			return poznamka.Contains(mesicRok) || poznamka.Contains(mesicRokBezNuly);
		}

		/// <summary>
		/// Files whose name does not end in .xml are skipped, but files with no name at all are
		/// still tried. Each file is read from its local upload path, or downloaded to the temp
		/// folder. A file that fails to parse is logged and skipped, so one bad attachment does not
		/// stop the rest.
		/// </summary>
		private static async Task<List<XDocument>> NactiXmlDokumentyZPriloh(DatovyObjekt objekt)
		{
			var vysledek = new List<XDocument>();
			List<Soubor> soubory = objekt?.GUID?.Slozka?.Soubory?
				.Where(x => x.Soubor != null)
				.Select(x => x.Soubor)
				.ToList();

			if (soubory == null || soubory.Count == 0)
				return vysledek;

			foreach (Soubor soubor in soubory)
			{
				string nazev = soubor.CelyNazev ?? soubor.Nazev;
				if (!string.IsNullOrWhiteSpace(nazev) && !nazev.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
					continue;

				string cesta = soubor.AktualniVerze?.LokalniNahravanySoubor;
				if (string.IsNullOrWhiteSpace(cesta) || !File.Exists(cesta))
					cesta = await soubor.AktualniVerze.Stahnout(PlatformSuperVisor.GetTempFolder());

				if (string.IsNullOrWhiteSpace(cesta) || !File.Exists(cesta))
					continue;

				try
				{
					vysledek.Add(XDocument.Load(cesta));
				}
				catch (Exception ex)
				{
					ex.LogException(LogSeverityEnum.Error);
				}
			}

			return vysledek;
		}

		/// <summary>
		/// Uses the root when it is ProtokolOZpracovani, otherwise the first such descendant.
		/// Header values are the first matching descendant at any depth. Each chyba whose
		/// castPodani is "form" and that has an idFormulare adds that normalized ID to the rejected
		/// list.
		/// </summary>
		private static JmhzProtokolKompletnostiInfo NactiProtokolKompletnosti(XDocument dokument)
		{
			XElement root = dokument?.Root;
			if (root == null)
				return null;

			XElement protokol = root.Name.LocalName == "ProtokolOZpracovani" ? root : root.Descendants().FirstOrDefault(x => x.Name.LocalName == "ProtokolOZpracovani");
			if (protokol == null)
				return null;

			JmhzProtokolKompletnostiInfo info = new JmhzProtokolKompletnostiInfo
			{
				VariabilniSymbol = DejPrvniHodnotu(protokol, "variabilniSymbol"),
				IdPodani = NormalizujTextovyIdentifikator(DejPrvniHodnotu(protokol, "idPodani")),
				Mesic = DejPrvniInt(protokol, "mesic"),
				Rok = DejPrvniInt(protokol, "rok"),
				DatumPodani = DejPrvniDatum(protokol, "datumPodani"),
				DatumProtokolu = DejPrvniDatum(protokol, "datumProtokolu")
			};

			foreach (XElement chyba in protokol.Descendants().Where(x => x.Name.LocalName == "chyba"))
			{
				string castPodani = DejPrvniHodnotu(chyba, "castPodani");
				string idFormulare = NormalizujTextovyIdentifikator(DejPrvniHodnotu(chyba, "idFormulare"));
				if (string.Equals(castPodani, "form", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(idFormulare))
					info.NeprijateIdFormulare.Add(idFormulare);
			}

			return info;
		}

		/// <summary>
		/// Finds a ProcessingResult element, the root included, whose type attribute is CSSZ_JMHZ.
		/// The variable symbol is read from a top-level XML comment and the date from date and time
		/// elements. Month, year and IdPodani stay null, so only the variable symbol and the form
		/// overlap identify the report.
		/// </summary>
		private static JmhzProtokolKompletnostiInfo NactiProtokolZpracovani(XDocument dokument)
		{
			XElement root = dokument?.Root;
			if (root == null)
				return null;

			XElement processingResult = root
				.DescendantsAndSelf()
				.FirstOrDefault(x => x.Name.LocalName == "ProcessingResult" && string.Equals((string)x.Attribute("type"), "CSSZ_JMHZ", StringComparison.OrdinalIgnoreCase));

			if (processingResult == null)
				return null;

			JmhzProtokolKompletnostiInfo info = new JmhzProtokolKompletnostiInfo
			{
				VariabilniSymbol = DejHodnotuZXmlKomentare(dokument, "Variabil"),
				DatumProtokolu = DejDatumZCsszTimestampu(root)
			};

			// Only items with subtype FORM and a non-blank sqnr count. Every such form is added to
			// the full list, and forms whose result is ERROR are also added to the rejected list.
			foreach (XElement item in processingResult.Descendants().Where(x => x.Name.LocalName == "Item"))
			{
				string podtyp = (string)item.Attribute("subtype");
				if (!string.Equals(podtyp, "FORM", StringComparison.OrdinalIgnoreCase))
					continue;

				string idFormulare = NormalizujTextovyIdentifikator((string)item.Attribute("sqnr"));
				if (string.IsNullOrWhiteSpace(idFormulare))
					continue;

				info.VsechnyIdFormulare.Add(idFormulare);
				if (string.Equals((string)item.Attribute("result"), "ERROR", StringComparison.OrdinalIgnoreCase))
					info.NeprijateIdFormulare.Add(idFormulare);
			}

			return info;
		}

		/// <summary>
		/// Yields results lazily, one per protokol element in each DZMHOdpoved found. A reply
		/// without protokol elements yields its header alone, with no rejected forms. Each protokol
		/// inherits the reply's header and falls back to the reply's datumZpracovani when it has no
		/// datumProtokolu.
		/// </summary>
		private static IEnumerable<JmhzProtokolKompletnostiInfo> NactiDzmhOdpovedi(XDocument dokument)
		{
			foreach (XDocument dzmhDokument in NactiDzmhDokumenty(dokument))
			{
				XElement root = dzmhDokument.Root;
				if (root == null || root.Name.LocalName != "DZMHOdpoved")
					continue;

				var zaklad = new JmhzProtokolKompletnostiInfo
				{
					VariabilniSymbol = DejPrvniHodnotu(root, "variabilniSymbol"),
					IdPodani = NormalizujTextovyIdentifikator(DejPrvniHodnotu(root, "idPodani")),
					Mesic = DejPrvniInt(root, "mesic"),
					Rok = DejPrvniInt(root, "rok"),
					DatumProtokolu = DejPrvniDatum(root, "datumZpracovani")
				};

				List<XElement> protokoly = root.Descendants().Where(x => x.Name.LocalName == "protokol").ToList();
				if (protokoly.Count == 0)
				{
					yield return zaklad;
					continue;
				}

				foreach (XElement protokol in protokoly)
				{
					var info = new JmhzProtokolKompletnostiInfo
					{
						VariabilniSymbol = zaklad.VariabilniSymbol,
						IdPodani = zaklad.IdPodani,
						Mesic = zaklad.Mesic,
						Rok = zaklad.Rok,
						DatumPodani = DejPrvniDatum(protokol, "datumPodani"),
						DatumProtokolu = DejPrvniDatum(protokol, "datumProtokolu") ?? zaklad.DatumProtokolu
					};

					foreach (XElement chyba in protokol.Descendants().Where(x => x.Name.LocalName == "chyba"))
					{
						string castPodani = DejPrvniHodnotu(chyba, "castPodani");
						string idFormulare = NormalizujTextovyIdentifikator(DejPrvniHodnotu(chyba, "idFormulare"));
						if (string.Equals(castPodani, "form", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(idFormulare))
							info.NeprijateIdFormulare.Add(idFormulare);
					}

					yield return info;
				}
			}
		}

		/// <summary>
		/// A document whose root is DZMHOdpoved is returned as is. Otherwise each Data element
		/// anywhere below the root is decoded, and only embedded documents whose root is
		/// DZMHOdpoved are returned.
		/// </summary>
		private static IEnumerable<XDocument> NactiDzmhDokumenty(XDocument dokument)
		{
			XElement root = dokument?.Root;
			if (root == null)
				yield break;

			if (root.Name.LocalName == "DZMHOdpoved")
			{
				yield return dokument;
				yield break;
			}

			foreach (XElement dataElement in root.Descendants().Where(x => x.Name.LocalName == "Data"))
			{
				XDocument embedded = DekodujDzmhDataElement(dataElement);
				if (embedded?.Root?.Name.LocalName == "DZMHOdpoved")
					yield return embedded;
			}
		}

		/// <summary>
		/// Data with any encryption other than "none" is skipped. The rest is Base64-decoded,
		/// gunzipped when compression is "gzip", read as UTF-8 and parsed. Any failure in these
		/// steps is logged and gives null, so one bad element does not stop the others.
		/// </summary>
		private static XDocument DekodujDzmhDataElement(XElement dataElement)
		{
			try
			{
				string encryption = (string)dataElement.Attribute("encryptionAlgorithm");
				if (!string.IsNullOrWhiteSpace(encryption) && !string.Equals(encryption, "none", StringComparison.OrdinalIgnoreCase))
					return null;

				string base64 = (dataElement.Value ?? string.Empty).Trim();
				byte[] data = Convert.FromBase64String(base64);
				string compression = (string)dataElement.Attribute("compression");
				if (string.Equals(compression, "gzip", StringComparison.OrdinalIgnoreCase))
					data = DecompressGzip(data);

				string xml = Encoding.UTF8.GetString(data);
				return XDocument.Parse(xml);
			}
			catch (Exception ex)
			{
				ex.LogException(LogSeverityEnum.Error);
				return null;
			}
		}

		private static byte[] DecompressGzip(byte[] data)
		{
			// The whole decompressed content is copied into memory and returned as one array.
			using (MemoryStream input = new MemoryStream(data))
			using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return output.ToArray();
			}
		}

		/// <summary>
		/// Month, year and variable symbol reject a reply only when both sides have a value and
		/// they differ. A reply without IdPodani is accepted only from the report's own
		/// attachments. A reply with the report's own ID, or any reply from its attachments, is
		/// accepted.
		/// </summary>
		private static bool JeDzmhOdpovedProHlaseni(JmhzProtokolKompletnostiInfo odpoved, JMHZHlaseni hlaseni, bool prilohaHlaseni)
		{
			if (odpoved == null || hlaseni == null)
				return false;

			if (odpoved.Mesic.HasValue && odpoved.Mesic.Value != hlaseni.Mesic)
				return false;

			if (odpoved.Rok.HasValue && odpoved.Rok.Value != hlaseni.Rok)
				return false;

			if (!string.IsNullOrWhiteSpace(odpoved.VariabilniSymbol) && !string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol) && !string.Equals(odpoved.VariabilniSymbol.Trim(), hlaseni.VariabilniSymbol.Trim(), StringComparison.OrdinalIgnoreCase))
				return false;

			string idPodani = NormalizujTextovyIdentifikator(hlaseni.IdPodani);
			if (string.IsNullOrWhiteSpace(odpoved.IdPodani))
				return prilohaHlaseni;

			if (!string.IsNullOrWhiteSpace(idPodani) && string.Equals(odpoved.IdPodani, idPodani, StringComparison.OrdinalIgnoreCase))
				return true;

			if (prilohaHlaseni)
				return true;

			if (hlaseni.Session == null)
				return false;

			// For a reply from a data message with a different ID, all reports are loaded into
			// memory. The reply is accepted only if its ID belongs to a non-regular report whose
			// original is this report, for example a correction of this regular report.
			JMHZHlaseni puvodni = hlaseni.Session.Query<JMHZHlaseni>().ToList()
				.FirstOrDefault(x => string.Equals(NormalizujTextovyIdentifikator(x.IdPodani), odpoved.IdPodani, StringComparison.OrdinalIgnoreCase));
			if (puvodni == null)
				return false;

			return puvodni.TypPodani != JMHZTypPodaniEnum.R_Řádné && string.Equals(NormalizujTextovyIdentifikator(puvodni.IdRadnehoPodani), idPodani, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Every field check is skipped when either side lacks the value, so a protocol with no
		/// month, year, variable symbol or IdPodani matches any report.
		/// </summary>
		private static bool JeProtokolProHlaseni(JmhzProtokolKompletnostiInfo protokol, JMHZHlaseni hlaseni)
		{
			if (protokol == null || hlaseni == null)
				return false;

			if (protokol.Mesic.HasValue && protokol.Mesic.Value != hlaseni.Mesic)
				return false;

			if (protokol.Rok.HasValue && protokol.Rok.Value != hlaseni.Rok)
				return false;

			if (!string.IsNullOrWhiteSpace(protokol.VariabilniSymbol) && !string.IsNullOrWhiteSpace(hlaseni.VariabilniSymbol) && !string.Equals(protokol.VariabilniSymbol.Trim(), hlaseni.VariabilniSymbol.Trim(), StringComparison.OrdinalIgnoreCase))
				return false;

			string idPodani = NormalizujTextovyIdentifikator(hlaseni.IdPodani);
			if (!string.IsNullOrWhiteSpace(protokol.IdPodani) && !string.IsNullOrWhiteSpace(idPodani) && !string.Equals(protokol.IdPodani, idPodani, StringComparison.OrdinalIgnoreCase))
				return false;

			return true;
		}

		/// <summary>
		/// After the field checks, a protocol from the report's own attachment is accepted. A
		/// protocol from a data message also needs at least one listed form ID that appears in the
		/// report's own XML attachments. A protocol listing no forms is therefore rejected.
		/// </summary>
		private static async Task<bool> JeProtokolZpracovaniProHlaseni(JmhzProtokolKompletnostiInfo protokol, JMHZHlaseni hlaseni, bool prilohaHlaseni)
		{
			if (!JeProtokolProHlaseni(protokol, hlaseni))
				return false;

			if (prilohaHlaseni)
				return true;

			bool odpovidaHlaseniSeskupenimFormularu = protokol.VsechnyIdFormulare.Count > 0;
			if (odpovidaHlaseniSeskupenimFormularu)
				odpovidaHlaseniSeskupenimFormularu = await HlaseniObsahujeNekteryFormular(hlaseni, protokol.VsechnyIdFormulare);

			return odpovidaHlaseniSeskupenimFormularu;
		}

		private static async Task<bool> HlaseniObsahujeNekteryFormular(JMHZHlaseni hlaseni, IEnumerable<string> idFormulare)
		{
			// The searched IDs are normalized and blank ones removed. The set ignores case, to
			// match IDs normalized from the report's XML.
			var hledaneId = new HashSet<string>(
				(idFormulare ?? Enumerable.Empty<string>())
					.Select(NormalizujTextovyIdentifikator)
					.Where(x => !string.IsNullOrWhiteSpace(x)),
				StringComparer.OrdinalIgnoreCase);

			if (hledaneId.Count == 0)
				return false;

			foreach (XDocument dokument in await NactiXmlDokumentyZPriloh(hlaseni))
			{
				foreach (string id in dokument.Descendants()
					.Where(x => x.Name.LocalName == "idFormulare")
					.Select(x => NormalizujTextovyIdentifikator(x.Value)))
				{
					if (!string.IsNullOrWhiteSpace(id) && hledaneId.Contains(id))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Searches descendants only, at any depth; the element itself is never matched. Returns
		/// null when nothing is found or the element is null.
		/// </summary>
		private static string DejPrvniHodnotu(XElement element, string localName)
		{
			return element?.Descendants().FirstOrDefault(x => x.Name.LocalName == localName)?.Value;
		}

		/// <summary>
		/// Null when the element is missing or its text is not a plain integer.
		/// </summary>
		private static int? DejPrvniInt(XElement element, string localName)
		{
			return int.TryParse(DejPrvniHodnotu(element, localName), out int value) ? value : (int?)null;
		}

		private static DateTime? DejPrvniDatum(XElement element, string localName)
		{
			// Parsed with the invariant culture. RoundtripKind keeps the UTC or local kind when
			// the text carries a "Z" or an offset.
			return DateTime.TryParse(DejPrvniHodnotu(element, localName), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value) ? value : (DateTime?)null;
		}

		/// <summary>
		/// The first date and time descendants are joined by a space and parsed strictly as
		/// yyyyMMdd HH:mm:ss. When either value is missing or does not fit the format, the result
		/// is null.
		/// </summary>
		private static DateTime? DejDatumZCsszTimestampu(XElement root)
		{
			string datum = DejPrvniHodnotu(root, "date");
			string cas = DejPrvniHodnotu(root, "time");
			if (string.IsNullOrWhiteSpace(datum) || string.IsNullOrWhiteSpace(cas))
				return null;

			return DateTime.TryParseExact($"{datum.Trim()} {cas.Trim()}", "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) ? result : (DateTime?)null;
		}

		/// <summary>
		/// Only comments directly under the document are searched, not comments inside elements.
		/// The first line containing castNazvu (case-insensitive) that has text after its first
		/// colon gives that trimmed text. For example, "Variabilni symbol: 123" gives "123".
		/// </summary>
		private static string DejHodnotuZXmlKomentare(XDocument dokument, string castNazvu)
		{
			foreach (XComment komentar in dokument?.Nodes().OfType<XComment>() ?? Enumerable.Empty<XComment>())
			{
				foreach (string radek in komentar.Value.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (radek.IndexOf(castNazvu, StringComparison.OrdinalIgnoreCase) < 0)
						continue;

					int index = radek.IndexOf(':');
					if (index >= 0 && index + 1 < radek.Length)
						return radek.Substring(index + 1).Trim();
				}
			}

			return null;
		}

		/// <summary>
		/// Trims spaces, then any leading or trailing braces, then upper-cases with the invariant
		/// culture. For example, " {ab-12} " becomes "AB-12". Blank input gives null, so blank IDs
		/// never match a non-blank ID.
		/// </summary>
		private static string NormalizujTextovyIdentifikator(string hodnota)
		{
			return string.IsNullOrWhiteSpace(hodnota) ? null : hodnota.Trim().Trim('{', '}').ToUpperInvariant();
		}
	}
}
