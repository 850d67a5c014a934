/*
 * Merges the data-store, scanner and object-lookup contracts, adding a bulk lookup that takes a
 * user context and a load-if-missing flag.
 */
using System.Collections.Generic;
using Torravio.Shared.Model;
namespace Torravio.WMS;


public interface IWmsStore : IwmsDataStore, IwmsScanner, IWmsObjectStore
{
    IEnumerable<T> GetObjectsByKey<T>(IAxUserContextHolder context, IEnumerable<int> ids, bool loadIfNotFound) where T : IwmsBaseClass;
}
