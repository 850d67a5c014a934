/*
 * Waits on the result of a call when that result is a Task, including Task<T>, or a non-generic
 * ValueTask, either asynchronously or by blocking. Any other value, null included, returns
 * immediately.
 */
using System;
using System.Threading.Tasks;

namespace Torravio.Framework
{
    public static class IzolovaneVolani
    {
        /// <summary>
        /// Počká na výsledek volání metody mimo sdílený kontext běhu.
        /// </summary>
        public static async Task PockejAsync(object vysledekVolani)
        {
            switch (vysledekVolani)
            {
                case Task task:
                    // ConfigureAwait(false) keeps the continuation off the caller's captured
                    // context.
                    await task.ConfigureAwait(false);
                    break;
                case ValueTask valueTask:
                    await valueTask.ConfigureAwait(false);
                    break;
            }
        }

        /// <summary>
        /// Synchronní varianta.
        /// </summary>
        public static void Pockej(object vysledekVolani)
        {
            switch (vysledekVolani)
            {
                case Task task:
                    // GetResult blocks the thread and rethrows the task's own exception rather
                    // than an AggregateException.
                    task.GetAwaiter().GetResult();
                    break;
                case ValueTask valueTask:
                    valueTask.GetAwaiter().GetResult();
                    break;
            }
        }
    }
}
