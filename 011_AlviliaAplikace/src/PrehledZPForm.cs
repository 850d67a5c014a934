/*
 * Builds the monthly overview of health-insurance premiums per health insurer from payroll data,
 * and lets the user export it as forms or send it as data messages. DejData works out the month
 * and year, selects employees whose health insurance is active in that period, and sums their
 * premium wage components first per employee and then per insurer into ZdravotniPojistovny.
 * DejObjektPopisu passes those totals, together with the company address, to the report. The
 * export handler writes one XDP form per insurer next to a downloaded PDF template. The send
 * handler renders one report per insurer and sends it to that insurer's data box. Both handlers
 * read the totals and the period left by the last DejData call, so data must be loaded for the
 * intended period before either is used.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public class PrehledZPForm : FormSestavaTyp2<ZamestnanecMesic>
{
	/// <summary>
	/// Company values are read from the licence owner's firm when the form is constructed, not when
	/// a report is run.
	/// </summary>
	public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
	public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
	public string ZamestnaniMalehoRozsahu { get; set; } = "N";

	/// <summary>
	/// Street and house number are split out of the registered address Sidlo by the PostovniAdresa
	/// helpers.
	/// </summary>
	public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);

	public string Company_Street_Number { get; set; } = PostovniAdresa.UrciCisloDomu(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);

	public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;

	public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;

	/// <summary>
	/// A plain field that starts empty; only NactiHlavickoveUdaje fills it, and only when it finds
	/// a header record. It is written to ZamTel and to the report description.
	/// </summary>
	public string Company_Phone = string.Empty;

	/// <summary>
	/// Falls back to "CZ" when the registered address has no country.
	/// </summary>
	public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";

	/// <summary>
	/// Set by DejData to Company_ID padded with trailing zeros to ten characters, then used as the
	/// employees' VS and as the exported ZamIC. It stays null until DejData has run for the report
	/// variant.
	/// </summary>
	public string Company_ICO { get; set; }

	private Firma? firma = SupervisorKlasikCore.FirmaMajiteleLicence;

	private string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;

	/// <summary>
	/// When positive, MesicTisku and RokTisku take precedence over the spinner values in DejData.
	/// </summary>
	public int MesicTisku;

	public int RokTisku;

	private AXSpinControl Rok;

	private AXSpinControl Mesic;

	/// <summary>
	/// Starting values for the spinners, taken from the current payroll closing period.
	/// </summary>
	public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

	public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

	private AXDateTimeDataField datumOdeslani;
	/// <summary>
	/// Key under which the chosen output folder is stored as a CestaKSouboru record.
	/// </summary>
	private static string koduloziste = "komunikaceZP";
	/// <summary>
	/// Header values for the report: company data plus the fields copied from the matching
	/// HlavickaHlaseniMzdy record.
	/// </summary>
	public class HlavickoveUdaje : AXBindableObjectBase
	{
		public string NazevOSSZ { get; set; }

		public string KodOSSZ { get; set; }

		public int VyplatniDen { get; set; }

		public string NazevOrganizace1 { get; set; }

		public string NazevOrganizace2 { get; set; }

		public string Ulice { get; set; }

		public string Cislo { get; set; }

		public string PSC { get; set; }

		public string Mesto { get; set; }

		public string Stat { get; set; }

		public string VariabilniSymbol { get; set; }

		public int KodSazby { get; set; }

		public string ICO { get; set; }

		public int PocetZamestnancu { get; set; }

		public DateTime DatumPlatby { get; set; }

		public string BU { get; set; }

		public string ZpracovalPrijmeni { get; set; }

		public string ZpracovalJmeno { get; set; }

		public string ZpracovalTelefon { get; set; }
	}

	private HlavickoveUdaje Hlavicka = new HlavickoveUdaje();

	public class Pojistovna
	{
		public string Nazev { get; set; }

		public string Kod { get; set; }

		public string DatovaSchranka { get; set; }
	}

	public class MujZamestnanec
	{
		public string KodPojistovny { get; set; }

		public string NazevPojistovny { get; set; }

		public string VS { get; set; }

		public string RC { get; set; }

		public int Cislo { get; set; }

		public string Jmeno { get; set; }

		public string Prijmeni { get; set; }

		public string Titul { get; set; }

		public decimal ZakladZP { get; set; }

		public decimal ZamestnanecZP { get; set; }

		public decimal PodnikZP { get; set; }

		public string DruhPracovnihoPomeru { get; set; }
	}

	/// <summary>
	/// Totals for one insurer: number of distinct insured persons, sum of assessment bases and
	/// total premium.
	/// </summary>
	public class ZdravPoj
	{
		public string Kod { get; set; }

		public string Nazev { get; set; }

		public int PocetPojistencu { get; set; }

		public decimal UhrnZakladu { get; set; }

		public decimal VysePojistneho { get; set; }

		public ZdravPoj()
		{
		}

		/// <summary>
		/// Copy constructor used by the send handler to snapshot the totals before it narrows
		/// ZdravotniPojistovny.
		/// </summary>
		public ZdravPoj(ZdravPoj original)
		{
			Kod = original.Kod;
			Nazev = original.Nazev;
			PocetPojistencu = original.PocetPojistencu;
			UhrnZakladu = original.UhrnZakladu;
			VysePojistneho = original.VysePojistneho;
		}
	}

	public int zaRok = 2021;

	/// <summary>
	/// Per-employee rows, rebuilt on every DejData call.
	/// </summary>
	private List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();

	/// <summary>
	/// Per-insurer totals rebuilt by DejData. The export handler, the send handler and
	/// DejObjektPopisu all read this list.
	/// </summary>
	private List<ZdravPoj> ZdravotniPojistovny = new List<ZdravPoj>();

	/// <summary>
	/// 1 for a regular submission and 2 for a corrective one; it follows the JeOpravne checkbox.
	/// </summary>
	private int TypPodani = 1;

	private AXCheckBoxControl JeOpravne;

	private AXButtonDataField buttonExportToPDF;

	private AXButtonDataField odeslatNaPortalZP;

	private AXTextDataField NazevSouboru;

	private AXViewerControl TabulkaPojistne;

	/// <summary>
	/// The period resolved by the last DejData call; the export filenames, the send subject and the
	/// description all use these values.
	/// </summary>
	public int mesic;

	public int rok;

	public PrehledZPForm(AXFormTask task = null)
		: base(task)
	{
	}

	protected override void Init()
	{
		base.Init();
		base.ReadOnly = false;
		UcetniRok.DejAktualniRok(((AXSpace)DatovyProstor).Session);
		Rok = new AXSpinControl(this, "Rok");
		((AXDataComponent)Rok).Data = AktualniRok.ToString();
		((AXComponent)Rok).Caption = "Rok";
		((AXDataComponent)Rok).AlwaysEditable = true;
		Add(Rok);
		Mesic = new AXSpinControl(this, "Mesic");
		((AXDataComponent)Mesic).Data = AktualniMesic.ToString();
		// The month spinner is limited to 1–12, so a typed month always forms a valid date in
		// DejData.
		Mesic.MinValue = 1;
		Mesic.MaxValue = 12;
		((AXComponent)Mesic).Caption = "Měsíc";
		((AXDataComponent)Mesic).AlwaysEditable = true;
		Add(Mesic);
		// Defaults to today. The export handler and DejObjektPopisu cast its Data to DateTime, so
		// it must keep holding a date.
		datumOdeslani = new AXDateTimeDataField(this, "DatumOdeslani");
		((AXComponent)datumOdeslani).Caption = "Datum odeslání";
		((AXDataComponent)datumOdeslani).Data = DateTime.Today;
		((AXComponent)datumOdeslani).Enabled = true;
		((AXDataComponent)datumOdeslani).AlwaysEditable = true;
		Add(datumOdeslani);
		JeOpravne = new AXCheckBoxControl(this, "JeOpravne");
		((AXComponent)JeOpravne).Caption = "Je opravné";
		((AXComponent)JeOpravne).Enabled = true;
		JeOpravne.Checked = false;
		((AXDataComponent)JeOpravne).DataChanged += JeOpravne_DataChanged;
		Add(JeOpravne);
		buttonExportToPDF = new AXButtonDataField(this, "ExportToPDF");
		((AXControl)buttonExportToPDF).Clicked += ButtonExport_Clicked;
		((AXComponent)buttonExportToPDF).Caption = "Export do PDF";
		((AXComponent)buttonExportToPDF).Enabled = true;
		Add(buttonExportToPDF);
		odeslatNaPortalZP = new AXButtonDataField(this, "OdeslatNaPortalZP");
		((AXControl)odeslatNaPortalZP).Clicked += ButtonOdeslat_Clicked;
		((AXComponent)odeslatNaPortalZP).Caption = "Odeslat na portál ZP";
		((AXComponent)odeslatNaPortalZP).Enabled = true;
		Add(odeslatNaPortalZP);
		NazevSouboru = new AXTextDataField(this, "cesta");
		((AXControl)NazevSouboru).LinkOpened += NazevSouboru_LinkOpened;
		((AXComponent)NazevSouboru).Caption = "Cesta k souboru";
		Add(NazevSouboru);
		TabulkaPojistne = new AXViewerControl(this, "tabulkapojistne");
		((AXComponent)TabulkaPojistne).Caption = "Pojistné";
		((AXComponent)TabulkaPojistne).Enabled = true;
		Add(TabulkaPojistne);
		// The previously stored output folder is shown only when a data space is available.
		if (base.DataSpace != null)
		{
			((AXDataComponent)NazevSouboru).Data = (from x in base.DataSpace.Session.Query<CestaKSouboru>()
				where x.Kod == koduloziste
				select x.Cesta).FirstOrDefault();
		}
		// Registers a Where-variant report condition on ZdravotniPojistovna under the key "ZP".
		Podminky.PridejPodminku<ZdravotniPojistovna>("ZP", "ZdravotniPojistovna", "Zdravotní pojišťovna", Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
	}

	private void JeOpravne_DataChanged(object? sender, EventArgs e)
	{
		if (JeOpravne.Checked)
		{
			TypPodani = 2;
		}
		else
		{
			TypPodani = 1;
		}
	}

	private void NazevSouboru_LinkOpened(object? sender, EventArgs e)
	{
		using FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
		// Nothing changes when the dialog is cancelled or returns a blank path.
		if (folderBrowserDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
		{
			((AXDataComponent)NazevSouboru).Data = folderBrowserDialog.SelectedPath;
			using Session session = SupervisorCore.GetSession();
			// Uses its own session, so the folder is persisted independently of the form's data
			// space. The record is created on first use and updated afterwards.
			CestaKSouboru cestaKSouboru = session.Query<CestaKSouboru>().Where((CestaKSouboru x) => x.Kod == koduloziste).FirstOrDefault();
			if (cestaKSouboru == null)
			{
				cestaKSouboru = new CestaKSouboru(session)
				{
					Kod = koduloziste
				};
			}
			cestaKSouboru.Cesta=folderBrowserDialog.SelectedPath;
			cestaKSouboru.Save();
		}
	}

	public override List<string> DejVarianty()
	{
		return new List<string> { "Přehled pro zdravotní pojišťovny" };
	}

	public override IList DejData()
	{
		IList result = null;
		// A positive MesicTisku or RokTisku wins; otherwise the spinner text is parsed, and a
		// failed parse leaves 0.
		if (MesicTisku > 0)
		{
			mesic = MesicTisku;
		}
		else
		{
			int.TryParse(((AXDataComponent)Mesic).Data?.ToString(), out mesic);
		}
		if (RokTisku > 0)
		{
			rok = RokTisku;
		}
		else
		{
			int.TryParse(((AXDataComponent)Rok).Data?.ToString(), out rok);
		}
		// Refreshes the header, including Company_Phone, for the resolved period before the rows
		// are built.
		NactiHlavickoveUdaje(rok, mesic);
		MojiZamestnanci.Clear();
		// Only this variant produces data; for any other variant the method returns null.
		if (ZvolenaVarianta == "Přehled pro zdravotní pojišťovny")
		{
			Company_ICO = Company_ID;
			// Pads the ID with trailing zeros to ten characters, for example "12345678" becomes
			// "1234567800". An ID of ten or more characters is left unchanged.
			for (int i = 1; i <= 10 - Company_ID.Length; i++)
			{
				Company_ICO += "0";
			}
			// Keeps month records with health insurance whose employee started no later than the
			// chosen month and had not ended before its first day. For 3/2022, a start in 2/2022
			// or in 2021 passes, a start in 4/2022 fails, and an end on 1 March 2022 still passes.
			var collection = (from z in DejQuery()
				where z.Mesic == mesic && z.Rok == rok && z.ZdravotniPojisteni && ((z.Zamestnanec.DatumNastupu.Month <= mesic && z.Zamestnanec.DatumNastupu.Year == rok) || z.Zamestnanec.DatumNastupu.Year < rok) && (z.Zamestnanec.DatumUkonceni == null || z.Zamestnanec.DatumUkonceni >= new DateTime(rok, mesic, 1))
				select new
				{
					Cislo = z.Zamestnanec.OsobniCislo,
					Jmeno = z.Zamestnanec.Osoba.Jmeno,
					Prijmeni = z.Zamestnanec.Osoba.Prijmeni,
					RC = z.EvCisloZP,
					Titul = z.Zamestnanec.Osoba.Titul,
					KodZP = z.ZdravotniPojistovna.Kod,
					NazevZP = z.ZdravotniPojistovna.Nazev,
					DruhPracovnihoPomeru = z.Zamestnanec.VydelecnaCinnost.Kod
				}).ToList();
			List<int> CislaVsechZamestnancu = collection.Select(x => x.Cislo).ToList();
			// Groups this period's wage components of the listed codes by employee number. Code
			// 719 feeds ZakladZP, codes 512 and 519 feed ZamestnanecZP, and codes 720 and 721 feed
			// PodnikZP.
			var slozky = (from x in ((AXSpace)DatovyProstor).Session.Query<MzdovaSlozka>()
				where x.SkupinaDokladu.Doklad.Mesic == mesic && x.SkupinaDokladu.Doklad.Rok == rok && (x.DruhMzdy.Kod == "719" || x.DruhMzdy.Kod == "512" || x.DruhMzdy.Kod == "519" || x.DruhMzdy.Kod == "720" || x.DruhMzdy.Kod == "721") && CislaVsechZamestnancu.Contains(x.SkupinaDokladu.Zamestnanec.OsobniCislo)
				group x by new { ZamOid = x.SkupinaDokladu.Zamestnanec.OsobniCislo }).Select(zs => new
			{
				ZamOid = zs.Key.ZamOid,
				ZakladZP = zs.Sum((MzdovaSlozka x) => (x.DruhMzdy.Kod == "719") ? x.Castka : 0m),
				ZamestnanecZP = zs.Sum((MzdovaSlozka x) => ((x.DruhMzdy.Kod == "519" || x.DruhMzdy.Kod == "512") ? x.Castka : 0m)),
				PodnikZP = zs.Sum((MzdovaSlozka x) => ((x.DruhMzdy.Kod == "720" || x.DruhMzdy.Kod == "721") ? x.Castka : 0m))
			}).ToList();
			// This list is in the same order as slozky, so an index found in it addresses the
			// matching sums.
			List<int> CislaVsechZamestnancuZP = slozky.Select(x => x.ZamOid).ToList();
			MojiZamestnanci.Clear();
			foreach (var zaznam in collection)
			{
				MujZamestnanec zamestnanec = new MujZamestnanec
				{
					Cislo = zaznam.Cislo,
					Jmeno = zaznam.Jmeno,
					Prijmeni = zaznam.Prijmeni,
					RC = zaznam.RC,
					Titul = zaznam.Titul,
					VS = Company_ICO,
					KodPojistovny = zaznam.KodZP,
					NazevPojistovny = zaznam.NazevZP,
					DruhPracovnihoPomeru = zaznam.DruhPracovnihoPomeru
				};
				// An employee with no matching wage components gets zero for all three amounts.
				int index = CislaVsechZamestnancuZP.IndexOf(zaznam.Cislo);
				if (index >= 0)
				{
					zamestnanec.PodnikZP = slozky[index].PodnikZP;
					zamestnanec.ZakladZP = slozky[index].ZakladZP;
					zamestnanec.ZamestnanecZP = slozky[index].ZamestnanecZP;
				}
				else
				{
					zamestnanec.PodnikZP = 0m;
					zamestnanec.ZakladZP = 0m;
					zamestnanec.ZamestnanecZP = 0m;
				}
				MojiZamestnanci.Add(zamestnanec);
			}
			((AXDataComponent)TabulkaPojistne).Data = MojiZamestnanci;
			((AXComponent)TabulkaPojistne).Update();
			// Drops employees with zero employee premium whose DruhPracovnihoPomeru is "DPP" or
			// "DPČ"; every other zero-premium employee stays.
			MojiZamestnanci = (from x in MojiZamestnanci
				where x.ZamestnanecZP != 0m || (x.ZamestnanecZP == 0m && x.DruhPracovnihoPomeru != "DPP" && x.DruhPracovnihoPomeru != "DPČ")
				select x).ToList();
			// One row per insurer code. The count uses distinct RC values, so two rows with the
			// same RC count once. The premium is employer plus employee amounts.
			List<ZdravPoj> pojistovny = (from x in MojiZamestnanci
				group x by x.KodPojistovny into y
				select new ZdravPoj
				{
					Kod = y.Max((MujZamestnanec z) => z.KodPojistovny),
					Nazev = y.Max((MujZamestnanec z) => z.NazevPojistovny),
					PocetPojistencu = y.Select((MujZamestnanec z) => z.RC).Distinct().Count(),
					UhrnZakladu = y.Sum((MujZamestnanec z) => z.ZakladZP),
					VysePojistneho = y.Sum((MujZamestnanec z) => z.PodnikZP) + y.Sum((MujZamestnanec z) => z.ZamestnanecZP)
				}).ToList();
			ZdravotniPojistovny.Clear();
			ZdravotniPojistovny.AddRange(pojistovny);
			result = MojiZamestnanci;
		}
		return result;
	}

	private async void ButtonOdeslat_Clicked(object? sender, EventArgs e)
	{
		try
		{
			// Works on copies, because ZdravotniPojistovny is replaced below and set back to the
			// copies at the end.
			List<ZdravPoj> ZP_kopie = new List<ZdravPoj>();
			foreach (ZdravPoj pojistovna in ZdravotniPojistovny)
			{
				ZdravPoj kopie = new ZdravPoj(pojistovna);
				ZP_kopie.Add(kopie);
			}
			List<string> kodyPojistoven = new List<string>();
			kodyPojistoven = ZP_kopie.Select((ZdravPoj x) => x.Kod).ToList();
			StringBuilder stringBuilder = new StringBuilder();
			SupervisorCore.ShowWaitWindow("Odesílám přehledy", null);
			foreach (string kod in kodyPojistoven)
			{
				// While an insurer's report is built, ZdravotniPojistovny holds only that
				// insurer's entries. DejObjektPopisu exposes this field as Pojistovny.
				ZdravotniPojistovny = (from x in ZP_kopie
					where x.Kod == kod
					select x).ToList();
				foreach (ZdravPoj pojistovna in ZdravotniPojistovny)
				{
					List<ZdravPoj> dataReportu = new List<ZdravPoj>
					{
						pojistovna
					};
					AXReport report = DejReport(dataReportu);
					byte[] obsahPdf;
					using (MemoryStream memoryStream = new MemoryStream())
					{
						report.ExportToPdf(memoryStream);
						obsahPdf = memoryStream.ToByteArray();
					}
					// Month and year are joined without padding or a separator, so code K for
					// 3/2022 gives "PPZ_K_32022.pdf".
					string ciselna_rada = "PPZ_" + kod + "_" + mesic + rok + ".pdf";
					// The data-box ID comes from the first ZakonnaSrazkaZeMzdy record with code
					// "ZP" whose recipient code equals the insurer code.
					string idDatoveSchranky = ((AXSpace)DatovyProstor).Session.Query<ZakonnaSrazkaZeMzdy>().Where((ZakonnaSrazkaZeMzdy x) => x.Kod == "ZP" && x.KodPrijemce == kod)
						.Select((ZakonnaSrazkaZeMzdy x) => x.IDDatoveSchranky).FirstOrDefault();
					List<byte[]> prilohy = new List<byte[]> { obsahPdf };
					List<string> nazvyPriloh = new List<string> { ciselna_rada };
					// A failed send does not stop the loop; the insurer code is collected and
					// reported once all sends are done.
					if (!(await BLKomunikaceMzdy.PosliDatovouZpravu(idDatoveSchranky, "Přehled o výši pojistného " + mesic + "/" + rok, nazvyPriloh, prilohy)))
					{
						stringBuilder.AppendLine(kod);
					}
				}
			}
			if (stringBuilder.Length > 0)
			{
				SupervisorCore.ShowDialogMessage("Těmto zdravotním pojišťovnám nebyla odeslána datová zpráva:\n" + stringBuilder, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
			}
			else
			{
				SupervisorCore.ShowDialogMessage("Všechny datové zprávy byly odeslány.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
			}
			ZdravotniPojistovny = ZP_kopie;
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

	private async void ButtonExport_Clicked(object? sender, EventArgs e)
	{
		string zakladCestyKPDF = "\\PPZ_";
		string zakladCestyKeXDP = "\\XDP_";
		// Files are written under the user's local application data folder, in a TorravioERP
		// subfolder.
		string TempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		TempPath += "\\TorravioERP";
		if (!Directory.Exists(TempPath))
		{
			Directory.CreateDirectory(TempPath);
		}
		// Checked again after the create attempt; if the folder still does not exist, the user is
		// told and nothing is exported.
		if (!Directory.Exists(TempPath))
		{
			SupervisorCore.ShowDialogMessage("Adresář pro uložení XDP souborů neexistuje.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
		}
		else
		{
			// Uses the current date, not the loaded period, to choose the header. This also sets
			// Company_Phone before ZamTel is written.
			NactiHlavickoveUdaje(DateTime.Now.Year, DateTime.Now.Month);
			List<string> SouboryKOtevreni = new List<string>();
			List<string> PrazdnePDFSoubory = new List<string>();
			foreach (ZdravPoj pojistovna in ZdravotniPojistovny)
			{
				XmlDocument xmlDocument = new XmlDocument();
				XmlDeclaration deklarace = xmlDocument.CreateXmlDeclaration("1.0", null, null);
				deklarace.Encoding = "UTF-8";
				xmlDocument.AppendChild(deklarace);
				string data = "generator=\"XFA2_4\" APIVersion=\"2.6.7120.0\"";
				XmlProcessingInstruction instrukce = xmlDocument.CreateProcessingInstruction("xfa", data);
				xmlDocument.AppendChild(instrukce);
				XmlElement xdpElement = xmlDocument.CreateElement("xdp", "xdp", "http://ns.adobe.com/xdp/");
				xmlDocument.AppendChild(xdpElement);
				XmlElement datasetsElement = xmlDocument.CreateElement("xfa", "datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
				xmlDocument.LastChild.AppendChild(datasetsElement);
				XmlElement dataElement = xmlDocument.CreateElement("data", "http://www.xfa.org/schema/xfa-data/1.0/");
				dataElement.Prefix = "xfa";
				datasetsElement.AppendChild(dataElement);
				XmlElement ppzElement = xmlDocument.CreateElement("PPZ");
				dataElement.AppendChild(ppzElement);
				XmlElement formular = xmlDocument.CreateElement("Formular");
				ppzElement.AppendChild(formular);
				formular.AppendChild(xmlDocument.CreateElement("Typ"));
				// Typ is "2" for a corrective submission and "1" otherwise.
				formular.LastChild.InnerXml = (JeOpravne.Checked ? "2" : "1");
				// InnerXml parses its value as markup, so an ampersand in the company name is
				// escaped before it is assigned.
				string nazevFirmy = Company_Name.Replace("&", "&amp;");
				formular.AppendChild(xmlDocument.CreateElement("ZamNaz"));
				formular.LastChild.InnerXml = nazevFirmy;
				formular.AppendChild(xmlDocument.CreateElement("ZamUli"));
				formular.LastChild.InnerXml = Company_Street;
				formular.AppendChild(xmlDocument.CreateElement("ZamCpCo"));
				formular.LastChild.InnerXml = Company_Street_Number;
				formular.AppendChild(xmlDocument.CreateElement("ZamPSC"));
				formular.LastChild.InnerXml = Company_Postal_Code;
				formular.AppendChild(xmlDocument.CreateElement("ZamObe"));
				formular.LastChild.InnerXml = Company_City;
				formular.AppendChild(xmlDocument.CreateElement("ZamIC"));
				formular.LastChild.InnerXml = Company_ICO;
				formular.AppendChild(xmlDocument.CreateElement("ZamTel"));
				formular.LastChild.InnerXml = Company_Phone;
				formular.AppendChild(xmlDocument.CreateElement("ObdHla"));
				// ObdHla uses the period from the last DejData call, not the current date.
				formular.LastChild.InnerXml = mesic + "/" + rok;
				formular.AppendChild(xmlDocument.CreateElement("PocZam"));
				formular.LastChild.InnerXml = pojistovna.PocetPojistencu.ToString();
				formular.AppendChild(xmlDocument.CreateElement("VymZak"));
				// The casts to int drop the decimal part, so 1234.99 is written as 1234.
				formular.LastChild.InnerXml = ((int)pojistovna.UhrnZakladu).ToString();
				formular.AppendChild(xmlDocument.CreateElement("SumPoj"));
				formular.LastChild.InnerXml = ((int)pojistovna.VysePojistneho).ToString();
				formular.AppendChild(xmlDocument.CreateElement("DatVyp"));
				formular.LastChild.InnerXml = ((DateTime)((AXDataComponent)datumOdeslani).Data).ToShortDateString();
				XmlElement pdfElement = xmlDocument.CreateElement("pdf", "http://ns.adobe.com/xdp/pdf/");
				xdpElement.AppendChild(pdfElement);
				// Builds year plus two-digit month, for example 2022 and 3 give "202203".
				string obdobi = rok + ((mesic >= 10) ? mesic.ToString() : ("0" + mesic));
				string nazevSablony = "PPZ_2011_" + pojistovna.Kod + ".pdf";
				string nazevPripojenehoPDF = TempPath + zakladCestyKPDF + pojistovna.Kod + "_" + obdobi + ".pdf";
				string cestaKXDP = TempPath + zakladCestyKeXDP + pojistovna.Kod + "_" + obdobi + ".xdp";
				// The XDP points to the PDF by its full path, so the two files must stay together
				// in the same folder.
				pdfElement.SetAttribute("href", nazevPripojenehoPDF);
				pdfElement.SetAttribute("xmlns", "http://ns.adobe.com/xdp/pdf/");
				PrazdnePDFSoubory.Add(nazevPripojenehoPDF);
				xmlDocument.Save(cestaKXDP);
				SouboryKOtevreni.Add(cestaKXDP);
				// The template is downloaded only when no PDF with that name exists yet, so a file
				// left from an earlier run is reused.
				if (!File.Exists(nazevPripojenehoPDF))
				{
					try
					{
						using HttpClient httpClient = new HttpClient();
						byte[] value = await httpClient.GetByteArrayAsync("http://sablony.example/zdrpoj/" + nazevSablony);
						File.WriteAllBytes(nazevPripojenehoPDF, value);
					}
					catch (Exception ex)
					{
						// A failed download shows the error and ends the export. Files already
						// written stay in place, and the user is not asked whether to open them.
						SupervisorCore.ShowException(ex);
						return;
					}
				}
			}
			// Choosing Yes opens each XDP through the shell and keeps all files. Choosing No
			// deletes every PDF and XDP created or listed in this run.
			if (SupervisorCore.ShowDialogMessage("Přejete si otevřít PDF?", "", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Information) == SupervisorCore.AXDialogResultEnum.Yes)
			{
				foreach (string item in SouboryKOtevreni)
				{
					await System.Threading.Tasks.Task.Run(() => Process.Start(new ProcessStartInfo(item)
					{
						UseShellExecute = true
					}));
				}
				return;
			}
			foreach (string pdfSoubor in PrazdnePDFSoubory)
			{
				File.Delete(pdfSoubor);
			}
			foreach (string xdpSoubor in SouboryKOtevreni)
			{
				File.Delete(xdpSoubor);
			}
		}
	}

	/// <summary>
	/// Fills Hlavicka with the company data and then with values from the stored payroll report
	/// header for the given period.
	/// </summary>
	private void NactiHlavickoveUdaje(int rok, int mesic)
	{
		Hlavicka.NazevOrganizace1 = Company_Name;
		Hlavicka.ICO = Company_ID;
		Hlavicka.Cislo = Company_Street_Number;
		Hlavicka.Ulice = Company_Street;
		Hlavicka.Mesto = Company_City;
		Hlavicka.Stat = Company_Country;
		Hlavicka.PSC = Company_Postal_Code;
		using DatovyProstor<HlavickaHlaseniMzdy> datovyProstor = new DatovyProstor<HlavickaHlaseniMzdy>();
		HlavickaHlaseniMzdy? hlavickaHlaseniMzdy = new HlavickaHlaseniMzdy(datovyProstor.Session);
		// Candidates are the headers dated at or before the given month. Ordering descending by
		// year and month and taking the first picks the latest of them.
		List<HlavickaHlaseniMzdy> list = (from p in ((AXSpace)datovyProstor).Session.Query<HlavickaHlaseniMzdy>()
			where (p.Rok == rok && p.Mesic <= mesic) || p.Rok < rok
			select p).ToList();
		// When no header is that early, all headers are sorted descending and the last one is
		// taken, which is the earliest stored record.
		if (list.Count == 0)
		{
			hlavickaHlaseniMzdy = (from p in ((AXSpace)datovyProstor).Session.Query<HlavickaHlaseniMzdy>()
					select p).ToList()
				.OrderByDescending((HlavickaHlaseniMzdy x) => x.Rok)
				.ThenByDescending((HlavickaHlaseniMzdy x) => x.Mesic)
				.ToList()
				.LastOrDefault();
		}
		else
		{
			hlavickaHlaseniMzdy = list.OrderByDescending((HlavickaHlaseniMzdy x) => x.Rok)
				.ThenByDescending((HlavickaHlaseniMzdy x) => x.Mesic)
				.ToList()
				.FirstOrDefault();
		}
		// When no header exists at all, Hlavicka keeps only the company data and Company_Phone
		// keeps its previous value.
		if (hlavickaHlaseniMzdy != null)
		{
			Hlavicka.NazevOSSZ = hlavickaHlaseniMzdy.NazevOSSZ;
			Hlavicka.KodOSSZ = hlavickaHlaseniMzdy.KodOSSZ;
			Hlavicka.VyplatniDen = hlavickaHlaseniMzdy.VyplatniDen;
			Hlavicka.BU = hlavickaHlaseniMzdy.BU;
			Hlavicka.ZpracovalPrijmeni = hlavickaHlaseniMzdy.ZpracovalPrijmeni;
			Hlavicka.ZpracovalJmeno = hlavickaHlaseniMzdy.ZpracovalJmeno;
			Hlavicka.ZpracovalTelefon = hlavickaHlaseniMzdy.KontaktniTelefon;
			Hlavicka.VariabilniSymbol = hlavickaHlaseniMzdy.VariabilniSymbolSP;
			Hlavicka.NazevOrganizace1 = Company_Name;
			Hlavicka.ICO = Company_ID;
			Hlavicka.Cislo = Company_Street_Number;
			Hlavicka.Ulice = Company_Street;
			Hlavicka.Mesto = Company_City;
			Hlavicka.Stat = Company_Country;
			Hlavicka.PSC = Company_Postal_Code;
			// The contact phone from the header becomes the company phone used in the export and
			// in the description.
			Company_Phone = Hlavicka.ZpracovalTelefon;
		}
	}

	/// <summary>
	/// Maps an activity code and its ordinal to a one-character kind. With "PRP" the ordinal itself
	/// is returned, or "1" when it is 0. With "DPČ", 1 gives "A" and 2 gives "B" (64 plus the
	/// ordinal). With "DPP", 1 gives "T" and 2 gives "U" (83 plus the ordinal), and 0 gives "T".
	/// "JED" and "SPO" give "S", and any other code gives an empty string.
	/// </summary>
	public string UrciDruhPracovniCinnosti(string vydelecnaCinnost, int poradiCinnosti)
	{
		if (vydelecnaCinnost == "PRP")
		{
			if (poradiCinnosti == 0)
			{
				return "1";
			}
			return poradiCinnosti.ToString();
		}
		if (vydelecnaCinnost == "DPČ")
		{
			if (poradiCinnosti == 0)
			{
				return "A";
			}
			return ((char)(64 + poradiCinnosti)).ToString();
		}
		if (vydelecnaCinnost == "DPP")
		{
			if (poradiCinnosti == 0)
			{
				return "T";
			}
			return ((char)(83 + poradiCinnosti)).ToString();
		}
		if (vydelecnaCinnost == "JED" || vydelecnaCinnost == "SPO")
		{
			return "S";
		}
		return string.Empty;
	}

	/// <summary>
	/// The object handed to the report. The period, the insurer totals and the phone number come
	/// from the last DejData and NactiHlavickoveUdaje calls.
	/// </summary>
	public override object DejObjektPopisu()
	{
		return new
		{
			PodminkaData = DejPopisCriteria(),
			Company_Name,
			Company_ID,
			Company_Street,
			Company_Street_Number,
			Company_City,
			Company_Postal_Code,
			Company_Phone,
			Mesic = mesic.ToString(),
			Rok = rok.ToString(),
			Pojistovny = ZdravotniPojistovny,
			DatumPodani = (DateTime)((AXDataComponent)datumOdeslani).Data,
			TypPodani,
			JeOpravne = JeOpravne.Checked
		};
	}
}
