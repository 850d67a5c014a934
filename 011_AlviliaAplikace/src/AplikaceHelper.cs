/*
 * Wires application-wide hooks at startup and keeps a case-insensitive registry of Akce types
 * found by reflection. It post-processes PDF streams by signing them with a certificate found by
 * serial number, encrypting them, stamping an image on the first page and attaching an ISDOC
 * export; each step returns a new MemoryStream. It also opens, downloads and uploads files and
 * whole folder trees into Slozka/Soubor records, and sends a record as a PDF e-mail. Program
 * settings are loaded from and saved to Serializace records through the static
 * NastaveniProgramuObsolote and the Serializace cache. Start has to run before types are scanned,
 * because it subscribes the handler that fills Akce.
 */
using DevExpress.Pdf;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using static Torravio.Framework.SupervisorCore;
using System.IO;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public static class AplikaceHelper
{

    /// <summary>
    /// Holds the settings that NactiNastaveniProgramu last loaded. UlozitPodnikoveNastaveniProgramu
    /// saves it when it is given no argument.
    /// </summary>
    [Obsolete]
    public static NastaveniProgramu NastaveniProgramuObsolote;

    /// <summary>
    /// Backing field for NastaveniUzivatele, which fills it lazily after a user has logged in.
    /// </summary>
    static NastaveniVzhleduWinforms? _nastaveniUzivatele;

	public static void Start()
    {
		DevExpress.XtraReports.Native.ReportingSettings.TreatLineWidthAsPixels = false;
        ChovaniAplikace.Chovani = new ChovaniAplikace();
		SupervisorKlasikCore.NeCOREAssemby = typeof(AplikaceHelper).Assembly;
        AplikaceHelperCore.Implementace = new AplikaceHelperCoreImplementace();
		// Types read before this subscription are not seen by the handler. Calling Start twice
		// adds the handler twice, which is harmless because the handler skips names it has already
		// registered.
		TypeReadByReflection += SuperVisor_TypeReadByReflection;
	}

	/// <summary>
	/// Runs for each type the supervisor reads by reflection. A concrete Akce subclass is
	/// registered only when it carries AXProxyAttribute. The key is the attribute's Name, or
	/// GetLocalName() when that Name is blank or whitespace.
	/// </summary>
	static void SuperVisor_TypeReadByReflection(Type type)
	{
		if (!type.IsAbstract && typeof(Akce).IsAssignableFrom(type))
		{
			AXProxyAttribute proxyAtt = AXExtensionsCore.GetCustomAttribute<AXProxyAttribute>(type);
			if (proxyAtt != null)
			{
				string nazev = proxyAtt.Name;
				if (string.IsNullOrWhiteSpace(nazev))
				{
					nazev = type.GetLocalName();
				}
				// The first type under a name wins and later ones are ignored. The dictionary
				// ignores case, so "Tisk" and "tisk" are the same key.
				if (!Akce.ContainsKey(nazev))
				{
					Akce.Add(nazev, type);
				}
			}
		}
	}

	public static AXReport? DejReport(this DatovyObjekt data, string? nazevsestavy = null)
	{
		// ChovaniAplikace.Chovani is set in Start, so reports resolve through the behaviour
		// installed there.
		return ChovaniAplikace.DejReport(data, nazevsestavy);
	}

	/// <summary>
	/// Signs with the logged-in user's certificate. It returns a new MemoryStream holding the
	/// signed PDF, or the input stream unchanged when no certificate with a private key matches.
	/// The input stream is read but not disposed here.
	/// </summary>
	public static Stream PodepisPdf(Stream stream, bool showWarning = false)
	{
		{
			Uzivatel uzivatel = Uzivatel.PrihlasenehyUzivatel;
			X509Certificate2? cert = ((Uzivatel)uzivatel).DejCertifikatPodpisu();

			if (cert != null)
			{
				//vytvořen byl PdfDocumentProcessor a je načten do něj PDF stream
				PdfDocumentProcessor pdfDocumentProcessor = new PdfDocumentProcessor();
				pdfDocumentProcessor.LoadDocument(stream);

				stream = new MemoryStream();

				// The licence owner's company supplies the signature's contact e-mail, location
				// and name.
				Firma firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;

				//a zde nám vznikne nově podepsané PDF
				pdfDocumentProcessor.SaveDocument(stream, new PdfSaveOptions()
				{
					Signature = new PdfSignature(cert)
					{
						ContactInfo = firmaMajitele.VychoziEmail?.Email,
						Location = firmaMajitele?.Sidlo.Obec,
						Name = firmaMajitele.Nazev,
						Reason = "Elektronické vystavení dokladu"
					}
				});
			}
			else if (showWarning)
			{
				// This runs only when showWarning is true; otherwise a missing certificate
				// silently returns the unsigned stream.
				SupervisorCore.LogEvent("Nenalezen certifikat", uzivatel.ElektronickyPodpisSN, LogSeverityEnum.BasicInfo);
				SupervisorCore.ShowDialogMessage("Nenalezen certifikat s číslem " + uzivatel.ElektronickyPodpisSN);
			}
		}

		return stream;
	}

	/// <summary>
	/// Same signing as the overload above, but it reports the outcome through the return value and
	/// always warns the user when no certificate is found. On failure result is the original
	/// stream.
	/// </summary>
	public static bool PodepisPdf(Stream stream, out Stream result)
	{
		{
			Uzivatel uzivatel = Uzivatel.PrihlasenehyUzivatel;
			X509Certificate2? cert = ((Uzivatel)uzivatel).DejCertifikatPodpisu();

			if (cert != null)
			{
				//vytvořen byl PdfDocumentProcessor a je načten do něj PDF stream
				PdfDocumentProcessor pdfDocumentProcessor = new PdfDocumentProcessor();
                pdfDocumentProcessor.LoadDocument(stream);

				stream = new MemoryStream();

				Firma firmaMajitele = SupervisorKlasikCore.FirmaMajiteleLicence;

				//a zde nám vznikne nově podepsané PDF
				pdfDocumentProcessor.SaveDocument(stream, new PdfSaveOptions()
				{
					Signature = new PdfSignature(cert)
					{
						ContactInfo = firmaMajitele.VychoziEmail?.Email,
						Location = firmaMajitele?.Sidlo.Obec,
						Name = firmaMajitele.Nazev,
						Reason = "Elektronické vystavení dokladu"
					}
				});

				result = stream;
				return true;
			}
			else
			{
				SupervisorCore.LogEvent("Nenalezen certifikat", uzivatel.ElektronickyPodpisSN, LogSeverityEnum.BasicInfo);
				SupervisorCore.ShowDialogMessage("Nenalezen certifikat s číslem " + uzivatel.ElektronickyPodpisSN);
			}
		}

		result = stream;
		return false;
	}

    /// <summary>
    /// Sets the owner and the user password to the same value, so one password both opens the
    /// document and unlocks its permissions. It returns a new MemoryStream and does not dispose the
    /// input.
    /// </summary>
    public static Stream ZaheslujPdf(Stream stream, string password)
    {
        PdfDocumentProcessor prosor = new PdfDocumentProcessor();

		PdfSaveOptions options = new PdfSaveOptions();

		options.EncryptionOptions = new PdfEncryptionOptions()
        {
            OwnerPasswordString = password,
            UserPasswordString = password
        };

		prosor.LoadDocument(stream);

		stream = new MemoryStream();
		prosor.SaveDocument(stream, options);

		return stream;
    }

    /// <summary>
    /// Downloads the image through AzureDokumenty and draws it as a square whose side is 8% of the
    /// crop box's shorter side. For a 595 × 842 point page that is min(47.6, 67.36) = 47.6 points.
    /// </summary>
    public static Stream AddWatermark(Stream stream)
    {
        AzureDokumenty azure = new AzureDokumenty();
        using (PdfDocumentProcessor prosor = new PdfDocumentProcessor())
        {
            prosor.LoadDocument(stream);
            using (Stream watermarkStream = azure.StahniSouborBase("https://documents.example/staspo/signature.png"))
            {
                // Only the first page gets the image.
                foreach (PdfPage page in prosor.Document.Pages)
                {
                    // The side uses the shorter side of the crop box, so the image stays square on
                    // landscape and portrait pages alike.
                    float small = (float)Math.Min(page.CropBox.Width * 0.08, page.CropBox.Height * 0.08);

                    // Create graphic
                    using (PdfGraphics graph = prosor.CreateGraphics())
                    {
                        RectangleF imageRect = RectangleF.FromLTRB(0, 0, small, small);

                        int margin = 0;

                        // For Rotate values 90, 180 and 270, the drawing is rotated back and
                        // shifted by the crop box size so the image is placed relative to the page
                        // as it is displayed. Any other Rotate value draws with no transform.
                        if (page.Rotate == 90)
                        {
	                        graph.RotateTransform(-page.Rotate);
	                        graph.TranslateTransform(-(float)page.CropBox.Height, 0);
                        }
                        else if (page.Rotate == 180)
                        {
	                        graph.RotateTransform(-page.Rotate);
	                        graph.TranslateTransform((float)-page.CropBox.Width, -(float)page.CropBox.Height);
                        }
                        else if (page.Rotate == 270)
                        {
	                        graph.RotateTransform(-page.Rotate);
	                        graph.TranslateTransform(0f, -(float)page.CropBox.Width);
                        }

                        // With margin at zero this translation has no effect; a positive value
                        // moves the image inward along both axes.
                        graph.TranslateTransform(Convert.ToSingle(margin), Convert.ToSingle(margin));

                        graph.DrawImage(watermarkStream, imageRect);

                        // Add a graphics content on the foreground.
                        graph.AddToPageForeground(page, 72, 72);
                        break;
                    }
                }

            }

            // The document is saved while the processor is still alive, before the using block
            // disposes it.
            MemoryStream result = new MemoryStream();
            prosor.SaveDocument(result);
            return result;
        }
    }

    /// <summary>
    /// Resolves a VerzeSouboru from ds. ds may itself be a version, or a Soubor given directly or
    /// loaded through the session, whose AktualniVerze is then used. Anything else, or a null ds,
    /// opens nothing.
    /// </summary>
    public static async Task Otevrit(IAXDataDescription ds, bool odeslat = false)
    {
        using Session s = SupervisorCore.GetSession();

        VerzeSouboru? vs = null;

		if (ds is VerzeSouboru)
		{
			vs = (VerzeSouboru)ds;
		}

		// When ds describes a Soubor, its current version replaces any version taken from the
		// check above.
		if (ds != null && ds.DataType == typeof(Soubor))
		{
			Soubor? soubor;
			if (ds is Soubor)
			{
				soubor = (Soubor)ds;
			}
			else
			{
				soubor = ds.GetDataObject(s) as Soubor;
            }

			if (soubor != null)
			{
				vs = soubor.AktualniVerze;
			}
		}

        if (vs != null)
        {
            // Reads a value from the current user's Shell Folders registry key, with an empty
            // string as the default, and passes it to OtevriSoubor as the folder.
            string folder = Microsoft.Win32.Registry.GetValue(
		            "HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders",
		            "{374DE290-123F-4565-9164-39C4925E467B}",
		            string.Empty).ToString();

            await DokumentyHelper.OtevriSoubor(vs, odeslat, folder);
        }
    }

	/// <summary>
	/// A null objekt gives null. Otherwise the new record is typed by the object's
	/// SerializationType.
	/// </summary>
	public static Serializace? DejNovouSerializaciObjektu(string? nazev, string? varianta, IAXPersistentSerializable objekt, bool systemova = false, Session session = null)
	{
		if (objekt != null)
		{
			return Serializace.DejNovouSerializaciObjektu(nazev, objekt.SerializationType, varianta, systemova, session);
		}

		return null;
	}

    public static async Task VyeportovatDoEshopu(this Produkt p)
    {
        // Exports just this one product, identified by its Oid.
        await ExportProduktu.ExportProduktuNaEshop(new int[] { p.Oid });
    }

	/// <summary>
	/// Hides the wait form before showing the modal folder picker. Items whose DataType is not
	/// Soubor, such as folders, are skipped, as are files that have no current version.
	/// </summary>
	public static void Stahnout(params IAXDataDescription?[] souboryNeboSlozky)
	{
        FolderBrowserDialog fbd = new FolderBrowserDialog();
        SupervisorCore.HideWaitForm();
        if (fbd.ShowDialog() == DialogResult.OK)
        {
            DirectoryInfo slozka = new DirectoryInfo(fbd.SelectedPath);
            using Session s = SupervisorCore.GetSession();

			foreach (IAXDataDescription? ds in souboryNeboSlozky)
            {
                if (ds.DataType == typeof(Soubor))
                {
                    Soubor? soubor;
                    if (ds is Soubor)
                    {
                        soubor = (Soubor)ds;
                    }
                    else
                    {
                        soubor = ds.GetDataObject(s) as Soubor;
                    }

                    VerzeSouboru? vs = soubor.AktualniVerze;

                    if (vs == null)
                    {
                        continue;
                    }

					// The user is asked about opening the downloaded file only when a single item
					// was passed; with several items the question is suppressed.
					vs.StahnoutAsync(slozka.FullName, souboryNeboSlozky.Length > 1 ? DotazatSeNaOtevreniPoStahnutiEnum.Ne : DotazatSeNaOtevreniPoStahnutiEnum.Ano);
                }
            }
		}
	}

	/// <summary>
	/// The overloads from here down all end in the serial-number lookup below, whether the serial
	/// comes from a user, from the caller or from the company settings.
	/// </summary>
	public static X509Certificate2? DejCertifikatPodpisu(this Uzivatel u)
    {
        return DejCertifikatPodpisu(u.ElektronickyPodpisSN);
    }

    public static X509Certificate2? DejCertifikatPodpisuCislo(string cisloSN)
    {
        return DejCertifikatPodpisu(cisloSN);
    }

    public static X509Certificate2? DejCertifikatPodpisuPodniku()
    {
		return DejCertifikatPodpisu(SupervisorKlasikCore.Nastaveni.CisloCerifikatuPodpisu);
    }

    /// <summary>
    /// A null or blank serial returns null without touching the stores. Only certificates with a
    /// private key can match. The comparison ignores case and trims the requested value, so " ab12
    /// " matches serial "AB12".
    /// </summary>
    public static X509Certificate2? DejCertifikatPodpisu(string? cislo)
    {
        if (!string.IsNullOrWhiteSpace(cislo))
        {
            StringBuilder info = new StringBuilder();
            foreach (X509Certificate2 cert in GetAllCertificates())
            {
                if (cert.HasPrivateKey)
                {
                    if (cert.SerialNumber?.ToUpper() == cislo?.Trim().ToUpper())
                    {
                        return cert;
                    }
                }

                // Every certificate scanned before a match is added to the log text, which is
                // written only when nothing matched.
                info.AppendLine($"{cert.FriendlyName} - {cert.Subject} - {cert.SerialNumber}"); //Loguj chceme všechny certifikaty
            }

            SupervisorCore.LogEvent("Seznam certifikatu", info.ToString());
        }
        return null;
    }

    /// <summary>
    /// Opens every StoreName in every StoreLocation read-only and collects all their certificates.
    /// A certificate present in several stores appears several times, and the lookup returns the
    /// first in this enumeration order. The stores are not closed here.
    /// </summary>
    private static List<X509Certificate2> GetAllCertificates()
    {
        var certificateList = new List<X509Certificate2>();
        foreach (StoreLocation storeLocation in Enum.GetValues(typeof(StoreLocation)))
        {
            foreach (StoreName storeName in Enum.GetValues(typeof(StoreName)))
            {
                X509Store store = new X509Store(storeName, storeLocation);
                store.Open(OpenFlags.ReadOnly);
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    certificateList.Add(cert);
                }
            }
        }
        return certificateList;
    }

    public static void OdesliJakoPdfPresSMTP(this DatovyObjekt data, string nazevsestavy = null, bool show = true)
    {
        // Unsaved records do nothing. Recipients, subject, body, sender and the PDF attachment all
        // come from the record's own methods.
        if (data.IsNew == false)
        {
			string emaily = data.DejPrijemceEmailu();

			// With show false, the e-mail is built in its own DatovyProstor and saved at once for
			// sending through the SMTP gateway. A failed save is logged and its exception
			// rethrown.
			if (!show)
            {
                using (DatovyProstor space = new DatovyProstor())
                {
                    EmailovaZprava e = new EmailovaZprava(space);
					e.Prijemci = emaily;
					e.OdeslatPresSMTPBranu = true;
                    e.Prijemci = emaily;
					e.Nazev = data.DejPredmetEmailu();
					e.Telo = data.DejTeloEmailu();
					e.TeloJeHtml = data.JeTeloEmailuHtml();
                    e.PridejVazbuNaObjekt(data);
                    e.Odesilatel = data.DejEmailOdesilatele();
                    // The attachment is named after the record's ThisString with a .pdf suffix.
                    e.PrilozSoubor(data.VytisknoutDoPdf(nazevsestavy), data.ThisString + ".pdf");

                    if (!space.Save(true))
                    {
						SupervisorCore.LogException(space.Exception);
						throw space.Exception;
                    }
                }
            
            }
            else
            {
		        // With show true, the detail form opens with a prefilled new message for the user
		        // to send. If the form is not a FormKarta<EmailovaZprava>, or Poridit returns
		        // something else, nothing is shown.
		        FormKarta<EmailovaZprava> fk = ChovaniAplikace.DejFormDetailu(null, typeof(EmailovaZprava)) as FormKarta<EmailovaZprava>;
		        if (fk?.Poridit() is EmailovaZprava e)
		        {
			        e.OdeslatPresSMTPBranu = true;
			        e.Prijemci = emaily;
			        e.Nazev = data.DejPredmetEmailu();
			        e.Telo = data.DejTeloEmailu();
			        e.TeloJeHtml = data.JeTeloEmailuHtml();
			        e.PridejVazbuNaObjekt(data);
			        e.Odesilatel = data.DejEmailOdesilatele();
			        e.PrilozSoubor(data.VytisknoutDoPdf(nazevsestavy), data.ThisString + ".pdf");
			        fk.Show();
		        }
            }
        }
    }

    public static Serializace? DejSerializaceObjektu(this IAXPersistentSerializable objekt, string? nazev, string? varianta = null)
    {
        return Serializace.DejSerializaci(objekt.SerializationType, varianta, nazev);
    }

    public static Serializace? DejSerializaciObjektu(this IAXPersistentSerializable objekt, string? varianta = null)
    {
        return Serializace.DejSerializaci(objekt.SerializationType, varianta);
    }

    public static Serializace? DejSerializaciObjektu(IAXPersistentSerializable objekt, Serializace odvozenehoOd)
    {
        // Picks the first serialization of the object's type whose Rodic has the Oid of
        // odvozenehoOd.
        return Serializace.Query(objekt.SerializationType, null).Where(x => x.Rodic.Oid == odvozenehoOd.Oid).FirstOrDefault();
    }

    public static Serializace? DejSerializaceObjektuProKoho(IAXPersistentSerializable objekt)
    {
		// Matches on Trida alone, so the first record of that class is returned whatever its
		// variant or user.
		return Serializace.Query().Where(x => x.Trida == objekt.SerializationType).FirstOrDefault();
    }

	/// <summary>
	/// Metoda jednorázového použití pro převedení serializace na novou verzi
	/// </summary>
	[GodFunction]
    public static void PrevedNaNoveSerializace()
    {
        // Runs in two passes, each committed separately. The first rewrites Trida, Varianta, Nazev
        // and Popis. The second links non-system root records to a matching system record as their
        // Rodic.
        using (Session session = GetSession())
        {
			// Loaded through a separate session, so list keeps the values from before the first
			// pass; the second pass compares against these old Typ and VRezimu values.
			List<Serializace> list = new XPQuery<Serializace>(session).ToList();

			using (DatovyProstor space = new DatovyProstor())
			{
				foreach (Serializace os in list)
				{
					Serializace nova = space.Query<Serializace>().FirstOrDefault(x => x.Oid == os.Oid);

					// The "sestava" type maps to the report class name from FormSestava; every
					// other Typ is copied into Trida as it is.
					if (nova.Typ == "sestava")
                    {
						nova.Trida = FormSestava.tridaReportu;
					}
					else
					{
						nova.Trida = nova.Typ;
					}

					// A "tisk" record with no ProKoho moves VRezimu into Varianta. Otherwise a
					// non-null VRezimu becomes the Nazev, the old Nazev is kept in Popis, and
					// ProKoho becomes Varianta.
					if (nova.Trida == "tisk" && nova.ProKoho == null)
                    {
						nova.Varianta = nova.VRezimu;
					}
					else
					{
						if (nova.VRezimu != null)
						{
							nova.Popis = nova.Nazev;
							nova.Nazev = nova.VRezimu;
						}

						nova.Varianta = nova.ProKoho;
					}
				}

				space.CommitChanges();
			}

			List<Serializace> rozdelene = list.Where(x => x.Rodic == null && x.Systemove == false).ToList();

			using (DatovyProstor space = new DatovyProstor())
			{
				foreach (Serializace os in rozdelene)
				{
					Serializace nova = space.Query<Serializace>().FirstOrDefault(x => x.Oid == os.Oid);

					// The parent is a system record of the same Typ whose old VRezimu equals this
					// record's newly set Varianta.
					var seriSys = list.FirstOrDefault(x => x.Typ == nova.Typ && x.VRezimu == nova.Varianta && x.Systemove == true);

					if (seriSys != null)
					{
						nova.Rodic = space.Query<Serializace>().FirstOrDefault(x => x.Oid == seriSys.Oid);
					}
				}

				space.CommitChanges();
			}
		}
    }

	/// <summary>
	/// Returns a new PDF stream with the invoice's ISDOC file attached. It returns null when the
	/// invoice has no subject, the subject opts out, the export fails or yields no file path, or
	/// any exception occurs; exceptions are logged with their message. Callers have to keep the
	/// original stream when null comes back.
	/// </summary>
	public static Stream? PrilozIsdoc(Stream stream, FakturaVystavena fv)
	{
		try
		{
			if (fv.Subjekt != null && fv.Subjekt.OdesilatFVBezISDOC == false)
			{
				X509Certificate2? cert = DejCertifikatPodpisu(Uzivatel.PrihlasenehyUzivatel);
				// The logged-in user's certificate, which may be null, is passed to the export.
				if (ISDOC.ExportFaktury(fv.Oid, out string? volbaSouboru, cert, fv.Cislo.ToString(), fv: fv) == true)
				{
					if (volbaSouboru != null)
					{
						PdfDocumentProcessor prosor = new PdfDocumentProcessor();

						prosor.LoadDocument(stream);

						prosor.AttachFile(new PdfFileAttachment()
						{
							CreationDate = DateTime.Now,
							Description = "ISDOC soubor " + fv.Cislo.ToString() + ".isdoc",
							FileName = fv.Cislo.ToString() + ".isdoc",
							Data = File.ReadAllBytes(volbaSouboru)
						});

						MemoryStream result = new MemoryStream();
						prosor.SaveDocument(result);
						return result;
					}
				}
			}
		}
		catch (Exception e)
		{
			SupervisorCore.LogEvent($"ISDOC přiložení souboru pro fakturu {fv.Cislo} se nezdařilo.", e.Message);
		}

		return null;
	}

	/// <summary>
	/// Metoda jednorázového použití pro převedení na nový jmenný prostor
	/// </summary>
	[GodFunction]
	public static void PrevedNaNoveSerializaceCore()
	{
		// Maps Trida and Varianta of every serialization through GetNewName and commits all the
		// changes together.
		using (Session session = GetSession())
		{
			List<Serializace> list = new XPQuery<Serializace>(session).ToList();

			using (DatovyProstor space = new DatovyProstor())
			{
				foreach (Serializace os in list)
				{
					Serializace item = space.Query<Serializace>().FirstOrDefault(x => x.Oid == os.Oid);

					item.Trida = SupervisorCore.GetNewName(item.Trida);
					item.Varianta = SupervisorCore.GetNewName(item.Varianta);
				}

				space.CommitChanges();
			}
		}
	}

	/// <summary>
	/// Packs the components with alpha 255. For example, (255, 0, 0) gives 0xFFFF0000, which is
	/// -65536. Color.FromArgb throws for components outside 0–255.
	/// </summary>
	public static int? FromArgb(int red, int green, int blue)
	{
		return Color.FromArgb(red, green, blue).ToArgb();
	}

	/// <summary>
	/// Looks in the cache for the logged-in user's settings record. If there is none, it creates
	/// one marked as default, parents it to the company record, adds it to the cache and saves it.
	/// </summary>
	public static Serializace? DejUzivatelskeNastaveni()
	{
		Serializace.InicializaceSerializaci();
		Serializace? serializace = Serializace.CacheSerializaci.Where(x => x.Trida == NastaveniBase.TypSerializace && x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele).FirstOrDefault();
        if(serializace == null)
        {
			Serializace.ZacniSledovatZmeny();
			serializace = Serializace.DejNovouSerializaciObjektu("Uživatelské nastavení", NastaveniBase.TypSerializace);
			serializace.Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(serializace.Session);
			serializace.Vychozi = true;
			// This may itself create the company record. That record then reaches the database
			// through the Ulozit call below.
			serializace.Rodic = DejPodnikoveNastaveni();

			Serializace.CacheSerializaci.Add(serializace);

			Serializace.Ulozit(true);
		}
        return serializace;
	}

	/// <summary>
	/// The company record is the settings record with no Uzivatel. A missing one is created and
	/// cached but not saved here.
	/// </summary>
	public static Serializace DejPodnikoveNastaveni()
	{
		Serializace.InicializaceSerializaci();
		Serializace? serializace = Serializace.CacheSerializaci.Where(x => x.Trida == NastaveniBase.TypSerializace && x.Uzivatel == null).FirstOrDefault();
		if (serializace == null)
		{
			serializace = Serializace.DejNovouSerializaciObjektu("Podnikové nastavení", NastaveniBase.TypSerializace);

			Serializace.CacheSerializaci.Add(serializace);
		}
		return serializace;
	}

	/// <summary>
	/// Loads the company or user settings into NastaveniProgramuObsolote. It then copies the
	/// Podnik, Data, Cesty and Chovani sections into a fresh NastaveniAplikace and hands that to
	/// the supervisor.
	/// </summary>
	public static void NactiNastaveniProgramu(bool vzhled = true, bool podnikove = false)
    {
	    NastaveniVzhledu.PovolitMenitVizualniPodobuProgramu = vzhled;

		Serializace? serializaceNastaveni = podnikove ? DejPodnikoveNastaveni() : DejUzivatelskeNastaveni();

        if (serializaceNastaveni != null)
        {
            NastaveniProgramuObsolote = new NastaveniProgramu();
            NastaveniProgramuObsolote.XMLSerialization = serializaceNastaveni.XmlSerialization;
            NastaveniProgramuObsolote.Load();
        }

		// When no serialization was found, the NastaveniProgramuObsolote from an earlier call is
		// used here.
		SupervisorKlasikCore.ProstrediUzivatele.IcoMajiteleLicence = NastaveniProgramuObsolote.Podnik.IcoMajiteleLicence;

		NastaveniAplikace nastaveniNove = new NastaveniAplikace();

        // The sections are copied in this order, so a property name found in several sections ends
        // up with the value from the last one.
        NastavNoveParametry(NastaveniProgramuObsolote.Podnik, nastaveniNove);
        NastavNoveParametry(NastaveniProgramuObsolote.Data, nastaveniNove);
        NastavNoveParametry(NastaveniProgramuObsolote.Cesty, nastaveniNove);
        NastavNoveParametry(NastaveniProgramuObsolote.Chovani, nastaveniNove);

        SupervisorKlasikCore.NahratNastaveniAplikace(nastaveniNove);
    }

    /// <summary>
    /// Copies each public property of the source into a writable property of the same name on the
    /// target. Names with no counterpart are skipped, and a value of an incompatible type makes
    /// SetValue throw.
    /// </summary>
    private static void NastavNoveParametry(NastaveniBase podnik, NastaveniAplikace cil)
    {
        foreach (PropertyInfo pi in podnik.GetType().GetProperties())
        {
            PropertyInfo ciloVlastnost = cil.GetType().GetProperty(pi.Name);
            if (ciloVlastnost != null && ciloVlastnost.CanWrite)
            {
                ciloVlastnost.SetValue(cil, pi.GetValue(podnik));
            }
        }
    }
	/// <summary>
	/// Writes only the company part of the settings into the company record and saves it. A null
	/// argument means the currently loaded settings are used.
	/// </summary>
	public static void UlozitPodnikoveNastaveniProgramu(NastaveniProgramu? nastaveni = null)
    {
        if (nastaveni == null)
        {
            nastaveni = NastaveniProgramuObsolote;
        }

        Serializace? serializaceNastaveni = DejPodnikoveNastaveni();
        if(serializaceNastaveni != null)
        {
            Serializace.ZacniSledovatZmeny();

            serializaceNastaveni.XmlSerialization = nastaveni.DejPodnikovouSerializaci();
            Serializace.Ulozit(true);
        }
    }

	/// <summary>
	/// A non-null cesta uploads that one file without a dialog; otherwise the files come from the
	/// dialog. For each file a target Soubor is resolved, and NahrejData uploads the data with a
	/// preview when nahled is true.
	/// </summary>
	public static async Task NahratSoubor(string cesta, IAXDataDescription ds, Session session, bool nahled = true)
    {
        if (ds != null)
        {
            // Without a caller session, a DatovyProstor is created and saved after the loop. With
            // a caller session, saving is left to the caller.
            DatovyProstor prostor = null;
            if (session == null)
            {
                prostor = new DatovyProstor();
                session = prostor;
            }

            #region dialog

            using (OpenFileDialog fd = new OpenFileDialog())
            {
                if (cesta != null || fd.ShowDialog() == DialogResult.OK)
                {
                    string[] soubory;
                    if (cesta != null)
                    {
                        soubory = new string[] { cesta };
                    }
                    else
                    {
                        soubory = fd.FileNames;

                    }
                    foreach (string file in soubory)
                    {
                        FileInfo fi = new FileInfo(file);
                        Slozka? slozka = null;
                        Soubor? outputSoubory = null;
                        // For an AXGUID, the object's folder is created when needed. A Soubor
                        // target receives the data directly. A new Slozka belonging to an already
                        // saved object is swapped for that object's folder.
                        if (ds?.DataType == typeof(AXGUID))
                        {
							if (ds.GetDataObject(session) is AXGUID guid)
							{
                                guid.VytvorSlozkuObjektuPokudPotreba();

								slozka = guid.Slozka;
							}
                        }
						else
						{
							if (ds?.DataType == typeof(Soubor))
							{
								if (ds.GetDataObject(session) is Soubor soubor)
								{
									outputSoubory = soubor;
								}
							}

							if (ds is Slozka s)
							{
				                slozka = s.GetDataObject(session as Session) as Slozka;

				                if (slozka == null && s.IsNew && s.Objekt != null && s.Objekt.IsNew == false)
				                {
					                AXGUID? guid = (session as Session).GetObjectByKey<AXGUID>(s.Objekt.GUID);

					                if(guid != null && guid.Slozka == null)
					                {
						                guid.VytvorSlozkuObjektuPokudPotreba();
					                }

					                slozka = guid.Slozka;
				                }
			                }
						}

                        if (slozka != null)
                        {
							// Files are matched by full name, so uploading a file whose name
							// already exists in the folder adds data to the existing Soubor
							// instead of creating a duplicate.
							Soubor firstAdded = slozka.Soubory.FirstOrDefault(x => x.Soubor.CelyNazev == fi.Name)?.Soubor;

							if (firstAdded == null)
							{
								VerzeSouboru? sslozka = await DokumentyHelper.VytvorDokument(fi.Name, slozka, cesta);

								firstAdded = sslozka?.Soubor;
							}

							outputSoubory = firstAdded;
                        }

                        if (outputSoubory != null)
                        {
	                        await DokumentyHelper.NahrejData(outputSoubory, fi.FullName, nahled);
                        }
                    }

                    if (prostor != null && !prostor.Save(true))
                    {
                        SupervisorCore.ShowException(prostor.Exception);
                    }
                }
            }

            #endregion dialog
        }
    }

	/// <summary>
	/// Uploads a stream named Nazev + "." + Pripona; "faktura" and "pdf" give "faktura.pdf".
	/// Targets resolve as in the path-based overload, except that a Soubor target is not handled,
	/// so ds of any other type leaves slozka null. The new version and its file are saved in one
	/// transaction that is rolled back on failure.
	/// </summary>
	public static async Task NahratSoubor(PDFDokumentFileInfo dokumentInfo, Stream fileData, IAXDataDescription ds, Session session, bool vytvoritNahled = true)
	{
		if (ds != null)
		{
			DatovyProstor prostor = null;
			if (session == null)
			{
				prostor = new DatovyProstor();
				session = prostor;
			}

			#region dialog

            string fileName = dokumentInfo.Nazev + "." + dokumentInfo.Pripona;
			Slozka? slozka = null;

			if (ds?.DataType == typeof(AXGUID))
			{
				if (ds.GetDataObject(session) is AXGUID guid)
				{
					guid.VytvorSlozkuObjektuPokudPotreba();

					slozka = guid.Slozka;
				}
			}
			else
			{
				if (ds is Slozka s)
				{
					slozka = s.GetDataObject(session as Session) as Slozka;

					if (slozka == null && s.IsNew && s.Objekt != null && s.Objekt.IsNew == false)
					{
						AXGUID? guid = (session as Session).GetObjectByKey<AXGUID>(s.Objekt.GUID);

						if (guid != null && guid.Slozka == null)
						{
							guid.VytvorSlozkuObjektuPokudPotreba();
						}

                        slozka = guid.Slozka;
					}
				}
			}

            VerzeSouboru? outputVerzeSouboru = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozkyAsync(fileData, fileName, slozka);

			try
			{
	            session.BeginTransaction();
				outputVerzeSouboru.Save();
				outputVerzeSouboru.Soubor.Save();
				session.CommitTransaction();
            }
            catch (Exception e)
            {
	            session.RollbackTransaction();
	            SupervisorCore.ShowException(e);
			}
			

			if (prostor != null && !prostor.Save(true))
			{
				SupervisorCore.ShowException(prostor.Exception);
			}

			#endregion dialog
		}
	}

	/// <summary>
	/// Mirrors a directory tree into Slozka records. An existing subfolder of the same name under
	/// the target is reused; otherwise a new one is created. Subdirectories are handled first by
	/// recursion, then the files one at a time. All recursive calls share one session, so only the
	/// outermost call saves its own DatovyProstor.
	/// </summary>
	public static void NahratSlozku(string cesta, IAXDataDescription ds, Session session)
	{
		if (ds != null)
		{
			DatovyProstor prostor = null;
			if (session == null)
			{
				prostor = new DatovyProstor();
				session = prostor;
			}

			#region dialog

			using (FolderBrowserDialog fd = new FolderBrowserDialog())
			{
				// The dialog is shown only when no path was given. A cancelled dialog or a missing
				// directory does nothing.
				if (cesta == null && fd.ShowDialog() == DialogResult.OK)
				{
					cesta = fd.SelectedPath;
				}

				if (cesta != null && Directory.Exists(cesta))
				{
					DirectoryInfo fi = new DirectoryInfo(cesta);

					Slozka? slozka = null;
					Slozka? mojeslozka = null;
					if (ds != null && ds.DataType == typeof(Slozka))
					{
						// In this branch mojeslozka stays null, so a new subfolder is always
						// created under the object's folder.
						if (ds is Slozka s && s.IsNew && s.Objekt != null && s.Objekt.IsNew == false)
						{
							AXGUID? guid = (session as Session).GetObjectByKey<AXGUID>(s.Objekt.GUID);

							if (guid != null && guid.Slozka == null)
							{
								guid.VytvorSlozkuObjektuPokudPotreba();
							}

							slozka = guid.Slozka;
						}
						else
						{
							slozka = ds.GetDataObject(session as Session) as Slozka;

							if (slozka != null)
							{
								mojeslozka = slozka.Podslozky.Where(x => x.Nazev == fi.Name).FirstOrDefault();
							}
						}
					}

					if (mojeslozka == null)
					{
						Slozka noveslozka = new Slozka(session);
						noveslozka.Nazev = fi.Name;
						noveslozka.Nadslozka = slozka;
						mojeslozka = noveslozka;
					}

					foreach (DirectoryInfo d in fi.GetDirectories())
					{
						NahratSlozku(d.FullName, mojeslozka, session); //rekurze bohužel
					}

					foreach (FileInfo file in fi.EnumerateFiles())
					{
						// Blocks until each upload finishes before the next file starts.
						NahratSoubor(file.FullName, mojeslozka, session).GetAwaiter().GetResult();
					}

					if (prostor != null && !prostor.Save(true))
					{
						SupervisorCore.ShowException(prostor.Exception);
					}
				}
			}
			#endregion dialog
		}
	}

    /// <summary>
    /// Routes to a file or folder upload by what exists at the path. A null path or one that does
    /// not exist does nothing.
    /// </summary>
    public static void NahrejSouborNeboSlozku(string cesta, IAXDataDescription? ds, Session? session = null)
    {
        if (cesta != null)
        {
			if (File.Exists(cesta))
			{
				NahratSoubor(cesta, ds, session).GetAwaiter().GetResult();
			}
			else if (Directory.Exists(cesta))
			{
				NahratSlozku(cesta, ds, session);
			}
		}
    }

    
    public static void NahratDoSlozek(IAXDataDescription doSlozky, Session session = null)
    {
		// A null path makes NahratSoubor show the file dialog.
		NahratSoubor(null, doSlozky, session).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Looks in DocumentsPath\&lt;guid&gt; and returns the full path of the first file listed
    /// there. It returns null when the folder is missing or empty; which file comes first depends
    /// on the file system's listing order.
    /// </summary>
    public static string? DejCestuKSouboru(Guid guid)
    {
        string cestadodocs = string.Format("{0}\\{1}", SupervisorKlasikCore.Nastaveni.DocumentsPath, guid);

        if (Directory.Exists(cestadodocs))
        {
            DirectoryInfo info = new DirectoryInfo(cestadodocs);

            if (info.EnumerateFiles().Any())
            {
                return info.EnumerateFiles().First().FullName;
            }
        }

        return null;
    }

	public static NastaveniVzhleduWinforms NastaveniUzivatele
	{
		get
		{
            // Stays null until a user has logged in and is loaded at most once after that.
            // Assigning null makes the next read load it again.
            if(_nastaveniUzivatele == null && Alvilia.Aplikace.Uzivatel.PrihlasenehyUzivatel != null)
            {
                _nastaveniUzivatele = NastaveniVzhleduWinforms.Nacti();
			}
		    return _nastaveniUzivatele;
        }

		set
        {
			_nastaveniUzivatele = value;
		}
	}

	/// <summary>
	/// Filled by SuperVisor_TypeReadByReflection; keys ignore case.
	/// </summary>
	public static Dictionary<string, Type> Akce = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
}
