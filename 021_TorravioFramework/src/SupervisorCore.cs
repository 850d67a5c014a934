using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

/// <summary>
/// The framework's hub. A program registers two supervisors before <see cref="Start"/>: the platform one
/// (desktop, terminal, mobile: dialogs, wait windows, forms, folders) and the application one (the
/// business layer: metadata, tasks, rights). The static members are what the code calls; each forwards to
/// the registered supervisor's virtual member, and with none registered falls back to a neutral value the
/// way <see cref="Supervisor"/> does. The database connection (server, database, credentials, pooling)
/// and the sessions on it are kept here.
/// Written from its callers and from the supervisors that derive from it.
/// </summary>
public partial class SupervisorCore
{
    #region Enums

    /// <summary>Buttons of a message dialog; the callers use several spellings of the same buttons.</summary>
    public enum AXDialogButtons
    {
        OK,
        Ok = OK,
        AX_OK = OK,
        OKCancel,
        OkCancel = OKCancel,
        OK_Cancel = OKCancel,
        YesNo,
        yesNo = YesNo,
        YesAndNo = YesNo,
        ANO_NE = YesNo,
        YesNoCancel,
        ANO_NE_ZRUSIT = YesNoCancel,
        AllYesNoCancel,
        Yes,
        No,
        Cancel,
        Storno = Cancel,
        Continue,
        Abort,
        Retry,
        None,
    }

    /// <summary>Icon of a message dialog.</summary>
    public enum AXDialogIcons
    {
        None,
        Information,
        Info = Information,
        Success,
        Question,
        Ask = Question,
        Warning,
        Exclamation,
        AX_ikonaVykricnik = Exclamation,
        Error,
        Stop,
        Critical,
        Cross,
    }

    /// <summary>Answer of a dialog.</summary>
    public enum AXDialogResultEnum
    {
        None,
        OK,
        Ok = OK,
        AXDialogResultOK = OK,
        Cancel,
        Storno = Cancel,
        Yes,
        yes = Yes,
        YES = Yes,
        Ano = Yes,
        No,
        no = No,
        NO = No,
        Commit,
        Rollback,
    }

    /// <summary>
    /// Who is working with the program; it decides which serialization (layouts, settings) applies. Ordered
    /// from the plain user up to the programmer and the whole serialization: a property marked for one of
    /// them is serialized in that mode and in every later one (AXExtensions.IsSerializable compares them).
    /// </summary>
    public enum UserTypeEnum
    {
        User,
        Normal = User,
        Uzivatel = User,
        Uzivatelska = User,
        VseobecnyUzivatel,
        AllUsers = VseobecnyUzivatel,
        UzivatelskyRezim,
        UserInterface,
        UserAdmin,
        Podnikova = UserAdmin,
        SoftDeveloper,
        Administrator,
        Admin = Administrator,
        ServisniRezim,
        DefineModeUser,
        Designer,
        Projektant,
        ApplicationDeveloper,
        Programmer,
        Programator = Programmer,
        Developer = Programmer,
        Field,
        Boolean = Field,
        XmlSerialization,
        VsechnyKonfigurace,
        Vse = VsechnyKonfigurace,
    }

    /// <summary>Kind of database server the program connects to.</summary>
    public enum AXDatabaseTypeEnum
    {
        MSSQL,
        MsSql = MSSQL,
        MSSQLDatabase = MSSQL,
        SQLServer = MSSQL,
        MicrosoftSQLserver = MSSQL,
        SQLServerExpress,
        Azure,
        SqlCe,
        PostgreSQL,
        PostgreSql = PostgreSQL,
        PosgreSQL = PostgreSQL,
        PostgreSqlHistoricka,
        ZeroDeploy,
        NET2DL,
    }

    /// <summary>Web map an address is shown on.</summary>
    public enum MapProviderEnum
    {
        Google,
        GoogleMaps = Google,
        Seznam,
        Mapy = Seznam,
        Mapy_cz = Seznam,
    }

    #endregion

    #region Registered supervisors

    /// <summary>The platform's supervisor (desktop, terminal, mobile).</summary>
    public static SupervisorCore PlatformSuperVisor { get; set; }

    /// <summary>The application's supervisor (the business layer).</summary>
    public static SupervisorCore ApplicationSupervisor { get; set; }

    private static int started;

