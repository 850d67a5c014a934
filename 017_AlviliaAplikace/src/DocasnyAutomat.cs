/*
 * Runs named methods marked with the GodFunction attribute against one database, using the program
 * version from that database's licence. Each database may have only one run at a time, tracked in
 * a set shared by both entry points. By default the work goes to a separate runner process.
 * Otherwise the version's assemblies are downloaded into a collectible load context, the isolated
 * API is started, the methods are resolved by name and invoked in order, and then the API is
 * stopped and the context unloaded. A diagnostic entry point reuses this in-process path, can stop
 * after a chosen phase and reports each step.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
	public static class DocasnyAutomat
	{
		/// <summary>
		/// Names of databases with a run in progress, compared case-insensitively, so "Demo" and
		/// "demo" block each other. Every access locks the set itself.
		/// </summary>
		private static readonly HashSet<string> RunningDatabases = new(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Pravda = za kazdou databazi bezi jeji spousteci program (Torravio.Automat.Runner) v
		/// samostatnem procesu a uvolni se mu cela pamet. Nepravda = zpetna kompatibilita,
		/// cela prace doslova jako drive v nekolika kontextech hostitele.
		/// Vychozi je proces: jeden chybny vystup hrozil tim, ze sezral pamet celeho strediska.
		/// TORRAVIO_AUTOMAT_VPROCESU=0 v prostredi to vypne.
		/// </summary>
		public static bool VProcesu { get; set; } = Environment.GetEnvironmentVariable("TORRAVIO_AUTOMAT_VPROCESU") != "0";

		/// <summary>
		/// Claims the database, then prefers the runner process and falls back to the in-process
		/// context. A busy database yields a message instead of an exception.
		/// </summary>
		[GodFunction]
		public static async Task<string> RunAutomat(FennodexParams input)
		{
			var database = input.Database;

			lock (RunningDatabases)
			{
				// The early return sits outside the try, so the finally does not remove the claim
				// that belongs to the run already in progress.
				if (!RunningDatabases.Add(database))
					return "Database is already running";
			}

			try
			{
				if (VProcesu && AutomatVProcesu.JeDostupny)
					return await SpustVProcesu(input, database);

				// Reached only when process mode is wanted but the runner is unavailable;
				// execution continues in-process after the warning.
				if (VProcesu)
					SupervisorCore.LogEvent($"Automat {database}", "Torravio.Automat.Runner nebyl nalezen vedle hostitele, automat bezi v docasnem kontextu. Pamet se po nem neuvolni - doplnte runner do publikace.", LogSeverityEnum.Warning);

				var result = await RunInIsolatedContext(input, database);
				// Called after RunInIsolatedContext has returned, so only the weak reference links
				// this frame to the context while it waits for unloading.
				CollectUnloadedContext(result.LoadContextReference, database);
				return result.Result;
			}
			finally
			{
				// Releasing in finally frees the database for later runs even when either path
				// throws.
				lock (RunningDatabases)
				{
					RunningDatabases.Remove(database);
				}
			}
		}

		/// <summary>
		/// Diagnosticky beh kontroleru balicku: nacte naznacenou databazi, se zvolenym zdrojem API a heslem nahodi
		/// stejnou izolovanou instanci, kterou automat pouziva, a nabidne ji zpatky jako kontext balicku. Instance
		/// funguje do rozhodnuti o uvolneni do DiagnostickaVolba.FazeUroven a pak si svou pamet nechava uklidit jako
		/// automaticky beh. Vraci ("Database is already running", null), kdyz na teze databazi uz jiny beh bezi.
		/// </summary>
		public static async Task<(string Result, WeakReference LoadContextReference)> SpustProDiagnostiku(FennodexParams input, DiagnostickaVolba volba)
		{
			// Unlike RunAutomat, this always takes the in-process path and returns the weak
			// reference, so the caller decides whether to wait for unloading.
			if (input == null)
				throw new ArgumentNullException(nameof(input));
			var database = input.Database;

			lock (RunningDatabases)
			{
				if (!RunningDatabases.Add(database))
					return ("Database is already running", null);
			}

			try
			{
				var result = await RunInIsolatedContext(input, database, volba);
				return (result.Result, result.LoadContextReference);
			}
			finally
			{
				lock (RunningDatabases)
				{
					RunningDatabases.Remove(database);
				}
			}
		}

		/// <summary>
		/// Uses the host SQL account when the provider is not configured. Otherwise it uses the
		/// provider's account for this database, and a blank server falls back to the host's server
		/// name.
		/// </summary>
		static async Task<(string Server, string UserName, string Password)> DejPrihlasovaciUdajeDatabaze(string database)
		{
			var credentialsProvider = TorravioDatabaseCredentialsProvider.Default;
			if (!credentialsProvider.IsConfigured)
			{
				SupervisorCore.LogEvent($"Automat {database}", "Prihlaseni k TorravioAPI neni nakonfigurovane, pouzivam SQL udaje hostitele.", LogSeverityEnum.Information);
				return (SupervisorCore.ServerName, SupervisorCore.DatabaseUserName, SupervisorCore.DatabasePassword);
			}

			var credentials = await credentialsProvider.GetAsync(database);
			var server = string.IsNullOrWhiteSpace(credentials.Server) ? SupervisorCore.ServerName : credentials.Server;
			return (server, credentials.UserName, credentials.Password);
		}

		/// <summary>
		/// Exceptions inside the try are logged and turned into the result text. The finally stops
		/// the API if its type was found and unloads the context. The returned weak reference is
		/// then the only link to the context.
		/// </summary>
		static async Task<ExecutionResult> RunInIsolatedContext(FennodexParams input, string database, DiagnostickaVolba volba = null)
		{
			// Declared outside the try so the finally can reach them; they are nulled there so
			// this frame keeps no strong reference to the collectible assemblies.
			CustomLoadContext loadContext = null;
			Type supervisorType = null;
			string result = null;
			WeakReference loadContextReference = null;
			Assembly coreAssembly = null;
			Assembly implementationAssembly = null;
			Assembly userLibraryAssembly = null;
			Type frameworkType = null;
			List<MethodInfo> methods = null;

			try
			{
				var (version, userLibrary) = ZjistiVerziAKnihovnu(database);
				// A diagnostic version replaces the licence version, even when the licence has
				// none.
				if (volba != null && !string.IsNullOrEmpty(volba.Verze))
					version = volba.Verze;
				if (version == null)
				{
					result = "Neni nastavena verze databaze";
				}
				else
				{
					// A diagnostic password pairs the host server with the given SQL user;
					// otherwise the usual credential lookup is used.
					var (sqlServer, sqlUserName, sqlPassword) = volba != null && volba.SqlHeslo != null
						? (SupervisorCore.ServerName, volba.SqlUzivatel, volba.SqlHeslo)
						: await DejPrihlasovaciUdajeDatabaze(database);
					if (volba != null && volba.SqlHeslo != null && string.IsNullOrEmpty(sqlUserName))
						throw new InvalidOperationException("Diagnosticky beh dostal heslo bez SQL uctu. Ucet se musi dohledat pro cilovou databazi (jako v UpdateSchema), hostitelsky ucet ze SupervisorCore na ni nema pravo.");

					// With an ImageProvider, nothing is registered below, and Load fetches each
					// product image on demand through that provider.
					loadContext = new CustomLoadContext(version, imageProvider: volba?.ImageProvider);
					volba?.Zapis($"Kontext vytvoren: {loadContext.Name}");
					string licenceLibrary = null;
					// Blob paths use underscores, for example "2.4.1" becomes "2_4_1". The API
					// path below is "API/2_4_1/…", while the user library lives under
					// "Torravio_2_4_1/UserLibrary/".
					var versionedRoot = version.Replace(".", "_");
					//! Kdyz kontroler udal zdroj assembly (napr. ze store), nestahuji se verzovane assembly z blob store.
					if (volba?.ImageProvider == null)
					{
						// Registering only stores the downloaded bytes; the assemblies are loaded
						// further down, once all images are present.
						var installerBlobManager = VytvorBlobManager();
						await RegisterVersionedAssembly(loadContext, installerBlobManager, versionedRoot, "Torravio.Framework.Core");
						await RegisterVersionedAssembly(loadContext, installerBlobManager, versionedRoot, "Klasik.Aplikace.Core");
						await RegisterVersionedAssembly(loadContext, installerBlobManager, versionedRoot, "Klasik.Implementace.Core");
						await RegisterVersionedAssembly(loadContext, installerBlobManager, versionedRoot, "BalikoBot");
						await RegisterVersionedAssembly(loadContext, installerBlobManager, versionedRoot, "Klasik.Dokumenty.Core");
						await RegisterVersionedAssembly(loadContext, installerBlobManager, versionedRoot, "Klasik.Komunikace.Core");

						//! Uzivatelska knihovna se do kontextu registruje jako samostatna assembly.
						if (!string.IsNullOrEmpty(userLibrary))
						{
							// Example: user library "Shop" with version "2.4.1" is read from
							// "Torravio_2_4_1/UserLibrary/Shop.Core.dll" and registered as
							// "Shop.Core".
							licenceLibrary = userLibrary + ".Core";
							var userLibraryImage = await installerBlobManager.DownloadFileAsync($"Torravio_{versionedRoot}/UserLibrary/{licenceLibrary}.dll");
							loadContext.RegisterIsolatedAssembly(licenceLibrary, userLibraryImage);
						}
					}

					// Each call throws if the name resolves outside this context. licenceLibrary
					// stays null when an ImageProvider is used, so no user library assembly is
					// passed on in that case.
					loadContext.LoadIsolatedAssembly("Torravio.Framework.Core");
					coreAssembly = loadContext.LoadIsolatedAssembly("Klasik.Aplikace.Core");
					loadContext.LoadIsolatedAssembly("BalikoBot");
					loadContext.LoadIsolatedAssembly("Klasik.Dokumenty.Core");
					loadContext.LoadIsolatedAssembly("Klasik.Komunikace.Core");
					implementationAssembly = loadContext.LoadIsolatedAssembly("Klasik.Implementace.Core");
					userLibraryAssembly = licenceLibrary == null ? null : loadContext.LoadIsolatedAssembly(licenceLibrary);

					volba?.Zapis($"Nacteno izolovanych assembly: {loadContext.Assemblies.Count()}");
					// Default level 3 runs the functions; 1 stops here and 2 stops after StartApi.
					if (volba != null && volba.FazeUroven < 2)
					{
						volba.Zapis("Faze 'nacti': koncim po nacteni assembly.");
					}
					else
					{
						// supervisorType is kept so the finally can call StopApi. StartApi
						// receives the database, the server, the account, the password, the model
						// assembly and the possibly null user library assembly.
						supervisorType = implementationAssembly.GetType("Klasik.Implementace.Core.SupervisorAPI");
						var startApi = supervisorType?.GetMethod("StartApi");
						await IzolovaneVolani.PockejAsync(startApi?.Invoke(null, new object[] { database, sqlServer, sqlUserName, sqlPassword, coreAssembly, userLibraryAssembly }));
						volba?.Zapis("StartApi dobehl.");
						if (volba != null && volba.FazeUroven < 3)
						{
							volba.Zapis("Faze 'start': koncim po StartApi.");
						}
						else
						{
							// The attribute type comes from the isolated copy of the framework,
							// because the host's GodFunction type is a different type from the one
							// the isolated methods carry.
							frameworkType = loadContext.Assemblies.First(x => string.Equals(x.GetName().Name, "Torravio.Framework.Core", StringComparison.OrdinalIgnoreCase)).GetType("Torravio.Framework.GodFunction", true);
							methods = new List<MethodInfo>();
							// All names are resolved before anything runs. For names ["A", "B"]
							// with B missing, the result is "Function with name B not found.
							// (2.4.1)" and A is not invoked.
							foreach (var name in input.Names)
							{
								var method = FindGodFunction(loadContext, frameworkType, name);
								if (method == null)
								{
									result = $"Function with name {name} not found. ({version})";
									break;
								}

								methods.Add(method);
							}

							if (result == null)
							{
								// Progress counts from 1, so the second of three methods reports
								// Progress(2, 3, ...).
								var methodIndex = 1;
								foreach (var method in methods)
								{
									input.Progress(methodIndex, methods.Count, $"Makam v {database} na {method.Name}");
									SupervisorCore.LogEvent($"Automat {database}", $"Spoustim v databazi {database} bozskou funkci {method.Name} ({version})", LogSeverityEnum.Information);
									try
									{
										volba?.Zapis($"Bozska funkce {method.Name} - spoustim");
										// Methods are invoked as static with no arguments. A
										// returned Task is awaited, and any other return value is
										// ignored.
										if (method.Invoke(null, null) is Task task)
											await task;
										volba?.Zapis($"Bozska funkce {method.Name} - hotovo");
										SupervisorCore.LogEvent($"Automat {database}", $"Ukoncuji v databazi {database} bozskou funkci {method.Name} ({version})", LogSeverityEnum.Information);
									}
									catch (Exception ex)
									{
										// A failing method is only logged, and the loop continues
										// with the next one; the result stays null.
										SupervisorCore.LogEvent($"Automat {database}", $"Method {method.Name} finished on database: {database} with errors ({version}). - {ex.Message}", LogSeverityEnum.Information);
										volba?.Zapis($"Bozska funkce {method.Name} - CHYBA: {ex.Message}");
									}

									methodIndex++;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures in downloading, loading or StartApi end the run here, and their message
				// becomes the result.
				SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
				result = ex.Message;
			}
			finally
			{
				//! Nejdriv zastavit izolovane API, az pak uvolnit kontext.
				TryStopIsolatedApi(supervisorType);
				// Dropping these references lets the unload succeed while no strong path to the
				// isolated types remains.
				supervisorType = null;
				methods?.Clear();
				methods = null;
				frameworkType = null;
				userLibraryAssembly = null;
				implementationAssembly = null;
				coreAssembly = null;

				if (loadContext != null)
				{
					// Diagnostic runs log PopisJsonZaznamy's text for the context before Release
					// clears its images and assemblies.
					volba?.Zapis(CollectibleAssemblyCleanup.PopisJsonZaznamy(loadContext));
					loadContext.Release();
					// BezUklidu is passed through only for diagnostic runs; automatic runs pass
					// false.
					loadContextReference = CollectibleAssemblyCleanup.Unload(loadContext, volba != null && volba.BezUklidu);
					loadContext = null;
				}
			}

			// The result is null when every method was found and invoked, even if some of them
			// threw.
			return new ExecutionResult(result, loadContextReference);
		}

		static async Task RegisterVersionedAssembly(CustomLoadContext loadContext, InstallerBlobManager installerBlobManager, string versionPath, string assemblyName)
		{
			// Example: version root "2_4_1" and "BalikoBot" give the path
			// "API/2_4_1/BalikoBot.dll".
			var image = await installerBlobManager.DownloadFileAsync($"API/{versionPath}/{assemblyName}.dll");
			loadContext.RegisterIsolatedAssembly(assemblyName, image);
		}

		/// <summary>
		/// Scans the public methods of every type in every assembly of the context. The name match
		/// ignores case, and inherited attributes also count. The first match in enumeration order
		/// wins; null means not found.
		/// </summary>
		static MethodInfo FindGodFunction(CustomLoadContext loadContext, Type godFunctionType, string methodName)
		{
			foreach (var assembly in loadContext.Assemblies)
			{
				foreach (var type in assembly.GetTypes())
				{
					foreach (var method in type.GetMethods())
					{
						if (method.Name.Equals(methodName, StringComparison.OrdinalIgnoreCase) && method.GetCustomAttributes(godFunctionType, true).Length > 0)
							return method;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// supervisorType is null when the run stopped before StartApi or the type was not found.
		/// Reflection wraps the thrown exception, so the inner one is logged.
		/// </summary>
		static void TryStopIsolatedApi(Type supervisorType)
		{
			if (supervisorType == null)
				return;

			try
			{
				supervisorType.GetMethod("StopApi")?.Invoke(null, null);
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(ex.InnerException ?? ex, LogSeverityEnum.Warning);
			}
		}

		/// <summary>
		/// Kept out of line so the wait runs in its own frame, apart from the caller's locals.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void CollectUnloadedContext(WeakReference loadContextReference, string database)
		{
			// Returns quietly when the context is collected within the wait passed to
			// WaitForUnload.
			if (CollectibleAssemblyCleanup.WaitForUnload(loadContextReference, $"Automat {database}", 10))
				return;

			// A context that has not unloaded is only reported when more than one collectible
			// context is still alive.
			if (CollectibleContextDiagnostics.PocetZivychKontextu() <= 1)
				return;

			SupervisorCore.LogEvent($"Automat {database}", CollectibleContextDiagnostics.PosudHromadeni(loadContextReference), LogSeverityEnum.Warning);
		}

		/// <summary>
		/// A new blob manager is created on each call. Both the upfront registration and the
		/// on-demand download in Load use it.
		/// </summary>
		internal static Alvilia.Komunikace.InstallerBlobManager VytvorBlobManager() => new("install", "DefaultEndpointsProtocol=https;AccountName=storageaccount;AccountKey=YOUR_ACCOUNT_KEY;EndpointSuffix=core.windows.net");

		/// <summary>
		/// Finds the licence by exact database name and the user licence that lists this database.
		/// A missing version gives null, and an empty library name becomes null.
		/// </summary>
		static (string Verze, string UzivatelskaKnihovna) ZjistiVerziAKnihovnu(string database)
		{
			using (var session = SupervisorCore.GetSession())
			{
				var licence = session.Query<DatabaseLicence>().FirstOrDefault(x => x.Nazev == database);
				var user = session.Query<LicenceUzivatele>().FirstOrDefault(x => x.DatabaseLicence.Any(y => y.Nazev == database));
				return (licence?.VerzeProgramu?.Verze?.ToString(), string.IsNullOrEmpty(user?.NazevUzivatelskeKnihovny) ? null : user.NazevUzivatelskeKnihovny);
			}
		}

		/// <summary>
		/// Does the same version and credential lookups as the in-process path, then hands
		/// everything to the runner process. Diagnostic options do not exist here.
		/// </summary>
		static async Task<string> SpustVProcesu(FennodexParams input, string database)
		{
			var (verze, uzivatelskaKnihovna) = ZjistiVerziAKnihovnu(database);
			if (verze == null)
				return "Neni nastavena verze databaze";

			var (server, userName, password) = await DejPrihlasovaciUdajeDatabaze(database);
			return await AutomatVProcesu.Spust(input, database, verze, uzivatelskaKnihovna, server, userName, password);
		}

		/// <summary>
		/// A collectible context that serves product assemblies (names starting with Torravio,
		/// Klasik or BalikoBot) from in-memory images instead of the host. It borrows other
		/// assemblies from the default context only when they do not reference the model assembly,
		/// so XPO never sees two copies of the model.
		/// </summary>
		public sealed class CustomLoadContext : AssemblyLoadContext
		{
			const string ModelAssemblyName = "Klasik.Aplikace.Core";

			readonly string version;
			/// <summary>
			/// Images waiting to be loaded; once loaded, an entry moves to isolatedAssemblies and
			/// its bytes are dropped.
			/// </summary>
			readonly Dictionary<string, byte[]> isolatedAssemblyImages = new(StringComparer.OrdinalIgnoreCase);
			readonly Dictionary<string, Assembly> isolatedAssemblies = new(StringComparer.OrdinalIgnoreCase);
			/// <summary>
			/// Product names the host may lend. RunInIsolatedContext passes none, so the set is
			/// empty there.
			/// </summary>
			readonly HashSet<string> hostSharedAssemblies;
			readonly Func<string, byte[]> imageProvider;
			/// <summary>
			/// Guards both dictionaries, because Load can run on any thread that triggers
			/// resolution.
			/// </summary>
			readonly object syncRoot = new();

			/// <summary>
			/// The name combines the version with the time of day. The true argument makes the
			/// context collectible, which unloading requires.
			/// </summary>
			public CustomLoadContext(string version, IEnumerable<string> hostSharedAssemblies = null, Func<string, byte[]> imageProvider = null) : base($"TorravioDocasny-{version}-{DateTime.Now:HHmmss-fff}", true)
			{
				this.version = version;
				this.imageProvider = imageProvider;
				this.hostSharedAssemblies = new HashSet<string>(hostSharedAssemblies ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
				Unloading += OnUnloading;
			}

			/// <summary>
			/// Vlozi obraz verzovane assembly; LoadIsolatedAssembly ji pak lozi izolovane.
			/// </summary>
			public void RegisterIsolatedAssembly(string assemblyName, byte[] image)
			{
				if (string.IsNullOrWhiteSpace(assemblyName))
					throw new ArgumentException("Assembly name is required.", nameof(assemblyName));
				if (image == null || image.Length == 0)
					throw new ArgumentException($"Assembly '{assemblyName}' is empty.", nameof(image));

				lock (syncRoot)
				{
					// Dictionary.Add throws when the same name is registered twice, ignoring case.
					isolatedAssemblyImages.Add(assemblyName, image);
				}
			}

			public Assembly LoadIsolatedAssembly(string assemblyName)
			{
				// The runtime falls back to the default context when Load returns null. The
				// context check catches such a host copy.
				var assembly = LoadFromAssemblyName(new AssemblyName(assemblyName));
				if (!ReferenceEquals(GetLoadContext(assembly), this))
					throw new InvalidOperationException($"Assembly '{assemblyName}' was not loaded in the temporary automaton context.");

				return assembly;
			}

			public void Release()
			{
				// Clears both dictionaries so this object holds no image bytes or Assembly
				// objects. A second call from Unloading finds them empty.
				Unloading -= OnUnloading;
				lock (syncRoot)
				{
					isolatedAssemblyImages.Clear();
					isolatedAssemblies.Clear();
				}
			}

			void OnUnloading(AssemblyLoadContext context)
			{
				Release();
			}

			/// <summary>
			/// Resolution order: an assembly already loaded here, then a registered image, then a
			/// product image fetched on demand, then a host assembly.
			/// </summary>
			protected override Assembly Load(AssemblyName assemblyName)
			{
				var name = assemblyName.Name;
				if (string.IsNullOrEmpty(name))
					return null;

				lock (syncRoot)
				{
					if (isolatedAssemblies.TryGetValue(name, out var existingIsolatedAssembly))
						return existingIsolatedAssembly;

					if (isolatedAssemblyImages.ContainsKey(name))
						return LoadRegisteredAssembly(name);
				}

				//! Verzovane produktove assembly se neberou z hostitele, pokud nejsou uvedeny mezi sdilenymi.
				if (IsVersionedProductAssembly(name) && !hostSharedAssemblies.Contains(name))
				{
					byte[] image;
					try
					{
						// Load is synchronous, so a missing product image is fetched right here,
						// from the provider or blob storage.
						image = imageProvider != null ? imageProvider(name) : StahniZBlobu(name);
						if (image == null || image.Length == 0)
							throw new InvalidOperationException($"Assembly '{name}' nema zadny obraz.");
					}
					catch (Exception ex)
					{
						// When the host has no copy either (none loaded and no dll in the base
						// directory), null lets the runtime continue normal resolution. A host
						// copy would bring in the host's model, so that case throws.
						if (!CoreAssemblyAvailableInHost(name))
							return null;

						throw new InvalidOperationException($"Produktovou assembly '{name}' se nepodarilo stahnout pro verzi {version}. " +
							$"Nelze ji vzit z hostitele - pritahla by hostitelsky model a XPO by stejnou tridu videlo dvakrat. Bud ji publikuj do API/{version.Replace(".", "_")}/, nebo ji uved mezi sdilenymi s hostitelem.", ex);
					}

					lock (syncRoot)
					{
						// Checked again under the lock because another thread may have registered
						// the same name after the first check.
						if (!isolatedAssemblyImages.ContainsKey(name))
							isolatedAssemblyImages.Add(name, image);

						return LoadRegisteredAssembly(name);
					}
				}

				// Non-product names are matched against the default context's assemblies. Null
				// lets the runtime resolve them itself.
				var existingAssembly = AssemblyLoadContext.Default.Assemblies.FirstOrDefault(x => AssemblyName.ReferenceMatchesDefinition(x.GetName(), assemblyName));
				if (existingAssembly != null)
					EnsureHostAssemblyCannotReachModel(existingAssembly);

				return existingAssembly;
			}

			/// <summary>
			/// Sdilene assembly beru z hostitele jen tehdy, kdyz samy na datovy model nesaha.
			/// </summary>
			static void EnsureHostAssemblyCannotReachModel(Assembly hostAssembly)
			{
				// Only direct references are checked; a host assembly that names the model
				// assembly is refused.
				if (hostAssembly.GetReferencedAssemblies().Any(x => string.Equals(x.Name, ModelAssemblyName, StringComparison.OrdinalIgnoreCase)))
					throw new InvalidOperationException($"Assembly '{hostAssembly.GetName().Name}' se bere z hostitele, ale odkazuje na " +
						$"'{ModelAssemblyName}'. Pritahla by tim hostitelske datove struktury vedle " +
						"verzovanych a update schema by pracoval se dvema modely zaroven. Registruj ji do izolovaneho kontextu (nebo ji nech dotahnout z API/{verze}/).");
			}

			/// <summary>
			/// Blocks on the asynchronous download because Load cannot be awaited.
			/// </summary>
			byte[] StahniZBlobu(string name) => VytvorBlobManager().DownloadFileAsync($"API/{version.Replace(".", "_")}/{name}.dll").GetAwaiter().GetResult();

			/// <summary>
			/// Callers hold syncRoot. If the image's manifest name differs from the registered
			/// name, the method throws and the image stays registered.
			/// </summary>
			Assembly LoadRegisteredAssembly(string name)
			{
				if (isolatedAssemblies.TryGetValue(name, out var loadedAssembly))
					return loadedAssembly;

				using var imageStream = new MemoryStream(isolatedAssemblyImages[name], writable: false);
				var assembly = LoadFromStream(imageStream);
				if (!string.Equals(assembly.GetName().Name, name, StringComparison.OrdinalIgnoreCase))
					throw new InvalidOperationException($"Downloaded assembly '{name}' contains '{assembly.GetName().Name}'.");

				isolatedAssemblies.Add(name, assembly);
				// The bytes are removed once loaded, so the image is not kept next to the loaded
				// assembly.
				isolatedAssemblyImages.Remove(name);
				return assembly;
			}

			/// <summary>
			/// Counts as available when the host has it loaded or a matching dll sits in the
			/// application base directory.
			/// </summary>
			static bool CoreAssemblyAvailableInHost(string assemblyName)
			{
				if (AssemblyLoadContext.Default.Assemblies.Any(x => string.Equals(x.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase)))
					return true;

				return File.Exists(Path.Combine(AppContext.BaseDirectory, assemblyName + ".dll"));
			}

			static bool IsVersionedProductAssembly(string assemblyName)
			{
				return assemblyName.StartsWith("Torravio", StringComparison.OrdinalIgnoreCase)
					|| assemblyName.StartsWith("Klasik", StringComparison.OrdinalIgnoreCase)
					|| assemblyName.StartsWith("BalikoBot", StringComparison.OrdinalIgnoreCase);
			}

		}

		/// <summary>
		/// Carries the result text together with the weak reference to the unloaded context.
		/// </summary>
		sealed class ExecutionResult
		{
			public ExecutionResult(string result, WeakReference loadContextReference)
			{
				Result = result;
				LoadContextReference = loadContextReference;
			}

			public string Result { get; }
			public WeakReference LoadContextReference { get; }
		}

		/// <summary>
		/// Jak ma diagnosticky beh probehnout: jen do zvolene faze, bez uklidu, s vlastnim spojenim a s vypisem jednotlivych kroku.
		/// </summary>
		public sealed class DiagnostickaVolba
		{
			/// <summary>
			/// Default 3 runs everything; 2 stops after StartApi and 1 after loading.
			/// </summary>
			public int FazeUroven { get; set; } = 3;   // < 2 = konec po nacteni assembly, < 3 = konec po StartApi
			public Func<string, byte[]> ImageProvider { get; set; }  // jine assembly nez s API publikaci verze (treba ze store)
			public string Verze { get; set; }          // kdyz je zadana, pocita se s ni misto verze podle licence
			public string SqlUzivatel { get; set; }
			public string SqlHeslo { get; set; }
			public bool BezUklidu { get; set; }
			public Action<string> Protokol { get; set; }
			/// <summary>
			/// Does nothing when no Protokol is set.
			/// </summary>
			internal void Zapis(string zprava) => Protokol?.Invoke(zprava);
		}
	}
}
