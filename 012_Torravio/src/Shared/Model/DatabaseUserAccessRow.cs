/*
 * Immutable access row combining integer ids, Guid auth identifiers, person names, an optional
 * SubjectId and flags for active state, auth access, password, MFA and group management.
 */
using System;

namespace Torravio.Shared.Model;

public sealed record DatabaseUserAccessRow(
    int AccessId,
    Guid AuthUserId,
    Guid AuthSubjectId,
    string Email,
    string FirstName,
    string LastName,
    string DisplayName,
    int? SubjectId,
    string SubjectName,
    bool IsActive,
    bool HasAuthAccess,
    bool HasPassword,
    bool MfaEnabled,
    bool IsGroupManager);
