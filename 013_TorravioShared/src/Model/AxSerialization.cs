/*
 * Serializable record that stores a string payload in Data together with Class, Name, Variant and
 * Description texts, and associates it with optional links to an AxCompilation, an AxRole and an
 * AxUser. Each link is a nullable id plus a cached object read through GetObject; setting the
 * public object property leaves the id unchanged.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxSerialization : AxDataObjectBase<IAxSerialization>, IAxSerialization
	{
        private AxCompilation _Compilation;
        private AxRole _Role;
        private AxUser _User;

        #region *** Properties ***
        public AxSerialization()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        [DataMember(Order = 4)]
        public int? CompilationId { get; set; }

        [DataMember(Order = 5)]
        public AxCompilation Compilation { get => GetObject(_Compilation, CompilationId); set => _Compilation = value; }
        /// <summary>
        /// Interface setters route through CopyTo and cast to the concrete type, storing into the
        /// same cached field the public property uses.
        /// </summary>
        IAxCompilation IAxSerialization.Compilation { get => Compilation; set => _Compilation = (AxCompilation)CopyTo(Compilation, value, CompilationId);}
        
        [DataMember(Order = 6)]
        public int? RoleId { get; set; }

        [DataMember(Order = 7)]
        public AxRole Role { get => GetObject(_Role, RoleId); set => _Role = value; }
        IAxRole IAxSerialization.Role { get => Role; set => _Role = (AxRole)CopyTo(Role, value, RoleId);}
        
        [DataMember(Order = 8)]
        public int? UserId { get; set; }

        [DataMember(Order = 9)]
        public AxUser User { get => GetObject(_User, UserId); set => _User = value; }
        IAxUser IAxSerialization.User { get => User; set => _User = (AxUser)CopyTo(User, value, UserId);}
        
		/// <summary>
		/// The strings are kept as given; nothing here parses Data or checks it against Class or
		/// Variant.
		/// </summary>
		[DataMember(Order = 10)]
		public String Class { get; set; }
        
		[DataMember(Order = 11)]
		public String Data { get; set; }
        
		[DataMember(Order = 12)]
		public String Description { get; set; }
        
		[DataMember(Order = 13)]
		public String Name { get; set; }
        
		[DataMember(Order = 14)]
		public String Variant { get; set; }
        #endregion
    }
}
