/*
 * Turns a selected document into the input sent to an AI model: text from a PDF text layer, text
 * from local Tesseract OCR, rendered page images for a vision model, or the original files
 * unchanged. Extract handles one PDF or image and tries the cheapest usable route first, in that
 * order, falling back when text is too sparse or OCR confidence too low. ExtractText runs several
 * files through Extract or the local document readers and joins their text with file markers,
 * while CreateVisualInput and UseOriginalFiles build image-only or file-only inputs. A single
 * Tesseract engine is shared process-wide under one lock and disposed at process exit. Every text
 * result is capped at MaximumTextLength by cutting out its middle.
 */
using System.Globalization;
using System.Text;
using DevExpress.Pdf;
using DevExpress.Spreadsheet;
using DevExpress.XtraRichEdit;
#pragma warning disable CS0618
using TesseractOCR;
using TesseractOCR.Enums;
#pragma warning restore CS0618
using Alvilia.Komunikace.Core.AI;
using System.IO;

namespace Alvilia.Aplikace;

/// <summary>
/// Převede vybraný doklad na formát, který dostane AI model.
/// </summary>
public static class AiInvoiceInputExtractor
{
    /// <summary>
    /// Guards the shared OCR engine: its lazy creation, every use during OCR, and its disposal at
    /// process exit.
    /// </summary>
    private static readonly object OcrSync = new();

    /// <summary>
    /// Tesseract language codes joined with '+', so one engine recognizes all four languages at
    /// once.
    /// </summary>
    private const string OcrLanguages = "ces+slk+eng+deu";
    /// <summary>
    /// Mean page confidence, in percent, that OCR text must reach before Extract accepts it without
    /// asking the user.
    /// </summary>
    private const double MinimumOcrConfidencePercent = 45.0;
    /// <summary>
    /// Character cap applied by Truncate to every text handed to the model; readers also stop early
    /// once their builder passes it.
    /// </summary>
    private const int MaximumTextLength = 100_000;
    /// <summary>
    /// Total decoded size allowed for one email's attachments, 25 MiB (26,214,400 bytes), counted
    /// separately for each nested message.
    /// </summary>
    private const long MaximumEmailAttachmentBytes = 25L * 1024L * 1024L;
    /// <summary>
    /// A message at this depth or deeper lists no attachments; the top-level email is depth 0, so
    /// attachments are read at depths 0 and 1 only.
    /// </summary>
    private const int MaximumEmailNestingDepth = 2;
    /// <summary>
    /// Created lazily by GetOcrEngine and reset to null by DisposeOcrEngine.
    /// </summary>
    private static Engine? _ocrEngine;
    private static bool _ocrEngineCleanupRegistered;

