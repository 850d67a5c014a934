/*
 * Holds a message id and its list of outlets, bound to JSON by the Newtonsoft property names in
 * the attributes.
 */
using Newtonsoft.Json;

namespace Alvilia.Aplikace.GlobalPaymentSchema;

public class Merchants
{
    [JsonProperty("messageId")]
    public string MessageId { get; set; }

    [JsonProperty("outlets")]
    public List<Outlet> Outlets { get; set; }
}
