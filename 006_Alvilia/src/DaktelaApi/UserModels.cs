using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Request pro aktualizaci uživatele - používá stejnou strukturu jako Create
/// </summary>
public class UserUpdateRequest : UserCreateRequest
{
    // Dědí všechny vlastnosti z UserCreateRequest
    public UserUpdateRequest()
    {
    }
}

/// <summary>
/// Information about operator/agent
/// </summary>
public class AgentInfo
{
    /// <summary>
    /// This is the agent's login name, used as the key in user paths.
    /// </summary>
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    /// <summary>
    /// The display name shown to people, not a key.
    /// </summary>
    [JsonPropertyName("title")]
    public string? Title { get; set; }
}