    /// <summary>
    /// Tries the PDF text layer first, then OCR of rendered pages or the image itself, then a
    /// vision model; with allowVisionFallback false, low-confidence OCR text is still returned if
    /// non-empty, and otherwise an InvalidDataException is thrown.
    /// </summary>
    public static AiInvoiceInput Extract(byte[] documentBytes, string? extension = null, CancellationToken cancellationToken = default, bool allowVisionFallback = true)
    {
        ArgumentNullException.ThrowIfNull(documentBytes);

        if (documentBytes.Length == 0)
        {
            throw new InvalidDataException("Dokument je prázdný.");
        }

        cancellationToken.ThrowIfCancellationRequested();
        var diagnostics = new List<string>();

        IReadOnlyList<AiImageInput> renderedPages;
        // Stays 1 for images; for PDFs it is overwritten with the real page count by ReadPdfText.
        int pageCount = 1;

        if (IsPdf(documentBytes, extension))
        {
            // Throws for PDFs with no pages or more than 20 pages, so no rendering or OCR is
            // attempted for them.
            string pdfText = ReadPdfText(documentBytes, out pageCount);
            if (IsUsableText(pdfText, pageCount))
            {
                return new AiInvoiceInput
                {
                    Mode = AiInvoiceInputMode.PdfText,
                    Text = BuildPdfTextInput(pdfText, pageCount),
                    RecognizedText = Truncate(pdfText),
                    PageCount = pageCount,
                    Diagnostic = "Použita textová vrstva PDF.",
                };
            }

            diagnostics.Add("Textová vrstva PDF neobsahovala dostatek použitelných dat.");
            // The renderer gets a page cap of 20, matching the limit enforced in ReadPdfText.
            renderedPages = AiInvoicePdfRenderer.Render(documentBytes, cancellationToken, 20, 2400);
        }
        else
        {
            // Anything that is not a PDF is treated as a single page image whose media type is
            // sniffed from its bytes or extension.
            renderedPages =
            [
                new AiImageInput(documentBytes, DetectImageMediaType(documentBytes, extension)),
            ];
        }

        OcrResult? ocrResult = null;
        try
        {
            ocrResult = ReadImagesWithOcr(renderedPages, cancellationToken);
            // Usability is judged on the plain OCR text, but the structured text with positions is
            // what gets sent.
            if (IsUsableText(ocrResult.PlainText, pageCount) &&
                ocrResult.ConfidencePercent >= MinimumOcrConfidencePercent)
            {
                diagnostics.Add("Použito lokální OCR.");
                return new AiInvoiceInput
                {
                    Mode = AiInvoiceInputMode.OcrText,
                    Text = Truncate(ocrResult.StructuredText),
                    RecognizedText = Truncate(ocrResult.StructuredText),
                    PageCount = pageCount,
                    OcrConfidencePercent = ocrResult.ConfidencePercent,
                    Diagnostic = string.Join(" ", diagnostics),
                };
            }

            // The user chose text-only, so weak OCR text is still sent as long as it contains
            // something.
            if (!allowVisionFallback && !string.IsNullOrWhiteSpace(ocrResult.PlainText))
            {
                diagnostics.Add(
                    $"OCR má nízkou jistotu {ocrResult.ConfidencePercent:0.0} %, ale uživatel zvolil odeslání textu.");
                return new AiInvoiceInput
                {
                    Mode = AiInvoiceInputMode.OcrText,
                    Text = Truncate(ocrResult.StructuredText),
                    RecognizedText = Truncate(ocrResult.StructuredText),
                    PageCount = pageCount,
                    OcrConfidencePercent = ocrResult.ConfidencePercent,
                    Diagnostic = string.Join(" ", diagnostics),
                };
            }

            if (!allowVisionFallback)
            {
                throw new InvalidDataException(
                    $"OCR nevrátilo použitelný text (jistota {ocrResult.ConfidencePercent:0.0} %). " +
                    "Zvolte nativní odeslání souboru do AI.");
            }

            diagnostics.Add(
                $"OCR nebylo dostatečně spolehlivé (jistota {ocrResult.ConfidencePercent:0.0} %). Použije se vision model.");
        }
        catch (OperationCanceledException)
        {
            // Cancellation must not be turned into a vision fallback or wrapped as an OCR failure.
            throw;
        }
        catch (InvalidDataException) when (!allowVisionFallback)
        {
            // Lets the InvalidDataException raised above for unusable OCR pass unchanged instead
            // of being rewrapped by the general handler below.
            throw;
        }
        catch (Exception exception)
        {
            // Any other OCR failure, such as missing tessdata or an image Tesseract cannot load,
            // either becomes a user-facing error or a note in the diagnostics.
            if (!allowVisionFallback)
            {
                throw new InvalidDataException("OCR se nepodařilo spustit. Zvolte nativní odeslání souboru do AI.", exception);
            }

            diagnostics.Add($"OCR se nepodařilo spustit ({exception.GetType().Name}: {exception.Message}). Použije se vision model.");
        }

        // ocrResult is null when OCR threw, so the confidence and recognized text stay null in
        // that case.
        return new AiInvoiceInput
        {
            Mode = AiInvoiceInputMode.Vision,
            Images = renderedPages,
            PageCount = pageCount,
            OcrConfidencePercent = ocrResult?.ConfidencePercent,
            RecognizedText = Truncate(ocrResult?.StructuredText),
            Diagnostic = string.Join(" ", diagnostics),
        };
    }

