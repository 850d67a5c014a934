using System.Threading.Tasks;

namespace Torravio.Framework;

/// <summary>
/// The part of <see cref="SupervisorCore"/> that rests on the framework's registries: the proxy of tasks,
/// metadata and rules, the tasks and the open forms and data.
/// </summary>
public partial class SupervisorCore
{
    static partial void BeforeReadTypes()
    {
        _ = Proxy;
    }

    private static AXProxy proxy;

    /// <summary>Registry of the tasks, metadata and rules the assemblies bring.</summary>
    public static AXProxy Proxy => proxy ??= new AXProxy();

    /// <summary>Metadata of a data type: the one registered for it in the proxy, else the application's.</summary>
    public static AXMetadata GetMetadata(Type type, AXSpace space = null)
    {
        if (type == null)
            return null;
        var metadata = Proxy.GetMetaData(type);
        if (metadata == null)
            metadata = (ApplicationSupervisor ?? PlatformSuperVisor)?.GetMetadataInternal(type, space);
        return metadata;
    }

    protected virtual AXMetadata GetMetadataInternal(Type type, AXSpace space)
    {
        return null;
    }

    public static IEnumerable<AXMetadata> GetAllMetaData()
    {
        return Proxy.GetAllMetaData();
    }

    /// <summary>The task registered under the name (its new name, see <see cref="GetNewName"/>), or null.</summary>
    public static AXFormTask GetTaskByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        return Proxy.GetTask(name) ?? Proxy.GetTask(GetNewName(name));
    }

    /// <summary>The registered tasks whose name or caption contains the text.</summary>
    public static IEnumerable<AXFormTask> GetTasks(string text)
    {
        return Proxy.Tasks.Values.Where(x => x != null && (string.IsNullOrEmpty(text)
            || (x.Name?.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) ?? -1) >= 0
            || (x.ToString()?.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) ?? -1) >= 0)).ToList();
    }

    public static bool IsTaskOpen(AXFormTask task)
    {
        return PlatformSuperVisor?.IsTaskOpenInternal(task) ?? false;
    }

    public virtual bool IsTaskOpenInternal(AXFormTask task)
    {
        return false;
    }

    public static bool IsDataOpen(ICollection<IAXDataDescription> keys)
    {
        return PlatformSuperVisor?.IsDataOpenInternal(keys) ?? false;
    }

    public virtual bool IsDataOpenInternal(ICollection<IAXDataDescription> keys)
    {
        return false;
    }

    /// <summary>Runs a task on the platform; true when it was handled.</summary>
    public virtual async Task<bool> RunTask(AXFormTask task, params object[] args)
    {
        return false;
    }

    public static void FastEdit(IAXDataDescription data, string propertyName)
    {
        PlatformSuperVisor?.FastEditInternal(data, propertyName);
    }

    protected virtual void FastEditInternal(IAXDataDescription data, string propertyName)
    {
    }

    public static AXEnvironment CurrentEnviroment { get; set; } = new AXEnvironment();

}
