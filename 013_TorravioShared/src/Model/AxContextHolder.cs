/*
 * Two contracts: one receives a user context, the other tries to supply one.
 */
namespace Torravio.Shared.Model
{
    public interface IAxContextHolder
    {
        void SetContext(IAxUserContextHolder context);
    }

    public interface IAxContextProvider
    {
        bool TryGetContext(out IAxUserContextHolder context);
    }
}
