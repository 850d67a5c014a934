/*
 * Maps target types, by GetKeyName key, to handler classes picked from reflected types. In static
 * mode one handler instance per key is created when a type is added and returned on every
 * GetObject; otherwise only the handler type is stored and each GetObject builds a new instance.
 * Keys come from the AXProxyAttribute's Types or, failing those, from the generic arguments of the
 * nearest generic class in the type's base chain.
 */
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Torravio.Framework;

public class AXProxyCollection<T> : IAXProxyCollection where T : class
{
    /// <summary>
    /// Only the dictionary for the chosen mode is created; the other stays null.
    /// </summary>
    protected internal Dictionary<string, T> dictOfInstances;
    protected internal Dictionary<string, Type> dictOfTypes;
    protected Func<Type, bool> TypesPicker;
    private readonly bool StaticInstances;
    protected AXProxy Proxy;

    public AXProxyCollection(AXProxy proxy, Func<Type, bool> typesPicker, bool staticInstances = false)
    {
        TypesPicker = typesPicker;
        StaticInstances = staticInstances;
        if (StaticInstances)
            dictOfInstances = new Dictionary<string, T>();
        else
            dictOfTypes = new Dictionary<string, Type>();
    }

    /// <summary>
    /// Sorted by key and copied to an array; always empty outside static mode.
    /// </summary>
    public IEnumerable<T> GetAllObject()
    {
        if (StaticInstances)
        {
            return dictOfInstances.OrderBy(x => x.Key).Select(x => x.Value).ToArray();
        }
        return Array.Empty<T>();
    }

    public void Load(IList<Assembly> assemblies)
    {
        foreach (Assembly assembly in assemblies)
        foreach (Type type in assembly.GetTypes())
        {
            Add(type);
        }
    }

    /// <summary>
    /// Walks up the base classes to the first generic one: for class X : Base&lt;Foo&gt;, X is not
    /// generic, so the call recurses and returns [Foo]; null when no class in the chain is generic.
    /// </summary>
    public Type[] FindGenericArguments(Type type)
    {
        if (type.IsGenericType)
            return type.GetGenericArguments();
        if (type.BaseType != null)
            return FindGenericArguments(type.BaseType);

        return null;
    }

    public void Add(Type type)
    {
        if (TypesPicker(type))
        {
            Type[] types = null;
            AXProxyAttribute attr = type.GetCustomAttribute<AXProxyAttribute>();
            if (attr != null)
            {
                types = attr.Types;
            }

            if (types == null)
                types = FindGenericArguments(type);

            if (types != null)
            foreach (Type t in types)
            {
                // For every key the first registered handler wins and later ones are ignored; in
                // static mode open generic handlers are skipped and each key gets its own instance
                // from the parameterless constructor.
                if (StaticInstances)
                {
                    if (!dictOfInstances.ContainsKey(AXExtensionsCore.GetKeyName(t)) && !type.IsGenericType)
                    {
                        if (Activator.CreateInstance(type) is T value)
                        {
                            dictOfInstances.Add(AXExtensionsCore.GetKeyName(t), value);
                        }
                    }
                }
                else
                {
                    if (!dictOfTypes.ContainsKey(AXExtensionsCore.GetKeyName(t)))
                    {
                        dictOfTypes.Add(AXExtensionsCore.GetKeyName(t), type);
                    }
                }
            }
        }
    }

    public T GetObject(Type forType)
        {
            if (StaticInstances)
            {
                if (dictOfInstances.TryGetValue(AXExtensionsCore.GetKeyName(forType), out var cachedInstance))
                    return cachedInstance;
            }
            else
            {
                dictOfTypes.TryGetValue(AXExtensionsCore.GetKeyName(forType), out var type);
                if (type != null)
                {
                    return Activator.CreateInstance(type) as T;
                }
                
            }

            return null;
        }
}
