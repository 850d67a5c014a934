using System.IO;
using System.Net.Mail;
using Torravio.Framework;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Rozšiřuje <see cref="AXReport"/> o export do optimalizovaných formátů.
    /// </summary>
    public static class AxReportCoreExtensions
    {
        /// <summary>
        /// Nastavení exportů z helper reportu předaného do metody.
        /// </summary>
        public enum ReportExportType
        {
            /// <summary>
            /// The enum values are not consulted by any export method here; each method picks its
            /// format by its own name.
            /// </summary>
            Pdf,
            Html
        }

        /// <summary>
        /// Exportuje report do PDF pro serverové generování a předávání dokumentů.
        /// </summary>
        public static Stream ExportReportToPdf(this AXReport report, PdfExportOptions options = null)
        {
            // The caller owns the returned stream and must dispose it. It is not wrapped in using
            // because it has to outlive this method.
            MemoryStream buffer = new MemoryStream();
            if (options == null)
                report.ExportToPdf(buffer, null);
            else
                report.ExportToPdf(buffer, options);
            // Rewinds to the start so the caller reads from byte 0 instead of getting an empty
            // read at the end of what was written.
            buffer.Position = 0;
            return buffer;
        }

        /// <summary>
        /// Exportuje report do CSV pro serverové generování a předávání dokumentů.
        /// </summary>
        /// <param name="report">Report, který chceme exportovat.</param>
        public static Stream ExportReportToCsv(this AXReport report, CsvExportOptions options = null)
        {
            // The returned stream is owned and disposed by the caller, as with the PDF export.
            MemoryStream buffer = new MemoryStream();
            if (options == null)
                report.ExportToCsv(buffer, null);
            else
                report.ExportToCsv(buffer, options);
            // Without this rewind the caller would read nothing, because the write left the
            // position at the end.
            buffer.Position = 0;
            return buffer;
        }

        /// <summary>
        /// Exportuje report do HTML pro serverové generování a předávání dokumentů.
        /// </summary>
        /// <param name="report">Report, který chceme exportovat.</param>
        public static string ExportReportToHtml(this AXReport report, HtmlExportOptions options = null, bool tableLayout = true)
        {
            string htmlResult = null;
            using (MemoryStream buffer = new MemoryStream())
            {
                if (options == null)
                {
                    // This takes the report's own option object, not a copy, so the settings below
                    // also stay on the report for later exports. A caller-supplied object is
                    // changed in the same way.
                    options = report.ExportOptions.Html;
                }
                // These four settings always override whatever the caller passed. They make the
                // output a single self-contained string with images, CSS and links inline.
                options.EmbedImagesInHTML = true;
                options.UseHRefHyperlinks = true;
                options.InlineCss = true;
                options.TableLayout = tableLayout;

                report.ExportToHtml(buffer, options);
                // Rewinding is required before reading. The StreamReader then disposes the buffer
                // as well, which the outer using tolerates.
                buffer.Position = 0;
                using (StreamReader sr = new StreamReader(buffer))
                {
                    htmlResult = sr.ReadToEnd();
                }
            }

            return htmlResult;
        }

        /// <summary>
        /// Exportuje report do XLSX pro serverové generování a předávání dokumentů.
        /// </summary>
        /// <param name="report">Report, který chceme exportovat.</param>
        public static Stream ExportReportToXls(this AXReport report, XlsxExportOptions options = null)
        {
            // As with the PDF export, the caller takes ownership of this stream.
            MemoryStream buffer = new MemoryStream();
            if (options == null)
            {
                // This is the report's own option instance, so RawDataMode stays set on the report
                // afterwards. Caller-supplied options are used unchanged, without RawDataMode
                // being forced.
                options = report.ExportOptions.Xlsx;
                options.RawDataMode = true;
            }

            report.ExportToXlsx(buffer, options);
            buffer.Position = 0;
            return buffer;
        }

        /// <summary>
        /// Exportuje report do MAIL zprávy pro serverové generování a předávání dokumentů.
        /// </summary>
        /// <param name="report">Report, který chceme exportovat.</param>
        public static MailMessage ExportReportToMailMessage(this AXReport report, string from, string to, string subject, MailMessageExportOptions options = null)
        {
            // Null options fall through to the library overload that uses the report's default
            // mail options.
            if (options != null)
                return report.ExportToMail(options, from, to, subject);

            return report.ExportToMail(from, to, subject);
        }

        /// <summary>
        /// Exportuje report do TXT pro serverové generování a předávání dokumentů.
        /// </summary>
        /// <param name="report">Report, který chceme exportovat.</param>
        public static string ExportReportToTxt(this AXReport report, TextExportOptions options = null)
        {
            // The result holds plain text; only the variable name suggests HTML.
            string htmlResult = null;
            using (MemoryStream buffer = new MemoryStream())
            {
                if (options == null)
                    report.ExportToText(buffer, null);
                else
                    report.ExportToText(buffer, options);
                // Reading starts at 0. Without the rewind ReadToEnd would return an empty string.
                buffer.Position = 0;

                using (StreamReader sr = new StreamReader(buffer))
                {
                    htmlResult = sr.ReadToEnd();
                }
            }

            return htmlResult;
        }
    }
}
