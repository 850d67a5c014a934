/*
 * A dialog builds one XML query document and sends it through either of two channels or saves it
 * to a folder. VygenerujXML is the shared step: it reads the header record, finds a certificate
 * from the current user's store, and builds either a date-interval query or a query for one
 * entered identifier and person. The interval and identifier check boxes switch between those two
 * modes. The lookup's DataChanged handler fills ZamestnanecCislo, which VygenerujXML needs in
 * identifier mode. VygenerujXML also fills the person fields, including ZamestnanecPrijmeni, so
 * the handlers must call it before they build captions and file names from them.
 */
namespace Alvilia.Aplikace
{
	using Torravio.Framework;
	using Torravio.Framework.Application;
	using Alvilia.Aplikace.Forms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using DevExpress.Xpo;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml.Linq;
    using System.IO;
    using BalikoBot;

    /// <summary>
    /// Implements the logic for the DialogVREP_DZNP dialog.
    /// </summary>
    public partial class DialogVREP_DZNP : FormSestavaTyp2<VREPZprava>
	{
		/// <summary>
		/// Key of the CestaKSouboru record that holds the export folder. Init reads it to prefill
		/// the path field, and NazevSouboru_LinkOpened writes to it.
		/// </summary>
		private const string koduloziste = "komunikaceSP";

		/// <summary>
		/// Personal number of the employee picked in the lookup, or 0 when none is picked.
		/// VygenerujXML stops in identifier mode while this is 0.
		/// </summary>
		private int ZamestnanecCislo;
		public Zamestnanec VybranyZamestnanec;

		/// <summary>
		/// When not 0, ZamestnanecHledacek_AfterLoaded uses this key to preselect the employee once
		/// the lookup has loaded.
		/// </summary>
		public int OidZamestnance = 0;

		/// <summary>
		/// The caller sets this before the controls are created. Init uses it for the interval
		/// check box and to enable the date fields.
		/// </summary>
		public bool DotazNaObdobi = false;

		/// <summary>
		/// Sets the starting state of the identifier check box and the person fields in Init.
		/// AfterShown applies it again once the dialog is visible.
		/// </summary>
		public bool DotazNaDavku = false;

		/// <summary>
		/// Static, so the header record loaded by the last VygenerujXML call is shared by every
		/// instance of this dialog.
		/// </summary>
		public static HlavickaHlaseniMzdy HlavickoveUdaje = null;

		/// <summary>
		/// These person fields are overwritten by each identifier-mode VygenerujXML call. They hold
		/// either the cared-for person or the employee.
		/// </summary>
		private string ZamestnanecJmeno = string.Empty;
		private string ZamestnanecPrijmeni = string.Empty;
		private string ZamestnanecEvidCislo = string.Empty;
		/// <summary>
		/// Optional values from the caller that Init copies into the matching text fields when they
		/// are not empty.
		/// </summary>
		public string IdentifikatorDavky = string.Empty;
		public string OsetrovanaOsobaJmeno = string.Empty;
		public string OsetrovanaOsobaPrijmeni = string.Empty;
		public string OsetrovanaOsobaRodneCislo = string.Empty;
		/// <summary>
		/// MinValue means no birth date was given, and Init then leaves the field empty.
		/// </summary>
		public DateTime OsetrovanaOsobaDatumNarozeni = DateTime.MinValue;

		DateTime ZamestnanecDatumNarozeni = DateTime.MinValue;

		public DialogVREP_DZNP(AXFormTask task = null) : base(task)
		{
		}

