using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DaktelaApi;

/// <summary>
/// Custom exception pro Daktela API chyby
/// </summary>
public class DaktelaException : Exception
{
    public DaktelaException(string message) : base(message) { }
    public DaktelaException(string message, Exception innerException) : base(message, innerException) { }
}

/// <summary>
/// Exception pro API specifické chyby
/// </summary>
public class DaktelaApiException : DaktelaException
{
    public int? StatusCode { get; }
    
    public DaktelaApiException(string message) : base(message) { }
    public DaktelaApiException(string message, Exception innerException) : base(message, innerException) { }
    public DaktelaApiException(string message, int statusCode) : base(message) 
    { 
        StatusCode = statusCode;
    }
}

/// <summary>
/// Exception pro autorizační chyby
/// </summary>
public class DaktelaUnauthorizedException : DaktelaException
{
    public DaktelaUnauthorizedException(string message) : base(message) { }
}

/// <summary>
/// Exception pro 404 chyby
/// </summary>
public class DaktelaNotFoundException : DaktelaException
{
    public DaktelaNotFoundException(string message) : base(message) { }
}

/// <summary>
/// Hlavní Daktela API klient
/// </summary>
public class DaktelaClient : IDisposable
{
    private readonly DaktelaApiClient _apiClient;

    /// <summary>
    /// Přístup k základnímu API klientu
    /// </summary>
    public DaktelaApiClient BaseClient => _apiClient;

    #region API Services - Public Properties

    /// <summary>
    /// Accounts API - práce s firemními účty
    /// </summary>
    public AccountsApi Accounts { get; }

    /// <summary>
    /// Contacts API - práce s kontakty
    /// </summary>
    public ContactsApi Contacts { get; }

    /// <summary>
    /// Tickets API - práce s tickety/helpdesk
    /// </summary>
    public TicketsApi Tickets { get; }

    /// <summary>
    /// Activities API - práce s aktivitami
    /// </summary>
    public ActivitiesApi Activities { get; }

    /// <summary>
    /// Users API - práce s uživateli
    /// </summary>
    public UsersApi Users { get; }

    /// <summary>
    /// Queues API - práce s frontami
    /// </summary>
    public QueuesApi Queues { get; }

    /// <summary>
    /// Session API - práce s uživatelskou session
    /// </summary>
    public SessionApi Session { get; }

    /// <summary>
    /// Profiles API - práce s profily
    /// </summary>
    public ProfilesApi Profiles { get; }

    /// <summary>
    /// Categories API - práce s kategoriemi
    /// </summary>
    public CategoriesApi Categories { get; }

    /// <summary>
    /// Custom Fields API - práce s vlastními poli
    /// </summary>
    public CustomFieldsApi CustomFields { get; }

    /// <summary>
    /// Pauses API - práce s důvody přestávky
    /// </summary>
    public PausesApi Pauses { get; }

    /// <summary>
    /// Pull Data API - real-time události
    /// </summary>
    public PullDataApi PullData { get; }

    #endregion

    #region Public Constructor

    /// <summary>
    /// Vytvoří novou instanci Daktela klienta
    /// </summary>
    /// <param name="instanceUrl">URL Daktela instance (např. "https://instance.daktela.com")</param>
    /// <param name="accessToken">Access token pro autorizaci (volitelně)</param>
    /// <param name="useCookieAuth">Použijte cookie authentication místo tokenu</param>
    public DaktelaClient(string instanceUrl, string? accessToken = null, bool useCookieAuth = false)
    {
        // Every service below shares this one client, so its token, cookie mode and lifetime apply
        // to all of them, and disposing this wrapper disposes it for every service.
        _apiClient = new DaktelaApiClient(instanceUrl, accessToken, useCookieAuth);

        // Inicializuj jednotlivé API služby
        Accounts = new AccountsApi(_apiClient);
        Contacts = new ContactsApi(_apiClient);
        Tickets = new TicketsApi(_apiClient);
        Activities = new ActivitiesApi(_apiClient);
        Users = new UsersApi(_apiClient);
        Queues = new QueuesApi(_apiClient);
        Session = new SessionApi(_apiClient);
        Profiles = new ProfilesApi(_apiClient);
        Categories = new CategoriesApi(_apiClient);
        CustomFields = new CustomFieldsApi(_apiClient);
        Pauses = new PausesApi(_apiClient);
        PullData = new PullDataApi(_apiClient);
    }

