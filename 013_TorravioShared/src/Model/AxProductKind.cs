/*
 * Serializable lookup record naming a product kind by Code and Name, which AxProduct refers to
 * through KindId and its Kind property; besides these it holds only the shared Oid, Goid and
 * ThisString members.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxProductKind : AxDataObjectBase<IAxProductKind>, IAxProductKind
	{
        #region *** Properties ***
        public AxProductKind()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
		[DataMember(Order = 4)]
		public String Code { get; set; }

		[DataMember(Order = 5)]
		public String Name { get; set; }
        #endregion
    }
}
