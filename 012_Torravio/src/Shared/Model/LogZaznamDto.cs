/*
 * Holds one parsed log entry as an immutable record: its time, level and message, an optional
 * exception and context fields, further structured properties and the original line. Every value
 * is set only through init accessors backed by readonly fields, so an instance cannot change after
 * construction, and each object initializer must supply Uroven and Zprava.
 */
namespace Torravio.Shared.Model;

/// <summary>
/// Jeden záznam v logu.
/// </summary>
public sealed record LogZaznamDto
{
   private readonly DateTime _cas;
   private readonly string _uroven;
   private readonly string _zprava;
   private readonly string? _vyjimka;
   private readonly string? _titulek;
   private readonly string? _uzivatel;
   private readonly string? _databaze;
   private readonly string? _aplikace;
   /// <summary>
   /// Vlastnosti can be null as well as empty, and readers must handle both cases.
   /// </summary>
   private readonly IReadOnlyDictionary<string, string>? _vlastnosti;
   private readonly string _raw;

   /// <summary>
   /// Cas is not required, so an initializer that omits it leaves default(DateTime), which is
   /// DateTime.MinValue.
   /// </summary>
   public DateTime Cas
   {
      get => _cas;
      init => _cas = value;
   }

   public required string Uroven
   {
      get => _uroven;
      init => _uroven = value;
   }

   public required string Zprava
   {
      get => _zprava;
      init => _zprava = value;
   }

   public string? Vyjimka
   {
      get => _vyjimka;
      init => _vyjimka = value;
   }

   public string? Titulek
   {
      get => _titulek;
      init => _titulek = value;
   }

   public string? Uzivatel
   {
      get => _uzivatel;
      init => _uzivatel = value;
   }

   public string? Databaze
   {
      get => _databaze;
      init => _databaze = value;
   }

   public string? Aplikace
   {
      get => _aplikace;
      init => _aplikace = value;
   }

   /// <summary>
   /// Ostatní strukturovaná pole záznamu.
   /// </summary>
   public IReadOnlyDictionary<string, string>? Vlastnosti
   {
      get => _vlastnosti;
      init => _vlastnosti = value;
   }

   /// <summary>
   /// Původní řádek souboru.
   /// </summary>
   public string Raw
   {
      get => _raw;
      init => _raw = value;
   }
}
