// Stand-in for DevExpress.XtraRichEdit.Services.IFormatDetectorService (DevExpress isn't served): tells a
// document's format from its first bytes (zip → DOCX, "{\rtf" → RTF, a tag → HTML, else plain text).
using System.IO;
using System.Text;

namespace DevExpress.XtraRichEdit.Services
{
    public interface IFormatDetectorService
    {
        DocumentFormat DetectFormat(Stream stream);
    }

    internal class FormatDetectorService : IFormatDetectorService
    {
        public DocumentFormat DetectFormat(Stream stream)
        {
            long start = stream.CanSeek ? stream.Position : 0;
            var head = new byte[512];
            int n = stream.Read(head, 0, head.Length);
            if (stream.CanSeek) stream.Position = start;
            if (n >= 4 && head[0] == 0x50 && head[1] == 0x4B) return DocumentFormat.OpenXml;
            if (n >= 8 && head[0] == 0xD0 && head[1] == 0xCF) return DocumentFormat.Doc;
            string text = Encoding.UTF8.GetString(head, 0, n).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (text.StartsWith("{\\rtf")) return DocumentFormat.Rtf;
            if (text.StartsWith("<")) return DocumentFormat.Html;
            return n == 0 ? DocumentFormat.Undefined : DocumentFormat.PlainText;
        }
    }
}
