/*
 * Wraps one id, set once through the constructor, so it serializes as a JSON object with the
 * single field _cloudId.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class CloudIdWrapper(long cloudId)
{
	[JsonPropertyName("_cloudId")] public long CloudId { get; } = cloudId;
}
