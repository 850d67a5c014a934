using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing Warehouses and related operations.
/// </summary>
public class WarehouseService: DotykackaServiceBase
{
    /// <summary>
    /// Base URL of the warehouse collection. Stock, stock-up, transfer and sale routes are all
    /// built as "{_base}/{warehouseId}/...", so this must not end with a slash.
    /// </summary>
    private readonly string _base;
    /// <summary>
    /// Stock operations read the target warehouse from the payload's WarehouseId, so that field
    /// must be set before calling them. Their responses come back as untyped JsonNode. Product
    /// stock listings pass no sort or include.
    /// </summary>
    public WarehouseService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    /// <summary>Retrieve a single warehouse by id.</summary>
    public Task<Warehouse> GetAsync(long id, CancellationToken ct = default) => GetAsync<Warehouse>($"{_base}/{id}", ct);
    /// <summary>Retrieve a page of warehouses.</summary>
    public Task<ResultPage<Warehouse>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<Warehouse>(_base, page, limit, filter, sort, null, ct);
    /// <summary>Retrieve all warehouses.</summary>
    public Task<List<Warehouse>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<Warehouse>(_base, filter, sort, null, ct);
    /// <summary>Create warehouses.</summary>
    public Task<List<Warehouse>> CreateAsync(IEnumerable<Warehouse> items, CancellationToken ct = default) => PostAsync<List<Warehouse>>(_base, items, ct);
    /// <summary>Upsert warehouses.</summary>
    public Task<List<Warehouse>> UpsertAsync(IEnumerable<Warehouse> items, CancellationToken ct = default) => PutAsync<List<Warehouse>>(_base, items, null, ct);
    /// <summary>Update a warehouse.</summary>
    public Task<Warehouse> UpdateAsync(long id, Warehouse item, CancellationToken ct = default) => PutAsync<Warehouse>($"{_base}/{id}", item, null, ct);
    /// <summary>Partially update a warehouse.</summary>
    public Task<Warehouse> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<Warehouse>($"{_base}/{id}", patch, ct);
    /// <summary>Delete a warehouse.</summary>
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);

    /// <summary>Retrieve warehouse stock for a single product.</summary>
    public Task<ProductStock> GetProductStockAsync(long warehouseId, long productId, CancellationToken ct = default) =>
        GetAsync<ProductStock>($"{_base}/{warehouseId}/products/{productId}", ct);
    /// <summary>Retrieve stock for all products in warehouse as a page.</summary>
    public Task<ResultPage<ProductStock>> GetProductStocksPageAsync(long warehouseId, int page = 1, int limit = 100, string? filter = null, CancellationToken ct = default) =>
        GetPageAsync<ProductStock>($"{_base}/{warehouseId}/products", page, limit, filter, null, null, ct);
    /// <summary>Retrieve stock for all products in warehouse (all pages).</summary>
    public Task<List<ProductStock>> GetAllProductStocksAsync(long warehouseId, string? filter = null, CancellationToken ct = default) =>
        GetAllAsync<ProductStock>($"{_base}/{warehouseId}/products", filter, null, null, ct);
    /// <summary>Perform stock increase (create stock boost).</summary>
    public Task<JsonNode?> StockUpAsync(WarehouseStockUp stockUp, CancellationToken ct = default) =>
        PostAsync<JsonNode?>($"{_base}/{stockUp.WarehouseId}/stockups", stockUp, ct);
    /// <summary>Perform a stock transfer between warehouses.</summary>
    public Task<JsonNode?> TransferAsync(WarehouseTransfer transfer, CancellationToken ct = default) =>
        PostAsync<JsonNode?>($"{_base}/{transfer.WarehouseId}/transfer", transfer, ct);
    /// <summary>Record an item sale (may lower stock).</summary>
    public Task<JsonNode?> RecordSaleAsync(WarehouseItemSale sale, CancellationToken ct = default) =>
        PostAsync<JsonNode?>($"{_base}/{sale.WarehouseId}/sale", sale, ct);
}
