/*
 * Collects every item of a paged list by calling loadPage with 1-based page numbers and a page
 * size of 100 until the pages run out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace Dotykacka;

public static class BatchLoader
{
    private const int PageSize = 100;

    public static async Task<List<T>> LoadAllAsync<T>(Func<int, int, Task<ResultPage<T>>> loadPage, CancellationToken cancellationToken = default)
    {
        var result = new List<T>();
        int page = 1;
        bool hasMore;

        do
        {
            var response = await loadPage(page, PageSize);
            result.AddRange(response.Data ?? new List<T>());
            page++;

            // With LastPage 3, loading stops after page 3. Without LastPage, a null or short page
            // ends the loop.
            if (response.LastPage.HasValue)
                hasMore = page <= response.LastPage.Value;
            else
                hasMore = response.Data is not null && response.Data.Count == PageSize;
        }
        while (hasMore);

        return result;
    }
}