    /// <summary>
    /// Starts the framework once both supervisors are registered: records the start, reads the types of the
    /// assemblies of both supervisors into the proxy (tasks, metadata, rules) and hands over to the supervisors'
    /// OnStarting, the application's first, then the platform's, which leads to the login and the main
    /// window. Later calls (the login itself calls it again) do nothing.
    /// </summary>
    public static void Start()
    {
        if (Interlocked.Exchange(ref started, 1) == 1)
            return;

        StartTime();
        BeforeReadTypes();
        ReadTypes();

        if (ApplicationSupervisor != null && ApplicationSupervisor != PlatformSuperVisor)
            ApplicationSupervisor.OnStarting();
        PlatformSuperVisor?.OnStarting();
    }

    /// <summary>Called by <see cref="Start"/>; the platform opens its login and main window here.</summary>
    public virtual void OnStarting()
    {
    }

    /// <summary>Called once the main window is shown.</summary>
    public virtual void OnAfterShown()
    {
    }

    public static void Exit()
    {
        DisconnectFromDatabase();
        PlatformSuperVisor?.ExitInternal();
    }

    protected virtual void ExitInternal()
    {
    }

    #endregion

    #region Types, assemblies, tasks and metadata

    /// <summary>Raised for every type read from the program's assemblies at the start.</summary>
    public static event Action<Type> TypeReadByReflection;

    private static readonly List<Assembly> loadedAssemblies = new List<Assembly>();

    public static IList<Assembly> LoadedAssemblies => loadedAssemblies;

    /// <summary>The framework's registries subscribe to <see cref="TypeReadByReflection"/> here.</summary>
    static partial void BeforeReadTypes();

