/*
 * Splits the text into non-blank lines, takes column names from a header line or from Sloupce,
 * then looks each line's values up by column name. A line either starts a new order or adds an
 * item to the order that already has its number, and order-level fields come only from that
 * order's first line. Unreadable numbers and dates become null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Converts the order CSV of a Nextis shop (one line per order item, ';'-separated) into the unified orders
    /// the order importer takes. Lines with the same order number make one order. The columns carry the unified
    /// model's names; a header line names them in any order, without one they stand in the order of Sloupce.
    /// </summary>
    public static class NextisOrderConverter
    {
        /// <summary>
        /// These are the default column positions when there is no header; a header replaces them
        /// entirely, and names match case-insensitively.
        /// </summary>
        public static readonly string[] Sloupce =
        {
            "OrderNumber", "OrderDate", "CurrencyCode", "CustomerNote",
            "Company", "CompanyId", "VatId", "FirstName", "LastName", "Street", "City", "Zip", "CountryCode", "Email", "Phone",
            "ManufacturerCode", "Code", "Ean", "Name", "Quantity", "UnitPriceWithoutVat", "UnitPriceWithVat"
        };

        public static List<UnifiedOrderModel> ConvertFromCsvContent(string content, bool hasHeader)
        {
            var orders = new List<UnifiedOrderModel>();
            // Null, empty or whitespace-only content yields an empty list rather than an
            // exception.
            if (string.IsNullOrWhiteSpace(content)) return orders;

            // Both CRLF and LF split lines, and lines of only spaces are dropped, so they never
            // become orders.
            var lines = content.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.Trim().Length > 0).ToList();
            string[] columns = Sloupce;
            if (hasHeader && lines.Count > 0)
            {
                columns = SplitLine(lines[0]);
                lines.RemoveAt(0);
            }

            foreach (var line in lines)
            {
                var values = SplitLine(line);
                string Get(string name)
                {
                    int i = Array.FindIndex(columns, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
                    // A short line or an empty cell gives null: with columns A;B;C, the line "x;"
                    // yields null for both B and C, and an unknown name (index -1) also gives
                    // null.
                    return i >= 0 && i < values.Length && values[i].Length > 0 ? values[i] : null;
                }

                string orderNumber = Get("OrderNumber");
                // Orders are matched by exact, case-sensitive number, so an order's lines need not
                // be adjacent, and all lines without an OrderNumber share one order whose number
                // is null.
                var order = orders.FirstOrDefault(o => o.OrderNumber == orderNumber);
                if (order == null)
                {
                    order = new UnifiedOrderModel
                    {
                        Source = "Nextis",
                        OrderNumber = orderNumber,
                        OrderDate = ParseDate(Get("OrderDate")),
                        CurrencyCode = Get("CurrencyCode"),
                        CustomerNote = Get("CustomerNote"),
                        Customer = new UnifiedCustomer { FirstName = Get("FirstName"), LastName = Get("LastName"), Email = Get("Email"), Phone = Get("Phone") },
                        InvoiceAddress = new UnifiedAddress
                        {
                            FirstName = Get("FirstName"),
                            LastName = Get("LastName"),
                            Company = Get("Company"),
                            IsCompany = Get("Company") != null,
                            CompanyId = Get("CompanyId"),
                            VatId = Get("VatId"),
                            Street = Get("Street"),
                            City = Get("City"),
                            Zip = Get("Zip"),
                            CountryCode = Get("CountryCode")
                        }
                    };
                    orders.Add(order);
                }

                // Each line adds one item, even when it repeats an earlier one; a missing or
                // unreadable Quantity becomes 0, while missing prices stay null.
                order.Items.Add(new UnifiedOrderItem
                {
                    ManufacturerCode = Get("ManufacturerCode"),
                    Code = Get("Code"),
                    Ean = Get("Ean"),
                    Name = Get("Name"),
                    Quantity = (double)(ParseNumber(Get("Quantity")) ?? 0m),
                    UnitPriceWithoutVat = ParseNumber(Get("UnitPriceWithoutVat")),
                    UnitPriceWithVat = ParseNumber(Get("UnitPriceWithVat"))
                });
            }
            return orders;
        }

        /// <summary>
        /// Each cell is trimmed, stripped of surrounding double quotes, then trimmed again, so "
        /// \"a b\" " becomes "a b"; a ';' inside quotes still splits the cell.
        /// </summary>
        private static string[] SplitLine(string line) => line.Split(';').Select(v => v.Trim().Trim('"').Trim()).ToArray();

        // Numbers come with a decimal comma or point.
        private static decimal? ParseNumber(string text) =>
            text != null && decimal.TryParse(text.Replace(" ", "").Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : (decimal?)null;

        /// <summary>
        /// Czech culture is tried first, then invariant, so "5.3.2024" reads as 5 March; text
        /// neither culture accepts gives null.
        /// </summary>
        private static DateTime? ParseDate(string text) =>
            text != null && (DateTime.TryParse(text, CultureInfo.GetCultureInfo("cs-CZ"), DateTimeStyles.None, out var d) || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) ? d : (DateTime?)null;
    }
}
