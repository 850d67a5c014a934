using System;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik order: header, customer, addresses, delivery, payment, prices and items.
    /// </summary>
    public class Order
    {
        public string OrderNumber { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime? LastChange { get; set; }
        public OrderStatus Status { get; set; }
        public Price TotalPrice { get; set; }
        public string CurrencyCode { get; set; }
        public string LanguageCode { get; set; }
        public string VariableSymbol { get; set; }
        public bool Paid { get; set; }
        public DateTime? PaidDate { get; set; }
        public double? TotalWeight { get; set; }
        public string Note { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public bool DeliveryOnlyComplete { get; set; }
        public string AdminUrl { get; set; }
        public string Origin { get; set; }

        public string CustomerCode { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public OrderInvoiceAddress InvoiceAddress { get; set; }
        public OrderAddress DeliveryAddress { get; set; }

        public Delivery Delivery { get; set; }
        public Price DeliveryPrice { get; set; }
        public Payment Payment { get; set; }
        public Price PaymentPrice { get; set; }

        public List<OrderItem> Items { get; set; }
    }

    /// <summary>
    /// One line of an order.
    /// </summary>
    public class OrderItem
    {
        public string Hash { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public double Quantity { get; set; }
        public Unit Unit { get; set; }
        public Price Price { get; set; }
        public Price TotalPrice { get; set; }
        public double? TotalWeight { get; set; }
    }

    /// <summary>
    /// An order status by its name.
    /// </summary>
    public class OrderStatus
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A price with and without VAT.
    /// </summary>
    public class Price
    {
        public double? WithVat { get; set; }
        public double? WithoutVat { get; set; }
    }

    /// <summary>
    /// The delivery address of an order.
    /// </summary>
    public class OrderAddress
    {
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string Company { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public Country Country { get; set; }
    }

    /// <summary>
    /// The invoice address of an order: the delivery address's fields and the company ids.
    /// </summary>
    public class OrderInvoiceAddress : OrderAddress
    {
        public string CIN { get; set; }
        public string VATIN { get; set; }
    }

    /// <summary>
    /// A country by its code.
    /// </summary>
    public class Country
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// The delivery method of an order, with the pick-up branch where there is one.
    /// </summary>
    public class Delivery
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
    }

    /// <summary>
    /// The payment method of an order.
    /// </summary>
    public class Payment
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A unit of measure by its name.
    /// </summary>
    public class Unit
    {
        public string Name { get; set; }
    }
}
