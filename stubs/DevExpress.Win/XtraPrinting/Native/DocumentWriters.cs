// Stand-in part of DevExpress.XtraPrinting (DevExpress isn't served): hands a document's rows of text to
// the served writers of each format (PdfPig, Open XML SDK, ClosedXML); text and CSV are written as lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DevExpress.XtraPrinting.Native
{
    internal static class DocumentWriters
    {
        public static void WritePdf(List<string[]> rows, Stream stream)
        {
            var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
            var font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
            var size = UglyToad.PdfPig.Content.PageSize.A4;
            UglyToad.PdfPig.Writer.PdfPageBuilder page = null;
            double y = 0;
            foreach (var line in rows.Select(r => string.Join("   ", r)).DefaultIfEmpty(""))
            {
                if (page == null || y < 40)
                {
                    page = builder.AddPage(size);
                    y = page.PageSize.Height - 50;
                }
                page.AddText(ToWinAnsi(line), 10, new UglyToad.PdfPig.Core.PdfPoint(40, y), font);
                y -= 14;
            }
            var bytes = builder.Build();
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The standard fonts carry WinAnsi characters only; others lose their accents.</summary>
        private static string ToWinAnsi(string s)
        {
            var sb = new StringBuilder();
            foreach (char ch in s.Normalize(NormalizationForm.FormD))
                if (ch < 256 && !char.IsControl(ch)) sb.Append(ch);
                else if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.NonSpacingMark) sb.Append('?');
            return sb.ToString();
        }

        public static void WriteDocx(List<string[]> rows, Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(ms, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    var main = doc.AddMainDocumentPart();
                    var body = new DocumentFormat.OpenXml.Wordprocessing.Body();
                    foreach (var r in rows)
                        body.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(
                            new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Text(string.Join("\t", r)) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve })));
                    main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(body);
                }
                ms.Position = 0;
                ms.CopyTo(stream);
            }
        }

        public static void WriteXlsx(List<string[]> rows, Stream stream)
        {
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.Worksheets.Add("Sheet1");
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        ws.Cell(r + 1, c + 1).Value = rows[r][c];
                wb.SaveAs(stream);
            }
        }

        public static void WriteHtml(List<string[]> rows, Stream stream)
        {
            var w = new StreamWriter(stream, new UTF8Encoding(false));
            w.Write("<html><body><table>");
            foreach (var r in rows)
                w.Write("<tr>" + string.Concat(r.Select(c => "<td>" + System.Net.WebUtility.HtmlEncode(c) + "</td>")) + "</tr>");
            w.Write("</table></body></html>");
            w.Flush();
        }

        public static void WriteText(List<string[]> rows, Stream stream, string separator)
        {
            var w = new StreamWriter(stream, new UTF8Encoding(false));
            foreach (var r in rows) w.WriteLine(string.Join(separator, r));
            w.Flush();
        }
    }
}
