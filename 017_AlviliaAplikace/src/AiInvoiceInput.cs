/*
 * Carries the input of one AI invoice extraction: text, recognised text, page count, OCR
 * confidence, images, files and a diagnostic.
 */
using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.AI;

namespace Alvilia.Aplikace;

public sealed class AiInvoiceInput
{
    public AiInvoiceInputMode Mode { get; init; }
    public string Text { get; init; }
    public string RecognizedText { get; init; }
    public int PageCount { get; init; }
    public double? OcrConfidencePercent { get; init; }
    /// <summary>
    /// Lists start as empty arrays, so ones left unset are not null.
    /// </summary>
    public IReadOnlyList<AiImageInput> Images { get; init; } = Array.Empty<AiImageInput>();
    public IReadOnlyList<AiFileInput> Files { get; init; } = Array.Empty<AiFileInput>();
    public IReadOnlyList<AiFileInput> SourceFiles { get; init; } = Array.Empty<AiFileInput>();
    public string Diagnostic { get; init; }
}
