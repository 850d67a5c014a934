/*
 * Defines payloads for three hub notifications. Each class carries its hub method name as a
 * constant, so sender and receiver share one string. Being const, the name is not an instance
 * property and does not travel in the payload.
 */
namespace Torravio.Shared.Hubs
{
    public class SkladnikHubMessage
    {
        public const string HubMethodName = "ItemsUpdated";
        public string Company { get; set; }
        public string Warehouse { get; set; }
        public int[] ItemsIds { get; set; }
    }

    public class ZmenaDochazkyMessage
    {
        public const string HubMethodName = "DochazkaUpdated";

        public string Company { get; set; }
        public int[] ItemsIds { get; set; }
    }

    public class DatalayerCacheChangedMessage
    {
        public const string HubMethodName = "DatalayerCacheChanged";

        public string[] TableNames { get; set; }
        public string Company { get; set; }
    }
}
