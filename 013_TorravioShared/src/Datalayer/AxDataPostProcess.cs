/*
 * These types carry post-processing requests and results over a data contract. A request lists
 * items that pair an integer type with a Guid. Each per-item response has an error text and can
 * chain further requests. The aggregate response converts to and from bool.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Datalayer
{
    [DataContract()]
    public class AxDataPostProcessRequest
    {
        [DataMember(Order = 1)] 
        public List<AxDataDescriptionDTO> Data { get; set; } = new List<AxDataDescriptionDTO>();
    }

    [DataContract()]
    public class AxDataDescriptionDTO
    {
        [DataMember(Order = 1)]
        public int Type { get; set; }
        [DataMember(Order = 2)] 
        public Guid Guid { get; set; }
    }

    [DataContract()]
    public class AXPostProcessResponseDTO
    {
        [DataMember(Order = 1)] 
        public Guid Guid { get; set; }
        [DataMember(Order = 2)]
        public string Error { get; set; }
        /// <summary>
        /// This property has no DataMember attribute, so it stays on the local object and is not
        /// sent over the contract.
        /// </summary>
        public object Instance { get; set; }

        [DataMember(Order = 3)]
        public AxDataPostProcessRequest AnotherRequests { get; set; } = new AxDataPostProcessRequest();
    }

    [DataContract()] 
    public class AXDataPostProcessResponse
    {
        /// <summary>
        /// Result is not a data member, so it is lost in serialization. A deserialized response is
        /// therefore judged only by its Responses.
        /// </summary>
        private bool? Result { get; set; }

        /// <summary>
        /// Success comes from the explicit Result when one was set through the bool conversion.
        /// Otherwise it is true only when every response has a null Error, so an empty Responses
        /// list counts as success. A null response throws on the Result access.
        /// </summary>
        public static implicit operator bool(AXDataPostProcessResponse r)
        {
            if (!r.Result.HasValue)
                return r.Responses.All(x => x.Error == null);
            return r.Result.Value;
        }

        public static implicit operator AXDataPostProcessResponse(bool r)
        {
            return new AXDataPostProcessResponse { Result = r };
        }

        [DataMember] 
        public List<AXPostProcessResponseDTO> Responses { get; set; } = new List<AXPostProcessResponseDTO>();
    }
}
