/*
 * A serializable collection that lists the types it can hold, adds items (optionally of a chosen
 * type) and removes them.
 */
using System.Collections.Generic;

namespace Torravio.Framework.Application
{
    public interface IAXSerializialbleBaseCollection : IAXSerializableBase
    {
        IEnumerable<Type> GetAssignableTypes();
        void AddNew();
        void AddNew(Type ofType);
        void Remove(object obj);
    }
}
