/*
 * Describes a licensed component as a data-contract object with an integer identifier, an optional
 * Guid, a display string, a description and a URL, serialized in that order. AxLicence lists these
 * objects in its Components.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torravio.Shared.Data;
using System.Runtime.Serialization;
using System;
using System.Runtime.InteropServices;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxLicenceComponent : AxDataObjectBase<IAxLicenceComponent>, IAxLicenceComponent, IAxDataObject, IAxDataObjectBase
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
        public string? Url { get; set; }
    }
}