    #endregion

    #region Authentication Methods

    /// <summary>
    /// Přihlašení a získání tokenu
    /// </summary>
    /// <param name="username">Uživatelské jméno</param>
    /// <param name="password">Heslo</param>
    /// <param name="onlyToken">Vrátit pouze token nebo celou odpověď</param>
    /// <returns>Access token pro API volání</returns>
    public async Task<string> LoginAsync(string username, string password, bool onlyToken = true, CancellationToken cancellationToken = default)
    {
        // The returned token is not written back to any service here; the services only see
        // whatever the shared client itself keeps after login.
        return await _apiClient.LoginAsync(username, password, onlyToken, cancellationToken);
    }

    /// <summary>
    /// Získání informace o aktuálním uživateli
    /// </summary>
    /// <returns>Informace o přihlášeném uživateli</returns>
    public async Task<UserProfile> WhoAmIAsync(CancellationToken cancellationToken = default)
    {
        // The null-forgiving operator means an empty result reaches the caller as null rather than
        // as an exception.
        var response = await _apiClient.WhoAmIAsync<UserProfile>(cancellationToken);
        return response.Result!;
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        // The field is assigned in the constructor and never reassigned, so the null check only
        // matters if construction failed part way.
        _apiClient?.Dispose();
    }

    #endregion
}
/// <summary>
/// API služba pro práci s Daktela firemními účty
/// </summary>
public class AccountsApi
{
    private readonly DaktelaApiClient _client;

