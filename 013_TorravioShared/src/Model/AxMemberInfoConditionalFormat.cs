using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// This class contains conditional formatting for member's values
    /// </summary>
	[DataContract()]
    public class AxMemberInfoConditionalFormat : AxDataObjectBase<IAxMemberInfoConditionalFormat>, IAxMemberInfoConditionalFormat
	{
        /// <summary>
        /// The linked record is held here once set or loaded; MemberInfoId alone identifies it on
        /// the wire side.
        /// </summary>
        private AxMemberInfo _MemberInfo;

        #region *** Properties ***
        public AxMemberInfoConditionalFormat()
        {
        }

        [DataMember(Order = 1)]
		public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
		[DataMember(Order = 4)]
		public int? Color { get; set; }
		
		[DataMember(Order = 5)]
		public AxFormatIconTypeEnum? Icon { get; set; }
        
        [DataMember(Order = 6)]
        public int? MemberInfoId { get; set; }

        /// <summary>
        /// The getter defers to GetObject with the cached instance and MemberInfoId, so a set id
        /// can yield a record without the field being assigned.
        /// </summary>
        [DataMember(Order = 7)]
        public AxMemberInfo MemberInfo { get => GetObject(_MemberInfo, MemberInfoId); set => _MemberInfo = value; }
        /// <summary>
        /// Interface setter goes through CopyTo with the current record and id, then casts the
        /// result back, so it must return an AxMemberInfo.
        /// </summary>
        IAxMemberInfo IAxMemberInfoConditionalFormat.MemberInfo { get => MemberInfo; set => _MemberInfo = (AxMemberInfo)CopyTo(MemberInfo, value, MemberInfoId);}
		
		[DataMember(Order = 8)]
		public AxFormatColorTargetEnum? Target { get; set; }
    
        /// <summary>
        /// Predicate expression that will be evaluated for each member value
        /// True means that the color should be applied to the member value
        /// </summary>
		[DataMember(Order = 9)]
		public String Condition { get; set; }
        #endregion
    }
}
