/*
 * Runs each invoice PDF through local input extraction and then an AI extraction, compares the AI
 * result field by field with a reference document, and saves the outcome as JSON and
 * semicolon-separated CSV files. RunAsync builds one result per input, in input order, recording
 * timings, token counts, warnings, comparisons or an error, and then aggregates per-field
 * statistics. The report's summary properties are recomputed from those results on each read.
 * Write serializes a finished report into a folder under the temp directory named by its start
 * time. A failure while processing one invoice is stored on its result and the loop continues,
 * whereas cancellation through the token is rethrown.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Alvilia.Komunikace.Core.AI;
using Alvilia.Komunikace.Core.AI.Invoices;

namespace Alvilia.Aplikace;

public sealed class AiInvoiceBenchmarkInput
{
  public int InvoiceOid { get; set; }
  public string InvoiceNumber { get; set; }
  public string PdfName { get; set; }
  public byte[] PdfBytes { get; set; }
  public double DownloadMilliseconds { get; set; }
  public string PreparationError { get; set; }
  public AiInvoiceDocument Reference { get; set; }
}

public static class AiInvoiceBenchmarkRunner
{
  /// <summary>
  /// Processes inputs one at a time, awaiting each AI call before the next invoice starts. The
  /// optional progress callback runs outside the per-invoice try, so an exception it throws ends
  /// the whole run.
  /// </summary>
  public static async Task<AiInvoiceBenchmarkReport> RunAsync(IReadOnlyList<AiInvoiceBenchmarkInput> inputs, IAiClient client, Action<int, int, string> progress = null, CancellationToken cancellationToken = new CancellationToken())
  {
    ArgumentNullException.ThrowIfNull(inputs);
    ArgumentNullException.ThrowIfNull(client);

    AiInvoiceBenchmarkReport report = new AiInvoiceBenchmarkReport
    {
      StartedAt = DateTimeOffset.Now,
      RequestedInvoiceCount = inputs.Count
    };

    for (int invoiceIndex = 0; invoiceIndex < inputs.Count; invoiceIndex++)
    {
      cancellationToken.ThrowIfCancellationRequested();
      AiInvoiceBenchmarkInput input = inputs[invoiceIndex];
      // Receives the 1-based position, the total count and the invoice number before any work on
      // that invoice, e.g. (3, 10, number) for the third of ten.
      progress?.Invoke(invoiceIndex + 1, inputs.Count, input.InvoiceNumber);

      AiInvoiceBenchmarkInvoiceResult invoiceResult = new AiInvoiceBenchmarkInvoiceResult
      {
        InvoiceOid = input.InvoiceOid,
        InvoiceNumber = input.InvoiceNumber,
        PdfName = input.PdfName,
        DownloadMilliseconds = input.DownloadMilliseconds,
        Reference = input.Reference
      };
      // Added before processing, so an invoice that fails still appears in the report with
      // whatever fields were filled before the failure.
      report.Invoices.Add(invoiceResult);

      Stopwatch totalWatch = Stopwatch.StartNew();
      try
      {
        // A preparation error goes straight to the catch below and becomes the result's Error,
        // leaving AiMilliseconds at 0 so the invoice is not counted by AiAttemptedCount.
        if (!string.IsNullOrWhiteSpace(input.PreparationError))
          throw new InvalidOperationException(input.PreparationError);
        if (input.PdfBytes == null || input.PdfBytes.Length == 0)
          throw new InvalidDataException("PDF příloha je prázdná.");

        Stopwatch inputWatch = Stopwatch.StartNew();
        AiInvoiceInput aiInput = AiInvoiceInputExtractor.Extract(input.PdfBytes, "pdf", cancellationToken, true);
        inputWatch.Stop();
        // RenderMilliseconds covers only the Extract call, not the download or the AI request.
        invoiceResult.RenderMilliseconds = inputWatch.Elapsed.TotalMilliseconds;
        invoiceResult.PageCount = aiInput.PageCount;
        invoiceResult.InputMode = aiInput.Mode.ToString();
        invoiceResult.OcrConfidencePercent = aiInput.OcrConfidencePercent;
        // Stores the OCR text when it exists, otherwise the plain extracted text.
        invoiceResult.RecognizedText = aiInput.RecognizedText ?? aiInput.Text;
        invoiceResult.InputDiagnostic = aiInput.Diagnostic;

        Stopwatch aiWatch = Stopwatch.StartNew();
        AiInvoiceExtractionResult extraction;
        try
        {
          extraction = await AiInvoiceImporter.ExtractAsync(client, aiInput, cancellationToken);
        }
        finally
        {
          // Set in finally so a failed AI call still has its duration recorded and is counted in
          // the report's AI averages.
          aiWatch.Stop();
          invoiceResult.AiMilliseconds = aiWatch.Elapsed.TotalMilliseconds;
        }

        invoiceResult.Model = extraction.Model;
        invoiceResult.PromptTokens = extraction.PromptTokens;
        invoiceResult.CompletionTokens = extraction.CompletionTokens;
        invoiceResult.Warnings = extraction.Warnings.ToList();
        invoiceResult.Actual = extraction.Document;
        AiInvoiceComparisonResult comparison = AiInvoiceComparer.Compare(input.Reference, extraction.Document);
        // Assigned last, so any earlier failure leaves Comparisons as the empty default list and
        // the invoice adds nothing to the field statistics.
        invoiceResult.Comparisons = comparison.Fields.ToList();
      }
      catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
      {
        // Only cancellation requested through this token aborts the run; an
        // OperationCanceledException with any other cause is caught below and stored as an invoice
        // error.
        throw;
      }
      catch (Exception exception)
      {
        // Keeps the full exception text, including the stack trace, for the JSON report; the
        // invoice CSV shows only its first line.
        invoiceResult.Error = exception.ToString();
      }
      finally
      {
        totalWatch.Stop();
        // Adds the download time measured before this method to the local processing time, e.g.
        // 120 ms download plus 3400 ms here gives 3520 ms.
        invoiceResult.TotalMilliseconds = input.DownloadMilliseconds + totalWatch.Elapsed.TotalMilliseconds;
      }
    }

    report.CompletedAt = DateTimeOffset.Now;
    // Groups every comparison from every invoice by field name. Rows are ordered by error count,
    // then error rate, both descending, then by name, so two fields with 3 errors rank 3 of 5 (60
    // %) before 3 of 10 (30 %).
    report.FieldStatistics = (from field in report.Invoices.SelectMany(invoice => invoice.Comparisons)
                              group field by field.Field into fieldGroup
                              select new AiInvoiceBenchmarkFieldStatistic
                              {
                                Field = fieldGroup.Key,
                                ComparedCount = fieldGroup.Count(),
                                CorrectCount = fieldGroup.Count(x => x.IsCorrect),
                                ErrorCount = fieldGroup.Count(x => !x.IsCorrect)
                              })
                              .OrderByDescending(x => x.ErrorCount)
                              .ThenByDescending(x => x.ErrorRatePercent)
                              .ThenBy(x => x.Field)
                              .ToList();
    return report;
  }
}

public sealed class AiInvoiceBenchmarkReport
{
  public DateTimeOffset StartedAt { get; set; }
  public DateTimeOffset CompletedAt { get; set; }
  public int RequestedInvoiceCount { get; set; }
  public List<AiInvoiceBenchmarkInvoiceResult> Invoices { get; set; } = new List<AiInvoiceBenchmarkInvoiceResult>();
  public List<AiInvoiceBenchmarkFieldStatistic> FieldStatistics { get; set; } = new List<AiInvoiceBenchmarkFieldStatistic>();
  public int SucceededCount => Invoices.Count(x => x.Succeeded);
  public int FailedCount => Invoices.Count - SucceededCount;
  public int ComparedCount => Invoices.Sum(x => x.ComparedCount);
  public int CorrectCount => Invoices.Sum(x => x.CorrectCount);
  public int ErrorCount => ComparedCount - CorrectCount;
  /// <summary>
  /// Pools all compared fields across invoices, e.g. 45 correct of 50 gives 90; returns 0 when
  /// nothing was compared, avoiding division by zero.
  /// </summary>
  public double AccuracyPercent => ComparedCount == 0 ? 0D : ((double)CorrectCount * 100D) / ComparedCount;
  /// <summary>
  /// Counts invoices that reached the AI call, identified by a positive recorded AI duration.
  /// </summary>
  public int AiAttemptedCount => Invoices.Count(x => x.AiMilliseconds > 0D);
  public double AiTotalMilliseconds => Invoices.Sum(x => x.AiMilliseconds);
  public double AiAverageMilliseconds => AiAttemptedCount == 0 ? 0D : AiTotalMilliseconds / AiAttemptedCount;
  /// <summary>
  /// DefaultIfEmpty yields 0 for a report with no invoices instead of making Max throw.
  /// </summary>
  public double AiMaximumMilliseconds => Invoices.Select(x => x.AiMilliseconds).DefaultIfEmpty().Max();
}

public sealed class AiInvoiceBenchmarkInvoiceResult
{
  public int InvoiceOid { get; set; }
  public string InvoiceNumber { get; set; }
  public string PdfName { get; set; }
  public int PageCount { get; set; }
  public string InputMode { get; set; }
  public double? OcrConfidencePercent { get; set; }
  public string RecognizedText { get; set; }
  public string InputDiagnostic { get; set; }
  public double DownloadMilliseconds { get; set; }
  public double RenderMilliseconds { get; set; }
  public double AiMilliseconds { get; set; }
  public double TotalMilliseconds { get; set; }
  public string Model { get; set; }
  public int? PromptTokens { get; set; }
  public int? CompletionTokens { get; set; }
  public string Error { get; set; }
  public AiInvoiceDocument Reference { get; set; }
  public AiInvoiceDocument Actual { get; set; }
  public List<string> Warnings { get; set; } = new List<string>();
  public List<AiInvoiceFieldComparison> Comparisons { get; set; } = new List<AiInvoiceFieldComparison>();
  /// <summary>
  /// Success needs both no error text and an extracted document.
  /// </summary>
  public bool Succeeded => string.IsNullOrWhiteSpace(Error) && Actual != null;
  public int ComparedCount => Comparisons.Count;
  public int CorrectCount => Comparisons.Count(x => x.IsCorrect);
  public int ErrorCount => ComparedCount - CorrectCount;
  public double AccuracyPercent => ComparedCount == 0 ? 0D : ((double)CorrectCount * 100D) / ComparedCount;
  /// <summary>
  /// A null recognized text counts as length 0.
  /// </summary>
  public int RecognizedTextLength => RecognizedText?.Length ?? 0;
}

public sealed class AiInvoiceBenchmarkFieldStatistic
{
  public string Field { get; set; }
  public int ComparedCount { get; set; }
  public int CorrectCount { get; set; }
  public int ErrorCount { get; set; }
  /// <summary>
  /// Returns 0 for a field that was never compared, e.g. 2 errors of 8 gives 25.
  /// </summary>
  public double ErrorRatePercent => ComparedCount == 0 ? 0D : ((double)ErrorCount * 100D) / ComparedCount;
}

public static class AiInvoiceBenchmarkReportWriter
{
  /// <summary>
  /// Web defaults give camelCase names; null properties are omitted and relaxed escaping writes
  /// non-ASCII letters such as Czech diacritics unescaped.
  /// </summary>
  private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
  {
    WriteIndented = true,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
  };

  public static string Write(AiInvoiceBenchmarkReport report)
  {
    ArgumentNullException.ThrowIfNull(report);
    // The folder name has one-second resolution, so reports started in the same second share a
    // folder and the later write replaces the earlier files.
    string directory = Path.Combine(Path.GetTempPath(), "Torravio", "AI", "InvoiceBenchmark", report.StartedAt.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
    Directory.CreateDirectory(directory);
    // UTF8Encoding(true) writes a byte order mark at the start of each file.
    File.WriteAllText(Path.Combine(directory, "report.json"), JsonSerializer.Serialize(report, JsonOptions), new UTF8Encoding(true));
    File.WriteAllLines(Path.Combine(directory, "faktury.csv"), CreateInvoiceCsv(report), new UTF8Encoding(true));
    File.WriteAllLines(Path.Combine(directory, "pole.csv"), CreateFieldCsv(report), new UTF8Encoding(true));
    File.WriteAllLines(Path.Combine(directory, "porovnani.csv"), CreateComparisonCsv(report), new UTF8Encoding(true));
    return directory;
  }

  private static IEnumerable<string> CreateInvoiceCsv(AiInvoiceBenchmarkReport report)
  {
    yield return "OID;Faktura;PDF;Stav;Stran;Vstup;Jistota OCR %;Znaků textu;Stažení ms;Příprava vstupu ms;AI ms;Celkem ms;Porovnáno;Chyby;Shoda %;Model;Diagnostika vstupu;Chyba";
    foreach (AiInvoiceBenchmarkInvoiceResult invoice in report.Invoices)
    {
      // Values must stay in the same order as the header columns; a missing OCR confidence becomes
      // an empty cell rather than 0.
      yield return JoinCsv(invoice.InvoiceOid, invoice.InvoiceNumber, invoice.PdfName, invoice.Succeeded ? "OK" : "CHYBA",
        invoice.PageCount, invoice.InputMode,
        invoice.OcrConfidencePercent.HasValue ? FormatNumber(invoice.OcrConfidencePercent.Value) : null,
        invoice.RecognizedTextLength,
        FormatNumber(invoice.DownloadMilliseconds), FormatNumber(invoice.RenderMilliseconds), FormatNumber(invoice.AiMilliseconds), FormatNumber(invoice.TotalMilliseconds),
        invoice.ComparedCount, invoice.ErrorCount, FormatNumber(invoice.AccuracyPercent), invoice.Model,
        invoice.InputDiagnostic, FirstLine(invoice.Error));
    }
  }

  private static IEnumerable<string> CreateFieldCsv(AiInvoiceBenchmarkReport report)
  {
    yield return "Pole;Porovnáno;Správně;Chyby;Chybovost %";
    foreach (AiInvoiceBenchmarkFieldStatistic field in report.FieldStatistics)
      yield return JoinCsv(field.Field, field.ComparedCount, field.CorrectCount, field.ErrorCount, FormatNumber(field.ErrorRatePercent));
  }

  private static IEnumerable<string> CreateComparisonCsv(AiInvoiceBenchmarkReport report)
  {
    yield return "OID;Faktura;Pole;ERP;AI;Správně;Podobnost %";
    foreach (AiInvoiceBenchmarkInvoiceResult invoice in report.Invoices)
    {
      // Lists incorrect fields before correct ones within each invoice, since false sorts before
      // true, then orders by field name.
      foreach (AiInvoiceFieldComparison comparison in invoice.Comparisons.OrderBy(x => x.IsCorrect).ThenBy(x => x.Field))
        yield return JoinCsv(invoice.InvoiceOid, invoice.InvoiceNumber, comparison.Field, comparison.Expected, comparison.Actual, comparison.IsCorrect ? "ANO" : "NE", FormatNumber(comparison.Similarity * 100D));
    }
  }

  private static string JoinCsv(params object[] values)
  {
    // Null values become empty cells.
    return string.Join(";", values.Select(value => EscapeCsv(value?.ToString())));
  }

  private static string EscapeCsv(string value)
  {
    if (value == null)
      value = string.Empty;
    // Quotes a value containing the separator, a quote or a line break and doubles inner quotes,
    // e.g. a"b;c becomes "a""b;c".
    return value.IndexOfAny(new char[] { ';', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
  }

  private static string FormatNumber(double value)
  {
    // Invariant culture keeps a decimal point, which does not clash with the semicolon separator;
    // up to two decimals and no trailing zeros, e.g. 3.14159 gives 3.14 and 5 gives 5.
    return value.ToString("0.##", CultureInfo.InvariantCulture);
  }

  private static string FirstLine(string value)
  {
    // Skips empty lines, so text starting with a line break still yields its first non-empty line;
    // blank input gives null, which is written as an empty cell.
    return string.IsNullOrWhiteSpace(value) ? null : value.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
  }
}
