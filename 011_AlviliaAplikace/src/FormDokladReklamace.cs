/*
 * Edits a Reklamace document and adds an action that sends it by e-mail to the customer, placed
 * beside the existing supplier e-mail action. When OidRadkuDLkReklamaci is set, the document is
 * filled from that row through NacitZRadkuDL once loading has finished.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class FormDokladReklamace : FormDoklad<Reklamace>
	{
		/// <summary>
		/// Oid of the row to fill from, where zero means none. It is reset to zero once used, so a
		/// later load does not apply it again.
		/// </summary>
		private int _OidRadkuDLkReklamaci;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public FormDokladReklamace(AXFormTask task = null) : base(task) { }

		[Parameter]
		public int OidRadkuDLkReklamaci
		{
			get { return _OidRadkuDLkReklamaci; }
			set { _OidRadkuDLkReklamaci = value; }
		}

		public override void PoNacti()
		{
			base.PoNacti();
			// Runs after the base load, so Doklad exists when the row is applied.
			NactiReklamaciPodleDL();
		}

		public override void GenerujMenu()
		{
			base.GenerujMenu();

			// Finds the existing e-mail item by its source code, relabels it as the supplier
			// action and inserts the customer send group right after it. If that item is missing,
			// neither happens.
			if (ToolBar.FindItem(x => x.SourceCode == "748BF892-B690-424A-AF54-0DC03AD67DFC") is AXMenu button)
			{
				button.Caption = "Odeslat e-mailem dodavateli";
				var groupSend = MenuOdeslaniEmailu.Vytvor(this, "Odeslat e-mailem odběrateli", OtevritPostovniKlientOdberatel_Clicked, OdeslatPresSmtpOdberatel_Clicked);
				groupSend.ImageVisibility = AXControl.AXImageVisibilityEnum.OnlyMenu;
				button.Menu.InsertBehind(groupSend, button);
			}
		}

		private async void OtevritPostovniKlientOdberatel_Clicked(object sender, EventArgs e)
		{
			var doklad = Doklad;
			if (doklad != null)
			{
				// The mail goes to ProvozovnaKontaktniEmail.
				if (!string.IsNullOrWhiteSpace(doklad.ProvozovnaKontaktniEmail))
				{
					// The attached report is the template's ReportDokladu2, and the body is the
					// default text unless the template has a body report, which is rendered to
					// HTML.
					string reportName = Doklad.Sablona?.ReportDokladu2?.Name;
					string teloEmailu = $"Dobrý den,\r\n\r\nv příloze Vám zasíláme reklamační protokol.";
					if (Doklad.Sablona?.ReportTeloEmailu2 != null)
					{
						teloEmailu = AplikaceHelperCore.Implementace.VyexportujTeloEmailuDoHtml(Doklad, Doklad.Sablona.ReportTeloEmailu2?.Name);
					}
					// The last argument is true when the configured e-mail client setting is
					// non-zero.
					await EmailHelper.SendEmail(new List<IBlokovaneCislo> { Doklad }, new List<AXReport> { AplikaceHelper.DejReport(Doklad, reportName) }, new List<string> { doklad.ProvozovnaKontaktniEmail }, teloEmailu, "pdf", (uint)AplikaceHelper.NastaveniProgramuObsolote.Vzhled.EmailovyKlient != 0);
				}
				else
				{
					SupervisorCore.ShowDialogMessage("Není vyplněn email příjemce");
				}
			}
			SupervisorCore.HideWaitForm();// zabrání ve Web Serveru, že zobrazí "walička", která zde už nemá smysl 
		}

		private void OdeslatPresSmtpOdberatel_Clicked(object sender, EventArgs e)
		{
			var reportName = Doklad?.Sablona?.ReportDokladu2?.Name;
			// Unlike the mail-client variant, which checks ProvozovnaKontaktniEmail, this one
			// checks the recipient returned by DejPrijemceEmailu.
			if (Doklad != null && !string.IsNullOrWhiteSpace(Doklad.DejPrijemceEmailu()))
			{
				AplikaceHelper.OdesliJakoPdfPresSMTP(Doklad, reportName, true);
			}
			else
			{
				SupervisorCore.ShowDialogMessage("Není vyplněn email příjemce");
			}
			SupervisorCore.HideWaitForm();// zabrání ve Web Serveru, že zobrazí "walička", která zde už nemá smysl 
		}

		/// <summary>
		/// Načistá reklamaci podle DD
		/// </summary>
		public void NactiReklamaciPodleDL()
		{
			// Does nothing while the Oid is zero or negative, or while no document is loaded. In
			// the second case the Oid is kept for a later call.
			if (_OidRadkuDLkReklamaci > 0)
			{
				var reklamace = Doklad;
				if (reklamace != null)
				{
					reklamace.NacitZRadkuDL(OidRadkuDLkReklamaci);
					_OidRadkuDLkReklamaci = 0;
				}
			}
		}
	}
}
