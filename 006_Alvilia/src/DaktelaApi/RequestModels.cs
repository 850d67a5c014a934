using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Body of an account create request; the update request takes the same fields.
/// </summary>
public class AccountCreateRequest
{
}

/// <summary>
/// Body of a contact create request; the update request takes the same fields.
/// </summary>
public class ContactCreateRequest
{
}

/// <summary>
/// Body of a ticket create request; the update request takes the same fields (closing sets only
/// the stage).
/// </summary>
public class TicketCreateRequest
{
    [JsonPropertyName("stage")]
    public string? Stage { get; set; }
}

/// <summary>
/// Body of a user create request; the update request takes the same fields.
/// </summary>
public class UserCreateRequest
{
}

/// <summary>
/// A Daktela user as the users endpoints return it.
/// </summary>
public class UserInfo
{
}

/// <summary>
/// The signed-in user (whoim): the agent whose profile lists the user's queues.
/// </summary>
public class UserProfile
{
    [JsonPropertyName("id_agent")]
    public AgentInfo? IdAgent { get; set; }
}
