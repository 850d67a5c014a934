using System;

namespace Torravio.Framework;

/// <summary>
/// Helper guard clauses, jejichž výsledkem je explicitní výjimka s jasným hlášením místo odložené NRE.
/// </summary>
public static class AXSourceGuard
{
    /// <summary>
    /// Ověří, že zdroj není null. Při chybějícím zdroji vrací hlášku v následujícím formátu:
    /// "Chybí zdroj dat „{sourceName}“."
    /// </summary>
    /// <typeparam name="T">Typ očekávaného zdroje.</typeparam>
    /// <param name="source">Zdroj, který se kontroluje.</param>
    /// <param name="sourceName">Název zdroje použitý ve výjimce (nesmí být prázdný).</param>
    /// <returns>Předaný zdroj, pokud není null.</returns>
    /// <exception cref="ArgumentException">Vyvolá se, když je <paramref name="sourceName"/> prázdný.</exception>
    /// <exception cref="AXValidationException">Vyvolá se, když je <paramref name="source"/> null.</exception>
    public static T Require<T>(T source, string sourceName) where T : class
    {
        // The name check comes first, so an empty name throws ArgumentException even when source
        // is null.
        if (string.IsNullOrWhiteSpace(sourceName))
        {
            throw new ArgumentException("Název zdroje dat nesmí být prázdný.", nameof(sourceName));
        }

        // Uses is null, so an overloaded equality operator on T cannot change the outcome.
        if (source is null)
        {
            throw new AXValidationException($"Chybí zdroj dat „{sourceName}“.");
        }

        return source;
    }
}
