/*
 * Adds build and XML-export actions to the summary VAT report detail form. Both handlers act on
 * FocusedDataObject. Building only calls sestavitVykaz, with no recalculation step. This class
 * never changes the buttons' Enabled state after they are created.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
	public class FormKartaSouhrnneHlaseni : FormKarta<SouhrnneHlaseniDPH>
	{
		private AXMenuButton sestavitButton;
		private AXMenuButton exportovatXMLButton;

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
		}

		private void ExportovatXMLButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (Data is SouhrnneHlaseniDPH)
				{
					var souhrne = FocusedDataObject;
					var xml = souhrne.ExporovatVykazDoXML();
					var obdobiStr = souhrne.TypObdobi == TypObdobíDHEnum.Měsíční ? "M" : "Q";
					var formaStr = "";
					// Only the follow-up form adds a suffix; every other form leaves it empty.
					if (souhrne.FormaHlaseni == FormaSHPHEnum.Následné) formaStr = "_NAS";

					// There is no underscore after SH, so a quarterly follow-up report for period
					// 2 gives DPH_SH{Rok}Q2_NAS.XML.
					var soubor = $"DPH_SH{souhrne.Rok}{obdobiStr}{souhrne.Obdobi}{formaStr}.XML";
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
				// Errors are shown as a plain message box with an empty title.
				SupervisorCore.ShowDialogMessage(ex.Message, "", SupervisorCore.AXDialogButtons.OK);
			}
		}

		private void sestavitButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				SupervisorCore.ShowWaitWindow("Sestavuje se výkaz", null);
				FocusedDataObject.sestavitVykaz();
			}
			catch (Exception ex)
			{
				SupervisorCore.ShowException(ex, LogSeverityEnum.Info, null);
			}
			finally
			{
				// Hides the wait window whether or not the build succeeded.
				SupervisorCore.HideWaitForm();
			}
		}
	}
}
