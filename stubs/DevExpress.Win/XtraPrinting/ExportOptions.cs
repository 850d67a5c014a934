// Stand-in for the export options of DevExpress.XtraPrinting (DevExpress isn't served): kept as the code
// sets them; the separators of text and CSV exports are used.
using System.Text;

namespace DevExpress.XtraPrinting
{
    public class ExportOptions
    {
        public PdfExportOptions Pdf { get; } = new PdfExportOptions();
        public XlsxExportOptions Xlsx { get; } = new XlsxExportOptions();
        public CsvExportOptions Csv { get; } = new CsvExportOptions();
        public HtmlExportOptions Html { get; } = new HtmlExportOptions();
        public TextExportOptions Text { get; } = new TextExportOptions();
        public MailMessageExportOptions MailMessage { get; } = new MailMessageExportOptions();
        public EmailOptions Email { get; } = new EmailOptions();
    }

    public class ExportOptionsBase
    {
    }

    public class PdfExportOptions : ExportOptionsBase
    {
        public bool ExportEditingFieldsToAcroForms { get; set; }
        public PdfPasswordSecurityOptions PasswordSecurityOptions { get; } = new PdfPasswordSecurityOptions();
    }

    public class PdfPasswordSecurityOptions
    {
        public string OpenPassword { get; set; } = "";
    }

    public class XlsxExportOptions : ExportOptionsBase
    {
        public XlsxExportOptions() { }
        public XlsxExportOptions(TextExportMode textExportMode) { TextExportMode = textExportMode; }
        public TextExportMode TextExportMode { get; set; }
        public bool RawDataMode { get; set; }
    }

    public enum TextExportMode { Value, Text }

    public class TextExportOptions : ExportOptionsBase
    {
        public TextExportOptions() { }
        public TextExportOptions(string separator) { Separator = separator; }
        public TextExportOptions(string separator, Encoding encoding) : this(separator) { Encoding = encoding; }
        public string Separator { get; set; } = "\t";
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public TextExportMode TextExportMode { get; set; }
    }

    public class CsvExportOptions : TextExportOptions
    {
        public CsvExportOptions() { Separator = ";"; }
        public CsvExportOptions(string separator, Encoding encoding) : base(separator, encoding) { }
    }

    public class HtmlExportOptions : ExportOptionsBase
    {
        public bool EmbedImagesInHTML { get; set; }
        public bool InlineCss { get; set; }
        public bool UseHRefHyperlinks { get; set; }
        public bool TableLayout { get; set; } = true;
    }

    public class MailMessageExportOptions : HtmlExportOptions
    {
    }

    public class EmailOptions
    {
        public string RecipientAddress { get; set; } = "";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public System.Collections.Generic.List<Recipient> Recipients { get; } = new System.Collections.Generic.List<Recipient>();
        public void AddRecipient(Recipient recipient) => Recipients.Add(recipient);
    }
}
