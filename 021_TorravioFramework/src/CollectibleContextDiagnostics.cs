/*
 * Diagnoses why a collectible AssemblyLoadContext is not unloaded, and returns every finding as
 * readable text rather than throwing. PockejTrpelive polls a WeakReference while forcing
 * collections. PocetZivychKontextu, PosudHromadeni and PopisZiveKontexty count the collectible
 * contexts that still own loaded assemblies. NajdiDrzitele creates a Hledani, which walks the
 * object graph breadth-first from static fields and uses PatriDoKontextu and Popis to record and
 * label the values that belong to the context. Each call is independent: each Hledani keeps its
 * own queue, visited set and findings, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text;
using System.Threading;

#nullable enable

namespace Torravio.Framework
{
    /// <summary>
    /// Diagnostika zivota collectible assembly load contextu.
    /// </summary>
    /// <remarks>
    /// Kdyz kontext nejde uvolnit, znamena to vzdy nejakou silnou referenci, ktera ho drzi -
    /// typicky staticke pole v nektere nactene assembly, delegat navazany na kontext,
    /// nebo bezici vlakno ci uloha kontextu.
    ///
    /// K rozliseni slouzi tri nastroje:
    /// <list type="bullet">
    /// <item><description><see cref="PockejTrpelive"/> - opakovane vola GC a ceka, jestli se kontext uvolni;
    /// vraci, po jake dobe se uvolnil, nebo ze zije i po cele dobe cekani.</description></item>
    /// <item><description><see cref="PocetZivychKontextu"/> - spocita collectible kontexty, ke kterym patri
    /// nektera z nactenych assembly, nezavisle na WeakReference.</description></item>
    /// <item><description><see cref="NajdiDrzitele"/> - BFS od statickych poli, ktere ukaze,
    /// jakou cestou je kontext drzen.</description></item>
    /// </list>
    /// </remarks>
    public static class CollectibleContextDiagnostics
    {
        /// <summary>
        /// Default depth limit for NajdiDrzitele. Values at this depth are still tested for
        /// membership in the context but are not expanded further.
        /// </summary>
        private const int VychoziHloubka = 6;
        /// <summary>
        /// Default cap on dequeued nodes. Once Hledani.Dost sees ProhlednutoUzlu above it, the
        /// search stops and is reported as cut short.
        /// </summary>
        private const int MaxUzlu = 300000;

        /// <summary>
        /// Ceka na uvolneni collectible kontextu a opakovane vola GC. Rozlisi, jestli se kontext uvolnil
        /// jen se zpozdenim, nebo jestli zije i po cele dobe cekani.
        /// </summary>
        /// <remarks>
        /// NoInlining je nutne, aby metoda nebyla vlozena do volajici metody a nedrzela tak kontext
        /// dele, nez je potreba.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PockejTrpelive(WeakReference reference, TimeSpan cekani)
        {
            // A null reference returns a message instead of throwing, like the other public entry
            // points.
            if (reference == null)
            {
                return "Neni na co cekat - reference na kontext chybi.";
            }

            Stopwatch stopky = Stopwatch.StartNew();
            List<string> zivoty = new List<string>();
            // The first progress mark is at 1 s and later marks follow every 5 s (1, 6, 11 ...).
            // At most one mark is added per loop pass.
            TimeSpan dalsiRadek = TimeSpan.FromSeconds(1);

            // If cekani is zero or negative the loop never runs, and the method reports that the
            // context is still alive after about 0.0 s without ever forcing a collection.
            while (stopky.Elapsed < cekani)
            {
                // The pattern is collect, run finalizers, then collect again. Objects released
                // only by finalizers become unreachable after the first pass and are reclaimed by
                // the second pass, so IsAlive reflects them.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                if (!reference.IsAlive)
                {
                    // Elapsed includes the collections just done, so the reported time can be
                    // slightly later than the moment the context actually died.
                    return $"Kontext uvolnen po {stopky.Elapsed.TotalSeconds:F1} s "
                        + "- nejde tedy o trvaly leak, jen o zpozdene uvolneni."
                        + (zivoty.Count > 0 ? " (" + string.Join(", ", zivoty) + ")" : "");
                }

                // For example, the first pass after 1.0 s records "1s: zije" and moves the mark to
                // 6 s. A later pass at 6.1 s records "6s: zije".
                if (stopky.Elapsed > dalsiRadek)
                {
                    zivoty.Add($"{dalsiRadek.TotalSeconds:F0}s: zije");
                    dalsiRadek = dalsiRadek.Add(TimeSpan.FromSeconds(5));
                }

                // The pause between polls is 250 ms, so the final elapsed time can overshoot
                // cekani by roughly one pause plus one collection cycle.
                Thread.Sleep(250);
            }

            return $"Kontext zije i po {stopky.Elapsed.TotalSeconds:F1} s cekani "
                + "(sam o sobe to jeste leak neznamena - viz pocet kontextu z predchozich behu).";
        }

        /// <summary>
        /// Spocita zive collectible kontexty podle nactenych assembly. Pri chybe vraci -1.
        /// </summary>
        public static int PocetZivychKontextu()
        {
            // Any failure while enumerating or resolving load contexts collapses to -1, and
            // callers such as PosudHromadeni check for it.
            try
            {
                // Dynamic assemblies are excluded before GetLoadContext is called. Distinct makes
                // a context with several loaded assemblies count once. A context with no loaded
                // assemblies is not counted at all.
                return AppDomain.CurrentDomain.GetAssemblies()
                    .Where(x => !x.IsDynamic)
                    .Select(AssemblyLoadContext.GetLoadContext)
                    .Where(x => x != null && x.IsCollectible)
                    .Distinct()
                    .Count();
            }
            catch (Exception chyba)
            {
                // Only the message is traced. The exception itself is discarded.
                Trace.TraceError("Pocet zivych kontextu se nepodarilo zjistit: " + chyba.Message);
                return -1;
            }
        }

        /// <summary>
        /// Zhodnoceni, jestli se kontexty v procesu hromadi. Sledovany kontext, pokud jeste zije,
        /// se do kontextu z predchozich behu nezapocitava.
        /// </summary>
        public static string PosudHromadeni(WeakReference? sledovany)
        {
            // A negative count means the census failed, and is reported as such rather than
            // judged.
            int pocet = PocetZivychKontextu();
            if (pocet < 0)
            {
                return "Pocet zivych kontextu se nepodarilo zjistit.";
            }

            // The null-conditional together with == true treats a null WeakReference like a dead
            // one.
            bool sledovanyZije = sledovany?.IsAlive == true;
            // The tracked context is subtracted only if it is alive. Example: 3 live contexts with
            // the tracked one alive gives 2 from earlier runs, which leads to the warning. 1 live
            // context with the tracked one alive gives 0, so no accumulation.
            int zCizich = pocet - (sledovanyZije ? 1 : 0);

            // Using <= 0 also covers a tracked context that is alive but owns no loaded
            // assemblies, where the subtraction gives -1.
            if (zCizich <= 0)
            {
                return sledovanyZije
                    ? "Kontexty z predchozich behu jsou uvolnene, zije jen ten aktualni (dobiha teardown). Kontexty se NEhromadi."
                    : "Zadny collectible kontext nezije. Uklid je v poradku.";
            }

            return $"POZOR: zije {zCizich} kontextu z predchozich behu. " +
                   "Kontexty se hromadi - kazdy dalsi beh pridava dalsi.";
        }

        /// <summary>
        /// Kratky census - kolik collectible kontextu (a s jakymi assembly) v procesu zije, nezavisle na
        /// WeakReference. Slouzi k overeni, jestli se kontexty hromadi pres behy.
        /// </summary>
        public static string PopisZiveKontexty(WeakReference? sledovany = null)
        {
            StringBuilder vystup = new StringBuilder();
            try
            {
                // Assemblies are paired with their context and grouped by it. Each group key is a
                // collectible context that still owns at least one loaded non-dynamic assembly.
                List<IGrouping<AssemblyLoadContext, (Assembly Assembly, AssemblyLoadContext? Kontext)>> zive = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(x => !x.IsDynamic)
                    .Select(x => (Assembly: x, Kontext: AssemblyLoadContext.GetLoadContext(x)))
                    .Where(x => x.Kontext != null && x.Kontext.IsCollectible)
                    .GroupBy(x => x.Kontext!)
                    .ToList();

                vystup.AppendLine($"Zivych collectible kontextu (podle nactenych assembly): {zive.Count}");
                foreach (IGrouping<AssemblyLoadContext, (Assembly Assembly, AssemblyLoadContext? Kontext)> skup in zive)
                {
                    // RuntimeHelpers.GetHashCode gives an identity-based number, which tells apart
                    // contexts that share a name or have none. At most five assembly names are
                    // listed per context, but the count covers all of them.
                    vystup.AppendLine(
                        $"  [{RuntimeHelpers.GetHashCode(skup.Key)}] {skup.Key.Name ?? "<bez jmena>"} " +
                        $"- assembly: {skup.Count()} ({string.Join(", ", skup.Select(x => x.Assembly.GetName().Name).Take(5))})");
                }

                // Printed next to the assembly-based count so that the two independent views can
                // be compared.
                vystup.AppendLine($"Z toho v AssemblyLoadContext.All: {AssemblyLoadContext.All.Count(x => x.IsCollectible)} " +
                    "(odunloadovane uz se tam neuvadeji)");

                // The tracked line appears only when a reference was passed, unlike
                // PosudHromadeni, which treats null as dead.
                if (sledovany != null)
                {
                    vystup.AppendLine(sledovany.IsAlive
                        ? "Sledovany kontext: JESTE ZIJE (drzi ho reference, pamet neni uvolnena)"
                        : "Sledovany kontext: uvolnen");
                }

                // No collection is forced, so the figure includes garbage not yet collected.
                // Integer division truncates: 157,286,400 bytes prints as 150 MB.
                vystup.AppendLine($"Spotreba pameti (GC): {GC.GetTotalMemory(forceFullCollection: false) / (1024 * 1024)} MB");
            }
            catch (Exception chyba)
            {
                // Lines appended before the failure stay in the output, and the error is added
                // after them.
                vystup.AppendLine($"Census kontextu se nepodaril: {chyba.Message}");
            }

            return vystup.ToString();
        }

        /// <summary>
        /// Prohleda graf objektu a hleda cestu od statickych poli ke kontextu. Je to breadth-first search,
        /// takze prvni nalezena cesta je ta nejkratsi.
        /// </summary>
        /// <param name="vseAssembly">
        /// True = prohledat staticka pole vsech nactenych assembly, nejen sledovanych. Stoji to vice casu,
        /// ale nektere drzitele takhle najde.
        /// </param>
        /// <param name="maxUzlu">Pojistka proti vybuchu grafu.</param>
        /// <param name="rozpocetSekund">Casovy limit hledani v sekundach.</param>
        /// <param name="iCiziTypy">
        /// True = cist i staticka pole typu z cizich assembly, ktere maji vlastni staticky konstruktor.
        /// </param>
        public static string NajdiDrzitele(WeakReference reference, int maxNalezu = 20, int maxHloubka = VychoziHloubka, bool vseAssembly = false, int maxUzlu = MaxUzlu, int rozpocetSekund = 20, bool iCiziTypy = false)
        {
            if (reference == null)
            {
                return "Neni co zkoumat - reference na kontext chybi.";
            }

            // The pattern variable holds a strong reference to the context for the rest of the
            // method, so it cannot be collected while the search runs. If Target is already null,
            // there is nothing to search for.
            if (!(reference.Target is AssemblyLoadContext context))
            {
                return "Kontext uz je uvolneny, drzitel neexistuje.";
            }

            StringBuilder vystup = new StringBuilder();
            vystup.AppendLine($"Hledam cestu ke kontextu [{RuntimeHelpers.GetHashCode(context)}] {context.Name ?? "<bez jmena>"}, max. hloubka {maxHloubka}:");

            // All limits are passed through unchanged. Hledani does not validate them, so for
            // example maxNalezu <= 0 ends the loop before any node is dequeued.
            Hledani hledani = new Hledani(context, maxNalezu, maxHloubka, vseAssembly, maxUzlu, rozpocetSekund, iCiziTypy);
            try
            {
                // Findings and counters are stored in the Hledani instance, so results gathered
                // before an exception are still printed below.
                hledani.Spust();
            }
            catch (Exception chyba)
            {
                vystup.AppendLine($"  Hledani skoncilo chybou: {chyba.Message}");
            }

            // An empty result is followed by a list of holders that a walk from static fields
            // cannot reach.
            if (hledani.Nalezy.Count == 0)
            {
                vystup.AppendLine("  Zadna cesta od statickych poli nenalezena. Kontext tedy drzi neco, co timhle zpusobem videt neni:");
                vystup.AppendLine("    - bezici vlakno nebo naplanovana uloha (fronta ThreadPoolu)");
                vystup.AppendLine("    - timer nebo fire-and-forget Task spusteny izolovanym kodem");
                vystup.AppendLine("    - zachycena vyjimka, jejiz stack drzi metody kontextu");
                vystup.AppendLine("    - GCHandle nebo nativni reference");
                vystup.AppendLine("    - jeste neodeslana telemetrie (Application Insights)");
            }
            else
            {
                // Nalezy returns findings already sorted by how often each path key was hit, most
                // frequent first.
                foreach (string nalez in hledani.Nalezy)
                {
                    vystup.AppendLine($"  {nalez}");
                }
            }

            // The runtime state is appended whether or not anything was found, because a debugger
            // or live threads can explain either outcome.
            vystup.Append(PopisRuntimeStav());

            // The statistics show whether the result is complete. A low node count together with
            // an exhausted budget means the time limit was reached first.
            vystup.AppendLine($"  (prohledano uzlu: {hledani.ProhlednutoUzlu}, typu: {hledani.ProhlednuteTypy}, " +
                $"cas: {hledani.Cas.TotalSeconds:F1} s" + (hledani.RozpocetVycerpan ? ", ROZPOCET VYCERPAN" : "") + ")");
            // Printed only when types were actually skipped, which can only happen with iCiziTypy
            // false.
            if (hledani.PreskoceneTypy > 0)
            {
                vystup.AppendLine("  Preskoceno " + hledani.PreskoceneTypy + " typu z cizich assembly s vlastnim " +
                    "statickym konstruktorem (jejich cteni by spustilo kod, ktery se jinak spustit nemusel). " +
                    "Torravio*/Klasik*/BalikoBot*/DevExpress* se prohledavaji cele.");
            }
            if (!vseAssembly)
            {
                vystup.AppendLine("  Hledalo se jen v Torravio*/Klasik*/BalikoBot*/DevExpress*. Sirsi zaber: &vseAssembly=true");
            }
            // The budget flag is set by Dost, either from the node cap or from the time limit.
            if (hledani.RozpocetVycerpan)
            {
                vystup.AppendLine("  POZOR: hledani bylo useknute, skutecny drzitel mezi vypsanymi byt nemusi. " +
                    "Vetsi hloubka pomer zhorsuje (cesty exploduji do sirky) - zkus spis mensi, napr. 4 az 6.");
            }
            // This warning is printed on every run, because reading static fields may run static
            // constructors, and those can build the very references being reported.
            vystup.AppendLine("  POZOR: cteni statickych poli DevExpressu spousti jejich staticke konstruktory a nektere cache se tim lazy postavi z AppDomain.GetAssemblies(). Zaznam na assembly z kontextu "
                + "tedy mohl vzniknout az timhle hledanim - overuj proti tomu, kolik zaznamu odstranil uklid cache.");

            return vystup.ToString();
        }

        /// <summary>
        /// Popise stav runtime: fronta ThreadPoolu, pocet vlaken a pripojeny debugger.
        /// </summary>
        private static string PopisRuntimeStav()
        {
            // Failures are caught here so that a problem querying the process never hides the
            // search results the caller appends this to.
            StringBuilder vystup = new StringBuilder();
            try
            {
                // .NET Framework counts no thread-pool work items, so only the process's threads are given.
                vystup.AppendLine($"  Stav runtime: " +
                    $"vlaken v procesu={Process.GetCurrentProcess().Threads.Count}");
                // Debugger state is checked last and adds a warning only when one is attached.
                if (Debugger.IsAttached)
                {
                    vystup.AppendLine("  POZOR: JE PRIPOJENY DEBUGGER. Ten sam o sobe brani " +
                        "uvolneni collectible kontextu - zkus beh bez nej (Ctrl+F5 nebo dotnet run) drive, nez budes hledat dal.");
                }
            }
            catch (Exception chyba)
            {
                // Lines added before the failure are kept, and the error is appended after them.
                vystup.AppendLine($"  Stav runtime se nepodarilo zjistit: {chyba.Message}");
            }

            return vystup.ToString();
        }

        private static readonly TimeSpan Rozpocet = TimeSpan.FromSeconds(20);
        private sealed class Hledani
        {
            /// <summary>
            /// The target context. Values are compared against it by reference in PatriDoKontextu.
            /// </summary>
            private readonly AssemblyLoadContext context;
            private readonly int maxNalezu;
            private readonly int maxHloubka;
            private readonly bool vseAssembly;
            private readonly bool iCiziTypy;
            private readonly int maxUzlu;
            private readonly TimeSpan rozpocet;

            /// <summary>
            /// Objects already queued, compared by identity. This stops cycles, avoids expanding a
            /// shared object twice, and keeps user Equals/GetHashCode overrides from running or
            /// merging distinct objects.
            /// </summary>
            private readonly HashSet<object> navstivene = new HashSet<object>(PodleReference.Instance);

            // .NET Framework has no ReferenceEqualityComparer: objects are equal only when they are the same object.
            private sealed class PodleReference : IEqualityComparer<object>
            {
                public static readonly PodleReference Instance = new PodleReference();
                /// <summary>
                /// Explicit implementation, so that this Equals does not hide object.Equals on the
                /// class.
                /// </summary>
                bool IEqualityComparer<object>.Equals(object x, object y) => ReferenceEquals(x, y);
                public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
            /// <summary>
            /// The BFS queue. Each entry carries the node, the readable path from its static root,
            /// and its depth, where root values are 0 and each expansion adds 1.
            /// </summary>
            private readonly Queue<(object Uzel, string Cesta, int Hloubka)> fronta = new Queue<(object, string, int)>();
            /// <summary>
            /// Started in Spust and also read by Dost to enforce the time budget.
            /// </summary>
            private readonly Stopwatch stopky = new Stopwatch();

            public Hledani(AssemblyLoadContext context, int maxNalezu, int maxHloubka, bool vseAssembly, int maxUzlu, int rozpocetSekund, bool iCiziTypy)
            {
                this.context = context;
                this.maxNalezu = maxNalezu;
                this.maxHloubka = maxHloubka;
                this.vseAssembly = vseAssembly;
                this.maxUzlu = maxUzlu;
                // The budget is taken from the argument, so changing the default in NajdiDrzitele
                // changes it here.
                this.rozpocet = TimeSpan.FromSeconds(rozpocetSekund);
                this.iCiziTypy = iCiziTypy;
            }

            /// <summary>
            /// Nalezy serazene podle poctu vyskytu; opakovane nalezy pod stejnym klicem se vypisuji s poctem a prikladem.
            /// </summary>
            public List<string> Nalezy => nalezy
                .OrderByDescending(x => x.Value.Pocet)
                .Select(x => x.Value.Pocet > 1 ? $"{x.Key} -> {x.Value.Pocet}x, napr. {x.Value.ZdrojZakladu}" : x.Key + " -> " + x.Value.ZdrojZakladu)
                .ToList();
            /// <summary>
            /// Path key mapped to hit count and to the description of the first value found under
            /// that key. Ordinal comparison keeps keys exact.
            /// </summary>
            private readonly Dictionary<string, (int Pocet, string ZdrojZakladu)> nalezy = new Dictionary<string, (int, string)>(StringComparer.Ordinal);
            public int ProhlednutoUzlu { get; private set; }
            public int PreskoceneTypy { get; private set; }
            public int ProhlednuteTypy { get; private set; }
            public bool RozpocetVycerpan { get; private set; }
            public TimeSpan Cas => stopky.Elapsed;

            /// <summary>
            /// Roots are queued first by NactiKoreny. The loop then dequeues in FIFO order, so
            /// shallower paths are expanded before deeper ones.
            /// </summary>
            public void Spust()
            {
                stopky.Start();
                NactiKoreny();

                // nalezy.Count counts distinct keys, not hits, so many elements of one collection
                // use up only one slot of maxNalezu. Dost runs on every pass and records why the
                // loop stopped.
                while (fronta.Count > 0 && nalezy.Count < maxNalezu && !Dost())
                {
                    (object Uzel, string Cesta, int Hloubka) = fronta.Dequeue();
                    ProhlednutoUzlu++;

                    // Nodes at the depth limit were already tested for membership in Zarad when
                    // they were queued. They are counted but not expanded.
                    if (Hloubka >= maxHloubka)
                    {
                        continue;
                    }

                    // Expansion queues children at depth Hloubka + 1 through Zarad, and Zarad
                    // tests each child against the context.
                    Rozviň(Uzel, Cesta, Hloubka);
                }

                stopky.Stop();
            }

            private bool Dost()
            {
                // Either limit marks the run as cut short. Nodes left in the queue are then never
                // examined.
                if (ProhlednutoUzlu > maxUzlu || stopky.Elapsed > rozpocet)
                {
                    RozpocetVycerpan = true;
                    return true;
                }

                return false;
            }

            private void NactiKoreny()
            {
                // Roots are the static fields of loaded assemblies. Instances reachable from them
                // are found by the BFS.
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // The context's own assemblies are skipped, so every reported path starts from
                    // a static field outside the context.
                    if (assembly.IsDynamic || AssemblyLoadContext.GetLoadContext(assembly) == context)
                    {
                        continue;
                    }

                    // Without vseAssembly, only assemblies whose names pass JeSledovana are read.
                    if (!vseAssembly && !JeSledovana(assembly))
                    {
                        continue;
                    }

                    Type[] typy;
                    try
                    {
                        // An assembly whose types cannot all be loaded is skipped entirely,
                        // because no partial type list is taken from the exception.
                        typy = assembly.GetTypes();
                    }
                    catch
                    {
                        continue;
                    }

                    foreach (Type typ in typy)
                    {
                        // Open generic types are skipped: their static fields exist only per
                        // closed instantiation and cannot be read here.
                        if (typ.ContainsGenericParameters)
                        {
                            continue;
                        }

                        // Typy cizich assembly se statickym konstruktorem se preskakuji - jejich cteni
                        // by spustilo kod, ktery se jinak spustit nemusel. Sledovane assembly se ctou vzdy,
                        // cizi typy jen pri iCiziTypy.
                        if (typ.TypeInitializer != null && !JeSledovana(assembly) && !iCiziTypy)
                        {
                            // The count is reported by NajdiDrzitele so that the user knows roots
                            // were left out.
                            PreskoceneTypy++;
                            continue;
                        }
                        ProhlednuteTypy++;

                        FieldInfo[] pole;
                        try
                        {
                            // Only static fields are read here. Instance fields are handled later,
                            // per object, in RozviňPole.
                            pole = typ.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                        }
                        catch
                        {
                            continue;
                        }

                        foreach (FieldInfo field in pole)
                        {
                            // Primitives, strings, enums and pointers cannot lead to the context,
                            // so they are never read.
                            if (!JeZajimavy(field.FieldType))
                            {
                                continue;
                            }

                            object? hodnota;
                            try
                            {
                                // Reading a static field can run the type's static constructor.
                                // Types skipped above are never touched, so their constructors are
                                // not run.
                                hodnota = field.GetValue(null);
                            }
                            catch
                            {
                                continue;
                            }

                            // Root path example: "Namespace.Typ.pole" at depth 0. If the value
                            // itself belongs to the context, it becomes a finding at once and is
                            // not queued.
                            Zarad(hodnota, typ.FullName + "." + field.Name, 0);
                        }
                    }
                }
            }

            private static bool JeSledovana(Assembly assembly)
            {
                // An assembly without a name is never treated as tracked.
                string? jmeno = assembly.GetName().Name;
                if (jmeno == null)
                {
                    return false;
                }

                // The comparison is a case-insensitive prefix match, so "torravio.core" qualifies
                // as well as "System.Xml".
                return jmeno.StartsWith("Torravio", StringComparison.OrdinalIgnoreCase) ||
                       jmeno.StartsWith("Klasik", StringComparison.OrdinalIgnoreCase) ||
                       jmeno.StartsWith("BalikoBot", StringComparison.OrdinalIgnoreCase) ||
                       jmeno.StartsWith("DevExpress", StringComparison.OrdinalIgnoreCase) ||
                       jmeno.StartsWith("System.", StringComparison.OrdinalIgnoreCase) ||
                       jmeno.StartsWith("Microsoft.", StringComparison.OrdinalIgnoreCase) ||
                       jmeno.Equals("System.Private.CoreLib", StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Rozvine uzel podle jeho druhu: delegat, slovnik, kolekce nebo instancni pole.
            /// </summary>
            private void Rozviň(object uzel, string cesta, int hloubka)
            {
                // The case order matters. Type derives from MemberInfo, and IDictionary
                // implementations are also ICollection, so the more specific cases must come
                // before the general ones.
                switch (uzel)
                {
                    // The target of a WeakReference does not keep an object alive, so it is not
                    // followed.
                    case WeakReference:
                        return;

                    case Assembly:
                    case Type:
                    case MemberInfo:
                        // Grafy reflexe se nerozvijeji - jsou obrovske a kontext drzi primo, ne pres sva pole.
                        return;

                    case Delegate d:
                        // Metoda delegata se posuzuje v PatriDoKontextu, dal se pokracuje jen pres cil.
                        Zarad(d.Target, cesta + ".Target", hloubka + 1);
                        return;

                    case System.Collections.IDictionary dict:
                        RozviňSlovnik(dict, cesta, hloubka);
                        return;

                    // Arrays and ICollection types are enumerated. Other enumerables fall through
                    // to their fields, so enumerating them does not run arbitrary iterator code.
                    case Array:
                    case System.Collections.ICollection:
                        RozviňKolekci((System.Collections.IEnumerable)uzel, cesta, hloubka);
                        return;

                    default:
                        RozviňPole(uzel, cesta, hloubka);
                        return;
                }
            }

            /// <summary>
            /// Keys and values are queued separately, so the path shows which side of the entry
            /// holds the context.
            /// </summary>
            private void RozviňSlovnik(System.Collections.IDictionary slovnik, string cesta, int hloubka)
            {
                try
                {
                    int i = 0;
                    foreach (System.Collections.DictionaryEntry zaznam in slovnik)
                    {
                        // At most 20,000 entries per dictionary are followed. The rest are
                        // silently ignored.
                        if (++i > 20000)
                        {
                            return;
                        }

                        // The path suffix is "[klic]" or "[hodnota]". ZahodIndex cuts from the
                        // last '[', so findings from all entries of one dictionary share a single
                        // key.
                        Zarad(zaznam.Key, cesta + "[klic]", hloubka + 1);
                        Zarad(zaznam.Value, cesta + "[hodnota]", hloubka + 1);
                    }
                }
                catch
                {
                }
            }

            private void RozviňKolekci(System.Collections.IEnumerable kolekce, string cesta, int hloubka)
            {
                try
                {
                    int i = 0;
                    // Example: the third element gets the path suffix "[2]", because i is
                    // incremented before use and i - 1 is zero-based.
                    foreach (object? prvek in kolekce)
                    {
                        // Same 20,000-element cap as for dictionaries.
                        if (++i > 20000)
                        {
                            return;
                        }

                        Zarad(prvek, cesta + "[" + (i - 1) + "]", hloubka + 1);
                    }
                }
                catch
                {
                }
            }

            private void RozviňPole(object uzel, string cesta, int hloubka)
            {
                // The runtime type is used, not the declared field type, so fields of derived
                // classes are seen.
                Type typ = uzel.GetType();

                FieldInfo[] pole;
                try
                {
                    pole = typ.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                catch
                {
                    return;
                }

                foreach (FieldInfo field in pole)
                {
                    if (!JeZajimavy(field.FieldType))
                    {
                        continue;
                    }

                    object? hodnota;
                    try
                    {
                        // Value-type fields come back boxed as new objects, so the identity-based
                        // visited set cannot tell them apart across visits.
                        hodnota = field.GetValue(uzel);
                    }
                    catch
                    {
                        continue;
                    }

                    Zarad(hodnota, cesta + "." + field.Name, hloubka + 1);
                }
            }

            private void Zarad(object? hodnota, string cesta, int hloubka)
            {
                // Values past the depth limit are dropped before any test. Strings are dropped
                // because they never reach the context.
                if (hodnota == null || hodnota is string || hloubka > maxHloubka)
                {
                    return;
                }

                // Membership is checked before the visited set, so the same context object reached
                // by several paths counts under each path. Matching values are never expanded.
                if (PatriDoKontextu(hodnota, context))
                {
                    PridejNalez(cesta, hodnota);
                    return;
                }

                // Add returns false for an object that was already queued, which prevents cycles
                // and duplicate expansion.
                if (!navstivene.Add(hodnota))
                {
                    return;
                }

                fronta.Enqueue((hodnota, cesta, hloubka));
            }

            private void PridejNalez(string cesta, object hodnota)
            {
                // Nalezy z prvku kolekci se pocitaji spolecne pod klicem bez indexu.
                string klic = ZahodIndex(cesta);
                (int Pocet, string ZdrojZakladu) nalez;
                // The first hit under a key stores its description. Later hits only raise the
                // count.
                if (!nalezy.TryGetValue(klic, out nalez))
                {
                    nalez = (0, CollectibleContextDiagnostics.Popis(hodnota));
                }

                nalezy[klic] = (nalez.Pocet + 1, nalez.ZdrojZakladu);
            }

            private static string ZahodIndex(string cesta)
            {
                int start = cesta.LastIndexOf('[');
                // With start > 0, a path beginning with '[' is kept whole.
                return start > 0 ? cesta.Substring(0, start) : cesta;
            }

            /// <summary>
            /// Vynecha primitiva a terminaly, ktere nemohou drzet kontext.
            /// </summary>
            private static bool JeZajimavy(Type typ)
            {
                // Anything else, including structs, arrays and interfaces, may contain references
                // and is followed.
                return !typ.IsPrimitive && typ != typeof(string) && !typ.IsEnum && !typ.IsPointer;
            }
        }

        /// <summary>
        /// Patri hodnota do daneho kontextu? Posuzuje se kontext samotny, assembly, typ, clen,
        /// metoda delegata, jinak typ instance.
        /// </summary>
        private static bool PatriDoKontextu(object hodnota, AssemblyLoadContext context)
        {
            // The test depends on the kind of value: the context itself, or the load context of
            // the assembly that declares the value, its type, member, delegate method or instance
            // type.
            switch (hodnota)
            {
                case null:
                    return false;
                case AssemblyLoadContext alc:
                    return ReferenceEquals(alc, context);
                case Assembly assembly:
                    return ReferenceEquals(AssemblyLoadContext.GetLoadContext(assembly), context);
                case Type typ:
                    // A Type belongs to the context when the assembly that defines it was loaded
                    // by the context.
                    return ReferenceEquals(AssemblyLoadContext.GetLoadContext(typ.Assembly), context);
                case MemberInfo member:
                    // Members without a declaring type, such as global module members, never
                    // match.
                    return member.DeclaringType != null
                        && ReferenceEquals(AssemblyLoadContext.GetLoadContext(member.DeclaringType.Assembly), context);
                case Delegate del:
                    // A delegate matches when its method is declared in the context, even if its
                    // Target object is not.
                    return del.Method?.DeclaringType != null
                        && ReferenceEquals(AssemblyLoadContext.GetLoadContext(del.Method.DeclaringType.Assembly), context);
                case WeakReference:
                    return false;
                default:
                    // Ordinary instances are judged by their runtime type's assembly. Example: a
                    // List<T> from the core library does not match even if it holds context
                    // objects, which are then found when the list is expanded.
                    return ReferenceEquals(AssemblyLoadContext.GetLoadContext(hodnota.GetType().Assembly), context);
            }
        }

        /// <summary>
        /// Kratky citelny popis drzitele pro vypis nalezu.
        /// </summary>
        private static string Popis(object hodnota)
        {
            try
            {
                // Type is tested before MemberInfo here as well, because Type derives from it.
                return hodnota switch
                {
                    Assembly assembly => "Assembly " + assembly.GetName().Name,
                    Type typ => "Type " + typ.FullName,
                    MemberInfo member => $"{member.MemberType} {member.DeclaringType?.FullName}.{member.Name}",
                    Delegate del => "Delegate " + del.Method?.DeclaringType?.FullName + "." + del.Method?.Name,
                    AssemblyLoadContext alc => "AssemblyLoadContext " + (alc.Name ?? "<bez jmena>"),
                    _ => "instance " + hodnota.GetType().FullName
                };
            }
            catch (Exception chyba)
            {
                // A description failure is traced and replaced by a placeholder, so one bad value
                // does not abort the search that called this.
                Trace.TraceError("Popis drzitele se nepodaril: " + chyba.Message);
                return "<nepopsatelne>";
            }
        }
    }
}
