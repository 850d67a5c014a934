/*
 * Runs each posted callback at once on the posting thread instead of queueing it.
 */
namespace Torravio.Framework
{
    public class MySynchronizationContext : System.Threading.SynchronizationContext
    {
        public override void Post(System.Threading.SendOrPostCallback d, object? state)
        {
            d(state);
        }
    }
}
