/*
 * Implements IAplikaceHelper mostly by forwarding each call unchanged to one of three static back
 * ends: BLKomunikace for email and SMS, ChovaniAplikaceCore for HTML, PDF, CSV and XLS exports,
 * and AplikaceHelperCore.Implementace for watermarking, certificates, signing, printing and
 * database setup. The three HTML/text conversions are handled here instead. Each one creates its
 * own DevExpress RichEditDocumentServer, loads the input through HtmlText or Text, reads the other
 * representation back, and disposes the server when the using block ends. The class itself holds
 * no state apart from the tabulkakolek property.
 */
using Torravio.Framework;
using Alvilia.Komunikace;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace Alvilia.Aplikace;

public class ImplementaceHelper : IAplikaceHelper
{
    /// <summary>
    /// Loads telo as HTML, appends text as HTML after the existing content, and returns the markup
    /// the server regenerates. The result is therefore a re-serialized document, not telo with text
    /// simply concatenated onto it.
    /// </summary>
    public string AddTextToHTMLText(string telo, string text)
    {
        using (var current = new DevExpress.XtraRichEdit.RichEditDocumentServer())
        {
            current.HtmlText = telo;
            ((DevExpress.XtraRichEdit.API.Native.SubDocument)current.Document).AppendHtmlText(text);
            return current.HtmlText;
        }
    }
    /// <summary>
    /// Setting HtmlText parses the markup, and Text then returns only its characters, so every tag
    /// and style is dropped.
    /// </summary>
    public string ConvertHTMLString2PlainString(string telo)
    {
        using (var current = new DevExpress.XtraRichEdit.RichEditDocumentServer())
        {
            current.HtmlText = telo;
            return current.Text;
        }
    }
    /// <summary>
    /// The input is assigned through Text, so it is treated literally: any angle brackets in telo
    /// become visible characters in the returned HTML, not tags.
    /// </summary>
    public string ConvertString2HTMLString(string telo)
    {
        using (var current = new DevExpress.XtraRichEdit.RichEditDocumentServer())
        {
            current.Text = telo;
            return current.HtmlText;
        }
    }

    public Task<string> OdesliEmailPresSMTP(EmailovaZprava emailovaZprava)
    {
        return BLKomunikace.OdesliEmailPresSMTP(emailovaZprava);
    }

    public void OdesliJakoPdfPresSMTP(DatovyObjekt data, string? nazevsestavy = null, bool show = true)
    {
    }

