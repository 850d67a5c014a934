/*
 * Immutable request shapes for creating, linking and editing database users, their access entries
 * and their person details. Each sealed record's constructor copies its arguments into init-only
 * properties, and its Deconstruct returns them in the same order. Callers can therefore build a
 * request positionally, copy it with a with expression and unpack it by position. As records, two
 * requests compare equal when all their property values match.
 */
namespace Torravio.Shared.Model;

public sealed record CreateDatabaseUserRequest
{
    public CreateDatabaseUserRequest(string UserName, int? RoleId, int SubjectId)
    {
        // The parameters share the property names, so this. is what tells the property apart from
        // the argument; without it each line would assign the argument to itself and leave the
        // property unset.
        this.UserName = UserName;
        this.RoleId = RoleId;
        this.SubjectId = SubjectId;
    }

    public string UserName { get; init; }

    public int? RoleId { get; init; }

    public int SubjectId { get; init; }

    /// <summary>
    /// The out order matches the constructor, so var (name, role, subject) = request gives back
    /// exactly what was passed in, including a null RoleId.
    /// </summary>
    public void Deconstruct(out string UserName, out int? RoleId, out int SubjectId)
    {
        UserName = this.UserName;
        RoleId = this.RoleId;
        SubjectId = this.SubjectId;
    }
}

public sealed record CreateDatabaseUserWithAccessRequest
{
    public CreateDatabaseUserWithAccessRequest(
        string FirstName,
        string LastName,
        string Email,
        int? RoleId,
        int? ExistingPersonId)
    {
        this.FirstName = FirstName;
        this.LastName = LastName;
        this.Email = Email;
        this.RoleId = RoleId;
        this.ExistingPersonId = ExistingPersonId;
    }

    public string FirstName { get; init; }

    public string LastName { get; init; }

    public string Email { get; init; }

    public int? RoleId { get; init; }

    public int? ExistingPersonId { get; init; }

    public void Deconstruct(
        out string FirstName,
        out string LastName,
        out string Email,
        out int? RoleId,
        out int? ExistingPersonId)
    {
        FirstName = this.FirstName;
        LastName = this.LastName;
        Email = this.Email;
        RoleId = this.RoleId;
        ExistingPersonId = this.ExistingPersonId;
    }
}

public sealed record AddExistingDatabaseUserRequest
{
    public AddExistingDatabaseUserRequest(int ErpUserId)
    {
        this.ErpUserId = ErpUserId;
    }

    public int ErpUserId { get; init; }

    public void Deconstruct(out int ErpUserId)
    {
        ErpUserId = this.ErpUserId;
    }
}

public sealed record AddDatabaseUserAccessRequest
{
    /// <summary>
    /// Unlike CreateDatabaseUserWithAccessRequest, Email comes first here, so positional
    /// construction or unpacking must follow this type's own order. DisplayName and IsGroupManager
    /// fall back to null and false when omitted, for example new
    /// AddDatabaseUserAccessRequest(email, first, last, null).
    /// </summary>
    public AddDatabaseUserAccessRequest(
        string Email,
        string FirstName,
        string LastName,
        int? PersonId,
        string? DisplayName = null,
        bool IsGroupManager = false)
    {
        this.Email = Email;
        this.FirstName = FirstName;
        this.LastName = LastName;
        this.PersonId = PersonId;
        this.DisplayName = DisplayName;
        this.IsGroupManager = IsGroupManager;
    }

    public string Email { get; init; }

    public string FirstName { get; init; }

    public string LastName { get; init; }

    public int? PersonId { get; init; }

    public string? DisplayName { get; init; }

    public bool IsGroupManager { get; init; }

    /// <summary>
    /// The optional members are included, so tuple unpacking still needs all six targets even when
    /// the defaults were used.
    /// </summary>
    public void Deconstruct(
        out string Email,
        out string FirstName,
        out string LastName,
        out int? PersonId,
        out string? DisplayName,
        out bool IsGroupManager)
    {
        Email = this.Email;
        FirstName = this.FirstName;
        LastName = this.LastName;
        PersonId = this.PersonId;
        DisplayName = this.DisplayName;
        IsGroupManager = this.IsGroupManager;
    }
}

public sealed record SetDatabaseUserAccessPersonRequest
{
    public SetDatabaseUserAccessPersonRequest(int? PersonId)
    {
        this.PersonId = PersonId;
    }

    public int? PersonId { get; init; }

    /// <summary>
    /// With a single out parameter this serves positional patterns such as r is
    /// SetDatabaseUserAccessPersonRequest(var id) rather than tuple unpacking, which needs at least
    /// two elements.
    /// </summary>
    public void Deconstruct(out int? PersonId)
    {
        PersonId = this.PersonId;
    }
}

public sealed record SetDatabaseUserAccessManagerRequest
{
    public SetDatabaseUserAccessManagerRequest(bool IsGroupManager)
    {
        this.IsGroupManager = IsGroupManager;
    }

    public bool IsGroupManager { get; init; }

    public void Deconstruct(out bool IsGroupManager)
    {
        IsGroupManager = this.IsGroupManager;
    }
}

public sealed record SaveDatabasePersonRequest
{
    /// <summary>
    /// ErpUserId is always required, while PersonId, the titles and Email may be null. The
    /// non-nullable name strings are only annotations, so nothing here rejects a null or empty name
    /// at run time.
    /// </summary>
    public SaveDatabasePersonRequest(
        int ErpUserId,
        int? PersonId,
        string FirstName,
        string LastName,
        string? TitleBefore,
        string? TitleAfter,
        string? Email)
    {
        this.ErpUserId = ErpUserId;
        this.PersonId = PersonId;
        this.FirstName = FirstName;
        this.LastName = LastName;
        this.TitleBefore = TitleBefore;
        this.TitleAfter = TitleAfter;
        this.Email = Email;
    }

    public int ErpUserId { get; init; }

    public int? PersonId { get; init; }

    public string FirstName { get; init; }

    public string LastName { get; init; }

    public string? TitleBefore { get; init; }

    public string? TitleAfter { get; init; }

    public string? Email { get; init; }

    public void Deconstruct(
        out int ErpUserId,
        out int? PersonId,
        out string FirstName,
        out string LastName,
        out string? TitleBefore,
        out string? TitleAfter,
        out string? Email)
    {
        ErpUserId = this.ErpUserId;
        PersonId = this.PersonId;
        FirstName = this.FirstName;
        LastName = this.LastName;
        TitleBefore = this.TitleBefore;
        TitleAfter = this.TitleAfter;
        Email = this.Email;
    }
}
