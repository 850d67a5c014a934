namespace Torravio.Shared.Model;

/// <summary>
/// Parametry dotazu na obsah logu.
/// </summary>
public sealed record LogDotazDto
{
   private readonly string _souborKlic;
   private readonly string _uroven;
   private readonly string _hledat;
   private readonly int _skip;
   /// <summary>
   /// With no Take given, a query returns pages of 100 entries, starting at entry 0 because Skip
   /// defaults to 0.
   /// </summary>
   private readonly int _take = 100;

   /// <summary>
   /// Klíč souboru/skupiny podle LogSouborDto.Klic.
   /// </summary>
   public required string SouborKlic
   {
      get => _souborKlic;
      init => _souborKlic = value;
   }

   /// <summary>
   /// Filtr na jednu nebo více úrovní, odděleno čárkou (Error,Warning).
   /// </summary>
   public string Uroven
   {
      get => _uroven;
      init => _uroven = value;
   }

   /// <summary>
   /// Fulltextové hledání ve zprávě a výjimce.
   /// </summary>
   public string Hledat
   {
      get => _hledat;
      init => _hledat = value;
   }

   /// <summary>
   /// Skip and Take page through the filtered entries, so Skip=200, Take=100 returns the third
   /// page.
   /// </summary>
   public int Skip
   {
      get => _skip;
      init => _skip = value;
   }

   public int Take
   {
      get => _take;
      init => _take = value;
   }
}
