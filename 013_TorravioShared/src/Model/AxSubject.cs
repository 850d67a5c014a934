/*
 * Data-contract record of a subject with three postal addresses, an email and two phone numbers.
 * Each is held as a nullable id plus an object property whose getter goes through the base-class
 * GetObject. Convenience properties such as AddressCity and PhoneNumber carry no DataMember. Each
 * read of them hands the whole subject to AxSubjectHelper, so they are computed on every access
 * and are left out of serialized output. ShortName takes Order 16, after the last link pair.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxSubject : AxDataObjectBase<IAxSubject>, IAxSubject
{
    /// <summary>
    /// These fields cache the objects assigned directly. The matching Id properties are separate,
    /// and no setter here updates them.
    /// </summary>
    private AxPostalAddress _BillingAddress;
    private AxPostalAddress _CorespondenceAddress;
    private AxEmailAddress _Email;
    private AxPhoneNumber _Phone;
    private AxPhoneNumber _Phone2;
    private AxPostalAddress _RegisteredAddress;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public int? BillingAddressId { get; set; }

    [DataMember(Order = 5)]
    public AxPostalAddress BillingAddress {
        // The getter passes the cached field and BillingAddressId to GetObject. The setter writes
        // only the field.
        get { return GetObject<AxPostalAddress>(_BillingAddress, BillingAddressId); }
        set { _BillingAddress = value; }
    }

    IAxPostalAddress IAxSubject.BillingAddress {
        get { return BillingAddress; }
        // Through the interface, the stored value is the CopyTo result built from the current
        // address, the incoming value and the id, not the incoming object. The same pattern
        // repeats for every link below.
        set { _BillingAddress = CopyTo<AxPostalAddress, IAxPostalAddress>(BillingAddress, value, BillingAddressId); }
    }

    [DataMember(Order = 6)]
    public int? CorespondenceAddressId { get; set; }

    [DataMember(Order = 7)]
    public AxPostalAddress CorespondenceAddress {
        get { return GetObject<AxPostalAddress>(_CorespondenceAddress, CorespondenceAddressId); }
        set { _CorespondenceAddress = value; }
    }

    IAxPostalAddress IAxSubject.CorespondenceAddress {
        get { return CorespondenceAddress; }
        set { _CorespondenceAddress = CopyTo<AxPostalAddress, IAxPostalAddress>(CorespondenceAddress, value, CorespondenceAddressId); }
    }

    [DataMember(Order = 8)]
    public int? EmailId { get; set; }

    [DataMember(Order = 9)]
    public AxEmailAddress Email {
        get { return GetObject<AxEmailAddress>(_Email, EmailId); }
        set { _Email = value; }
    }

    IAxEmailAddress IAxSubject.Email {
        get { return Email; }
        set { _Email = CopyTo<AxEmailAddress, IAxEmailAddress>(Email, value, EmailId); }
    }

    [DataMember(Order = 10)]
    public int? PhoneId { get; set; }

    [DataMember(Order = 11)]
    public AxPhoneNumber Phone {
        get { return GetObject<AxPhoneNumber>(_Phone, PhoneId); }
        set { _Phone = value; }
    }

    IAxPhoneNumber IAxSubject.Phone {
        get { return Phone; }
        set { _Phone = CopyTo<AxPhoneNumber, IAxPhoneNumber>(Phone, value, PhoneId); }
    }

    [DataMember(Order = 12)]
    public int? Phone2Id { get; set; }

    [DataMember(Order = 13)]
    public AxPhoneNumber Phone2 {
        get { return GetObject<AxPhoneNumber>(_Phone2, Phone2Id); }
        set { _Phone2 = value; }
    }

    IAxPhoneNumber IAxSubject.Phone2 {
        get { return Phone2; }
        set { _Phone2 = CopyTo<AxPhoneNumber, IAxPhoneNumber>(Phone2, value, Phone2Id); }
    }

    [DataMember(Order = 14)]
    public int? RegisteredAddressId { get; set; }

    [DataMember(Order = 15)]
    public AxPostalAddress RegisteredAddress {
        get { return GetObject<AxPostalAddress>(_RegisteredAddress, RegisteredAddressId); }
        set { _RegisteredAddress = value; }
    }

    IAxPostalAddress IAxSubject.RegisteredAddress {
        get { return RegisteredAddress; }
        set { _RegisteredAddress = CopyTo<AxPostalAddress, IAxPostalAddress>(RegisteredAddress, value, RegisteredAddressId); }
    }

    /// <summary>
    /// Computed on each read by AxSubjectHelper from the whole subject. It has no backing field and
    /// no DataMember, so it is neither cached nor serialized.
    /// </summary>
    public string AddressCity {
        get {
            return AxSubjectHelper.GetAddressCity(this);
        }
    }

    public string AddressCountryCode {
        get {
            // Calls GetAddressCountryCode.
            return AxSubjectHelper.GetAddressCountryCode(this);
        }
    }

    public string AddressPostalCode {
        get {
            return AxSubjectHelper.GetAddressPostalCode(this);
        }
    }

    public string AddressStreet {
        get {
            return AxSubjectHelper.GetAddressStreet(this);
        }
    }

    public string AddressStreetNumber {
        get {
            return AxSubjectHelper.GetAddressStreetNumber(this);
        }
    }

    /// <summary>
    /// Unlike AxUser.EmailAddress, which is a stored field, this value is derived on every read
    /// from the subject.
    /// </summary>
    public string EmailAddress {
        get {
            return AxSubjectHelper.GetEmailAddress(this);
        }
    }

    public string PhoneNumber {
        get {
            return AxSubjectHelper.GetPhoneNumber(this);
        }
    }

    /// <summary>
    /// Order 16 follows RegisteredAddress at 15, because the computed properties above take no
    /// order.
    /// </summary>
    [DataMember(Order = 16)]
    public string ShortName { get; set; }
}
