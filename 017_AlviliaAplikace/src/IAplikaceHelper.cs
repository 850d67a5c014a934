using Torravio.Framework;
using Alvilia.Komunikace;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public interface IAplikaceHelper
    {
        /// <summary>
        /// Sends the data as a PDF attachment by SMTP. The named report is used when given, and
        /// show controls whether the message is displayed.
        /// </summary>
        void OdesliJakoPdfPresSMTP(DatovyObjekt data, string nazevsestavy = null, bool show = true);

        /// <summary>
        /// Stáhne data z ARESU pro zadanou firmu. Pokud se nenajdou, vrací null.
        /// </summary>
        Task<Stream> StahniDataAres(Firma firma);

        /// <summary>
        /// Vytiskne data - použije defaultní sestavu, ze třídy.
        /// </summary>
        /// <param name="data"></param>
        void Vytisknout(DatovyObjekt data, string nazevSestavy = null);

        /// <summary>
        /// Vytiskne data - použije defaultní sestavu, ze třídy.
        /// </summary>
        /// <param name="data"></param>
        void Vytisknout(DatovyObjekt data, int pocetKopii, string nazevSestavy = null);

        /// <summary>
        /// Vrací string HTML.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        string VytisknoutDoHtml(DatovyObjekt data, string nazevSestavy = null);

        /// <summary>
        /// Vrací stream prázdný, pokud se nenajde sestava.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Stream VytisknoutDoPdf(DatovyObjekt data, string nazevSestavy = null);

        /// <summary>
        /// This hook is called when a database is created, using the session that was passed in.
        /// </summary>
        void PriZalozeniDatabaze(DevExpress.Xpo.Session session);


        string VyexportujDataDoHtml(DatovyObjekt data, string nazevReportuTela);

        /// <summary>
        /// Tato metoda je pro  pro aplikace, kde je povolen multi šablony (volba ve správci databáze). 
        /// Sestaví tělo emailu podle záznamu hlavičkového emailu v nastaveniích aplikací. nazevReportuTela byl nastaven předáním při započetí e-mailové komunikace v dané aplikaci.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nazevReportuTela"></param>
        /// <returns></returns>
        // VyexportujTeloEmailuDoHtml(DatovyObjekt, string): AplikaceHelperExtensions (net48 has no default interface members)


        /// <summary>
        /// Tato metoda je pro  pro aplikace, kde je povolen multi šablony (volba ve správci databáze). 
        /// Sestaví CELE tělo emailu podle pole datových objeků, které vložilo do e-mailu - vložení metodou do Přílohy.
        ///  Sestaví tělo emailu podle záznamu hlavičkového emailu v nastaveních aplikací. nazevReportuTela byl nastaven předáním při započetí e-mailové komunikace v dané aplikaci.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nazevReportuTela"></param>
        /// <returns></returns>
        // VyexportujTeloEmailuDoHtml(DatovyObjekt[], string): AplikaceHelperExtensions

        /// <summary>
        /// Převede data do html.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nazevReportuTela"></param>
        /// <returns></returns>
        string VyexportujDataDoHtml(DatovyObjekt[] data, string nazevReportuTela);

        /// <summary>
        /// Converts an HTML body to plain text, for example for clients that cannot show HTML.
        /// </summary>
        string ConvertHTMLString2PlainString(string telo);

        /// <summary>
        /// Odesílá email, ktrý lze vyplnit bud ze stringu z atributu nebo z pole hodnot.
        /// </summary>
        /// <param name="emailovaZprava"></param>
        /// <returns></returns>
        Task<string> OdesliEmailPresSMTP(EmailovaZprava emailovaZprava);

        /// <summary>
        /// Prida dany text na konec tela, ktere je ve forme HTML
        /// </summary>
        /// <param name="telo"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        string AddTextToHTMLText(string telo, string text);

        /// <summary>
        /// This property holds a shared HTML table fragment that implementations read and write.
        /// </summary>
        string tabulkakolek { get; set; }


        string ConvertString2HTMLString(string telo);

        /// <summary>
        /// Odesílá telefon, ktrý lze vyplnit bud ze stringu z atributu nebo z pole hodnot.
        /// </summary>
        /// <param name="telefonniHovor"></param>
        /// <returns></returns>
        SMSVysledekOdeslaniZpravy OdesliTelefonPresSMSBranu(TelefonniHovor telefonniHovor);

        /// <summary>
        /// Pokuisi se odeslat neodeslane doklady, ktere jsou zatrizeny do aplikace FO, VY, VL, FV, FX, FP, FZ
        /// </summary>
        /// <returns></returns>
        Task OdesliNeodeslaneDokumenty();

        /// <summary>
        /// Pokouši se odeslat neodeslané telefony přes SMS bránu.
        /// </summary>
        /// <returns></returns>
        Task OdesliNeodeslaneTelefonyPresSMSBranu();

        /// <summary>
        /// Pokouši se odeslat neodeslané emaily přes SMTP protokol.
        /// </summary>
        /// <returns></returns>
        Task OdesliNeodeslaneEmailyPresSMTP();

        /// <summary>
        /// Called after the listed objects have been saved in the data space.
        /// </summary>
        void PoUlozeniVDatovemProstoru(List<IAXObject> objects);

        Stream VyexportujDataDoPdf(DatovyObjekt datovyObjekt, string nazevSestavy);

        /// <summary>
        /// The asynchronous variant also takes a report variant, which the synchronous PDF export
        /// does not.
        /// </summary>
        Task<Stream> VyexportujDataDoPdfAsync(DatovyObjekt datovyObjekt, string nazevSestavy, string variantaSestavy);

        /// <summary>
        /// If the separator is null, the implementation chooses its default separator.
        /// </summary>
        Stream VyexportujDataDoCsv(DatovyObjekt datovyObjekt, string nazevSestavy, string oddelovac = null);

        Stream VyexportujDataDoXls(DatovyObjekt datovyObjekt, string nazevSestavy);

        void VytiskniData(DatovyObjekt datovyObjekt, string nazevSestavy, int pocetkopii);

        /// <summary>
        /// Slouží pro úpravu kolekcií na nové typy
        /// </summary>
        void PrevedNaNoveSerializace();

        /// <summary>
        /// Metoda vrátí stream v PDF s přídaným watermarkem.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        Stream AddWatermark(Stream stream);

        /// <summary>
        /// Returns the signing certificate assigned to the given user. DejCertifikatPodpisuCislo
        /// looks one up by serial number instead.
        /// </summary>
        X509Certificate2 DejCertifikatPodpisu(Uzivatel u);
        X509Certificate2 DejCertifikatPodpisuCislo(string cisloSN);

        /// <summary>
        /// Metoda vrátí stream v PDF s přidaným ISDOC dokumentem (samotné pdf je dál validní jako originál)
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="fv"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        Stream PrilozIsdoc(Stream stream, FakturaVystavena fv);
 
        /// <summary>
        /// Metoda vrátí stream v PDF s přidaným elektronickým podpisem.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        Stream PodepisPdf(Stream stream, bool showWarning = false);

        /// <summary>
        /// Upraví zadané HTML do podoby, kterou podporuje outlook
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        string SimplifyHTML(string html, string boldLineHTMLTag = null);
    }

    /// <summary>
    /// Tělo emailu podle sestavy; výchozí tvar metod rozhraní <see cref="IAplikaceHelper"/>.
    /// </summary>
    public static class AplikaceHelperExtensions
    {
        public static string VyexportujTeloEmailuDoHtml(this IAplikaceHelper helper, DatovyObjekt data, string nazevReportuTela)
        { return helper.VyexportujDataDoHtml(data, nazevReportuTela); }

        public static string VyexportujTeloEmailuDoHtml(this IAplikaceHelper helper, DatovyObjekt[] data, string nazevReportuTela)
        { return helper.VyexportujDataDoHtml(data, nazevReportuTela); }
    }
}
