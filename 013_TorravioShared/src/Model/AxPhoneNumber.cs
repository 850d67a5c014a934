/*
 * Serializable record holding one phone number as a plain, unvalidated string, beside the Oid,
 * nullable Goid and ThisString members declared like the other model classes; it has no links or
 * logic.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxPhoneNumber : AxDataObjectBase<IAxPhoneNumber>, IAxPhoneNumber
	{
        #region *** Properties ***
		public AxPhoneNumber()
		{
		}

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
		[DataMember(Order = 4)]
		public String Number { get; set; }
        #endregion
    }
}
