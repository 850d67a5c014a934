/*
 * Defines one order model that does not depend on the source shop, plus a static converter that
 * maps FastCentrik, Shoptet and Upgates orders into it through three overloads of the extension
 * method ToUnifiedOrderModel. Each overload returns null for a null order. It fills the scalar
 * fields in one object initializer, then builds the customer, address, shipping, payment and item
 * parts only when the matching source part is present. Shoptet delivers prices as strings and
 * carries shipping and payment as typed order items, so its overload parses text and searches the
 * items. Upgates gives gross prices with a VAT rate, so its overload derives net prices and can
 * sum the total weight from the products. Private helpers turn strings into decimals and dates,
 * returning null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using shoptet = Alvilia.Komunikace.Core.ShoptetAPI;
using fastcentrik = Alvilia.Komunikace.Core.FastCentrik.Model;
using System.Globalization;
using Upgates = Alvilia.Komunikace.Core.UpgatesEshopAPI;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Univerzální model pro objednávku (sjednocuje Shoptet i FastCentrik)
    /// </summary>
    public class UnifiedOrderModel
    {
        /// <summary>
        /// Zdroj (FastCentrik, Shoptet)
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Číslo objednávky
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// Externí číslo objednávky
        /// </summary>
        public string ExternalOrderNumber { get; set; }

        /// <summary>
        /// Datum vytvoření
        /// </summary>
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// Datum poslední změny
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Stav objednávky (název)
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// ID stavu objednávky
        /// </summary>
        public uint? StatusId { get; set; }

        /// <summary>
        /// Celková cena včetně DPH
        /// </summary>
        public decimal? TotalPriceWithVat { get; set; }

        /// <summary>
        /// Celková cena bez DPH
        /// </summary>
        public decimal? TotalPriceWithoutVat { get; set; }

        /// <summary>
        /// Kód měny
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Kurz měny
        /// </summary>
        public decimal? CurrencyRate { get; set; }

        /// <summary>
        /// Kód jazyka
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Variabilní symbol
        /// </summary>
        public string VariableSymbol { get; set; }

        /// <summary>
        /// Zaplaceno
        /// </summary>
        public bool IsPaid { get; set; }

        /// <summary>
        /// Datum zaplacení
        /// </summary>
        public DateTime? PaidDate { get; set; }

        /// <summary>
        /// Hmotnost celkem (kg)
        /// </summary>
        public double? TotalWeight { get; set; }

        /// <summary>
        /// Poznámka zákazníka
        /// </summary>
        public string CustomerNote { get; set; }

        /// <summary>
        /// Interní poznámka
        /// </summary>
        public string InternalNote { get; set; }

        /// <summary>
        /// Datum doručení
        /// </summary>
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Doručit jen kompletní
        /// </summary>
        public bool DeliveryOnlyComplete { get; set; }

        /// <summary>
        /// URL adresa v administraci
        /// </summary>
        public string AdminUrl { get; set; }

        /// <summary>
        /// Originál (odkud je objednávka)
        /// </summary>
        public string Origin { get; set; }

        /// <summary>
        /// Je storno
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// Blokována (vyžaduje kontrolu)
        /// </summary>
        public bool IsBlocked { get; set; }

        /// <summary>
        /// Procentuální sleva celé objednávky
        /// </summary>
        public decimal? DiscountPercent { get; set; }

        /// <summary>
        /// Zákazník
        /// </summary>
        public UnifiedCustomer Customer { get; set; }

        /// <summary>
        /// Fakturační adresa
        /// </summary>
        public UnifiedAddress InvoiceAddress { get; set; }

        /// <summary>
        /// Doručovací adresa
        /// </summary>
        public UnifiedAddress DeliveryAddress { get; set; }

        /// <summary>
        /// Doprava
        /// </summary>
        public UnifiedShipping Shipping { get; set; }

        /// <summary>
        /// Platba
        /// </summary>
        public UnifiedPayment Payment { get; set; }

        /// <summary>
        /// Položky objednávky
        /// </summary>
        public List<UnifiedOrderItem> Items { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UnifiedOrderModel()
        {
            // Items starts as an empty list so callers can enumerate it without a null check. The
            // converters replace it only when the source has an item collection, so an order
            // without items keeps this empty list rather than null.
            Items = new List<UnifiedOrderItem>();
        }
    }

    /// <summary>
    /// Zákazník
    /// </summary>
    public class UnifiedCustomer
    {
        /// <summary>
        /// Kód zákazníka
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// ID zákazníka (Upgates)
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// E-mail
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Telefon
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Jméno
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Příjmení
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// IP adresa (Shoptet)
        /// </summary>
        public string IpAddress { get; set; }
    }

    /// <summary>
    /// Adresa
    /// </summary>
    public class UnifiedAddress
    {
        /// <summary>
        /// Jméno a příjmení nebo Název firmy
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Jméno
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Příjmení
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Název firmy
        /// </summary>
        public string Company { get; set; }
        
        /// <summary>
        /// Je firma
        /// </summary>
        public bool IsCompany { get; set; }

        /// <summary>
        /// Ulice
        /// </summary>
        public string Street { get; set; }

        /// <summary>
        /// Číslo popisné
        /// </summary>
        public string HouseNumber { get; set; }

        /// <summary>
        /// Město
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// PSČ
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// Stát
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Kód země
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// IČO
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// DIČ
        /// </summary>
        public string VatId { get; set; }
    }

    /// <summary>
    /// Doprava
    /// </summary>
    public class UnifiedShipping
    {
        /// <summary>
        /// Kód dopravy
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Název dopravy
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Cena s DPH
        /// </summary>
        public decimal? PriceWithVat { get; set; }

        /// <summary>
        /// Cena bez DPH
        /// </summary>
        public decimal? PriceWithoutVat { get; set; }

        /// <summary>
        /// DPH
        /// </summary>
        public decimal? Vat { get; set; }

        /// <summary>
        /// Dopravce
        /// </summary>
        public string Carrier { get; set; }

        /// <summary>
        /// Tracking číslo
        /// </summary>
        public string TrackingNumber { get; set; }

        /// <summary>
        /// Kód výdejního místa
        /// </summary>
        public string BranchCode { get; set; }

        /// <summary>
        /// Název výdejního místa
        /// </summary>
        public string BranchName { get; set; }

        /// <summary>
        /// ID výdejního místa u partnera
        /// </summary>
        public string ExternalBranchId { get; set; }
    }

    /// <summary>
    /// Platba
    /// </summary>
    public class UnifiedPayment
    {
        /// <summary>
        /// Kód platby
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Název platby
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Cena s DPH
        /// </summary>
        public decimal? PriceWithVat { get; set; }

        /// <summary>
        /// Cena bez DPH
        /// </summary>
        public decimal? PriceWithoutVat { get; set; }

        /// <summary>
        /// DPH
        /// </summary>
        public decimal? Vat { get; set; }

        /// <summary>
        /// Typ platby
        /// </summary>
        public string Type { get; set; }
    }

    /// <summary>
    /// Položka objednávky
    /// </summary>
    public class UnifiedOrderItem
    {
        /// <summary>
        /// ID položky
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// ID produktu (Upgates)
        /// </summary>
        public long? ProductId { get; set; }

        /// <summary>
        /// Typ položky
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Kód produktu
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Kód dodavatele
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// Kód výrobce
        /// </summary>
        public string ManufacturerCode { get; set; }

        /// <summary>
        /// EAN
        /// </summary>
        public string Ean { get; set; }

        /// <summary>
        /// Název produktu
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Název varianty
        /// </summary>
        public string VariantName { get; set; }

        /// <summary>
        /// Množství
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Jednotka
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Jednotková cena s DPH
        /// </summary>
        public decimal? UnitPriceWithVat { get; set; }

        /// <summary>
        /// Jednotková cena bez DPH
        /// </summary>
        public decimal? UnitPriceWithoutVat { get; set; }

        /// <summary>
        /// Cena celkem s DPH
        /// </summary>
        public decimal? TotalPriceWithVat { get; set; }

        /// <summary>
        /// Cena celkem bez DPH
        /// </summary>
        public decimal? TotalPriceWithoutVat { get; set; }

        /// <summary>
        /// Sazba DPH (%)
        /// </summary>
        public decimal? Vat { get; set; }

        /// <summary>
        /// Hmotnost jednotky (kg)
        /// </summary>
        public double? Weight { get; set; }

        /// <summary>
        /// Hmotnost celkem (kg)
        /// </summary>
        public double? TotalWeight { get; set; }

        /// <summary>
        /// Sleva (%)
        /// </summary>
        public decimal? Discount { get; set; }

        /// <summary>
        /// Výrobce
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Dodavatel
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// Stav
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Dostupnost
        /// </summary>
        public string Availability { get; set; }
    }

    /// <summary>
    /// Konvertor pro sjednocení objednávek z různých zdrojů do UnifiedOrderModel
    /// </summary>
    public static class UnifiedOrderConverter
    {
        /// <summary>
        /// Konvertuje FastCentrik Order na UnifiedOrderModel
        /// </summary>
        public static UnifiedOrderModel ToUnifiedOrderModel(this fastcentrik.Order order)
        {
            // A null source order gives a null result instead of an exception, and the same holds
            // for the other two overloads.
            if (order == null) return null;

            // Scalar fields are copied one to one. The decimal? casts combined with ?. keep a
            // missing price as null rather than zero: if TotalPrice is null, both totals stay
            // null. CurrencyRate, InternalNote, ExternalOrderNumber and StatusId are never set
            // here and stay null. Unlike the Shoptet overload, the Customer object is always
            // created, even when every contact field in the source is null.
            var unified = new UnifiedOrderModel
            {
                Source = "FastCentrik",
                OrderNumber = order.OrderNumber,
                OrderDate = order.OrderDate,
                LastChangeDate = order.LastChange,
                Status = order.Status?.Name,
                TotalPriceWithVat = (decimal?)order.TotalPrice?.WithVat,
                TotalPriceWithoutVat = (decimal?)order.TotalPrice?.WithoutVat,
                CurrencyCode = order.CurrencyCode,
                LanguageCode = order.LanguageCode,
                VariableSymbol = order.VariableSymbol,
                IsPaid = order.Paid,
                PaidDate = order.PaidDate,
                TotalWeight = order.TotalWeight,
                CustomerNote = order.Note,
                DeliveryDate = order.DeliveryDate,
                DeliveryOnlyComplete = order.DeliveryOnlyComplete,
                AdminUrl = order.AdminUrl,
                Origin = order.Origin,
                IsCanceled = false, // FastCentrik nemá tento příznak
                IsBlocked = false,  // FastCentrik nemá tento příznak
                Customer = new UnifiedCustomer
                {
                    CustomerCode = order.CustomerCode,
                    Email = order.Email,
                    Phone = order.Phone,
                    FirstName = order.FirstName,
                    LastName = order.LastName
                }
            };

            // Fakturační adresa
            if (order.InvoiceAddress != null)
            {
                // IsCompany follows from whether the company text is non-blank, so a Company of "
                // " gives false. Name is not filled for FastCentrik addresses; only the separate
                // first and last names are, with LastName taken from Surname and Zip from
                // PostalCode.
                unified.InvoiceAddress = new UnifiedAddress
                {
                    FirstName = order.InvoiceAddress.FirstName,
                    LastName = order.InvoiceAddress.Surname,
                    Company = order.InvoiceAddress.Company,
                    IsCompany = !string.IsNullOrWhiteSpace(order.InvoiceAddress.Company),
                    Street = order.InvoiceAddress.Street,
                    City = order.InvoiceAddress.City,
                    Zip = order.InvoiceAddress.PostalCode,
                    CountryCode = order.InvoiceAddress.Country?.Code,
                    CompanyId = order.InvoiceAddress.CIN,
                    VatId = order.InvoiceAddress.VATIN
                };
            }

            // Doručovací adresa
            if (order.DeliveryAddress != null)
            {
                // The delivery address copies the same fields as the invoice address except
                // CompanyId and VatId, which stay null for deliveries.
                unified.DeliveryAddress = new UnifiedAddress
                {
                    FirstName = order.DeliveryAddress.FirstName,
                    LastName = order.DeliveryAddress.Surname,
                    Company = order.DeliveryAddress.Company,
                    IsCompany = !string.IsNullOrWhiteSpace(order.DeliveryAddress.Company),
                    Street = order.DeliveryAddress.Street,
                    City = order.DeliveryAddress.City,
                    Zip = order.DeliveryAddress.PostalCode,
                    CountryCode = order.DeliveryAddress.Country?.Code
                };
            }

            // Doprava
            if (order.Delivery != null)
            {
                // The method and its price come from two separate source properties. When Delivery
                // exists but DeliveryPrice is null, Shipping is still created, with null prices.
                // Vat, Carrier, TrackingNumber and ExternalBranchId are not filled for this
                // source.
                unified.Shipping = new UnifiedShipping
                {
                    Code = order.Delivery.Code,
                    Name = order.Delivery.Name,
                    PriceWithVat = (decimal?)order.DeliveryPrice?.WithVat,
                    PriceWithoutVat = (decimal?)order.DeliveryPrice?.WithoutVat,
                    BranchCode = order.Delivery.BranchCode,
                    BranchName = order.Delivery.BranchName
                };
            }

            // Platba
            if (order.Payment != null)
            {
                // As with shipping, the payment prices come from PaymentPrice, which may be absent
                // while Payment exists; Vat and Type stay null.
                unified.Payment = new UnifiedPayment
                {
                    Code = order.Payment.Code,
                    Name = order.Payment.Name,
                    PriceWithVat = (decimal?)order.PaymentPrice?.WithVat,
                    PriceWithoutVat = (decimal?)order.PaymentPrice?.WithoutVat
                };
            }

            // Položky
            if (order.Items != null)
            {
                // Each source item maps to exactly one unified item in the same order, and the
                // list replaces the empty default. ItemId comes from the item's Hash, and Unit
                // holds the unit's name or null. Per-item Vat, Weight and Discount are not filled
                // for FastCentrik.
                unified.Items = order.Items.Select(item => new UnifiedOrderItem
                {
                    ItemId = item.Hash,
                    Type = item.Type,
                    Code = item.Code,
                    Name = item.Name,
                    Quantity = item.Quantity,
                    Unit = item.Unit?.Name,
                    UnitPriceWithVat = (decimal?)item.Price?.WithVat,
                    UnitPriceWithoutVat = (decimal?)item.Price?.WithoutVat,
                    TotalPriceWithVat = (decimal?)item.TotalPrice?.WithVat,
                    TotalPriceWithoutVat = (decimal?)item.TotalPrice?.WithoutVat,
                    TotalWeight = item.TotalWeight
                }).ToList();
            }

            // The fully built model is returned; any part whose source was null is left null,
            // except Items and Customer.
            return unified;
        }

        /// <summary>
        /// Konvertuje Shoptet Order na UnifiedOrderModel
        /// </summary>
        public static UnifiedOrderModel ToUnifiedOrderModel(this shoptet.Order order)
        {
            // A null Shoptet order gives a null result.
            if (order == null) return null;

            // OrderNumber comes from the Shoptet Code. IsPaid is true only when Paid has a value
            // greater than zero: null or 0 both give false. The text Weight goes to
            // ParseDoubleOrNull only when it is not null. PaidDate, LastChangeDate and
            // LanguageCode are not filled for this source.
            var unified = new UnifiedOrderModel
            {
                Source = "Shoptet",
                OrderNumber = order.Code,
                OrderDate = order.Date,
                Status = order.Status,
                CurrencyCode = order.Currency?.Code,
                CurrencyRate = (decimal?)order.Currency?.ExchangeRate,
                IsPaid = order.Paid.HasValue && order.Paid.Value > 0,
                TotalWeight = order.Weight == null ? null : ParseDoubleOrNull(order.Weight),
                CustomerNote = order.Remark,
                InternalNote = order.ShopRemark,
                IsCanceled = false,
                IsBlocked = false
            };

            // Celková cena
            if (order.TotalPrice != null)
            {
                // Totals arrive as strings and are parsed with ParseDecimalOrNull. For example
                // "1234,50" becomes 1234.50, and text that cannot be parsed becomes null instead
                // of throwing.
                unified.TotalPriceWithVat = ParseDecimalOrNull(order.TotalPrice.WithVatStr);
                unified.TotalPriceWithoutVat = ParseDecimalOrNull(order.TotalPrice.WithoutVatStr);
            }

            // Zákazník
            if (order.Customer != null)
            {
                // The Customer is created only when the source has one. An order without a
                // customer therefore leaves unified.Customer null, which differs from the
                // FastCentrik overload. CustomerCode is not set here.
                unified.Customer = new UnifiedCustomer
                {
                    Email = order.Customer.Email,
                    Phone = order.Customer.Phone,
                    IpAddress = order.Customer.IpAddress
                };

                // Fakturační adresa
                if (order.Customer.BillingAddress != null)
                {
                    // The billing address keeps the full Name string; its FirstName and LastName
                    // stay null, and the split names go only to the customer below.
                    var addr = order.Customer.BillingAddress;
                    unified.InvoiceAddress = new UnifiedAddress
                    {
                        Name = addr.Name,
                        Company = addr.Company,
                        IsCompany = !string.IsNullOrWhiteSpace(addr.Company),
                        Street = addr.Street,
                        HouseNumber = addr.HouseNumber,
                        City = addr.City,
                        Zip = addr.Zip,
                        CountryCode = addr.Country,
                        CompanyId = addr.CompanyId,
                        VatId = addr.VatId
                    };

                    // Rozdělení jména pro customer
                    if (!string.IsNullOrWhiteSpace(addr.Name))
                    {
                        // Split takes at most two parts at the first space, so "Jan Novák ml."
                        // gives FirstName "Jan" and LastName "Novák ml.". A single word such as
                        // "Novák" gives FirstName "Novák" and LastName "". Without a billing
                        // address, the customer's names stay null.
                        var parts = addr.Name.Split(new[] { ' ' }, 2);
                        unified.Customer.FirstName = parts.Length > 0 ? parts[0] : addr.Name;
                        unified.Customer.LastName = parts.Length > 1 ? parts[1] : "";
                    }
                }

                // Doručovací adresa
                if (order.Customer.ShippingAddress != null)
                {
                    // The shipping address carries no CompanyId or VatId, matching the FastCentrik
                    // delivery mapping.
                    var addr = order.Customer.ShippingAddress;
                    unified.DeliveryAddress = new UnifiedAddress
                    {
                        Name = addr.Name,
                        Company = addr.Company,
                        IsCompany = !string.IsNullOrWhiteSpace(addr.Company),
                        Street = addr.Street,
                        HouseNumber = addr.HouseNumber,
                        City = addr.City,
                        Zip = addr.Zip,
                        CountryCode = addr.Country
                    };
                }
            }

            // Položky
            if (order.OrderItems?.Items != null)
            {
                // Items are mapped one to one, including the shipping and payment lines, which are
                // not removed from the list. A null Amount becomes quantity 0. Prices are parsed
                // from their text forms, and a missing UnitPrice or TotalPrice reaches the parser
                // as null and yields null. The Suplier source property feeds Supplier.
                unified.Items = order.OrderItems.Items.Select(item => new UnifiedOrderItem
                {
                    Type = item.Type,
                    Code = item.Code,
                    Name = item.Name,
                    VariantName = item.VariantName,
                    Quantity = item.Amount ?? 0,
                    Unit = item.Unit,
                    Ean = item.EAN,
                    Weight = item.Weight,
                    Discount = (decimal?)item.Discount,
                    Manufacturer = item.Manufacturer,
                    Supplier = item.Suplier,
                    Status = item.Status,
                    UnitPriceWithVat = ParseDecimalOrNull(item.UnitPrice?.WithVatStr),
                    UnitPriceWithoutVat = ParseDecimalOrNull(item.UnitPrice?.WithoutVatStr),
                    TotalPriceWithVat = ParseDecimalOrNull(item.TotalPrice?.WithVatStr),
                    TotalPriceWithoutVat = ParseDecimalOrNull(item.TotalPrice?.WithoutVatStr)
                }).ToList();
            }

            // Doprava a platba z itemů
            if (unified.Items != null)
            {
                // The shipping line is found by its Type, lowercased and compared with "shipping"
                // or "doprava". Only the first match is used, so a second shipping line is
                // ignored. Its total prices, not unit prices, become the shipping prices, and the
                // tracking number is taken from PackageNumber only when such a line exists.
                var shippingItem = unified.Items.FirstOrDefault(x => x.Type?.ToLower() == "shipping" || x.Type?.ToLower() == "doprava");
                if (shippingItem != null)
                {
                    unified.Shipping = new UnifiedShipping
                    {
                        Code = shippingItem.Code,
                        Name = shippingItem.Name,
                        PriceWithVat = shippingItem.TotalPriceWithVat,
                        PriceWithoutVat = shippingItem.TotalPriceWithoutVat,
                        TrackingNumber = order.PackageNumber
                    };
                }

                // The payment line is found the same way by the type "payment" or "platba"; if
                // none exists, Payment stays null.
                var paymentItem = unified.Items.FirstOrDefault(x => x.Type?.ToLower() == "payment" || x.Type?.ToLower() == "platba");
                if (paymentItem != null)
                {
                    unified.Payment = new UnifiedPayment
                    {
                        Code = paymentItem.Code,
                        Name = paymentItem.Name,
                        PriceWithVat = paymentItem.TotalPriceWithVat,
                        PriceWithoutVat = paymentItem.TotalPriceWithoutVat
                    };
                }
            }

            // The finished model is returned. Shipping and Payment stay null when no matching item
            // was found.
            return unified;
        }

        /// <summary>
        /// Konvertuje Upgates Order na UnifiedOrderModel
        /// </summary>
        public static UnifiedOrderModel ToUnifiedOrderModel(this Upgates.Orders.Order order)
        {
            // A null Upgates order gives a null result.
            if (order == null) return null;

            // Creation and update times arrive as strings and go through ParseDateTimeOrNull, so a
            // bad value becomes null rather than an exception. IsPaid is derived only from whether
            // PaidDate is present, and PaidDate takes that value's DateTime property. Only the
            // gross total is set; TotalPriceWithoutVat stays null. VariableSymbol and AdminUrl are
            // converted to strings when present.
            var unified = new UnifiedOrderModel
            {
                Source = "Upgates",
                OrderNumber = order.OrderNumber,
                ExternalOrderNumber = order.ExternalOrderNumber,
                OrderDate = ParseDateTimeOrNull(order.CreationTime),
                LastChangeDate = ParseDateTimeOrNull(order.LastUpdateTime),
                Status = order.Status,
                StatusId = order.StatusId,
                TotalPriceWithVat = (decimal?)order.OrderTotal,
                CurrencyCode = order.CurrencyId,
                CurrencyRate = (decimal?)order.DefaultCurrencyRate,
                LanguageCode = order.LanguageId,
                VariableSymbol = order.VariableSymbol?.ToString(),
                IsPaid = order.PaidDate != null,
                PaidDate = order.PaidDate?.DateTime,
                TotalWeight = (double?)order.TotalWeight,
                InternalNote = order.InternalNote,
                AdminUrl = order.AdminUrl?.ToString(),
                Origin = order.Origin,
                IsCanceled = false,
                IsBlocked = false
            };

            // Zákazník a adresy
            if (order.Customer != null)
            {
                // The customer's first and last names come from the invoice fields, since there is
                // no separate contact name in this mapping.
                var customer = order.Customer;
                // Unlike the other sources, CustomerId is filled here, next to the customer code.
                unified.Customer = new UnifiedCustomer
                {
                    CustomerId = customer.CustomerId,
                    CustomerCode = customer.Code,
                    Email = customer.Email,
                    Phone = customer.Phone,
                    FirstName = customer.FirstnameInvoice,
                    LastName = customer.SurnameInvoice
                };

                // Fakturační adresa
                unified.InvoiceAddress = new UnifiedAddress
                {
                    FirstName = customer.FirstnameInvoice,
                    LastName = customer.SurnameInvoice,
                    Company = customer.Company,
                    IsCompany = customer.CompanyYn,
                    Street = customer.StreetInvoice,
                    City = customer.CityInvoice,
                    Zip = customer.ZipInvoice,
                    State = customer.StateInvoice,
                    CountryCode = customer.CountryIdInvoice,
                    CompanyId = customer.Ico,
                    VatId = customer.Dic
                };

                // Name joins the first name and surname and trims the result. A first name "Jan"
                // with a null surname gives "Jan ", trimmed to "Jan", and two null names give "".
                unified.InvoiceAddress.Name = $"{customer.FirstnameInvoice} {customer.SurnameInvoice}".Trim();

                // Doručovací adresa
                if (customer.PostalYn)
                {
                    // A separate delivery address is built only when PostalYn is set. IsCompany is
                    // not set for it, so it stays false even when CompanyPostal has text, and no
                    // CompanyId or VatId is copied.
                    unified.DeliveryAddress = new UnifiedAddress
                    {
                        FirstName = customer.FirstnamePostal,
                        LastName = customer.SurnamePostal,
                        Company = customer.CompanyPostal,
                        Street = customer.StreetPostal,
                        City = customer.CityPostal,
                        Zip = customer.ZipPostal,
                        State = customer.StatePostal,
                        CountryCode = customer.CountryIdPostal
                    };

                    // Same joining and trimming as the invoice Name, using the postal names.
                    unified.DeliveryAddress.Name = $"{customer.FirstnamePostal} {customer.SurnamePostal}".Trim();
                }
                else
                {
                    // Without a postal address, the delivery address is the same object as the
                    // invoice address, not a copy. Changing a field through DeliveryAddress
                    // afterwards also changes InvoiceAddress.
                    unified.DeliveryAddress = unified.InvoiceAddress;
                }

                // The customer note comes from the customer record, so it stays null when the
                // order has no customer.
                unified.CustomerNote = customer.CustomerNote;
            }

            // Doprava
            if (order.Shipment != null)
            {
                // The shipment Type becomes Carrier, AffiliateId and AffiliateName fill the branch
                // fields, and the tracking code is read from the order itself rather than the
                // shipment.
                var shipment = order.Shipment;
                unified.Shipping = new UnifiedShipping
                {
                    Code = shipment.Code,
                    Name = shipment.Name,
                    PriceWithVat = (decimal?)shipment.Price,
                    Vat = (decimal?)shipment.Vat,
                    Carrier = shipment.Type,
                    TrackingNumber = order.TrackingCode,
                    BranchCode = shipment.AffiliateId,
                    BranchName = shipment.AffiliateName
                };

                // Odhad ceny bez DPH
                if (shipment.Price.HasValue && shipment.Vat.HasValue)
                {
                    // The net price is the gross price divided by (1 + rate/100): a price of 121
                    // with Vat 21 gives 121 / 1.21 = 100. The result is not rounded, so 99 with 21
                    // gives about 81.8182. It is computed only when both price and rate are
                    // present, otherwise PriceWithoutVat stays null.
                    unified.Shipping.PriceWithoutVat = (decimal?)(shipment.Price.Value / (1 + shipment.Vat.Value / 100.0));
                }
            }

            // Platba
            if (order.Payment != null)
            {
                // Payment copies code, name, gross price, VAT rate and Type.
                var payment = order.Payment;
                unified.Payment = new UnifiedPayment
                {
                    Code = payment.Code,
                    Name = payment.Name,
                    PriceWithVat = (decimal?)payment.Price,
                    Vat = (decimal?)payment.Vat,
                    Type = payment.Type
                };

                // Odhad ceny bez DPH
                if (payment.Price.HasValue && payment.Vat.HasValue)
                {
                    // The same gross-to-net derivation as for shipping: 50 with Vat 15 gives about
                    // 43.4783, unrounded.
                    unified.Payment.PriceWithoutVat = (decimal?)(payment.Price.Value / (1 + payment.Vat.Value / 100.0));
                }
            }

            // Produkty
            if (order.Products != null)
            {
                // Products map one to one, with Title as the name and a null Quantity treated as
                // 0. Only the unit price with VAT is set; UnitPriceWithoutVat stays null. Weight
                // is treated as the weight of one unit.
                unified.Items = order.Products.Select(product => new UnifiedOrderItem
                {
                    ProductId = product.ProductId,
                    Code = product.Code,
                    SupplierCode = product.CodeSupplier,
                    Ean = product.Ean,
                    Name = product.Title,
                    Quantity = product.Quantity ?? 0,
                    Unit = product.Unit,
                    UnitPriceWithVat = (decimal?)product.PricePerUnit,
                    TotalPriceWithVat = (decimal?)product.PriceWithVat,
                    TotalPriceWithoutVat = (decimal?)product.PriceWithoutVat,
                    Vat = (decimal?)product.Vat,
                    Weight = product.Weight,
                    Availability = product.Availability
                }).ToList();

                // Celková hmotnost - vypočítáme z produktů pokud není
                if (unified.TotalWeight == null && unified.Items.Any(x => x.Weight.HasValue))
                {
                    // Runs only when the order has no total weight and at least one item has a
                    // weight. Items without a weight count as 0, so 2 pieces at 0.5 kg plus 1
                    // piece with no weight give 1.0. If no item has a weight, TotalWeight stays
                    // null rather than 0.
                    unified.TotalWeight = unified.Items.Sum(x => (x.Weight ?? 0) * x.Quantity);
                }
            }

            // The model is returned. Shipping, Payment, Customer and the addresses are left null
            // when their source parts were missing.
            return unified;
        }

        /// <summary>
        /// Parsuje string na decimal nebo null
        /// </summary>
        private static decimal? ParseDecimalOrNull(string value)
        {
            // Null, empty or whitespace-only text is treated as missing and gives null.
            if (string.IsNullOrWhiteSpace(value))
                return null;

            // The text is trimmed and every comma becomes a dot before invariant-culture parsing,
            // so "12,5" and "12.5" both give 12.5. NumberStyles.Float allows a sign, a decimal
            // point and an exponent ("1.2e3" gives 1200) but no group separators, so "1,234.5"
            // becomes "1.234.5" and fails.
            if (decimal.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
                return result;

            // Any text that cannot be parsed gives null instead of throwing, so a bad value leaves
            // the price empty.
            return null;
        }

        /// <summary>
        /// Parsuje string na double nebo null
        /// </summary>
        private static double? ParseDoubleOrNull(string value)
        {
            // The work is done by shoptet.ParseOrderNumber, and its result is returned unchanged.
            // The only caller is the Shoptet overload, and only for a non-null Weight.
            return shoptet.ParseOrderNumber(value);
        }

        /// <summary>
        /// Parsuje string na DateTime nebo null
        /// </summary>
        private static DateTime? ParseDateTimeOrNull(string value)
        {
            // Null or blank text is treated as a missing date.
            if (string.IsNullOrWhiteSpace(value))
                return null;

            // DateTime.TryParse uses the current thread culture, so the same string can parse
            // differently, or fail, depending on that culture. Text that includes an offset is
            // converted to local time. A failure gives null instead of an exception.
            if (DateTime.TryParse(value, out var result))
                return result;

            // Text that cannot be parsed as a date yields null.
            return null;
        }
    }
}