    private static void ReadTypes()
    {
        var assemblies = new[] { PlatformSuperVisor, ApplicationSupervisor }.Where(s => s != null).Distinct()
            .SelectMany(s => s.GetAssemblies() ?? new List<Assembly>()).ToList();
        foreach (var assembly in assemblies.Distinct())
        {
            if (loadedAssemblies.Contains(assembly))
                continue;
            loadedAssemblies.Add(assembly);
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }

            foreach (var type in types)
            {
                if (type.IsEnum)
                    criteriaEnums[type.FullName] = type;
                TypeReadByReflection?.Invoke(type);
            }
        }
    }

    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Type> criteriaEnums =
        new System.Collections.Concurrent.ConcurrentDictionary<string, Type>();

    /// <summary>The enums of the program's assemblies, by full name (criteria name them in their literals).</summary>
    public static ICollection<Type> CriteriaEnums => criteriaEnums.Values;

    /// <summary>
    /// Forgets the enums of a collectible context's assemblies (a temporary automaton's library being
    /// unloaded), so nothing of the framework keeps them.
    /// </summary>
    public static void UnregisterCollectibleCriteriaEnums(System.Runtime.Loader.AssemblyLoadContext loadContext)
    {
        foreach (var item in criteriaEnums.ToList())
            if (System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(item.Value.Assembly) == loadContext)
                criteriaEnums.TryRemove(item.Key, out _);
        lock (loadedAssemblies)
            loadedAssemblies.RemoveAll(a => System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(a) == loadContext);
    }

    /// <summary>The classes of the read assemblies that derive from the given type (the type itself left out).</summary>
    public static IEnumerable<Type> GetLoadedTypes(Type baseType)
    {
        var result = new List<Type>();
        foreach (var assembly in LoadedAssemblies.ToList())
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            result.AddRange(types.Where(t => t != baseType && baseType.IsAssignableFrom(t)));
        }
        return result;
    }

    /// <summary>The assemblies whose types the framework reads: the framework's own and the entry assembly.</summary>
    public virtual IList<Assembly> GetAssemblies()
    {
        var result = new List<Assembly> { typeof(SupervisorCore).Assembly };
        var entry = Assembly.GetEntryAssembly();
        if (entry != null && !result.Contains(entry))
            result.Add(entry);
        return result;
    }

    /// <summary>
    /// The name a task, class or variant goes by now. Names carried over from older versions are mapped
    /// by the application; the framework keeps a name as it is.
    /// </summary>
    public static string GetNewName(string name)
    {
        var super = ApplicationSupervisor ?? PlatformSuperVisor;
        return super != null ? super.GetNewNameInternal(name) : name;
    }

    protected virtual string GetNewNameInternal(string name)
    {
        return name;
    }

    /// <summary>Runs a named platform action (print, dialogs of the business layer, ...).</summary>
    public virtual async Task<object> RunAction(string name, params object[] args)
    {
        return null;
    }

    public virtual void EditMany(object context)
    {
    }

    public virtual Task Print(int typeid, int oid, string reportname = null, int copies = 1, string printername = null)
    {
        return Task.CompletedTask;
    }

    public virtual void ShowLoginForm()
    {
    }

    public virtual async Task<int?> GetUserRole(int oid)
    {
        return null;
    }

    public virtual Tuple<TimeSpan, TimeSpan> GetUserWorkTime()
    {
        return new Tuple<TimeSpan, TimeSpan>(TimeSpan.Zero, TimeSpan.Zero);
    }

    public virtual string GetStartPageTaskName => null;

    public virtual string GetOLAPConnectionStringToCube(string cubeName)
    {
        return null;
    }

    /// <summary>Signs the user in to the application; false for a wrong name or password.</summary>
    public virtual bool Login(string userName, string password)
    {
        return false;
    }

    public virtual Task<bool> LoginAsync(string userName, string password)
    {
        return Task.FromResult(Login(userName, password));
    }

    /// <summary>Whether a search checks the full-text index of the data.</summary>
    public virtual bool KontrolovatFulltext => false;

    /// <summary>The data a report prints: the application shapes the printed objects (and their description) for it.</summary>
    public virtual object GetReportDataStructure(object data, object description = null)
    {
        return data;
    }

    /// <summary>The application completes the dictionary of persistent classes (its own members, aliases).</summary>
    public virtual void UpdateDictionary(XPDictionary dictionary)
    {
    }

    public virtual void UpdateClassInfo(XPClassInfo info)
    {
    }

    /// <summary>The application brings the database schema up to date.</summary>
    public virtual void UpdateSchema(Session session)
    {
        session.UpdateSchema();
    }

    /// <summary>An image of the platform by its name.</summary>
    public virtual System.Drawing.Image GetImage(string name)
    {
        return null;
    }

    public virtual IEnumerable GetCustomSpreadSheetFunctions()
    {
        return Array.Empty<object>();
    }

    public virtual int[] LoadSerializationCacheIds()
    {
        return Array.Empty<int>();
    }

    public virtual void SaveSerializationCacheIds(int[] ids)
    {
    }

    #endregion

    #region Dialogs, wait windows, messages

    public static AXDialogResultEnum ShowDialogMessage(string message, string caption = "", AXDialogButtons buttons = AXDialogButtons.OK, AXDialogIcons? icon = null)
    {
        var super = PlatformSuperVisor;
        if (super != null) return super.ShowDialogMessageInternal(message, caption, buttons, icon);

        return AXDialogResultEnum.Cancel;
    }

    protected virtual AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "", AXDialogButtons buttons = AXDialogButtons.OK, AXDialogIcons? icon = null)
    {
        return AXDialogResultEnum.Cancel;
    }

    /// <summary>A longer message (a report of a check or a balance) in the dialog for long texts.</summary>
    public static AXDialogResultEnum ShowDialogMessageAdv(string message, string caption = "", string title = null)
    {
        var super = PlatformSuperVisor;
        if (super != null) return super.ShowDialogMessageAdvInternal(message, caption, title);

        return AXDialogResultEnum.Cancel;
    }

    protected virtual AXDialogResultEnum ShowDialogMessageAdvInternal(string message, string caption, string title)
    {
        return ShowDialogMessageInternal(message, caption);
    }

    private static int muted;

    /// <summary>Wait windows stay hidden until <see cref="Talk"/>.</summary>
    public static void Mute()
    {
        Interlocked.Increment(ref muted);
    }

    public static void Talk()
    {
        if (muted > 0) Interlocked.Decrement(ref muted);
    }

    public static void ShowWaitWindow(string caption = null, string description = null)
    {
        if (muted > 0) return;
        PlatformSuperVisor?.ShowWaitWindowPlatform(caption, description);
    }

    public virtual void ShowWaitWindowPlatform(string caption, string description)
    {
    }

    public static void HideWaitForm()
    {
        PlatformSuperVisor?.HideWaitFormPlatform();
    }

    public virtual void HideWaitFormPlatform()
    {
    }

    /// <summary>A wait window with a cancel button; the token is cancelled when the user presses it.</summary>
    public static CancellationTokenSource ShowWaitWindowWithCancel(string caption, string description, string cancelButtonText)
    {
        return PlatformSuperVisor?.ShowWaitWindowWithCancelPlatform(caption, description, cancelButtonText) ?? new CancellationTokenSource();
    }

    public virtual CancellationTokenSource ShowWaitWindowWithCancelPlatform(string caption, string description, string cancelButtonText)
    {
        return new CancellationTokenSource();
    }

    public static void HideWaitWindowWithCancel()
    {
        PlatformSuperVisor?.HideWaitWindowWithCancelPlatform();
    }

    public virtual void HideWaitWindowWithCancelPlatform()
    {
    }

    public static event Action<string> ViceCarovychKoduNacteno;

    /// <summary>Passes on several bar codes read at once by a reader.</summary>
    public static void ViceCarovychKoduNactenoTrigger(string codes)
    {
        ViceCarovychKoduNacteno?.Invoke(codes);
    }

    /// <summary>The text in the user's language; the framework's texts are Czech and stay so by default.</summary>
    public static string Translate(string text, string context = null)
    {
        var super = ApplicationSupervisor ?? PlatformSuperVisor;
        return super != null ? super.TranslateInternal(text, context) : text;
    }

    protected virtual string TranslateInternal(string text, string context)
    {
        return text;
    }

    public virtual bool UseGoogleToTranslate()
    {
        return false;
    }

    #endregion

    #region Exceptions and log

    public static void ShowException(Exception ex, LogSeverityEnum severity = LogSeverityEnum.High, object data = null)
    {
        if (ex == null) return;
        var super = PlatformSuperVisor;
        if (super != null) super.ShowExceptionInternal(ex, severity, data);
        else LogException(ex, severity);
    }

    protected virtual void ShowExceptionInternal(Exception ex, LogSeverityEnum severity, object data)
    {
        LogExceptionInternal(ex, severity);
    }

    public static void LogException(Exception ex, LogSeverityEnum severity = LogSeverityEnum.High, Session session = null)
    {
        if (ex == null) return;
        var super = PlatformSuperVisor ?? ApplicationSupervisor;
        if (super != null) super.LogExceptionInternal(ex, severity, session);
        else Trace.WriteLine($"{severity}: {ex}");
    }

    protected virtual void LogExceptionInternal(Exception ex, LogSeverityEnum severity, Session session)
    {
        LogExceptionInternal(ex, severity);
    }

    protected virtual void LogExceptionInternal(Exception ex, LogSeverityEnum severity = LogSeverityEnum.High)
    {
        Trace.WriteLine($"{DateTime.Now:s} {severity}: {ex}");
    }

    public static void LogEvent(string name, string result, LogSeverityEnum severity = LogSeverityEnum.Normal)
    {
        var super = PlatformSuperVisor ?? ApplicationSupervisor;
        if (super != null) super.LogEventInternal(name, result, severity);
        else Trace.WriteLine($"{severity}: {name} - {result}");
    }

    protected virtual void LogEventInternal(string name, string result, LogSeverityEnum severity)
    {
        Trace.WriteLine($"{DateTime.Now:s} {severity}: {name} - {result}");
    }

    private static readonly Stopwatch stopwatch = new Stopwatch();

    /// <summary>Starts the clock that <see cref="ShowTime"/> reports against.</summary>
    public static void StartTime()
    {
        stopwatch.Restart();
    }

    /// <summary>Writes the time since <see cref="StartTime"/> with a mark, for the programmer.</summary>
    public static void ShowTime(string mark)
    {
        if (IsRunByProgrammer)
            Trace.WriteLine($"{stopwatch.Elapsed} {mark}");
    }

    public static TimeSpan TotalQueryTime { get; set; }

    public static int TotalNumberOfQueries { get; set; }

    #endregion

    #region Program, user and environment

    /// <summary>True when the program runs under a debugger (a programmer at work).</summary>
    public static bool IsRunByProgrammer => Debugger.IsAttached;

    public static UserTypeEnum UserMode { get; set; } = UserTypeEnum.User;

    public static Version ApplicationVersion => (Assembly.GetEntryAssembly() ?? typeof(SupervisorCore).Assembly).GetName().Version;

    public static string ProgramName => (Assembly.GetEntryAssembly() ?? typeof(SupervisorCore).Assembly).GetName().Name;

    public static string WindowsUserName => Environment.UserName;

    public static string UserMacAdress
    {
        get
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .FirstOrDefault(a => !string.IsNullOrEmpty(a));
            }
            catch (NetworkInformationException)
            {
                return null;
            }
        }
    }

    public static string UserIpAdress
    {
        get
        {
            try
            {
                return Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    .FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.ToString();
            }
            catch (System.Net.Sockets.SocketException)
            {
                return null;
            }
        }
    }

    private static string documentsPath;

    /// <summary>Folder of the documents; the user's documents folder unless the program sets another.</summary>
    public static string DocumentsPath
    {
        get => documentsPath ??= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        set => documentsPath = value;
    }

    /// <summary>A folder under the program's common data folder, created when missing.</summary>
    public virtual DirectoryInfo GetCommonDataFolder(string subfolder)
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torravio", subfolder ?? "");
        return Directory.CreateDirectory(folder);
    }

    public virtual string GetTempFolder()
    {
        return Path.GetTempPath();
    }

    /// <summary>Folder of the documents waiting to be uploaded.</summary>
    public virtual string GetDocumentsToUploadFolder()
    {
        return GetCommonDataFolder("DocumentsToUpload").FullName;
    }

    public virtual string GetDocumentsToUploadPath(string fileName)
    {
        return Path.Combine(GetDocumentsToUploadFolder(), fileName);
    }

    /// <summary>Whether the user may export data (the application's rights decide).</summary>
    public static bool CanBeDataExported => (ApplicationSupervisor ?? PlatformSuperVisor)?.CanBeDataExportedInternal() ?? true;

    protected virtual bool CanBeDataExportedInternal()
    {
        return true;
    }

    /// <summary>The program runs as a shared board (one main pane, no own windows).</summary>
    public static bool Whiteboard { get; set; }

    public static void OpenUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url)) return;
        var super = PlatformSuperVisor;
        if (super != null) super.OpenUrlInternal(url);
    }

    protected virtual void OpenUrlInternal(string url)
    {
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    /// <summary>Shows an address on a web map.</summary>
    public static void OpenOnWebMap(string address, MapProviderEnum provider = MapProviderEnum.Google)
    {
        if (string.IsNullOrWhiteSpace(address)) return;
        var query = Uri.EscapeDataString(address);
        OpenUrl(provider == MapProviderEnum.Seznam
            ? "https://mapy.cz/?q=" + query
            : "https://www.google.com/maps/search/?api=1&query=" + query);
    }

    /// <summary>Opens an e-mail to the address (or addresses separated by ';') on the platform.</summary>
    public static void SendEmail(string to, string subject = null, string body = null)
    {
        SendEmailAttch(to, null, subject, body);
    }

    public static void SendEmail(IEnumerable<string> to)
    {
        PlatformSuperVisor?.SendEmailPlatform(to?.ToList() ?? new List<string>(), null, null, null);
    }

    public static void SendEmailAttch(string to, string attachmentPath, string subject, string body)
    {
        var recipients = (to ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
        PlatformSuperVisor?.SendEmailPlatform(recipients, subject, body, attachmentPath);
    }

    public virtual void SendEmailPlatform(IList<string> email, string subject, string body, string attachmentpath)
    {
    }

    /// <summary>Sends (or prepares) an e-mail through the platform's mail client; returns its id or null.</summary>
    public virtual string SendEmail(string subject, string body, List<string> recipients, List<string> attachments, bool bodyIsHtml = true, bool? send = null)
    {
        return null;
    }

    #endregion

    #region Database

    public static AXDatabaseTypeEnum DatabaseType { get; protected set; }
    public static string ServerName { get; protected set; }
    public static string DatabaseName { get; protected set; }
    public static string DatabaseUserName { get; protected set; }
    public static string DatabasePassword { get; protected set; }
    public static string ElasticPoolName { get; protected set; }

    /// <summary>
    /// Keeps the data in memory instead of a database server (the mobile app and the tests); every
    /// connection then lands in an in-memory store of its database.
    /// </summary>
    public static bool UseInMemoryDataStore { get; set; }

    /// <summary>Seconds a command may run.</summary>
    public static int CommandTimeout { get; set; } = 30;

    public static bool IsPoolingEnabled { get; set; } = true;
    public static bool IsPoolingPrecreationEnabled { get; set; } = true;
    public static bool IsSpacePoolingEnabled { get; set; }
    public static bool IsServerMode { get; set; }

    /// <summary>Shared connections are forbidden by the server's setting.</summary>
    public static bool ZakazatSdileneSpojeni { get; set; }

    private static AutoCreateOption connectedOption = AutoCreateOption.SchemaAlreadyExists;

    /// <summary>
    /// Connects the program to a database: remembers the server, database and credentials and drops the
    /// data layer of a previous connection.
    /// </summary>
    public virtual void ConnectToDatabase(AXDatabaseTypeEnum databaseType, string server, string database, string user, string password,
        AutoCreateOption autoCreateOption, string elasticPoolName)
    {
        DisconnectFromDatabase();
        DatabaseType = databaseType;
        ServerName = server;
        DatabaseName = database;
        DatabaseUserName = user;
        DatabasePassword = password;
        ElasticPoolName = elasticPoolName;
        connectedOption = autoCreateOption;
    }

    public static void DisconnectFromDatabase()
    {
        objectTypes = null;
        lock (layers)
        {
            foreach (var layer in layers.Values)
                layer.Dispose();
            layers.Clear();
        }
    }

    /// <summary>The connection string of the connected database; with an in-memory store it names the store.</summary>
    public static string ConnectionString
    {
        get
        {
            var builder = new System.Data.Common.DbConnectionStringBuilder();
            if (UseInMemoryDataStore) builder["XpoProvider"] = "InMemoryDataSet";
            if (ServerName != null) builder["Data Source"] = ServerName;
            builder["Initial Catalog"] = DatabaseName ?? "Torravio";
            if (DatabaseUserName != null) builder["User ID"] = DatabaseUserName;
            if (DatabasePassword != null) builder["Password"] = DatabasePassword;
            return builder.ConnectionString;
        }
    }

    public static IDataStore GetConnectionProvider(AutoCreateOption autoCreateOption = AutoCreateOption.SchemaAlreadyExists, int? commandTimeout = null, bool useTheConnection = false)
    {
        return XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
    }

    private static XPDictionary sessionDictionary;

    /// <summary>The dictionary of the persistent classes the sessions use.</summary>
    public static XPDictionary SessionDictionary
    {
        get => sessionDictionary ??= GetXPDictionary(false);
        set => sessionDictionary = value;
    }

    /// <summary>A dictionary of the persistent classes; <paramref name="fresh"/> makes a new one instead of the sessions' one.</summary>
    public static XPDictionary GetXPDictionary(bool fresh)
    {
        if (!fresh && sessionDictionary != null)
            return sessionDictionary;
        return new ReflectionDictionary();
    }

    /// <summary>Forgets the sessions' dictionary (after the classes changed).</summary>
    public static void DropDictionary()
    {
        sessionDictionary = null;
        DisconnectFromDatabase();
    }

    private static readonly Dictionary<(XPDictionary, AutoCreateOption), IDataLayer> layers = new Dictionary<(XPDictionary, AutoCreateOption), IDataLayer>();

    private static IDataLayer GetDataLayer(XPDictionary dictionary, AutoCreateOption option, bool own)
    {
        dictionary ??= SessionDictionary;
        if (own || !IsPoolingEnabled)
            return new ThreadSafeDataLayer(dictionary, GetConnectionProvider(option));
        lock (layers)
        {
            if (!layers.TryGetValue((dictionary, option), out var layer))
                layers[(dictionary, option)] = layer = new ThreadSafeDataLayer(dictionary, GetConnectionProvider(option));
            return layer;
        }
    }

    /// <summary>
    /// A session on the connected database. <paramref name="key"/> names the caller's pool or gives a
    /// command timeout in seconds; <paramref name="ownDataLayer"/> gives the session a data layer of its own.
    /// </summary>
    public static Session GetSession(object key = null, AutoCreateOption autoCreateOption = AutoCreateOption.SchemaAlreadyExists,
        XPDictionary dictionary = null, bool ownDataLayer = false, IDataLayer dataLayer = null, bool pooled = true, string name = null)
    {
        if (dataLayer != null)
            return new Session(dataLayer);
        bool own = ownDataLayer || !pooled || !IsPoolingEnabled;
        var layer = GetDataLayer(dictionary, autoCreateOption, own);
        // A data layer of the session's own goes away with the session.
        return own ? new Session(layer, layer) : new Session(layer);
    }

    public static Session GetSession(AutoCreateOption autoCreateOption)
    {
        return GetSession(null, autoCreateOption);
    }

    /// <summary>A session; <paramref name="ownDataLayer"/> gives it a data layer of its own.</summary>
    public static Session GetSession(bool ownDataLayer)
    {
        return GetSession(null, AutoCreateOption.SchemaAlreadyExists, null, ownDataLayer);
    }

    /// <summary>A unit of work on its own data layer (schema updates, database creation).</summary>
    public static UnitOfWork GetSession2(object key, AutoCreateOption autoCreateOption, XPDictionary dictionary, bool ownDataLayer, string name = null)
    {
        var layer = GetDataLayer(dictionary, autoCreateOption, ownDataLayer);
        return ownDataLayer || !IsPoolingEnabled ? new UnitOfWork(layer, layer) : new UnitOfWork(layer);
    }

    /// <summary>A thread-safe session for background work (caches, search, attendance).</summary>
    public static Session GetTSSession(object key = null, AutoCreateOption autoCreateOption = AutoCreateOption.SchemaAlreadyExists, XPDictionary dictionary = null, string name = null)
    {
        return new Session(GetDataLayer(dictionary, autoCreateOption, false));
    }

    private static readonly System.Collections.Concurrent.ConcurrentBag<(WeakReference<Session> session, string name)> sessionBag =
        new System.Collections.Concurrent.ConcurrentBag<(WeakReference<Session>, string)>();

    /// <summary>Keeps track of a pooled space's session.</summary>
    public static void AddSessionToBag(Session session, string name)
    {
        sessionBag.Add((new WeakReference<Session>(session), name));
    }

    private static Dictionary<string, XPObjectType> objectTypes;

    /// <summary>The persistent classes registered in the database (its XPObjectType rows), by type name.</summary>
    public static Dictionary<string, XPObjectType> ObjectTypes
    {
        get
        {
            if (objectTypes == null)
            {
                var session = GetSession();
                objectTypes = new XPCollection<XPObjectType>(session).ToDictionary(x => x.TypeName);
            }
            return objectTypes;
        }
    }

    /// <summary>The class registered in the database under the object type's id.</summary>
    public static Type GetDataType(int objectTypeOid)
    {
        return ObjectTypes.Values.FirstOrDefault(x => x.Oid == objectTypeOid)?.SystemType;
    }

    /// <summary>The signed-in user's object in the session (the application knows its users).</summary>
    public static object GetUser(Session session)
    {
        return (ApplicationSupervisor ?? PlatformSuperVisor)?.GetUserInternal(session);
    }

    protected virtual object GetUserInternal(Session session)
    {
        return null;
    }

    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Session, string> connectionIds =
        new System.Runtime.CompilerServices.ConditionalWeakTable<Session, string>();
    private static readonly List<(string id, WeakReference<Session> session)> connections = new List<(string, WeakReference<Session>)>();

    /// <summary>The id of the session's connection (locks taken by it name it).</summary>
    public static string GetMyConnectionID(Session session)
    {
        lock (connections)
        {
            return connectionIds.GetValue(session, s =>
            {
                var id = Guid.NewGuid().ToString("N");
                connections.Add((id, new WeakReference<Session>(s)));
                s.Disposed += (sender, e) => { lock (connections) connections.RemoveAll(c => c.id == id); };
                return id;
            });
        }
    }

    /// <summary>The ids of the connections still open; a lock of a closed connection is stale.</summary>
    public static IEnumerable<string> GetActiveConnectionsIDs(Session session)
    {
        lock (connections)
        {
            connections.RemoveAll(c => !c.session.TryGetTarget(out _));
            return connections.Select(c => c.id).ToList();
        }
    }

    /// <summary>
    /// A method the program offers to be called by name ("Class.Method" or just "Method"): a public static
    /// method of a type of the program's assemblies.
    /// </summary>
    public static MethodInfo GetApiMethod(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return null;
        int dot = name.LastIndexOf('.');
        string typeName = dot < 0 ? null : name.Substring(0, dot);
        string methodName = dot < 0 ? name : name.Substring(dot + 1);
        foreach (var assembly in LoadedAssemblies)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types)
            {
                if (typeName != null && type.Name != typeName && type.FullName != typeName) continue;
                var method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
                if (method != null) return method;
            }
        }
        return null;
    }

    /// <summary>The database server's time (here the time of the machine that holds the data).</summary>
    public static DateTime GetServerTime()
    {
        return DateTime.Now;
    }

    #endregion
}