    /// <summary>
    /// Načte textová data více vybraných dokumentů pro AI dávkové zpracování.
    /// </summary>
    public static AiInvoiceInput ExtractText(IReadOnlyList<AiFileInput> sourceFiles, CancellationToken cancellationToken = default)
    {
        // Each file is extracted without vision fallback, so every file must yield text or the
        // whole batch fails.
        ArgumentNullException.ThrowIfNull(sourceFiles);
        if (sourceFiles.Count == 0)
        {
            throw new ArgumentException("Pro AI načtení nebyl vybrán žádný soubor.", nameof(sourceFiles));
        }

        var combined = new StringBuilder();
        var diagnostics = new List<string>();
        var confidences = new List<double>();
        var pageCount = 0;
        var fileNumber = 0;
        foreach (AiFileInput file in sourceFiles)
        {
            cancellationToken.ThrowIfCancellationRequested();
            fileNumber++;
            // Extensions are lowercased without the dot because ReadDocumentText matches them in
            // that form.
            string extension = Path.GetExtension(file.FileName).TrimStart('.').ToLowerInvariant();
            string fileText;

            if (IsPdf(file.Data, extension) ||
                file.MediaType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
            {
                AiInvoiceInput extracted = Extract(file.Data, extension, cancellationToken, allowVisionFallback: false);
                // Text is preferred, RecognizedText is the fallback, and an empty string leads to
                // the no-text error below.
                fileText = extracted.Text ?? extracted.RecognizedText ?? string.Empty;
                // A file counts as at least one page even when the extractor reports zero.
                pageCount += Math.Max(extracted.PageCount, 1);

                // Only files read through OCR report confidence; PDFs read from their text layer
                // add nothing here.
                if (extracted.OcrConfidencePercent is { } confidence)
                {
                    confidences.Add(confidence);
                }
                if (!string.IsNullOrWhiteSpace(extracted.Diagnostic))
                {
                    diagnostics.Add($"{file.FileName}: {extracted.Diagnostic}");
                }
            }
            else
            {
                fileText = ReadDocumentText(file, extension, cancellationToken);
                pageCount++;
                diagnostics.Add($"{file.FileName}: načten lokální text dokumentu.");
            }

            if (string.IsNullOrWhiteSpace(fileText))
            {
                throw new InvalidDataException($"Ze souboru '{file.FileName}' se nepodařilo získat žádný text.");
            }

            // Files are numbered from 1 in the combined text, e.g. "[SOUBOR 2: faktura.pdf]".
            combined.AppendLine(FormattableString.Invariant($"[SOUBOR {fileNumber}: {file.FileName}]"));
            combined.AppendLine(fileText);
            combined.AppendLine("[/SOUBOR]");
            combined.AppendLine();
        }

        return new AiInvoiceInput
        {
            Mode = AiInvoiceInputMode.OcrText,
            Text = Truncate(combined.ToString()),
            RecognizedText = Truncate(combined.ToString()),
            SourceFiles = sourceFiles,
            PageCount = pageCount,
            OcrConfidencePercent = confidences.Count > 0 ? confidences.Average() : null,
            Diagnostic = string.Join(Environment.NewLine, diagnostics),
        };
    }

    /// <summary>
    /// Passes the files through untouched for the model to read natively; PageCount is 0 because
    /// nothing is counted locally.
    /// </summary>
    public static AiInvoiceInput UseOriginalFiles(IReadOnlyList<AiFileInput> sourceFiles)
    {
        ArgumentNullException.ThrowIfNull(sourceFiles);
        if (sourceFiles.Count == 0)
        {
            throw new ArgumentException("Pro AI načtení nebyl vybrán žádný soubor.", nameof(sourceFiles));
        }

        return new AiInvoiceInput
        {
            Mode = AiInvoiceInputMode.OriginalFiles,
            Files = sourceFiles,
            SourceFiles = sourceFiles,
            PageCount = 0,
            Diagnostic = $"Do AI bylo nativně odesláno {sourceFiles.Count} vybraných souborů.",
        };
    }

    public static bool CanCreateVisualInput(IReadOnlyList<AiFileInput>? sourceFiles)
    {
        if (sourceFiles is null || sourceFiles.Count == 0)
        {
            return false;
        }

        return sourceFiles.All(file =>
        {
            string extension = Path.GetExtension(file.FileName).TrimStart('.');
            return IsPdf(file.Data, extension) ||
                   (file.MediaType?.StartsWith("image/", StringComparison.OrdinalIgnoreCase) ?? false);
        });
    }

    /// <summary>
    /// Builds one vision input from all files with a shared cap of 20 page images across them.
    /// </summary>
    public static AiInvoiceInput CreateVisualInput(IReadOnlyList<AiFileInput> sourceFiles, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(sourceFiles);
        if (!CanCreateVisualInput(sourceFiles))
        {
            throw new InvalidDataException("Vizuální kontrola vyžaduje, aby všechny vybrané soubory byly PDF nebo obrázky.");
        }

        var images = new List<AiImageInput>();
        foreach (AiFileInput file in sourceFiles)
        {
            cancellationToken.ThrowIfCancellationRequested();
            string extension = Path.GetExtension(file.FileName).TrimStart('.');
            if (IsPdf(file.Data, extension))
            {
                // A PDF receives only the remaining page budget, e.g. after 18 pages are collected
                // a following PDF may add at most 2.
                int remainingPages = 20 - images.Count;
                if (remainingPages <= 0)
                {
                    throw new InvalidDataException($"Vybrané dokumenty mají dohromady více než {20} stran.");
                }

                images.AddRange(AiInvoicePdfRenderer.Render(file.Data, cancellationToken, remainingPages, 2400));
            }
            else
            {
                images.Add(new AiImageInput(file.Data, file.MediaType));
                // An image is added first and checked afterwards, so a 21st page fails the whole
                // request.
                if (images.Count > 20)
                {
                    throw new InvalidDataException($"Vybrané dokumenty mají dohromady více než {20} stran.");
                }
            }
        }

        return new AiInvoiceInput
        {
            Mode = AiInvoiceInputMode.Vision,
            Images = images,
            SourceFiles = sourceFiles,
            PageCount = images.Count,
            Diagnostic = $"Pro kontrolu OCR bylo z původních souborů připraveno {images.Count} obrazových stran.",
        };
    }

    /// <summary>
    /// PDFs are recognised by header or extension before anything else; other known extensions map
    /// by name, and the rest go through image sniffing, which returns application/octet-stream when
    /// nothing matches.
    /// </summary>
    public static string DetectMediaType(byte[] bytes, string? extension)
    {
        ArgumentNullException.ThrowIfNull(bytes);

        if (IsPdf(bytes, extension))
        {
            return "application/pdf";
        }

        string normalized = extension?.TrimStart('.').ToLowerInvariant() ?? string.Empty;
        return normalized switch
        {
            "doc" => "application/msword",
            "docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            "rtf" => "application/rtf",
            "odt" => "application/vnd.oasis.opendocument.text",
            "xls" => "application/vnd.ms-excel",
            "xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            "eml" => "message/rfc822",
            "csv" => "text/csv",
            "tsv" => "text/tab-separated-values",
            "txt" => "text/plain",
            "xml" => "application/xml",
            "htm" or "html" => "text/html",
            _ => DetectImageMediaType(bytes, extension),
        };
    }

    /// <summary>
    /// Heuristic for text worth sending: at least max(100, 50 per page) letters or digits, at least
    /// 8 digits and at least 4 lines. For 3 pages that means 150 alphanumerics; a page count of 0
    /// is treated as 1, giving the 100 minimum.
    /// </summary>
    public static bool IsUsableText(string? text, int pageCount)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        int alphanumericCount = text.Count(char.IsLetterOrDigit);
        int digitCount = text.Count(char.IsDigit);
        // Line count is newlines plus one, so three '\n' characters already satisfy the 4-line
        // rule.
        int lineCount = text.Count(x => x == '\n') + 1;
        int minimumCharacters = Math.Max(100, Math.Max(pageCount, 1) * 50);

        return alphanumericCount >= minimumCharacters &&
               digitCount >= 8 &&
               lineCount >= 4;
    }

