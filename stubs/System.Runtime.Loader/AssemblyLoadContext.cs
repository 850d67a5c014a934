// Stand-in for System.Runtime.Loader.AssemblyLoadContext (.NET Core; .NET Framework 4.8 has none): a context
// that loads assemblies into the application domain and remembers which it loaded, resolves their
// references through its Load override, and raises Unloading when unloaded. .NET Framework cannot free an
// assembly, so an unloaded context's assemblies stay in memory; the context just stops being listed.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Runtime.Loader
{
    public class AssemblyLoadContext
    {
        private static readonly object sync = new object();
        private static readonly List<AssemblyLoadContext> contexts = new List<AssemblyLoadContext>();
        private static readonly ConditionalWeakTable<Assembly, AssemblyLoadContext> owners = new ConditionalWeakTable<Assembly, AssemblyLoadContext>();
        private readonly List<Assembly> assemblies = new List<Assembly>();

        static AssemblyLoadContext()
        {
            Default = new AssemblyLoadContext("Default", false);
            AppDomain.CurrentDomain.AssemblyResolve += ResolveForRequestingContext;
        }

        public AssemblyLoadContext(string name, bool isCollectible = false)
        {
            Name = name;
            IsCollectible = isCollectible;
            lock (sync) contexts.Add(this);
        }

        /// <summary>The context of the assemblies the application loaded itself.</summary>
        public static AssemblyLoadContext Default { get; }

        /// <summary>The contexts not unloaded.</summary>
        public static IEnumerable<AssemblyLoadContext> All
        {
            get { lock (sync) return contexts.ToList(); }
        }

        public string Name { get; }

        public bool IsCollectible { get; }

        /// <summary>The assemblies of the context (for the default one, every assembly no other context loaded).</summary>
        public IEnumerable<Assembly> Assemblies
        {
            get
            {
                if (this == Default)
                    return AppDomain.CurrentDomain.GetAssemblies().Where(a => GetLoadContext(a) == Default).ToList();
                lock (sync) return assemblies.ToList();
            }
        }

        public event Action<AssemblyLoadContext> Unloading;

        /// <summary>Asked for an assembly the context's own resolution did not find.</summary>
        public event Func<AssemblyLoadContext, AssemblyName, Assembly> Resolving;

        /// <summary>Asked for a native library (nothing raises it here: .NET Framework loads native libraries itself).</summary>
        public event Func<Assembly, string, IntPtr> ResolvingUnmanagedDll;

        public static AssemblyLoadContext GetLoadContext(Assembly assembly)
        {
            return assembly != null && owners.TryGetValue(assembly, out var context) ? context : Default;
        }

        /// <summary>A reference of one of the context's assemblies; null leaves it to the default resolution.</summary>
        protected virtual Assembly Load(AssemblyName assemblyName)
        {
            return null;
        }

        public Assembly LoadFromAssemblyName(AssemblyName assemblyName)
        {
            return Load(assemblyName) ?? Assembly.Load(assemblyName);
        }

        /// <summary>Loads an assembly image into the context.</summary>
        public Assembly LoadFromStream(Stream assembly)
        {
            using (var memory = new MemoryStream())
            {
                assembly.CopyTo(memory);
                var loaded = Assembly.Load(memory.ToArray());
                lock (sync)
                {
                    owners.Add(loaded, this);
                    assemblies.Add(loaded);
                }
                return loaded;
            }
        }

        /// <summary>Announces the unloading and stops listing the context.</summary>
        public void Unload()
        {
            if (!IsCollectible)
                throw new InvalidOperationException("Cannot unload a non-collectible AssemblyLoadContext.");
            Unloading?.Invoke(this);
            lock (sync) contexts.Remove(this);
        }

        public override string ToString() => $"\"{Name}\" {GetType()}";

        private static Assembly ResolveForRequestingContext(object sender, ResolveEventArgs args)
        {
            var context = GetLoadContext(args.RequestingAssembly);
            var name = new AssemblyName(args.Name);
            var found = context == Default ? null : context.Load(name);
            if (found != null) return found;
            foreach (Func<AssemblyLoadContext, AssemblyName, Assembly> handler in context.Resolving?.GetInvocationList() ?? Array.Empty<Delegate>())
                if ((found = handler(context, name)) != null) return found;
            return null;
        }
    }
}
