/*
 * Pool contract that takes a session, passed as a plain object, and disconnects it.
 */
namespace Torravio.Shared.Model
{
    public interface IAxSessionPool
    {
        void Disconnect(object session);
    }
}