    /// <summary>
    /// Loads the PDF from memory, enforces 1 to 20 pages and returns the text layer as the PDF
    /// library extracts it.
    /// </summary>
    private static string ReadPdfText(byte[] documentBytes, out int pageCount)
    {
        using var processor = new PdfDocumentProcessor();
        using var stream = new MemoryStream(documentBytes, writable: false);
        processor.LoadDocument(stream);

        pageCount = processor.Document.Pages.Count;
        if (pageCount == 0)
        {
            throw new InvalidDataException("Dokument neobsahuje žádnou stránku.");
        }

        if (pageCount > 20)
        {
            throw new InvalidDataException($"Dokument má {pageCount} stran. Pro AI načtení je povoleno nejvýše {20} stran.");
        }

        return processor.Text;
    }

    /// <summary>
    /// Expects a lowercase extension without the dot; emailNestingDepth is passed on only to the
    /// email reader.
    /// </summary>
    private static string ReadDocumentText(AiFileInput file, string extension, CancellationToken cancellationToken, int emailNestingDepth = 0)
    {
        cancellationToken.ThrowIfCancellationRequested();
        using var stream = new MemoryStream(file.Data, writable: false);

        switch (extension)
        {
            case "xls":
            case "xlsx":
                return ReadWorkbookText(stream, cancellationToken);

            case "docx":
            case "doc":
            case "rtf":
            case "odt":
            {
                using var document = new RichEditDocumentServer();
                document.LoadDocument(stream);
                // Word-processing formats are loaded through the rich-edit server and reduced to
                // its plain text.
                return Truncate(document.Text)!;
            }

            case "eml":
                return ReadEmailText(stream, cancellationToken, emailNestingDepth);

            case "html" or "htm":
            {
                using var document = new RichEditDocumentServer();
                document.LoadDocument(stream);
                return Truncate(document.Text)!;
            }
            case "xml" or "txt" or "tsv" or "csv":
            {
                // Decodes as UTF-8 unless a byte order mark says otherwise.
                using var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
                return Truncate(reader.ReadToEnd())!;
            }

            default:
                // The message tells the user to send the file natively instead, since it has no
                // local text reader.
                throw new InvalidDataException($"Soubor '{file.FileName}' nelze lokálně převést na text. Použijte nativní odeslání souboru do AI.");
        }
    }