    /// <summary>
    /// Internal so that instances are only built by DaktelaClient around its shared client.
    /// </summary>
    internal AccountsApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech účtů s filtrováním
    /// </summary>
    /// <returns>Seznam účtů s paginací</returns>
    public async Task<DaktelaResponse<List<AccountInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        // The third argument is passed as true here, as in every list method, and never in the
        // single-item lookups.
        return await _client.GetAsync<List<AccountInfo>>("accounts.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů jednoho účtu podle jména
    /// </summary>
    /// <param name="accountName">Po 'name' účtu v Daktě</param>
    /// <returns>Detail účtu</returns>
    public async Task<AccountInfo> GetByNameAsync(string accountName, CancellationToken cancellationToken = default)
    {
        // The name is placed into the path exactly as given, so a name containing '/' or '?'
        // changes the requested path.
        var response = await _client.GetAsync<AccountInfo>($"accounts/{accountName}.json", cancellationToken: cancellationToken);
        // The result is returned with '!', so a missing body yields null instead of an error.
        return response.Result!;
    }

    /// <summary>
    /// Vytvoření nového účtu
    /// </summary>
    /// <param name="request">Data pro vytvoření účtu</param>
    /// <returns>Vytvořený účet</returns>
    public async Task<AccountInfo> CreateAsync(AccountCreateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PostAsync<AccountInfo>("accounts.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Aktualizace účtu
    /// </summary>
    /// <param name="accountName">Po 'name' účtu v Daktě</param>
    /// <param name="request">Data pro aktualizaci</param>
    /// <returns>Aktualizovaný účet</returns>
    public async Task<AccountInfo> UpdateAsync(string accountName, AccountUpdateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PutAsync<AccountInfo>($"accounts/{accountName}.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Smazání účtu
    /// </summary>
    /// <param name="accountName">Po 'name' účtu v Daktě</param>
    public async Task DeleteAsync(string accountName, CancellationToken cancellationToken = default)
    {
        // The response body is ignored; only the exceptions thrown by the shared client signal
        // failure.
        await _client.DeleteAsync<object>($"accounts/{accountName}.json", cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Prohledání účtů podle textu
    /// </summary>
    /// <param name="searchText">Text pro vyhledání</param>
    /// <param name="limit">Maximální počet výsledků</param>
    /// <returns>Nalezené účty</returns>
    public async Task<DaktelaResponse<List<AccountInfo>>> SearchAsync(string searchText, int? limit = null, CancellationToken cancellationToken = default)
    {
        // A null limit leaves Take unset, so the page size is whatever the list call uses by
        // default.
        var queryParams = new DaktelaQueryParameters
        {
            Search = searchText,
            Take = limit
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela kontakty
/// </summary>
public class ContactsApi
{
    private readonly DaktelaApiClient _client;

    internal ContactsApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech kontaktů s filtrováním
    /// </summary>
    /// <returns>Seznam kontaktů s paginací</returns>
    public async Task<DaktelaResponse<List<ContactInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<ContactInfo>>("contacts.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů jednoho kontaktu podle jména
    /// </summary>
    /// <param name="contactName">Jméno kontaktu</param>
    /// <returns>Detail kontaktu</returns>
    public async Task<ContactInfo> GetByNameAsync(string contactName, CancellationToken cancellationToken = default)
    {
        // The name is placed into the path unchanged, as for accounts.
        var response = await _client.GetAsync<ContactInfo>($"contacts/{contactName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Vytvoření nového kontaktu
    /// </summary>
    /// <param name="request">Data pro vytvoření kontaktu</param>
    /// <returns>Vytvořený kontakt</returns>
    public async Task<ContactInfo> CreateAsync(ContactCreateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PostAsync<ContactInfo>("contacts.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Aktualizace kontaktu
    /// </summary>
    /// <param name="contactName">Jméno kontaktu</param>
    /// <param name="request">Data pro aktualizaci</param>
    /// <returns>Aktualizovaný kontakt</returns>
    public async Task<ContactInfo> UpdateAsync(string contactName, ContactUpdateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PutAsync<ContactInfo>($"contacts/{contactName}.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Smazání kontaktu
    /// </summary>
    /// <param name="contactName">Jméno kontaktu</param>
    public async Task DeleteAsync(string contactName, CancellationToken cancellationToken = default)
    {
        await _client.DeleteAsync<object>($"contacts/{contactName}.json", cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Prohledání kontaktů podle textu
    /// </summary>
    /// <param name="searchText">Text pro vyhledání</param>
    /// <param name="limit">Maximální počet výsledků</param>
    /// <returns>Nalezené kontakty</returns>
    public async Task<DaktelaResponse<List<ContactInfo>>> SearchAsync(string searchText, int? limit = null, CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Search = searchText,
            Take = limit
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }

    /// <summary>
    /// Získání kontaktů podle firmy (account)
    /// </summary>
    /// <param name="accountName">Po 'name' účtu v Daktě</param>
    /// <returns>Kontakty firmy</returns>
    public async Task<DaktelaResponse<List<ContactInfo>>> GetByAccountAsync(string accountName, CancellationToken cancellationToken = default)
    {
        // This is an exact match on the account name, not a search, so a title or a partial name
        // returns no contacts.
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new() { Field = "account", Operator = "eq", Value = accountName }
            }
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela tickety (helpdesk)
/// </summary>
public class TicketsApi
{
    private readonly DaktelaApiClient _client;

    internal TicketsApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech ticketů s filtrováním
    /// </summary>
    /// <returns>Seznam ticketů s paginací</returns>
    public async Task<DaktelaResponse<List<TicketInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<TicketInfo>>("tickets.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů jednoho ticketu podle name
    /// </summary>
    /// <param name="ticketName">Interní id ticketu v Daktě</param>
    /// <returns>Detail ticketu</returns>
    public async Task<TicketInfo> GetByNameAsync(string ticketName, CancellationToken cancellationToken = default)
    {
        // The ticket name is the internal id, not the display title, and it is placed into the
        // path unchanged.
        var response = await _client.GetAsync<TicketInfo>($"tickets/{ticketName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Vytvoření nového ticketu
    /// </summary>
    /// <param name="request">Data pro vytvoření ticketu</param>
    /// <returns>Vytvořený ticket</returns>
    public async Task<TicketInfo> CreateAsync(TicketCreateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PostAsync<TicketInfo>("tickets.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Aktualizace ticketu
    /// </summary>
    /// <param name="ticketName">Interní id ticketu v Daktě</param>
    /// <param name="request">Data pro aktualizaci</param>
    /// <returns>Aktualizovaný ticket</returns>
    public async Task<TicketInfo> UpdateAsync(string ticketName, TicketUpdateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PutAsync<TicketInfo>($"tickets/{ticketName}.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Smazání ticketu
    /// </summary>
    /// <param name="ticketName">Interní id ticketu v Daktě</param>
    public async Task DeleteAsync(string ticketName, CancellationToken cancellationToken = default)
    {
        await _client.DeleteAsync<object>($"tickets/{ticketName}.json", cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Získání ticketů podle stage
    /// </summary>
    /// <param name="stage">Fáze ticketu (OPEN, PROGRESS, CLOSE)</param>
    /// <param name="take">Limit pro stránkování</param>
    /// <param name="skip">Offset pro stránkování</param>
    /// <returns>Tickety v dané stage</returns>
    public async Task<DaktelaResponse<List<TicketInfo>>> GetByStageAsync(string stage, int? take = null, int? skip = null, CancellationToken cancellationToken = default)
    {
        // The results are sorted newest first by creation time, so skip and take page from the
        // most recent ticket backwards.
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new() { Field = "stage", Operator = "eq", Value = stage }
            },
            Take = take,
            Skip = skip,
            Sort = new List<DaktelaSort>
            {
                new() { Field = "created", Direction = "desc" }
            }
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }

    /// <summary>
    /// Získání ticketů podle účtu
    /// </summary>
    /// <param name="accountName">Po 'name' účtu v Daktě</param>
    /// <param name="stage">Fáze ticketu (OPEN, PROGRESS, CLOSE)</param>
    /// <returns>Tickety dané firmy</returns>
    public async Task<DaktelaResponse<List<TicketInfo>>> GetByAccountAsync(string accountName, string? stage = null, CancellationToken cancellationToken = default)
    {
        var filters = new List<DaktelaFilter>
        {
            new() { Field = "account", Operator = "eq", Value = accountName }
        };

        // A null, empty or whitespace stage adds no stage filter, so every stage of the account is
        // returned.
        if (!string.IsNullOrWhiteSpace(stage))
        {
            filters.Add(new DaktelaFilter { Field = "stage", Operator = "eq", Value = stage });
        }

        var queryParams = new DaktelaQueryParameters { Filters = filters };

        return await GetAllAsync(queryParams, cancellationToken);
    }

    /// <summary>
    /// Uzavření ticketu
    /// </summary>
    /// <param name="ticketName">Interní id ticketu v Daktě</param>
    /// <returns>Aktualizovaný ticket</returns>
    public async Task<TicketInfo> CloseAsync(string ticketName, CancellationToken cancellationToken = default)
    {
        // Only Stage is set, so the update body depends on the unset inherited properties being
        // left out or ignored when it is sent.
        var request = new TicketUpdateRequest
        {
            Stage = "CLOSE"
        };

        // This goes through the general update, so closing returns the updated ticket like any
        // other change.
        return await UpdateAsync(ticketName, request, cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela aktivitami
/// </summary>
public class ActivitiesApi
{
    private readonly DaktelaApiClient _client;

    internal ActivitiesApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech aktivit s filtrováním
    /// </summary>
    /// <returns>Seznam aktivit s paginací</returns>
    public async Task<DaktelaResponse<List<ActivityInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<ActivityInfo>>("activities.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů jedné aktivity
    /// </summary>
    /// <param name="activityName">Interní id aktivity v Daktě</param>
    /// <returns>Detail aktivity</returns>
    public async Task<ActivityInfo> GetByNameAsync(string activityName, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<ActivityInfo>($"activities/{activityName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Aktualizace aktivity
    /// </summary>
    /// <param name="activityName">Interní id aktivity v Daktě</param>
    /// <param name="request">Data pro aktualizaci</param>
    /// <returns>Aktualizovaná aktivita</returns>
    public async Task<ActivityInfo> UpdateAsync(string activityName, ActivityUpdateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PutAsync<ActivityInfo>($"activities/{activityName}.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Uzavření aktivity
    /// </summary>
    /// <param name="activityName">Kód aktivity v Daktě</param>
    /// <param name="statuses">Statusy pro uzavření</param>
    public async Task CloseAsync(string activityName, string[]? statuses = null, CancellationToken cancellationToken = default)
    {
        // The action is set explicitly even though the class defaults it to the same value, so the
        // intent stays visible where the request is built.
        var request = new ActivityCloseRequest
        {
            Action = "CLOSE",
            Statuses = statuses
        };

        // The same PUT endpoint as UpdateAsync is used; only the body differs, and the response
        // body is discarded.
        await _client.PutAsync<object>($"activities/{activityName}.json", request, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Get active activities (not closed)
    /// </summary>
    /// <returns>Seznam aktivních aktivit</returns>
    public async Task<DaktelaResponse<List<ActivityInfo>>> GetActiveAsync(CancellationToken cancellationToken = default)
    {
        // Closed is compared as the string "0", matching how the filter value is typed; no paging
        // is set.
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new() { Field = "closed", Operator = "eq", Value = "0" }
            }
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }

    /// <summary>
    /// Získání aktivit podle účtu a časového rozmezí
    /// </summary>
    /// <param name="accountName">Po 'name' účtu v Daktě</param>
    /// <param name="from">Od kdy (datum/čas)</param>
    /// <param name="to">Do kdy (datum/čas)</param>
    /// <returns>Aktivity dané firmy v daném období</returns>
    public async Task<DaktelaResponse<List<ActivityInfo>>> GetByAccountAsync(string accountName, DateTime? from = null, DateTime? to = null, CancellationToken cancellationToken = default)
    {
        var filters = new List<DaktelaFilter>
        {
            new() { Field = "account", Operator = "eq", Value = accountName }
        };

        // Each bound is optional; with neither set, every activity of the account is returned
        // newest first.
        if (from.HasValue)
        {
            filters.Add(new DaktelaFilter
            {
                Field = "created",
                Operator = "gte",
                Value = from.Value.ToString("yyyy-MM-ddTHH:mm:ss")
            });
        }

        if (to.HasValue)
        {
            // Both bounds use inclusive comparisons, so an activity created exactly at 'from' or
            // exactly at 'to' is included.
            filters.Add(new DaktelaFilter
            {
                Field = "created",
                Operator = "lte",
                Value = to.Value.ToString("yyyy-MM-ddTHH:mm:ss")
            });
        }

        // Both filters are on the same field, so together they form a range rather than two
        // alternatives.
        var queryParams = new DaktelaQueryParameters
        {
            Filters = filters,
            Sort = new List<DaktelaSort>
            {
                new() { Field = "created", Direction = "desc" }
            }
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela uživateli
/// </summary>
public class UsersApi
{
    private readonly DaktelaApiClient _client;

    internal UsersApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech uživatelů
    /// </summary>
    /// <returns>Seznam uživatelů</returns>
    public async Task<DaktelaResponse<List<UserInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<UserInfo>>("users.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů uživatele podle jména
    /// </summary>
    /// <param name="userName">Uživatelské jméno</param>
    /// <returns>Detail uživatele</returns>
    public async Task<UserInfo> GetByNameAsync(string userName, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<UserInfo>($"users/{userName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Vytvoření nového uživatele
    /// </summary>
    /// <param name="request">Data pro vytvoření uživatele</param>
    /// <returns>Vytvořený uživatel</returns>
    public async Task<UserInfo> CreateAsync(UserCreateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PostAsync<UserInfo>("users.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Aktualizace uživatele
    /// </summary>
    /// <param name="userName">Uživatelské jméno</param>
    /// <param name="request">Data pro aktualizaci</param>
    /// <returns>Aktualizovaný uživatel</returns>
    public async Task<UserInfo> UpdateAsync(string userName, UserUpdateRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _client.PutAsync<UserInfo>($"users/{userName}.json", request, cancellationToken: cancellationToken);
        return response.Result!;
    }
}

/// <summary>
/// API služba pro práci s Daktela frontami
/// </summary>
public class QueuesApi
{
    private readonly DaktelaApiClient _client;

    internal QueuesApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech front
    /// </summary>
    /// <returns>Seznam front</returns>
    public async Task<DaktelaResponse<List<QueueInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<QueueInfo>>("queues.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů fronty podle jména
    /// </summary>
    /// <param name="queueName">Jméno fronty</param>
    /// <returns>Detail fronty</returns>
    public async Task<QueueInfo> GetByNameAsync(string queueName, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<QueueInfo>($"queues/{queueName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }

    /// <summary>
    /// Get active queues only
    /// </summary>
    /// <returns>Seznam aktivních front</returns>
    public async Task<DaktelaResponse<List<QueueInfo>>> GetActiveAsync(CancellationToken cancellationToken = default)
    {
        // Deactivated is compared as the string "0"; deactivated queues are left out on the server
        // side, not filtered here.
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new() { Field = "deactivated", Operator = "eq", Value = "0" }
            }
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela session
/// </summary>
public class SessionApi
{
    private readonly DaktelaApiClient _client;

    internal SessionApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Přidání SIP zařízení do session
    /// </summary>
    /// <param name="sipNumber">Telefonní číslo</param>
    public async Task AddSipDeviceAsync(string sipNumber, CancellationToken cancellationToken = default)
    {
        // Each session call posts one action object to the same endpoint; the action string
        // chooses the operation.
        var request = new
        {
            action = "ADD_DEVICE",
            device = new
            {
                type = "SIP",
                number = sipNumber
            }
        };

        // This adds to the current user's session; no user name is sent, so the session belongs to
        // whoever the shared client is authenticated as.
        await _client.PostAsync<object>("usersSession.json", request, cancellationToken: cancellationToken);
    }

    /// <summary>
    ///  Odstranění zařízení z session
    /// </summary>
    public async Task RemoveDeviceAsync(CancellationToken cancellationToken = default)
    {
        // No device is named, so the call applies to the session's device as a whole.
        var request = new
        {
            action = "REMOVE_DEVICE"
        };

        await _client.PostAsync<object>("usersSession.json", request, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Nastavení stavu přestávky
    /// </summary>
    /// <param name="pauseId">Id přestávky</param>
    public async Task SetPauseAsync(string pauseId, CancellationToken cancellationToken = default)
    {
        // The value is sent as 'name', so it has to be the pause's name as listed by PausesApi,
        // not its title.
        var request = new
        {
            action = "SET_PAUSE",
            name = pauseId
        };

        await _client.PostAsync<object>("usersSession.json", request, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Ukončení aktuální přestávky
    /// </summary>
    public async Task UnsetPauseAsync(CancellationToken cancellationToken = default)
    {
        // No pause name is sent; the call ends whichever pause is currently set.
        var request = new
        {
            action = "UNSET_PAUSE"
        };

        await _client.PostAsync<object>("usersSession.json", request, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Přihlášení operátora do fronty
    /// </summary>
    /// <param name="queueName">Jméno fronty</param>
    public async Task LoginToQueueAsync(string queueName, CancellationToken cancellationToken = default)
    {
        // The queue name goes in the body, so it is not part of the path; it is the name as
        // returned by QueuesApi.
        var request = new
        {
            action = "QUEUE_LOGIN",
            name = queueName
        };

        await _client.PostAsync<object>("usersSession.json", request, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Odhlášení operátora z fronty
    /// </summary>
    /// <param name="queueName">Jméno fronty</param>
    public async Task LogoutFromQueueAsync(string queueName, CancellationToken cancellationToken = default)
    {
        var request = new
        {
            action = "QUEUE_LOGOUT",
            name = queueName
        };

        await _client.PostAsync<object>("usersSession.json", request, cancellationToken: cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela profily
/// </summary>
public class ProfilesApi
{
    private readonly DaktelaApiClient _client;

    internal ProfilesApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání front profilu
    /// </summary>
    /// <param name="profileName">Jméno profilu</param>
    /// <returns>Seznam front v profilu</returns>
    public async Task<DaktelaResponse<List<QueueInfo>>> GetQueuesAsync(string profileName, CancellationToken cancellationToken = default)
    {
        // The list flag is not passed here, unlike the other list calls, and no query parameters
        // can be given.
        return await _client.GetAsync<List<QueueInfo>>($"profiles/{profileName}/queues.json", cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Get available queues with login permission
    /// </summary>
    /// <param name="profileName">Profile name</param>
    /// <returns>List of queues where user can login</returns>
    public async Task<List<QueueInfo>> GetAvailableQueuesAsync(string profileName, CancellationToken cancellationToken = default)
    {
        // This fetches every queue of the profile and filters on the client, so the request cost
        // is that of the full list.
        var response = await GetQueuesAsync(profileName, cancellationToken);
        // A queue is kept only if it is active and has a non-empty login value; a null result
        // gives an empty list, never null.
        return response.Result?.FindAll(q => !q.Deactivated && q.RData?.Login != null && !string.IsNullOrEmpty(q.RData.Login))
               ?? new List<QueueInfo>();
    }
}

/// <summary>
/// API služba pro práci s Daktela kategoriemi
/// </summary>
public class CategoriesApi
{
    private readonly DaktelaApiClient _client;

    internal CategoriesApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech kategorií
    /// </summary>
    /// <returns>Seznam kategorií</returns>
    public async Task<DaktelaResponse<List<CategoryInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<CategoryInfo>>("categories.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů kategorie podle jména
    /// </summary>
    /// <param name="categoryName">Jméno kategorie</param>
    /// <returns>Detail kategorie</returns>
    public async Task<CategoryInfo> GetByNameAsync(string categoryName, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<CategoryInfo>($"categories/{categoryName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }
}

/// <summary>
/// API služba pro práci s Daktela Custom Fields
/// </summary>
public class CustomFieldsApi
{
    private readonly DaktelaApiClient _client;

    internal CustomFieldsApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech custom fields pro model
    /// </summary>
    /// <returns>Seznam custom fields</returns>
    public async Task<DaktelaResponse<List<CustomFieldInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<CustomFieldInfo>>("customFields.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání custom fields pro konkrétní model
    /// </summary>
    /// <param name="modelName">Jméno modelu (accounts, contacts, tickets, atd.)</param>
    /// <returns>Seznam custom fields pro daný model</returns>
    public async Task<DaktelaResponse<List<CustomFieldInfo>>> GetByModelAsync(string modelName, CancellationToken cancellationToken = default)
    {
        // This is an exact match on the model name, such as "tickets".
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new() { Field = "model", Operator = "eq", Value = modelName }
            }
        };

        return await GetAllAsync(queryParams, cancellationToken);
    }
}

/// <summary>
/// API služba pro práci s Daktela Pauses
/// </summary>
public class PausesApi
{
    private readonly DaktelaApiClient _client;

    internal PausesApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání všech důvodů přestávky
    /// </summary>
    /// <returns>Seznam důvodů přestávky</returns>
    public async Task<DaktelaResponse<List<PauseInfo>>> GetAllAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        return await _client.GetAsync<List<PauseInfo>>("pauses.json", queryParams, true, cancellationToken);
    }

    /// <summary>
    /// Získání detailů důvodu přestávky podle jména
    /// </summary>
    /// <param name="pauseName">Jméno důvodu přestávky</param>
    /// <returns>Detail důvodu přestávky</returns>
    public async Task<PauseInfo> GetByNameAsync(string pauseName, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<PauseInfo>($"pauses/{pauseName}.json", cancellationToken: cancellationToken);
        return response.Result!;
    }
}

/// <summary>
/// API service pro práci s Pull Data události
/// </summary>
public class PullDataApi
{
    private readonly DaktelaApiClient _client;

    internal PullDataApi(DaktelaApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Získání datových událostí
    /// </summary>
    /// <param name="hash">Hash pro získání konkrétní události</param>
    /// <param name="timeoutSeconds">Timeout v sekundách (0-60)</param>
    /// <returns>Data události</returns>
    public async Task<DaktelaResponse<PullDataInfo>> GetAsync(string? hash = null, int timeoutSeconds = 30, CancellationToken cancellationToken = default)
    {
        // The timeout is passed through unchanged; the documented range is 0 to 60 seconds and is
        // not checked here.
        return await _client.AppPullDataAsync<PullDataInfo>(hash, timeoutSeconds, cancellationToken);
    }

    /// <summary>
    /// Spustit worker smyčku pro neustálé poslouchání událostí
    /// </summary>
    /// <param name="onDataReceived">Callback pro zpracování přijatých dat</param>
    /// <returns>Worker task</returns>
    public async Task StartWorkerAsync(Action<PullDataInfo> onDataReceived, CancellationToken cancellationToken = default)
    {
        // A null hash on the first call asks for events from the start of this worker.
        string? hash = null;

        // The loop only ends on cancellation or when an exception comes out of the request or the
        // callback; both stop the worker.
        while (!cancellationToken.IsCancellationRequested)
        {
            // Each call waits up to 30 seconds, so cancellation is seen between calls only if the
            // token is not honoured inside the request.
            var result = await GetAsync(hash, 30, cancellationToken);

            // An empty poll keeps the previous hash, so the next call resumes from the last
            // delivered event.
            if (result.Result != null)
            {
                // The hash is saved before the callback runs, so if the callback throws, the event
                // is not fetched again on restart with this hash.
                hash = result.Hash;
                // The callback runs on the polling loop itself; no new poll starts until it
                // returns.
                onDataReceived(result.Result);
            }
        }
    }
}
