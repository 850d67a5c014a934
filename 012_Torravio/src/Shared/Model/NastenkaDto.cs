using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model;

/// <summary>Počet výskytů dané hodnoty (pro přehledy na úvodní stránce).</summary>
public sealed record NastenkaPocetDto(string Nazev, int Pocet);

/// <summary>Jeden zaznamenaný člen v rámci jedné položky změnového záznamu.</summary>
public sealed record NastenkaClenZmenyDto(string Clen, string? StaraHodnota, string? Hodnota);

/// <summary>
/// Jedna položka změnového záznamu nad nadřízeným objektem, včetně všech členů v ní zachycených.
/// </summary>
public sealed record NastenkaZmenaPolozkaDto(int Oid, string Typ, int OidObjektu, string? Popis, DateTime Datum,
        string? TypZmeny, IReadOnlyList<NastenkaClenZmenyDto> Cleny);

/// <summary>Detail změny nadřízeného objektu – všechny položky jeho záznamu.</summary>
public sealed record NastenkaZmenaDetailDto(int Oid, string NadrizenyTyp, string? NadrizenyPopis, DateTime Datum, string? Uzivatel,
        IReadOnlyList<NastenkaZmenaPolozkaDto> Polozky);

/// <summary>Úvodní stránka „Poslední změny“ – seznam změn s volitelným filtrem dne, celkovým počtem a přehledy podle typu a druhu změny.</summary>
public sealed record NastenkaZmenyDto(DateOnly? Den, int Celkem, IReadOnlyList<NastenkaZmenaDto> Zmeny,
                                      IReadOnlyList<NastenkaPocetDto> PodleTypu, IReadOnlyList<NastenkaPocetDto> PodleZmeny);

/// <summary>Jeden uživatel v přehledu aktivity po dnech.</summary>
public sealed record NastenkaAktivitaDto(string Uzivatel, IReadOnlyDictionary<DateOnly, int> PoDnech, int Celkem);