    /// <summary>
    /// Writes each sheet as a "[LIST: name]" header followed by its used range as tab-separated
    /// display text, at most 5,000 rows by 100 columns per sheet.
    /// </summary>
    private static string ReadWorkbookText(Stream stream, CancellationToken cancellationToken)
    {
        using var workbook = new Workbook();
        workbook.LoadDocument(stream);
        var builder = new StringBuilder();

        foreach (Worksheet worksheet in workbook.Worksheets)
        {
            cancellationToken.ThrowIfCancellationRequested();
            CellRange usedRange = worksheet.GetUsedRange();
            builder.AppendLine($"[LIST: {worksheet.Name}]");

            int rowCount = Math.Min(usedRange.RowCount, 5_000);
            int columnCount = Math.Min(usedRange.ColumnCount, 100);
            for (int row = 0; row < rowCount; row++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var cells = new string[columnCount];
                for (int column = 0; column < columnCount; column++)
                {
                    // Indices are offset from the used range's top-left cell, so empty leading
                    // rows and columns are skipped.
                    cells[column] = worksheet.Cells[usedRange.TopRowIndex + row, usedRange.LeftColumnIndex + column].DisplayText;
                }

                // TrimEnd drops trailing tabs from empty cells at the end of a row.
                builder.AppendLine(string.Join('\t', cells).TrimEnd());
                // Stops reading further rows and sheets once the cap is reached, since the rest
                // would be truncated anyway.
                if (builder.Length >= MaximumTextLength)
                {
                    return Truncate(builder.ToString())!;
                }
            }
        }

        return Truncate(builder.ToString())!;
    }

