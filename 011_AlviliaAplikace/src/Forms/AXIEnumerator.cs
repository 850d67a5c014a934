/*
 * Adapts a non-generic IEnumerator to IEnumerator<T> by forwarding MoveNext, Reset and Current to
 * the wrapped enumerator and casting Current to T.
 */
using System.Collections.Generic;
using System.Collections;

namespace Alvilia.Aplikace.Forms
{
    public class AXIEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator original;

        public AXIEnumerator(IEnumerator enumerator)
        {
            this.original = enumerator;
        }

        /// <summary>
        /// The cast throws when the current element is not a T.
        /// </summary>
        public T Current { get { return (T)original.Current; } }
        public void Dispose() { }

        object IEnumerator.Current { get { return original.Current; } }

        public bool MoveNext()
        {
            return original.MoveNext();
        }

        public void Reset() { original.Reset(); }
    }
}
