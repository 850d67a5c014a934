using System.Threading.Tasks;
using DevExpress.Xpo;

namespace Torravio.Framework;

/// <summary>
/// Reads of a single object by key through the session's data layer (with the data API switches of
/// AXDatalayer set, the layer answers through the API).
/// </summary>
public static class SessionAPIExtensions
{
    public static Task<T> GetObjectByKeyAPIAsync<T>(this Session session, object key)
    {
        return Task.Run(() => session.GetObjectByKey<T>(key));
    }

    public static Task<object> GetObjectByKeyAPIAsync(this Session session, Type classType, object key)
    {
        return Task.Run(() => session.GetObjectByKey(classType, key));
    }
}
