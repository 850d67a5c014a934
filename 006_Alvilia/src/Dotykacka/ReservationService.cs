/*
 * Maps reservation operations onto the generic helpers of DotykackaServiceBase. It offers reads by
 * id, by page or in full, creation and upsert of collections, and update, patch and delete of one
 * reservation by id. Every path is either the constructor's base URL or that URL followed by "/"
 * and the id.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing Reservations.
/// </summary>
public class ReservationService: DotykackaServiceBase
{
    private readonly string _base;
    public ReservationService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    public Task<Reservation> GetAsync(long id, CancellationToken ct = default) => GetAsync<Reservation>($"{_base}/{id}", ct);
    /// <summary>
    /// Defaults are page 1 and limit 100. Filter and sort pass through unchanged, and the include
    /// slot is null.
    /// </summary>
    public Task<ResultPage<Reservation>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<Reservation>(_base, page, limit, filter, sort, null, ct);
    public Task<List<Reservation>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<Reservation>(_base, filter, sort, null, ct);
    public Task<List<Reservation>> CreateAsync(IEnumerable<Reservation> items, CancellationToken ct = default) => PostAsync<List<Reservation>>(_base, items, ct);
    public Task<List<Reservation>> UpsertAsync(IEnumerable<Reservation> items, CancellationToken ct = default) => PutAsync<List<Reservation>>(_base, items, null, ct);
    /// <summary>
    /// PUT to the item path with no etag. The whole reservation is sent as the body.
    /// </summary>
    public Task<Reservation> UpdateAsync(long id, Reservation item, CancellationToken ct = default) => PutAsync<Reservation>($"{_base}/{id}", item, null, ct);
    public Task<Reservation> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<Reservation>($"{_base}/{id}", patch, ct);
    /// <summary>
    /// Returns a plain Task, so the caller gets no response body, only completion.
    /// </summary>
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
