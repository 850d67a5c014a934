/*
 * Immutable row describing one external database user: identity, names, context user name and
 * account flags.
 */
using System;

namespace Torravio.Shared.Model;

public sealed record ExternalDatabaseUserRow(
    Guid AuthUserId,
    string Email,
    string? FirstName,
    string? LastName,
    string? DisplayName,
    string ContextUserName,
    bool IsEnabled,
    bool HasPassword,
    bool MfaEnabled);
