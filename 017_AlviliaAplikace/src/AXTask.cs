/*
 * Sets the pattern for asynchronous tasks: a subclass implements Execute and fills the _result
 * instance that each task object creates once.
 */
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public abstract class AXTask<TParam, TResult>
        where TParam : AXTaskParameters
        where TResult : AXTaskResult, new()
    {
        protected TResult _result = new TResult();

        public abstract Task<TResult> Execute(TParam parameters);
    }
}
