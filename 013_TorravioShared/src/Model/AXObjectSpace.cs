/*
 * Keeps an identity map of data objects, keyed first by a resolved type and then by Oid, so
 * classes that share a base interface land in one bucket. Add, Get and Remove all resolve the type
 * through GetObjectType. After StartSerializingJustOneInstance, each Get removes what it returns,
 * so a second Get for the same oid yields null.
 */
using Torravio.Shared.Hubs;
using Torravio.WMS;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Shared.Model
{
    public class AxObjectSpace
    {
        ConcurrentDictionary<Type, ConcurrentDictionary<int, object>> _objects = new ConcurrentDictionary<Type, ConcurrentDictionary<int, object>>();

        /// <summary>
        /// Set by StartSerializingJustOneInstance and not cleared anywhere in this class; it
        /// affects every later Get.
        /// </summary>
        bool removeAfterGet = false;
        public void Add<T>(params T[] data) where T: IAxDataObject
        {
            foreach (var types in data.GroupBy(x => x.GetType()))
            {
                var baseType = GetObjectType(types.Key);
                var values = _objects.GetOrAdd(baseType, _ => new ConcurrentDictionary<int, object>());
                foreach (var x in types)
                {
                    // TryAdd keeps the first instance for an oid, so adding another object with
                    // the same oid leaves the older one in place.
                    values.TryAdd(x.Oid, x);
                }
            }
        }

        public void StartSerializingJustOneInstance() 
        {
            removeAfterGet = true;
        }

        public T Get<T>(int oid) 
        {
            var data = Get(typeof(T), oid);
            if (data is T t)
                return t;

            return default;
        }

        /// <summary>
        /// Climbs from a class to its IAxDataObject-derived interfaces other than the three
        /// excluded ones, and stops at one with no further such base. Example: class Item : IItem,
        /// with IItem : IStock and IStock : IAxDataObject, resolves to IStock. A class with no such
        /// interface resolves to itself.
        /// </summary>
        Type getbaseinterfaceNotAxDataObject(Type type)
        {
            if (type == null)
                return null;

            Type[] excludedTypes = new Type[] { typeof(IAxDataObject), typeof(IAxDataObjectBase), typeof(IAxCodeNameBase) };
            Type baseInterface = type.GetInterfaces().FirstOrDefault(x => typeof(IAxDataObject).IsAssignableFrom(x)
                            && !excludedTypes.Contains(x));
            if (baseInterface != null)
                return getbaseinterfaceNotAxDataObject(baseInterface);

            return type;
        }

        Type GetObjectType(Type type)
        {
            // An interface is used exactly as given, so in the example above Get<IItem> and
            // Get<Item> look in different buckets.
            if (type != null && !type.IsInterface)
                type = getbaseinterfaceNotAxDataObject(type);

            if (type == null || !typeof(IAxDataObject).IsAssignableFrom(type))
                throw new Exception("Type is not IAxDataObject");

            return type;
        }

        public object Get(Type type, int oid)
        {
            type = GetObjectType(type);

            if (_objects.TryGetValue(type, out var valDict))
            {
                if (removeAfterGet)
                {
                    valDict.TryRemove(oid, out var removedValue);
                    return removedValue;
                }
                else
                {
                    if (valDict.TryGetValue(oid, out var value))
                    {
                        return value;
                    }
                }
            }

            return null;
        }

        public void Remove(IAxDataObject data)
        {
            if (_objects.TryGetValue(GetObjectType(data.GetType()), out var valDict))
            {
                valDict.TryRemove(data.Oid, out var removedValue);
            }
        }
    }
}
