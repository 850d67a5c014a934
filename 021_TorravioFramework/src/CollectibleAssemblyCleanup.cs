/*
 * Breaks the references that long-lived, non-collectible static state holds into a collectible
 * AssemblyLoadContext, so the context can be garbage collected after Unload. PrepareForUnload
 * snapshots the context's assemblies and then runs a fixed sequence: DevExpress custom functions
 * and aggregates are unregistered, plugin handlers are removed from process-wide events, plugin
 * enums are unregistered, TypeDescriptor caches are refreshed, and reflection sweeps clean static
 * assembly lists, DevExpress dictionaries and System.Text.Json caches. Unload runs that
 * preparation, calls AssemblyLoadContext.Unload and repeats the DevExpress and JSON sweeps.
 * WaitForUnload forces collections until a weak reference to the context dies, and UnloadAndWait
 * chains the two. An assembly counts as part of the context when
 * AssemblyLoadContext.GetLoadContext returns that same context instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading;
using DevExpress.Data.Filtering;

namespace Torravio.Framework;

/// <summary>
/// Vycisti globalni staticky stav .NET runtime a DevExpress navazany na collectible
/// AssemblyLoadContext, aby se context po unloadu mohl uvolnit.
/// </summary>
public static class CollectibleAssemblyCleanup
{
    /// <summary>
    /// Lock taken only by UklidSeznamyAssembly, so two concurrent sweeps do not read and rewrite
    /// the same static lists at once; the DevExpress and JSON sweeps run without it.
    /// </summary>
    private static readonly object zamekUklidu = new object();

    /// <summary>
    /// Binding mask for instance and static members of any visibility; it is used for the private
    /// System.Text.Json field lookups.
    /// </summary>
    private const BindingFlags VsechnaPole = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Pripravi collectible context na unload.
    /// </summary>
    public static void PrepareForUnload(AssemblyLoadContext loadContext)
    {
        // With a null context there is nothing to prepare, and every step is skipped.
        if (loadContext is null) return;

        // The context's assemblies are read once, so every step below works on the same set of
        // assemblies.
        var pluginAssemblies = loadContext.Assemblies.ToArray();
        // Registrations that have their own removal API are undone first; the generic reflection
        // sweeps at the end then remove whatever references remain in static assembly lists and
        // cache dictionaries.
        RemoveCustomFunctions(loadContext);
        RemoveCustomAggregates(loadContext);
        RemoveKnownEventHandlers(pluginAssemblies);
        RemoveProcessWideEventHandlers(loadContext);
        UnregisterEnums(pluginAssemblies);
        // Enum bookkeeping kept by SupervisorCore is cleared separately from the
        // EnumProcessingHelper registrations removed just above.
        ForgetHostEnumRegistrations(loadContext);
        RefreshTypeDescriptorCaches(pluginAssemblies);
        UklidSeznamyAssembly(loadContext);
        UklidDevExpressCache(loadContext);
        UklidJsonCache(loadContext);
    }

    /// <summary>
    /// Projde staticka pole typu ostatnich nactenych assembly (a o uroven hloubeji
    /// pole jejich hodnot) a z kolekci assembly vyradi assembly collectible contextu.
    /// Kolekce s pevnou velikosti se nahradi novym polem.
    /// </summary>
    public static int UklidSeznamyAssembly(AssemblyLoadContext loadContext)
    {
        // A null context returns 0 without taking the lock.
        if (loadContext is null) return 0;
        lock (zamekUklidu)
        {
            return UklidSeznamyAssemblyBezZamku(loadContext);
        }
    }

    /// <summary>
    /// The caller must hold zamekUklidu. Returns the total number of assembly entries removed or
    /// replaced across all scanned static fields.
    /// </summary>
    private static int UklidSeznamyAssemblyBezZamku(AssemblyLoadContext loadContext)
    {
        var celkem = 0;
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Dynamic assemblies are skipped, and so are the context's own assemblies, because
            // their statics go away with the context.
            if (assembly.IsDynamic || ReferenceEquals(AssemblyLoadContext.GetLoadContext(assembly), loadContext))
                continue;

            Type[] typy;
            try
            {
                // GetTypes can throw, for example a ReflectionTypeLoadException when a dependency
                // is missing; such an assembly is then skipped entirely rather than scanned in
                // part.
                typy = assembly.GetTypes();
            }
            catch
            {
                continue;
            }

            foreach (var typ in typy)
            {
                // Static fields of open generic type definitions have no storage that can be read,
                // so GetValue would fail on them.
                if (typ.ContainsGenericParameters)
                    continue;

                FieldInfo[] pole;
                try
                {
                    // Only static fields serve as roots here; instance fields are reached one
                    // level down through UklidPole.
                    pole = typ.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                }
                catch
                {
                    continue;
                }

                foreach (var field in pole)
                {
                    // typ.FullName starts the path used in trace messages; for example,
                    // "Ns.Registry" plus field s_list becomes "Ns.Registry.s_list".
                    celkem += UklidPole(field, null, loadContext, typ.FullName!, jitHloubeji: true);
                }
            }
        }

        if (celkem > 0)
        {
            Trace.TraceInformation($"Ze statickych seznamu assembly odstraneno {celkem} polozek collectible contextu.");
        }
        return celkem;
    }

    /// <summary>
    /// A field whose declared type can hold assemblies is cleaned directly. Otherwise, when
    /// jitHloubeji is true, the field's current value is opened, and those of its instance fields
    /// that can hold assemblies are cleaned with jitHloubeji false, so recursion stops after one
    /// level. For example, static Ns.Host.s_state whose value has a List&lt;Assembly&gt; field
    /// m_list is reported as "Ns.Host.s_state.m_list".
    /// </summary>
    private static int UklidPole(FieldInfo field, object instance, AssemblyLoadContext loadContext, string cesta, bool jitHloubeji = true)
    {
        if (MuzeObsahovatAssembly(field.FieldType))
        {
            object kolekce;
            try
            {
                kolekce = field.GetValue(instance);
            }
            catch
            {
                return 0;
            }
            return OdstranAssembly(field, instance, kolekce, loadContext, cesta + "." + field.Name);
        }

        // Primitives, enums, strings and pointers cannot contain assembly-holding fields, so they
        // are not read; at the nested level (jitHloubeji false) nothing further is opened.
        if (!jitHloubeji
            || field.FieldType.IsPrimitive
            || field.FieldType.IsEnum
            || field.FieldType == typeof(string)
            || field.FieldType.IsPointer)
        {
            return 0;
        }

        object hodnota;
        try
        {
            hodnota = field.GetValue(instance);
        }
        catch
        {
            return 0;
        }
        // A null value has no fields to search.
        if (hodnota is null)
        {
            return 0;
        }

        FieldInfo[] poleHodnoty;
        try
        {
            // The runtime type of the value is used, so fields of a derived type that is stored in
            // a base-typed field are also seen.
            poleHodnoty = hodnota.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        catch
        {
            return 0;
        }

        var celkem = 0;
        foreach (var polePole in poleHodnoty)
        {
            // Only fields that can hold assemblies are passed down, because with jitHloubeji false
            // any other field would just return 0.
            if (MuzeObsahovatAssembly(polePole.FieldType))
            {
                celkem += UklidPole(polePole, hodnota, loadContext, cesta + "." + field.Name, jitHloubeji: false);
            }
        }
        return celkem;
    }

    /// <summary>
    /// True for anything that implements IEnumerable&lt;Assembly&gt;, which includes Assembly[] and
    /// List&lt;Assembly&gt;, and for arrays whose element type derives from Assembly. Fields
    /// declared as object or as non-generic IEnumerable are not matched, even if they hold
    /// assemblies.
    /// </summary>
    private static bool MuzeObsahovatAssembly(Type typPole)
    {
        if (typeof(IEnumerable<Assembly>).IsAssignableFrom(typPole))
        {
            return true;
        }
        return typPole.IsArray && typeof(Assembly).IsAssignableFrom(typPole.GetElementType());
    }

    private static int OdstranAssembly(FieldInfo field, object instance, object kolekce, AssemblyLoadContext loadContext, string popis)
    {
        // Only IList collections can be edited here; a null value, a read-only list or a non-IList
        // collection such as HashSet<Assembly> returns 0 and is left untouched.
        if (kolekce is not IList seznam || seznam.IsReadOnly)
        {
            return 0;
        }
        try
        {
            // Kolekce s pevnou velikosti se prekopiruje a nahradi cela.
            if (seznam.IsFixedSize)
            {
                // Arrays report IsFixedSize, so Assembly[] fields always take this path and have
                // the field itself rewritten.
                return NahradPole(field, instance, seznam, loadContext, popis);
            }
            // Matches are collected first and removed afterwards, because removing from a List<T>
            // while enumerating it throws InvalidOperationException.
            var smazat = new List<object>();
            foreach (var polozka in seznam)
            {
                if (PatriKontextu(polozka, loadContext))
                {
                    smazat.Add(polozka);
                }
            }
            foreach (var polozka in smazat)
            {
                // IList.Remove drops the first equal item; an assembly that appears twice is added
                // to smazat once per occurrence, so every copy is removed.
                seznam.Remove(polozka);
            }
            if (smazat.Count > 0)
            {
                Trace.TraceInformation($"Ze seznamu {popis} odstraneno {smazat.Count} assembly.");
            }
            return smazat.Count;
        }
        catch (Exception ex)
        {
            // Any failure, including one after some items were already removed, is traced and
            // reported as 0.
            Trace.TraceError($"Chyba pri cisteni seznamu assembly {popis}: {ex}");
            return 0;
        }
    }

    /// <summary>
    /// Pole s pevnou velikosti nelze zmensit, takze se prekopiruje
    /// bez prvku collectible contextu vcetne puvodnich NULL hodnot.
    /// </summary>
    private static int NahradPole(FieldInfo field, object instance, IList puvodni, AssemblyLoadContext loadContext, string popis)
    {
        // Null items and assemblies from other contexts are kept in their original order. For
        // example, [A from the context, B, null] keeps [B, null], so pocetSmazanych is 1 and the
        // new array has length 2.
        var ponechat = new List<object>(puvodni.Count);
        foreach (var polozka in puvodni)
        {
            if (!PatriKontextu(polozka, loadContext))
            {
                ponechat.Add(polozka);
            }
        }
        var pocetSmazanych = puvodni.Count - ponechat.Count;
        if (pocetSmazanych == 0)
        {
            // When nothing matches, the existing array stays in place and the field is not
            // written.
            return 0;
        }

        // The element type comes from the declared field type, so the new array can be assigned
        // back to the field; a field type without an element type falls back to Assembly.
        var elementType = field.FieldType.GetElementType() ?? typeof(Assembly);
        var novePole = Array.CreateInstance(elementType, ponechat.Count);
        for (var i = 0; i < ponechat.Count; i++)
        {
            novePole.SetValue(ponechat[i], i);
        }
        try
        {
            // Only the field is overwritten; code that already copied the old array reference
            // keeps the old array and its contents.
            field.SetValue(instance, novePole);
            Trace.TraceInformation($"V poli {popis} nahrazeno {pocetSmazanych} assembly collectible contextu.");
            return pocetSmazanych;
        }
        catch (Exception ex)
        {
            // If the write throws, the error is traced, 0 is returned and the original array stays
            // in the field.
            Trace.TraceError($"Pole {popis} se nepodarilo prepsat: {ex.Message}");
            return 0;
        }
    }

    /// <summary>
    /// Items that are not Assembly instances, including null, never belong to the context.
    /// </summary>
    private static bool PatriKontextu(object polozka, AssemblyLoadContext loadContext)
    {
        return polozka is Assembly assembly && ReferenceEquals(AssemblyLoadContext.GetLoadContext(assembly), loadContext);
    }

    /// <summary>
    /// Pripravi collectible context na unload (pokud neni <paramref name="bezPripravy"/>),
    /// unloaduje ho a vrati na nej slabou referenci. Po unloadu jeste jednou
    /// vycisti cache DevExpress a System.Text.Json.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static WeakReference Unload(AssemblyLoadContext loadContext, bool bezPripravy = false)
    {
        if (loadContext is null) return null;

        // The weak reference is created before preparation, so the caller gets it even if
        // preparation or Unload throws. It does not track resurrection, so it reports the context
        // dead as soon as it becomes unreachable.
        var weakRef = new WeakReference(loadContext, false);
        // Preparation failures are traced, and unloading still proceeds.
        try
        {
            if (!bezPripravy)
            {
                PrepareForUnload(loadContext);
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri priprave collectible contextu na unload: {ex}");
        }

        try
        {
            // Unload only starts unloading; the context is actually released by a later garbage
            // collection once nothing references it, which is what WaitForUnload checks.
            loadContext.Unload();
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri unloadu collectible contextu: {ex}");
        }

        // With bezPripravy set, the post-unload DevExpress and JSON sweeps are skipped as well, so
        // no cleanup runs at all.
        if (bezPripravy)
        {
            return weakRef;
        }

        // Zaznamy, ktere se do cache dostaly az po uklidu, se odstrani jeste jednou.
        var zbyva = UklidDevExpressCache(loadContext) + UklidJsonCache(loadContext);
        // The count combines both sweeps; a nonzero value means entries reappeared between
        // preparation and Unload, and they have already been removed when the warning is written.
        if (zbyva > 0)
        {
            Trace.TraceWarning("Po Unloadu se z DevExpress cache muselo odstranit jeste " + zbyva
                + " zaznamu - vratily se tam uz po uklidu.");
        }
        return weakRef;
    }

    /// <summary>
    /// Opakovane spousti GC, dokud slaba reference na collectible context nepresta
    /// byt ziva (nejvyse <paramref name="maxAttempts"/> pokusu). Pri neuvolneni
    /// zapise chybu do Trace a vrati <c>false</c>. Nakonec zkompaktuje LOH.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool WaitForUnload(WeakReference reference, string label = null, int maxAttempts = 10)
    {
        // A null reference, as Unload returns for a null context, counts as already released.
        if (reference is null) return true;

        var uvolneno = false;
        // For example, with maxAttempts 10 the loop runs at most ten rounds and sleeps 50 ms after
        // each round in which the context is still alive; maxAttempts of 0 or less runs no round
        // and reports failure.
        for (var i = 0; i < maxAttempts && !uvolneno; i++)
        {
            GC.Collect();
            // The first collection queues finalizers; waiting for them and collecting again
            // reclaims objects that the finalizers released.
            GC.WaitForPendingFinalizers();
            GC.Collect();

            uvolneno = !reference.IsAlive;
            if (!uvolneno)
            {
                Thread.Sleep(50);
            }
        }

        if (!uvolneno)
        {
            Trace.TraceError("Collectible AssemblyLoadContext se nepodarilo uvolnit (" + (label ?? "bez popisu") + "). Nekdo z necollectible statiky na nej stale drzi referenci.");
        }

        // Compaction runs whether or not the context was released.
        CompactLargeObjectHeap();
        return uvolneno;
    }

    /// <summary>
    /// Unloaduje collectible context a pocka na jeho uvolneni. Parametr se pred
    /// cekanim vynuluje, aby context nedrzel jako koren.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool UnloadAndWait(AssemblyLoadContext loadContext, string label = null, int maxAttempts = 10)
    {
        // Unload runs in its own non-inlined frame, so its locals do not keep the context alive in
        // this method.
        var weakRef = Unload(loadContext);
        loadContext = null;
        return WaitForUnload(weakRef, label, maxAttempts);
    }

    /// <summary>
    /// Jednorazove zkompaktuje Large Object Heap po unloadu collectible contextu.
    /// </summary>
    private static void CompactLargeObjectHeap()
    {
        try
        {
            // CompactOnce applies to the next blocking full collection and then resets, so the
            // forced collection right after it compacts the LOH once.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, blocking: true, compacting: true);
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri kompakci LOH po unloadu collectible contextu: {ex}");
        }
    }

    /// <summary>
    /// DevExpress keeps custom functions in a private static collection, which is read here by
    /// name; when that field is absent or its value is not enumerable, nothing is done.
    /// </summary>
    private static void RemoveCustomFunctions(AssemblyLoadContext loadContext)
    {
        try
        {
            var collectionField = typeof(CriteriaOperator).GetField(
                "commonCustomFunctionCollection",
                BindingFlags.Static | BindingFlags.NonPublic);

            if (collectionField?.GetValue(null) is not System.Collections.IEnumerable customFunctions)
                return;

            // Matches are gathered before unregistering, because UnregisterCustomFunction changes
            // the collection that is being enumerated.
            var toUnregister = new List<ICustomFunctionOperator>();
            foreach (var item in customFunctions)
            {
                if (item is not ICustomFunctionOperator function)
                    continue;

                // A function belongs to the context when its implementing type's assembly was
                // loaded there; functions implemented by types from other contexts stay
                // registered.
                var itemContext = AssemblyLoadContext.GetLoadContext(item.GetType().Assembly);
                if (!ReferenceEquals(itemContext, loadContext))
                    continue;

                toUnregister.Add(function);
            }

            foreach (var function in toUnregister)
            {
                CriteriaOperator.UnregisterCustomFunction(function);
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri odregistraci custom funkci collectible contextu: {ex}");
        }
    }

    /// <summary>
    /// Same procedure as RemoveCustomFunctions, applied to the private commonAggregateCollection
    /// and UnregisterCustomAggregate.
    /// </summary>
    private static void RemoveCustomAggregates(AssemblyLoadContext loadContext)
    {
        try
        {
            var collectionField = typeof(CriteriaOperator).GetField(
                "commonAggregateCollection",
                BindingFlags.Static | BindingFlags.NonPublic);

            if (collectionField?.GetValue(null) is not System.Collections.IEnumerable customAggregates)
                return;

            var toUnregister = new List<ICustomAggregate>();
            foreach (var item in customAggregates)
            {
                if (item is not ICustomAggregate aggregate)
                    continue;

                var itemContext = AssemblyLoadContext.GetLoadContext(item.GetType().Assembly);
                if (!ReferenceEquals(itemContext, loadContext))
                    continue;

                toUnregister.Add(aggregate);
            }

            foreach (var aggregate in toUnregister)
            {
                CriteriaOperator.UnregisterCustomAggregate(aggregate);
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri odregistraci custom agregatu collectible contextu: {ex}");
        }
    }

    /// <summary>
    /// Odhlasi zname staticke handlery tridy SupervisorCore z pluginovych assembly
    /// (AppDomain.AssemblyLoad a CriteriaOperator.UserValueToString).
    /// </summary>
    private static void RemoveKnownEventHandlers(IEnumerable<Assembly> assemblies)
    {
        foreach (var assembly in assemblies)
        {
            // Each plugin assembly may carry its own copy of this type; GetType returns null when
            // the assembly does not contain it, and that assembly is skipped.
            var supervisorType = assembly.GetType("Torravio.Framework.SupervisorCore");
            if (supervisorType == null)
                continue;

            try
            {
                var assemblyLoadHandler = supervisorType.GetMethod(
                    "CurrentDomain_AssemblyLoad",
                    BindingFlags.Static | BindingFlags.NonPublic);
                if (assemblyLoadHandler != null)
                {
                    // A delegate built from the same static method compares equal to the
                    // subscribed one, so -= removes that subscription; if the handler was never
                    // subscribed, the removal does nothing.
                    AppDomain.CurrentDomain.AssemblyLoad -= (AssemblyLoadEventHandler)Delegate.CreateDelegate(
                        typeof(AssemblyLoadEventHandler),
                        assemblyLoadHandler);
                }

                var userValueToStringHandler = supervisorType.GetMethod(
                    "CriteriaOperator_UserValueToString",
                    BindingFlags.Static | BindingFlags.NonPublic);
                if (userValueToStringHandler != null)
                {
                    CriteriaOperator.UserValueToString -= (EventHandler<UserValueProcessingEventArgs>)Delegate.CreateDelegate(
                        typeof(EventHandler<UserValueProcessingEventArgs>),
                        userValueToStringHandler);
                }
            }
            catch (Exception ex)
            {
                // A failure, such as a handler whose signature does not fit the delegate type, is
                // traced, and the next assembly is still processed.
                Trace.TraceError($"Chyba pri odhlaseni handleru collectible contextu: {ex}");
            }
        }
    }

    /// <summary>
    /// Odhlasi handlery z pluginovych assembly z process-wide udalosti AppDomain,
    /// vychoziho AssemblyLoadContext a DevExpress CriteriaOperator.
    /// </summary>
    private static void RemoveProcessWideEventHandlers(AssemblyLoadContext loadContext)
    {
        // Each event is pruned by reading its backing delegate field by name and removing matching
        // handlers through the public remove accessor in the lambda, so the event's own removal
        // logic runs. The AppDomain load and resolve events are read from static fields of
        // AssemblyLoadContext, and the default context's resolving events from its instance
        // fields.
        var domain = AppDomain.CurrentDomain;
        var defaultContext = AssemblyLoadContext.Default;

        PruneEvent(null, typeof(AssemblyLoadContext), "AssemblyLoad", loadContext, d => domain.AssemblyLoad -= (AssemblyLoadEventHandler)d);
        PruneEvent(null, typeof(AssemblyLoadContext), "AssemblyResolve", loadContext, d => domain.AssemblyResolve -= (ResolveEventHandler)d);
        PruneEvent(null, typeof(AssemblyLoadContext), "TypeResolve", loadContext, d => domain.TypeResolve -= (ResolveEventHandler)d);
        PruneEvent(null, typeof(AssemblyLoadContext), "ResourceResolve", loadContext, d => domain.ResourceResolve -= (ResolveEventHandler)d);
        PruneEvent(domain, typeof(AppDomain), "ProcessExit", loadContext, d => domain.ProcessExit -= (EventHandler)d);
        PruneEvent(domain, typeof(AppDomain), "DomainUnload", loadContext, d => domain.DomainUnload -= (EventHandler)d);
        PruneEvent(defaultContext, typeof(AssemblyLoadContext), "_resolving", loadContext, d => defaultContext.Resolving -= (Func<AssemblyLoadContext, AssemblyName, Assembly>)d);
        PruneEvent(defaultContext, typeof(AssemblyLoadContext), "_resolvingUnmanagedDll", loadContext, d => defaultContext.ResolvingUnmanagedDll -= (Func<Assembly, string, IntPtr>)d);
        PruneEvent(null, typeof(CriteriaOperator), "UserValueToStringCore", loadContext, d => CriteriaOperator.UserValueToString -= (EventHandler<UserValueProcessingEventArgs>)d);
        PruneEvent(null, typeof(CriteriaOperator), "UserValueParseCore", loadContext, d => CriteriaOperator.UserValueParse -= (EventHandler<UserValueProcessingEventArgs>)d);
        PruneEvent(null, typeof(CriteriaOperator), "QueryCustomFunctionsCore", loadContext, d => CriteriaOperator.QueryCustomFunctions -= (EventHandler<CustomFunctionEventArgs>)d);
    }

    private static void PruneEvent(
        object owner,
        Type ownerType,
        string backingFieldName,
        AssemblyLoadContext loadContext,
        Action<Delegate> unsubscribe)
    {
        try
        {
            // A null owner means a static backing field; otherwise the field is read from the
            // owner instance.
            var binding = BindingFlags.Public | BindingFlags.NonPublic | (owner != null ? BindingFlags.Instance : BindingFlags.Static);
            // A missing field or an event with no subscribers yields no MulticastDelegate, and
            // nothing is done.
            if (ownerType.GetField(backingFieldName, binding)?.GetValue(owner) is not MulticastDelegate multicast)
                return;

            // GetInvocationList returns a separate array, so unsubscribing inside the loop does
            // not disturb the iteration.
            foreach (var handler in multicast.GetInvocationList())
            {
                // The handler's assembly comes from the method's declaring type, with the target
                // object's type as the fallback when the method has no declaring type.
                var handlerAssembly = handler.Method?.DeclaringType?.Assembly ?? handler.Target?.GetType().Assembly;
                if (handlerAssembly is null)
                    continue;

                var itemContext = AssemblyLoadContext.GetLoadContext(handlerAssembly);
                if (ReferenceEquals(itemContext, loadContext))
                {
                    unsubscribe(handler);
                }
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri odhlaseni handleru z udalosti {ownerType.Name}.{backingFieldName}: {ex}");
        }
    }

    private static void UnregisterEnums(IEnumerable<Assembly> assemblies)
    {
        // Only the overload taking a single Type parameter is looked up; if it is not there, no
        // enum is unregistered.
        var unregisterEnumMethod = typeof(EnumProcessingHelper).GetMethod(
            "UnregisterEnum",
            BindingFlags.Static | BindingFlags.NonPublic,
            null,
            [typeof(Type)],
            null);

        if (unregisterEnumMethod is null)
            return;

        foreach (var assembly in assemblies)
        {
            try
            {
                // Only enums that are currently registered are passed to UnregisterEnum. If
                // GetTypes throws for an assembly, that assembly's enums are skipped and the
                // remaining assemblies are still processed.
                foreach (var enumType in assembly.GetTypes().Where(x => x.IsEnum))
                {
                    if (!EnumProcessingHelper.IsRegistered(enumType))
                        continue;

                    unregisterEnumMethod.Invoke(null, [enumType]);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Chyba pri odregistraci enumu collectible contextu: {ex}");
            }
        }
    }

    /// <summary>
    /// Odebere z evidence hostitelskeho frameworku enumy registrovane
    /// z collectible contextu.
    /// </summary>
    private static void ForgetHostEnumRegistrations(AssemblyLoadContext loadContext)
    {
        try
        {
            // Calls the SupervisorCore this code was compiled against and passes the context
            // itself rather than the assembly snapshot; failures are traced.
            SupervisorCore.UnregisterCollectibleCriteriaEnums(loadContext);
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Chyba pri cisteni evidence enumu hostitelskeho frameworku: {ex}");
        }
    }

    /// <summary>
    /// Projde staticke slovniky DevExpress assembly a odstrani z nich zaznamy,
    /// jejichz klic nebo hodnota patri collectible contextu.
    /// </summary>
    public static int UklidDevExpressCache(AssemblyLoadContext loadContext)
    {
        // Unlike UklidSeznamyAssembly, this sweep takes no lock. It looks only at static fields
        // whose declared type implements non-generic IDictionary, such as Dictionary<TKey,TValue>
        // or Hashtable; fields declared only as IDictionary<TKey,TValue> are not matched.
        var celkem = 0;
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Only assemblies whose simple name starts with DevExpress are searched, and
            // DevExpress assemblies loaded into the context itself are skipped.
            if (assembly.IsDynamic || !JeDevExpress(assembly))
                continue;
            if (ReferenceEquals(AssemblyLoadContext.GetLoadContext(assembly), loadContext))
                continue;

            Type[] typy;
            try
            {
                typy = assembly.GetTypes();
            }
            catch
            {
                continue;
            }

            foreach (var typ in typy)
            {
                if (typ.ContainsGenericParameters)
                    continue;

                FieldInfo[] pole;
                try
                {
                    pole = typ.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                }
                catch
                {
                    continue;
                }

                foreach (var field in pole)
                {
                    if (!typeof(IDictionary).IsAssignableFrom(field.FieldType))
                        continue;

                    object hodnota;
                    try
                    {
                        hodnota = field.GetValue(null);
                    }
                    catch
                    {
                        continue;
                    }

                    // A null field value fails the pattern and is skipped.
                    if (hodnota is IDictionary dictionary)
                    {
                        // The type and field path, for example "Ns.Cache.s_map", appears in any
                        // error trace from RemoveEntriesOfContext.
                        celkem += RemoveEntriesOfContext(dictionary, loadContext, typ.FullName + "." + field.Name);
                    }
                }
            }
        }

        if (celkem > 0)
        {
            Trace.TraceInformation($"Z DevExpress cache odstraneno {celkem} zaznamu collectible contextu.");
        }
        return celkem;
    }

    private static bool JeDevExpress(Assembly assembly)
    {
        // Case-insensitive prefix test; a null simple name yields false through the == true
        // comparison.
        return assembly.GetName().Name?.StartsWith("DevExpress", StringComparison.OrdinalIgnoreCase) == true;
    }

    /// <summary>
    /// Odstrani zaznamy collectible contextu ze sdilenych cache System.Text.Json.
    /// </summary>
    public static int UklidJsonCache(AssemblyLoadContext loadContext)
    {
        // The first loaded assembly named System.Text.Json is used; if none is loaded, there are
        // no caches and 0 is returned.
        var json = AppDomain.CurrentDomain.GetAssemblies()
            .FirstOrDefault(x => string.Equals(x.GetName().Name, "System.Text.Json", StringComparison.OrdinalIgnoreCase));
        if (json is null)
            return 0;

        var celkem = 0;
        // DejJsonCache yields the shared options caches and the member accessor cache; internals
        // that are not found simply yield fewer caches.
        foreach (var (cache, popis) in DejJsonCache(json))
        {
            celkem += RemoveEntriesOfContext(cache, loadContext, popis);
        }
        if (celkem > 0)
        {
            Trace.TraceInformation($"Z cache System.Text.Json odstraneno {celkem} zaznamu collectible contextu.");
        }
        return celkem;
    }

    /// <summary>
    /// Vrati textovy popis zaznamu collectible contextu, ktere zustaly
    /// v cache System.Text.Json.
    /// </summary>
    public static string PopisJsonZaznamy(AssemblyLoadContext loadContext)
    {
        // Same lookup as UklidJsonCache, but this method only reports and never removes anything.
        var json = AppDomain.CurrentDomain.GetAssemblies()
            .FirstOrDefault(x => string.Equals(x.GetName().Name, "System.Text.Json", StringComparison.OrdinalIgnoreCase));
        if (json is null)
            return "System.Text.Json neni nactena.";

        // Names are sorted with ordinal comparison and de-duplicated, so each type appears once in
        // the message, in a stable order.
        var druhy = new System.Collections.Generic.SortedSet<string>(StringComparer.Ordinal);
        var pocet = 0;
        foreach (var (cache, popis) in DejJsonCache(json))
        {
            try
            {
                // A failure while enumerating one cache is swallowed; entries counted before the
                // failure stay in the count, and later caches are still read.
                foreach (System.Collections.DictionaryEntry item in cache)
                {
                    if (!BelongsToContext(item.Key, loadContext) && !BelongsToContext(item.Value, loadContext))
                        continue;

                    pocet++;
                    var nazev = PojmenujZaznam(item.Key);
                    if (nazev != null)
                    {
                        druhy.Add(nazev);
                    }
                }
            }
            catch
            {
            }
        }
        // For example, two matching entries keyed by types Foo and Bar give the count 2 followed
        // by "Bar, Foo".
        return pocet == 0
            ? "V cache System.Text.Json neni zadny zaznam tohoto kontextu."
            : $"V cache System.Text.Json visi {pocet} zaznamu kontextu, typy: {string.Join(", ", druhy)}";
    }

    /// <summary>
    /// Kratky nazev typu, ke kteremu se klic zaznamu cache vztahuje, nebo null.
    /// </summary>
    private static string PojmenujZaznam(object klic)
    {
        // Type is tested before MemberInfo because Type derives from MemberInfo: a Type key gives
        // its own name, and any other member gives its declaring type's name.
        switch (klic)
        {
            case null:
                return null;
            case Type type:
                return type.Name;
            case MemberInfo member:
                return member.DeclaringType?.Name;
        }
        try
        {
            // For composite keys, the fields are scanned in reflection order and the first usable
            // one decides; a reading error ends the scan with null.
            foreach (var field in klic.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var hodnota = field.GetValue(klic);
                switch (hodnota)
                {
                    // A nested Type has a DeclaringType and so yields its outer type's name here,
                    // while a top-level Type falls through to the Type case. For example, a field
                    // holding Outer.Inner gives "Outer", and one holding Foo gives "Foo".
                    case MemberInfo member when member.DeclaringType is not null:
                        return member.DeclaringType.Name;
                    case Type type:
                        return type.Name;
                }
            }
        }
        catch
        {
        }
        return null;
    }

    private static IEnumerable<(IDictionary Cache, string Popis)> DejJsonCache(Assembly json)
    {
        // The iterator is lazy, so the caches are located only as the caller enumerates.
        foreach (var item in DejSdileneOptionsCache(json))
            yield return item;
        var pristupovych = DejCachePristupovychMetod(json);
        if (pristupovych.HasValue)
            yield return pristupovych.Value;
    }

    private static IEnumerable<(IDictionary Cache, string Popis)> DejSdileneOptionsCache(Assembly json)
    {
        var optionsType = json.GetType("System.Text.Json.JsonSerializerOptions");
        // Without the _cachingContext field, no options cache is yielded at all.
        if (optionsType?.GetField("_cachingContext", VsechnaPole) == null)
            yield break;

        // Each of these static options instances has its own cache; a property that does not exist
        // gives null options, which DejPole passes on as null, so it is skipped.
        foreach (var vlastnost in new[] { "Default", "Web", "Strict" })
        {
            object options;
            try
            {
                options = optionsType.GetProperty(vlastnost, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            }
            catch
            {
                continue;
            }
            // The path is options._cachingContext._cache, and each step tolerates null through
            // DejPole.
            if (DejPole(DejPole(options, "_cachingContext"), "_cache") is IDictionary cache)
                yield return (cache, "JsonSerializerOptions." + vlastnost);
        }
    }

    private static (IDictionary Cache, string Popis)? DejCachePristupovychMetod(Assembly json)
    {
        var resolverType = json.GetType("System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver");
        object accessor;
        try
        {
            // A missing resolver type or field gives a null accessor, which DejPole turns into a
            // null result below.
            accessor = resolverType?.GetField("s_memberAccessor", VsechnaPole)?.GetValue(null);
        }
        catch
        {
            return null;
        }
        // The path is s_memberAccessor._cache._cache; if anything along it is missing, the method
        // returns null.
        return DejPole(DejPole(accessor, "_cache"), "_cache") is IDictionary cache
            ? (cache, "DefaultJsonTypeInfoResolver.s_memberAccessor")
            : ((IDictionary, string)?)null;
    }

    private static object DejPole(object instance, string nazev)
    {
        // A null input returns null, so calls can be chained without checks.
        if (instance == null)
            return null;
        try
        {
            // Fields are searched on the runtime type; private fields declared on base types are
            // not found by this lookup.
            return instance.GetType().GetField(nazev, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(instance);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// An entry is removed when its key or its value belongs to the context. Keys are collected
    /// first and removed after enumeration ends, so removals do not invalidate the enumerator.
    /// </summary>
    private static int RemoveEntriesOfContext(IDictionary cache, AssemblyLoadContext loadContext, string popis)
    {
        try
        {
            var smazat = new List<object>();
            foreach (DictionaryEntry item in cache)
            {
                if (BelongsToContext(item.Key, loadContext) || BelongsToContext(item.Value, loadContext))
                {
                    smazat.Add(item.Key);
                }
            }
            foreach (var key in smazat)
            {
                cache.Remove(key);
            }
            return smazat.Count;
        }
        catch (Exception ex)
        {
            // Errors at any point are traced and reported as 0, even if some keys were already
            // removed.
            Trace.TraceError($"Chyba pri cisteni cache {popis}: {ex}");
            return 0;
        }
    }

    /// <summary>
    /// Decides membership for cache keys and values: assemblies, types and members are checked
    /// directly, and other objects one level deep through their fields.
    /// </summary>
    private static bool BelongsToContext(object value, AssemblyLoadContext loadContext)
    {
        switch (value)
        {
            case null:
                return false;
            case Assembly assembly:
                return ReferenceEquals(AssemblyLoadContext.GetLoadContext(assembly), loadContext);
            case Type type:
                return ReferenceEquals(AssemblyLoadContext.GetLoadContext(type.Assembly), loadContext);
            case MemberInfo member:
                {
                    // A member without a declaring type falls back to its reflected type; if both
                    // are null, it does not belong.
                    var owner = member.DeclaringType ?? member.ReflectedType;
                    return owner is not null && ReferenceEquals(AssemblyLoadContext.GetLoadContext(owner.Assembly), loadContext);
                }
        }
        try
        {
            // Only instance fields declared as Assembly, Type or MemberInfo, or a type derived
            // from them, are inspected; fields typed object are skipped even if they hold a Type.
            // For example, a key struct whose Type field holds a plugin type returns true.
            foreach (var field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!typeof(Assembly).IsAssignableFrom(field.FieldType)
                    && !typeof(Type).IsAssignableFrom(field.FieldType)
                    && !typeof(MemberInfo).IsAssignableFrom(field.FieldType))
                    continue;

                var hodnota = field.GetValue(value);
                switch (hodnota)
                {
                    case Assembly assembly when ReferenceEquals(AssemblyLoadContext.GetLoadContext(assembly), loadContext):
                    case Type type when ReferenceEquals(AssemblyLoadContext.GetLoadContext(type.Assembly), loadContext):
                    // Type is tested before MemberInfo, so a top-level plugin type, whose
                    // DeclaringType is null, still matches in the Type case.
                    case MemberInfo member when member.DeclaringType is not null
                        && ReferenceEquals(AssemblyLoadContext.GetLoadContext(member.DeclaringType.Assembly), loadContext):
                        return true;
                }
            }
        }
        catch
        {
        }
        // Reflection errors are swallowed, and the value is then treated as not belonging.
        return false;
    }

    private static void RefreshTypeDescriptorCaches(IEnumerable<Assembly> assemblies)
    {
        foreach (var assembly in assemblies)
        {
            try
            {
                // TypeDescriptor.Refresh(Assembly) drops cached descriptor information for the
                // assembly's types; each assembly is handled separately, so one failure does not
                // stop the others.
                TypeDescriptor.Refresh(assembly);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Chyba pri cisteni TypeDescriptor cache collectible contextu: {ex}");
            }
        }
    }
}
