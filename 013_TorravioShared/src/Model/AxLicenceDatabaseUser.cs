/*
 * Links a licence user to a licensed database as a data-contract object. Each side is kept twice:
 * as a nullable integer id and as an object. The object's getter resolves through the base
 * GetObject using the cached instance and the id. Setting through the interface converts the value
 * via CopyTo. Both the ids and the objects are data members, so both travel in serialization.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Torravio.Shared.Data;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxLicenceDatabaseUser : AxDataObjectBase<IAxLicenceDatabaseUser>, IAxLicenceDatabaseUser, IAxDataObject, IAxDataObjectBase
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }
        [DataMember(Order = 2)] 
        public Guid? Goid { get; set; }
        [DataMember(Order = 3)]
        public string? ThisString { get; set; }

        // Id is int
        [DataMember(Order = 4)]
        public int? DatabaseId { get; set; }

        private AxLicenceDatabase? _Database;

        [DataMember(Order = 5)]
        public AxLicenceDatabase? Database 
        { 
            get => GetObject<AxLicenceDatabase>(_Database, DatabaseId);
            // The concrete setter stores the value as given and leaves DatabaseId unchanged. The
            // id and the object can therefore disagree until one of them is updated.
            set => _Database = value;
        }

        IAxLicenceDatabase? IAxLicenceDatabaseUser.Database
        {
            get => Database;
            set => _Database = CopyTo<AxLicenceDatabase, IAxLicenceDatabase>(Database, value, DatabaseId);
        }

        [DataMember(Order = 6)]
        public int? UserId { get; set; }

        private AxLicenceUser? _User;
        [DataMember(Order = 7)]
        public AxLicenceUser? User 
        { 
            get => GetObject<AxLicenceUser>(_User, UserId);
            // The concrete setter works the same way as for Database: UserId is not updated to
            // match the assigned user.
            set => _User = value;
        }

        IAxLicenceUser? IAxLicenceDatabaseUser.User
        {
            get => User;
            set => _User = CopyTo<AxLicenceUser, IAxLicenceUser>(User, value, UserId);
        }
    }
}
