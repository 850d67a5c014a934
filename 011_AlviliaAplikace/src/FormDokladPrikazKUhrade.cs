/*
 * Edits a payment order (PrikazKUhrade) and adds four toolbar actions: searching the balance
 * ledger through NacteniSaldaDoPrikazuUhradyDLAkce, picking rows in DialogNacteniDoPrikazuKUhrade,
 * importing lines from a CSV file, and exporting the order to a bank file. PriAktualizaciMenu
 * enables the three actions that add lines only while the document is in Zalozeni or Oprava state,
 * and enables the export only in Zobrazeni. The export first maps the bank account's TypABO
 * through DejTypAboProExportPrikazu. Together with the account currency, that picks one generator
 * method on the document, each with its own file extension. The target folder comes from a
 * CestaKSouboru record keyed by ExportBP_ plus the series or the account number, and falls back to
 * the configured Exporty folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public partial class FormDokladPrikazKUhrade : FormDoklad<PrikazKUhrade>
	{
		#region Menu 

		/// <summary>
		/// The menu buttons are created in GenerujMenu and stay null until then, which is why
		/// PriAktualizaciMenu checks each one for null.
		/// </summary>
		private AXMenuButton tlacitkoExportujPrikaz;
		private AXMenuButton tlacitkoVyhledatSaldo;
		private AXMenuButton tlacitkoNacistSaldo;
		/// <summary>
		/// Holds the "Načti z CSV" button, which runs the CSV import rather than anything about
		/// transfers.
		/// </summary>
		private AXMenuButton generujPrevod;

		public FormDokladPrikazKUhrade(AXFormTask task = null) : base(task)
		{
			// Turns off the base form's Zuctovat button for this document type.
			ZobrazovatTlacitkoZuctovat = false;
		}

		/// <summary>
		/// Vygeneruje kompletni menu
		/// </summary>
		public override void GenerujMenu()
		{
			// The base items are built first, and the four actions below are then added to them
			// through PridejTlacitkoAkce.
			base.GenerujMenu();
			tlacitkoVyhledatSaldo = PridejTlacitkoAkce("tlacitkoVyhledatSaldo", tlacitkoSaldo_Clicked);
			tlacitkoVyhledatSaldo.ImageName = "Find";
			tlacitkoVyhledatSaldo.Caption = "Vyhledat";
			tlacitkoNacistSaldo = PridejTlacitkoAkce("tlacitkoNacisttSaldo", tlacitkoNacistSaldo_Clicked);
			tlacitkoNacistSaldo.ImageName = "MoveDown";
			tlacitkoNacistSaldo.Caption = "Načíst";
			tlacitkoExportujPrikaz = PridejTlacitkoAkce("tlacitkoExportujPrikaz", tlacitkoExportujPrikaz_Clicked);
			tlacitkoExportujPrikaz.ImageName = "MoveUp";
			tlacitkoExportujPrikaz.Caption = "Export příkazu";
			generujPrevod = PridejTlacitkoAkce("NacistZObjednavky", tlacitkoImportZCsv_Clicked);
			generujPrevod.ImageName = "Download";
			generujPrevod.Caption = "Načti z CSV";
		}

		private void tlacitkoImportZCsv_Clicked(object sender, EventArgs e)
		{
			nactipohybyZCSV();
		}

		/// <summary>
		/// Adds a line for each row of a semicolon-separated file: account number/bank code (or
		/// IBAN), amount, variable, constant and specific symbol, message. Rows whose amount does
		/// not parse, e.g. a header, are skipped.
		/// </summary>
		private void nactipohybyZCSV()
		{
			// Doklad is read once into a local, so every imported row attaches to the same
			// document.
			var doklad = Doklad;
			if (doklad == null) return;
			using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "csv soubory (*.csv)|*.csv|Všechny soubory (*.*)|*.*" })
			{
				if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
				// Fields are split on every semicolon with no quote handling, so a message column
				// must not itself contain a semicolon.
				foreach (var sloupce in File.ReadAllLines(dialog.FileName).Select(x => x.Split(';')))
				{
					// Spaces are removed before parsing with the current culture, so "1 500,00"
					// becomes 1500.00 under a culture that uses a comma for decimals. A row with
					// fewer than two columns is dropped before parsing.
					if (sloupce.Length < 2 || !decimal.TryParse(sloupce[1].Replace(" ", ""), out var castka)) continue;
					var radek = new RadekPrikazuKUhrade(doklad.Session);
					// The row joins the document's Radky collection before its fields are filled.
					doklad.Radky.Add(radek);
					var ucet = sloupce[0].Trim().Split('/');
					// Exactly one slash splits the value into account number and bank code, so
					// "123456/1234" gives CisloBU "123456" and KodBanky "1234". Any other count of
					// parts puts only the first part into IBAN.
					if (ucet.Length == 2) { radek.CisloBU = ucet[0]; radek.KodBanky = ucet[1]; }
					else radek.IBAN = ucet[0];
					radek.Castka = castka;
					// Missing trailing columns leave the symbols and the text null instead of
					// failing.
					radek.VariabilniSymbol = sloupce.ElementAtOrDefault(2)?.Trim();
					radek.KonstantniSymbol = sloupce.ElementAtOrDefault(3)?.Trim();
					radek.SpecifickySymbol = sloupce.ElementAtOrDefault(4)?.Trim();
					radek.Text = sloupce.ElementAtOrDefault(5)?.Trim();
				}
			}
		}

		/// <summary>
		/// Vola se v okamziku, kdy se aktualizuje menu. Provede se napr.
		/// vzdy po vytvoreni noveho dokladu.
		/// </summary>
		public override void PriAktualizaciMenu()
		{
			base.PriAktualizaciMenu();
			// Actions that add lines need an editable document, so they are enabled only in
			// Zalozeni and Oprava.
			if (generujPrevod != null) generujPrevod.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
			if (tlacitkoVyhledatSaldo != null) tlacitkoVyhledatSaldo.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
			if (tlacitkoNacistSaldo != null) tlacitkoNacistSaldo.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
			// Export works on the stored order and is enabled only in Zobrazeni.
			if (tlacitkoExportujPrikaz != null) tlacitkoExportujPrikaz.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni;
		}

		/// <summary>
		/// Vyhledani v salde a nacteni do prikazu
		/// </summary>
		private void tlacitkoSaldo_Clicked(object sender, EventArgs e)
		{
			// Repeats the state check used to enable the button, so the action runs only on an
			// editable document.
			if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
			{
				if (Doklad != null)
				{
					var akce = new NacteniSaldaDoPrikazuUhradyDLAkce();
					akce.SpustAkci(this);
				}
			}
		}

		/// <summary>
		/// Manualni nacteni z dialogu
		/// </summary>
		private void tlacitkoNacistSaldo_Clicked(object sender, EventArgs e)
		{
			if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
			{
				var doklad = Doklad;
				if (doklad != null)
				{
					// Change events of Radky stay suspended for the whole time the dialog is open,
					// and they are resumed only after the dialog is disposed.
					doklad.Radky.SuspendChangedEvents();
					using (var dialog = new DialogNacteniDoPrikazuKUhrade())
					{
						dialog.DataSpace = DataSpace;
						dialog.IsNested = true;
						dialog.ShowOKButton = false;
						dialog.doklad = doklad;
						dialog.ShowDialog();
					}
					doklad.Radky.ResumeChangedEvents();
				}
			}
		}

		/// <summary>
		/// Vytvori soubor s prikazem ABO
		/// </summary>
		private void tlacitkoExportujPrikaz_Clicked(object sender, EventArgs e)
		{
			var prikaz = Doklad;
			if (prikaz != null)
			{
				string CilovyAdresarSouboru;
				// An order without a bank account gets KonvertibilniMarka. Because it then has no
				// currency either, the check below stops it with an error.
				TypABOEnum typAboProExport = DejTypAboProExportPrikazu(Doklad.BankovniUcet?.TypABO ?? TypABOEnum.KonvertibilniMarka);
				Mena mena = Doklad.BankovniUcet?.Mena;
				string kodbanky = Doklad.BankovniUcet?.KodBanky ?? "";
				// Only the SEPA branch does not read the currency.
				if (mena == null && typAboProExport != TypABOEnum.EPOSUniverzalni)
				{
					SupervisorCore.ShowDialogMessage("Příkaz nemá nastaven bankovní účet s měnou", "ABO", AXDialogButtons.OK, AXDialogIcons.Error);
					return;
				}

				// Zadny in national currency is forced to the KM format. Only a foreign-currency
				// Zadny reaches the XML export. An order with no account or currency has already
				// returned above.
				if ((typAboProExport == TypABOEnum.Zadny) && mena.JeNarodniMena)
				{
					//default pokud je mena narodnni a neni nastaven export
					typAboProExport = TypABOEnum.KonvertibilniMarka;
				}

				// Reached only by a foreign-currency order whose account type is Zadny or ABO. It
				// is written as Fio XML straight into the Exporty folder, with no save dialog.
				if (typAboProExport == TypABOEnum.Zadny)
				{
					var souborPrikazu = prikaz.DejPrikazXMLFio();
					if (souborPrikazu == null)
					{
						SupervisorCore.ShowDialogMessage("Vytvoření XML se nezdařilo");
						return;
					}
					else
					{
						string cesta = SupervisorKlasikCore.Nastaveni.Exporty;
						string jmenosouboru = $"PrikazFIO_{prikaz.ThisString}.xml";
						// The path is joined with a backslash here, whereas the other branches use
						// Path.Combine.
						CilovyAdresarSouboru = $"{cesta}\\{jmenosouboru}";
						souborPrikazu.Save(CilovyAdresarSouboru);
						SupervisorCore.ShowDialogMessage($"Příkaz vyexportován do souboru{Environment.NewLine}{CilovyAdresarSouboru}");
					}

					return;
				}
				else if (typAboProExport == TypABOEnum.KonvertibilniMarka || typAboProExport == TypABOEnum.KonvertibilniMarkaOld || typAboProExport == TypABOEnum.DPKonvertibilniMarka || typAboProExport == TypABOEnum.DPKonvertibilniMarkaOld)
				{
					if (mena.JeNarodniMena)
					{
						var km = "";
						// KonvertibilniMarkaOld alone uses DejPrikazKM2; the other three KM
						// variants use DejPrikazKM.
						if (typAboProExport == TypABOEnum.KonvertibilniMarkaOld)
						{
							km = prikaz.DejPrikazKM2();
						}
						else
						{
							km = prikaz.DejPrikazKM();
						}

						string cesta = null;
						string kodcesty = "";
						// The folder code is ExportBP_ plus the document series when one is set,
						// otherwise ExportBP_ plus the account number; series "BP" gives
						// "ExportBP_BP". If neither exists, the code stays empty and no lookup is
						// made.
						if (prikaz.Rada?.Rada != null)
						{
							kodcesty = $"ExportBP_{prikaz.Rada.Rada}";
						}
						else if (prikaz.BankovniUcet?.Cislo != null)
						{
							kodcesty = $"ExportBP_{prikaz.BankovniUcet.Cislo.ToString()}";
						}

						if (!string.IsNullOrWhiteSpace(kodcesty))
						{
							cesta = Doklad.Session.Query<CestaKSouboru>().Where(x => x.Kod == kodcesty).Select(x => x.Cesta).FirstOrDefault();
						}
						// With no code, or no matching CestaKSouboru record, the configured
						// Exporty folder is used.
						if (cesta == null)
						{
							cesta = SupervisorKlasikCore.Nastaveni.Exporty;
						}
						string jmenosouboru = $"PrikazKM_{prikaz.ThisString}.kpc";
						var ok = false;
						// The user confirms or changes the folder in the dialog, and the file is
						// written only if the dialog reports OK. Only the folder is taken back
						// from the dialog; the file name stays as built above.
						using (var dialog = new DialogUlozeniSouboru())
						{
							dialog.ShowOKButton = true;
							dialog.IsNested = true;
							dialog.ShowOKButton = false;
							dialog.Cesta = cesta;
							dialog.JmenoSouboru = jmenosouboru;
							dialog.KodCesty = kodcesty;
							dialog.ShowDialog();
							if (dialog.OK)
							{
								cesta = dialog.Cesta;
								ok = true;
							}
						}

						if (ok)
						{
							jmenosouboru = Path.Combine(cesta, jmenosouboru);
							// A write failure is logged and ends in the same error message as a
							// cancelled dialog. After a cancel, that message shows only the bare
							// file name.
							try
							{
								File.WriteAllText(jmenosouboru, km);
							}
							catch (Exception exception)
							{
								SupervisorCore.LogException(exception, LogSeverityEnum.Error);
								ok = false;
							}
						}

						if (ok)
						{
							SupervisorCore.ShowDialogMessage($"Příkaz vyexportován do souboru:{Environment.NewLine}{jmenosouboru}");
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Nepodařilo se vytvořit soubor s příkazem:{Environment.NewLine}{jmenosouboru}", "ABO", AXDialogButtons.OK, AXDialogIcons.Error);
						}
						return;
					}
				}
				else if (typAboProExport == TypABOEnum.EPOSUniverzalni)
				{
					// EPOSUniverzalni exports SEPA XML without a save dialog, and it is the only
					// branch that runs when the account has no currency.
					var sepaXml = prikaz.DejPrikazXML_SEPA_SK();
					if (sepaXml == null)
					{
						SupervisorCore.ShowDialogMessage("Vytvoření XML se nezdařilo");
						return;
					}

					//Kod: ExportBP_xxxx
					string cesta = null;
					// Here the account-number code is looked up first, and the series code is
					// tried only when that finds no record. This is the reverse of the order used
					// by the file-dialog branches.
					if (prikaz.BankovniUcet?.Cislo != null)
					{
						cesta = Doklad.Session.Query<CestaKSouboru>().Where(x => x.Kod == $"ExportBP_{prikaz.BankovniUcet.Cislo.ToString()}").Select(x => x.Cesta).FirstOrDefault();
					}
					if (cesta == null)
					{
						//Kod: ExportBP_IC  kde IC je rada banky
						if (prikaz.Rada?.Rada != null)
						{
							cesta = Doklad.Session.Query<CestaKSouboru>().Where(x => x.Kod == $"ExportBP_{prikaz.Rada.Rada}").Select(x => x.Cesta).FirstOrDefault();
						}
					}
					if (cesta == null)
					{
						cesta = SupervisorKlasikCore.Nastaveni.Exporty;
					}
					var jmenosouboru = $"Prikaz_SEPASK_{prikaz.ThisString}.xml";
					jmenosouboru = Path.Combine(cesta, jmenosouboru);
					// The XML is saved first and then reread as text. The bare <Document> root is
					// replaced with one that declares the pain.001.001.03 namespace and schema
					// location, and the file is rewritten. The replace only matches a root written
					// exactly as <Document>.
					sepaXml.Save(jmenosouboru);

					string textDocumentOld = "<Document>";
					string textDocumentNew = "<Document xmlns=\"urn:iso:std:iso:20022:tech:xsd:pain.001.001.03\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"urn:iso:std:iso:20022:tech:xsd:pain.001.001.03.xsd\">";

					string text = File.ReadAllText(jmenosouboru);
					text = text.Replace(textDocumentOld, textDocumentNew);
					File.WriteAllText(jmenosouboru, text);

					SupervisorCore.ShowDialogMessage($"Příkaz vyexportován do souboru{Environment.NewLine}{jmenosouboru}");

					return;
				}

				// DPKonvertibilniMarka in foreign currency arrives here because the KM branch
				// above did nothing for it. A null result from DejPrikazIngPl ends the export with
				// no message.
				if (typAboProExport == TypABOEnum.DPKonvertibilniMarka && !mena.JeNarodniMena)
				{
					var pli = "";
					pli = prikaz.DejPrikazIngPl();
					if (pli == null)
					{
						return;
					}

					string cesta = null;
					string kodcesty = "";
					if (prikaz.Rada?.Rada != null)
					{
						kodcesty = $"ExportBP_{prikaz.Rada.Rada}";
					}
					else if (prikaz.BankovniUcet?.Cislo != null)
					{
						kodcesty = $"ExportBP_{prikaz.BankovniUcet.Cislo.ToString()}";
					}

					if (!string.IsNullOrWhiteSpace(kodcesty))
					{
						cesta = Doklad.Session.Query<CestaKSouboru>().Where(x => x.Kod == kodcesty).Select(x => x.Cesta).FirstOrDefault();
					}
					if (cesta == null)
					{
						cesta = SupervisorKlasikCore.Nastaveni.Exporty;
					}
					string jmenosouboru = $"PrikazMC_{prikaz.ThisString}.pli";
					var ok = false;
					using (var dialog = new DialogUlozeniSouboru())
					{
						dialog.ShowOKButton = true;
						dialog.IsNested = true;
						dialog.ShowOKButton = false;
						dialog.Cesta = cesta;
						dialog.JmenoSouboru = jmenosouboru;
						dialog.KodCesty = kodcesty;
						dialog.ShowDialog();
						if (dialog.OK)
						{
							cesta = dialog.Cesta;
							ok = true;
						}
					}

					if (ok)
					{
						jmenosouboru = Path.Combine(cesta, jmenosouboru);
						try
						{
							File.WriteAllText(jmenosouboru, pli);
						}
						catch (Exception exception)
						{
							SupervisorCore.LogException(exception, LogSeverityEnum.Error);
							ok = false;
						}
					}

					if (ok)
					{
						SupervisorCore.ShowDialogMessage($"Příkaz vyexportován do souboru:{Environment.NewLine}{jmenosouboru}");
					}
					else
					{
						SupervisorCore.ShowDialogMessage($"Nepodařilo se vytvořit soubor s příkazem:{Environment.NewLine}{jmenosouboru}", "ABO", AXDialogButtons.OK, AXDialogIcons.Error);
					}
					return;
				}
				else if (typAboProExport == TypABOEnum.Komercni || typAboProExport == TypABOEnum.CSOBORDERDPKonvertibilni)
				{
					if (mena.JeNarodniMena)
					{
						var komercni = "";
						komercni = prikaz.DejPrikazMC_TUZ();
						string cesta = null;
						string kodcesty = "";
						if (prikaz.Rada?.Rada != null)
						{
							kodcesty = $"ExportBP_{prikaz.Rada.Rada}";
						}
						else if (prikaz.BankovniUcet?.Cislo != null)
						{
							kodcesty = $"ExportBP_{prikaz.BankovniUcet.Cislo.ToString()}";
						}

						if (!string.IsNullOrWhiteSpace(kodcesty))
						{
							cesta = Doklad.Session.Query<CestaKSouboru>().Where(x => x.Kod == kodcesty).Select(x => x.Cesta).FirstOrDefault();
						}
						if (cesta == null)
						{
							cesta = SupervisorKlasikCore.Nastaveni.Exporty;
						}
						string jmenosouboru = $"Prikaz_{prikaz.ThisString}.cfd";
						var ok = false;
						using (var dialog = new DialogUlozeniSouboru())
						{
							dialog.ShowOKButton = true;
							dialog.IsNested = true;
							dialog.ShowOKButton = false;
							dialog.Cesta = cesta;
							dialog.JmenoSouboru = jmenosouboru;
							dialog.KodCesty = kodcesty;
							dialog.ShowDialog();
							if (dialog.OK)
							{
								cesta = dialog.Cesta;
								ok = true;
							}
						}

						if (ok)
						{
							jmenosouboru = Path.Combine(cesta, jmenosouboru);
							try
							{
								// Only this export passes Encoding.Default; the other text exports
								// use File.WriteAllText's default UTF-8.
								File.WriteAllText(jmenosouboru, komercni, Encoding.Default);
							}
							catch (Exception exception)
							{
								SupervisorCore.LogException(exception, LogSeverityEnum.Error);
								ok = false;
							}
						}

						if (ok)
						{
							SupervisorCore.ShowDialogMessage($"Příkaz vyexportován do souboru:{Environment.NewLine}{jmenosouboru}");
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Nepodařilo se vytvořit soubor s příkazem:{Environment.NewLine}{jmenosouboru}", "ABO", AXDialogButtons.OK, AXDialogIcons.Error);
						}
						return;
					}
				}

				// This is the fallback for each foreign-currency order not handled above, such as
				// KonvertibilniMarka or Komercni in foreign currency. It writes a .cfa file from
				// DejPrikazMC unless the account's bank code is "2010", in which case nothing is
				// exported and no message appears. A national-currency order whose type matched
				// none of the branches also ends without a file or message.
				if (!(mena.JeNarodniMena))
				{
					if (kodbanky != "2010")
					{
						var cfa = "";
						cfa = prikaz.DejPrikazMC();
						string cesta = null;
						string kodcesty = "";
						if (prikaz.Rada?.Rada != null)
						{
							kodcesty = $"ExportBP_{prikaz.Rada.Rada}";
						}
						else if (prikaz.BankovniUcet?.Cislo != null)
						{
							kodcesty = $"ExportBP_{prikaz.BankovniUcet.Cislo.ToString()}";
						}

						if (!string.IsNullOrWhiteSpace(kodcesty))
						{
							cesta = Doklad.Session.Query<CestaKSouboru>().Where(x => x.Kod == kodcesty).Select(x => x.Cesta).FirstOrDefault();
						}
						if (cesta == null)
						{
							cesta = SupervisorKlasikCore.Nastaveni.Exporty;
						}
						string jmenosouboru = $"PrikazMC_{prikaz.ThisString}.cfa";
						var ok = false;
						using (var dialog = new DialogUlozeniSouboru())
						{
							dialog.ShowOKButton = true;
							dialog.IsNested = true;
							dialog.ShowOKButton = false;
							dialog.Cesta = cesta;
							dialog.JmenoSouboru = jmenosouboru;
							dialog.KodCesty = kodcesty;
							dialog.ShowDialog();
							if (dialog.OK)
							{
								cesta = dialog.Cesta;
								ok = true;
							}
						}

						if (ok)
						{
							jmenosouboru = Path.Combine(cesta, jmenosouboru);
							try
							{
								File.WriteAllText(jmenosouboru, cfa);
							}
							catch (Exception exception)
							{
								SupervisorCore.LogException(exception, LogSeverityEnum.Error);
								ok = false;
							}
						}

						if (ok)
						{
							SupervisorCore.ShowDialogMessage($"Příkaz vyexportován do souboru:{Environment.NewLine}{jmenosouboru}");
						}
						else
						{
							SupervisorCore.ShowDialogMessage($"Nepodařilo se vytvořit soubor s příkazem:{Environment.NewLine}{jmenosouboru}", "ABO", AXDialogButtons.OK, AXDialogIcons.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps the account's TypABO to an export branch. ABO becomes Zadny, which is Fio XML or,
		/// in national currency, KM. CSOBORDER becomes CSOBORDERDPKonvertibilni, which writes .cfd.
		/// The listed bank types become KonvertibilniMarka, and every other value passes through
		/// unchanged.
		/// </summary>
		private static TypABOEnum DejTypAboProExportPrikazu(TypABOEnum typAbo)
		{
			switch (typAbo)
			{
				case TypABOEnum.ABO:
					return TypABOEnum.Zadny;
				case TypABOEnum.CSOBORDER:
					return TypABOEnum.CSOBORDERDPKonvertibilni;

				case TypABOEnum.Ini:
				case TypABOEnum.EPOS:
				case TypABOEnum.KB_KM:
				case TypABOEnum.MKB:
				case TypABOEnum.EPOS_CZECH:
				case TypABOEnum.SlovenskaSporitelna:
				case TypABOEnum.ESSOX:
				case TypABOEnum.MONETA:
				case TypABOEnum.CitiBanka:
				case TypABOEnum.KBSporitelna:
				case TypABOEnum.UniCredit:
				case TypABOEnum.SlovakiaMinorityBank:
					return TypABOEnum.KonvertibilniMarka;
				default:
					return typAbo;
			}
		}

		#endregion


	}
}
