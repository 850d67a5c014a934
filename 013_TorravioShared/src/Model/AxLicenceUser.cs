/*
 * Describes a licence user as a data-contract object: identifiers, a name, a password string, the
 * licence it belongs to, and the licensed databases listed for it. The licence follows the same
 * id-plus-object pattern as the other licence types. It is read through GetObject and written
 * through the interface via CopyTo, both keyed by LicenceId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torravio.Shared.Data;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxLicenceUser : AxDataObjectBase<IAxLicenceUser>, IAxLicenceUser, IAxDataObject, IAxDataObjectBase
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }

        [DataMember(Order = 2)] 
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public string? ThisString { get; set; }

        [DataMember(Order = 4)]
        public int? LicenceId { get; set; }

        private AxLicence? _Licence;
        [DataMember(Order = 5)]
        public AxLicence? Licence 
        { 
            get => GetObject<AxLicence>(_Licence, LicenceId);
            set => _Licence = value;
        }

        IAxLicence? IAxLicenceUser.Licence 
        {
            get => Licence;
            set => _Licence = CopyTo<AxLicence, IAxLicence>(Licence, value, LicenceId);
        }
        [DataMember(Order = 6)]
        public List<AxLicenceDatabase>? Databases { get; set; }

        /// <summary>
        /// Returns the same list typed as interfaces, or null when Databases is null.
        /// </summary>
        IEnumerable<IAxLicenceDatabase>? IAxLicenceUser.Databases => Databases;
        [DataMember(Order = 7)]

        public string? Name { get; set; }
        [DataMember(Order = 8)]
        public string? Password { get; set; }
    }
}
