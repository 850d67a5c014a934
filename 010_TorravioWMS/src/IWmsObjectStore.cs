/*
 * Looks up WMS objects by integer key, singly (the result may be null) or in bulk, and location
 * groups by type.
 */
#nullable enable

using System.Collections.Generic;

namespace Torravio.WMS;


public interface IWmsObjectStore
{
    T? GetObjectByKey<T>(int? id) where T : IwmsBaseClass;
    IEnumerable<T> GetObjectsByKey<T>(int[] ids) where T : IwmsBaseClass;
    IwmsLocationGroup GetLocationGroup(WmsLocationTypeEnum type);
}
