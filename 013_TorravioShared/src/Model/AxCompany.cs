/*
 * Company record that serves both as IAxCompany and as IAxSubject. Each linked object (billing,
 * correspondence and registered postal address, email, two phones) is kept as a nullable id plus a
 * backing field. The public getter resolves it through the inherited GetObject, and the explicit
 * IAxSubject setter passes the value through CopyTo before storing it. Flattened address, email
 * and phone strings are computed by AxSubjectHelper from this instance. Bank accounts are a
 * serialized list that the interface exposes read-only.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxCompany : AxDataObjectBase<IAxCompany>, IAxCompany, IAxSubject
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public int? BillingAddressId { get; set; }
        /// <summary>
        /// Backing field only; reads go through BillingAddress, which hands both this field and
        /// BillingAddressId to GetObject.
        /// </summary>
        AxPostalAddress _BillingAddress;

        [DataMember(Order = 5)]
        public AxPostalAddress BillingAddress
        {
            get => GetObject<AxPostalAddress>(_BillingAddress, BillingAddressId);
            set => _BillingAddress = value;
        }

        IAxPostalAddress IAxSubject.BillingAddress
        {
            get { return BillingAddress; }
            // An IAxPostalAddress cannot go straight into the AxPostalAddress field, so CopyTo
            // receives the current address, the new value and the id, and its result is stored;
            // the public setter above stores its value as is. Every IAxSubject member below
            // follows the same pattern.
            set { _BillingAddress = this.CopyTo<AxPostalAddress, IAxPostalAddress>(BillingAddress, value, BillingAddressId); }
        }

        [DataMember(Order = 6)] public int? CorespondenceAddressId { get; set; }
        AxPostalAddress _CorespondenceAddress;

        [DataMember(Order = 7)]
        public AxPostalAddress CorespondenceAddress
        {
            get => GetObject<AxPostalAddress>(_CorespondenceAddress, CorespondenceAddressId);
            set => _CorespondenceAddress = value;
        }

        IAxPostalAddress IAxSubject.CorespondenceAddress
        {
            get { return CorespondenceAddress; }
            set { _CorespondenceAddress = this.CopyTo<AxPostalAddress, IAxPostalAddress>(CorespondenceAddress, value, CorespondenceAddressId); }
        }

        [DataMember(Order = 8)] public int? EmailId { get; set; }
        AxEmailAddress _Email;

        [DataMember(Order = 9)]
        public AxEmailAddress Email
        {
            get => GetObject<AxEmailAddress>(_Email, EmailId);
            set => _Email = value;
        }

        IAxEmailAddress IAxSubject.Email
        {
            get { return Email; }
            set { _Email = this.CopyTo<AxEmailAddress, IAxEmailAddress>(Email, value, EmailId); }
        }

        /// <summary>
        /// These computed strings carry no DataMember, so the data contract does not serialize
        /// them; each read calls AxSubjectHelper on this object again.
        /// </summary>
        public string AddressCity => AxSubjectHelper.GetAddressCity(this);
        public string AddressCountryCode => AxSubjectHelper.GetAddressCountryCode(this);
        public string AddressPostalCode => AxSubjectHelper.GetAddressPostalCode(this);
        public string AddressStreet => AxSubjectHelper.GetAddressStreet(this);
        public string AddressStreetNumber => AxSubjectHelper.GetAddressStreetNumber(this);

        public string EmailAddress => AxSubjectHelper.GetEmailAddress(this);

        [DataMember(Order = 10)] public int? PhoneId { get; set; }
        AxPhoneNumber _Phone;

        [DataMember(Order = 11)]
        public AxPhoneNumber Phone
        {
            get => GetObject<AxPhoneNumber>(_Phone, PhoneId);
            set => _Phone = value;
        }

        IAxPhoneNumber IAxSubject.Phone
        {
            get { return Phone; }
            set { _Phone = this.CopyTo<AxPhoneNumber, IAxPhoneNumber>(Phone, value, PhoneId); }
        }

        [DataMember(Order = 12)] public int? Phone2Id { get; set; }
        AxPhoneNumber _Phone2;

        [DataMember(Order = 13)]
        public AxPhoneNumber Phone2
        {
            get => GetObject<AxPhoneNumber>(_Phone2, Phone2Id);
            set => _Phone2 = value;
        }

        IAxPhoneNumber IAxSubject.Phone2
        {
            get { return Phone2; }
            set { _Phone2 = this.CopyTo<AxPhoneNumber, IAxPhoneNumber>(Phone2, value, Phone2Id); }
        }

        /// <summary>
        /// Derived in the same way as the address strings and likewise left out of serialization.
        /// </summary>
        public string PhoneNumber => AxSubjectHelper.GetPhoneNumber(this);

        [DataMember(Order = 14)] public int? RegisteredAddressId { get; set; }
        AxPostalAddress _RegisteredAddress;

        [DataMember(Order = 15)]
        public AxPostalAddress RegisteredAddress
        {
            get => GetObject<AxPostalAddress>(_RegisteredAddress, RegisteredAddressId);
            set => _RegisteredAddress = value;
        }

        IAxPostalAddress IAxSubject.RegisteredAddress
        {
            get { return RegisteredAddress; }
            set { _RegisteredAddress = this.CopyTo<AxPostalAddress, IAxPostalAddress>(RegisteredAddress, value, RegisteredAddressId); }
        }

        [DataMember(Order = 16)] public string ShortName { get; set; }
        [DataMember(Order = 17)] public List<AxBankAccount> BankAccounts { get; set; }

        /// <summary>
        /// Returns the same list instance typed as IEnumerable; it is null until BankAccounts is
        /// set, since nothing initializes it.
        /// </summary>
        IEnumerable<IAxBankAccount> IAxCompany.BankAccounts => this.BankAccounts;

        [DataMember(Order = 18)] public string BusinessRegister { get; set; }
        [DataMember(Order = 19)] public string CRN { get; set; }
        [DataMember(Order = 20)] public string EDI_GLN { get; set; }
        [DataMember(Order = 21)] public string Name { get; set; }
        [DataMember(Order = 22)] public string VAT { get; set; }
        [DataMember(Order = 23)] public string DataBox { get; set; }
    }
}
