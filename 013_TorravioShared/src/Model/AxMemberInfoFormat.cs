using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// This class contains formats for member's values or captions. 
    /// It may be used to explain "code" values stored in work data as strings or decimals.
    /// </summary>
	[DataContract()]
    public class AxMemberInfoFormat : AxDataObjectBase<IAxMemberInfoFormat>, IAxMemberInfoFormat
	{
        /// <summary>
        /// Cache for the lazily loaded member record; MemberInfoId is the key GetObject uses to
        /// resolve it.
        /// </summary>
        private AxMemberInfo _MemberInfo;

        #region *** Properties ***
        public AxMemberInfoFormat()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        [DataMember(Order = 4)]
        public int? MemberInfoId { get; set; }

        /// <summary>
        /// Returns the cached record or resolves it from MemberInfoId through GetObject.
        /// </summary>
        [DataMember(Order = 5)]
        public AxMemberInfo MemberInfo { get => GetObject(_MemberInfo, MemberInfoId); set => _MemberInfo = value; }
        /// <summary>
        /// The interface setter copies through CopyTo and casts back, so CopyTo must return an
        /// AxMemberInfo.
        /// </summary>
        IAxMemberInfo IAxMemberInfoFormat.MemberInfo { get => MemberInfo; set => _MemberInfo = (AxMemberInfo)CopyTo(MemberInfo, value, MemberInfoId);}
		
		[DataMember(Order = 6)]
		public String Caption { get; set; }

        [DataMember(Order = 7)]
        public String Description { get; set; }

        /// <summary>
        /// Actual format code.
        /// </summary>
		[DataMember(Order = 8)]
		public String Format { get; set; }
        #endregion
    }
}
