/*
 * Request and response contracts for completing orders and receipts, listing locations,
 * warehouses, delivery methods and manipulation units. Every parameter class derives from
 * AxContextBaseParameters, and every result class reports Ok plus ErrorMessage alongside its
 * payload. Order completion nests OrderFulfilment rows and OrderWrap packages, and receiving
 * completion nests ReceivingFulfilment rows. The file ends with plain classes that carry no
 * serialization attributes. Their members line up in type and position with the order-completion
 * contracts.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class CompleteOrderParameters : AxContextBaseParameters
    {
        /// <summary>
        /// Oid is the only order identifier here, while WorkerOid, WarehouseOid, DeliveryMethodOid
        /// and TransportationTypeOid give the context for the completion.
        /// </summary>
        [DataMember(Order = 1)]
        public int Oid { get; set; }

        [DataMember(Order = 2)]
        public int WorkerOid { get; set; }

        [DataMember(Order = 3)]
        public int WarehouseOid { get; set; }

        [DataMember(Order = 4)]
        public int DeliveryMethodOid { get; set; }

        [DataMember(Order = 5)]
        public int TransportationTypeOid { get; set; }

        [DataMember(Order = 6)]
        public bool MakeInvoice { get; set; }

        [DataMember(Order = 7)]
        public bool SendBalikobot { get; set; }

        /// <summary>
        /// PrintLabel and PrintInvoice are strings rather than flags like MakeInvoice and
        /// SendBalikobot, so they can carry a value and not just on or off.
        /// </summary>
        [DataMember(Order = 8)]
        public string PrintLabel { get; set; }

        [DataMember(Order = 9)]
        public string PrintInvoice { get; set; }

        /// <summary>
        /// Rows and Packages have no initializer and stay null unless set, unlike
        /// CompleteReceivingParameters.Rows, which starts as an empty array.
        /// </summary>
        [DataMember(Order = 10)]
        public OrderFulfilment[] Rows { get; set; }

        [DataMember(Order = 11)]
        public OrderWrap[] Packages { get; set; }

        /// <summary>
        /// Nullable so that a missing package count or weight is distinct from an explicit zero.
        /// </summary>
        [DataMember(Order = 12)]
        public int? PackagesCount { get; set; }

        [DataMember(Order = 13)]
        public double? TotalWeight { get; set; }

        /// <summary>
        /// OperationId, DeviceId and DeviceGeneration go with each request, and the same three
        /// members also appear on CompleteReceivingParameters.
        /// </summary>
        [DataMember(Order = 14)]
        public Guid OperationId { get; set; }

        [DataMember(Order = 15)]
        public Guid DeviceId { get; set; }

        [DataMember(Order = 16)]
        public long DeviceGeneration { get; set; }
    }

    [DataContract]
    public class OrderFulfilment
    {
        /// <summary>
        /// A plain int here, whereas ReceivingFulfilment uses a nullable LocationOid, so an order
        /// row always carries some location value.
        /// </summary>
        [DataMember(Order = 1)]
        public int Location { get; set; }

        [DataMember(Order = 2)]
        public int ProductOid { get; set; }

        [DataMember(Order = 3)]
        public double Amount { get; set; }
    }

    [DataContract]
    public class OrderWrap
    {
        [DataMember(Order = 1)]
        public double Weight { get; set; }

        [DataMember(Order = 2)]
        public int ManipulationUnitOid { get; set; }

        [DataMember(Order = 3)]
        public double Height { get; set; }

        [DataMember(Order = 4)]
        public double Width { get; set; }

        [DataMember(Order = 5)]
        public double Length { get; set; }
    }

    [DataContract]
    public class CompleteOrderResult
    {
        [DataMember(Order = 1)]
        public bool Ok { get; set; }
        [DataMember(Order = 2)]
        public string ErrorMessage { get; set; }
        [DataMember(Order = 3)]
        public int CompletionDocumentId { get; set; }
        /// <summary>
        /// Only the GUID is nullable, so a result with no document still carries
        /// CompletionDocumentId, which defaults to 0.
        /// </summary>
        [DataMember(Order = 4)]
        public Guid? CompletionDocumentGuid { get; set; }
    }

    [DataContract]
    public class CompleteReceivingParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public int CommandOid { get; set; }

        [DataMember(Order = 2)]
        public int WarehouseOid { get; set; }

        [DataMember(Order = 3)]
        public int WorkerOid { get; set; }

        [DataMember(Order = 4)]
        public bool AcceptDifferences { get; set; }

        /// <summary>
        /// Starts as an empty array, so an unset request holds zero rows instead of null when built
        /// in code.
        /// </summary>
        [DataMember(Order = 5)]
        public ReceivingFulfilment[] Rows { get; set; } = Array.Empty<ReceivingFulfilment>();

        [DataMember(Order = 6)]
        public Guid OperationId { get; set; }

        [DataMember(Order = 7)]
        public Guid DeviceId { get; set; }

        [DataMember(Order = 8)]
        public long DeviceGeneration { get; set; }
    }

    [DataContract]
    public class ReceivingFulfilment
    {
        [DataMember(Order = 1)]
        public int ProductOid { get; set; }

        /// <summary>
        /// The nullable ids (LocationOid, RequestId, SourceMovementId, SeriesId, LocationToOid) let
        /// a row leave any of these links unset. Only ProductOid and Amount are required values.
        /// </summary>
        [DataMember(Order = 2)]
        public int? LocationOid { get; set; }

        [DataMember(Order = 3)]
        public double Amount { get; set; }

        [DataMember(Order = 4)]
        public int? RequestId { get; set; }

        [DataMember(Order = 5)]
        public int? SourceMovementId { get; set; }

        [DataMember(Order = 6)]
        public int? SeriesId { get; set; }

        [DataMember(Order = 7)]
        public int? LocationToOid { get; set; }
    }

    [DataContract]
    public class CompleteReceivingResult
    {
        [DataMember(Order = 1)]
        public bool Ok { get; set; }

        [DataMember(Order = 2)]
        public string ErrorMessage { get; set; }

        [DataMember(Order = 3)]
        public int ReceiptOid { get; set; }

        /// <summary>
        /// Reported next to ReceiptOid, so a receipt id can come back while ReceiptCompleted is
        /// false.
        /// </summary>
        [DataMember(Order = 4)]
        public bool ReceiptCompleted { get; set; }
    }

    [DataContract]
    public class GetLocationsParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public int WarehouseId { get; set; }

        [DataMember(Order = 2)]
        public string Filter { get; set; }

        /// <summary>
        /// Skip and Take are plain ints that default to 0, and Oids starts as an empty array.
        /// Filter has no default and stays null unless set.
        /// </summary>
        [DataMember(Order = 3)]
        public int Skip { get; set; }

        [DataMember(Order = 4)]
        public int Take { get; set; }

        [DataMember(Order = 5)]
        public int[] Oids { get; set; } = Array.Empty<int>();
    }

    [DataContract]
    public class GetLocationsResult
    {
        [DataMember(Order = 1)]
        public bool Ok { get; set; }

        [DataMember(Order = 2)]
        public string ErrorMessage { get; set; }

        [DataMember(Order = 3)]
        public WmsLocation[] Locations { get; set; }
    }

    /// <summary>
    /// Declares no members of its own, so the request carries only what AxContextBaseParameters
    /// holds.
    /// </summary>
    [DataContract]
    public class GetWarehousesParameters : AxContextBaseParameters
    {

    }

    [DataContract]
    public class GetWarehousesResult
    {
        [DataMember(Order = 1)]
        public bool Ok { get; set; }

        [DataMember(Order = 2)]
        public string ErrorMessage { get; set; }

        [DataMember(Order = 3)]
        public WmsWarehouse[] Warehouses { get; set; }
    }

    [DataContract]
    public class GetDeliveryMethodsParameters : AxContextBaseParameters
    {
        /// <summary>
        /// Set to false explicitly, which matches the bool default anyway.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IncludeInactive { get; set; } = false;
    }

    [DataContract]
    public class GetDeliveryMethodsResult
    {
        [DataMember(Order = 1)]
        public bool Ok { get; set; }

        [DataMember(Order = 2)]
        public string ErrorMessage { get; set; }

        [DataMember(Order = 3)]
        public DeliveryMethod[] DeliveryMethods { get; set; }
    }

    [DataContract]
    public class DeliveryMethod
    {
        [DataMember(Order = 1)]
        public int DeliveryMethodId { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        /// <summary>
        /// Nullable here, but ManipulationUnit.TransporterType is a non-nullable int.
        /// </summary>
        [DataMember(Order = 3)]
        public int? TransporterType { get; set; }

        [DataMember(Order = 4)]
        public int DefaultManipulationUnitId { get; set; }

        [DataMember(Order = 5)]
        public int DeliveryType { get; set; }

        [DataMember(Order = 6)]
        public int? DefaultUnitsNumber { get; set; }

        /// <summary>
        /// Defaults to true when built in code, so a method counts as valid unless it is cleared.
        /// </summary>
        [DataMember(Order = 7)]
        public bool IsValid { get; set; } = true;
    }

    [DataContract]
    public class GetManipulationUnitsParameters : AxContextBaseParameters
    {
    }

    [DataContract]
    public class GetManipulationUnitsResult
    {
        [DataMember(Order = 1)]
        public bool Ok { get; set; }

        [DataMember(Order = 2)]
        public string ErrorMessage { get; set; }

        [DataMember(Order = 3)]
        public ManipulationUnit[] ManipulationUnits { get; set; }
    }

    [DataContract]
    public class ManipulationUnit
    {
        [DataMember(Order = 1)]
        public int ManipulationUnitId { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public int TransporterType { get; set; }

        /// <summary>
        /// Weight, Height, Width and Length match the dimension set that OrderWrap sends for each
        /// package.
        /// </summary>
        [DataMember(Order = 4)]
        public double Weight { get; set; }

        [DataMember(Order = 5)]
        public double Height { get; set; }

        [DataMember(Order = 6)]
        public double Width { get; set; }

        [DataMember(Order = 7)]
        public double Length { get; set; }
    }

    /// <summary>
    /// Carries no DataContract attribute. Its members follow CompleteOrderParameters in type and
    /// order, except that the nullable weight comes before the nullable count, and it has none of
    /// the operation or device members.
    /// </summary>
    public class VybaveniObjednavky
    {
        public int oid { get; set; }
        public int skladnikOid { get; set; }
        public int skladOid { get; set; }
        public int zpusobDodaniOid { get; set; }
        public int typPrepravyOid { get; set; }
        public bool vystavitFakturu { get; set; }
        public bool odeslatBalikobot { get; set; }
        public string tiskStitku { get; set; }
        public string tisktFaktury { get; set; }
        public VybaveniRadkuObjednavky[] Radky { get; set; }
        public ZabaleniObjednavky[] Baliky { get; set; }
        public double? vahaBaliku { get; set; }
        public int? pocetBaliku { get; set; }
    }

    public class VybaveniRadkuObjednavky
    {
        public int lokace { get; set; }
        public int produktOid { get; set; }
        public double mnozstvi { get; set; }
    }

    public class ZabaleniObjednavky
    {
        public double vaha { get; set; }
        public int manipulacniJednotkaOid { get; set; }
        public double vyska { get; set; }
        public double sirka { get; set; }
        public double delka { get; set; }
    }

    /// <summary>
    /// Holds three members, matching the first three of CompleteOrderResult. It has no counterpart
    /// for the nullable GUID.
    /// </summary>
    public class VyslednekVybaveniObjednavky
    {
        public bool ok { get; set; }
        public string chyba { get; set; }
        public int dodaciListOid { get; set; }
    }
}
