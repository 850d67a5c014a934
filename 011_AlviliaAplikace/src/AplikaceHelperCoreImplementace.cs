/*
 * Implements IAplikaceHelper by forwarding most calls to application services such as
 * ChovaniAplikace, BLKomunikace, AplikaceHelper and BLAdresar. Code that holds only the interface
 * can therefore print, export, send e-mail and SMS, and sign or watermark PDF streams. Three
 * members have logic of their own. OdesliJakoPdfPresSMTP builds an e-mail with the record rendered
 * as a PDF attachment, then either saves it directly or shows it in a card form.
 * PriZalozeniDatabaze seeds a new database. StahniDataAres fetches company data over HTTP by the
 * firm's Ico, using one shared HttpClient.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Graphics;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;
using static Alvilia.Komunikace.Core.OvereniPlatceDPH;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace Alvilia.Aplikace
{
    public class AplikaceHelperCoreImplementace : IAplikaceHelper
    {
        public AplikaceHelperCoreImplementace()
        {
        }

        public string SimplifyHTML(string html, string boldLineHTMLTag = null)
        {
            return DokumentHelper.SimlifyHTML(html, boldLineHTMLTag);
        }

        public string AddTextToHTMLText(string telo, string text)
        {
            return AXExtensions.AddTextToHTMLText(telo, text);
        }

        public string ConvertHTMLString2PlainString(string telo)
        {
            return AXExtensions.ConvertHTMLString2PlainString(telo);
        }

        public string ConvertString2HTMLString(string telo)
        {
            return telo.ConvertString2HTMLString(null);
        }

        public static AXReport DejReport(DatovyObjekt data, string nazevsestavy = null)
        {
            return ChovaniAplikace.DejReport(data, nazevsestavy);
        }

        public Task<string> OdesliEmailPresSMTP(EmailovaZprava emailovaZprava)
        {
            return BLKomunikace.OdesliEmailPresSMTP(emailovaZprava);
        }

        /// <summary>
        /// Does nothing for unsaved records. Recipient, subject, body and the HTML flag all come
        /// from the record itself. The PDF comes from VytisknoutDoPdf with the given report name
        /// and is attached under the record's ThisString plus ".pdf".
        /// </summary>
        public void OdesliJakoPdfPresSMTP(DatovyObjekt data, string nazevsestavy = null, bool show = true)
        {
            if (!data.IsNew)
            {
                string prijemce = data.DejPrijemceEmailu();
                if (!show)
                {
                    // Silent path: the message lives in its own DatovyProstor, which is disposed
                    // after the save. A failed save is logged and rethrown.
                    using (DatovyProstor mc = new DatovyProstor())
                    {
                        EmailovaZprava email = new EmailovaZprava(mc);
                        email.Prijemci = prijemce;
                        email.OdeslatPresSMTPBranu = true;
                        email.Prijemci = prijemce;
                        email.Nazev = data.DejPredmetEmailu();
                        email.Telo = data.DejTeloEmailu();
                        email.TeloJeHtml = data.JeTeloEmailuHtml();
                        email.PridejVazbuNaObjekt(data);
                        email.Odesilatel = SupervisorKlasikCore.Nastaveni.EmailOdesilateleSMTP;

                        email.PrilozSoubor(VytisknoutDoPdf(data, nazevsestavy), data.ThisString + ".pdf");

                        if (!mc.Save())
                        {
                            SupervisorCore.LogException(mc.Exception);
                            throw mc.Exception;
                        }
                    }
                }
                else
                {
                    // Interactive path: the message is pre-filled in a new card form and shown
                    // without being saved here. If no card form of that type exists, or it yields
                    // no EmailovaZprava, nothing happens.
                    FormKarta<EmailovaZprava> f = ChovaniAplikace.DejFormDetailu(null, typeof(EmailovaZprava)) as FormKarta<EmailovaZprava>;
                    if (f != null)
                    {
                        EmailovaZprava zprava = f.Poridit() as EmailovaZprava;
                        if (zprava != null)
                        {
                            zprava.OdeslatPresSMTPBranu = true;
                            zprava.Prijemci = prijemce;
                            zprava.Nazev = data.DejPredmetEmailu();
                            zprava.Telo = data.DejTeloEmailu();
                            zprava.TeloJeHtml = data.JeTeloEmailuHtml();
                            zprava.PridejVazbuNaObjekt(data);
                            zprava.Odesilatel = SupervisorKlasikCore.Nastaveni.EmailOdesilateleSMTP;

                            zprava.PrilozSoubor(VytisknoutDoPdf(data, nazevsestavy), data.ThisString + ".pdf");

                            f.Show();
                        }
                    }
                }
            }
        }

        public async Task OdesliNeodeslaneDokumenty()
        {
            await ChovaniAplikace.OdesliNeodeslaneDokumenty();
        }

        public async Task OdesliNeodeslaneEmailyPresSMTP()
        {
            await BLKomunikace.OdesliNeodeslaneEmailyPresSMTP();
        }

        public async Task OdesliNeodeslaneTelefonyPresSMSBranu()
        {
            await BLKomunikace.OdesliNeodeslaneTelefonyPresSMSBranu();
        }

        public SMSVysledekOdeslaniZpravy OdesliTelefonPresSMSBranu(TelefonniHovor telefonniHovor)
        {
            return BLKomunikace.OdesliTelefonPresSMSBranu(telefonniHovor);
        }

        public Stream AddWatermark(Stream stream)
        {
            return AplikaceHelper.AddWatermark(stream);
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 DejCertifikatPodpisu(Uzivatel u)
        {
            return AplikaceHelper.DejCertifikatPodpisu(u);
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 DejCertifikatPodpisuCislo(string cisloSN)
        {
            return AplikaceHelper.DejCertifikatPodpisu(cisloSN);
        }

        public Stream PrilozIsdoc(Stream stream, FakturaVystavena fv)
        {
            return AplikaceHelper.PrilozIsdoc(stream, fv);
        }

        public Stream PodepisPdf(Stream stream, bool showWarning = false)
        {
            return AplikaceHelper.PodepisPdf(stream, showWarning);
        }

        public System.IO.Stream VyexportujDataDoPdf(DatovyObjekt datovyObjekt, string nazevSestavy)
        {
            return ChovaniAplikace.VyexportujDataDoPdf(datovyObjekt, nazevSestavy);
        }

        public void VytiskniData(DatovyObjekt datovyObjekt, string nazevSestavy, int pocetkopii)
        {
            ChovaniAplikace.VytiskniData(datovyObjekt, nazevSestavy, pocetkopii);
        }

        public void PoUlozeniVDatovemProstoru(List<IAXObject> objects)
        {

        }

        /// <summary>
        /// Seeds a new database in order: it fills the code lists, imports the built-in serialized
        /// definitions and, on SQL Server only, sets up full-text search.
        /// </summary>
        public void PriZalozeniDatabaze(Session session)
        {
            SupervisorCore.ShowWaitWindow("Počáteční nastavení", "základní číselníky...");
            BLReinstalace.PrvotniNaplneniCiselnikuKompletni();
            // The definitions a new database starts with (the ERP build's menu, the plainest cards, the invoice book's report, the turnovers' report of a variant under its name) come with the program.
            Serializace.ZacniSledovatZmeny();
            // Each root element of the serializace resource is one definition. Its nazev, trida
            // and varianta attributes name the new record, and its single child element becomes
            // the stored XML. Single() throws if a definition has no child or more than one.
            foreach (var definice in System.Xml.Linq.XElement.Parse(Properties.Resources.serializace).Elements())
                Serializace.DejNovouSerializaciObjektu((string)definice.Attribute("nazev"), (string)definice.Attribute("trida"), (string)definice.Attribute("varianta")).XmlSerialization = definice.Elements().Single();
            // Ulozit(true) commits every definition collected since ZacniSledovatZmeny was called.
            Serializace.Ulozit(true);
            if (SupervisorCore.DatabaseType == SupervisorCore.AXDatabaseTypeEnum.MicrosoftSQLserver)
            {
                // Only SQL Server gets the accent-insensitive default full-text catalog and the
                // index on AXGUID.KlicovaSlova, the column that the AXGUID lookup searches with
                // full-text criteria. The index statement requires the primary key index to be
                // named PK_AXGUID.
                session.ExecuteNonQuery("CREATE FULLTEXT CATALOG ftc WITH ACCENT_SENSITIVITY = OFF AS DEFAULT");
                session.ExecuteNonQuery("CREATE FULLTEXT INDEX ON AXGUID(KlicovaSlova) KEY INDEX PK_AXGUID WITH STOPLIST = SYSTEM");
            }

        }

        public async Task<Stream> StahniDataAres(Firma firma)
        {
            try
            {
                // A blank Ico returns null without sending a request. Network and HTTP failures
                // are shown to the user and also return null, so callers must handle a null
                // stream.
                if (!string.IsNullOrWhiteSpace(firma.Ico))
                {
                    string value = firma.Ico;
                    XmlDocument xmlDocument = new XmlDocument();
                    XmlDocument xmlDocument2 = new XmlDocument();
                    string value2 = "http://wwwinfo.mfcr.cz/cgi-bin/ares/darv_bas.cgi?ico=" + value.Trim();
                    // The Ico is trimmed and appended as the ico query parameter. The caller
                    // receives the response stream and is responsible for disposing it.
                    return await httpClient.GetStreamAsync(value2);
                }
            }
            catch (Exception e)
            {
                SupervisorCore.ShowException(e);
            }
            return null;
        }

        public string VyexportujDataDoHtml(DatovyObjekt data, string nazevReportuTela)
        {
            return ChovaniAplikace.VyexportujDataDoHtml(data, nazevReportuTela);
        }

        public string VyexportujTeloEmailuDoHtml(DatovyObjekt data, string nazevReportuTela)
        {
            // Same export as VyexportujDataDoHtml but with the third argument set to true; the
            // array overload below does the same.
            return ChovaniAplikace.VyexportujDataDoHtml(data, nazevReportuTela, true);
        }

        public Task<Stream> VyexportujDataDoPdfAsync(DatovyObjekt datovyObjekt, string nazevSestavy, string variantaSestavy)
        {
            return ChovaniAplikaceCore.VyexportujDataDoPdfAsync(datovyObjekt, nazevSestavy, variantaSestavy);
        }

        public void PrevedNaNoveSerializace()
        {
            AplikaceHelper.PrevedNaNoveSerializace();
        }

        public string VyexportujDataDoHtml(DatovyObjekt[] data, string nazevReportuTela)
        {
            return ChovaniAplikace.VyexportujDataDoHtml(data, nazevReportuTela);
        }

        public string VyexportujTeloEmailuDoHtml(DatovyObjekt[] data, string nazevReportuTela)
        {
            return ChovaniAplikace.VyexportujDataDoHtml(data, nazevReportuTela, true);
        }

        public void Vytisknout(DatovyObjekt data, string nazevSestavy = null)
        {
            ChovaniAplikace.VytiskniData(data, nazevSestavy);
        }

        public void Vytisknout(DatovyObjekt data, int pocetKopii, string nazevSestavy = null)
        {
            ChovaniAplikace.VytiskniData(data, nazevSestavy, pocetKopii);
        }

        public string VytisknoutDoHtml(DatovyObjekt data, string nazevSestavy = null)
        {
            // Identical to calling VyexportujDataDoHtml directly; the report name may be null.
            return ChovaniAplikace.VyexportujDataDoHtml(data, nazevSestavy);
        }

        public Stream VytisknoutDoPdf(DatovyObjekt data, string nazevSestavy = null)
        {
            return ChovaniAplikace.VyexportujDataDoPdf(data, nazevSestavy);
        }

        public static bool ZpracujInformaceOPlatci(Firma firma, InformaceOPlatciType iop, out string hlaska)
        {
            return BLAdresar.ZpracujInformaceOPlatci(firma, iop, out hlaska);
        }

        public Stream VyexportujDataDoCsv(DatovyObjekt datovyObjekt, string nazevSestavy, string oddelovac = null)
        {
            return ChovaniAplikace.VyexportujDataDoCsv(datovyObjekt, nazevSestavy, oddelovac);
        }

        public Stream VyexportujDataDoXls(DatovyObjekt datovyObjekt, string nazevSestavy)
        {

            return ChovaniAplikace.VyexportujDataDoXls(datovyObjekt, nazevSestavy);
        }

        public string tabulkakolek { get; set; }
        /// <summary>
        /// The client is static and shared by all instances, so repeated downloads reuse one client
        /// instead of creating a new one per call.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
    }
}
