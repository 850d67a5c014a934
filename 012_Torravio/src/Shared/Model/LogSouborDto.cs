namespace Torravio.Shared.Model;

/// <summary>
/// Logovací soubor (nebo skupina souborů) podle názvu a data.
/// </summary>
public sealed record LogSouborDto
{
   /// <summary>
   /// Klic and Nazev are required, so neither a constructor call nor a JSON payload can omit them.
   /// </summary>
   private readonly string _klic;
   private readonly string _nazev;
   private readonly DateTime? _den;
   private readonly long _velikost;
   private readonly DateTime _zmeneno;

   /// <summary>
   /// Stabilní klíč souboru.
   /// </summary>
   public required string Klic
   {
      get => _klic;
      init => _klic = value;
   }

   public required string Nazev
   {
      get => _nazev;
      init => _nazev = value;
   }

   /// <summary>
   /// Nullable because an entry may have no single day.
   /// </summary>
   public DateTime? Den
   {
      get => _den;
      init => _den = value;
   }

   /// <summary>
   /// Defaults to 0 when not set.
   /// </summary>
   public long Velikost
   {
      get => _velikost;
      init => _velikost = value;
   }

   public DateTime Zmeneno
   {
      get => _zmeneno;
      init => _zmeneno = value;
   }
}
