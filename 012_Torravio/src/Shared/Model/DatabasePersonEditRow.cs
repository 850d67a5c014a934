/*
 * Immutable record of a person's editable names, titles, email and optional parent company id and
 * name.
 */
namespace Torravio.Shared.Model;

public sealed record DatabasePersonEditRow(
    int? Id,
    string FirstName,
    string LastName,
    string? TitleBefore,
    string? TitleAfter,
    string? Email,
    int? ParentCompanyId,
    string? ParentCompanyName);
