/*
 * Admits keyed operations under a concurrency limit, with an exclusive mode that needs the
 * registry to be empty. Shared operations enter with TryEnter, exclusive ones with
 * TryEnterExclusive, and both leave through Exit with the same key. All state is read and changed
 * under one lock.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Framework
{
    public sealed class AXKeyedOperationRegistry<TKey>
    {
        private readonly object syncRoot = new object();
        /// <summary>
        /// Holds the keys of running operations, both shared and exclusive.
        /// </summary>
        private readonly HashSet<TKey> activeKeys = new HashSet<TKey>();
        private readonly int maximumConcurrency;
        /// <summary>
        /// While this is true, no other entry succeeds, so the set holds just the exclusive key.
        /// </summary>
        private bool exclusiveOperationActive;

        public AXKeyedOperationRegistry(int maximumConcurrency)
        {
            if (maximumConcurrency <= 0)
            {
                throw new ArgumentOutOfRangeException("maximumConcurrency");
            }

            this.maximumConcurrency = maximumConcurrency;
        }

        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return activeKeys.Count;
                }
            }
        }

        public bool Contains(TKey key)
        {
            lock (syncRoot)
            {
                return activeKeys.Contains(key);
            }
        }

        public bool TryEnter(TKey key)
        {
            lock (syncRoot)
            {
                // With maximumConcurrency 2 and keys A and B active, C is refused until A or B
                // exits. A key that is already active also returns false, because HashSet.Add
                // rejects duplicates.
                if (exclusiveOperationActive || activeKeys.Count >= maximumConcurrency)
                {
                    return false;
                }

                return activeKeys.Add(key);
            }
        }

        public bool TryEnterExclusive(TKey key)
        {
            lock (syncRoot)
            {
                // Exclusive entry needs no active keys at all, not merely room under the limit.
                if (exclusiveOperationActive || activeKeys.Count != 0)
                {
                    return false;
                }

                exclusiveOperationActive = true;
                activeKeys.Add(key);
                return true;
            }
        }

        public bool Exit(TKey key)
        {
            lock (syncRoot)
            {
                // Unknown keys return false and leave the exclusive flag untouched.
                if (!activeKeys.Remove(key))
                {
                    return false;
                }

                // The exclusive flag is only cleared once the set is empty, which happens when the
                // exclusive key exits.
                if (activeKeys.Count == 0)
                {
                    exclusiveOperationActive = false;
                }

                return true;
            }
        }
    }
}
