using Torravio.Framework;

namespace Alvilia.Aplikace;

/// <summary>
/// Sdílený předzpracovací filtr e-mailových adres (Trim + lower).
/// </summary>
internal static class ValidaceEmailu
{
    /// <summary>
    /// Vrací true, pokud se změnila některá ze zadaných vlastností, nebo jde
    /// o uživatelskou validaci celého objektu (PropertyName == null).
    /// </summary>
    public static bool MaOrezat(IAXObjectChangedEventArgs e, params string[] properties)
        => e.IsPropertyChanged(properties) || (e.Reason == IAXObjectChangedReasonEnum.UserValidation && e.PropertyName == null);

    /// <summary>
    /// Null stays null. Lowercasing uses the current culture, not the invariant one.
    /// </summary>
    public static string Orez(string email) => email?.Trim().ToLower();
}
