/*
 * A set of location ids of one location type, with a membership test.
 */
using System.Collections.Generic;

namespace Torravio.WMS
{
    public interface IwmsLocationGroup
    {
        WmsLocationTypeEnum Type { get; set; }
        public IEnumerable<int> LocationIds { get; }
        public bool Contains(IwmsLocation location);
    }
}
