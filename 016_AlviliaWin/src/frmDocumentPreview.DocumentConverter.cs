/*
 * Turns a preview source into PDF bytes. Callers first read the stream with ReadSourceBytesAsync,
 * then pass the bytes, the file extension and an image flag to ConvertToPdf. PDF input is returned
 * unchanged. Excel and CSV files go through a spreadsheet workbook, Word files and images go
 * through a rich-text document server, and .eml messages are parsed with MimeKit, rendered as
 * header plus body, and have their attachments embedded in the resulting PDF. Inline e-mail images
 * reach the HTML importer through EmbeddedResourceService, and unsupported or unreadable input
 * ends in an exception rather than an empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Office.Services;
using DevExpress.Pdf;
using DevExpress.Spreadsheet;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Services;
using DevExpress.XtraSpreadsheet.Import;
using MimeKit;
using MimeKit.Text;

namespace Alvilia.Win;

internal static class DocumentPreviewConverter
{
    /// <summary>
    /// Copies the stream into memory from its start when it can seek; a non-seekable stream is read
    /// from its current position. Throws for a null stream and when zero bytes were read.
    /// </summary>
    internal static async Task<byte[]> ReadSourceBytesAsync(Stream source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (source.CanSeek)
        {
            source.Position = 0;
        }

        using var buffer = new MemoryStream();
        await source.CopyToAsync(buffer).ConfigureAwait(false);

        if (buffer.Length == 0)
        {
            throw new InvalidDataException("Soubor neobsahuje žádná data pro náhled.");
        }

        return buffer.ToArray();
    }

    /// <summary>
    /// The extension is matched case-insensitively with or without a leading dot, so ".DOCX" and
    /// "docx" both reach the Word path. A null extension matches no branch and ends in
    /// NotSupportedException unless isImage is set. isImage is only consulted after the pdf,
    /// spreadsheet and eml checks, so those extensions take precedence over the flag.
    /// </summary>
    internal static byte[] ConvertToPdf(byte[] source, string extension, bool isImage)
    {
        extension = extension?.TrimStart('.').ToLowerInvariant();

        if (extension == "pdf")
        {
            // PDF needs no conversion; the caller gets back the same array instance.
            return source;
        }

        using var input = new MemoryStream(source, writable: false);
        using var output = new MemoryStream();

        if (extension == "xls" || extension == "xlsx" || extension == "csv")
        {
            using var workbook = new Workbook();

            if (extension == "csv")
            {
                // For CSV the encoding is fixed from the raw bytes before loading instead of being
                // left to the importer.
                ConfigureCsvImport(workbook.Options.Import.Csv, source);
            }

            // Any extension reaching here that is neither xls nor csv is loaded as xlsx.
            var format = extension == "xls"
                ? DevExpress.Spreadsheet.DocumentFormat.Xls
                : extension == "csv"
                    ? DevExpress.Spreadsheet.DocumentFormat.Csv
                    : DevExpress.Spreadsheet.DocumentFormat.Xlsx;

            // LoadDocument signals failure by returning false, which is turned into an exception
            // here.
            if (!workbook.LoadDocument(input, format))
            {
                throw new InvalidDataException("Soubor se nepodařilo načíst jako sešit Excelu.");
            }

            workbook.ExportToPdf(output);
            return output.ToArray();
        }

        if (extension == "eml")
        {
            return ConvertEmail(input);
        }

        using var server = new RichEditDocumentServer();
        // With no message given, this service holds no resources and returns null for every URI
        // the document asks for.
        server.ReplaceService<IUriStreamService>(new EmbeddedResourceService());

        if (isImage)
        {
            // The image goes into the first section, and the page is sized to the image plus the
            // margins. For example, a 500-wide image with margins of 50 on each side gives a
            // 600-wide page, so the image keeps its size on a single page.
            var image = server.Document.Images.Append(DocumentImageSource.FromStream(input));
            var section = server.Document.Sections[0];
            section.Page.Width = image.Size.Width + section.Margins.Right + section.Margins.Left;
            section.Page.Height = image.Size.Height + section.Margins.Top + section.Margins.Bottom;
        }
        else if (extension == "doc" || extension == "docx")
        {
            LoadWord(server, source);
        }
        else
        {
            throw new NotSupportedException("Náhled souborů ." + extension + " není podporován.");
        }

        server.ExportToPdf(output);
        return output.ToArray();
    }

    /// <summary>
    /// Loads the body first and then inserts the header at the document start, so the header sits
    /// above the body. Without attachments the body PDF is returned as is. Otherwise that PDF is
    /// reloaded into a PDF processor, each attachment is added as an embedded file, and the result
    /// is saved again.
    /// </summary>
    private static byte[] ConvertEmail(Stream input)
    {
        var email = ReadEmail(input);
        using var server = new RichEditDocumentServer();
        LoadEmailBody(server, email);
        server.Document.InsertText(server.Document.Range.Start, email.Header + Environment.NewLine);

        using var bodyPdf = new MemoryStream();
        server.ExportToPdf(bodyPdf);

        if (email.Attachments.Length == 0)
        {
            return bodyPdf.ToArray();
        }

        // Rewinds the buffer that was just written so the processor reads it from the beginning.
        bodyPdf.Position = 0;
        using var report = new PdfDocumentProcessor();
        report.LoadDocument(bodyPdf);

        foreach (var attachment in email.Attachments)
        {
            report.AttachFile(new PdfFileAttachment
            {
                FileName = attachment.FileName,
                MimeType = attachment.MimeType,
                Data = attachment.Data
            });
        }

        using var output = new MemoryStream();
        report.SaveDocument(output);
        return output.ToArray();
    }

    /// <summary>
    /// Detects the real format from the bytes instead of trusting the extension, then rewinds
    /// because detection consumed the stream. Undefined and plain-text results are rejected, so a
    /// text file named .doc fails instead of being previewed as text.
    /// </summary>
    internal static void LoadWord(IRichEditDocumentServer server, byte[] source)
    {
        server.ReplaceService<IUriStreamService>(new EmbeddedResourceService());

        using var input = new MemoryStream(source, writable: false);
        var format = server.GetService<IFormatDetectorService>().DetectFormat(input);
        input.Position = 0;

        if (format == DevExpress.XtraRichEdit.DocumentFormat.Undefined || format == DevExpress.XtraRichEdit.DocumentFormat.PlainText || !server.LoadDocument(input, format))
        {
            throw new InvalidDataException("Soubor se nepodařilo načíst jako dokument Wordu.");
        }
    }

    /// <summary>
    /// The importer's own encoding detection is switched off and replaced by DetectCsvEncoding. The
    /// delimiter is still detected automatically, and values are parsed with the current culture.
    /// </summary>
    internal static void ConfigureCsvImport(CsvDocumentImporterOptions options, byte[] source)
    {
        options.AutoDetectDelimiter = true;
        options.AutoDetectEncoding = false;
        options.Encoding = DetectCsvEncoding(source);
        options.Culture = System.Globalization.CultureInfo.CurrentCulture;
    }

    /// <summary>
    /// Byte order marks are checked longest first because the UTF-32 little-endian mark FF FE 00 00
    /// starts with the UTF-16 little-endian mark FF FE and would otherwise be read as UTF-16.
    /// Without a mark, the bytes are tried as strict UTF-8, and code page 1250 is used if any byte
    /// sequence is invalid.
    /// </summary>
    private static Encoding DetectCsvEncoding(byte[] source)
    {
        if (source.Length >= 4)
        {
            if (source[0] == 0xFF && source[1] == 0xFE && source[2] == 0x00 && source[3] == 0x00)
            {
                return Encoding.UTF32;
            }
            if (source[0] == 0x00 && source[1] == 0x00 && source[2] == 0xFE && source[3] == 0xFF)
            {
                return new UTF32Encoding(bigEndian: true, byteOrderMark: true);
            }
        }

        if (source.Length >= 2)
        {
            if (source[0] == 0xFF && source[1] == 0xFE)
            {
                return Encoding.Unicode;
            }
            if (source[0] == 0xFE && source[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }
        }

        try
        {
            // throwOnInvalidBytes makes GetCharCount throw on the first invalid sequence; the
            // count is discarded and only success matters. Pure ASCII and an empty array both pass
            // and are treated as UTF-8.
            new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true).GetCharCount(source);
            return Encoding.UTF8;
        }
        catch (DecoderFallbackException)
        {
            return CodePagesEncodingProvider.Instance.GetEncoding(1250);
        }
    }

    /// <summary>
    /// The message's resource service is installed before loading so that cid: and Content-Location
    /// references resolve. With asynchronous loading off, images are fetched during LoadDocument
    /// rather than later.
    /// </summary>
    internal static void LoadEmailBody(IRichEditDocumentServer server, EmailPreview email)
    {
        server.ReplaceService<IUriStreamService>(email.Resources);
        server.Options.Import.Html.AsyncImageLoading = false;

        if (!string.IsNullOrEmpty(email.HtmlBody))
        {
            // The string is written as UTF-8 and the importer is pinned to UTF-8, so the bytes are
            // decoded with the same encoding they were written in.
            using var input = new MemoryStream(Encoding.UTF8.GetBytes(email.HtmlBody));
            server.Options.Import.Html.AutoDetectEncoding = false;
            server.Options.Import.Html.Encoding = Encoding.UTF8;

            if (!server.LoadDocument(input, DevExpress.XtraRichEdit.DocumentFormat.Html))
            {
                throw new InvalidDataException("Nepodařilo se načíst HTML tělo e-mailu.");
            }
        }
        else
        {
            // Without an HTML body the plain text is shown, or a fixed placeholder when there is
            // no text either.
            server.Text = email.TextBody ?? "(Zpráva nemá textové tělo.)";
        }
    }

    /// <summary>
    /// Builds a header of subject, sender and recipients, adding copy, date and attachment lines
    /// only when present. A date equal to DateTimeOffset.MinValue counts as missing. Attachments
    /// are materialized first so the de-duplicated names listed in the header match those embedded
    /// by ConvertEmail.
    /// </summary>
    internal static EmailPreview ReadEmail(Stream input)
    {
        using var message = MimeMessage.Load(input);
        var attachments = ReadAttachments(message).ToArray();
        var header = new StringBuilder();
        header.AppendLine("Předmět: " + message.Subject);
        header.AppendLine("Od: " + message.From);
        header.AppendLine("Komu: " + message.To);
        if (message.Cc.Count > 0)
        {
            header.AppendLine("Kopie: " + message.Cc);
        }
        if (message.Date != DateTimeOffset.MinValue)
        {
            header.AppendLine("Datum: " + message.Date.ToString("dd.MM.yyyy HH:mm zzz"));
        }
        if (attachments.Length > 0)
        {
            header.AppendLine("Přílohy: " + string.Join(", ", attachments.Select(x => x.FileName)));
        }

        // The HTML body is re-serialized with comments removed. An empty one becomes null so that
        // LoadEmailBody takes the text path.
        return new EmailPreview
        {
            Header = header.ToString(),
            HtmlBody = string.IsNullOrEmpty(message.HtmlBody) ? null : new HtmlToHtml { FilterComments = true }.Convert(message.HtmlBody),
            TextBody = message.TextBody,
            Attachments = attachments,
            Resources = new EmbeddedResourceService(message)
        };
    }

    /// <summary>
    /// Yields each attachment as decoded bytes under a file name that is cleaned and unique within
    /// the message. An attached message is written out whole as .eml data, and a MIME part is
    /// content-decoded; any other entity, or a part without content, is skipped.
    /// </summary>
    private static IEnumerable<EmailAttachment> ReadAttachments(MimeMessage message)
    {
        var usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var entity in message.Attachments)
        {
            using var output = new MemoryStream();
            string fileName;

            if (entity is MessagePart rfc822)
            {
                rfc822.Message.WriteTo(output);
                fileName = entity.ContentDisposition?.FileName
                    ?? entity.ContentType.Name
                    ?? "zprava.eml";
            }
            else if (entity is MimePart part && part.Content != null)
            {
                part.Content.DecodeTo(output);
                fileName = part.FileName;
            }
            else
            {
                continue;
            }

            // Backslashes become slashes so that directory parts in either style are stripped, and
            // then each invalid file-name character becomes an underscore. On Windows,
            // "..\docs\a?b.txt" ends as "a_b.txt".
            string name = Path.GetFileName((fileName ?? "priloha").Replace('\\', '/'));
            name = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));

            // A name that is blank or is just a directory reference after cleaning falls back to
            // the default name.
            if (string.IsNullOrWhiteSpace(name) || name == "." || name == "..")
            {
                name = "priloha";
            }

            // Names are compared ignoring case, and a repeat gets a counter before its extension.
            // A third "report.pdf" tries "report (2).pdf", finds it taken, and becomes "report
            // (3).pdf".
            string unique = name;
            int suffix = 2;
            while (!usedNames.Add(unique))
            {
                unique = $"{Path.GetFileNameWithoutExtension(name)} ({suffix}){Path.GetExtension(name)}";
                suffix++;
            }

            yield return new EmailAttachment
            {
                FileName = unique,
                MimeType = entity.ContentType.MimeType,
                Data = output.ToArray()
            };
        }
    }

    /// <summary>
    /// Holds what ReadEmail extracted: header text, HTML body or null, text body, attachments, and
    /// the service that resolves inline images.
    /// </summary>
    internal sealed class EmailPreview
    {
        public string Header { get; set; }
        public string HtmlBody { get; set; }
        public string TextBody { get; set; }
        public EmailAttachment[] Attachments { get; set; }
        public IUriStreamService Resources { get; set; }
    }

    internal sealed class EmailAttachment
    {
        public string FileName { get; set; }
        public string MimeType { get; set; }
        public byte[] Data { get; set; }
        public override string ToString() => FileName;
    }

    /// <summary>
    /// Answers resource URIs from an in-memory dictionary; without a message it knows no URIs. Only
    /// image parts not marked as attachments are stored, keyed by "cid:" plus Content-ID and by the
    /// Content-Location text, so an image with both can be found either way. Keys are
    /// case-sensitive, and a later part with the same key overwrites an earlier one.
    /// </summary>
    private sealed class EmbeddedResourceService : IUriStreamService
    {
        private readonly Dictionary<string, byte[]> resources = new(StringComparer.Ordinal);

        public EmbeddedResourceService(MimeMessage message = null)
        {
            if (message == null)
            {
                return;
            }

            foreach (var entity in message.BodyParts.OfType<MimePart>().Where(x => x.ContentType.MediaType == "image" && !x.IsAttachment))
            {
                if (entity.Content == null)
                {
                    continue;
                }

                using var output = new MemoryStream();
                entity.Content.DecodeTo(output);
                var bytes = output.ToArray();

                if (!string.IsNullOrEmpty(entity.ContentId))
                {
                    resources["cid:" + entity.ContentId] = bytes;
                }
                if (entity.ContentLocation != null)
                {
                    resources[entity.ContentLocation.ToString()] = bytes;
                }
            }
        }

        /// <summary>
        /// Every call returns a new read-only stream over the stored bytes, so repeated requests
        /// never share a position. An unknown or null URI yields null.
        /// </summary>
        public Stream GetStream(string uri)
        {
            return uri != null && resources.TryGetValue(uri, out var bytes)
                ? new MemoryStream(bytes, writable: false)
                : null;
        }

        public void RegisterProvider(IUriStreamProvider provider)
        {
        }

        public void UnregisterProvider(IUriStreamProvider provider)
        {
        }
    }
}
