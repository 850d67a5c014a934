using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Represents the role of user in the organization and how the user can access the data records.
    /// </summary>
	[DataContract()]
    public class AxRole : AxDataObjectBase<IAxRole>, IAxRole
	{
        /// <summary>
        /// Caches for center and compilation, resolved lazily from their ids.
        /// </summary>
        private AxCenter _Center;
        private AxCompilation _Compilation;

        #region *** Properties ***
        public AxRole()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }

        /// <summary>
        /// User can view some data that he can't change - e.g. can view wages of other employees.
        /// </summary>
        [DataMember(Order = 4)]
        public bool Accountant { get; set; }

        [DataMember(Order = 5)]
        public bool BatchEditing { get; set; }

        [DataMember(Order = 6)]
        public bool CanExport { get; set; }

        /// <summary>
        /// Order 20 places this member after TaskRights in serialized output despite its position
        /// in the source.
        /// </summary>
        [DataMember(Order = 20)]
        public bool CanCopy { get; set; }
        
        /// <summary>
        /// Some roles can be connected with Centers
        /// </summary>
        [DataMember(Order = 7)]
        public int? CenterId { get; set; }

        /// <summary>
        /// Resolved from the cached value or CenterId.
        /// </summary>
        [DataMember(Order = 8)]
        public AxCenter Center { get => GetObject(_Center, CenterId); set => _Center = value; }
        IAxCenter IAxRole.Center { get => Center; set => _Center = (AxCenter)CopyTo(Center, value, CenterId);}
        
        [DataMember(Order = 9)]
        public int? CompilationId { get; set; }

        /// <summary>
        /// Resolved from the cached value or CompilationId.
        /// </summary>
        [DataMember(Order = 10)]
        public AxCompilation Compilation { get => GetObject(_Compilation, CompilationId); set => _Compilation = value; }
        IAxCompilation IAxRole.Compilation { get => Compilation; set => _Compilation = (AxCompilation)CopyTo(Compilation, value, CompilationId);}
        /// <summary>
        /// Enum with no initializer, so an unset role gets the enum's zero value.
        /// </summary>
        [DataMember(Order = 11)]
        public RightEnum DefaultDataRight { get; set; }
        [DataMember(Order = 12)]
        public bool IsAdmin { get; set; }
        [DataMember(Order = 13)]
        public bool IsSystem { get; set; }

        [DataMember(Order = 14)]
        public bool SensitiveData { get; set; }

        /// <summary>
        /// Role's can view employees salary (wages)
        /// </summary>
        [DataMember(Order = 15)]
        public bool Wages { get; set; }
        
        /// <summary>
        /// List of data rights - right to data object instance
        /// </summary>
		[DataMember(Order = 16)]
        public List<AxDataRightDef> DataRights { get; set; }
        IEnumerable<IAxDataRightDef> IAxRole.DataRights => DataRights;

        /// <summary>
        /// Query that limits role's access to data records.
        /// </summary>
		[DataMember(Order = 17)]
        public List<AxDataRuleDef> DataRules { get; set; }
        IEnumerable<IAxDataRuleDef> IAxRole.DataRules => DataRules;

        [DataMember(Order = 18)]
        public String Name { get; set; }

        /// <summary>
        /// List of task rights. Rights to run various tasks/transaction in system with code like path to function in source code.
        /// </summary>
		[DataMember(Order = 19)]
        public List<AxTaskRightDef> TaskRights { get; set; }
        IEnumerable<IAxTaskRightDef> IAxRole.TaskRights => TaskRights;
        #endregion
    }
}
