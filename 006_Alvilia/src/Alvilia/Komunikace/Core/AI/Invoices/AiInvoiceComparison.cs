/*
 * Scores how closely an extracted invoice (actual) matches a reference invoice (expected), one
 * field at a time. Compare visits header, supplier, payment, totals, tax and line data in a fixed
 * order and appends one AiInvoiceFieldComparison per checked field to a shared list, which becomes
 * an AiInvoiceComparisonResult. AddIdentifier, AddText, AddDate and AddDecimal skip fields whose
 * expected value is null or blank, so mostly fields present in the reference are counted. Tax
 * groups and lines are paired with not yet used actual entries, and actual entries left over are
 * reported as incorrect extras.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Alvilia.Komunikace.Core.AI.Invoices;

/// <summary>
/// Stateless: every call builds its own list, so entries come only from the two documents passed
/// in.
/// </summary>
public static class AiInvoiceComparer
{
	/// <summary>
	/// Throws ArgumentNullException when either document is null; null nested parts such as
	/// Supplier, Payment or Totals are handled by the helpers. The call order fixes the order of
	/// entries in the result.
	/// </summary>
	public static AiInvoiceComparisonResult Compare(AiInvoiceDocument expected, AiInvoiceDocument actual)
	{
		ArgumentNullException.ThrowIfNull(expected);
		ArgumentNullException.ThrowIfNull(actual);
		List<AiInvoiceFieldComparison> fields = new List<AiInvoiceFieldComparison>();
		AddIdentifier(fields, "Typ dokladu", expected.DocumentType, actual.DocumentType);
		AddIdentifier(fields, "Číslo faktury", expected.InvoiceNumber, actual.InvoiceNumber);
		AddIdentifier(fields, "Číslo původní faktury", expected.OriginalInvoiceNumber, actual.OriginalInvoiceNumber);
		AddDate(fields, "Datum vystavení", expected.IssueDate, actual.IssueDate);
		AddDate(fields, "DUZP", expected.TaxPointDate, actual.TaxPointDate);
		AddDate(fields, "Datum splatnosti", expected.DueDate, actual.DueDate);
		AddIdentifier(fields, "Měna", expected.Currency, actual.Currency);
		// Exchange rates pass within 0.001, e.g. 25.123 against 25.124 differs by exactly 0.001
		// and counts as correct.
		AddDecimal(fields, "Kurz měny", expected.ExchangeRate, actual.ExchangeRate, 0.001m);
		AddIdentifier(fields, "Variabilní symbol", expected.VariableSymbol, actual.VariableSymbol);
		AddIdentifier(fields, "Číslo objednávky", expected.OrderNumber, actual.OrderNumber);
		AddText(fields, "Poznámka", expected.Note, actual.Note);
		CompareSupplier(fields, expected.Supplier, actual.Supplier);
		ComparePayment(fields, expected.Payment, actual.Payment);
		CompareTotals(fields, expected.Totals, actual.Totals);
		CompareTaxes(fields, expected.Taxes, actual.Taxes);
		CompareLines(fields, expected.Lines, actual.Lines);
		return new AiInvoiceComparisonResult(fields);
	}

	/// <summary>
	/// A null expected party adds no entries; a null actual party turns each actual value into
	/// null, so present expected fields are marked incorrect unless they normalize to an empty
	/// identifier.
	/// </summary>
	private static void CompareSupplier(List<AiInvoiceFieldComparison> fields, AiInvoiceParty? expected, AiInvoiceParty? actual)
	{
		AddText(fields, "Dodavatel.Název", expected?.Name, actual?.Name);
		AddIdentifier(fields, "Dodavatel.IČO", expected?.CompanyId, actual?.CompanyId);
		AddIdentifier(fields, "Dodavatel.DIČ", expected?.VatId, actual?.VatId);
		AddText(fields, "Dodavatel.Ulice", expected?.Street, actual?.Street);
		AddIdentifier(fields, "Dodavatel.Číslo domu", expected?.BuildingNumber, actual?.BuildingNumber);
		AddText(fields, "Dodavatel.Obec", expected?.City, actual?.City);
		AddIdentifier(fields, "Dodavatel.PSČ", expected?.PostalCode, actual?.PostalCode);
		AddIdentifier(fields, "Dodavatel.Země", expected?.CountryCode, actual?.CountryCode);
	}

	private static void ComparePayment(List<AiInvoiceFieldComparison> fields, AiInvoicePayment? expected, AiInvoicePayment? actual)
	{
		AddIdentifier(fields, "Platba.Způsob", expected?.Method, actual?.Method);
		AddIdentifier(fields, "Platba.Číslo účtu", expected?.AccountNumber, actual?.AccountNumber);
		AddIdentifier(fields, "Platba.Kód banky", expected?.BankCode, actual?.BankCode);
		AddIdentifier(fields, "Platba.IBAN", expected?.Iban, actual?.Iban);
		AddIdentifier(fields, "Platba.BIC", expected?.Bic, actual?.Bic);
		AddIdentifier(fields, "Platba.Konstantní symbol", expected?.ConstantSymbol, actual?.ConstantSymbol);
		AddIdentifier(fields, "Platba.Specifický symbol", expected?.SpecificSymbol, actual?.SpecificSymbol);
	}

	/// <summary>
	/// Money totals pass within 0.02, e.g. 1210.00 against 1210.02 is correct but 1210.03 is not.
	/// </summary>
	private static void CompareTotals(List<AiInvoiceFieldComparison> fields, AiInvoiceTotals? expected, AiInvoiceTotals? actual)
	{
		AddDecimal(fields, "Součty.Základ", expected?.TaxExclusiveAmount, actual?.TaxExclusiveAmount, 0.02m);
		AddDecimal(fields, "Součty.DPH", expected?.TaxAmount, actual?.TaxAmount, 0.02m);
		AddDecimal(fields, "Součty.Včetně DPH", expected?.TaxInclusiveAmount, actual?.TaxInclusiveAmount, 0.02m);
		AddDecimal(fields, "Součty.Zaokrouhlení", expected?.RoundingAmount, actual?.RoundingAmount, 0.02m);
		AddDecimal(fields, "Součty.K úhradě", expected?.PayableAmount, actual?.PayableAmount, 0.02m);
	}

	/// <summary>
	/// Both sides are aggregated first, so a rate split over several entries compares as one group.
	/// </summary>
	private static void CompareTaxes(
		List<AiInvoiceFieldComparison> fields,
		IReadOnlyCollection<AiInvoiceTax> expectedTaxes,
		IReadOnlyCollection<AiInvoiceTax> actualTaxes)
	{
		List<AiInvoiceTax> expected = AggregateTaxes(expectedTaxes);
		List<AiInvoiceTax> actual = AggregateTaxes(actualTaxes);
		// The group count goes through AddDecimal with zero tolerance, so it must match exactly.
		AddDecimal(fields, "DPH.Počet skupin", expected.Count, actual.Count, 0m);
		// Indices of actual groups not yet paired; a paired index is removed so no actual group
		// serves two expected ones.
		HashSet<int> remainingActual = new HashSet<int>(Enumerable.Range(0, actual.Count));
		foreach (var expectedTax in expected)
		{
			// Takes a remaining actual group whose rate is within 0.01 and whose reverse-charge
			// flag is equal; null means none was found.
			System.Int32? matchIndex = remainingActual.FirstOrDefaultOrNull((int index) => Math.Abs(actual[index].Rate - expectedTax.Rate) <= 0.01m && actual[index].ReverseCharge == expectedTax.ReverseCharge);
			AiInvoiceTax? actualTax = null;
			// An unmatched expected group still emits all four entries with null actual values,
			// each counted incorrect.
			if (matchIndex.HasValue)
			{
				actualTax = actual[matchIndex.Value];
				remainingActual.Remove(matchIndex.Value);
			}
			AddDecimal(fields, "DPH.Sazba", expectedTax.Rate, actualTax?.Rate, 0.01m);
			AddBoolean(fields, "DPH.Přenesená povinnost", expectedTax.ReverseCharge, actualTax?.ReverseCharge);
			AddDecimal(fields, "DPH.Základ", expectedTax.TaxableAmount, actualTax?.TaxableAmount, 0.02m);
			AddDecimal(fields, "DPH.Daň", expectedTax.TaxAmount, actualTax?.TaxAmount, 0.02m);
		}
		foreach (int extraIndex in remainingActual)
		{
			// Extras have a null Expected and add to the error count.
			fields.Add(AiInvoiceFieldComparison.Incorrect("DPH.Nadbytečná skupina", null, FormatTax(actual[extraIndex])));
		}
	}

	/// <summary>
	/// Lines are paired by best score, not by position, so reordered lines can still match.
	/// </summary>
	private static void CompareLines(
		List<AiInvoiceFieldComparison> fields,
		IReadOnlyCollection<AiInvoiceLine> expectedLines,
		IReadOnlyCollection<AiInvoiceLine> actualLines)
	{
		List<AiInvoiceLine> expected = ((expectedLines != null) ? expectedLines.ToList() : null) ?? new List<AiInvoiceLine>();
		List<AiInvoiceLine> actual = ((actualLines != null) ? actualLines.ToList() : null) ?? new List<AiInvoiceLine>();
		AddDecimal(fields, "Řádky.Počet", expected.Count, actual.Count, 0m);
		HashSet<int> remainingActual = new HashSet<int>(Enumerable.Range(0, actual.Count));
		foreach (var expectedLine in expected)
		{
			// Any remaining actual line is taken, even with score 0, so pairing only fails once
			// the actual lines run out.
			var matchIndex = remainingActual.Select((int index) => new
				{
					Index = index,
					Score = LineMatchScore(expectedLine, actual[index])
				}).OrderByDescending(x => x.Score).FirstOrDefault();
			AiInvoiceLine? actualLine = null;
			if (matchIndex != null)
			{
				actualLine = actual[matchIndex.Index];
				remainingActual.Remove(matchIndex.Index);
			}
			// The null-conditional accesses cover null entries inside the line collection.
			AddText(fields, "Řádky.Popis", expectedLine?.Description, actualLine?.Description);
			AddDecimal(fields, "Řádky.Množství", expectedLine?.Quantity, actualLine?.Quantity, 0.001m);
			AddIdentifier(fields, "Řádky.Jednotka", expectedLine?.UnitCode, actualLine?.UnitCode);
			AddDecimal(fields, "Řádky.Jednotková cena", expectedLine?.UnitPrice, actualLine?.UnitPrice, 0.02m);
			AddDecimal(fields, "Řádky.Částka", expectedLine?.NetAmount, actualLine?.NetAmount, 0.02m);
			AddDecimal(fields, "Řádky.Sazba DPH", expectedLine?.VatRate, actualLine?.VatRate, 0.01m);
			// EAN and supplier code are checked only when the reference line carries them.
			if (!string.IsNullOrWhiteSpace(expectedLine?.Ean))
			{
				AddIdentifier(fields, "Řádky.EAN", expectedLine.Ean, actualLine?.Ean);
			}
			if (!string.IsNullOrWhiteSpace(expectedLine?.SupplierCode))
			{
				AddIdentifier(fields, "Řádky.Kód dodavatele", expectedLine.SupplierCode, actualLine?.SupplierCode);
			}
		}
		foreach (int extraIndex in remainingActual)
		{
			fields.Add(AiInvoiceFieldComparison.Incorrect("Řádky.Nadbytečný řádek", null, FormatLine(actual[extraIndex])));
		}
	}

	/// <summary>
	/// Groups by rate rounded to two decimals and by reverse-charge flag and sums the amounts, e.g.
	/// two 21% entries with bases 100 and 50 become one group with base 150. The result is ordered
	/// by rate, then with false before true.
	/// </summary>
	private static List<AiInvoiceTax> AggregateTaxes(IEnumerable<AiInvoiceTax> taxes)
	{
		return (taxes ?? Enumerable.Empty<AiInvoiceTax>()).GroupBy((AiInvoiceTax x) => new
			{
				Rate = Math.Round(x.Rate, 2),
				x.ReverseCharge
			}).Select(group => new AiInvoiceTax
			{
				Rate = group.Key.Rate,
				ReverseCharge = group.Key.ReverseCharge,
				TaxableAmount = group.Sum((AiInvoiceTax x) => x.TaxableAmount),
				TaxAmount = group.Sum((AiInvoiceTax x) => x.TaxAmount)
			}).OrderBy(x => x.Rate)
			.ThenBy(x => x.ReverseCharge)
			.ToList();
	}

	/// <summary>
	/// Weights sum to at most 1.0: description similarity times 0.35, plus 0.45 when net amounts
	/// are within 0.02, plus 0.1 each for quantity within 0.001 and VAT rate within 0.01. Equal
	/// numbers and half-similar text give 0.175 + 0.45 + 0.1 + 0.1 = 0.825.
	/// </summary>
	private static double LineMatchScore(AiInvoiceLine expected, AiInvoiceLine actual)
	{
		if (expected == null || actual == null)
		{
			return 0.0;
		}
		double score = TextSimilarity(expected.Description, actual.Description) * 0.35;
		if (Math.Abs(expected.NetAmount - actual.NetAmount) <= 0.02m)
		{
			score += 0.45;
		}
		if (Math.Abs(expected.Quantity - actual.Quantity) <= 0.001m)
		{
			score += 0.1;
		}
		if (Math.Abs(expected.VatRate - actual.VatRate) <= 0.01m)
		{
			score += 0.1;
		}
		return score;
	}

	/// <summary>
	/// Compares ordinally after keeping only letters and digits in upper case, e.g. "cz 123-45" and
	/// "CZ12345" are equal; Similarity is 1 or 0.
	/// </summary>
	private static void AddIdentifier(
		List<AiInvoiceFieldComparison> fields,
		string field,
		string expected,
		string actual)
	{
		if (!string.IsNullOrWhiteSpace(expected))
		{
			bool correct = string.Equals(NormalizeIdentifier(expected), NormalizeIdentifier(actual), StringComparison.Ordinal);
			fields.Add(new AiInvoiceFieldComparison(field, expected, actual, correct, correct ? 1.0 : 0.0));
		}
	}

	/// <summary>
	/// Correct at similarity 0.9 or above; the raw similarity is kept in the entry.
	/// </summary>
	private static void AddText(
		List<AiInvoiceFieldComparison> fields,
		string field,
		string expected,
		string actual)
	{
		if (!string.IsNullOrWhiteSpace(expected))
		{
			double similarity = TextSimilarity(expected, actual);
			fields.Add(new AiInvoiceFieldComparison(field, expected, actual, similarity >= 0.9, similarity));
		}
	}

	/// <summary>
	/// Time of day is ignored and both values are shown as yyyy-MM-dd in the invariant culture.
	/// </summary>
	private static void AddDate(
		List<AiInvoiceFieldComparison> fields,
		string field,
		DateTime? expected,
		DateTime? actual)
	{
		if (!expected.HasValue)
		{
			return;
		}
		DateTime? expectedDate = expected.HasValue ? new DateTime?(expected.GetValueOrDefault().Date) : default(DateTime?);
		DateTime? actualDate = actual.HasValue ? new DateTime?(actual.GetValueOrDefault().Date) : default(DateTime?);
		bool correct = ((expectedDate.HasValue == actualDate.HasValue) ? (!expectedDate.HasValue || expectedDate.GetValueOrDefault() == actualDate.GetValueOrDefault()) : false);
		fields.Add(new AiInvoiceFieldComparison(field, expected.HasValue ? expected.GetValueOrDefault().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null, actual.HasValue ? actual.GetValueOrDefault().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null, correct, correct ? 1.0 : 0.0));
	}

	/// <summary>
	/// A null actual value is incorrect. Values are formatted in the invariant culture. Counts are
	/// also passed through here with tolerance 0.
	/// </summary>
	private static void AddDecimal(
		List<AiInvoiceFieldComparison> fields,
		string field,
		decimal? expected,
		decimal? actual,
		decimal tolerance)
	{
		if (!expected.HasValue)
		{
			return;
		}
		bool correct = (!expected.HasValue && !actual.HasValue) || (expected.HasValue && actual.HasValue && Math.Abs(expected.Value - actual.Value) <= tolerance);
		fields.Add(new AiInvoiceFieldComparison(field, expected.HasValue ? expected.GetValueOrDefault().ToString(CultureInfo.InvariantCulture) : null, actual.HasValue ? actual.GetValueOrDefault().ToString(CultureInfo.InvariantCulture) : null, correct, correct ? 1.0 : 0.0));
	}

	/// <summary>
	/// Unlike the other helpers, this one adds an entry even when expected is null; both null
	/// counts as correct.
	/// </summary>
	private static void AddBoolean(
		List<AiInvoiceFieldComparison> fields,
		string field,
		bool? expected,
		bool? actual)
	{
		bool correct = expected.GetValueOrDefault() == actual.GetValueOrDefault() && expected.HasValue == actual.HasValue;
		fields.Add(new AiInvoiceFieldComparison(field, expected.HasValue ? expected.GetValueOrDefault().ToString() : null, actual.HasValue ? actual.GetValueOrDefault().ToString() : null, correct, correct ? 1.0 : 0.0));
	}

	/// <summary>
	/// Takes the better of the spaced and the space-free comparison, e.g. "ABC DEF" against
	/// "ABCDEF" scores about 0.857 with spaces but 1.0 without.
	/// </summary>
	private static double TextSimilarity(string? left, string? right)
	{
		string normalizedLeft = NormalizeText(left);
		string normalizedRight = NormalizeText(right);
		double damerauLikeScore = CalculateSimilarity(normalizedLeft, normalizedRight);
		double compactScore = CalculateSimilarity(normalizedLeft.Replace(" ", string.Empty), normalizedRight.Replace(" ", string.Empty));
		return Math.Max(damerauLikeScore, compactScore);
	}

	/// <summary>
	/// Two empty strings score 1 and one empty string scores 0. Otherwise 1 minus distance over the
	/// longer length, e.g. "FAKTURA" against "FAKTURY" gives 1 - 1/7 ≈ 0.857, below the 0.9
	/// threshold in AddText.
	/// </summary>
	private static double CalculateSimilarity(string left, string right)
	{
		if (left.Length == 0 || right.Length == 0)
		{
			return (left.Length == right.Length) ? 1.0 : 0.0;
		}
		if (string.Equals(left, right, StringComparison.Ordinal))
		{
			return 1.0;
		}
		int distance = LevenshteinDistance(left, right);
		return 1.0 - (double)distance / (double)Math.Max(left.Length, right.Length);
	}

	/// <summary>
	/// Edit distance with unit cost for insertion, deletion and substitution, kept in two rows
	/// sized to the right string.
	/// </summary>
	private static int LevenshteinDistance(string left, string right)
	{
		int[] previous = new int[right.Length + 1];
		int[] current = new int[right.Length + 1];
		for (int column = 0; column <= right.Length; column++)
		{
			previous[column] = column;
		}
		for (int row = 1; row <= left.Length; row++)
		{
			// The first column is the cost of deleting the first row characters of left.
			current[0] = row;
			for (int column2 = 1; column2 <= right.Length; column2++)
			{
				int cost = ((left[row - 1] == right[column2 - 1]) ? 0 : 1);
				current[column2] = Math.Min(Math.Min(current[column2 - 1] + 1, previous[column2] + 1), (previous[column2 - 1]) + cost);
			}
			// After the swap previous holds the row just filled, so the final answer is read from
			// previous.
			int[] swap = current;
			current = previous;
			previous = swap;
		}
		return previous[right.Length];
	}

	/// <summary>
	/// Null or blank input yields an empty string, so it equals any other value that has no letters
	/// or digits.
	/// </summary>
	private static string NormalizeIdentifier(string? value)
	{
		return !string.IsNullOrWhiteSpace(value) ? new string((from x in value.Where(char.IsLetterOrDigit)
			select char.ToUpperInvariant(x)).ToArray()) : string.Empty;
	}

	/// <summary>
	/// Decomposes to FormD and drops non-spacing marks, so accented letters compare as their base
	/// letters, e.g. "Číslo" becomes "CISLO".
	/// </summary>
	private static string NormalizeText(string? value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
			return string.Empty;
		}
		string decomposed = value.Normalize(NormalizationForm.FormD);
		StringBuilder builder = new StringBuilder(decomposed.Length);
		bool lastWasSeparator = false;
		string text = decomposed;
		foreach (char character in text)
		{
			if (CharUnicodeInfo.GetUnicodeCategory(character) != UnicodeCategory.NonSpacingMark)
			{
				if (char.IsLetterOrDigit(character))
				{
					builder.Append(char.ToUpperInvariant(character));
					lastWasSeparator = false;
				}
				else if (!lastWasSeparator && builder.Length > 0)
				{
					// Each run of other characters becomes a single space; the length check stops
					// a leading space, and Trim removes a trailing one.
					builder.Append(' ');
					lastWasSeparator = true;
				}
			}
		}
		return builder.ToString().Trim();
	}

	/// <summary>
	/// Interpolation formats the numbers in the current culture, unlike the invariant values used
	/// by AddDecimal.
	/// </summary>
	private static string? FormatTax(AiInvoiceTax? tax)
	{
		if (tax == null)
		{
			return null;
		}
		return $"{tax.Rate}%: {tax.TaxableAmount} + {tax.TaxAmount}";
	}

	private static string? FormatLine(AiInvoiceLine? line)
	{
		if (line == null)
		{
			return null;
		}
		return $"{line.Description}; {line.Quantity} {line.UnitCode}; {line.NetAmount}";
	}
	/// <summary>
	/// Returns null instead of 0 when nothing matches, so a match at index 0 stays distinct from no
	/// match.
	/// </summary>
	private static int? FirstOrDefaultOrNull(this IEnumerable<int> source, Func<int, bool> predicate)
	{
		foreach (var item in source)
		{
			if (predicate(item))
			{
				return item;
			}
		}
		return default;
	}
}

/// <summary>
/// The counts are recomputed from Fields on every access.
/// </summary>
public sealed class AiInvoiceComparisonResult
{
	public IReadOnlyList<AiInvoiceFieldComparison> Fields { get; }

	public int ComparedCount => Fields.Count;

	public int CorrectCount => Fields.Count((AiInvoiceFieldComparison x) => x.IsCorrect);

	public int ErrorCount => ComparedCount - CorrectCount;

	/// <summary>
	/// E.g. 45 correct of 50 compared gives 90.0; an empty result gives 0 instead of dividing by
	/// zero.
	/// </summary>
	public double AccuracyPercent
	{
		get
		{
			if (ComparedCount != 0)
			{
				return (double)CorrectCount * 100.0 / (double)ComparedCount;
			}
			return 0.0;
		}
	}

	public AiInvoiceComparisonResult(IReadOnlyList<AiInvoiceFieldComparison> fields)
	{
		Fields = fields ?? Array.Empty<AiInvoiceFieldComparison>();
	}
}

/// <summary>
/// Similarity lies between 0 and 1; for identifiers, dates, numbers and flags it is exactly 1 or 0.
/// </summary>
public sealed record AiInvoiceFieldComparison(
	string Field,
	string? Expected,
	string? Actual,
	bool IsCorrect,
	double Similarity)
{
	/// <summary>
	/// Builds an entry that is always wrong with similarity 0, as used for surplus tax groups and
	/// lines.
	/// </summary>
	public static AiInvoiceFieldComparison Incorrect(string field, string? expected, string? actual)
	{
		return new AiInvoiceFieldComparison(field, expected, actual, false, 0.0);
	}
}
