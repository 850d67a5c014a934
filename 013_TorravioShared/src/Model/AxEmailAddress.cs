/*
 * Data-contract record holding a single email address string alongside the Oid, nullable Goid and
 * ThisString members shared by the other model classes; it carries no references or logic of its
 * own.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
	[DataContract()]
    public class AxEmailAddress : AxDataObjectBase<IAxEmailAddress>, IAxEmailAddress
	{
        #region *** Properties ***
		public AxEmailAddress()
		{
		}
		
        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
		[DataMember(Order = 4)]
		public String Address	{ get; set; }
        #endregion
    }
}