    /// <summary>
    /// Writes subject, sender, recipients and date, then the body and the text of supported
    /// attachments, each wrapped in "[PŘÍLOHA n: name]" markers.
    /// </summary>
    private static string ReadEmailText(Stream stream, CancellationToken cancellationToken, int nestingDepth)
    {
        var message = MimeKit.MimeMessage.Load(stream);
        var builder = new StringBuilder();
        builder.AppendLine($"Předmět: {message.Subject}");
        builder.AppendLine($"Od: {message.From}");
        builder.AppendLine($"Komu: {message.To}");
        builder.AppendLine($"Datum: {message.Date}");
        builder.AppendLine();

        // The plain-text body is preferred; the HTML body is converted to text only when no plain
        // body exists.
        if (!string.IsNullOrWhiteSpace(message.TextBody))
        {
            builder.AppendLine(message.TextBody);
        }
        else if (!string.IsNullOrWhiteSpace(message.HtmlBody))
        {
            using var document = new RichEditDocumentServer { HtmlText = message.HtmlBody };
            builder.AppendLine(document.Text);
        }

        // Depth limit is checked after the body is written, so the deepest message still
        // contributes its own text.
        if (nestingDepth >= MaximumEmailNestingDepth)
        {
            builder.AppendLine("[VNOŘENÉ E-MAILOVÉ PŘÍLOHY NEBYLY ČTENY: dosažen limit vnoření]");
            return Truncate(builder.ToString())!;
        }

        long decodedAttachmentBytes = 0;
        int attachmentNumber = 0;
        foreach (MimeKit.MimeEntity attachment in message.Attachments)
        {
            cancellationToken.ThrowIfCancellationRequested();
            attachmentNumber++;
            // Falls back from the disposition file name to the content-type name and finally to a
            // numbered name such as "priloha-3".
            string attachmentName = attachment.ContentDisposition?.FileName ?? attachment.ContentType?.Name ?? $"priloha-{attachmentNumber}";
            string extension = Path.GetExtension(attachmentName).TrimStart('.').ToLowerInvariant();
            // An attached message without a file extension is still read as an email.
            if (attachment is MimeKit.MessagePart && string.IsNullOrWhiteSpace(extension))
            {
                extension = "eml";
                attachmentName += ".eml";
            }
            if (!IsSupportedEmbeddedFile(extension))
            {
                builder.AppendLine($"[PŘÍLOHA {attachmentNumber}: {attachmentName} – nepodporovaný typ, přeskočeno]");
                continue;
            }

            using var memory = new MemoryStream();
            switch (attachment)
            {
                // Decoding removes the transfer encoding, so the size check below counts the real
                // attachment bytes.
                case MimeKit.MimePart mimePart:
                    mimePart.Content.DecodeTo(memory);
                    break;
                case MimeKit.MessagePart messagePart:
                    messagePart.Message.WriteTo(memory);
                    break;
                default:
                    builder.AppendLine($"[PŘÍLOHA {attachmentNumber}: {attachmentName} – nelze dekódovat, přeskočeno]");
                    continue;
            }

            // The total is kept per message; a nested email starts its own count in its own call.
            decodedAttachmentBytes += memory.Length;
            if (decodedAttachmentBytes > MaximumEmailAttachmentBytes)
            {
                throw new InvalidDataException($"Přílohy e-mailu '{message.Subject}' mají po dekódování více než 25 MB.");
            }

            byte[] attachmentBytes = memory.ToArray();
            var nestedFile = new AiFileInput(
                attachmentBytes,
                DetectMediaType(attachmentBytes, extension),
                attachmentName);

            string attachmentText;
            try
            {
                // PDFs and images are read with Extract without vision fallback; everything else,
                // including nested emails, goes through ReadDocumentText one level deeper.
                if (IsPdf(attachmentBytes, extension) || nestedFile.MediaType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                {
                    AiInvoiceInput extracted = Extract(attachmentBytes, extension, cancellationToken, allowVisionFallback: false);
                    attachmentText = extracted.Text ?? extracted.RecognizedText ?? string.Empty;
                }
                else
                {
                    attachmentText = ReadDocumentText(nestedFile, extension, cancellationToken, nestingDepth + 1);
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                builder.AppendLine($"[PŘÍLOHA {attachmentNumber}: {attachmentName} – čtení selhalo: {exception.Message}]");
                continue;
            }

            if (!string.IsNullOrWhiteSpace(attachmentText))
            {
                builder.AppendLine($"[PŘÍLOHA {attachmentNumber}: {attachmentName}]");
                builder.AppendLine(attachmentText);
                builder.AppendLine("[/PŘÍLOHA]");
            }

            if (builder.Length >= MaximumTextLength)
            {
                return Truncate(builder.ToString())!;
            }
        }

        return Truncate(builder.ToString())!;
    }

    /// <summary>
    /// Whitelist of extensions that either Extract or ReadDocumentText can turn into text; bmp is
    /// read as an image through the extension fallback in DetectImageMediaType.
    /// </summary>
    private static bool IsSupportedEmbeddedFile(string extension)
    {
        return extension is "pdf" or "png" or "jpg" or "jpeg" or "tif" or "tiff" or "bmp" or
            "doc" or "docx" or "rtf" or "odt" or "xls" or "xlsx" or "xml" or "txt" or "tsv" or "csv" or "eml" or
            "htm" or "html";
    }

    /// <summary>
    /// OCRs each page under the shared lock and builds two texts: plain text for the usability
    /// check, and a structured text with page, block and line coordinates and confidences for the
    /// model.
    /// </summary>
    private static OcrResult ReadImagesWithOcr(IReadOnlyList<AiImageInput> pages, CancellationToken cancellationToken)
    {
        var structured = new StringBuilder();
        var plain = new StringBuilder();
        var confidences = new List<double>(pages.Count);

        // The engine is one shared instance, so pages from concurrent calls are processed one
        // caller at a time.
        lock (OcrSync)
        {
            Engine engine = GetOcrEngine();

            for (int pageIndex = 0; pageIndex < pages.Count; pageIndex++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                using var image = TesseractOCR.Pix.Image.LoadFromMemory(pages[pageIndex].Data);
                using var page = engine.Process(image, PageSegMode.Auto);
                double confidence = NormalizeConfidence(page.MeanConfidence);
                confidences.Add(confidence);
                plain.AppendLine(page.Text);

                // Pages are numbered from 1 and the header carries the page's mean confidence in
                // percent.
                structured.AppendLine(FormattableString.Invariant($"[STRANA {pageIndex + 1}; OCR JISTOTA {confidence:0.0} %]"));
                foreach (TesseractOCR.Layout.Block block in page.Layout)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (block.BoundingBox is { } blockBox)
                    {
                        structured.AppendLine(FormattableString.Invariant($"[BLOK x={blockBox.X1}; y={blockBox.Y1}; šířka={blockBox.Width}; výška={blockBox.Height}]"));
                    }

                    foreach (TesseractOCR.Layout.Paragraph paragraph in block.Paragraphs)
                    {
                        foreach (TesseractOCR.Layout.TextLine line in paragraph.TextLines)
                        {
                            string lineText = NormalizeLine(line.Text);
                            // Lines that are empty after whitespace normalization are dropped from
                            // the structured text.
                            if (lineText.Length == 0)
                            {
                                continue;
                            }

                            if (line.BoundingBox is { } lineBox)
                            {
                                structured.Append(FormattableString.Invariant($"[ŘÁDEK x={lineBox.X1}; y={lineBox.Y1}; jistota={NormalizeConfidence(line.Confidence):0.0} %] "));
                            }

                            structured.AppendLine(lineText);
                        }
                    }
                }

                structured.AppendLine();
            }
        }

        // Confidence is the plain mean of page confidences, or 0 when there were no pages.
        return new OcrResult(
            structured.ToString(),
            plain.ToString(),
            confidences.Count == 0 ? 0.0 : confidences.Average());
    }

    /// <summary>
    /// Must be called while holding OcrSync, as ReadImagesWithOcr does, because the null check and
    /// creation are not synchronized here.
    /// </summary>
    private static Engine GetOcrEngine()
    {
        if (_ocrEngine is not null)
        {
            return _ocrEngine;
        }

        _ocrEngine = new Engine(FindTessdataPath(), OcrLanguages, EngineMode.Default);
        // The flag keeps the ProcessExit handler from being subscribed again when the engine is
        // recreated after disposal.
        if (!_ocrEngineCleanupRegistered)
        {
            AppDomain.CurrentDomain.ProcessExit += DisposeOcrEngine;
            _ocrEngineCleanupRegistered = true;
        }

        return _ocrEngine;
    }

    /// <summary>
    /// Runs at process exit and takes the lock so an OCR run in progress finishes before the engine
    /// is disposed.
    /// </summary>
    private static void DisposeOcrEngine(object? sender, EventArgs e)
    {
        lock (OcrSync)
        {
            _ocrEngine?.Dispose();
            _ocrEngine = null;
        }
    }

    /// <summary>
    /// Checks the application folder's "tessdata" first, then "AI/Ocr/tessdata"; a folder is
    /// accepted when it holds the Czech and English trained data, the only two files checked.
    /// </summary>
    private static string FindTessdataPath()
    {
        string[] candidates =
        [
            Path.Combine(AppContext.BaseDirectory, "tessdata"),
            Path.Combine(AppContext.BaseDirectory, "AI", "Ocr", "tessdata"),
        ];

        foreach (string candidate in candidates)
        {
            if (File.Exists(Path.Combine(candidate, "ces.traineddata")) &&
                File.Exists(Path.Combine(candidate, "eng.traineddata")))
            {
                return candidate;
            }
        }

        throw new DirectoryNotFoundException("Nebyla nalezena jazyková data Tesseract OCR. Očekávaná složka je 'tessdata' vedle aplikace.");
    }

    /// <summary>
    /// Prefixes the PDF text with source and page-count markers before applying the length cap.
    /// </summary>
    private static string BuildPdfTextInput(string text, int pageCount)
    {
        return Truncate($"[ZDROJ: TEXTOVÁ VRSTVA PDF]\n[POČET STRAN: {pageCount}]\n\n{text}")!;
    }

    /// <summary>
    /// Keeps the first and last partLength characters around a marker, so the result is at most
    /// MaximumTextLength long, one shorter when the cap minus the marker length is odd; null and
    /// short text come back unchanged.
    /// </summary>
    private static string? Truncate(string? text)
    {
        if (text is null || text.Length <= MaximumTextLength)
        {
            return text;
        }

        const string marker = "\n[STŘED TEXTU BYL ZKRÁCEN NA MAXIMÁLNÍ POVOLENOU DÉLKU]\n";
        int partLength = (MaximumTextLength - marker.Length) / 2;
        return text[..partLength]
            + marker
            + text[^partLength..];
    }

    /// <summary>
    /// Collapses every run of whitespace into one space, e.g. "  Faktura \t 123 " becomes "Faktura
    /// 123".
    /// </summary>
    private static string NormalizeLine(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return string.Empty;
        }

        return string.Join(" ", value.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// Values up to 1.0 are taken as fractions and scaled to percent, e.g. 0.87 becomes 87.0;
    /// larger values are taken as percent already.
    /// </summary>
    private static double NormalizeConfidence(float confidence)
    {
        return confidence <= 1.0
            ? confidence * 100.0
            : confidence;
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, a file counts as a PDF when it starts with "%PDF" or
    /// its extension is "pdf" in any case, with or without a dot.
    /// </summary>
    private static bool IsPdf(byte[] bytes, string? extension)
    {
        return bytes.Length >= 4 &&
               bytes[0] == '%' &&
               bytes[1] == 'P' &&
               bytes[2] == 'D' &&
               bytes[3] == 'F' ||
               string.Equals(extension?.TrimStart('.'), "pdf", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Leading signature bytes decide PNG, JPEG and TIFF first; only when none match does the
    /// extension decide, ending at application/octet-stream.
    /// </summary>
    private static string DetectImageMediaType(byte[] bytes, string? extension)
    {
        if (bytes.Length >= 4 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
        {
            return "image/png";
        }

        if (bytes.Length >= 3 && bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF)
        {
            return "image/jpeg";
        }

        if (bytes.Length >= 4 &&
            (bytes[0] == 0x49 && bytes[1] == 0x49 || bytes[0] == 0x4D && bytes[1] == 0x4D))
        {
            return "image/tiff";
        }

        return extension?.TrimStart('.').ToLowerInvariant() switch
        {
            "png" => "image/png",
            "jpg" or "jpeg" => "image/jpeg",
            "tif" or "tiff" => "image/tiff",
            "bmp" => "image/bmp",
            _ => "application/octet-stream",
        };
    }

    /// <summary>
    /// StructuredText goes to the model, PlainText feeds IsUsableText, and ConfidencePercent is the
    /// mean over all pages.
    /// </summary>
    private sealed record OcrResult(
        string StructuredText,
        string PlainText,
        double ConfidencePercent);
}
