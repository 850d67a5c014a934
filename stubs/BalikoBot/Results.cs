// Stand-in for the BalikoBot client library: the answers the clients read from the API's JSON
// (snake_case field names), only the members the project reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BalikoBot
{
    /// <summary> A parcel the carrier accepted. </summary>
    public class BalikoBotPackageResult
    {
        [JsonProperty("package_id")] public int PackageId { get; set; }
        [JsonProperty("carrier_id")] public string CarrierId { get; set; }
        [JsonProperty("track_url")] public string TrackUrl { get; set; }
        [JsonProperty("label_url")] public string LabelUrl { get; set; }
    }

    /// <summary> Outcome of withdrawing one parcel (200 = withdrawn, else the reason code). </summary>
    public class BalikoBotDropResult
    {
        [JsonProperty("status")] public int Status { get; set; }
    }

    /// <summary> Last tracking state of one parcel. </summary>
    public class BalikoBotTrackStatus
    {
        [JsonProperty("carrier_id")] public string CarrierId { get; set; }
        [JsonProperty("status_id")] public BalikoBotTrackStatuses Status { get; set; }
        [JsonProperty("status_text")] public string Text { get; set; }
    }

    /// <summary> Tracking history of one parcel. </summary>
    public class BalikoBotTrack
    {
        [JsonProperty("items")] public List<BalikoBotTrackItem> Items { get; set; } = new List<BalikoBotTrackItem>();
    }

    public class BalikoBotTrackItem
    {
        [JsonProperty("date")] public DateTime Date { get; set; }
        [JsonProperty("status_id")] public int StatusId { get; set; }
    }

    /// <summary> A pickup order of the parcels handed over so far. </summary>
    public class BalikoBotOrder
    {
        [JsonProperty("handover_url")] public string HandoverUrl { get; set; }
    }

    /// <summary> One error the API reported for the data sent. </summary>
    public class BalikoBotError
    {
        [JsonProperty("message")] public string Message { get; set; }
    }

    /// <summary> The API refused the data sent (its errors listed). </summary>
    public class BalikoBotAddException : Exception
    {
        public BalikoBotAddException(IEnumerable<BalikoBotError> errors)
            : base(string.Join(Environment.NewLine, errors.Select(x => x.Message)))
        {
            Errors = new List<BalikoBotError>(errors);
        }

        public IReadOnlyList<BalikoBotError> Errors { get; }
    }

    /// <summary> The API answered with an HTTP error status. </summary>
    public class BalikoBotStatusException : Exception
    {
        public BalikoBotStatusException(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }
}
