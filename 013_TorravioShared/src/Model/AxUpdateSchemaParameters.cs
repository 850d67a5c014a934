/*
 * Request parameters naming the tables whose schema should be updated.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxUpdateSchemaParameters
    {
        [DataMember(Order = 1)] public string[] Tables { get; set; }
    }
}
