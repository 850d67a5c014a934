/*
 * Defines a set of storage locations, tested through Contains.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsLocationGroup : WmsBaseClass, IwmsLocationGroup
    {
        [DataMember(Order = 1)]
        public WmsLocationTypeEnum Type { get; set; }

        IEnumerable<int> IwmsLocationGroup.LocationIds => LocationIds;

        [DataMember(Order = 2)]
        public List<int> LocationIds { get; set; } = new List<int>();

        /// <summary>
        /// When any ids are listed, membership is by Id alone; when the list is empty or null, a
        /// location belongs if its StorageType equals Type. For example, ids [3, 7] include
        /// location 7 whatever its type.
        /// </summary>
        public bool Contains(IwmsLocation location) => LocationIds?.Any() == true ? LocationIds.Contains(location.Id) : location.StorageType == Type;
    }
}
