/*
 * A book of KurzovniListek records with one extra action button, which opens the date-range import
 * dialog. Clicking the button shows DialogNacteniKurzovnichListku modally and disposes it once it
 * closes.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Dynamic;
using System.Runtime.CompilerServices;

using DevExpress.Spreadsheet;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;
using Menu = Alvilia.Aplikace.Menu;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using ParameterInfo = System.Reflection.ParameterInfo;

namespace Alvilia.Aplikace
{
	public class KnihaKurzovniListkyForm : FormKniha<KurzovniListek>
	{
		#region Menu
        private AXMenuButton tlacitkoNactiListky;
        #endregion

		public KnihaKurzovniListkyForm(AXFormTask task = null)
			: base(task)
		{
         
		}

        

		#region Menu
		public override void GenerujMenu()
        {
            base.GenerujMenu();
			tlacitkoNactiListky = PridejTlacitkoAkce("tlacitkoNactiListky", this.tlacitkoNactiListky_Clicked);
            tlacitkoNactiListky.Enabled = true;
			tlacitkoNactiListky.Caption = "Načíst z ČNB";
			tlacitkoNactiListky.ImageName = "MoveDown";
		}

		private void tlacitkoNactiListky_Clicked(object sender, EventArgs e)
		{
			// ShowDialog blocks this handler until the dialog closes, and the using block then
			// disposes the dialog.
			using (DialogNacteniKurzovnichListku dialog = new DialogNacteniKurzovnichListku())
			{
				dialog.ShowDialog();
			}
		}

        #endregion

		/// <summary>
		/// Adds no enabling rule of its own, so, unlike the single-sheet card, this button is not
		/// tied to an edit state.
		/// </summary>
		public override void PriAktualizaciMenu()
		{
			base.PriAktualizaciMenu();
		}
	}
}
