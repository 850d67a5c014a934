/*
 * Builds one client per cloud. ApiConfiguration normalizes the base URL and the timeout, and
 * DotykackaApiClient places an AccessTokenProvider and an AuthorizingHandler in front of a shared
 * API HttpClient. Each resource service receives that client together with its own endpoint URL.
 * Token requests use a separate plain HttpClient with the same base address and timeout. Dispose
 * releases both clients, after which the services can no longer send requests.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;

namespace Dotykacka;

public class ApiConfiguration
{
    public string Url { get; }
    public string RefreshToken { get; }
    public long CloudId { get; }
    public TimeSpan RequestTimeout { get; }

    public ApiConfiguration(string url, string refreshToken, long cloudId, TimeSpan? requestTimeout = null)
    {
        // Trailing slashes are trimmed so appended paths get single separators, for example "a/b/"
        // becomes "a/b" and then "a/b/clouds/5".
        Url = url.TrimEnd('/');
        RefreshToken = refreshToken;
        CloudId = cloudId;
        // The timeout defaults to 60 seconds and applies to both HttpClients.
        RequestTimeout = requestTimeout ?? TimeSpan.FromSeconds(60);
    }
}

public sealed class DotykackaApiClient : IDisposable
{
    private readonly HttpClient _authHttpClient;
    private readonly HttpClient _apiHttpClient;

    public BranchService Branches { get; }
    public CategoryService Categories { get; }
    public CloudService Clouds { get; }
    public CustomerService Customers { get; }
    public DeliveryNoteService DeliveryNotes { get; }
    public DiscountGroupService DiscountGroups { get; }
    public EetSubjectService EetSubjects { get; }
    public EmployeeService Employees { get; }
    public MoneyLogService MoneyLogs { get; }
    public OrderService Orders { get; }
    public OrderItemService OrderItems { get; }
    public ProductService Products { get; }
    public ProductCustomizationService ProductCustomizations { get; }
    public ProductIngredientService ProductIngredients { get; }
    public ReservationService Reservations { get; }
    public SupplierService Suppliers { get; }
    public TableService Tables { get; }
    public TagService Tags { get; }
    public WarehouseBranchService WarehouseBranches { get; }
    public WarehouseService Warehouses { get; }

    public DotykackaApiClient(ApiConfiguration config)
    {
        // This client is kept separate from the API client so that token requests do not go
        // through AuthorizingHandler.
        _authHttpClient = new HttpClient
        {
            BaseAddress = new Uri(config.Url + "/"),
            Timeout = config.RequestTimeout
        };

        var tokenProvider = new AccessTokenProvider(_authHttpClient, config.RefreshToken, config.CloudId);
        // HttpClientHandler is the inner handler, so API requests pass through the authorizing
        // handler and then the default network stack.
        var handler = new AuthorizingHandler(tokenProvider) { InnerHandler = new HttpClientHandler() };

        // Because the handler chain is passed to this constructor, disposing the client also
        // disposes the handlers.
        _apiHttpClient = new HttpClient(handler)
        {
            BaseAddress = new Uri(config.Url + "/"),
            Timeout = config.RequestTimeout
        };

        // Most services are scoped to the configured cloud. Clouds uses the root URL, and
        // DeliveryNotes receives the bare cloud URL rather than a resource path.
        var cloudUrl = $"{config.Url}/clouds/{config.CloudId}";
        var url = config.Url;

        Branches = new BranchService(_apiHttpClient, cloudUrl + "/branches");
        Categories = new CategoryService(_apiHttpClient, cloudUrl + "/categories");
        Clouds = new CloudService(_apiHttpClient, url + "/clouds");
        Customers = new CustomerService(_apiHttpClient, cloudUrl + "/customers");
        DeliveryNotes = new DeliveryNoteService(_apiHttpClient, cloudUrl);
        DiscountGroups = new DiscountGroupService(_apiHttpClient, cloudUrl + "/discount-groups");
        EetSubjects = new EetSubjectService(_apiHttpClient, cloudUrl + "/eet-subjects");
        Employees = new EmployeeService(_apiHttpClient, cloudUrl + "/employees");
        MoneyLogs = new MoneyLogService(_apiHttpClient, cloudUrl + "/money-logs");
        Orders = new OrderService(_apiHttpClient, cloudUrl + "/orders");
        OrderItems = new OrderItemService(_apiHttpClient, cloudUrl + "/order-items");
        Products = new ProductService(_apiHttpClient, cloudUrl + "/products");
        ProductCustomizations = new ProductCustomizationService(_apiHttpClient, cloudUrl + "/product-customizations");
        ProductIngredients = new ProductIngredientService(_apiHttpClient, cloudUrl + "/product-ingredients");
        Reservations = new ReservationService(_apiHttpClient, cloudUrl + "/reservations");
        Suppliers = new SupplierService(_apiHttpClient, cloudUrl + "/suppliers");
        Tables = new TableService(_apiHttpClient, cloudUrl + "/tables");
        Tags = new TagService(_apiHttpClient, cloudUrl + "/tags");
        WarehouseBranches = new WarehouseBranchService(_apiHttpClient, cloudUrl + "/warehouse-branches");
        Warehouses = new WarehouseService(_apiHttpClient, cloudUrl + "/warehouses");
    }

    public void Dispose()
    {
        // The API client is disposed first, then the client used for sign-in.
        _apiHttpClient.Dispose();
        _authHttpClient.Dispose();
    }
}
