namespace Torravio.Framework;

/// <summary>
/// The row version of a stored object: its optimistic locking counter (0 before the first save).
/// </summary>
public static class AXDataObjectVersion
{
    public static int Version(this AXDataObject data)
    {
        return data.GetMemberValue("OptimisticLockField") is int version ? version : 0;
    }
}
