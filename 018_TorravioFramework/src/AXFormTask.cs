using System.Threading.Tasks;

namespace Torravio.Framework
{
    /// <summary>
    /// A task that opens a form (Uloha and the screens' tasks derive from it). Running it asks the platform
    /// supervisor first, then gets the form through <see cref="Supervisor.GetForm"/> and runs it
    /// (<see cref="AXFormTaskExtension"/>); the tasks are registered in <see cref="SupervisorCore.Proxy"/>.
    /// </summary>
    public abstract class AXFormTask : AXTask<Task<AXForm>>
    {
        protected override Task<AXForm> RunInternal(bool postponeRunnig, params object[] args)
        {
            return AXFormTaskExtension.RunInternal(this, postponeRunnig, args);
        }
    }
}
