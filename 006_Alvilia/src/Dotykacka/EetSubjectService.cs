/*
 * Exposes one resource at the base URL given to the constructor. Reads, paging and full loading go
 * through the base class GET helpers. Create, upsert, update, patch and delete map to POST, PUT,
 * PATCH and DELETE, either on the collection or on base/{id}.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

public class EetSubjectService : DotykackaServiceBase
{
    private readonly string _base;

    public EetSubjectService(HttpClient httpClient, string baseUrl) : base(httpClient) => _base = baseUrl;

    public Task<EetSubject> GetAsync(long id, CancellationToken ct = default) => GetAsync<EetSubject>($"{_base}/{id}", ct);
    /// <summary>
    /// Paging sends no include parameter; defaults are page 1 and limit 100.
    /// </summary>
    public Task<ResultPage<EetSubject>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<EetSubject>(_base, page, limit, filter, sort, null, ct);
    public Task<List<EetSubject>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<EetSubject>(_base, filter, sort, null, ct);
    public Task<List<EetSubject>> CreateAsync(IEnumerable<EetSubject> items, CancellationToken ct = default) => PostAsync<List<EetSubject>>(_base, items, ct);
    /// <summary>
    /// Neither PUT form sends If-Match; collection writes return the list the server sends back.
    /// </summary>
    public Task<List<EetSubject>> UpsertAsync(IEnumerable<EetSubject> items, CancellationToken ct = default) => PutAsync<List<EetSubject>>(_base, items, null, ct);
    public Task<EetSubject> UpdateAsync(long id, EetSubject item, CancellationToken ct = default) => PutAsync<EetSubject>($"{_base}/{id}", item, null, ct);
    public Task<EetSubject> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<EetSubject>($"{_base}/{id}", patch, ct);
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
