/*
 * Adds a typed Value to a task result, alongside the inherited protocol text and success flag.
 */
namespace Alvilia.Aplikace
{
    public class AXTaskResult<T> : AXTaskResult
    {
        public T Value { get; set; }
    }
}
