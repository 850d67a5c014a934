// Stand-in for DevExpress.XtraRichEdit.Model (DevExpress isn't served): a document model and the
// converters between it and the text of an edit value (plain text, RTF or HTML).
using System.Text;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;

namespace DevExpress.XtraRichEdit.Model
{
    public class DocumentModel : System.IDisposable
    {
        public void Dispose() { }

        public DocumentModel(DocumentFormatsDependencies dependencies) { }

        internal Document Document { get; } = new Document();
    }

    public class StringEditValueToDocumentModelConverter
    {
        private readonly DocumentFormat format;

        /// <summary>
        /// The encoding argument is ignored, and byte arrays are always read as UTF-8.
        /// </summary>
        public StringEditValueToDocumentModelConverter(DocumentFormat format, Encoding encoding) { this.format = format; }

        public void ConvertToDocumentModel(DocumentModel model, object editValue)
        {
            string s = editValue is byte[] bytes ? Encoding.UTF8.GetString(bytes) : editValue as string ?? "";
            if (format == DocumentFormat.Rtf) model.Document.RtfText = s;
            else if (format == DocumentFormat.Html) model.Document.HtmlText = s;
            else model.Document.Text = s;
        }
    }

    public class DocumentModelToStringConverter
    {
        private readonly DocumentFormat format;

        public DocumentModelToStringConverter(DocumentFormat format, Encoding encoding) { this.format = format; }

        public object ConvertToEditValue(DocumentModel model) =>
            format == DocumentFormat.Rtf ? model.Document.RtfText : format == DocumentFormat.Html ? model.Document.HtmlText : model.Document.Text;
    }
}
