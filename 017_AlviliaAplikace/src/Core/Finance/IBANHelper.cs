/*
 * Checks that a string has the layout of a Czech IBAN after removing spaces and upper-casing it.
 * The second overload also returns the matched parts, which are filled only on success and stay
 * null otherwise.
 */
using System.Text.RegularExpressions;

namespace Alvilia.Aplikace.Core.Finance;

public static class IBANHelper
{
    public static bool IsValidCzIban(string iban)
    {
        // A null argument throws here.
        iban = iban.Replace(" ", "").ToUpper();

        // Kontrola délky a země
        if (iban.Length < 24 || !iban.StartsWith("CZ"))
            return false;

        // Regulární výraz pro CZ IBAN
        var czIbanRegex = new Regex(@"^CZ(\d{2})(\d{4})(\d{0,6})(\d{10})$");
        // The length floor of 24 and a pattern of at most 2+2+4+6+10 = 24 characters leave only
        // strings of exactly 24 characters, so the prefix group always takes six digits.
        var match = czIbanRegex.Match(iban);

        if (!match.Success)
            return false;

        return true;
    }

    public static bool IsValidCzIban(string iban, out string countryCode, out string checkDigits, out string bankCode, out string prefix, out string accountNumber)
    {
        countryCode = null;
        checkDigits = null;
        bankCode = null;
        prefix = null;
        accountNumber = null;

        iban = iban.Replace(" ", "").ToUpper();

        // Kontrola délky a země
        if (iban.Length < 24 || !iban.StartsWith("CZ"))
            return false;

        // Regulární výraz pro CZ IBAN
        var czIbanRegex = new Regex(@"^CZ(\d{2})(\d{4})(\d{0,6})(\d{10})$");
        var match = czIbanRegex.Match(iban);

        if (!match.Success)
            return false;

        countryCode = "CZ";
        checkDigits = match.Groups[1].Value;
        bankCode = match.Groups[2].Value;
        prefix = match.Groups[3].Value;
        accountNumber = match.Groups[4].Value;

        return true;
    }
}
