/*
 * Downloads a JSON file describing available packages and maps it onto nested model classes with
 * Newtonsoft.Json. Each instance owns its own HttpClient, set up in the constructor with a JSON
 * Accept header and a base address, and GetAvailableProductsAsync requests a path relative to that
 * base. The classes mirror the JSON: a root with a creation time and a package array, each package
 * linking to a system, a block with its unit type, two unit colors and a state.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Alvilia.Komunikace;

public class PelviliaAPI
{
	HttpClient httpClient;
    /// <summary>
    /// The base address must end with a slash: Uri resolution then appends the relative file name,
    /// e.g. ".../exports/" plus "packages-availability.json" gives
    /// ".../exports/packages-availability.json", whereas without it the last segment would be
    /// replaced.
    /// </summary>
    public PelviliaAPI(string baseAddress = "https://app.pelvilia.eu/storage/exports/")
    {
        httpClient = new HttpClient();
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("accept", "application/json");

        httpClient.BaseAddress = new Uri(baseAddress);
    }

    public async Task<AvailablePackages?> GetAvailableProductsAsync()
    {
        // A non-success status code throws before the body is read.
        using var response = await httpClient.GetAsync($"packages-availability.json");        
        response.EnsureSuccessStatusCode();
        // Returns null if the body is the JSON literal null; properties with no matching member
        // are ignored by Json.NET's default settings.
        var res = JsonConvert.DeserializeObject<AvailablePackages>(await response.Content.ReadAsStringAsync());
        
        return res;
    }

    public partial class AvailablePackages
    {
        [JsonProperty("CreatedAt")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("Packages")]
        public Package[] Packages { get; set; }
    }
    public partial class Package
    {
        [JsonProperty("PackageID")]
        public long PackageId { get; set; }

        [JsonProperty("PackageCode")]
        public string PackageCode { get; set; }

        [JsonProperty("System")]
        public SystemClass System { get; set; }

        [JsonProperty("Block")]
        public Block Block { get; set; }

        [JsonProperty("UnitColor")]
        public UnitColor UnitColor { get; set; }

        [JsonProperty("FrontUnitColor")]
        public UnitColor FrontUnitColor { get; set; }

        /// <summary>
        /// Typed as object, so the value is kept as whatever Json.NET produces for that token, such
        /// as a string or a JObject.
        /// </summary>
        [JsonProperty("PackageImage")]
        public object PackageImage { get; set; }

        [JsonProperty("State")]
        public State State { get; set; }
    }

    public partial class Block
    {
        [JsonProperty("BlockID")]
        public long BlockId { get; set; }

        [JsonProperty("BlockName")]
        public string BlockName { get; set; }

        [JsonProperty("UnitType")]
        public UnitType UnitType { get; set; }

        [JsonProperty("BlockImage")]
        public object BlockImage { get; set; }
    }

    public partial class UnitType
    {
        [JsonProperty("UnitTypeID")]
        public long UnitTypeId { get; set; }

        [JsonProperty("UnitTypeName")]
        public string UnitTypeName { get; set; }
    }

    public partial class UnitColor
    {
        [JsonProperty("UnitColorID")]
        public long UnitColorId { get; set; }

        [JsonProperty("UnitColorName")]
        public string UnitColorName { get; set; }
    }

    public partial class State
    {
        [JsonProperty("StateID")]
        public long StateId { get; set; }

        [JsonProperty("StateName")]
        public string StateName { get; set; }
    }

    public partial class SystemClass
    {
        [JsonProperty("SystemID")]
        public long SystemId { get; set; }

        [JsonProperty("SystemName")]
        public string SystemName { get; set; }

        [JsonProperty("SystemImage")]
        public object SystemImage { get; set; }
    }    
}
