namespace Alvilia.Komunikace.Core.KB.KB05.Production;

/// <summary>
/// KB ADAA v2 endpointy pro produkční prostředí.
/// </summary>
public static class DataApi
{
    /// <summary>
    /// Produkční bázová adresa OpenAPI serveru.
    /// </summary>
    public const string BaseAddress = "https://api-gateway.kb.cz/adaa/v2";

    /// <summary>
    /// Vytvoří konfiguraci s produkční bází.
    /// </summary>
    public static Alvilia.Komunikace.Core.Client.Configuration CreateConfiguration()
    {
        // A new instance is created on each call, carrying only BasePath. Credentials still have
        // to be set on it, and passing it to the SubscriptionsApi(Configuration) constructor
        // merges it with GlobalConfiguration.Instance.
        return new Alvilia.Komunikace.Core.Client.Configuration
        {
            BasePath = BaseAddress
        };
    }

    /// <summary>
    /// Ověří, zda je bázová adresa produkční.
    /// </summary>
    public static bool IsProductionBaseUrl(string baseUrl)
    {
        // Compares after trimming whitespace and every trailing '/', ignoring case. For example,
        // BaseAddress in upper case, padded with spaces, or ending in "//" matches. A longer path
        // does not match, and null gives false through the null-conditional chain.
        return string.Equals(baseUrl?.Trim().TrimEnd('/'), BaseAddress, System.StringComparison.OrdinalIgnoreCase);
    }
}

/// <summary>
/// Klient pro účty s produkční bází.
/// </summary>
public sealed class AccountsApi : Alvilia.Komunikace.Core.KB.KB05.Api.AccountsApi
{
    /// <summary>
    /// Inicializuje produkční klienta.
    /// </summary>
    public AccountsApi() : base(DataApi.BaseAddress)
    {
    }
}

/// <summary>
/// Klient pro aktuální zůstatky s produkční bází.
/// </summary>
public sealed class BalancesApi : Alvilia.Komunikace.Core.KB.KB05.Api.BalancesApi
{
    /// <summary>
    /// Inicializuje produkční klienta.
    /// </summary>
    public BalancesApi() : base(DataApi.BaseAddress)
    {
    }
}

/// <summary>
/// Klient pro historii účtu s produkční bází.
/// </summary>
public sealed class HistoryApi : Alvilia.Komunikace.Core.KB.KB05.Api.HistoryApi
{
    /// <summary>
    /// Inicializuje produkční klienta.
    /// </summary>
    public HistoryApi() : base(DataApi.BaseAddress)
    {
    }
}

/// <summary>
/// Klient pro výpisy s produkční bází.
/// </summary>
public sealed class StatementsApi : Alvilia.Komunikace.Core.KB.KB05.Api.StatementsApi
{
    /// <summary>
    /// Inicializuje produkční klienta.
    /// </summary>
    public StatementsApi() : base(DataApi.BaseAddress)
    {
    }
}

/// <summary>
/// Klient pro subscriptions s produkční bází.
/// </summary>
public sealed class SubscriptionsApi : Alvilia.Komunikace.Core.KB.KB05.Api.SubscriptionsApi
{
    /// <summary>
    /// Inicializuje produkční klienta.
    /// </summary>
    public SubscriptionsApi() : base(DataApi.BaseAddress)
    {
    }
}
