/*
 * Dialog that asks for a file name and a target folder, and can store the folder under a path
 * code. The caller sets JmenoSouboru, Cesta and KodCesty before Init builds the fields, because
 * Init copies them into the controls once. After the dialog closes, the caller reads OK and Cesta.
 * The folder field works as a link that opens a folder browser. Uložit writes the chosen folder
 * back to Cesta and, when the box is checked, to a CestaKSouboru record.
 */
using System;
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;
using Torravio.Framework;
using Alvilia.Komunikace;
using DevExpress.Xpo;
using System.ServiceModel.Channels;
using System.Windows.Forms;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
	public class DialogUlozeniSouboru : FormKlasik
	{
		private Torravio.Framework.Application.AXTextDataField TxtBoxJmenoSouboru;

		private Torravio.Framework.Application.AXTextDataField TxtBoxSlozka;

		private Torravio.Framework.Application.AXCheckBoxControl CheckUlozit;

		private Torravio.Framework.Application.AXButtonDataField ButtonUlozit;

		private Torravio.Framework.Application.AXButtonDataField ButtonPrerusit;

		public string JmenoSouboru;

		public string Cesta;

		public string KodCesty;

		/// <summary>
		/// Stays false unless Uložit is pressed; Přerušit closes without setting it.
		/// </summary>
		public bool OK;
        public DialogUlozeniSouboru(Torravio.Framework.AXFormTask task = null)
			: base(task)
		{
		}

		protected override void Init()
		{
			base.Init();
			TxtBoxJmenoSouboru = new Torravio.Framework.Application.AXTextDataField(this)
			{
				Name = "TxtBoxJmenoSouboru",
				Caption = "Jméno souboru"
			};
			TxtBoxJmenoSouboru.Data = JmenoSouboru;
			Add(TxtBoxJmenoSouboru);
			TxtBoxSlozka = new Torravio.Framework.Application.AXTextDataField(this)
			{
				Name = "TxtBoxSlozka",
				Caption = "Uložit do složky",
				IsHypertext = true
			};
			TxtBoxSlozka.LinkOpened += TxtBoxSlozka_LinkOpened;
			TxtBoxSlozka.Data = Cesta;
			Add(TxtBoxSlozka);
			CheckUlozit = new Torravio.Framework.Application.AXCheckBoxControl(this)
			{
				Name = "CheckUlozit"
			};
			CheckUlozit.Caption = "Nastavit složku jako Default";
			CheckUlozit.Data = false;
			// Storing the folder needs a code to store it under, so the box is enabled only when
			// KodCesty holds non-blank text.
			if (!string.IsNullOrWhiteSpace(KodCesty))
			{
				CheckUlozit.Enabled = true;
			}
			else
			{
				CheckUlozit.Enabled = false;
			}
			Add(CheckUlozit);

            IsNested = true;
			ButtonUlozit = new Torravio.Framework.Application.AXButtonDataField(this)
			{
				Name = "ButtonUlozit"
			};
			ButtonUlozit.Caption = "Uložit";
			ButtonUlozit.Clicked += ButtonUlozit_Clicked;
			Add(ButtonUlozit);
			ButtonPrerusit = new Torravio.Framework.Application.AXButtonDataField(this)
			{
				Name = "ButtonPrerusit"
			};
			ButtonPrerusit.Caption = "Přerušit";
			ButtonPrerusit.Clicked += ButtonPrerusit_Clicked;
			ButtonPrerusit.Enabled = true;
			Add(ButtonPrerusit);
		}

		private void ButtonPrerusit_Clicked(object sender, EventArgs e)
		{
			Close(true, false);
		}

		/// <summary>
		/// Sets OK and takes the folder typed or picked in the field, then optionally saves it
		/// under KodCesty. It creates the record when none with that code exists.
		/// </summary>
		private void ButtonUlozit_Clicked(object sender, EventArgs e)
		{
			OK = true;
			Cesta = TxtBoxSlozka.Data as string;

			if (!string.IsNullOrWhiteSpace(KodCesty) && CheckUlozit.Checked)
			{
				// A separate session is opened and disposed here; the record is looked up by Kod
				// and saved within that session.
				using (Session session = SupervisorCore.GetSession())
				{
					CestaKSouboru cestaKSouboru = session.Query<CestaKSouboru>().Where(x => x.Kod == KodCesty).FirstOrDefault();

					if(cestaKSouboru == null)
					{
						cestaKSouboru = new CestaKSouboru(session) { Kod = KodCesty};
					}
					cestaKSouboru.Cesta = Cesta;
					cestaKSouboru.Save();
				}
			}

			Close(true, false);
		}

		private void TxtBoxSlozka_LinkOpened(object sender, EventArgs e)
		{
			using (FolderBrowserDialog openFileDlg = new FolderBrowserDialog())
			{
				// The browser starts at the current folder only when that directory exists;
				// cancelling leaves Cesta and the field unchanged.
				if (Directory.Exists(Cesta))
				{
					openFileDlg.SelectedPath = Cesta;
				}
				if (openFileDlg.ShowDialog() == DialogResult.OK)
				{
					Cesta = openFileDlg.SelectedPath;
					TxtBoxSlozka.Data = Cesta;
				}
			}
		}

		public override string GetCaption()
		{
			return "Uložení souboru";
		}

		/// <summary>
		/// Returning false keeps the dialog editable.
		/// </summary>
		public override bool? GuessReadOnly()
		{
			return false;
		}
	}
}
