using System.Text.Json.Serialization;

namespace Dotykacka;

/// <summary>
/// Branches ("Provozovny") serve as basic entities for orders, delivery notes, inventory counts, ...
///
/// Similar to order types, each branch has a set of features and flags defining its behaviour when processing orders.
/// For example, the flags define whether alcohol or cigarettes cannot be sold within the branch.
/// </summary>
public class Branch : CloudEntity
{
    [JsonPropertyName("display")]
    public bool? ShouldBeDisplayed { get; set; }

    /// <summary>
    /// Raw numeric flags from the server; individual settings such as alcohol or cigarette bans are
    /// not decoded here.
    /// </summary>
    [JsonPropertyName("flags")]
    public int? Flags { get; set; }

    [JsonPropertyName("features")]
    public long? Features { get; set; }
}
