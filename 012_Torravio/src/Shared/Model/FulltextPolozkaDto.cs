namespace Torravio.Shared.Model;

/// <summary>
/// Jedna položka fulltextového výsledku — buď záznam v databázi, nebo aktivita v modulu.
/// </summary>
public sealed record FulltextPolozkaDto
{
   /// <summary>
   /// Records compare these fields for equality, so two hits with equal content but different Udaje
   /// list instances are not equal, because lists compare by reference.
   /// </summary>
   private readonly string _popis;
   private readonly string? _doplnek;
   private readonly DateTime? _datum;
   private readonly string? _ikona;
   private readonly FulltextDruhEnum _druh;
   private readonly string? _znacka;
   private readonly string? _hodnota;
   private readonly IReadOnlyList<FulltextUdajDto>? _udaje;
   private readonly string? _url;
   private readonly string? _dataTyp;
   private readonly bool _nedohledano;
   private readonly int? _oid;
   private readonly Guid? _guid;

   /// <summary>
   /// Required, so an object initializer that omits Popis does not compile; System.Text.Json also
   /// rejects a payload without it.
   /// </summary>
   public required string Popis
   {
      get => _popis;
      init => _popis = value;
   }

   /// <summary>
   /// Doplňující text — u záznamu typicky název databáze, u aktivity vysvětlující popis.
   /// </summary>
   public string? Doplnek
   {
      get => _doplnek;
      init => _doplnek = value;
   }

   public DateTime? Datum
   {
      get => _datum;
      init => _datum = value;
   }

   /// <summary>
   /// Název ikony pro vykreslení.
   /// </summary>
   public string? Ikona
   {
      get => _ikona;
      init => _ikona = value;
   }

   /// <summary>
   /// Not required, so an unset Druh is the enum's zero value.
   /// </summary>
   public FulltextDruhEnum Druh
   {
      get => _druh;
      init => _druh = value;
   }

   /// <summary>
   /// Značka modulu nebo typu aktivity.
   /// </summary>
   public string? Znacka
   {
      get => _znacka;
      init => _znacka = value;
   }

   public string? Hodnota
   {
      get => _hodnota;
      init => _hodnota = value;
   }

   /// <summary>
   /// Null and an empty list both mean no extra fields; consumers should handle both.
   /// </summary>
   public IReadOnlyList<FulltextUdajDto>? Udaje
   {
      get => _udaje;
      init => _udaje = value;
   }

   /// <summary>
   /// Odkaz, na který se po kliknutí na položku naviguje.
   /// </summary>
   public string? Url
   {
      get => _url;
      init => _url = value;
   }

   public string? DataTyp
   {
      get => _dataTyp;
      init => _dataTyp = value;
   }

   /// <summary>
   /// Příznak, že záznam nebyl dohledán.
   /// </summary>
   public bool Nedohledano
   {
      // Defaults to false, so only an explicit true marks a hit as not found.
      get => _nedohledano;
      init => _nedohledano = value;
   }

   /// <summary>
   /// Číslo OID záznamu (NULL u aktivit).
   /// </summary>
   public int? Oid
   {
      // Oid and Guid together identify a database record; for activities both stay null.
      get => _oid;
      init => _oid = value;
   }

   /// <summary>
   /// Interní identifikátor záznamu (NULL u aktivit).
   /// </summary>
   public Guid? Guid
   {
      get => _guid;
      init => _guid = value;
   }
}
