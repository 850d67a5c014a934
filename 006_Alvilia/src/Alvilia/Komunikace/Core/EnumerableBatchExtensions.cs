using System.Collections.Generic;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Splits a sequence into consecutive batches of at most the given size (250 items in batches
    /// of 100 give 100, 100 and 50); an empty sequence gives no batch.
    /// </summary>
    internal static class EnumerableBatchExtensions
    {
        public static IEnumerable<List<T>> EnumerateInBatches<T>(this IEnumerable<T> source, int batchSize)
        {
            var batch = new List<T>(batchSize);
            foreach (var item in source)
            {
                batch.Add(item);
                if (batch.Count == batchSize)
                {
                    yield return batch;
                    batch = new List<T>(batchSize);
                }
            }
            if (batch.Count > 0)
                yield return batch;
        }
    }
}
