/*
 * Talks to the Fakturoid invoicing API. The DTO classes mirror its JSON bodies through
 * JsonProperty names, and FakturoidApi fetches the user's account slugs, single invoices, paged
 * invoice lists and attachment streams. Each fetch method gets a bearer token lazily through
 * GetAccessToken and keeps it in the shared _accessToken field, so callers need not request a
 * token first. On a 401 the token is cleared and the request is retried once with a fresh token.
 * Other error statuses throw from EnsureSuccessStatusCode. One HttpClient lives as long as the
 * instance and is released by Dispose.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Alvilia.Komunikace
{
    /// <summary>
    /// Deserialization target for one invoice object. Newtonsoft maps each snake_case key through
    /// its JsonProperty attribute, so renaming a C# property is harmless but changing an attribute
    /// string breaks the mapping. Keys missing from the JSON leave nullable members null and the
    /// non-nullable Id and SubjectId at 0.
    /// </summary>
    public class FakturoidInvoiceDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("custom_id")]
        public string CustomId { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("proforma_followup_document")]
        public string ProformaFollowupDocument { get; set; }

        /// <summary>
        /// Null when the key is absent or null, not an empty list, so check it before enumerating.
        /// </summary>
        [JsonProperty("tax_document_ids")]
        public List<int> TaxDocumentIds { get; set; }

        [JsonProperty("correction_id")]
        public int? CorrectionId { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("number_format_id")]
        public int? NumberFormatId { get; set; }

        [JsonProperty("variable_symbol")]
        public string VariableSymbol { get; set; }

        [JsonProperty("your_name")]
        public string YourName { get; set; }

        [JsonProperty("your_street")]
        public string YourStreet { get; set; }

        [JsonProperty("your_city")]
        public string YourCity { get; set; }

        [JsonProperty("your_zip")]
        public string YourZip { get; set; }

        [JsonProperty("your_country")]
        public string YourCountry { get; set; }

        [JsonProperty("your_registration_no")]
        public string YourRegistrationNo { get; set; }

        [JsonProperty("your_vat_no")]
        public string YourVatNo { get; set; }

        [JsonProperty("your_local_vat_no")]
        public string YourLocalVatNo { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("client_street")]
        public string ClientStreet { get; set; }

        [JsonProperty("client_city")]
        public string ClientCity { get; set; }

        [JsonProperty("client_zip")]
        public string ClientZip { get; set; }

        [JsonProperty("client_country")]
        public string ClientCountry { get; set; }

        [JsonProperty("client_has_delivery_address")]
        public bool? ClientHasDeliveryAddress { get; set; }

        [JsonProperty("client_delivery_name")]
        public string ClientDeliveryName { get; set; }

        [JsonProperty("client_delivery_street")]
        public string ClientDeliveryStreet { get; set; }

        [JsonProperty("client_delivery_city")]
        public string ClientDeliveryCity { get; set; }

        [JsonProperty("client_delivery_zip")]
        public string ClientDeliveryZip { get; set; }

        [JsonProperty("client_delivery_country")]
        public string ClientDeliveryCountry { get; set; }

        [JsonProperty("client_registration_no")]
        public string ClientRegistrationNo { get; set; }

        [JsonProperty("client_vat_no")]
        public string ClientVatNo { get; set; }

        [JsonProperty("client_local_vat_no")]
        public string ClientLocalVatNo { get; set; }

        [JsonProperty("subject_id")]
        public int SubjectId { get; set; }

        [JsonProperty("subject_custom_id")]
        public string SubjectCustomId { get; set; }

        [JsonProperty("generator_id")]
        public int? GeneratorId { get; set; }

        [JsonProperty("related_id")]
        public int? RelatedId { get; set; }

        [JsonProperty("paypal")]
        public bool? Paypal { get; set; }

        [JsonProperty("gopay")]
        public bool? Gopay { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("status")]
        public InvoiceStatus? Status { get; set; }

        [JsonProperty("order_number")]
        public string OrderNumber { get; set; }

        /// <summary>
        /// A JSON null stays null here rather than becoming DateTime.MinValue, because every date
        /// member is nullable.
        /// </summary>
        [JsonProperty("issued_on")]
        public DateTime? IssuedOn { get; set; }

        [JsonProperty("taxable_fulfillment_due")]
        public DateTime? TaxableFulfillmentDue { get; set; }

        [JsonProperty("due")]
        public int? Due { get; set; }

        [JsonProperty("due_on")]
        public DateTime? DueOn { get; set; }

        [JsonProperty("sent_at")]
        public DateTime? SentAt { get; set; }

        [JsonProperty("paid_on")]
        public DateTime? PaidOn { get; set; }

        [JsonProperty("reminder_sent_at")]
        public DateTime? ReminderSentAt { get; set; }

        [JsonProperty("cancelled_at")]
        public DateTime? CancelledAt { get; set; }

        [JsonProperty("uncollectible_at")]
        public DateTime? UncollectibleAt { get; set; }

        [JsonProperty("locked_at")]
        public DateTime? LockedAt { get; set; }

        [JsonProperty("webinvoice_seen_on")]
        public DateTime? WebinvoiceSeenOn { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("footer_note")]
        public string FooterNote { get; set; }

        [JsonProperty("private_note")]
        public string PrivateNote { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }

        [JsonProperty("bank_account_id")]
        public int? BankAccountId { get; set; }

        [JsonProperty("bank_account")]
        public string BankAccount { get; set; }

        [JsonProperty("iban")]
        public string Iban { get; set; }

        [JsonProperty("swift_bic")]
        public string SwiftBic { get; set; }

        [JsonProperty("iban_visibility")]
        public string IbanVisibility { get; set; }

        [JsonProperty("show_already_paid_note_in_pdf")]
        public bool? ShowAlreadyPaidNoteInPdf { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }

        [JsonProperty("custom_payment_method")]
        public string CustomPaymentMethod { get; set; }

        [JsonProperty("hide_bank_account")]
        public bool? HideBankAccount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Money and rate values use decimal so a JSON number such as 1210.50 parses without binary
        /// rounding.
        /// </summary>
        [JsonProperty("exchange_rate")]
        public decimal? ExchangeRate { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("transferred_tax_liability")]
        public bool? TransferredTaxLiability { get; set; }

        [JsonProperty("supply_code")]
        public string SupplyCode { get; set; }

        [JsonProperty("oss")]
        public string Oss { get; set; }

        [JsonProperty("vat_price_mode")]
        public string VatPriceMode { get; set; }

        [JsonProperty("round_total")]
        public bool? RoundTotal { get; set; }

        [JsonProperty("subtotal")]
        public decimal? Subtotal { get; set; }

        [JsonProperty("total")]
        public decimal? Total { get; set; }

        [JsonProperty("native_subtotal")]
        public decimal? NativeSubtotal { get; set; }

        [JsonProperty("native_total")]
        public decimal? NativeTotal { get; set; }

        [JsonProperty("remaining_amount")]
        public decimal? RemainingAmount { get; set; }

        [JsonProperty("remaining_native_amount")]
        public decimal? RemainingNativeAmount { get; set; }

        /// <summary>
        /// Untyped lists: Newtonsoft fills them with JObject instances, so any use needs manual
        /// conversion.
        /// </summary>
        [JsonProperty("eet_records")]
        public List<object> EetRecords { get; set; }

        [JsonProperty("lines")]
        public List<FakturoidInvoiceLineDto> Lines { get; set; }

        [JsonProperty("vat_rates_summary")]
        public List<object> VatRatesSummary { get; set; }

        [JsonProperty("paid_advances")]
        public List<object> PaidAdvances { get; set; }

        [JsonProperty("payments")]
        public List<object> Payments { get; set; }

        [JsonProperty("attachments")]
        public List<FakturoidAttachmentDto> Attachments { get; set; }

        [JsonProperty("html_url")]
        public string HtmlUrl { get; set; }

        [JsonProperty("public_html_url")]
        public string PublicHtmlUrl { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("pdf_url")]
        public string PdfUrl { get; set; }

        [JsonProperty("subject_url")]
        public string SubjectUrl { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// One invoice line. Unlike the invoice members, its numeric fields are non-nullable: a missing
    /// key leaves 0, while an explicit JSON null in one of them makes deserialization throw.
    /// </summary>
    public class FakturoidInvoiceLineDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("quantity")]
        public decimal Quantity { get; set; }

        [JsonProperty("unit_name")]
        public string UnitName { get; set; }

        [JsonProperty("unit_price")]
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// Declared as double, so a fractional rate in the JSON fits and compares with the VAT groups' rates.
        /// </summary>
        [JsonProperty("vat_rate")]
        public double VatRate { get; set; }

        [JsonProperty("unit_price_without_vat")]
        public decimal UnitPriceWithoutVat { get; set; }

        [JsonProperty("unit_price_with_vat")]
        public decimal UnitPriceWithVat { get; set; }

        [JsonProperty("total_price_without_vat")]
        public decimal TotalPriceWithoutVat { get; set; }

        [JsonProperty("total_vat")]
        public decimal TotalVat { get; set; }

        [JsonProperty("native_total_price_without_vat")]
        public decimal NativeTotalPriceWithoutVat { get; set; }

        [JsonProperty("native_total_vat")]
        public decimal NativeTotalVat { get; set; }

        [JsonProperty("inventory_item_id")]
        public int? InventoryItemId { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        /// <summary>
        /// Untyped, so a JSON object arrives as a JObject and a JSON null as null.
        /// </summary>
        [JsonProperty("inventory")]
        public object Inventory { get; set; }
    }


    /// <summary>
    /// GetAccessToken reads only AccessToken. ExpiresIn is not used to refresh early, so an expired
    /// token is found only through a 401.
    /// </summary>
    public class FakturoidTokenResponseDto
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// Body of the user endpoint. GetAccounts reads only Accounts, projecting each entry to its
    /// Slug.
    /// </summary>
    public class FakturoidUserDto
    {
        [JsonProperty("id")]  public int                   Id { get; set; }
        [JsonProperty("full_name")] public string           FullName { get; set; }
        [JsonProperty("email")] public string               Email { get; set; }
        [JsonProperty("avatar_url")] public string             AvatarUrl { get; set; }
        [JsonProperty("default_account")] public string         DefaultAccount { get; set; }
        [JsonProperty("accounts")] public List<FakturoidAccountDto> Accounts { get; set; }
    }


    public class FakturoidApi : IDisposable
    {
        private string _clientId;
        private string _clientSecret;
        /// <summary>
        /// Bearer token shared by every request method. A null or empty value makes the next call
        /// run GetAccessToken first, and any 401 resets it to null.
        /// </summary>
        private string _accessToken;
        private HttpClient _httpClient;
        private string _baseAddress = "https://app.fakturoid.cz";
        /// <summary>
        /// Only stores the credentials and creates the client. No request is sent until the first
        /// API call.
        /// </summary>
        public FakturoidApi(string clientId, string clientSecret)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// After this, any further call fails because the shared HttpClient is disposed.
        /// </summary>
        public void Dispose()
        {
            _httpClient.Dispose();
        }

        /// <summary>
        /// Client-credentials grant: posts a JSON body with the id and secret sent as HTTP Basic
        /// authentication, then stores the returned token. A non-success status throws
        /// HttpRequestException before _accessToken is touched, so the old value stays.
        /// </summary>
        public async Task GetAccessToken()
        {
            var req = new HttpRequestMessage(HttpMethod.Post, _baseAddress + "/api/v3/oauth/token");
            // Authorization header: Basic base64(clientId:clientSecret)
            req.Content = new StringContent("{ \"grant_type\" : \"client_credentials\" }");
            req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            req.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_clientId}:{_clientSecret}")));
            // Each request sets the same User-Agent and Accept headers on its own message instead
            // of on the shared client's defaults.
            req.Headers.Add("User-Agent", "torravio erp");
            req.Headers.Add("Accept", "application/json");
            var response = await _httpClient.SendAsync(req);
            response.EnsureSuccessStatusCode();
            FakturoidTokenResponseDto token = JsonConvert.DeserializeObject<FakturoidTokenResponseDto>(await response.Content.ReadAsStringAsync());
            _accessToken = token.AccessToken;
        }


        /// <summary>
        /// Two passes: a 401 on the first clears the stale token so the second pass fetches a new
        /// one. If the second pass also gets 401, the loop ends and the method returns null instead
        /// of throwing.
        /// </summary>
        public async Task<List<string>> GetAccounts()
        {
            for (int i = 0; i < 2; i++)
            {
                // Also true after a 401 on the previous pass, which is what turns the second pass
                // into a retry with a fresh token.
                if (String.IsNullOrEmpty(_accessToken))
                    await GetAccessToken();

                var req = new HttpRequestMessage(HttpMethod.Get, _baseAddress + "/api/v3/user.json");
                req.Headers.Add("Authorization", "Bearer " + _accessToken);
                req.Headers.Add("User-Agent", "torravio erp");
                req.Headers.Add("Accept", "application/json");
                var response = await _httpClient.SendAsync(req);
                // Only 401 leads to a retry. Every other failure status reaches
                // EnsureSuccessStatusCode and throws at once.
                if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    _accessToken = null;
                    continue;
                }
                else
                {
                    response.EnsureSuccessStatusCode();
                    // A null Accounts list here would throw ArgumentNullException from Select.
                    return JsonConvert.DeserializeObject<FakturoidUserDto>(await response.Content.ReadAsStringAsync()).Accounts.Select(x => x.Slug).ToList(); 
                }
            }
            return default;
        }

        /// <summary>
        /// Same two-pass retry as GetAccounts. A 404 or other error throws from
        /// EnsureSuccessStatusCode, and two 401s in a row return null.
        /// </summary>
        public async Task<FakturoidInvoiceDto> GetInvoice(string accountName, long invoiceId)
        {
            for (int i = 0; i < 2; i++)
            {
                if (String.IsNullOrEmpty(_accessToken))
                    await GetAccessToken();

                var req = new HttpRequestMessage(HttpMethod.Get, $"{_baseAddress}/api/v3/accounts/{accountName}/invoices/{invoiceId}.json");
                req.Headers.Add("Authorization", "Bearer " + _accessToken);
                req.Headers.Add("User-Agent", "torravio erp");
                req.Headers.Add("Accept", "application/json");
                var response = await _httpClient.SendAsync(req);
                
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    _accessToken = null;
                    continue;
                }
                else
                {
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<FakturoidInvoiceDto>(await response.Content.ReadAsStringAsync());
                }
            }
            return default;
        }

        /// <summary>
        /// Gathers every invoice updated since odData by requesting pages 1, 2, 3 and so on until a
        /// page comes back empty or null, then returns the accumulated list. Example: pages of 40,
        /// 40 and 12 invoices followed by an empty page give 92 invoices after four requests.
        /// </summary>
        public async Task<IEnumerable<FakturoidInvoiceDto>> Getinvoices(string accountName, DateTime odData)
        {
            List<FakturoidInvoiceDto> allInvoices = new List<FakturoidInvoiceDto>();
            int page = 1;

            while (true)
            {
                // The retry loop is per page, so a token that expires midway costs only that page
                // one extra request. If both passes get 401, the for loop exits without break
                // and the listing stops with an exception.
                for (int i = 0; i < 2; i++)
                {
                    if (String.IsNullOrEmpty(_accessToken))
                        await GetAccessToken();

                    // The format drops seconds, so an odData of 14:30:59 filters from 14:30. The
                    // page number comes from the outer loop and is not reset between retry passes.
                    var req = new HttpRequestMessage(HttpMethod.Get, $"{_baseAddress}/api/v3/accounts/{accountName}/invoices.json?updated_since={odData:yyyy-MM-dd HH:mm}&page={page}");
                    req.Headers.Add("Authorization", "Bearer " + _accessToken);
                    req.Headers.Add("User-Agent", "torravio erp");
                    req.Headers.Add("Accept", "application/json");

                    var response = await _httpClient.SendAsync(req);
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        _accessToken = null;
                        continue;
                    }

                    response.EnsureSuccessStatusCode();

                    var pageResult = JsonConvert.DeserializeObject<List<FakturoidInvoiceDto>>(await response.Content.ReadAsStringAsync());
                    // The empty page is the only end signal, so the loop needs no total count from
                    // the server.
                    if (pageResult == null || pageResult.Count == 0)
                        return allInvoices;

                    allInvoices.AddRange(pageResult);

                    break; // úspěch → další stránka
                }

                // The token can be empty here only when both passes got 401, because a successful
                // pass breaks while the token is still set.
                if (String.IsNullOrEmpty(_accessToken))
                    throw new HttpRequestException("Unauthorized");
                
                page++;
            }
        }

        /// <summary>
        /// Builds the attachment download URL from the account and the two ids and hands it to the
        /// URL overload.
        /// </summary>
        public async Task<Stream> GetInvoicePdf(string accountName, long invoiceId, long attachmentId)
        {
            return await GetInvoicePdf($"{_baseAddress}/api/v3/accounts/{accountName}/invoices/{invoiceId}/attachments/{attachmentId}/download");
        }

        /// <summary>
        /// Downloads an absolute URL with the bearer token and the same two-pass 401 retry,
        /// returning null after two 401s. No Accept header is set, so the server chooses the
        /// content type. The caller owns the returned stream.
        /// </summary>
        public async Task<Stream> GetInvoicePdf(string url)
        {
            for (int i = 0; i < 2; i++)
            {
                if (String.IsNullOrEmpty(_accessToken))
                    await GetAccessToken();

                var req = new HttpRequestMessage(HttpMethod.Get, url);
                req.Headers.Add("Authorization", "Bearer " + _accessToken);
                req.Headers.Add("User-Agent", "torravio erp");
                var response = await _httpClient.SendAsync(req);
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    _accessToken = null;
                    continue;
                }
                response.EnsureSuccessStatusCode();
                // SendAsync buffers the whole body by default, so the full file is already in
                // memory when this stream is returned.
                return await response.Content.ReadAsStreamAsync();
            }
            return default;
        }
    }
}
