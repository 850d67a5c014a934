// Stand-in for DevExpress.XtraRichEdit.API.Native.Document (DevExpress isn't served): the text of a rich
// edit document by paragraphs, with the conversions of the document server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.XtraRichEdit.API.Native
{
    public class SubDocument
    {
        protected StringBuilder text = new StringBuilder();

        public string Text
        {
            // Paragraphs are separated by a single "\n" here, while DevExpress's Document.Text
            // separates them with "\r\n".
            get => text.ToString();
            set { text.Clear(); text.Append((value ?? "").Replace("\r\n", "\n").Replace('\r', '\n')); }
        }

        public DocumentRange Range => new DocumentRange(this, 0, text.Length);

        public DocumentRange InsertText(DocumentPosition pos, string value)
        {
            int at = Math.Max(0, Math.Min(pos?.ToInt() ?? 0, text.Length));
            value = (value ?? "").Replace("\r\n", "\n");
            text.Insert(at, value);
            return new DocumentRange(this, at, value.Length);
        }

        public DocumentRange AppendText(string value) => InsertText(Range.End, value);

        public DocumentRange AppendHtmlText(string html) => AppendText(HtmlConvert.ToText(html));

        public string GetText(DocumentRange range) => Text.Substring(range.Start.ToInt(), range.Length);

        public ParagraphCollection Paragraphs => new ParagraphCollection(this);

        /// <summary>
        /// Returns a fresh object tied to nothing, so formatting set on it and passed to
        /// EndUpdateCharacters is dropped; in DevExpress the properties set between these two calls
        /// apply to the range.
        /// </summary>
        public CharacterProperties BeginUpdateCharacters(DocumentRange range) => new CharacterProperties();

        public void EndUpdateCharacters(CharacterProperties properties) { }

        public void BeginUpdate() { }

        public void EndUpdate() { }

        public void Delete(DocumentRange range)
        {
            text.Remove(range.Start.ToInt(), range.Length);
        }
    }

    public class Document : SubDocument
    {
        public CharacterProperties DefaultCharacterProperties { get; } = new CharacterProperties();

        public DocumentImageCollection Images { get; } = new DocumentImageCollection();

        /// <summary>
        /// Page size and margins set here are read by no load, save or export in this stub, while
        /// DevExpress lays out pages by them.
        /// </summary>
        public SectionCollection Sections { get; } = new SectionCollection();

        public string HtmlText
        {
            get => HtmlConvert.FromText(Text);
            set => Text = HtmlConvert.ToText(value);
        }

        public string RtfText
        {
            get => RtfConvert.FromText(Text);
            set => Text = RtfConvert.ToText(value);
        }

        internal List<string[]> Lines() => Text.Split('\n').Select(l => new[] { l }).ToList();

        /// <summary>
        /// Formats other than OpenXml, Html, Mht, Rtf and PlainText throw unless the content starts
        /// with RTF or HTML markup; DevExpress also reads Doc, OpenDocument, WordML and ePub.
        /// </summary>
        internal void Load(Stream stream, DocumentFormat format)
        {
            if (format == DocumentFormat.OpenXml)
            {
                using (var doc = global::DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(stream, false))
                {
                    var body = doc.MainDocumentPart?.Document?.Body;
                    Text = body == null ? "" : string.Join("\n", body.Descendants<global::DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText));
                }
                return;
            }
            string content;
            using (var r = new StreamReader(stream, Encoding.UTF8, true)) content = r.ReadToEnd();
            switch (format)
            {
                case DocumentFormat.Html:
                case DocumentFormat.Mht: Text = HtmlConvert.ToText(content); break;
                case DocumentFormat.Rtf: Text = RtfConvert.ToText(content); break;
                case DocumentFormat.PlainText: Text = content; break;
                default:
                    if (content.TrimStart().StartsWith("{\\rtf")) Text = RtfConvert.ToText(content);
                    else if (content.TrimStart().StartsWith("<")) Text = HtmlConvert.ToText(content);
                    else throw new NotSupportedException("The rich edit stand-in reads docx, rtf, html and text, not " + format + ".");
                    break;
            }
        }

        /// <summary>
        /// Only OpenXml, Html, Rtf and PlainText are written, and text always goes out as UTF-8
        /// without a byte order mark, ignoring Options.Export; DevExpress also writes Mht, Doc,
        /// OpenDocument and other formats.
        /// </summary>
        internal void Save(Stream stream, DocumentFormat format)
        {
            switch (format)
            {
                case DocumentFormat.OpenXml:
                    XtraPrinting.Native.DocumentWriters.WriteDocx(Lines(), stream);
                    break;
                case DocumentFormat.Html:
                case DocumentFormat.Rtf:
                case DocumentFormat.PlainText:
                    var w = new StreamWriter(stream, new UTF8Encoding(false));
                    w.Write(format == DocumentFormat.Html ? HtmlText : format == DocumentFormat.Rtf ? RtfText : Text.Replace("\n", Environment.NewLine));
                    w.Flush();
                    break;
                default:
                    throw new NotSupportedException("The rich edit stand-in writes docx, rtf, html and text, not " + format + ".");
            }
        }
    }

    public class DocumentPosition
    {
        private readonly int offset;
        internal DocumentPosition(int offset) { this.offset = offset; }
        public int ToInt() => offset;
    }

    public class DocumentRange
    {
        internal DocumentRange(SubDocument document, int start, int length)
        {
            Document = document;
            Start = new DocumentPosition(start);
            End = new DocumentPosition(start + length);
            Length = length;
        }

        internal SubDocument Document { get; }
        public DocumentPosition Start { get; }
        public DocumentPosition End { get; }
        public int Length { get; }
    }

    public class Paragraph
    {
        internal Paragraph(DocumentRange range) { Range = range; }
        public DocumentRange Range { get; }
        /// <summary>
        /// The alignment stays on this Paragraph object only, and each read of Paragraphs builds
        /// new ones, so it never reaches the text or any output, unlike DevExpress, where it
        /// formats the paragraph.
        /// </summary>
        public ParagraphAlignment Alignment { get; set; }
    }

    public enum ParagraphAlignment { Left, Right, Center, Justify }

    public class ParagraphCollection : IEnumerable<Paragraph>
    {
        private readonly List<Paragraph> items = new List<Paragraph>();

        internal ParagraphCollection(SubDocument document)
        {
            string t = document.Text;
            int start = 0;
            foreach (var line in t.Split('\n'))
            {
                items.Add(new Paragraph(new DocumentRange(document, start, line.Length)));
                start += line.Length + 1;
            }
        }

        public int Count => items.Count;
        public Paragraph this[int index] => items[index];
        public IEnumerator<Paragraph> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class CharacterProperties
    {
        public string FontName { get; set; } = "Calibri";
        public float? FontSize { get; set; } = 11;
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public System.Drawing.Color? ForeColor { get; set; }
    }

    public class DocumentImage
    {
        internal DocumentImage(System.Drawing.Image image) { Image = image; }
        public System.Drawing.Image Image { get; }
        public System.Drawing.SizeF Size => Image?.Size ?? System.Drawing.SizeF.Empty;
    }

    public class DocumentImageSource
    {
        private DocumentImageSource(System.Drawing.Image image) { Image = image; }
        internal System.Drawing.Image Image { get; }
        public static DocumentImageSource FromStream(Stream stream) => new DocumentImageSource(System.Drawing.Image.FromStream(stream));
        public static DocumentImageSource FromImage(System.Drawing.Image image) => new DocumentImageSource(image);
        public static DocumentImageSource FromFile(string fileName) => new DocumentImageSource(System.Drawing.Image.FromFile(fileName));
    }

    public class DocumentImageCollection : List<DocumentImage>
    {
        /// <summary>
        /// Only adds to this list and puts no picture into the text, whereas DevExpress's Append
        /// inserts the picture at the end of the document.
        /// </summary>
        public DocumentImage Append(DocumentImageSource source)
        {
            var image = new DocumentImage(source.Image);
            Add(image);
            return image;
        }
    }

    public class Section
    {
        public SectionPage Page { get; } = new SectionPage();
        public SectionMargins Margins { get; } = new SectionMargins();
    }

    public class SectionPage
    {
        public float Width { get; set; } = 2480;
        public float Height { get; set; } = 3508;
        public bool Landscape { get; set; }
    }

    public class SectionMargins
    {
        public float Left { get; set; } = 300;
        public float Right { get; set; } = 300;
        public float Top { get; set; } = 300;
        public float Bottom { get; set; } = 300;
    }

    public class SectionCollection : List<Section>
    {
        public SectionCollection() { Add(new Section()); }
    }

    /// <summary>Reduces HTML to its text (block ends become line breaks) and wraps text in a simple page.</summary>
    internal static class HtmlConvert
    {
        public static string ToText(string html)
        {
            if (string.IsNullOrEmpty(html)) return "";
            var s = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<br\s*/?>|</p>|</div>|</tr>|</li>|</h[1-6]>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]+>", "");
            s = WebUtility.HtmlDecode(s).Replace("\r\n", "\n").Replace('\u00A0', ' ');
            return s.Trim('\n');
        }

        public static string FromText(string text) =>
            "<html><body>" + string.Join("", (text ?? "").Split('\n').Select(l => "<p>" + WebUtility.HtmlEncode(l) + "</p>")) + "</body></html>";
    }

    /// <summary>Reduces RTF to its text and writes text as the simplest RTF.</summary>
    internal static class RtfConvert
    {
        public static string ToText(string rtf)
        {
            if (string.IsNullOrEmpty(rtf)) return "";
            if (!rtf.TrimStart().StartsWith("{\\rtf")) return rtf;
            var sb = new StringBuilder();
            int depth = 0, skipDepth = -1;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{') { depth++; if (i + 2 < rtf.Length && rtf[i + 1] == '\\' && rtf[i + 2] == '*' && skipDepth < 0) skipDepth = depth; continue; }
                if (c == '}') { if (depth == skipDepth) skipDepth = -1; depth--; continue; }
                if (c == '\\')
                {
                    int j = i + 1;
                    if (j < rtf.Length && (rtf[j] == '\\' || rtf[j] == '{' || rtf[j] == '}')) { if (skipDepth < 0) sb.Append(rtf[j]); i = j; continue; }
                    if (j < rtf.Length && rtf[j] == '\'') { if (skipDepth < 0 && j + 2 < rtf.Length) sb.Append(Encoding.GetEncoding(1250).GetString(new[] { Convert.ToByte(rtf.Substring(j + 1, 2), 16) })); i = j + 2; continue; }
                    while (j < rtf.Length && char.IsLetter(rtf[j])) j++;
                    string word = rtf.Substring(i + 1, j - i - 1);
                    int k = j;
                    while (k < rtf.Length && (char.IsDigit(rtf[k]) || rtf[k] == '-')) k++;
                    string num = rtf.Substring(j, k - j);
                    if (k < rtf.Length && rtf[k] == ' ') k++;
                    i = k - 1;
                    if (word == "fonttbl" || word == "colortbl" || word == "stylesheet" || word == "info" || word == "pict") skipDepth = depth;
                    if (skipDepth >= 0) continue;
                    if (word == "par" || word == "line") sb.Append('\n');
                    else if (word == "tab") sb.Append('\t');
                    else if (word == "u" && int.TryParse(num, out int code)) { sb.Append((char)(code < 0 ? code + 65536 : code)); if (i + 1 < rtf.Length && rtf[i + 1] == '?') i++; }
                    continue;
                }
                if (c == '\r' || c == '\n') continue;
                if (skipDepth < 0 && depth > 0) sb.Append(c);
            }
            return sb.ToString().TrimEnd('\n');
        }

        public static string FromText(string text)
        {
            var sb = new StringBuilder("{\\rtf1\\ansi\\deff0 ");
            foreach (char c in text ?? "")
            {
                if (c == '\n') sb.Append("\\par ");
                else if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c > 127) sb.Append("\\u").Append((int)(short)c).Append('?');
                else sb.Append(c);
            }
            return sb.Append('}').ToString();
        }
    }
}
