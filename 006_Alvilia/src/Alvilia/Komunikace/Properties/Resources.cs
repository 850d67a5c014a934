namespace Alvilia.Komunikace.Properties
{
    /// <summary>
    /// Resources of Alvilia.Komunikace. The resource file itself is not in the files: the SOAP body is written here in
    /// the shape its caller fills (${dic}) and reads back (StatusNespolehlivyPlatceResponse of rozhraniCRPDPH).
    /// </summary>
    internal static class Resources
    {
        /// <summary>Request of the VAT payer register for the status of one payer; ${dic} is the DIČ without country code.</summary>
        internal static string overeniplatcebody =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<soapenv:Body>" +
            "<StatusNespolehlivyPlatceRequest xmlns=\"http://adis.mfcr.cz/rozhraniCRPDPH/\">" +
            "<dic>${dic}</dic>" +
            "</StatusNespolehlivyPlatceRequest>" +
            "</soapenv:Body>" +
            "</soapenv:Envelope>";
    }
}
