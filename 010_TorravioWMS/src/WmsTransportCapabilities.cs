/*
 * Data contract describing what a transport supports, in member order 1 to 5. A fresh instance
 * reports contract version 1, JSON, gzip requests, and br or gzip responses.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public sealed class WmsTransportCapabilities
    {
        [DataMember(Order = 1)]
        public int ContractVersion { get; set; } = 1;

        [DataMember(Order = 2)]
        public WmsCommunicationProtocol[] Protocols { get; set; } = {
            WmsCommunicationProtocol.Json
        };

        [DataMember(Order = 3)]
        public string[] RequestContentEncodings { get; set; } = {
            "gzip"
        };

        [DataMember(Order = 4)]
        public string[] ResponseContentEncodings { get; set; } = {
            "br",
            "gzip"
        };

        /// <summary>
        /// Defaults to false, so document work is off unless set.
        /// </summary>
        [DataMember(Order = 5)]
        public bool DocumentWorkSupported { get; set; }
    }
}
