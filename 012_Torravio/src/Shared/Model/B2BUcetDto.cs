using System;
using System.Collections.Generic;
using Torravio.Model;

namespace Torravio.Shared.Model
{
    // ---------------------------------------------------------------
    //  Detail účtu zákazníka
    // ---------------------------------------------------------------

    /// <summary>
    /// Jeden podúčet (kontakt) v rámci firemního účtu. Nese zpřístupněné
    /// sekce.
    /// </summary>
    public sealed record B2BUcetUzivatelDto(
        string JmenoZobrazit,
        string Email,
        string Firma,
        string Databaze,
        string Role,
        bool JeSpravce,
        bool JeZamestnanec,
        string ErpUzivatel,
        int? ErpUzivatelOid,
        IReadOnlyList<B2BUcetSekceDto> Sekce);

    /// <summary>
    /// Souhrn účtu pro daný Context: info o uživateli + jeho sekce.
    /// </summary>
    public sealed record B2BUcetDto(B2BContext Kontext, B2BUcetUzivatelDto Uzivatel);

    // ---------------------------------------------------------------
    //  Chat
    // ---------------------------------------------------------------

    /// <summary>
    /// Jedna zpráva v chatu.
    /// </summary>
    public sealed record B2BChatZpravaDto(
        int Oid,
        Guid ObjektGuid,
        string Autor,
        bool OdZakaznika,
        string Text,
        DateTime Odeslano,
        bool Precteno = false);

    /// <summary>
    /// Vlákno konverzace pro jeden objekt – zprávy + nadpis.
    /// </summary>
    public sealed record B2BChatVlaknoDto(
        Guid ObjektGuid,
        string? Nadpis,
        IReadOnlyList<B2BChatZpravaDto> Zpravy);
}
