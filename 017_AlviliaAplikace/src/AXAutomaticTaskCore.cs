/*
 * Provides a framework for running automated tasks. Metadata objects describe a named task and
 * execute it. Parameter objects carry the task input and write progress, log entries and start or
 * end times straight onto the PozadavekNaAutomat row whose Oid they hold. GetParams turns a
 * request's JSON Input into a typed parameter object and binds the request Oid through Nastav.
 * SafeRun then hands it a cancellation token and races Run against Timeout. Run is layered:
 * explicit subclasses override a typed Run, implicit ones wrap a delegate, and the base class
 * invokes a static MethodInfo.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata.Helpers;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using static Alvilia.Aplikace.AXAutomatParams;
using static System.Net.Mime.MediaTypeNames;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    public class AXAutomatMetadata
    {


        public int Priorita { get; set; } = 0;
        public int MaximalniPocetOpakovani { get; set; } = 1;

        /// <summary>
        /// Delka, po jejichz prekroceni se automatu odejme thread (pokud tahle metoda nevrati vysledek)
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromHours(5);

        public AXAutomatMetadata(string uloha)
        {
            Uloha = uloha;
        }
        public string Uloha { get; set; }
        public MethodInfo Method { get; set; }


        /// <summary>
        /// Invokes Method statically, with a null target, so Method must be set and must be static.
        /// The result is mapped as follows: a bool becomes a completed task, an ActionResult logs
        /// its Message and yields its Result, a Task&lt;bool&gt; is returned as is, and anything
        /// else, including void or null, yields true.
        /// </summary>
        protected virtual Task<bool> Run(AXAutomatParams input)
        {
            object[] oparams = new object[] { input };
            // The target method receives either no arguments or exactly one argument, the input
            // object.
            if (Method.GetParameters().Length == 0)
            {
                oparams = new object[] { };
            }
            object res = Method.Invoke(null, oparams);

            if (res is bool bres)
            {
                return Task.FromResult(bres);
            }

            if (res is ActionResult zum)
            {
                input.Log(zum.Message);
                return Task.FromResult(zum.Result);
            }

            if (res is Task<bool> bResult)
            {
                return bResult;
            }
            return Task.FromResult(true);
        }
        /// <summary>
        /// The linked source lets either the caller's token or the timeout reach input.IsCancelled.
        /// With the default 5 hours the delay is 18,000,000 ms, which fits Int32. After a timeout,
        /// Run's task is no longer awaited and stops only if it polls IsCancelled.
        /// </summary>
        public async Task<bool> SafeRun(AXAutomatParams input, CancellationToken cancellationToken = default)
        {
            CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Set before Run starts, so the task can see the token from its first step.
            input.SetCancellation(cts.Token);
            Task<bool> task = Run(input);
            Task timeoutTask = Task.Delay(Convert.ToInt32(Timeout.TotalMilliseconds));
            Task completedTask = await Task.WhenAny(task, timeoutTask);
            if (completedTask == task)
            {
                // The task has already completed here, so Result does not block. A faulted Run
                // surfaces as an AggregateException.
                return task.Result;
            }
            else
            {
                // timeoutTask ukoncen , hodime task zavrit
                cts.Cancel();
                throw new TimeoutException();
            }


        }
        /// <summary>
        /// The base version ignores the JSON and returns empty parameters. The typed metadata
        /// overrides it.
        /// </summary>
        internal virtual AXAutomatParams DeserializeInput(string json)
        {
            return new AXAutomatParams();
        }
        public AXAutomatParams GetParams(PozadavekNaAutomat uloha)
        {
            /// muze vubec nastat pripad, kdy uloha==null. Pripad, kdy se pokusime nage
            /// GetParams(anUloha==null) a tato funkce vrati default. Default se nasledne provede
            /// a pak do neho vpadneme. Chceme, aby se to neprovedlo vubec.
            if (uloha == null)
            {
                return null;
            }
            // Deserializes first and binds afterwards: Nastav stores the request Oid that every
            // Progress, Log, Zacatek and Konec update targets.
            var parm = DeserializeInput(uloha.Input);
            parm.Nastav(this, uloha.Oid);
            return parm;

        }
        /// <summary>
        /// Serializes through the declared type AXAutomatParams, so only its public properties such
        /// as IsCancelled are written. Typed subclasses override this to include their own
        /// properties.
        /// </summary>
        public virtual string SerializeInput(AXAutomatParams input)
        {
            return System.Text.Json.JsonSerializer.Serialize(input);
        }
        /// <summary>
        /// Null means the input is not split into parts.
        /// </summary>
        public virtual AXAutomatParams[] Rozdel(AXAutomatParams input, int pocetvlaken) { return null; }
    }

    /// <summary>
    /// Base for tasks written as subclasses. Uloha becomes the runtime type name, so an
    /// AutomatOductovani instance is registered as "AutomatOductovani". No delegate is set, so an
    /// untyped input falls through to the MethodInfo path.
    /// </summary>
    public abstract class AXAutomatMetadataExplicit<inputType> : AXAutomatMetadataImplicit<inputType> where inputType : AXAutomatParams
    {

        protected abstract Task<bool> Run(inputType input);
        public AXAutomatMetadataExplicit() : base(null)
        {
            Uloha = this.GetType().Name;
        }
        /// <summary>
        /// Exceptions thrown synchronously by the typed Run are logged and turned into false. An
        /// async override places its exceptions in the returned task instead, so they reach the
        /// caller of SafeRun.
        /// </summary>
        protected override Task<bool> Run(AXAutomatParams input)
        {
            inputType parm = (input as inputType);
            if (parm != null)
            {
                try
                {
                    return Run(parm);
                }
                catch (Exception e)
                {
                    input.Log(e.Message);
                    return Task.FromResult(false);
                }


            }
            return base.Run(input);
        }
    }

    /// <summary>
    /// Wraps one delegate chosen by the constructor used. The constructor that takes only uloha
    /// sets none, which leaves the MethodInfo path.
    /// </summary>
    public class AXAutomatMetadataImplicit<inputType> : AXAutomatMetadata where inputType : AXAutomatParams
    {
        public AXAutomatMetadataImplicit(string uloha) : base(uloha) { }

        private Action<inputType> action;
        private Function<bool, inputType> function;
        private Function<Task<bool>, inputType> task;
        public AXAutomatMetadataImplicit(string uloha, Action<inputType> action) : base(uloha)
        {
            this.action = action;
        }
        public AXAutomatMetadataImplicit(string uloha, Function<bool, inputType> function) : base(uloha)
        {
            this.function = function;
        }
        public AXAutomatMetadataImplicit(string uloha, Function<Task<bool>, inputType> task) : base(uloha)
        {
            this.task = task;
        }


        /// <summary>
        /// Checked in the order action, function, task. An action counts as success once it
        /// returns. An input of the wrong type, or no delegate at all, falls back to invoking
        /// Method.
        /// </summary>
        protected override Task<bool> Run(AXAutomatParams input)
        {
            inputType parm = (input as inputType);
            if (parm != null)
            {
                if (action != null)
                {
                    action(parm);
                    return Task.FromResult(true);
                }
                else if (function != null)
                {
                    return Task.FromResult(function(parm));
                }
                else if (task != null)
                {
                    return task(parm);
                }
            }
            return base.Run(input);
        }

        internal override AXAutomatParams DeserializeInput(string input)
        {
            if (input == null)
            {
                // Activator.CreateInstance<T> needs a public parameterless constructor, which the
                // generic constraint does not enforce, so a type without one throws here.
                return Activator.CreateInstance<inputType>();
            }
            // Case-insensitive matching lets a JSON key such as "oids" fill the Oids property.
            return (AXAutomatParams)JsonSerializer.Deserialize<inputType>(input, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        public override string SerializeInput(AXAutomatParams input)
        {
            inputType iinput = (input as inputType);
            if (iinput != null)
            {
                return JsonSerializer.Serialize(iinput);
            }
            // Returns null when the input is not of the expected type, rather than serializing it
            // under another type.
            return null;
        }
    }
    public class AXValueAutomatParams<T> : AXAutomatParams
    {
        public AXValueAutomatParams(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }
    /// <summary>
    /// The task is named after the method and runs through the base reflective Run, so the method
    /// must be static.
    /// </summary>
    public class AXMethodMetadata : AXAutomatMetadata
    {
        public AXMethodMetadata(MethodInfo method) : base(method.Name) { this.Method = method; }
    }
    public class AXAutomatParams
    {
        /// <summary>
        /// Zero until Nastav is called. FastUpdate uses it to select the request row.
        /// </summary>
        protected int PozadavekOid;

        public virtual AXAutomatParams[] Rozdel(int pocetVlaken = 1) { return null; }


        private CancellationToken? Cancellation { get; set; }
        /// <summary>
        /// False when no token has been set.
        /// </summary>
        public bool IsCancelled => Cancellation?.IsCancellationRequested == true;
        public void SetCancellation(CancellationToken token)
        {
            this.Cancellation = token;
        }
        public virtual void Nastav(AXAutomatMetadata metadata, int oid)
        {

            PozadavekOid = oid;
        }
        /// <summary>
        /// Updates chosen columns of the request row with a generated UPDATE, without loading the
        /// object, in a new session each call. Members are added in the order of sets and
        /// parameters are assigned by the same index, so parameter i carries the value of sets[i];
        /// this order must match.
        /// </summary>
        private void FastUpdate(params (string propertyName, object value)[] sets)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var classInfo = session.GetClassInfo<PozadavekNaAutomat>();
                var batchWideData = new DevExpress.Xpo.Generators.BatchWideDataHolder4Modification(classInfo.Dictionary);
                var members = new MemberInfoCollection(classInfo);
                var whereCriteria = CriteriaOperator.Parse($"Oid={this.PozadavekOid}");

                foreach (var f in sets)
                {
                    members.Add(classInfo.GetMember(f.propertyName));
                }
                // The number of rows matching the Oid becomes the RecordsAffected value of each
                // generated statement.
                var count = (int)session.Evaluate<PozadavekNaAutomat>(CriteriaOperator.Parse("Count()"), whereCriteria);
                var statements = DevExpress.Xpo.Generators.UpdateQueryGenerator.GenerateUpdate(
                    classInfo,
                    members,
                    DevExpress.Xpo.Generators.ObjectGeneratorCriteriaSet.GetCommonCriteriaSet(whereCriteria),
                    batchWideData);

                foreach (var temp in statements.OfType<DevExpress.Xpo.DB.UpdateStatement>())
                {
                    for (int i = 0; i < sets.Length; i++)
                        temp.Parameters[i] = new OperandValue(sets[i].value);
                    temp.RecordsAffected = count;
                }
                session.DataLayer.ModifyData(statements.ToArray());
            }

        }

        /// <summary>
        /// Always writes PrubehZpracovano. The total and the message are added only when given, so
        /// a null leaves that column unchanged. For example, Progress(3, null, "x") updates two
        /// columns.
        /// </summary>
        public void Progress(int done, int? tobedone = null, string message = null)
        {
            var kola = new List<(string propertyName, object value)>();
            kola.Add(new("PrubehZpracovano", done));
            if (tobedone != null)
                kola.Add(new("PrubehKZpracovani", tobedone));
            if (message != null)
                kola.Add(new("PrubehHlaska", message));
            FastUpdate(kola.ToArray());
        }

        /// <summary>
        /// Leaves the processed count untouched and updates only the total and the message.
        /// </summary>
        public void Progress(string message, int? tobedone = null)
        {
            var kola = new List<(string propertyName, object value)>();
            if (tobedone != null)
                kola.Add(new("PrubehKZpracovani", tobedone));
            if (message != null)
                kola.Add(new("PrubehHlaska", message));
            FastUpdate(kola.ToArray());
        }
        public void Konec(DateTime cas)
        {
            // Stores the end time and sets the progress message to "done" in a single UPDATE.
            FastUpdate(new("Konec", cas), new("PrubehHlaska", "done"));
        }
        public void Log(string msg, PozadavekNaAutomat.TypLoguEnum typ = PozadavekNaAutomat.TypLoguEnum.Info)
        {
            FastUpdate(new("TypLogu", typ), new("Log", msg));
        }
        public void Log(Exception e)
        {
            // Records the error on the request with ToStringAdv text and also reports it to the
            // supervisor log at Information severity.
            FastUpdate(new("TypLogu", PozadavekNaAutomat.TypLoguEnum.Error), new("Log", e.ToStringAdv()));
            SupervisorCore.LogException(e, LogSeverityEnum.Information);
        }

        public void Zacatek(DateTime cas)
        {
            FastUpdate(("Zacatek", cas));
        }
        private object GetBaseResult()
        {
            return null;
        }
    }
    public class TestParams : AXAutomatParams
    {
        public TestParams() { }
        public TestParams(string text, DateTime? datum, params int[] cisla)
        {
            this.Text = text;
            this.cisla = cisla;
            Datum = datum;
        }
        /// <summary>
        /// Enforces at least two steps, so TestParams(0) yields Steps = 2.
        /// </summary>
        public TestParams(int stesp)
        {
            Steps = Math.Max(2, stesp);
        }

        public int Steps { get; set; }
        public string Text { get; set; }
        public int[] cisla { get; set; }
        public DateTime? Datum { get; set; }

        public static Action<TestParams> TestAction => (TestParams args) =>
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine($"pozadavek {args.PozadavekOid}");
            sb.AppendLine($"Text = {args.Text}");
            sb.AppendLine($"Cisla = " + string.Join(",", args.cisla));
            sb.AppendLine($"Datum = {args.Datum:g}");
            args.Log(sb.ToString());
        };

        /// <summary>
        /// Declares six steps but reports only up to 5 of 6, with a 2-second pause before each
        /// report, about 10 seconds in total, and ends by writing the gathered log.
        /// </summary>
        public static Function<Task<bool>, TestParams> TestTask =>
        (TestParams input) =>
        {
            return Task.Run(async () =>
            {
                int delay = 2000;

                input.Progress("starting...", 6);
                var log = new System.Text.StringBuilder();
                await Task.Delay(delay);
                log.AppendLine($"pozadavek {input.PozadavekOid}");
                input.Progress(1, null, $"loguji pozadavek...");
                await Task.Delay(delay);
                log.AppendLine($"Text = {input.Text}");
                input.Progress(2, null, $"loguji text...");
                await Task.Delay(delay);
                log.AppendLine($"Cisla = " + string.Join(",", input.cisla));
                input.Progress(3, null, $"loguji cisla...");
                await Task.Delay(delay);
                log.AppendLine($"Datum = {input.Datum:g}");
                input.Progress(4, null, $"loguji datum...");
                await Task.Delay(delay);
                input.Progress(5, null, $"zapisuji log...");
                input.Log(log.ToString());
                return true;
            });
        };
        public static Function<Task<bool>, TestParams> TestStepsTask => (TestParams input) =>
        {
            return Task.Run(async () =>
            {
                Random rnd = new Random();
                DateTime zacatek = DateTime.Now;
                input.Progress("starting ...", input.Steps);

                // IsCancelled is checked before each step, so a SafeRun timeout ends the loop with
                // an exception. rnd.Next(1) is always 0, so each step only yields.
                for (int i = 1; i <= input.Steps; i++)
                {
                    if(input.IsCancelled)
                    {
                        throw new Exception("HaHaHa");
                    }
                    await Task.Delay(rnd.Next(1));
                    input.Progress(i, null, $"step {i} of {input.Steps}...");
                }
                input.Log($"test has run {(DateTime.Now - zacatek).TotalSeconds} seconds.");
                return true;
            });
        };
    }
    public class AXAutomatZuctovaniParams : AXAutomatParams
    {
        public int[] Oids { get; set; } = new int[] { };
        /// <summary>
        /// Private, so JSON serialization skips it. It records each processed Oid with its error
        /// flag.
        /// </summary>
        private List<(int oid, bool chyba)> OidsDone { get; set; } = new List<(int oid, bool chyba)>();
        public AXAutomatZuctovaniParams() { }
        public AXAutomatZuctovaniParams(int[] oids)
        {
            if (oids != null)
            {
                Oids = oids;
            }
        }
        /// <summary>
        /// Appends the given Oids and reports done out of Oids.Length. After 3 of 10 documents this
        /// writes Progress(3, 10).
        /// </summary>
        public void Progress(bool chyba, params int[] oids)
        {
            OidsDone.AddRange(oids.Select(x => (x, chyba)).ToArray());
            Progress(OidsDone.Count, Oids.Length);
        }
        public string ZakladniLog => $"Zaučtováno {OidsDone.Count(x => !x.chyba)}, nezaučtováno {OidsDone.Count(x => x.chyba)}";
        public bool ExistujiNezuctovaneDoklady => OidsDone.Any(x => x.chyba);

        /// <summary>
        /// Splits only when the per-thread chunk exceeds batchSize. With 100 Oids and 3 threads the
        /// chunk is ceil(33.3) = 34 &gt; 30, giving parts of 34, 34 and 32. With 50 Oids and 2
        /// threads the chunk is 25, so the base returns null and no split occurs.
        /// </summary>
        public override AXAutomatParams[] Rozdel(int pocetVlaken = 1)
        {
            if (pocetVlaken > 1)
            {
                int pocetChunk = Convert.ToInt32(Math.Ceiling(Oids.Length / (double)pocetVlaken));
                if (pocetChunk > AutomatZauctovani.batchSize)
                {
                    AXAutomatParams[] result = Oids.EnumerateInBatches(pocetChunk).Select(x => new AXAutomatZuctovaniParams(x.ToArray())).ToArray();
                    return result;
                }
            }
            return base.Rozdel(pocetVlaken);
        }
    }
    /// <summary>
    /// Same batch processing, but each document is unposted instead of posted.
    /// </summary>
    public class AutomatOductovani : AutomatZauctovani
    {
        protected override bool Oductovani => true;
    }
    public class AutomatZauctovani : AXAutomatMetadataExplicit<AXAutomatZuctovaniParams>
    {
        /// <summary>
        /// Threshold that a per-thread chunk must exceed before Rozdel splits the work.
        /// </summary>
        internal const int batchSize = 30;
        private static object lockObject = new object();
        /// <summary>
        /// A static field of AutomatZauctovani that AutomatOductovani shares, so at most two
        /// batches of either kind run at once.
        /// </summary>
        private static SemaphoreSlim semaphore = new SemaphoreSlim(2);
        protected virtual bool Oductovani => false;

        /// <summary>
        /// Zaúčtuje (u odúčtování odúčtuje) doklady dávky po jednom, každý ve vlastním datovém prostoru; nejvýše dvě
        /// dávky běží současně. Neúspěch dokladu se zapíše do průběhu a pokračuje se dalším.
        /// </summary>
        protected override async Task<bool> Run(AXAutomatZuctovaniParams input)
        {
            await semaphore.WaitAsync();
            try
            {
                foreach (var oid in input.Oids)
                {
                    bool chyba = false;
                    // Each document gets its own data space, so one failing save does not affect
                    // the rest.
                    using (var prostor = new DatovyProstor())
                    {
                        var doklad = prostor.Session.GetObjectByKey<Doklad>(oid);
                        string chyby = null;
                        // A missing document counts as an error. Unposting is not checked for a
                        // result; only a failed save marks it.
                        if (doklad == null)
                            chyba = true;
                        else if (Oductovani)
                            doklad.OductujDoklad();
                        else
                            chyba = !doklad.ZuctujDoklad(ref chyby);
                        if (!chyba && !prostor.Save(true))
                            chyba = true;
                    }
                    input.Progress(chyba, oid);
                }
                // An empty Oids list yields true.
                return !input.ExistujiNezuctovaneDoklady;
            }
            finally
            {
                semaphore.Release();
            }
        }

    }

    /// <summary>
    /// The input Value names a method. GetMethod finds it and it is invoked with no target and no
    /// arguments.
    /// </summary>
    public class AXGodFunctionMetadata : AXAutomatMetadataExplicit<AXValueAutomatParams<string>>
    {
        protected override async Task<bool> Run(AXValueAutomatParams<string> input)
        {
            if (!string.IsNullOrWhiteSpace(input.Value))
            {
                var method = GetMethod(input.Value);
                if (method == null)
                {
                    input.Log(new Exception("Nepodařilo se najít funkci " + input.Value));
                    return false;
                }
                try
                {
                    object res = method.Invoke(null, null);
                    // Only a declared return type of exactly Task is awaited. A Task<T> result is
                    // not awaited.
                    if (method.ReturnType == typeof(Task))
                    {
                        await (res as Task);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    input.Log(e);
                }
            }
            // A null or whitespace name, or an exception from the invoked method, ends here as
            // false.
            return false;
        }
        /// <summary>
        /// Scans the public methods of every type in the loaded assemblies and returns the first
        /// method carrying GodFunction whose name matches case-insensitively, so assembly and type
        /// order decide between duplicates. A null name matches nothing.
        /// </summary>
        public MethodInfo GetMethod(string name)
        {
            foreach (var dlllib in SupervisorCore.LoadedAssemblies)
            {
                var types = dlllib.GetTypes();
                foreach (var tt in types)
                {
                    var methods = tt.GetMethods();

                    foreach (var fm in methods)
                    {
                        if (fm.GetCustomAttributes(typeof(GodFunction), true).Length > 0)
                        {
                            if (fm.Name.ToLower() == name?.ToLower())
                            {
                                return fm;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