		/// <summary>
		/// Sends the generated XML as one attachment of a data message. The finally block hides the
		/// wait window on every path, including the early return for a bad interval.
		/// </summary>
		private async void ButtonOdesliPresISDS_Clicked(object sender, EventArgs args)
		{
			try
			{
				// Generated first, because the caption below reads ZamestnanecPrijmeni, which this
				// call fills in identifier mode.
				XmlDocument xml = VygenerujXML();
				string caption = string.Empty;
				string fileName = string.Empty;
				if (CheckBoxIdentifikator.Checked)
				{
					caption = "Dotaz na eDavku " + Identifikator.Data.ToString() + " - " + ZamestnanecPrijmeni;
					fileName = "DZNP" + Identifikator.Data.ToString() + " - " + ZamestnanecPrijmeni + ".xml";
				}
				else
				{
					// An empty field, or one that does not hold a date, becomes MinValue, so the
					// query goes ahead only when both ends are set.
					var dateOd = DatumOd.Data as DateTime? ?? DateTime.MinValue;
					var dateDo = DatumDo.Data as DateTime? ?? DateTime.MinValue;

					if (dateOd != DateTime.MinValue && dateDo != DateTime.MinValue)
					{
						caption = "Dotaz na období " + UpravDatumProXML(dateOd) + " - " + UpravDatumProXML(dateDo);
						fileName = "DZNP" + UpravDatumProXML(dateOd) + " - " + UpravDatumProXML(dateDo) + ".xml";
					}
					else
					{
						SupervisorCore.ShowDialogMessage("Špatný interval období pro dotaz.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
						return;
					}
				}

				if (xml != null)
				{
					// The target box ID is taken from the first ZakonnaSrazkaZeMzdy record with
					// code "SP". If none is found, the message in the else branch is shown.
					string idDatoveSchranky = (from x in this.DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>() where x.Kod == "SP" select x.IDDatoveSchranky).FirstOrDefault();
					if (idDatoveSchranky != null)
					{
						SupervisorCore.ShowWaitWindow("Odesílám dotaz na dávku", null);
						Byte[] dokument;
						// The XML is written into memory to get its bytes, because the send call
						// takes the attachments as byte arrays paired by index with the file
						// names.
						using (MemoryStream ms = new MemoryStream())
						{
							xml.Save(ms);
							dokument = ms.ToByteArray();
						}
						List<byte[]> documents = new List<byte[]>() { dokument };
						List<string> fileNames = new List<string>() { fileName };
						bool isOk = await BLKomunikaceMzdy.PosliDatovouZpravu(idDatoveSchranky, caption, fileNames, documents);
						if (isOk)
						{
							SupervisorCore.ShowDialogMessage("Dotaz odeslán.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
						}
						else
						{
							SupervisorCore.ShowDialogMessage("Dotaz nebyla odeslán.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
						}
					}
					else
					{
						SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					}
				}
				else
				{
					SupervisorCore.ShowDialogMessage("XML soubor nevygenerován.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				}

			}
			catch (Exception exc)
			{
				SupervisorCore.ShowException(exc);
			}
			finally
			{
				SupervisorCore.HideWaitForm();
			}
		}

		/// <summary>
		/// Runs after the lookup has loaded its data, so that assigning Data can select an existing
		/// Zamestnanec. The employee is fetched by key from the dialog's session.
		/// </summary>
		private void ZamestnanecHledacek_AfterLoaded(object sender, EventArgs e)
		{
			if (OidZamestnance != 0)
			{
				Zamestnanec zam = this.DataSpace.Session.GetObjectByKey<Zamestnanec>(OidZamestnance);
				var testOid = (from x in this.DataSpace.Session.Query<VREPZprava>() where x.Poznamka.Contains(IdentifikatorDavky) select x.CorrelationID).FirstOrDefault();

				if (zam != null)
				{
					VybranyZamestnanec = zam;
					ZamestnanecHledacek.Data = VybranyZamestnanec;
					ZamestnanecHledacek.Update();
				}
			}
		}

		/// <summary>
		/// Lets the user pick an export folder. The choice is stored under koduloziste in a
		/// separate session, and the record is created on first use, so Init shows the same folder
		/// the next time.
		/// </summary>
		private void NazevSouboru_LinkOpened(object sender, EventArgs e)
		{
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
			{
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
				{
					NazevSouboru.Data = folderBrowserDialog.SelectedPath;
					using (Session session = SupervisorCore.GetSession())
					{
						CestaKSouboru cestaKSouboru = session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();
						if (cestaKSouboru == null)
						{
							cestaKSouboru = new CestaKSouboru(session) { Kod = koduloziste };
						}
						cestaKSouboru.Cesta = folderBrowserDialog.SelectedPath;
						cestaKSouboru.Save();
					}
				}
			}
		}

		private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
		{
		}

		/// <summary>
		/// Keeps ZamestnanecCislo in step with the lookup. Clearing the lookup or picking a
		/// non-employee resets it to 0.
		/// </summary>
		private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
		{
			Zamestnanec zamestnanec = this.ZamestnanecHledacek.Data as Zamestnanec;
			if (zamestnanec != null)
			{
				ZamestnanecCislo = zamestnanec.OsobniCislo;
			}
			else
			{
				ZamestnanecCislo = 0;
			}
		}

        /// <summary>
        /// Together with CheckBoxInterval_DataChanged this keeps the two boxes opposite to each
        /// other. Only the checked branch enables and disables fields, so unchecking one box relies
        /// on the other box's handler to switch the fields.
        /// </summary>
        private void CheckBoxIdentifikator_DataChanged(object sender, EventArgs e)
		{
			if (this.CheckBoxIdentifikator.Checked)
			{
				this.CheckBoxInterval.Checked = false;
				this.Identifikator.Enabled = true;
				this.ZamestnanecHledacek.Enabled = true;
				this.DatumOd.Enabled = false;
				this.DatumDo.Enabled = false;
			}
			else
			{
				this.CheckBoxInterval.Checked = true;
			}
        }

        /// <summary>
        /// The mirror of CheckBoxIdentifikator_DataChanged. Checking it enables the date range and
        /// disables the identifier and lookup.
        /// </summary>
        private void CheckBoxInterval_DataChanged(object sender, EventArgs e)
		{
			if (this.CheckBoxInterval.Checked)
			{
				this.CheckBoxIdentifikator.Checked = false;
				this.Identifikator.Enabled = false;
				this.ZamestnanecHledacek.Enabled = false;
				this.DatumOd.Enabled = true;
				this.DatumDo.Enabled = true;
			}
			else
			{
				this.CheckBoxIdentifikator.Checked = true;
			}
        }

        /// <summary>
        /// Re-applies the starting mode after the dialog is shown, so the check box handlers run
        /// against the finished controls.
        /// </summary>
        public override void AfterShown()
		{			
			this.CheckBoxIdentifikator.Checked = this.DotazNaDavku;
			this.CheckBoxIdentifikator.Update();
		}

        public override IList DejData()
		{
			return null;
		}

		/// <summary>
		/// Hands the XML to BLKomunikaceMzdy.OdesliVREPZpravu with a caption, then closes the
		/// dialog. It closes even when generation returned null, but not after the bad-interval
		/// return.
		/// </summary>
		private async void ButtonOdesli_Clicked(object sender, EventArgs e)
		{
			XmlDocument xml = VygenerujXML();
			string caption = string.Empty;
			if (CheckBoxIdentifikator.Checked)
			{
				caption = "Dotaz na eDavku " + Identifikator.Data?.ToString() + " - " + ZamestnanecPrijmeni;
			}
			else
			{
				var dateOd = DatumOd.Data as DateTime? ?? DateTime.MinValue;
				var dateDo = DatumDo.Data as DateTime? ?? DateTime.MinValue;

				if (dateOd != DateTime.MinValue && dateDo != DateTime.MinValue)
				{
					caption = "Dotaz na období " + UpravDatumProXML(dateOd) + " - " + UpravDatumProXML(dateDo);
				}
				else
				{
					SupervisorCore.ShowDialogMessage("Špatný interval období pro dotaz.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return;
				}
			}

			if (xml != null)
			{
				await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.DZNP, null, xml, null, caption);
			}
			base.Close(true, false);
			base.Close(true, false);
		}

		/// <summary>
		/// Writes the XML file into the configured folder. Both checks run before VygenerujXML, so
		/// no messages about headers or the certificate appear when no folder is set.
		/// </summary>
		private void ButtonExportXML_Clicked(object sender, EventArgs e)
		{
			string folderPath = this.NazevSouboru.Data?.ToString();
			if (string.IsNullOrEmpty(folderPath))
			{
				SupervisorCore.ShowDialogMessage("Adresář pro uložení XML není zadán.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				return;
			}
			if (!Directory.Exists(folderPath))
			{
				SupervisorCore.ShowDialogMessage("Adresář pro uložení XML souborů neexistuje.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				return;
			}

			string fileName = string.Empty;
			XmlDocument xml = VygenerujXML();
			if (xml != null)
			{
				if (CheckBoxIdentifikator.Checked)
				{
					// The file name follows the same caption pattern as the send buttons.
					// XmlDocument.Save replaces any file of the same name.
					fileName = folderPath + "\\" + "Dotaz na eDavku " + Identifikator.Data.ToString() + " - " + ZamestnanecPrijmeni + ".xml";
				}
				else
				{
					fileName = folderPath + "\\" + "Dotaz na období " + UpravDatumProXML((DateTime)DatumOd.Data) + " - " + UpravDatumProXML((DateTime)DatumDo.Data) + ".xml";
				}
				xml.Save(fileName);
				SupervisorCore.ShowDialogMessage("Soubor uložen do adresáře " + folderPath, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
			}
		}

		/// <summary>
		/// Builds the query in a fixed order: header VS, an optional interval block, an optional
		/// identifier block, then the base64 certificate. It returns null after showing a message
		/// whenever a required input is missing.
		/// </summary>
		private XmlDocument VygenerujXML()
		{
			string DintervalOD = UpravDatumProXML((DateTime)this.DatumOd.Data);
			string DintervalDO = UpravDatumProXML((DateTime)this.DatumDo.Data);

			#region načtení zadaných hlavičkových udajů

			using (DatovyProstor dp = new DatovyProstor<HlavickaHlaseniMzdy>())
			{
				var hlavicka = from p in dp.Session.Query<HlavickaHlaseniMzdy>()
							   select p;

				// The whole table is read into a list, and its last element is taken as the
				// current header.
				HlavickoveUdaje = hlavicka.ToList().LastOrDefault();

				var seznamHlavicek = hlavicka.ToList();
			}
			if (HlavickoveUdaje == null)
			{
				SupervisorCore.ShowDialogMessage("Nejsou zadány hlavičkové údaje", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				return null;
			}
			string vs = HlavickoveUdaje.VariabilniSymbolSP;

			#endregion načtení zadaných hlavičkových udajů

			#region načtení certifikatu k podpisu

			// Holds the certificate description that is configured under its own CestaKSouboru
			// code. It is matched as a substring of a text built for each certificate in the
			// store.
			string derAnna = string.Empty;
			using (Session session = SupervisorCore.GetSession())
			{
				CestaKSouboru cestaKSouboru = session.Query<CestaKSouboru>().Where(x => x.Kod == "komunikaceKomercniCertifikatPrivatni").FirstOrDefault();
				derAnna = cestaKSouboru?.Cesta;
			}
			X509Certificate2 certifikat = null;
			// The constructor opens the current user's personal store. It is opened only when a
			// description is configured, and the certificate list is copied out before the store
			// is closed.
			X509Store certStore = new X509Store(StoreLocation.CurrentUser);
			if (!string.IsNullOrEmpty(derAnna))
			{
				certStore.Open(OpenFlags.ReadOnly);
				X509Certificate2Collection certCollection = certStore.Certificates;
				certStore.Close();
				foreach (X509Certificate2 cert1 in certCollection)
				{
					string[] issuerInfo = cert1.Issuer.Split(',');
					string[] subjInfo = cert1.Subject.Split(',');
					// For an issuer such as "CN=Root CA, O=Org", the first comma part containing
					// "CN" gives "Root CA" after the '='. Without such a part, the whole issuer
					// string is used.
					string issuerName = issuerInfo.Where(x => x.Contains("CN")).FirstOrDefault()?.Split('=')[1] ?? cert1.Issuer;
					string subjectName = subjInfo.Where(x => x.Contains("CN")).FirstOrDefault()?.Split('=')[1] ?? cert1.Subject;
					string platnostCert = cert1.NotAfter.ToString();

					string sigCertSubj = subjectName + ", " + issuerName + ", platnost do: " + platnostCert;
					if (sigCertSubj.Contains(derAnna))
					{
						certifikat = cert1;
						break;
					}
				}
			}

			if (certifikat == null)
			{
				SupervisorCore.ShowDialogMessage("Nenalezen certifikát pro šifrování", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
				return null;
			}
			// Only the public certificate is exported, since X509ContentType.Cert carries no
			// private key, and it is base64-encoded for the element text.
			string veskrSifrovaciCertifikat = Convert.ToBase64String(certifikat.Export(X509ContentType.Cert));

			#endregion načtení certifikatu k podpisu

			XNamespace ns;
			ns = "http://schemas.cssz.cz/nem/DZNP/2025";

			XDocument xml = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new object[] { });
			xml.Add(new XElement(ns + "DZNP", new XAttribute("verze", "2025.0")));
			XElement na = xml.Root;

			na.Add(new XElement(ns + "Zamestnavatel"));
			// Each freshly added element is looked up again by local name, so the elements added
			// at the root stay unique.
			xml.Descendants().Where(p => p.Name.LocalName == "Zamestnavatel").FirstOrDefault().Add(new XElement(ns + "VS", vs));

			#region Dotaz na období

			// Both mode blocks are checked independently, and the check box handlers keep just one
			// of them checked.
			if (this.CheckBoxInterval.Checked)
			{
				na.Add(new XElement(ns + "VratDzNpZaObdobi"));
				xml.Descendants().Where(p => p.Name.LocalName == "VratDzNpZaObdobi").FirstOrDefault().Add(new XElement(ns + "ObdobiZmen"));

				XElement ds = xml.Descendants().Where(p => p.Name.LocalName == "ObdobiZmen").FirstOrDefault();
				ds.Add(new XElement(ns + "DatumOd", DintervalOD));
				ds.Add(new XElement(ns + "DatumDo", DintervalDO));
			}

			#endregion Dotaz na období

			#region žádost podle čísla dávky

			if (this.CheckBoxIdentifikator.Checked)
			{
				if (this.ZamestnanecCislo == 0)
				{
					SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return null;
				}
				if (string.IsNullOrEmpty(Identifikator.Data?.ToString()))
				{
					SupervisorCore.ShowDialogMessage("Není zadán identifikátor dávky", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
					return null;
				}

				using (DatovyProstor dp = new DatovyProstor<ZamestnanecNemocenska>())
				{
					// The record is matched by the selected employee's personal number and by
					// Listek equal to the entered identifier.
					ZamestnanecNemocenska nemocenska = (from zn in dp.Session.Query<ZamestnanecNemocenska>() where zn.Zamestnanec.OsobniCislo == ZamestnanecCislo && zn.Listek == Identifikator.Data.ToString() select zn).FirstOrDefault();
					if (nemocenska != null)
					{
						// Cared-for person data is copied only for this benefit kind. For other
						// kinds, the person is the employee the benefit belongs to.
						if (nemocenska.DruhDavky == DruhNemocenskeDavkyEnum.SPRODZETKU)
						{
							ZamestnanecJmeno = nemocenska.OsetrovanaOsobaJmenoOSE;
							ZamestnanecPrijmeni = nemocenska.OsetrovanaOsobaPrijmeniOSE;
							ZamestnanecEvidCislo = nemocenska.OsetrovanaOsobaRodneCisloOSE;
							ZamestnanecDatumNarozeni = nemocenska.OsetrovanaOsobaDatumNarozeniOSE.HasValue ? nemocenska.OsetrovanaOsobaDatumNarozeniOSE.Value : DateTime.MinValue;
						}
						else
						{
							ZamestnanecJmeno = nemocenska.Zamestnanec.Osoba?.Jmeno;
							ZamestnanecPrijmeni = nemocenska.Zamestnanec.Prijmeni;
							ZamestnanecEvidCislo = nemocenska.Zamestnanec.RodneCislo;
							ZamestnanecDatumNarozeni = nemocenska.Zamestnanec.DatumNarozeni.HasValue ? nemocenska.Zamestnanec.DatumNarozeni.Value : DateTime.MinValue;
						}
					}
					else
					{
						SupervisorCore.ShowDialogMessage("Není zadána ošetřovaná osoba", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
						return null;
					}
				}

				na.Add(new XElement(ns + "VratDzNpDleCislaRozhodnuti"));
				xml.Descendants().Where(p => p.Name.LocalName == "VratDzNpDleCislaRozhodnuti").FirstOrDefault().Add(new XElement(ns + "DzNpDleCislaRozhodnuti"));

				XElement z = xml.Descendants().Where(p => p.Name.LocalName == "DzNpDleCislaRozhodnuti").FirstOrDefault();
				z.Add(new XElement(ns + "CisloRozhodnuti", Identifikator.Data.ToString()));
				z.Add(new XElement(ns + "Osoba"));

				XElement os = xml.Descendants().Where(p => p.Name.LocalName == "Osoba").FirstOrDefault();
				// The birth number is sent without its slash. Without one, both the surname and
				// the birth date become required.
				if (!string.IsNullOrEmpty(ZamestnanecEvidCislo))
				{
					os.Add(new XElement(ns + "RodneCislo", ZamestnanecEvidCislo.Replace("/", "")));
				}
				else
				{
					if (string.IsNullOrEmpty(ZamestnanecPrijmeni) || ZamestnanecDatumNarozeni == DateTime.MinValue)
					{
						SupervisorCore.ShowDialogMessage("Neúplné informace o zaměstnanci", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
						return null;
					}
					os.Add(new XElement(ns + "Prijmeni", ZamestnanecPrijmeni));
					os.Add(new XElement(ns + "DatumNarozeni", UpravDatumProXML(ZamestnanecDatumNarozeni)));
				}

				// Fixed value "1" for the VracetZmeny flag.
				z.Add(new XElement(ns + "VracetZmeny", "1"));
			}

			#endregion žádost podle čísla dávky

			na.Add(new XElement(ns + "SifrovaciCertifikat", veskrSifrovaciCertifikat));

			return BLKomunikaceMzdy.ToXmlDocument(xml);
		}

		/// <summary>
		/// Pads month and day to two digits: month 3 gives "-03" and day 14 gives "-14", so the
		/// result is a year-month-day string.
		/// </summary>
		private string UpravDatumProXML(DateTime datum)
		{
			return datum.Year.ToString() + (datum.Month < 10 ? "-0" : "-") + datum.Month.ToString() + (datum.Day < 10 ? "-0" : "-") + datum.Day.ToString();
		}

		public override String GetCaption()
		{
			return "Odeslání dotazu na eDávku";
		}

        public override string SerializationType
		{
			get
			{
				// GetType returns the runtime class, so a derived dialog gets its own name here.
				return base.GetType().Name;
			}
		}

		/// <summary>
		/// Pairs the criteria description with the current time.
		/// </summary>
		public override object DejObjektPopisu()
		{
			return new { popis = DejPopisCriteria(), cas = DateTime.Now };
		}
	}
}
