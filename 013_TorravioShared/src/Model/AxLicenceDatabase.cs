/*
 * Describes a licensed database as a data-contract object with an integer identifier, an optional
 * Guid, a display string, a description, a name and a version, in that serialization order.
 * AxLicence and AxLicenceUser both keep lists of these objects, and AxLicenceDatabaseUser refers
 * to one.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torravio.Shared.Data;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxLicenceDatabase : AxDataObjectBase<IAxLicenceDatabase>, IAxLicenceDatabase, IAxDataObject, IAxDataObjectBase
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }
        [DataMember(Order = 2)] 
        public Guid? Goid { get; set; }
        [DataMember(Order = 3)]
        public string? ThisString { get; set; }
        [DataMember(Order = 4)]
        public string? Description { get; set; }
        [DataMember(Order = 5)]
        public string? Name { get; set; }
        [DataMember(Order = 6)]
        public string? Version { get; set; }
    }
}
