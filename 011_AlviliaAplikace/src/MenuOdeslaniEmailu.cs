/*
 * Builds email-sending menu entries for forms. Vytvor returns a clickable AXMenu whose own click
 * chooses between the mail client and SMTP handlers from the appearance setting, deferring to the
 * company setting when that is PodleNastaveniFirmy. It also adds two sub-buttons wired directly to
 * the same handlers. PridejOdeslaniSDokumenty adds a further pair of buttons to an existing menu,
 * and their asynchronous actions run through SpustitSDokumenty, which keeps both buttons disabled
 * while either action runs.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
	public static class MenuOdeslaniEmailu
	{
		/// <summary>
		/// Constant assigned as the SourceCode of every menu that Vytvor builds.
		/// </summary>
		public const string SourceCode = "748BF892-B690-424A-AF54-0DC03AD67DFC";
		public static void PridejOdeslaniSDokumenty(AXForm form, AXMenu menu, Func<Task> otevritPostovniKlient, Func<Task> odeslatPresSmtp)
		{
			AXMenuButton klient = new AXMenuButton(form)
			{
				Caption = "Odeslat poštovním klientem s dokumenty",
				ImageName = "Mail",
				BeginGroup = true,
				Enabled = true,
			};
			AXMenuButton smtp = new AXMenuButton(form)
			{
				Caption = "Odeslat přes SMTP s dokumenty",
				ImageName = "SendPDF",
				Enabled = true,
			};
			// Both buttons pass through the same guard, so a click on either one is ignored while
			// the other's action is running.
			klient.Clicked += async (object sender, EventArgs args) => await SpustitSDokumenty(klient, smtp, otevritPostovniKlient);
			smtp.Clicked += async (object sender, EventArgs args) => await SpustitSDokumenty(klient, smtp, odeslatPresSmtp);
			menu.Items.Add(klient);
			menu.Items.Add(smtp);
		}
		private static async Task SpustitSDokumenty(AXMenuButton klient, AXMenuButton smtp, Func<Task> akce)
		{
			// If either button is already disabled, the click is dropped and no second send
			// starts.
			if (!klient.Enabled || !smtp.Enabled)
				return;
			klient.Enabled = smtp.Enabled = false;

			try
			{
				await akce();
			}
			catch (Exception e)
			{
				// Exceptions from the action are shown to the user instead of escaping the async
				// click handler.
				SupervisorCore.ShowException(e);
			}
			finally
			{
				// This runs after success and failure alike: it hides the wait form and enables
				// both buttons again.
				SupervisorCore.HideWaitForm();
				klient.Enabled = smtp.Enabled = true;
			}
		}

		/// <summary>
		/// Vyrobí menu s odesláním emailu pomocí klasického postovního klienta a SMTP
		/// </summary>
		/// <param name="form">AXForm, které bude sloužit jako majitel nového prvku menu</param>
		/// <param name="caption">Titulek nového prvku menu</param>
		/// <param name="otevritPostovniKlient">Metoda, která otevře poštovního klienta</param>
		/// <param name="odeslatPresSmtp">Metoda, která odesílá novou zprávu pomocí SMTP</param>
		/// <returns>Nově vyrobené menu</returns>
		public static AXMenu Vytvor(AXForm form, string caption, EventHandler otevritPostovniKlient, EventHandler odeslatPresSmtp)
		{
			AXMenu menu = new AXMenu(form)
			{
				Caption = caption,
				ImageName = "Mail",
				ImageVisibility = AXControl.AXImageVisibilityEnum.Any,
				Enabled = true,
				IsClickable = true,
				ClickableCaption = "Zvolit jiný způsob odeslání",
				SourceCode = SourceCode
			};

			// Akce pro kliknutí na hlavní položku menu
			menu.Clicked += (sender, args) =>
			{
				// The SMTP setting sends by SMTP; PodleNastaveniFirmy defers to the company
				// setting, where only SMTP picks SMTP; any other value opens the mail client.
				switch (AplikaceHelper.NastaveniProgramuObsolote.Vzhled.VychoziZpusobOdeslaniEmailu)
				{
					case NastaveniVzhledu.VychoziZpusobOdeslaniEmailuEnum.SMTP:
						odeslatPresSmtp?.Invoke(sender, args);
						break;

					case NastaveniVzhledu.VychoziZpusobOdeslaniEmailuEnum.PodleNastaveniFirmy:
						if (SupervisorKlasikCore.Nastaveni.VychoziZpusobOdeslaniEmailu == VychoziZpusobOdeslaniEmailuFirmyEnum.SMTP)
						{
							odeslatPresSmtp?.Invoke(sender, args);
						}
						else
						{
							otevritPostovniKlient?.Invoke(sender, args);
						}
						break;

					default:
						otevritPostovniKlient?.Invoke(sender, args);
						break;
				}
			};

			// Hlavní podpoložka z klasickým postovním klientem
			AXMenuButton klient = new AXMenuButton(form)
			{
				Caption = "Odeslat poštovním klientem",
				ImageName = "Mail",
				Enabled = true,
				ShortCut = "CTRL+E"
			};
			// The sub-buttons call the handlers directly and skip the default-method choice made
			// by the main item.
			klient.Clicked += otevritPostovniKlient;
			menu.Items.Add(klient);

			// Hlavní podpoložka odeslání přes SMTP
			AXMenuButton smtp = new AXMenuButton(form)
			{
				Caption = "Odeslat přes SMTP",
				ImageName = "SendPDF",
				Enabled = true
			};
			smtp.Clicked += odeslatPresSmtp;
			menu.Items.Add(smtp);

			return menu;
		}
	}
}
