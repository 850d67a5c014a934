/*
 * Tag access limited to reads and creation. There are no update, patch or delete methods here, so
 * tags can only be fetched, listed or added through this class.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing Tags.
/// </summary>
public class TagService: DotykackaServiceBase
{
    private readonly string _base;
    public TagService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    /// <summary>
    /// Single tag read from "base/id".
    /// </summary>
    public Task<Tag> GetAsync(long id, CancellationToken ct = default) => GetAsync<Tag>($"{_base}/{id}", ct);
    public Task<ResultPage<Tag>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<Tag>(_base, page, limit, filter, sort, null, ct);
    public Task<List<Tag>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<Tag>(_base, filter, sort, null, ct);
    /// <summary>
    /// Sends all tags in one POST to the base path and returns the created list as deserialized by
    /// the helper.
    /// </summary>
    public Task<List<Tag>> CreateAsync(IEnumerable<Tag> items, CancellationToken ct = default) => PostAsync<List<Tag>>(_base, items, ct);
}
