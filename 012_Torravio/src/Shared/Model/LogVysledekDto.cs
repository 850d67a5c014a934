namespace Torravio.Shared.Model;

/// <summary>
/// Výsledek dotazu na obsah logu — stránka záznamů, celkový počet shod a počty
/// podle úrovně.
/// </summary>
public sealed record LogVysledekDto
{
   private readonly IReadOnlyList<LogZaznamDto> _zaznamy;
   private readonly int _celkem;
   /// <summary>
   /// Starts as an empty dictionary for each instance, so a result or payload without per-level
   /// counts never gives null here.
   /// </summary>
   private readonly IReadOnlyDictionary<string, int> _poctyUrovni = new Dictionary<string, int>();

   public required IReadOnlyList<LogZaznamDto> Zaznamy
   {
      get => _zaznamy;
      init => _zaznamy = value;
   }

   /// <summary>
   /// Counts all matches, not only those in Zaznamy; Celkem can exceed Zaznamy.Count.
   /// </summary>
   public int Celkem
   {
      get => _celkem;
      init => _celkem = value;
   }

   public IReadOnlyDictionary<string, int> PoctyUrovni
   {
      get => _poctyUrovni;
      init => _poctyUrovni = value;
   }
}
