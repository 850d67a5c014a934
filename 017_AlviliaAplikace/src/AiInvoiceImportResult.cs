namespace Alvilia.Aplikace;

/// <summary>Rozpracovaná faktura s dodavatelem a výsledek AI načtení pro UI.</summary>
public sealed record AiInvoiceImportResult(
    FakturaDosla Invoice,
    IReadOnlyList<string> Warnings,
    string? Model,
    int? PromptTokens,
    int? CompletionTokens);
