/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Alvilia.Aplikace;

using System.Collections.Concurrent;

#nullable enable

public class AnalyzaZakazek
{
    public AnalyzaZakazek()
    {
    }
}
