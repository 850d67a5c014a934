/*
 * Describes a data type by name, caption, object type id and a change-logging flag.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxDataInfo : AxDataObjectBase<IAxDataInfo>, IAxDataInfo
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }

        /// <summary>
        /// DataType and BasicCriteria have no DataMember, so they are not serialized and stay unset
        /// on an object read back from the contract.
        /// </summary>
        public Type DataType { get; set; }

        [DataMember(Order = 4)] public bool LogChanges { get; set; }
        [DataMember(Order = 5)] public int ObjectTypeOid { get; set; }
        public string BasicCriteria { get; set; }
        [DataMember(Order = 6)] public string Caption { get; set; }
        [DataMember(Order = 7)] public string Name { get; set; }
    }
}
