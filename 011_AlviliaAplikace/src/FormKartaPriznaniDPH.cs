/*
 * Adds three actions to the VAT return detail form: build the statement, export it to XML, and
 * post the return to a general accounting document. GenerujMenu creates the buttons, and
 * PriAktualizaciMenu then enables them by edit state. Building is allowed only while creating or
 * editing, and posting only while viewing. Posting opens a general document form, links it to the
 * return through OidPriznaniKDph, and calls ZuctujPriznaniKDPH only if that form reached the
 * expected edit state. The save hooks show a wait window before saving and hide it afterwards.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
	public class FormKartaPriznaniDPH : FormKarta<PriznaniKDPH>
	{
		private AXMenuButton sestavitButton;
		private AXMenuButton exportovatXMLButton;

		/// <summary>
		/// Created with the caption text as its name, so this name differs from the other two
		/// buttons, which are named after their fields.
		/// </summary>
		private AXMenuButton TlacitkoZuctovat;

		protected override void Init()
		{
			base.Init();
		}

		public override void GenerujMenu()
		{
			base.GenerujMenu();

            sestavitButton = PridejTlacitkoAkce(nameof(sestavitButton), sestavitButton_Clicked);
			sestavitButton.Enabled = true;
			sestavitButton.Caption = "Sestavit";
			sestavitButton.ImageName = "Summary";

			exportovatXMLButton = PridejTlacitkoAkce(nameof(exportovatXMLButton), ExportovatXMLButton_Clicked);
			exportovatXMLButton.Enabled = true;
			exportovatXMLButton.Caption = "Exportovat do XML";
			exportovatXMLButton.ImageName = "ExportToXML";		

			TlacitkoZuctovat = PridejTlacitkoAkce("Zúčtovat přiznání k DPH", TlacitkoZuctovat_Clicked);
			TlacitkoZuctovat.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
			TlacitkoZuctovat.ImageName = "Categories";
			TlacitkoZuctovat.Enabled = true;
		}

		private void TlacitkoZuctovat_Clicked(object sender, EventArgs e)
		{
			try
			{

				// Posting needs a displayed, saved return; in any other state the handler does
				// nothing.
				if (StavEditace == TypPraceSDatyEnum.Zobrazeni && Data is PriznaniKDPH priznani)
				{
					// With no posting document yet, a new general document is created; otherwise
					// the user must confirm before the existing one is reopened for editing.
					if (priznani.UcetniDoklad == null)
					{
						SupervisorCore.ShowWaitWindow("Připravuje se zúčtování DPH", null);
						FormObecnyDoklad form = ChovaniAplikace.ZalozData(this, typeof(ObecnyUcetniDoklad)) as FormObecnyDoklad;
						if (form != null)
						{
							form.OidPriznaniKDph = priznani.Oid;
							// Posting runs only if the new form really opened in create mode; any
							// other state leaves the form open without posting.
							if (form.StavEditace == TypPraceSDatyEnum.Zalozeni)
							{
								form.ZuctujPriznaniKDPH();
							}
						}
					}
					else if (SupervisorCore.ShowDialogMessage("Přiznání DPH již zúčtovano dokladem " + priznani.UcetniDoklad.ThisString + ". Přejete si opravit doklad?", null, SupervisorCore.AXDialogButtons.YesNo, null) == SupervisorCore.AXDialogResultEnum.Yes)
					{
						SupervisorCore.ShowWaitWindow("Připravuje se zúčtování DPH", null);
						FormObecnyDoklad form = ChovaniAplikace.OpravData(typeof(ObecnyUcetniDoklad), priznani.UcetniDoklad.Oid) as FormObecnyDoklad;
						if (form != null)
						{
							form.OidPriznaniKDph = priznani.Oid;
							if (form.StavEditace == TypPraceSDatyEnum.Oprava)
							{
								form.ZuctujPriznaniKDPH();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are reported with Info severity, and the finally block hides the wait
				// window on every path, including when the user answered No.
				SupervisorCore.ShowException(ex, LogSeverityEnum.Info, null);
			}
			finally
			{
				SupervisorCore.HideWaitForm();
			}
		}

		private void ExportovatXMLButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (Data is PriznaniKDPH)
				{
					// Data is only type-checked; the exported object is FocusedDataObject.
					var priznani = FocusedDataObject;

					var xml = priznani.ExporovatVykazDoXML();
					// Any period type other than monthly is written as Q.
					var obdobiStr = priznani.TypObdobi == TypObdobíDHEnum.Měsíční ? "M" : "Q";
					var typPriznaniStr = "";
					// A return type not listed here leaves the suffix empty.
					switch (priznani.TypPriznani)
                    {
						case TypPriznaniDPHEnum.Řádné:
							typPriznaniStr = "_RAD";
							break;
						case TypPriznaniDPHEnum.Opravné:
							typPriznaniStr = "_OPR";
							break;
						case TypPriznaniDPHEnum.Dodatečné:
							typPriznaniStr = "_DOD";
							break;
						case TypPriznaniDPHEnum.DodatečnéOpravné:
							typPriznaniStr = "_DODOPR";
							break;
					}

					// A monthly ordinary return for period 3 gives DPH_PR_{Rok}M3_RAD.XML.
					var soubor = $"DPH_PR_{priznani.Rok}{obdobiStr}{priznani.Obdobi}{typPriznaniStr}.XML";
					using (var dialog = new System.Windows.Forms.SaveFileDialog { FileName = soubor, AddExtension = true, DefaultExt = "XML" })
					{
						if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
						{
							xml.Save(dialog.FileName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Export failures appear as a plain message box rather than through ShowException.
				SupervisorCore.ShowDialogMessage(ex.Message, "", SupervisorCore.AXDialogButtons.OK);
			}
		}

		private void sestavitButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				SupervisorCore.ShowWaitWindow("Sestavuje se výkaz", null);
				PriznaniKDPH priznani = FocusedDataObject;
				// The statement is built first and then recalculated, so the totals come from the
				// freshly built rows.
				priznani.sestavitVykaz();
				priznani.PrepocistVykaz();
			}
			catch (Exception ex)
			{
				SupervisorCore.ShowException(ex, LogSeverityEnum.Info, null);
			}
			finally
			{
				SupervisorCore.HideWaitForm();
			}
		}
		public override void PriAktualizaciMenu()
		{
			base.PriAktualizaciMenu();
			// These null checks cover calls made before GenerujMenu has created the buttons.
			if (sestavitButton != null)
			{
				sestavitButton.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava);
			}
			if (TlacitkoZuctovat != null)
			{
				TlacitkoZuctovat.Enabled = (StavEditace == TypPraceSDatyEnum.Zobrazeni);
			}
		}

		protected override void PredUlozit()
		{
			base.PredUlozit();
			SupervisorCore.ShowWaitWindow("Ukládají se změny", null);
		}

		protected override void PoUlozit()
		{
			base.PoUlozit();
			SupervisorCore.HideWaitForm();
		}
	}
}
