// Stand-in for DevExpress.XtraRichEdit.RichEditDocumentServer (DevExpress isn't served): a document kept
// as plain text. HTML and RTF put in are reduced to their text; DOCX is read and written by the Open XML
// SDK, PDF written by PdfPig; the HTML and RTF given back wrap the text in the simplest markup.
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Mht, WordML, OpenDocument, ePub, Doc, Docx = OpenXml, Xml }

    public interface IRichEditDocumentServer : IServiceProvider, IDisposable
    {
        Document Document { get; }
        string Text { get; set; }
        string HtmlText { get; set; }
        string RtfText { get; set; }
        RichEditControlOptionsBase Options { get; }
        bool LoadDocument(Stream stream, DocumentFormat format);
        void ReplaceService<T>(T service) where T : class;
        T GetService<T>() where T : class;
    }

    public class RichEditDocumentServer : IRichEditDocumentServer
    {
        private readonly ServiceContainer services = new ServiceContainer();

        public RichEditDocumentServer()
        {
            Document = new Document();
            services.AddService(typeof(Services.IFormatDetectorService), new Services.FormatDetectorService());
        }

        public Document Document { get; }

        public RichEditControlOptionsBase Options { get; } = new RichEditControlOptionsBase();

        public string Text
        {
            get => Document.Text;
            set => Document.Text = value ?? "";
        }

        public string HtmlText
        {
            get => Document.HtmlText;
            set => Document.HtmlText = value;
        }

        public string RtfText
        {
            get => Document.RtfText;
            set => Document.RtfText = value;
        }

        public object GetService(Type serviceType) => services.GetService(serviceType);

        public T GetService<T>() where T : class => services.GetService(typeof(T)) as T;

        public void ReplaceService<T>(T service) where T : class
        {
            services.RemoveService(typeof(T));
            if (service != null) services.AddService(typeof(T), service);
        }

        public bool LoadDocument(string fileName) => LoadDocument(fileName, FormatOf(fileName));

        public bool LoadDocument(string fileName, DocumentFormat format)
        {
            using (var f = File.OpenRead(fileName)) return LoadDocument(f, format);
        }

        public bool LoadDocument(Stream stream) => LoadDocument(stream, GetService<Services.IFormatDetectorService>().DetectFormat(stream));

        public bool LoadDocument(byte[] buffer, DocumentFormat format) => LoadDocument(new MemoryStream(buffer), format);

        /// <summary>
        /// Returns true on every load that does not throw; in DevExpress the return value reports
        /// whether loading succeeded.
        /// </summary>
        public bool LoadDocument(Stream stream, DocumentFormat format)
        {
            Document.Load(stream, format);
            return true;
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            using (var f = File.Create(fileName)) SaveDocument(f, format);
        }

        public void SaveDocument(Stream stream, DocumentFormat format) => Document.Save(stream, format);

        /// <summary>
        /// Writes only the document's plain text lines, with no page settings or formatting, unlike
        /// DevExpress's export of the laid-out pages.
        /// </summary>
        public void ExportToPdf(Stream stream) => XtraPrinting.Native.DocumentWriters.WritePdf(Document.Lines(), stream);

        public void ExportToPdf(string fileName)
        {
            using (var f = File.Create(fileName)) ExportToPdf(f);
        }

        /// <summary>
        /// Extensions such as .odt and .mht, which DevExpress loads, give Undefined here.
        /// </summary>
        internal static DocumentFormat FormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName ?? "").ToLowerInvariant())
            {
                case ".rtf": return DocumentFormat.Rtf;
                case ".htm":
                case ".html": return DocumentFormat.Html;
                case ".docx": return DocumentFormat.OpenXml;
                case ".doc": return DocumentFormat.Doc;
                case ".txt": return DocumentFormat.PlainText;
                default: return DocumentFormat.Undefined;
            }
        }

        public void Dispose() { }
    }

    public class RichEditControlOptionsBase
    {
        /// <summary>
        /// Capabilities set here change nothing in this stub, whereas DevExpress uses them to
        /// allow, disable or hide document features.
        /// </summary>
        public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new DocumentCapabilitiesOptions();

        public RichEditDocumentImportOptions Import { get; } = new RichEditDocumentImportOptions();

        public RichEditDocumentExportOptions Export { get; } = new RichEditDocumentExportOptions();
    }

    public enum DocumentCapability { Default, Disabled, Enabled, Hidden }

    public class DocumentCapabilitiesOptions
    {
        public DocumentCapability TableStyle { get; set; }
        public DocumentCapability TabSymbol { get; set; }
        public DocumentCapability ParagraphTabs { get; set; }
        public DocumentCapability ParagraphStyle { get; set; }
        public DocumentCapability InlinePictures { get; set; }
        public DocumentCapability Hyperlinks { get; set; }
        public DocumentCapability HeadersFooters { get; set; }
        public DocumentCapability FloatingObjects { get; set; }
        public DocumentCapability Fields { get; set; }
        public DocumentCapability Comments { get; set; }
        public DocumentCapability CharacterStyle { get; set; }
        public DocumentCapability Bookmarks { get; set; }
        public DocumentCapability Tables { get; set; }
        public DocumentCapability Numbering { get; set; }
    }

    public class RichEditDocumentImportOptions
    {
        /// <summary>
        /// These import encodings are not read; Load always decodes as UTF-8 with byte order mark
        /// detection.
        /// </summary>
        public HtmlDocumentImporterOptions Html { get; } = new HtmlDocumentImporterOptions();
        public PlainTextDocumentImporterOptions PlainText { get; } = new PlainTextDocumentImporterOptions();
    }

    public class HtmlDocumentImporterOptions
    {
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public bool AutoDetectEncoding { get; set; } = true;
        public bool AsyncImageLoading { get; set; }
    }

    public class PlainTextDocumentImporterOptions
    {
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public bool AutoDetectEncoding { get; set; } = true;
    }

    public class RichEditDocumentExportOptions
    {
        public HtmlDocumentExporterOptions Html { get; } = new HtmlDocumentExporterOptions();
    }

    public class HtmlDocumentExporterOptions
    {
        public Encoding Encoding { get; set; } = Encoding.UTF8;
    }
}
