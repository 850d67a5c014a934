/*
 * Collects every certificate from all local X509 stores, picks one by serial number as the TLS
 * client certificate, and calls the bank API through SandboxClient with it. After fetching the
 * caller's public IP it pages through all accounts, then pages through the first account's
 * transaction list in CZK for a fixed one-day range. Any exception from these steps is written to
 * the console and swallowed, so callers get a completed task either way.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using Alvilia.Komunikace.Core.Raiffeisenbank;

namespace Alvilia.Komunikace;

public static class BankaRB
{
    private static List<X509Certificate2> GetAllCertificates()
    {
        var result = new List<X509Certificate2>();

        // Visits every StoreLocation and StoreName pair, so the result may hold the same
        // certificate more than once when it sits in several stores.
        foreach (StoreLocation storeLocation in Enum.GetValues(typeof(StoreLocation)))
        {
            foreach (StoreName storeName in Enum.GetValues(typeof(StoreName)))
            {
                var store = new X509Store(storeName, storeLocation);
                store.Open(OpenFlags.ReadOnly);

                foreach (var cert in store.Certificates)
                {
                    result.Add(cert);
                }
            }
        }
        return result;
    }

    public static async Task GetTransactions()
    {
        try
        {
            using var handler = new HttpClientHandler();
            // SerialNumber is an upper-case hex string, so the literal is upper-cased before the
            // match.
            var cert = GetAllCertificates().FirstOrDefault(x => x.SerialNumber == "3cf6d436".ToUpper());
            handler.ClientCertificates.Add(cert!);
            using var httpClient = new HttpClient(handler) { BaseAddress = new Uri("https://api.rb.cz") };
            var publicIp = await httpClient.GetStringAsync("https://api.ipify.org");
            var client = new SandboxClient(httpClient);
            var requestId = Guid.NewGuid().ToString();
            var clientId = "YOUR_CLIENT_ID";
            int page = 1;
            var accounts = new List<Accounts>();
            Response5? result = null;
            // Pages start at 1 with size 15 and stop when Last is true or absent, so a response
            // without Last ends after one page.
            do
            {
                result = await client.GetAccountsAsync(
                    clientId,
                    requestId,
                    publicIp,
                    page, 15
                );
                accounts.AddRange(result.Accounts);
                page++;
            }
            while (result.Last.HasValue && !result.Last.Value);
            page = 1;
            var transactions = new List<Transactions>();
            Response2 result2 = null;
            do
            {
                // First throws when no account came back, and the catch below reports it.
                result2 = await client.GetTransactionListAsync(
                    clientId,
                    requestId,
                    publicIp,
                    accounts.First().AccountNumber,
                    "CZK",
                    DateTimeOffset.Parse("2024-10-14"),
                    DateTimeOffset.Parse("2024-10-14"),
                    page
                );
                transactions.AddRange(result2.Transactions);
                page++;
            }
            while (result2.LastPage.HasValue && !result2.LastPage.Value);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
