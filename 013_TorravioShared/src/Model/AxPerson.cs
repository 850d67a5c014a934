/*
 * Serializable person record combining name parts, titles and birth date with links to three
 * postal addresses, an email address and two phone numbers. Each link is stored twice: a nullable
 * id that is serialized and a private cached object read through the base class's GetObject. The
 * same links are exposed through explicit IAxSubject members, and shortcuts such as AddressCity or
 * PhoneNumber are derived on each read by AxSubjectHelper rather than stored. DayOfBirth is
 * non-nullable, so an unset value reads as DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxPerson : AxDataObjectBase<IAxPerson>, IAxPerson
	{
        /// <summary>
        /// Cached related objects, one per link; each is paired with a nullable id property of the
        /// same name plus Id.
        /// </summary>
        private AxPostalAddress _BillingAddress;
        private AxPostalAddress _CorespondenceAddress;
        private AxEmailAddress _Email;
        private AxPhoneNumber _Phone;
        private AxPhoneNumber _Phone2;
        private AxPostalAddress _RegisteredAddress;

        #region *** Properties ***
		public AxPerson()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }

        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        [DataMember(Order = 4)]
        public int? BillingAddressId { get; set; }

        /// <summary>
        /// The public setter replaces only the cached object and leaves BillingAddressId untouched;
        /// the same holds for every link below.
        /// </summary>
        [DataMember(Order = 5)]
        public AxPostalAddress BillingAddress { get => GetObject(_BillingAddress, BillingAddressId); set => _BillingAddress = value; }
        /// <summary>
        /// IAxSubject members are implemented explicitly, so IAxPerson must derive from IAxSubject.
        /// The setter passes the current object, the incoming value and the id to CopyTo and casts
        /// the result to AxPostalAddress, which throws InvalidCastException if CopyTo returns
        /// another type.
        /// </summary>
        IAxPostalAddress IAxSubject.BillingAddress { get => BillingAddress; set => _BillingAddress = (AxPostalAddress)CopyTo(BillingAddress, value, BillingAddressId);}
        
        [DataMember(Order = 6)]
        public int? CorespondenceAddressId { get; set; }

        [DataMember(Order = 7)]
        public AxPostalAddress CorespondenceAddress { get => GetObject(_CorespondenceAddress, CorespondenceAddressId); set => _CorespondenceAddress = value; }
        IAxPostalAddress IAxSubject.CorespondenceAddress { get => CorespondenceAddress; set => _CorespondenceAddress = (AxPostalAddress)CopyTo(CorespondenceAddress, value, CorespondenceAddressId);}
        
        [DataMember(Order = 8)]
        public int? EmailId { get; set; }

        [DataMember(Order = 9)]
        public AxEmailAddress Email { get => GetObject(_Email, EmailId); set => _Email = value; }
        IAxEmailAddress IAxSubject.Email { get => Email; set => _Email = (AxEmailAddress)CopyTo(Email, value, EmailId);}
        
        [DataMember(Order = 10)]
        public int? PhoneId { get; set; }

        [DataMember(Order = 11)]
        public AxPhoneNumber Phone { get => GetObject(_Phone, PhoneId); set => _Phone = value; }
        IAxPhoneNumber IAxSubject.Phone { get => Phone; set => _Phone = (AxPhoneNumber)CopyTo(Phone, value, PhoneId);}
        
        [DataMember(Order = 12)]
        public int? Phone2Id { get; set; }

        [DataMember(Order = 13)]
        public AxPhoneNumber Phone2 { get => GetObject(_Phone2, Phone2Id); set => _Phone2 = value; }
        IAxPhoneNumber IAxSubject.Phone2 { get => Phone2; set => _Phone2 = (AxPhoneNumber)CopyTo(Phone2, value, Phone2Id);}
        
        [DataMember(Order = 14)]
        public int? RegisteredAddressId { get; set; }

        [DataMember(Order = 15)]
        public AxPostalAddress RegisteredAddress { get => GetObject(_RegisteredAddress, RegisteredAddressId); set => _RegisteredAddress = value; }
        IAxPostalAddress IAxSubject.RegisteredAddress { get => RegisteredAddress; set => _RegisteredAddress = (AxPostalAddress)CopyTo(RegisteredAddress, value, RegisteredAddressId);}

        /// <summary>
        /// Recomputed on every read from this person by AxSubjectHelper; with no DataMember
        /// attribute, DataContractSerializer neither writes nor reads them.
        /// </summary>
        public String AddressCity => AxSubjectHelper.GetAddressCity(this);
        public String AddressCountryCode => AxSubjectHelper.GetAddressCountryCode(this);
        public String AddressPostalCode => AxSubjectHelper.GetAddressPostalCode(this);
        public String AddressStreet => AxSubjectHelper.GetAddressStreet(this);
        public String AddressStreetNumber => AxSubjectHelper.GetAddressStreetNumber(this);
        public String EmailAddress => AxSubjectHelper.GetEmailAddress(this);
        public String PhoneNumber => AxSubjectHelper.GetPhoneNumber(this);
        
		[DataMember(Order = 16)]
		public String ShortName { get; set; }

        /// <summary>
        /// Date of birth.
        /// </summary>
		[DataMember(Order = 17)]
		public DateTime DayOfBirth { get; set; }

		[DataMember(Order = 18)]
		public String FirstName { get; set; }

		[DataMember(Order = 19)]
		public String LastName { get; set; }

    	/// <summary>
		/// Titles behind the name such Ing. (Ph.D)
		/// </summary>
		[DataMember(Order = 20)]
		public String TitleAfter { get; set; }

        /// <summary>
        /// Titles before the name i.e. Mgr.
        /// </summary>
		[DataMember(Order = 21)]
		public String TitleBefore { get; set; }
        #endregion
    }
}
