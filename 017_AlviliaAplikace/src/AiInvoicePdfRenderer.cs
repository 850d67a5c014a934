/*
 * Turns each page of an in-memory PDF into a PNG image for models that read images. The input is
 * checked first, then the document is loaded once and rejected if it has no pages or more than
 * maxPages. Pages are rendered in order, so list position matches page order, and cancellation is
 * checked before each page.
 */
using Alvilia.Komunikace.Core.AI;
using DevExpress.Drawing;
using DevExpress.Pdf;

namespace Alvilia.Aplikace;

/// <summary>DevExpress renderer, který převádí PDF stránky na base64 obrázky pro vize modely.</summary>
public static class AiInvoicePdfRenderer
{
    public const int DefaultMaxPages = 20;
    public const int DefaultLargestEdge = 2400;

    public static IReadOnlyList<AiImageInput> Render(
        byte[] documentBytes,
        CancellationToken cancellationToken = default,
        int maxPages = DefaultMaxPages,
        int largestEdge = DefaultLargestEdge)
    {
        ArgumentNullException.ThrowIfNull(documentBytes);
        if (documentBytes.Length == 0)
            throw new InvalidDataException("Dokument je prázdný.");
        if (maxPages <= 0) throw new ArgumentOutOfRangeException(nameof(maxPages));
        if (largestEdge <= 0) throw new ArgumentOutOfRangeException(nameof(largestEdge));

        using var processor = new PdfDocumentProcessor();
        // The stream is read-only over the caller's array, so loading cannot change the bytes
        // passed in.
        using var input = new MemoryStream(documentBytes, writable: false);
        processor.LoadDocument(input);
        var pageCount = processor.Document.Pages.Count;
        if (pageCount == 0)
            throw new InvalidDataException("Dokument neobsahuje žádnou stránku.");
        // The limit is checked before any page is rendered, so a 25-page file with the default of
        // 20 fails without rendering anything.
        if (pageCount > maxPages)
            throw new InvalidDataException($"Dokument má {pageCount} stran. Pro AI načtení je povoleno nejvýše {maxPages} stran.");

        var images = new List<AiImageInput>(pageCount);
        // Page numbers here run from 1 to pageCount, not from 0.
        for (var pageIndex = 1; pageIndex <= pageCount; pageIndex++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // largestEdge sets the pixel length of the page's longer side.
            using var bitmap = processor.CreateDXBitmap(pageIndex, largestEdge);
            using var output = new MemoryStream();
            bitmap.Save(output, DXImageFormat.Png);
            // ToArray copies the PNG bytes so they remain valid after the stream is disposed.
            images.Add(new AiImageInput(output.ToArray(), "image/png"));
        }

        return images;
    }
}
