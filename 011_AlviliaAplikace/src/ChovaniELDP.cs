/*
 * Adds two actions to the ELDP book form's menu: an export for OSSZ and sending each selected ELDP
 * by email. The email action loads every selected record by key in its own short-lived
 * DatovyProstor, reads the employee's address through a DialogExportELDP built for that single
 * key, and either mails the report as PDF directly when a VP sender address is configured or hands
 * the report to the platform's "odeslidoc" action. Keys with no ELDP and employees without an
 * address are collected into two lists that are shown as warnings after the loop. The export
 * action passes all selected keys to a nested DialogExportELDP shown modally.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ELDP))]
	public class ChovaniELDP : ChovaniDatVAplikaci
	{
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			List<AXMenuItem> items = base.DejMenuAkci(proPrvek);
			// Both actions are offered only when the menu is built for a FormKniha; on any other
			// form only the base items are returned.
			if (proPrvek.Form is FormKniha)
			{
				// Export pro OSSZ
				AXMenuItem exportOssz = new AXMenuItem(proPrvek.Form)
				{
					Enabled = true,
					Caption = "Export pro OSSZ",
					ImageName = "ExportToXML",
				};
				exportOssz.Clicked += exportOSSZ_Clicked;
				items.Add(exportOssz);

				// Odeslat email
				AXMenuItem sendEmailSmall = new AXMenuItem(proPrvek.Form)
				{
					Enabled = true,
					Caption = "Odeslat ELDP emailem",
					ImageName = "Send"
				};
				sendEmailSmall.Clicked += OdeslatEmailem_Clicked;
				items.Add(sendEmailSmall);
			}
			return items;
		}

		private async void OdeslatEmailem_Clicked(object sender, EventArgs e)
		{
			FormKniha form = (sender as AXMenuItem)?.Form as FormKniha;
			if (form != null)
			{
				StringBuilder sbELDPpro = new StringBuilder();
				StringBuilder sbBezEmail = new StringBuilder();
				foreach (IAXDataDescription d in form.SelectedDataObjects)
				{
					ELDP eldp = null;
					string mail = string.Empty;

					// The data space lives only for this lookup; a null result means no ELDP
					// exists for the key, and the key then goes to the not-found list.
					using (DatovyProstor prostor = new DatovyProstor())
						eldp = prostor.Session.GetObjectByKey<ELDP>((int)d.Key);

					if (eldp != null)
					{
						string htmlBody = string.Format("Dobrý den,\n\r\n\rv příloze Vám zasíláme ELDP za rok {0}.", eldp.Rok);
						AXReport report = ChovaniAplikace.DejReport(d, null);
						// The dialog gets only this record's key, so the first row of its data is
						// taken as this record's employee.
						DialogExportELDP dialog = new DialogExportELDP(null)
						{
							KliceELDP = new List<int>() { (int)d.Key }
						};
						dialog.Run();
						dialog.BezVyberu = true;
						System.Collections.IList list = dialog.DejData();

						DialogExportELDP.MujZamestnanec zam = null;
						// An empty list or a row of another type leaves mail empty, which routes
						// the record to the no-email list.
						if (list.Count > 0)
						{
							zam = list[0] as DialogExportELDP.MujZamestnanec;
						}
						if (zam != null)
						{
							mail = zam.Email;
						}

						// Pokud je nalezen email na Zaměstnance, odeslat.
						if (!string.IsNullOrEmpty(mail))
						{
							report.ExportOptions.Email.RecipientAddress = mail;
							report.ExportOptions.Email.Subject = string.Format("ELDP za rok {0}.", eldp.Rok);
							report.ExportOptions.Email.Body = htmlBody;

							// Pokud je vyplněna VP emailová adresa, bude použita. Jinak skončí na dialogu "Expedice".
							if (!string.IsNullOrEmpty(SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP))
							{
								using (Stream stream = new MemoryStream())
								{
									// Vyrobit jméno datového souboru. Pokud existuje, vložit do existujícího folderu.
									var datumPrikazu = $"{DateTime.Now:yyyMMdd}_{DateTime.Now:HHmm}";
									// The name is built only from the current date and time, so
									// records sent within the same minute get the same file name.
									string nazevSouboru = $"eldp_{datumPrikazu}.pdf";
									nazevSouboru = nazevSouboru.Replace(" ", "_"); // Odstranit mezery v názvu souboru
									report.ExportToPdf(stream);

									// Odeslat připravený email
									DatovyObjekt.OdesliEmail(mail, SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP, htmlBody, $"ELDP za rok {eldp.Rok}.", nazevSouboru, stream);
								}
							}
							else
							{
								// The awaited platform action finishes before the next selected
								// record is loaded.
								await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", null, report);
							}
						}
						else
						{
							sbBezEmail.AppendLine(eldp.Zamestnanec.Osoba.Jmeno + ' ' + eldp.Zamestnanec.Osoba.Prijmeni);
						}
					}
					else
					{
						sbELDPpro.AppendLine(Convert.ToString(d.Key));
					}
				}
				if (sbELDPpro.Length > 0)
				{
					SupervisorCore.ShowDialogMessage("U těchto zaměstnancům nebyl nalezen ELDP:\n" + sbELDPpro.ToString(), "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
				}
				// The success message is shown whenever the no-email list is empty.
				if (sbBezEmail.Length > 0)
				{
					SupervisorCore.ShowDialogMessage("Tito zaměstnanci nemají zadán email. ELDP  neodeslány:\n" + sbBezEmail.ToString(), "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
				}
				else
				{
					SupervisorCore.ShowDialogMessage("Všechny ELDP byly odeslány na emaily zaměstnanců.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Info);
				}
			}
		}

		private void exportOSSZ_Clicked(object sender, EventArgs e)
		{
			FormKniha form = (sender as AXMenuItem)?.Form as FormKniha;
			if (form != null)
			{
				var eldp = form.SelectedDataObjects.Select(x => (int)x.Key).ToList();

				// With no rows selected the method returns without opening any dialog.
				if (eldp?.Any() != true)
					return;

				// The dialog is shown nested and without an OK button, and it is disposed when
				// closed.
				using (DialogExportELDP dialog = new DialogExportELDP(null))
				{
					dialog.IsNested = true;
					dialog.ShowOKButton = false;
					dialog.KliceELDP = eldp;
					dialog.ShowDialog();
				}
			}
		}
	}
}
