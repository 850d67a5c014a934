/*
 * Data transfer objects for an invoicing account and an attachment, mapped from snake_case JSON
 * names by Newtonsoft.Json. Every property is nullable, so a field missing from the JSON stays
 * null.
 */
using Newtonsoft.Json;
using Polly;
using RestSharp;
using System.Collections.Generic;

namespace Alvilia.Komunikace;


public class FakturoidAccountDto
{
    [JsonProperty("slug")]
    public string? Slug { get; set; }
    [JsonProperty("logo")]
    public string? Logo { get; set; }
    [JsonProperty("name")]
    public string? Name { get; set; }
    [JsonProperty("registration_no")]
    public string? RegistrationNo { get; set; }
    [JsonProperty("permission")]
    public string? Permission { get; set; }
    /// <summary>
    /// Holds the granted scopes as strings; it stays null rather than empty when the key is absent.
    /// </summary>
    [JsonProperty("allowed_scope")]
    public List<string>? AllowedScope { get; set; }
}

public class FakturoidAttachmentDto
{
    [JsonProperty("file_name")]
    public string? FileName { get; set; }

    [JsonProperty("content_type")]
    public string? ContentType { get; set; }

    [JsonProperty("download_url")]
    public string? DownloadUrl { get; set; }
}
