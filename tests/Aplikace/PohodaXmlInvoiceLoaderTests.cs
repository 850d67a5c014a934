/*
 * Reads one invoice back through XmlInvoiceLoader.ParseXml. The data pack string is written to a
 * temporary file with a unique name, parsed into a DataPack, and checked for typed header values
 * (requested number, tax date, partner company ID) and for the single item's quantity, unit price
 * and VAT flag. The file is deleted in the finally block whether or not the assertions pass.
 */
using System;
using System.IO;
using System.Linq;
using Alvilia.Aplikace.PohodaXMLSchema;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Import of invoices from Pohoda: a saved data pack is read back into invoices.
    /// </summary>
    public class PohodaXmlInvoiceLoaderTests
    {
        /// <summary>
        /// Holds one pack item with one invoice and one line, so Single() can be used at each
        /// level. The tax date differs from both the issue date and the due date, so the DateTax
        /// assertion fails if the loader fills it from either of those elements.
        /// </summary>
        private const string DataPackXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<dat:dataPack id=""Usr01"" ico=""12345678"" application=""Test"" version=""2.0"" note=""Import FA""
    xmlns:dat=""http://www.stormware.cz/schema/version_2/data.xsd""
    xmlns:inv=""http://www.stormware.cz/schema/version_2/invoice.xsd""
    xmlns:typ=""http://www.stormware.cz/schema/version_2/type.xsd"">
  <dat:dataPackItem id=""FV001"" version=""2.0"">
    <inv:invoice version=""2.0"">
      <inv:invoiceHeader>
        <inv:invoiceType>issuedInvoice</inv:invoiceType>
        <inv:number><typ:numberRequested>2026017</typ:numberRequested></inv:number>
        <inv:symVar>2026017</inv:symVar>
        <inv:date>2026-11-30</inv:date>
        <inv:dateTax>2026-11-29</inv:dateTax>
        <inv:dateDue>2026-12-14</inv:dateDue>
        <inv:partnerIdentity>
          <typ:address><typ:company>Odběratel a.s.</typ:company><typ:city>Brno</typ:city><typ:ico>87654321</typ:ico>
            <typ:country><typ:ids>CZ</typ:ids></typ:country></typ:address>
        </inv:partnerIdentity>
        <inv:paymentType><typ:ids>Příkazem</typ:ids></inv:paymentType>
      </inv:invoiceHeader>
      <inv:invoiceDetail>
        <inv:invoiceItem>
          <inv:text>Šroub M8</inv:text>
          <inv:quantity>100</inv:quantity>
          <inv:payVAT>true</inv:payVAT>
          <inv:rateVAT>high</inv:rateVAT>
          <inv:homeCurrency><typ:unitPrice>12.10</typ:unitPrice><typ:price>1000</typ:price><typ:priceVAT>210</typ:priceVAT></inv:homeCurrency>
        </inv:invoiceItem>
      </inv:invoiceDetail>
      <inv:invoiceSummary><inv:roundingDocument>math2one</inv:roundingDocument></inv:invoiceSummary>
    </inv:invoice>
  </dat:dataPackItem>
</dat:dataPack>";

        [Fact]
        public void SavedDataPackIsReadBackIntoInvoices()
        {
            // A GUID in the name keeps test runs from sharing a file. ParseXml takes a path rather
            // than the XML text, so the string goes through a file on disk.
            string path = Path.Combine(Path.GetTempPath(), "pohoda-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, DataPackXml);
            try
            {
                DataPack dataPack = new XmlInvoiceLoader().ParseXml(path);

                Assert.NotNull(dataPack);
                // Single() throws on zero or several items or invoices, so the loader must neither
                // drop nor duplicate them.
                Invoice invoice = dataPack.DataPackItem.Single().Invoice.Single();
                Assert.Equal("2026017", invoice.InvoiceHeader.Number.NumberRequested);
                // DateTax comes back as a DateTime, so the text element has to be parsed as a
                // date.
                Assert.Equal(new DateTime(2026, 11, 29), invoice.InvoiceHeader.DateTax);
                Assert.Equal("87654321", invoice.InvoiceHeader.PartnerIdentity.Address.Ico);
                InvoiceItem line = invoice.InvoiceDetail.InvoiceItems.Single();
                Assert.Equal(100m, line.Quantity);
                // Decimal equality ignores scale, so 12.10m also matches a parsed 12.1m.
                Assert.Equal(12.10m, line.HomeCurrency.UnitPrice);
                Assert.True(line.PayVAT);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
