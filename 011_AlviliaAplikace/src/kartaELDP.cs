/*
 * Defines the ELDP card task and its form, which adds a Sestavit action button to the menu.
 * Clicking it calls Sestavit on the current ELDP inside a wait window. For the three Opravný_
 * types, this happens only after DatumVyhotoveniPuvodnihoELDP is filled in. Any exception is shown
 * to the user.
 */
using System;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Úloha pro kartu ELDP.
	/// </summary>
	public class kartaELDP : Uloha
	{
		/// <summary>
		/// Konstruktor instance úlohy.
		/// </summary>
		public kartaELDP()
		{
			Name = "kartaELDP";
			Caption = "Evidenční list důchodového pojištění";
		}

		/// <summary>
		/// Přepíše metodu na získání instance formuláře s vlastním formulářem.
		/// </summary>
		/// <returns></returns>
		protected override object GetFormInternal()
		{
			return new FormKartaELDP();
		}
	}


	/// <summary>
	/// Typový formulář pro kartu ELDP.
	/// </summary>
	public class FormKartaELDP : FormKarta<ELDP>
	{
		/// <summary>
		/// Tlačítko pro sestavení hlášení.
		/// </summary>
		private AXMenuButton sestavitButton;

		/// <summary>
		/// Prvotní inicializace DV.
		/// </summary>
		protected override void Init()
		{
			base.Init();
		}

		public override void GenerujMenu()
		{
			base.GenerujMenu();

			// The button is created whenever GenerujMenu runs and is bound to
			// sestavitButton_Clicked.
			this.sestavitButton = this.PridejTlacitkoAkce("sestavitButton", this.sestavitButton_Clicked, null);
			this.sestavitButton.Enabled = true;
			this.sestavitButton.Caption= "Sestavit";
			this.sestavitButton.ImageName = "Summary";
		}

		private void sestavitButton_Clicked(object sender, EventArgs e)
		{
            try
            {
                var eldp = Data as ELDP;
                if (eldp != null)
                {
                    bool bezChyb = true;
                    // For these types, the date counts as missing when it is null or
                    // DateTime.MinValue; a message is then shown and building is skipped.
                    if (eldp.Typ == TypELDZEnum.Opravný_Zaměstnání_trvá || eldp.Typ == TypELDZEnum.Opravný_Zaměstnání_ukončeno || eldp.Typ == TypELDZEnum.Opravný_Změstnání_ukončeno_smrtí)
                    {
						if (eldp.DatumVyhotoveniPuvodnihoELDP != null && eldp.DatumVyhotoveniPuvodnihoELDP != DateTime.MinValue)
						{

						}
						else
						{
                            SupervisorCore.ShowDialogMessage("U opravného podání je potřeba zadat datum vyhotovení původního ELDP.");
                            bezChyb = false;
                        }
                    }

					if (bezChyb)
					{
						// Layout is suspended while Sestavit runs. The finally block hides the
						// wait window again if Sestavit throws before the inline hide.
						SupervisorCore.ShowWaitWindow("Sestavuje se hlášení");
						SuspendLayout(false);
						eldp.Sestavit();
						SupervisorCore.HideWaitForm();
						ResumeLayout(false);
					}
				}
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
		}
    }
}
