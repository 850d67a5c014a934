using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Jedna karta úkolu v kanbanové tabuli.
    /// <see cref="Termin"/> je DateTime? (datum dodání).
    /// </summary>
    public sealed record UkolKanbanCardDto(
        int Oid,
        int? Cislo,
        string Nazev,
        string? ZakazkaText,
        DateTime? Termin,
        string Priorita,
        int Prubeh,
        int Poradi,
        string Stav,
        int? KlientOid = null,
        string? Klient = null,
        string? Resitele = null,
        string? Vlastnik = null);

    /// <summary>
    /// Tabule jednoho řešitele:
    ///   <see cref="Karty"/> je seznam úkolů,
    ///   <see cref="Resitel"/> je řešitel tabule.
    /// </summary>
    public sealed record UkolKanbanBoardDto(
        IReadOnlyList<UkolKanbanCardDto> Karty,
        string Resitel);

    /// <summary>
    /// One database user row. ErpUserId is always present, while AuthUserId and AuthSubjectId are
    /// nullable, so a row can exist without a linked sign-in identity. Role and context subject
    /// fields are likewise optional. IsErpActive, HasAuthAccess, HasPassword and MfaEnabled are
    /// independent flags, and Accesses holds the user's access rows.
    /// </summary>
    public sealed record DatabaseUserRow(
        int ErpUserId,
        Guid? AuthUserId,
        Guid? AuthSubjectId,
        string Email,
        string DisplayName,
        int? RoleId,
        string? RoleName,
        int? ContextSubjectId,
        string? ContextSubjectName,
        string? ContextSubjectType,
        bool IsErpActive,
        bool HasAuthAccess,
        bool HasPassword,
        bool MfaEnabled,
        IReadOnlyList<DatabaseUserAccessRow> Accesses);
}