    public async Task OdesliNeodeslaneDokumenty()
    {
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

    public Task<SMSVysledekOdeslaniZpravy> OdesliTelefonPresSMSBranuAsync(TelefonniHovor telefonniHovor)
    {
        return BLKomunikace.OdesliTelefonPresSMSBranuAsync(telefonniHovor);
    }

    public void PoUlozeniVDatovemProstoru(List<IAXObject> objects)
    {
    }

    public string VyexportujDataDoHtml(DatovyObjekt data, string nazevReportuTela)
    {
        return ChovaniAplikaceCore.VyexportujDataDoHtml(data, nazevReportuTela);
    }
    /// <summary>
    /// Makes the same call as VyexportujDataDoHtml with the same arguments plus a trailing true.
    /// The array overloads at the end of the class are paired the same way.
    /// </summary>
    public string VyexportujTeloEmailuDoHtml(DatovyObjekt data, string nazevReportuTela)
    {
        return ChovaniAplikaceCore.VyexportujDataDoHtml(data, nazevReportuTela, true);
    }

    public Task<string?> VyexportujDataDoHTMLAsync(DatovyObjekt datovyObjekt, string nazevSestavy)
    {
        return ChovaniAplikaceCore.VyexportujDataDoHtmlAsync(datovyObjekt, nazevSestavy);
    }

    public Stream? VyexportujDataDoPdf(DatovyObjekt datovyObjekt, string nazevSestavy)
    {
        return ChovaniAplikaceCore.VyexportujDataDoPdf(datovyObjekt, nazevSestavy);
    }

    public Task<Stream?> VyexportujDataDoPdfAsync(DatovyObjekt datovyObjekt, string nazevSestavy, string variantaSestavy)
    {
        return ChovaniAplikaceCore.VyexportujDataDoPdfAsync(datovyObjekt, nazevSestavy, variantaSestavy);
    }

    /// <summary>
    /// Produces exactly the same result as VyexportujDataDoHtml, including when nazevSestavy is
    /// left null.
    /// </summary>
    public string VytisknoutDoHtml(DatovyObjekt data, string nazevSestavy = null)
    {
        return ChovaniAplikaceCore.VyexportujDataDoHtml(data, nazevSestavy);
    }

    public Stream? VytisknoutDoPdf(DatovyObjekt data, string nazevSestavy = null)
    {
        return ChovaniAplikaceCore.VyexportujDataDoPdf(data, nazevSestavy);
    }

    public Stream? VyexportujDataDoCsv(DatovyObjekt datovyObjekt, string nazevSestavy, string oddelovac = null)
    {
        return ChovaniAplikaceCore.VyexportujDataDoCsv(datovyObjekt, nazevSestavy, oddelovac);
    }

    public Stream? VyexportujDataDoXls(DatovyObjekt datovyObjekt, string nazevSestavy)
    {
        return ChovaniAplikaceCore.VyexportujDataDoXls(datovyObjekt, nazevSestavy);
    }

	/// <summary>
	/// Calls the SimlifyHTML extension in DokumentHelper, which rebuilds the HTML through a
	/// document visitor.
	/// </summary>
	public string SimplifyHTML(string html, string boldLineHTMLTag = null)
	{
		return html.SimlifyHTML(boldLineHTMLTag);
    }

    public Stream? AddWatermark(Stream stream)
    {
        return AplikaceHelperCore.Implementace.AddWatermark(stream);
    }

    public X509Certificate2 DejCertifikatPodpisu(Uzivatel u)
    {
        return AplikaceHelperCore.Implementace.DejCertifikatPodpisu(u);
    }

    public X509Certificate2 DejCertifikatPodpisuCislo(string cisloSN)
    {
        return AplikaceHelperCore.Implementace.DejCertifikatPodpisuCislo(cisloSN);
    }

    public Stream? PrilozIsdoc(Stream stream, FakturaVystavena fv)
    {
        return AplikaceHelperCore.Implementace.PrilozIsdoc(stream, fv);
    }

    public Stream? PodepisPdf(Stream stream, bool showWarning = false)
    {
        return AplikaceHelperCore.Implementace.PodepisPdf(stream, showWarning);
    }

    /// <summary>
    /// A plain auto-property; nothing in this class reads or writes it.
    /// </summary>
    public string tabulkakolek { get; set; }

    public Task<Stream> StahniDataAres(Firma firma)
    {
        return AplikaceHelperCore.Implementace.StahniDataAres(firma);
    }

    public void Vytisknout(DatovyObjekt data, string nazevSestavy = null)
    {
        AplikaceHelperCore.Implementace.Vytisknout(data, nazevSestavy);
    }

    public void Vytisknout(DatovyObjekt data, int pocetKopii, string nazevSestavy = null)
    {
        AplikaceHelperCore.Implementace.Vytisknout(data, pocetKopii, nazevSestavy);
    }

    public void VytiskniData(DatovyObjekt datovyObjekt, string nazevSestavy, int pocetkopii)
    {
        AplikaceHelperCore.Implementace.VytiskniData(datovyObjekt, nazevSestavy, pocetkopii);
    }

    public void PriZalozeniDatabaze(DevExpress.Xpo.Session session)
    {
        AplikaceHelperCore.Implementace.PriZalozeniDatabaze(session);
    }

    public void PrevedNaNoveSerializace()
    {
        AplikaceHelperCore.Implementace.PrevedNaNoveSerializace();
    }
    public string VyexportujDataDoHtml(DatovyObjekt[] data, string nazevReportuTela)
    {
        return ChovaniAplikaceCore.VyexportujDataDoHtml(data, nazevReportuTela);
    }
    public string VyexportujTeloEmailuDoHtml(DatovyObjekt[] data, string nazevReportuTela)
    {
        return ChovaniAplikaceCore.VyexportujDataDoHtml(data, nazevReportuTela, true);
    }
}
