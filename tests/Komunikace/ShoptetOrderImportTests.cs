/*
 * Tests the Shoptet order download against LocalHttpServer returning one fixed order. It checks
 * the query string that GetOrdersWithIntervalAsync builds and the fields ParseOrders and
 * ToUnifiedOrderModel derive from the XML. A second test checks the product XML written for an
 * item whose warehouse has no name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class ShoptetOrderImportTests
    {
        /// <summary>
        /// WITH_VAT "1 234,50" contains a space and the test expects it to come out null, while
        /// WITHOUT_VAT "1020,25" becomes 1020.25. "Jan Novák ml." splits at the first space into
        /// Jan and "Novák ml.". A COMPANY_ID makes the invoice address a company, and with no
        /// delivery element the delivery address stays null.
        /// </summary>
        private const string OrdersXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ORDERS><ORDER><ORDER_ID>41</ORDER_ID><CODE>2026000041</CODE>" +
            "<DATE>2026-03-05 14:20:00</DATE><STATUS>Vyřizuje se</STATUS><CURRENCY><CODE>CZK</CODE><EXCHANGE_RATE>1</EXCHANGE_RATE></CURRENCY>" +
            "<CUSTOMER><EMAIL>jan@firma.example</EMAIL><BILLING_ADDRESS><NAME>Jan Novák ml.</NAME><COMPANY>Pekárna Novák s.r.o.</COMPANY>" +
            "<STREET>Lipová</STREET><HOUSENUMBER>12</HOUSENUMBER><CITY>Brno</CITY><ZIP>60200</ZIP><COUNTRY>CZ</COUNTRY><COMPANY_ID>27074358</COMPANY_ID></BILLING_ADDRESS></CUSTOMER>" +
            "<TOTAL_PRICE><WITH_VAT>1 234,50</WITH_VAT><WITHOUT_VAT>1020,25</WITHOUT_VAT></TOTAL_PRICE><PAID>1234,5</PAID></ORDER></ORDERS>";

        [Fact]
        public async Task OrdersOfTheDateRangeAreDownloadedAndConvertedToTheUnifiedOrder()
        {
            using var server = new LocalHttpServer(r => (200, OrdersXml));

            string xml = await ShoptetAPI.GetOrdersWithIntervalAsync(server.BaseUrl, "7", "p-1", "h-1", new DateTime(2026, 3, 5, 10, 0, 0), new DateTime(2026, 3, 9));
            UnifiedOrderModel order = ShoptetAPI.ParseOrders(xml).OrderList.Single().ToUnifiedOrderModel();

            // Dates are written without zero padding and without the time of day, so 2026-03-05
            // 10:00 becomes 2026-3-5.
            Assert.Equal("/export/orders.xml?patternId=7&dateFrom=2026-3-5&partnerId=p-1&dateUntil=2026-3-9&hash=h-1", server.Requests.Single().PathAndQuery);
            Assert.Equal("Shoptet", order.Source);
            Assert.Equal("2026000041", order.OrderNumber);
            Assert.Equal(new DateTime(2026, 3, 5, 14, 20, 0), order.OrderDate);
            Assert.Equal("CZK", order.CurrencyCode);
            Assert.True(order.IsPaid);
            Assert.Null(order.TotalPriceWithVat);
            Assert.Equal(1020.25m, order.TotalPriceWithoutVat);
            Assert.Equal("Jan", order.Customer.FirstName);
            Assert.Equal("Novák ml.", order.Customer.LastName);
            Assert.True(order.InvoiceAddress.IsCompany);
            Assert.Equal("27074358", order.InvoiceAddress.CompanyId);
            Assert.Null(order.DeliveryAddress);
        }

        [Fact]
        public void AProductImportsWarehouseWithoutANameWritesNoNameElement()
        {
            // One item whose only warehouse has a Value but no Name.
            var shop = new ShoptetAPI.Shop
            {
                ShopItems = new System.Collections.Generic.List<ShoptetAPI.ShopItem>
                {
                    new ShoptetAPI.ShopItem { Code = "P-100", Stock = new ShoptetAPI.Stock { Warehouses = new System.Collections.Generic.List<ShoptetAPI.Warehouse> { new ShoptetAPI.Warehouse { Value = "5" } } } }
                }
            };

            string xml = ShoptetAPI.CreateProductXml(shop);

            Assert.Contains("<WAREHOUSES>", xml);
            // The missing name must produce no element at all, not a nil-marked one.
            Assert.DoesNotContain("nil", xml);
        }
    }
}
