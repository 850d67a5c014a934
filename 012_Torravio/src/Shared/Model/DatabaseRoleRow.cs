/*
 * Immutable role row pairing an integer Id with a Name, compared by value.
 */
namespace Torravio.Shared.Model;

public sealed record DatabaseRoleRow(
    int Id,
    string Name);
