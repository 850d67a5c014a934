/*
 * Person row with required Name and Email; FirstName and LastName default to null.
 */
namespace Torravio.Shared.Model;

public sealed record DatabasePersonRow(
    int Id,
    string Name,
    string Email,
    string? FirstName = null,
    string? LastName = null);
