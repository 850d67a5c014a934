// Stand-in for the BalikoBot client library: the carriers and the tracking states, only the
// values the project names. A carrier's lower-case name is its part of the request address.
namespace BalikoBot
{
    public enum Carriers
    {
        CP,
        DHL,
        DPD,
        GEIS,
        GLS,
        PPL,
        TOPTRANS,
        ZASILKOVNA,
        SCHENKER,
        KURIER_123,
        FOFR,
        SDS,
        QDL,
        SPS,
        COMBINE
    }

    /// <summary>
    /// Tracking state of a parcel as the API reports it (status_id). 1, 3 and 4 are final.
    /// </summary>
    public enum BalikoBotTrackStatuses
    {
        Undefined = 0,
        Delivered = 1,
        Transit = 2,
        Canceled = 3,
        Returned = 4
    }

    /// <summary>
    /// Named tracking states the callers compare with.
    /// </summary>
    public static class BalikobotEnums
    {
        public const BalikoBotTrackStatuses TrackPackageStatusFinalDelivered = BalikoBotTrackStatuses.Delivered;

        /// <summary> The parcel came back without being delivered. </summary>
        public const BalikoBotTrackStatuses TrackPackageStatusNotDelivered = BalikoBotTrackStatuses.Returned;
    }
}
