/*
 * Checks an AI-extracted invoice for arithmetic agreement among line amounts, the tax
 * recapitulation and the totals, and flags low AI confidence on amount fields and low OCR
 * confidence, returning readable Czech messages. Amount checks go through AddDifference with a
 * fixed tolerance, and an empty list means no problem was found. A document without totals yields
 * no issues at all, not even for confidence.
 */
using System.Globalization;
using Alvilia.Komunikace.Core.AI.Invoices;

namespace Alvilia.Aplikace;

/// <summary>
/// Provádí aritmetickou kontrolu strukturovaných výstupů AI bez přístupu k ERP a bez pokusu o opravu.
/// </summary>
public static class AiInvoiceConsistencyChecker
{
  /// <summary>
  /// Absolute tolerance for amount checks, e.g. 100.00 against 100.02 passes but against 100.03 is
  /// reported.
  /// </summary>
  public const decimal AmountTolerance = 0.02M;
  /// <summary>
  /// Field confidence uses a 0 to 1 scale, while the OCR threshold below is in percent.
  /// </summary>
  public const double MinimumCriticalFieldConfidence = 0.65D;
  public const double MinimumOcrConfidencePercent = 65D;

  public static IReadOnlyList<string> FindIssues(
    AiInvoiceDocument document,
    double? ocrConfidencePercent = null)
  {
    ArgumentNullException.ThrowIfNull(document);

    List<string> issues = new List<string>();
    AiInvoiceTotals totals = document.Totals;
    List<AiInvoiceLine> lines = document.Lines ?? new List<AiInvoiceLine>();
    List<AiInvoiceTax> taxes = document.Taxes ?? new List<AiInvoiceTax>();

    // Returns before every other check, including the confidence checks.
    if (totals == null)
      return issues;

    if (lines.Count > 0)
    {
      decimal linesNet = lines.Sum(line => line.NetAmount);
      AddDifference(issues, linesNet, totals.TaxExclusiveAmount, "Součet lines[].netAmount je {0}, ale totals.taxExclusiveAmount je {1}.");
    }

    if (taxes.Count > 0)
    {
      decimal taxesBase = taxes.Sum(tax => tax.TaxableAmount);
      decimal taxesTax = taxes.Sum(tax => tax.TaxAmount);
      AddDifference(issues, taxesBase, totals.TaxExclusiveAmount, "Součet taxes[].taxableAmount je {0}, ale totals.taxExclusiveAmount je {1}.");
      AddDifference(issues, taxesTax, totals.TaxAmount, "Součet taxes[].taxAmount je {0}, ale totals.taxAmount je {1}.");

      for (int index = 0; index < taxes.Count; index++)
      {
        AiInvoiceTax tax = taxes[index];
        // Reverse-charge entries are left out of the rate check but still count in the sums above.
        if (tax.ReverseCharge)
          continue;

        // Example: 1234.50 at rate 21 gives 259.245, rounded away from zero to 259.25.
        decimal calculatedTax = decimal.Round(tax.TaxableAmount * tax.Rate / 100M, 2, MidpointRounding.AwayFromZero);
        // Doubled braces survive interpolation as {0} and {1}, which AddDifference then fills.
        AddDifference(issues, calculatedTax, tax.TaxAmount, $"V taxes[{index}] vychází z taxableAmount a rate daň {{0}}, ale taxAmount je {{1}}.");
      }
    }
    else if (Math.Abs(totals.TaxAmount) > AmountTolerance)
    {
      // Reported only when taxes are missing and the total tax is beyond the tolerance.
      issues.Add("Rekapitulace taxes[] chybí, přestože totals.taxAmount je " + Format(totals.TaxAmount) + ".");
    }

    AddDifference(issues, totals.TaxExclusiveAmount + totals.TaxAmount, totals.TaxInclusiveAmount, "Součet totals.taxExclusiveAmount a totals.taxAmount je {0}, ale totals.taxInclusiveAmount je {1}.");
    // The payable amount must equal the tax-inclusive total plus rounding.
    AddDifference(issues, totals.TaxInclusiveAmount + totals.RoundingAmount, totals.PayableAmount, "Součet totals.taxInclusiveAmount a totals.roundingAmount je {0}, ale totals.payableAmount je {1}.");

    // Paths without any confidence value are not flagged; each flagged path shows its confidence
    // as a whole percentage.
    string[] untrustedCriticalFieldPaths = GetCriticalAmountPaths(document)
      .Select(path => new
      {
        Path = path,
        Confidence = document.GetConfidence(path)
      })
      .Where(item => item.Confidence.HasValue && item.Confidence.Value < MinimumCriticalFieldConfidence)
      .Select(item => $"{item.Path} ({item.Confidence.Value:P0})")
      .ToArray();

    if (untrustedCriticalFieldPaths.Length > 0)
    {
      issues.Add(
        "AI označila důležitá číselná pole s jistotou pod 65 %: " +
        string.Join(", ", untrustedCriticalFieldPaths) + ".");
    }

    // Skipped when no OCR confidence is supplied.
    if (ocrConfidencePercent.HasValue && ocrConfidencePercent.Value < MinimumOcrConfidencePercent)
    {
      issues.Add($"Průměrná jistota lokálního OCR je pouze {ocrConfidencePercent.Value:0.0} %.");
    }

    return issues;
  }
  /// <summary>
  /// Yields the five totals paths, then three paths per tax entry and four per line, indexed to
  /// match the lists.
  /// </summary>
  private static IEnumerable<string> GetCriticalAmountPaths(AiInvoiceDocument document)
  {
    yield return "totals.taxExclusiveAmount";
    yield return "totals.taxAmount";
    yield return "totals.taxInclusiveAmount";
    yield return "totals.roundingAmount";
    yield return "totals.payableAmount";

    for (int index = 0; index < (document.Taxes?.Count ?? 0); index++)
    {
      yield return $"taxes[{index}].rate";
      yield return $"taxes[{index}].taxableAmount";
      yield return $"taxes[{index}].taxAmount";
    }
    for (int index = 0; index < (document.Lines?.Count ?? 0); index++)
    {
      yield return $"lines[{index}].quantity";
      yield return $"lines[{index}].unitPrice";
      yield return $"lines[{index}].netAmount";
      yield return $"lines[{index}].vatRate";
    }
  }
  private static void AddDifference(
    ICollection<string> issues,
    decimal calculated,
    decimal extracted,
    string messageFormat)
  {
    // Differences up to and including the tolerance are accepted in either direction.
    if (Math.Abs(calculated - extracted) <= AmountTolerance)
      return;

    issues.Add(string.Format(CultureInfo.InvariantCulture,
      messageFormat, Format(calculated), Format(extracted)));
  }

  private static string Format(decimal value)
  {
    // Always at least two decimals and up to six, e.g. 12.5 gives 12.50 and 0.123456 stays
    // 0.123456.
    return value.ToString("0.00####", CultureInfo.InvariantCulture);
  }
}
