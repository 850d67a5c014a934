/*
 * Describes a licence as a data-contract object: identifiers, a concurrent-connection limit, a
 * validity window, the owning subject, and lists of licensed components and databases. The subject
 * is held both as an id and as an object. Reads resolve through the base GetObject, and interface
 * writes go through CopyTo, both keyed by SubjectId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torravio.Shared.Data;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxLicence : AxDataObjectBase<IAxLicence>, IAxLicence, IAxDataObject, IAxDataObjectBase
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }
        [DataMember(Order = 2)] 
        public Guid? Goid { get; set; }
        [DataMember(Order = 3)]
        public string? ThisString { get; set; }
        [DataMember(Order = 4)]
        public int NumberOfConcurentConnections { get; set; }

        [DataMember(Order = 5)]
        public int? SubjectId { get; set; }

        private AxSubject? _Subject;
        [DataMember(Order = 6)]
        public AxSubject? Subject 
        { 
            get => GetObject<AxSubject>(_Subject, SubjectId);
            set => _Subject = value;
        }

        IAxSubject? IAxLicence.Subject
        {
            get => Subject;
            // A write through the interface passes the current Subject, the incoming value and
            // SubjectId to CopyTo and stores whatever it returns. The value is not assigned
            // directly.
            set => _Subject = CopyTo<AxSubject, IAxSubject>(Subject, value, SubjectId);
        }

        [DataMember(Order = 7)]
        public DateTime ValidFrom { get; set; }
        [DataMember(Order = 8)] 
        public DateTime ValidTo { get; set; }

        [DataMember(Order = 9)]
        public List<AxLicenceComponent>? Components { get; set; }

        /// <summary>
        /// Returns the same list typed as interfaces, without copying it, or null when Components
        /// is null.
        /// </summary>
        IEnumerable<IAxLicenceComponent>? IAxLicence.Components => Components;

        [DataMember(Order = 10)]
        public List<AxLicenceDatabase>? Databases { get; set; }

        IEnumerable<IAxLicenceDatabase>? IAxLicence.Databases => Databases;
        [DataMember(Order = 11)]
        public string? Name { get; set; } = null;
    }
}
