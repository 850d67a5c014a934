namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxSubject</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxSubject : IAxDataObject
    {
        IAxPostalAddress BillingAddress { get; set; }
        IAxPostalAddress CorespondenceAddress { get; set; }
        IAxEmailAddress Email { get; set; }
        IAxPhoneNumber Phone { get; set; }
        IAxPhoneNumber Phone2 { get; set; }
        IAxPostalAddress RegisteredAddress { get; set; }
        int? BillingAddressId { get; set; }
        int? CorespondenceAddressId { get; set; }
        int? EmailId { get; set; }
        int? PhoneId { get; set; }
        int? Phone2Id { get; set; }
        int? RegisteredAddressId { get; set; }
        string ShortName { get; set; }
    }
}

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Helpers the subject classes compute their address, e-mail and phone values with. The address used is
    /// the registered one (sídlo). net48 has no static interface members, so they stand here beside IAxSubject.
    /// </summary>
    public static class AxSubjectHelper
    {
        public static string GetAddressCity(IAxSubject subject) => subject?.RegisteredAddress?.City;
        public static string GetAddressCountryCode(IAxSubject subject) => subject?.RegisteredAddress?.Country?.Code;
        public static string GetAddressPostalCode(IAxSubject subject) => subject?.RegisteredAddress?.PostalCode;
        public static string GetAddressStreet(IAxSubject subject) => AxPostalAddressHelper.GetStreetName(subject?.RegisteredAddress);
        public static string GetAddressStreetNumber(IAxSubject subject) => AxPostalAddressHelper.GetStreetNumber(subject?.RegisteredAddress);
        public static string GetEmailAddress(IAxSubject subject) => subject?.Email?.Address;
        public static string GetPhoneNumber(IAxSubject subject) => subject?.Phone?.Number;
    }
}
