/*
 * Immutable request to invite a user by email to a named database.
 */
namespace Torravio.Shared.Model;

public sealed record InviteExternalDatabaseUserRequest(
    string Database,
    string Email,
    string? FirstName,
    string? LastName,
    string ContextUserName);
