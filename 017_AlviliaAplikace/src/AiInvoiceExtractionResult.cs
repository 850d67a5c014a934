/*
 * Holds the raw outcome of extracting an invoice from a PDF: the parsed AI document, the ISDOC
 * invoice built from it, warnings, model name and token counts. Optional diagnostics such as
 * prompts, raw responses, timing and verification details are set through init properties.
 */
using Alvilia.Komunikace.Core.AI.Invoices;

namespace Alvilia.Aplikace;

/// <summary>Surový výsledek extrakce ze strojového úvodu PDF dokumentu.</summary>
public sealed record AiInvoiceExtractionResult(
    AiInvoiceDocument Document,
    ISDOCNet.Invoice Invoice,
    IReadOnlyList<string> Warnings,
    string? Model,
    int? PromptTokens,
    int? CompletionTokens)
{
    public string? RawResponseJson { get; init; }
    public string? SystemPrompt { get; init; }
    public string? Prompt { get; init; }
    public string? EffectivePrompt { get; init; }
    public AiInvoiceInput? Input { get; init; }
    public string? Provider { get; init; }
    public string? ProviderResponseId { get; init; }
    public string? FinishReason { get; init; }
    public double AiMilliseconds { get; init; }
    public bool UsedVisualVerification { get; init; }
    public string? InitialRawResponseJson { get; init; }
    /// <summary>
    /// Defaults to an empty list, so readers can enumerate it without a null check when it is not
    /// set.
    /// </summary>
    public IReadOnlyList<string> VerificationIssues { get; init; } = [];
    public string? VerificationFailure { get; init; }
}
