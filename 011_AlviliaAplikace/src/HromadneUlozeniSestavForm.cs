/*
 * Exports a chosen set of payroll reports as PDF files into one folder, for a month and year that
 * the user picks. Init builds the controls. It loads the folder from a stored CestaKSouboru record
 * and takes the starting period from the current payroll closing. The master checkbox and the
 * thirteen report checkboxes keep each other in step through their DataChanged handlers. The save
 * button checks the folder, then for each checked report it opens that report's form, sets the
 * period and variant, fetches the data and writes the PDF. Choosing a folder through the path link
 * saves it back to the database.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
	public class HromadneUlozeniSestavForm : FormSestavaTyp2<MzdovaSlozka>
	{
		/// <summary>
		/// Kod of the CestaKSouboru record that holds the last chosen folder. Init reads it and
		/// NazevSouboru_LinkOpened writes it, so both lookups must use this same value.
		/// </summary>
		private static string koduloziste = "hromadneUlozeni";

		private AXButtonDataField ButtonUlozitSestavy;

		/// <summary>
		/// Year used by every exported report and in every file name; ButtonUlozitSestavy_Clicked
		/// reads it by casting Data to int.
		/// </summary>
		private AXSpinControl ControlRok;

		/// <summary>
		/// Month used by every report and in every file name. The cooperative export also turns it
		/// into a quarter.
		/// </summary>
		private AXSpinControl ControlMesic;

		/// <summary>
		/// Master checkbox. Checking it checks all thirteen report boxes; unchecking it leaves them
		/// as they are, because OznacVse_DataChanged acts only on the checked state.
		/// </summary>
		private AXCheckBoxControl OznacVse;

		/// <summary>
		/// Each report checkbox from here through MzdoveSlozkyCDM selects one PDF export in
		/// ButtonUlozitSestavy_Clicked and starts checked.
		/// </summary>
		private AXCheckBoxControl PrehledPPPZ;

		private AXCheckBoxControl PrehledDani;

		private AXCheckBoxControl PrehledKoop;

		private AXCheckBoxControl PrehledMezd;

		private AXCheckBoxControl PrehledDavek;

		private AXCheckBoxControl PrehledSocPoj;

		private AXCheckBoxControl PrehledZdravPoj;

		private AXCheckBoxControl VyplatniListky;

		private AXCheckBoxControl VyplatniListina;

		private AXCheckBoxControl PrehledSrazek;

		private AXCheckBoxControl PrehledZaloh;

		private AXCheckBoxControl StravenkovyPausal;

		private AXCheckBoxControl MzdoveSlozkyCDM;

		/// <summary>
		/// Holds the target folder path, not a file name. The save handler reads it as a string and
		/// the folder dialog sets it.
		/// </summary>
		private AXTextDataField NazevSouboru;

		/// <summary>
		/// These field initializers run before Init, so the spin controls start on the period of
		/// the current payroll closing.
		/// </summary>
		public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

		public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

		public HromadneUlozeniSestavForm(AXFormTask task = null)
	: base(task)
		{
		}

		protected override void Init()
		{
			// base.Init runs before any control is added here, so the base form's own setup comes
			// first.
			base.Init();
			ButtonUlozitSestavy = new AXButtonDataField(this, null)
			{
				Name = "ButtonUlozitSestavy"
			};
			ButtonUlozitSestavy.Caption = "Uložit sestavy";
			ButtonUlozitSestavy.Clicked += ButtonUlozitSestavy_Clicked;
			Add(ButtonUlozitSestavy);
			// Clicking the link of this field opens the folder dialog in NazevSouboru_LinkOpened.
			NazevSouboru = new AXTextDataField(this, "cesta")
			{
				Caption = "Cesta k souboru"
			};
			NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
			Add(NazevSouboru);
			// With no DataSpace the path field stays empty, and the save button then stops with
			// the missing-folder warning.
			if (base.DataSpace != null)
			{
				((AXDataComponent)NazevSouboru).Data = ((XPQueryExtensions.Query<CestaKSouboru>(base.DataSpace.Session).Where((CestaKSouboru x) => x.Kod == HromadneUlozeniSestavForm.koduloziste).Select((CestaKSouboru x) => x.Cesta)).FirstOrDefault());
			}
			// Each checkbox below gets Checked = true in its initializer, before its DataChanged
			// handler is attached, so building the form fires none of the sync handlers.
			ControlRok = new AXSpinControl(this, "controlrok")
			{
				Caption = "Rok",
				Data = AktualniRok,
				Enabled = true
			};
			Add(ControlRok);
			ControlMesic = new AXSpinControl(this, "controlmesic")
			{
				Caption = "Měsíc",
				Data = AktualniMesic,
				Enabled = true
			};
			Add(ControlMesic);
			OznacVse = new AXCheckBoxControl(this, "OznacVse")
			{
				Caption = "Označit vše",
				Enabled = true,
				Checked = true
			};
			// OznacVse is created before the report boxes, but its handler only fires on later
			// changes, after all the boxes exist.
			OznacVse.DataChanged += OznacVse_DataChanged;
			Add(OznacVse);
			PrehledPPPZ = new AXCheckBoxControl(this, "PrehledPPPZ")
			{
				Caption = "Přehled PPPZ",
				Enabled = true,
				Checked = true
			};
			PrehledPPPZ.DataChanged += PrehledPPPZ_DataChanged;
			Add(PrehledPPPZ);
			PrehledDani = new AXCheckBoxControl(this, "PrehledDani")
			{
				Caption = "Přehled daní",
				Enabled = true,
				Checked = true
			};
			PrehledDani.DataChanged += PrehledDani_DataChanged;
			Add(PrehledDani);
			PrehledKoop = new AXCheckBoxControl(this, "PrehledKoop")
			{
				Caption = "Přehled kooperativa",
				Enabled = true,
				Checked = true
			};
			PrehledKoop.DataChanged += PrehledKoop_DataChanged;
			Add(PrehledKoop);
			PrehledMezd = new AXCheckBoxControl(this, "PrehledMezd")
			{
				Caption = "Přehled mezd",
				Enabled = true,
				Checked = true
			};
			PrehledMezd.DataChanged += PrehledMezd_DataChanged;
			Add(PrehledMezd);
			PrehledDavek = new AXCheckBoxControl(this, "PrehledDavek")
			{
				Caption = "Přehled dávek",
				Enabled = true,
				Checked = true
			};
			PrehledDavek.DataChanged += PrehledDavek_DataChanged;
			Add(PrehledDavek);
			PrehledSocPoj = new AXCheckBoxControl(this, "PrehledSocPoj")
			{
				Caption = "Přehled sociálního pojištění",
				Enabled = true,
				Checked = true
			};
			PrehledSocPoj.DataChanged += PrehledSocPoj_DataChanged;
			Add(PrehledSocPoj);
			PrehledZdravPoj = new AXCheckBoxControl(this, "PrehledZdravPoj")
			{
				Caption = "Přehled zdravotního pojištění",
				Enabled = true,
				Checked = true
			};
			PrehledZdravPoj.DataChanged += PrehledZdravPoj_DataChanged;
			Add(PrehledZdravPoj);
			VyplatniListky = new AXCheckBoxControl(this, "VyplatniListky")
			{
				Caption = "Výplatní lístky",
				Enabled = true,
				Checked = true
			};
			VyplatniListky.DataChanged += VyplatniListky_DataChanged;
			Add(VyplatniListky);
			VyplatniListina = new AXCheckBoxControl(this, "VyplatniListina")
			{
				Caption = "Výplatní listina",
				Enabled = true,
				Checked = true
			};
			VyplatniListina.DataChanged += VyplatniListina_DataChanged;
			Add(VyplatniListina);
			PrehledSrazek = new AXCheckBoxControl(this, "PrehledSrazek")
			{
				Caption = "Přehled srážek",
				Enabled = true,
				Checked = true
			};
			PrehledSrazek.DataChanged += PrehledSrazek_DataChanged;
			Add(PrehledSrazek);
			PrehledZaloh = new AXCheckBoxControl(this, "PrehledZaloh")
			{
				Caption = "Přehled záloh",
				Enabled = true,
				Checked = true
			};
			PrehledZaloh.DataChanged += PrehledZaloh_DataChanged;
			Add(PrehledZaloh);
			StravenkovyPausal = new AXCheckBoxControl(this, "StravenkovyPausal")
			{
				Caption = "Stravenkový paušál",
				Enabled = true,
				Checked = true
			};
			StravenkovyPausal.DataChanged += StravenkovyPausal_DataChanged;
			Add(StravenkovyPausal);
			MzdoveSlozkyCDM = new AXCheckBoxControl(this, "MzdoveSlozkyCDM")
			{
				Caption = "Rekapitulace mezd",
				Enabled = true,
				Checked = true
			};
			MzdoveSlozkyCDM.DataChanged += MzdoveSlozkyCDM_DataChanged;
			Add(MzdoveSlozkyCDM);
		}

		/// <summary>
		/// Returns true only when all thirteen report boxes are checked. The ternary with a false
		/// branch works like one long &amp;&amp; chain.
		/// </summary>
		private bool JsouOznacenyVsechnyCheckBoxy()
		{
			if ((PrehledPPPZ.Checked && PrehledDani.Checked && PrehledKoop.Checked && PrehledMezd.Checked && PrehledDavek.Checked && PrehledSocPoj.Checked && PrehledZdravPoj.Checked && VyplatniListky.Checked && VyplatniListina.Checked && PrehledSrazek.Checked && PrehledZaloh.Checked && StravenkovyPausal.Checked) ? MzdoveSlozkyCDM.Checked : false)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Every report handler follows the same rule. Unchecking the box clears OznacVse. Checking
		/// it sets OznacVse only if all thirteen boxes are now checked; for example, with twelve
		/// checked, checking the last one turns OznacVse on.
		/// </summary>
		private void MzdoveSlozkyCDM_DataChanged(object sender, EventArgs e)
		{
			// Clearing OznacVse here does not uncheck the other boxes, because
			// OznacVse_DataChanged ignores the unchecked state.
			if (!MzdoveSlozkyCDM.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		/// <summary>
		/// Same rule as MzdoveSlozkyCDM_DataChanged, applied to the meal allowance box.
		/// </summary>
		private void StravenkovyPausal_DataChanged(object sender, EventArgs e)
		{
			if (!StravenkovyPausal.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledZaloh_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledZaloh.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledSrazek_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledSrazek.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		/// <summary>
		/// Same rule, applied to the payroll list box.
		/// </summary>
		private void VyplatniListina_DataChanged(object sender, EventArgs e)
		{
			if (!VyplatniListina.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void VyplatniListky_DataChanged(object sender, EventArgs e)
		{
			if (!VyplatniListky.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledZdravPoj_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledZdravPoj.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledSocPoj_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledSocPoj.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledDavek_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledDavek.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledMezd_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledMezd.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledKoop_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledKoop.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		private void PrehledDani_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledDani.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		/// <summary>
		/// Same rule, applied to the PPPZ box.
		/// </summary>
		private void PrehledPPPZ_DataChanged(object sender, EventArgs e)
		{
			if (!PrehledPPPZ.Checked)
			{
				OznacVse.Checked = false;
			}
			else
			{
				if (JsouOznacenyVsechnyCheckBoxy())
				{
					OznacVse.Checked = true;
				}
			}
		}

		/// <summary>
		/// async void handler that writes one PDF for each checked report, one after another, each
		/// awaited in turn. Files are named "&lt;report&gt;_&lt;month&gt;_&lt;year&gt;.pdf" with
		/// the month not zero-padded, so month 7 gives "..._7_&lt;year&gt;.pdf". An exception in
		/// any report stops the remaining exports, and files already written stay on disk.
		/// </summary>
		private async void ButtonUlozitSestavy_Clicked(object sender, EventArgs e)
		{
			try
			{
				// A null or empty path stops here. A path of only spaces passes this check, but
				// Directory.Exists below returns false for it.
				if ((((AXDataComponent)NazevSouboru).Data?.ToString() ?? "").Length == 0)
				{
					SupervisorCore.ShowDialogMessage("Není vybrán adresář pro uložení sestav.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}
				// Directory.Exists also returns false for an invalid path or one the process may
				// not read, so those cases get the same warning.
				if (!Directory.Exists(((AXDataComponent)NazevSouboru).Data.ToString()))
				{
					SupervisorCore.ShowDialogMessage("Cesta pro uložení sestav neexistuje.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					return;
				}
				// Shared pattern for each report: show the wait window, run the report task and
				// cast its form, call VybratData(false), set the period and variant, call DejData,
				// then pass that data to DejReport and export. Each report gets a new form, so
				// settings never carry over from one export to the next.
				if (PrehledPPPZ.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu přehled PPZ");
					PrehledZPForm prehledZP = await new PrehledZP().RunEx() as PrehledZPForm;
					prehledZP.VybratData(false);
					prehledZP.MesicTisku = (int)ControlMesic.Data;
					prehledZP.RokTisku = (int)ControlRok.Data;
					IList dataPPPZ = prehledZP.DejData();
					((XtraReport)prehledZP.DejReport(dataPPPZ)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled PPPZ_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// Exports run in this fixed order, which differs from the checkbox order; the
				// recapitulation comes second.
				if (MzdoveSlozkyCDM.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu Rekapitulace mezd");
					FormSestavaMzdoveSlozky rekapitulace = await new SestavaMzdoveSlozky().RunEx() as FormSestavaMzdoveSlozky;
					rekapitulace.VybratData(false);
					rekapitulace.MesicTisku = (int)ControlMesic.Data;
					rekapitulace.RokTisku = (int)ControlRok.Data;
					rekapitulace.ZvolenaVarianta = "CDM";
					IList dataRekapitulace = rekapitulace.DejData();
					((XtraReport)rekapitulace.DejReport(dataRekapitulace)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Rekapitulace mezd_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// Taxes, social insurance, health insurance and deductions all use
				// SestavaCisteMzdy. Only ZvolenaVarianta differs between them.
				if (PrehledDani.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu přehled daní");
					FormSestavaCisteMzdy prehledDani = await new SestavaCisteMzdy().RunEx() as FormSestavaCisteMzdy;
					prehledDani.VybratData(false);
					prehledDani.MesicTisku = (int)ControlMesic.Data;
					prehledDani.RokTisku = (int)ControlRok.Data;
					prehledDani.ZvolenaVarianta = "Daň ze mzdy";
					IList dataDani = prehledDani.DejData();
					((XtraReport)prehledDani.DejReport(dataDani)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled daní_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				if (PrehledSocPoj.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu přehled sociální pojištění");
					FormSestavaCisteMzdy prehledSocPoj = await new SestavaCisteMzdy().RunEx() as FormSestavaCisteMzdy;
					prehledSocPoj.VybratData(false);
					prehledSocPoj.MesicTisku = (int)ControlMesic.Data;
					prehledSocPoj.RokTisku = (int)ControlRok.Data;
					prehledSocPoj.ZvolenaVarianta = "Sociální pojištění";
					IList dataSocPoj = prehledSocPoj.DejData();
					((XtraReport)prehledSocPoj.DejReport(dataSocPoj)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled soc. pojištění_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				if (PrehledZdravPoj.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu přehled zdravotní pojištění");
					FormSestavaCisteMzdy prehledZdravPoj = await new SestavaCisteMzdy().RunEx() as FormSestavaCisteMzdy;
					prehledZdravPoj.VybratData(false);
					prehledZdravPoj.MesicTisku = (int)ControlMesic.Data;
					prehledZdravPoj.RokTisku = (int)ControlRok.Data;
					prehledZdravPoj.ZvolenaVarianta = "Zdravotní pojištění";
					IList dataZdravPoj = prehledZdravPoj.DejData();
					((XtraReport)prehledZdravPoj.DejReport(dataZdravPoj)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled zdrav. pojištění_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// The cooperative export works differently: it opens the form with
				// RunInternal(true), sets the quarter and year, and only then calls Run and
				// VybratData. Its file name still uses the month, not the quarter.
				if (PrehledKoop.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu Přehled kooperativa");
					SestavaZakonnePojisteni sestavaReport = new SestavaZakonnePojisteni();
					int mesic = (int)ControlMesic.Data;
					// Quarter of the selected month, rounded up: month 1..3 gives 1, 4..6 gives 2,
					// 10..12 gives 4. For example month 5 is 5/3 = 1 with remainder 2, so 2. It is
					// taken from ControlMesic, while the year comes
					// from ControlRok.
					int kvartal = mesic / 3;
					// A month that is a multiple of three has no remainder, so month 6 stays at
					// 6/3 = 2.
					if (mesic % 3 > 0)
					{
						kvartal++;
					}
					FormSestavaZakonnePojisteni zakonnePojisteni = await sestavaReport.RunInternal(true) as FormSestavaZakonnePojisteni;
					zakonnePojisteni.ZaKvartal = kvartal;
					zakonnePojisteni.ZaRok = (int)ControlRok.Data;
					zakonnePojisteni.Run();
					zakonnePojisteni.VybratData(false);
					IList dataKoop = zakonnePojisteni.DejData();
					((XtraReport)zakonnePojisteni.DejReport(dataKoop)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled koop_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				if (PrehledMezd.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu Přehled mezd");
					FormSestavaPrehledMezd prehledMezd = await new SestavaPrehledMezd().RunEx() as FormSestavaPrehledMezd;
					prehledMezd.VybratData(false);
					prehledMezd.MesicTisku = (int)ControlMesic.Data;
					prehledMezd.RokTisku = (int)ControlRok.Data;
					IList dataMezd = prehledMezd.DejData();
					((XtraReport)prehledMezd.DejReport(dataMezd)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled mezd_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				if (PrehledDavek.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu Přehled nemocenských dávek");
					FormSestavaNemocenskeDavky prehledDavek = await new SestavaNemocenskeDavky().RunEx() as FormSestavaNemocenskeDavky;
					prehledDavek.VybratData(false);
					prehledDavek.MesicTisku = (int)ControlMesic.Data;
					prehledDavek.RokTisku = (int)ControlRok.Data;
					IList dataDavek = prehledDavek.DejData();
					((XtraReport)prehledDavek.DejReport(dataDavek)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled nem. dávky_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// Here DejData's return value is not used. The report is built from
				// MojeVyplatniListky, read after DejData, so that read must stay after the call.
				if (VyplatniListky.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu výplatních lístků");
					FormVyplatniListky vyplatniListky = await new VyplatniListky().RunEx() as FormVyplatniListky;
					vyplatniListky.VybratData(false);
					vyplatniListky.MesicTisku = (int)ControlMesic.Data;
					vyplatniListky.RokTisku = (int)ControlRok.Data;
					vyplatniListky.DejData();
					List<FormVyplatniListky.Listky> listky = vyplatniListky.MojeVyplatniListky;
					((XtraReport)vyplatniListky.DejReport(listky)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Výplatní listky_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// The payroll list reuses the payslip form with the variant "Výplatnice -
				// doplatek". Here the variant is set before the period, not after it.
				if (VyplatniListina.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu výplatní listiny");
					FormVyplatniListky vyplatniListina = await new VyplatniListky().RunEx() as FormVyplatniListky;
					vyplatniListina.VybratData(false);
					vyplatniListina.ZvolenaVarianta = "Výplatnice - doplatek";
					vyplatniListina.MesicTisku = (int)ControlMesic.Data;
					vyplatniListina.RokTisku = (int)ControlRok.Data;
					IList dataListina = vyplatniListina.DejData();
					((XtraReport)vyplatniListina.DejReport(dataListina)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Výplatní listina_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				if (PrehledSrazek.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu přehled srážek");
					FormSestavaCisteMzdy prehledSrazek = await new SestavaCisteMzdy().RunEx() as FormSestavaCisteMzdy;
					prehledSrazek.VybratData(false);
					prehledSrazek.MesicTisku = (int)ControlMesic.Data;
					prehledSrazek.RokTisku = (int)ControlRok.Data;
					prehledSrazek.ZvolenaVarianta = "Ostatní srážky dle příjemce";
					IList dataSrazek = prehledSrazek.DejData();
					((XtraReport)prehledSrazek.DejReport(dataSrazek)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled srážek_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// The advances overview also reuses the payslip form, with the variant "Výplatnice
				// - záloha".
				if (PrehledZaloh.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu přehled záloh");
					FormVyplatniListky prehledZaloh = await new VyplatniListky().RunEx() as FormVyplatniListky;
					prehledZaloh.VybratData(false);
					prehledZaloh.ZvolenaVarianta = "Výplatnice - záloha";
					prehledZaloh.MesicTisku = (int)ControlMesic.Data;
					prehledZaloh.RokTisku = (int)ControlRok.Data;
					IList dataZaloh = prehledZaloh.DejData();
					((XtraReport)prehledZaloh.DejReport(dataZaloh)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Přehled záloh_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
				// The meal allowance export reuses the recapitulation form. It sets the
				// HromadneUlozeniSestavyStravenkovyPausal flag in addition to the "Zaměstnanec,
				// CDM" variant.
				if (StravenkovyPausal.Checked)
				{
					SupervisorCore.ShowWaitWindow("Ukládám sestavu stravenkový paušál");
					FormSestavaMzdoveSlozky stravenkovyPausal = await new SestavaMzdoveSlozky().RunEx() as FormSestavaMzdoveSlozky;
					stravenkovyPausal.VybratData(false);
					stravenkovyPausal.MesicTisku = (int)ControlMesic.Data;
					stravenkovyPausal.RokTisku = (int)ControlRok.Data;
					stravenkovyPausal.HromadneUlozeniSestavyStravenkovyPausal = true;
					stravenkovyPausal.ZvolenaVarianta = "Zaměstnanec, CDM";
					IList dataPausal = stravenkovyPausal.DejData();
					((XtraReport)stravenkovyPausal.DejReport(dataPausal)).ExportToPdf(NazevSouboru.Data.ToString() + "\\Stravenkový paušál_" + ControlMesic.Data.ToString() + "_" + ControlRok.Data.ToString() + ".pdf");
					SupervisorCore.HideWaitForm();
				}
			}
			catch (Exception ex)
			{
				// Shows the error and ends the handler; the finally block below still runs.
				SupervisorCore.ShowException(ex);
				return;
			}
			finally
			{
				// Hides the wait window on every exit: after a full run, after an exception in the
				// middle of a report, and after the early warning returns, where no window was
				// open.
				SupervisorCore.HideWaitForm();
			}
		}

		/// <summary>
		/// Only the checked state is pushed down to the report boxes. Unchecking the master box is
		/// never propagated.
		/// </summary>
		private void OznacVse_DataChanged(object sender, EventArgs e)
		{
			if (OznacVse.Checked)
			{
				PrehledPPPZ.Checked = true;
				PrehledDani.Checked = true;
				PrehledKoop.Checked = true;
				PrehledMezd.Checked = true;
				PrehledDavek.Checked = true;
				PrehledSocPoj.Checked = true;
				PrehledZdravPoj.Checked = true;
				VyplatniListky.Checked = true;
				VyplatniListina.Checked = true;
				PrehledSrazek.Checked = true;
				PrehledZaloh.Checked = true;
				StravenkovyPausal.Checked = true;
				MzdoveSlozkyCDM.Checked = true;
			}
		}

		/// <summary>
		/// Lets the user pick the target folder. Cancel or a blank selection changes neither the
		/// field nor the stored record.
		/// </summary>
		private void NazevSouboru_LinkOpened(object sender, EventArgs e)
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
			{
				((AXDataComponent)NazevSouboru).Data = folderBrowserDialog.SelectedPath;
				// A separate session opened from SupervisorCore stores the path, not the form's
				// DataSpace session, and is disposed at the end of the using block.
				using (Session session = SupervisorCore.GetSession())
				{
					// The record is looked up by koduloziste and created only when none exists.
					// Otherwise the existing record's Cesta is overwritten.
					CestaKSouboru cestaKSouboru = XPQueryExtensions.Query<CestaKSouboru>(session).Where((CestaKSouboru x) => x.Kod == HromadneUlozeniSestavForm.koduloziste).FirstOrDefault();
					if (cestaKSouboru == null)
					{
						cestaKSouboru = new CestaKSouboru(session);
						cestaKSouboru.Kod = HromadneUlozeniSestavForm.koduloziste;
					}
					cestaKSouboru.Cesta = folderBrowserDialog.SelectedPath;
					cestaKSouboru.Save();
				}
			}
			// Disposing the dialog releases its window resources, whichever branch was taken.
			folderBrowserDialog.Dispose();
		}

		/// <summary>
		/// Supplies the description object for this form: an anonymous object whose Popis comes
		/// from DejPopisCriteria.
		/// </summary>
		public override object DejObjektPopisu()
		{
			return new { Popis = DejPopisCriteria() };
		}
	}
}
