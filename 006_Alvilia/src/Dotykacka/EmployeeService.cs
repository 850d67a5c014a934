/*
 * Typed employee access over the base class helpers: GET by id, a page, or every page; POST and
 * PUT of a collection to the base URL; PUT, PATCH and DELETE of one employee at base/{id}.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

public class EmployeeService : DotykackaServiceBase
{
    private readonly string _base;

    /// <summary>
    /// The base URL is stored as given, and ids are appended after a slash.
    /// </summary>
    public EmployeeService(HttpClient httpClient, string baseUrl) : base(httpClient) => _base = baseUrl;

    public Task<Employee> GetAsync(long id, CancellationToken ct = default) => GetAsync<Employee>($"{_base}/{id}", ct);
    public Task<ResultPage<Employee>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<Employee>(_base, page, limit, filter, sort, null, ct);
    public Task<List<Employee>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<Employee>(_base, filter, sort, null, ct);
    public Task<List<Employee>> CreateAsync(IEnumerable<Employee> items, CancellationToken ct = default) => PostAsync<List<Employee>>(_base, items, ct);
    /// <summary>
    /// Upsert and single update both call PutAsync with no If-Match value, so no ETag check is
    /// requested.
    /// </summary>
    public Task<List<Employee>> UpsertAsync(IEnumerable<Employee> items, CancellationToken ct = default) => PutAsync<List<Employee>>(_base, items, null, ct);
    public Task<Employee> UpdateAsync(long id, Employee item, CancellationToken ct = default) => PutAsync<Employee>($"{_base}/{id}", item, null, ct);
    public Task<Employee> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<Employee>($"{_base}/{id}", patch, ct);
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
