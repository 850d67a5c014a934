using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Helper za Daktela API.
/// </summary>
public class DaktelaHelper
{
    private readonly DaktelaApiClient _client;

    /// <summary>
    /// Inicializuje novou instanci třídy DaktelaHelper.
    /// </summary>
    /// <param name="client">Klient pro komunikaci s Daktela API.</param>
    public DaktelaHelper(DaktelaApiClient client)
    {
        // The client is required. A null argument fails here rather than on the first call.
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// Získá informace o aktuálně přihlášeném uživateli.
    /// </summary>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Informace o uživateli.</returns>
    public async Task<UserProfile?> GetCurrentUserAsync(CancellationToken cancellationToken = default)
    {
        // Whatever Result holds is returned, and it may be null.
        var response = await _client.WhoAmIAsync<UserProfile>(cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Přidá SIP zařízení.
    /// </summary>
    /// <param name="sipNumber">SIP číslo zařízení.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task AddSipDeviceAsync(string sipNumber, CancellationToken cancellationToken = default)
    {
        var request = new
        {
            action = "ADD_DEVICE",
            value = new { SIP = sipNumber }
        };
        
        // All session actions post to the same endpoint and differ only in the action name and its
        // value.
        await _client.PostAsync<object>("usersSession.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Odebere zařízení.
    /// </summary>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task RemoveDeviceAsync(CancellationToken cancellationToken = default)
    {
        var request = new
        {
            action = "REMOVE_DEVICE"
        };
        
        await _client.PostAsync<object>("usersSession.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Nastaví status na operátora (pauza).
    /// </summary>
    /// <param name="pauseId">ID důvodu pauzy.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task SetPauseAsync(string pauseId, CancellationToken cancellationToken = default)
    {
        // The pause is identified by the ID passed in as the value.
        var request = new
        {
            action = "SET_PAUSE",
            value = pauseId
        };
        
        await _client.PostAsync<object>("usersSession.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Vrátí status zpět na nečinný (ukončit pauzu).
    /// </summary>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task UnsetPauseAsync(CancellationToken cancellationToken = default)
    {
        var request = new
        {
            action = "UNSET_PAUSE"
        };
        
        await _client.PostAsync<object>("usersSession.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Získá dostupné fronty pro aktuálně přihlášeného uživatele.
    /// </summary>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam dostupných front.</returns>
    public async Task<List<QueueInfo>> GetAvailableQueuesAsync(CancellationToken cancellationToken = default)
    {
        // Nejprve získáme informace o aktuálně přihlášeném uživateli
        var currentUser = await GetCurrentUserAsync(cancellationToken);
        // With no agent name there is no profile to build the URL from, so no request is made and
        // an empty list is returned.
        if (string.IsNullOrWhiteSpace(currentUser?.IdAgent?.Name))
        {
            return new List<QueueInfo>();
        }

        // Použijeme jméno agenta pro získání front
        var response = await _client.GetAsync<List<QueueInfo>>(
            $"profiles/{currentUser.IdAgent.Name}/queues.json", 
            null, 
            true, 
            cancellationToken);
        
        // Filtrujeme pouze aktivní fronty s RData existujícím a Login vyplněným
        return response.Result?
            .Where(q => !q.Deactivated && q.RData?.Login != null && !string.IsNullOrEmpty(q.RData.Login))
            .ToList() ?? new List<QueueInfo>();
    }

    /// <summary>
    /// Přihlásí se do konkrétní fronty.
    /// </summary>
    /// <param name="queueName">Název fronty (field Name).</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task LoginToQueueAsync(string queueName, CancellationToken cancellationToken = default)
    {
        // The queue's Name field is sent here, not its Title.
        var request = new
        {
            action = "QUEUE_LOGIN",
            value = queueName
        };
        
        await _client.PostAsync<object>("usersSession.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Odhlásí se z konkrétní fronty.
    /// </summary>
    /// <param name="queueName">Název fronty (field Name).</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task LogoutFromQueueAsync(string queueName, CancellationToken cancellationToken = default)
    {
        var request = new
        {
            action = "QUEUE_LOGOUT",
            value = queueName
        };
        
        await _client.PostAsync<object>("usersSession.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Uzavře aktivitu.
    /// </summary>
    /// <param name="activityName">Název aktivity.</param>
    /// <param name="statuses">Pole stavů aktivity.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task CloseActivityAsync(string activityName, string[]? statuses = null, CancellationToken cancellationToken = default)
    {
        object request;
        
        // The statuses key is left out of the body entirely when the array is null or empty, so an
        // empty array is never sent.
        if (statuses != null && statuses.Length > 0)
        {
            request = new
            {
                action = "CLOSE",
                statuses = statuses
            };
        }
        else
        {
            request = new
            {
                action = "CLOSE"
            };
        }
        
        // Closing is sent as a PUT with an action body on the activity's own URL, not as a DELETE.
        await _client.PutAsync<object>($"activities/{activityName}.json", request, null, true, cancellationToken);
    }

    /// <summary>
    /// Získá seznam aktivních (neuzavřených) aktivit.
    /// </summary>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam aktivních aktivit.</returns>
    public async Task<List<ActivityInfo>> GetActiveActivitiesAsync(CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new DaktelaFilter
                {
                    // The flag is compared as the string "0", and no paging is set, so only the
                    // server's default page is returned.
                    Field = "closed",
                    Operator = "eq",
                    Value = "0"
                }
            }
        };
        
        var response = await _client.GetAsync<List<ActivityInfo>>("activities.json", queryParams, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Vytvoří nový kontakt v Daktela.
    /// </summary>
    /// <param name="fields">Slovník s poli kontaktu k vytvoření.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Informace o vytvořeném kontaktu.</returns>
    public async Task<ContactInfo?> CreateContactAsync(
        Dictionary<string, object?> fields,
        CancellationToken cancellationToken = default)
    {
        // The body is a new dictionary, so the caller's dictionary is not modified. A null fields
        // argument sends an empty object.
        var requestBody = new Dictionary<string, object?>();
        if (fields != null)
        {
            foreach (var kvp in fields)
            {
                requestBody[kvp.Key] = kvp.Value;
            }
        }
        
        var response = await _client.PostAsync<ContactInfo>("contacts.json", requestBody, null, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Vyhledá kontakty v Daktela podle textu.
    /// </summary>
    /// <param name="searchText">Text pro vyhledávání.</param>
    /// <param name="skip">Počet záznamů k přeskočení.</param>
    /// <param name="take">Počet záznamů k načtení.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam nalezených kontaktů.</returns>
    public async Task<List<ContactInfo>> SearchContactsAsync(
        string searchText,
        int? skip = null,
        int? take = null,
        CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Search = searchText
        };
        
        // Načte všechny kontakty ve stránkách po 100
        var allContacts = new List<ContactInfo>();
        int loaded = skip ?? 0;
        
        do
        {
            if (take.HasValue && allContacts.Count >= take.Value)
            {
                break;
            }
            
            // Skip follows the running count of loaded rows from the given offset, and each page
            // asks for 100, or fewer when take limits the rest. With Total 250, the pages are 100,
            // 100 and 50, and the loop stops once loaded reaches 250.
            queryParams.Skip = loaded;
            queryParams.Take = take.HasValue ? Math.Min(100, take.Value - allContacts.Count) : 100;
            
            var response = await _client.GetAsync<ResponseData<List<ContactInfo>>>("contacts.json", queryParams, true, cancellationToken);
            
            // An empty or missing Data list ends paging at once. This also stops the loop if the
            // server returns fewer rows than Total claims.
            if (response.Result.Data == null || response.Result.Data.Count == 0)
            {
                break;
            }
            
            loaded += response.Result.Data.Count;
            allContacts.AddRange(response.Result.Data);
            
            // Without a Total, only the first page of up to 100 rows is returned.
            if (response.Result.Total == null || loaded >= response.Result.Total)
            {
                break;
            }
            
        } while (true);
        
        return allContacts;
    }

    /// <summary>
    /// Aktualizuje existující kontakt.
    /// </summary>
    /// <param name="contactName">Název (ID) kontaktu k aktualizaci.</param>
    /// <param name="updateFields">Pole, která se mají aktualizovat.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task UpdateContactAsync(
        string contactName,
        Dictionary<string, object?> updateFields,
        CancellationToken cancellationToken = default)
    {
        // The dictionary is sent as it is, and only the keys it contains are part of the update.
        await _client.PutAsync<object>($"contacts/{contactName}.json", updateFields, null, true, cancellationToken);
    }

    /// <summary>
    /// Vytvoří nový account v Daktela.
    /// </summary>
    /// <param name="fields">Slovník s poli, která se mají nastavit. Custom fields se zadávají jako "customFields.nazev" (např. "customFields.ico").</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Informace o vytvořeném accountu.</returns>
    public async Task<AccountInfo?> CreateAccountAsync(
        Dictionary<string, object?> fields,
        CancellationToken cancellationToken = default)
    {
        // The same copy rule applies as for contacts. Custom field keys are passed through as
        // given, such as "customFields.ico".
        var requestBody = new Dictionary<string, object?>();
        if (fields != null)
        {
            foreach (var kvp in fields)
            {
                requestBody[kvp.Key] = kvp.Value;
            }
        }
        
        var response = await _client.PostAsync<AccountInfo>("accounts.json", requestBody, null, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Získá account podle jména.
    /// </summary>
    /// <param name="accountName">Název (ID) accountu.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Informace o accountu.</returns>
    public async Task<AccountInfo?> GetAccountAsync(string accountName, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<AccountInfo>($"accounts/{accountName}.json", null, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Vyhledá accounty v Daktela podle textu.
    /// </summary>
    /// <param name="searchText">Text pro vyhledávání.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam nalezených accountů.</returns>
    public async Task<List<AccountInfo>> SearchAccountsAsync(string searchText, CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Search = searchText
        };
        
        // Načte všechny accounty ve stránkách po 100
        var allAccounts = new List<AccountInfo>();
        int loaded = 0;
        
        do
        {
            // This uses the same paging as the contact search: skip by loaded count, 100 per page,
            // stop on an empty page or when Total is reached.
            queryParams.Skip = loaded;
            queryParams.Take = 100;
            
            var response = await _client.GetAsync<ResponseData<List<AccountInfo>>>("accounts.json", queryParams, true, cancellationToken);
            
            if (response.Result.Data == null || response.Result.Data.Count == 0)
            {
                break;
            }
            
            loaded += response.Result.Data.Count;
            allAccounts.AddRange(response.Result.Data);
            
            // A missing Total limits the result to the first 100 accounts.
            if (response.Result.Total == null || loaded >= response.Result.Total)
            {
                break;
            }
            
        } while (true);
        
        return allAccounts;
    }

    /// <summary>
    /// Získá seznam accountů podle filtru.
    /// </summary>
    /// <param name="queryParams">Parametry dotazu (filtr, řazení, stránkování). Pokud je null, vracejí se všechny accounty.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam accountů splňujících filtr.</returns>
    public async Task<List<AccountInfo>> GetAccountsAsync(DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<List<AccountInfo>>("accounts.json", queryParams, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Aktualizuje existující account.
    /// </summary>
    /// <param name="accountName">Název (ID) accountu k aktualizaci.</param>
    /// <param name="updateFields">Pole, která se mají aktualizovat.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task UpdateAccountAsync(
        string accountName,
        Dictionary<string, object?> updateFields,
        CancellationToken cancellationToken = default)
    {
        await _client.PutAsync<object>($"accounts/{accountName}.json", updateFields, null, true, cancellationToken);
    }

    /// <summary>
    /// Smaže account.
    /// </summary>
    /// <param name="accountName">Název (ID) accountu ke smazání.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task DeleteAccountAsync(string accountName, CancellationToken cancellationToken = default)
    {
        // Deletion is addressed by account name in the URL.
        await _client.DeleteAsync<object>($"accounts/{accountName}.json", null, true, cancellationToken);
    }

    /// <summary>
    /// Získá kontakty patřící k určitému accountu.
    /// </summary>
    /// <param name="accountName">Název (ID) accountu.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam kontaktů patřících k accountu.</returns>
    public async Task<List<ContactInfo>> GetAccountContactsAsync(string accountName, CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new DaktelaFilter
                {
                    // This is a single request with no paging, so only the first page the server
                    // returns comes back.
                    Field = "account",
                    Operator = "eq",
                    Value = accountName
                }
            }
        };
        
        var response = await _client.GetAsync<List<ContactInfo>>("contacts.json", queryParams, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Přiřadí kontakt k accountu.
    /// </summary>
    /// <param name="contactName">Název (ID) kontaktu.</param>
    /// <param name="accountName">Název (ID) accountu.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task AssignContactToAccountAsync(string contactName, string accountName, CancellationToken cancellationToken = default)
    {
        // Only the account field is sent, so other contact fields are not changed.
        var updateFields = new Dictionary<string, object?>
        {
            { "account", accountName }
        };
        
        await UpdateContactAsync(contactName, updateFields, cancellationToken);
    }

    /// <summary>
    /// Získá tikety patřící k accountu.
    /// </summary>
    /// <param name="accountName">Název (ID) accountu.</param>
    /// <param name="stage">Volitelný filtr pro stage tiketu.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam tiketů patřících k accountu.</returns>
    public async Task<List<TicketInfo>> GetAccountTicketsAsync(string accountName, string? stage = null, CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new DaktelaFilter
                {
                    Field = "account",
                    Operator = "eq",
                    Value = accountName
                }
            }
        };

        // The stage filter is added alongside the account filter. A blank or whitespace stage
        // leaves only the account filter.
        if (!string.IsNullOrWhiteSpace(stage))
        {
            queryParams.Filters.Add(new DaktelaFilter
            {
                Field = "stage",
                Operator = "eq",
                Value = stage
            });
        }
        
        var response = await _client.GetAsync<List<TicketInfo>>("tickets.json", queryParams, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Získá aktivity patřící k accountu.
    /// </summary>
    /// <param name="accountName">Název (ID) accountu.</param>
    /// <param name="from">Volitelné datum od.</param>
    /// <param name="to">Volitelné datum do.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam aktivit patřících k accountu.</returns>
    public async Task<List<ActivityInfo>> GetAccountActivitiesAsync(string accountName, DateTime? from = null, DateTime? to = null, CancellationToken cancellationToken = default)
    {
        var filters = new List<DaktelaFilter>
        {
            new DaktelaFilter
            {
                Field = "account",
                Operator = "eq",
                Value = accountName
            }
        };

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
            filters.Add(new DaktelaFilter
            {
                Field = "created",
                Operator = "lte",
                Value = to.Value.ToString("yyyy-MM-ddTHH:mm:ss")
            });
        }

        var queryParams = new DaktelaQueryParameters
        {
            Filters = filters,
            Sort = new List<DaktelaSort>
            {
                new DaktelaSort
                {
                    // Results are newest first.
                    Field = "created",
                    Direction = "desc"
                }
            }
        };
        
        var response = await _client.GetAsync<List<ActivityInfo>>("activities.json", queryParams, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Vytvoří nový tiket v Daktela.
    /// </summary>
    /// <param name="title">Název tiketu.</param>
    /// <param name="description">Popis tiketu (volitelné).</param>
    /// <param name="category">Kategorie tiketu (volitelné).</param>
    /// <param name="additionalFields">Další pole tiketu (volitelné).</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Informace o vytvořeném tiketu.</returns>
    public async Task<TicketInfo?> CreateTicketAsync(
        string title,
        string? description = null,
        string? category = null,
        Dictionary<string, object?>? additionalFields = null,
        CancellationToken cancellationToken = default)
    {
        // The title is always sent. Description and category are added only when they contain
        // non-whitespace text.
        var requestBody = new Dictionary<string, object?>
        {
            { "title", title }
        };

        if (!string.IsNullOrWhiteSpace(description))
        {
            requestBody["description"] = description;
        }

        if (!string.IsNullOrWhiteSpace(category))
        {
            requestBody["category"] = category;
        }

        // Přidání dalších polí
        if (additionalFields != null)
        {
            // Additional fields are applied last and overwrite any key already set. An entry named
            // "title" replaces the title argument.
            foreach (var kvp in additionalFields)
            {
                requestBody[kvp.Key] = kvp.Value;
            }
        }

        var response = await _client.PostAsync<TicketInfo>("tickets.json", requestBody, null, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Získá seznam tiketů podle stagu.
    /// </summary>
    /// <param name="stage">Stage tiketu (např. "OPEN").</param>
    /// <param name="take">Počet záznamů k načtení (volitelné).</param>
    /// <param name="skip">Počet záznamů k přeskočení (volitelné).</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam tiketů odpovídajících stagu.</returns>
    public async Task<List<TicketInfo>> GetTicketsByStageAsync(
        string stage,
        int? take = null,
        int? skip = null,
        CancellationToken cancellationToken = default)
    {
        var queryParams = new DaktelaQueryParameters
        {
            Filters = new List<DaktelaFilter>
            {
                new DaktelaFilter
                {
                    Field = "stage",
                    Operator = "eq",
                    Value = stage
                }
            },
            Sort = new List<DaktelaSort>
            {
                new DaktelaSort
                {
                    Field = "created",
                    Direction = "desc"
                }
            }
        };

        // Take and Skip are set only when given; otherwise the server's default paging applies.
        if (take.HasValue)
        {
            queryParams.Take = take.Value;
        }

        if (skip.HasValue)
        {
            queryParams.Skip = skip.Value;
        }

        var response = await _client.GetAsync<List<TicketInfo>>("tickets.json", queryParams, true, cancellationToken);
        return response.Result;
    }

    /// <summary>
    /// Uzavře tiket podle jeho jména.
    /// </summary>
    /// <param name="ticketName">Jméno tiketu (ID).</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task CloseTicketAsync(string ticketName, CancellationToken cancellationToken = default)
    {
        var closeRequest = new
        {
            action = "CLOSE"
        };

        await _client.PutAsync<object>($"tickets/{ticketName}.json", closeRequest, null, true, cancellationToken);
    }

    /// <summary>
    /// Spustí pull data worker pro real-time updates.
    /// </summary>
    /// <param name="onDataReceived">Callback pro zpracování přijatých dat.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    public async Task StartPullDataWorkerAsync(Action<PullDataInfo> onDataReceived, CancellationToken cancellationToken = default)
    {
        string? hash = null;
        
        while (!cancellationToken.IsCancellationRequested)
        {
            // Each pass waits on the pull call, and the loop ends only when cancellation is
            // requested between passes. The hash is replaced only when a result arrives, so after
            // an empty answer the next call sends the same hash again. The second argument is
            // always passed as 30.
            var response = await _client.AppPullDataAsync<PullDataInfo>(hash, 30, cancellationToken);
            
            if (response.Result != null)
            {
                hash = response.Hash;
                // The callback runs on the worker's own await chain. An exception thrown from it
                // ends the loop and faults the returned task, and a slow callback delays the next
                // pull.
                onDataReceived(response.Result);
            }
        }
    }

    /// <summary>
    /// Získá celkový počet záznamů pro daný endpoint.
    /// </summary>
    /// <param name="endpoint">API endpoint (např. "contacts", "tickets").</param>
    /// <param name="queryParams">Parametry dotazu.</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Celkový počet záznamů.</returns>
    public async Task<int> GetTotalCountAsync(string endpoint, DaktelaQueryParameters? queryParams = null, CancellationToken cancellationToken = default)
    {
        var response = await _client.GetAsync<List<object>>(endpoint, queryParams, true, cancellationToken);
        // A missing Total is reported as 0. The returned records are read only for their count
        // metadata.
        return response.Total ?? 0;
    }

    /// <summary>
    /// Načte všechny záznamy pro daný endpoint postupně, dokud nenajde všechny záznamy.
    /// </summary>
    /// <typeparam name="T">Typ záznamu.</typeparam>
    /// <param name="endpoint">API endpoint (např. "contacts", "tickets").</param>
    /// <param name="baseQueryParams">Základní parametry dotazu (skip a take budou upraveny).</param>
    /// <param name="pageSize">Velikost stránky (výchozí 100).</param>
    /// <param name="cancellationToken">Token pro zrušení operace.</param>
    /// <returns>Seznam všech záznamů.</returns>
    public async Task<List<T>> GetAllRecordsAsync<T>(string endpoint, DaktelaQueryParameters? baseQueryParams = null, int pageSize = 100, CancellationToken cancellationToken = default)
    {
        var allRecords = new List<T>();
        int skip = 0;
        
        while (true)
        {
            // Cancellation is checked only before each page, and the records already collected are
            // returned rather than an exception being thrown. A token cancelled during a request
            // is handled by the client call.
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }
            
            // When a caller supplies baseQueryParams, that same instance is reused for every page.
            // Its Take and Skip are overwritten, so after the call it still holds the last page's
            // values. A fresh object is created only when none is passed.
            var queryParams = baseQueryParams ?? new DaktelaQueryParameters();
            queryParams.Take = pageSize;
            queryParams.Skip = skip;
            
            var response = await _client.GetAsync<List<T>>(endpoint, queryParams, true, cancellationToken);
            
            if (response.Result != null && response.Result.Count > 0)
            {
                allRecords.AddRange(response.Result);
                // Skip advances by the number of records actually returned, not by pageSize. This
                // keeps offsets right if the server returns fewer records than asked.
                skip += response.Result.Count;
                
                // Pokud počet načtených záznamů neodpovídá page size, je to poslední stránka
                if (response.Result.Count != pageSize)
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }
        
        return allRecords;
    }
}

/// <summary>
/// Informace o frontě.
/// </summary>
public class QueueInfo
{
    public string? Name { get; set; }
    public string? Title { get; set; }
    public bool Deactivated { get; set; }
    /// <summary>
    /// Queues without RData are dropped by the available-queues filter.
    /// </summary>
    public QueueRDataInfo? RData { get; set; }
}

/// <summary>
/// Informace o datech fronty (RData).
/// </summary>
public class QueueRDataInfo
{
    public string? Login { get; set; }
}

/// <summary>
/// Informace o kontaktu.
/// </summary>
public class ContactInfo
{
    public string? Title { get; set; }
    public string? Name { get; set; }
    public string? Firstname { get; set; }
    public string? Lastname { get; set; }
    /// <summary>
    /// This is read from the first entry of the custom field list and is not serialized. It is null
    /// when the list is missing or empty.
    /// </summary>
    [JsonIgnore] public string? Email => CustomFields?.Email?.FirstOrDefault();
    [JsonIgnore] public string? Number => CustomFields?.Number?.FirstOrDefault();
    public AccountInfo? Account { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? Edited { get; set; }

    public CustomFields? CustomFields { get; set; }
}

/// <summary>
/// Informace o accountu.
/// </summary>
public class AccountInfo
{
    public string? Name { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// These shortcuts also read the first entry of each custom field list. They are ignored by the
    /// serializer, so setting values must go through CustomFields.
    /// </summary>
    [JsonIgnore] public string? Email => CustomFields?.Email?.FirstOrDefault();
    [JsonIgnore] public string? Number => CustomFields?.Number?.FirstOrDefault();
    [JsonIgnore] public string? Ulice => CustomFields?.Ulice?.FirstOrDefault();
    [JsonIgnore] public string? Mesto => CustomFields?.Mesto?.FirstOrDefault();
    [JsonIgnore] public string? Psc => CustomFields?.Psc?.FirstOrDefault();
    [JsonIgnore] public string? Ico => CustomFields?.Ico?.FirstOrDefault();
    [JsonIgnore] public string? Dic => CustomFields?.Dic?.FirstOrDefault();
    public string? Description { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? Edited { get; set; }

    public CustomFields? CustomFields { get; set; }
}


/// <summary>
/// Informace o custom fields.
/// </summary>
public class CustomFields
{
    /// <summary>
    /// Every custom field arrives as a list of strings, even when it holds a single value.
    /// </summary>
    public List<string>? Psc { get; set; }
    public List<string>? Mesto { get; set; }
    public List<string>? Ulice { get; set; }
    public List<string>? Email { get; set; }
    public List<string>? Number { get; set; }
    public List<string>? Note { get; set; }
    public List<string>? Ico { get; set; }
    public List<string>? Dic { get; set; }
    public List<string>? Ulice_2 { get; set; }
}

/// <summary>
/// Informace o tiketu.
/// </summary>
public class TicketInfo
{
    public string? Name { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? Category { get; set; }
    public string? Stage { get; set; }
    public string? Priority { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? Edited { get; set; }
    public DateTime? Closed { get; set; }
}

/// <summary>
/// Informace o aktivitě.
/// </summary>
public class ActivityInfo
{
    public string? Name { get; set; }
    public string? Type { get; set; }
    public string? Status { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? Closed { get; set; }
    public List<string>? Statuses { get; set; }
}

/// <summary>
/// Informace o pull data worker.
/// </summary>
public class PullDataInfo
{
    public ExtensionInfo? Extension { get; set; }
    public List<ActivityInfo>? Activities { get; set; }
    public List<QueueInfo>? Queues { get; set; }
}

/// <summary>
/// Informace o extension.
/// </summary>
public class ExtensionInfo
{
    public string? State { get; set; }
    public string? ExtenStatus { get; set; }
    /// <summary>
    /// This is typed as object, so the pause ID is kept in whatever shape the deserializer
    /// produces.
    /// </summary>
    public object? IdPause { get; set; }
    public DateTime? OnPause { get; set; }
}
