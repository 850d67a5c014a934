/*
 * Declares the XML-serializable message types for account operations: inputs holding one string or
 * a pair of strings, and outputs holding a nullable timestamp, user detail records or a status
 * alone. Each type keeps private fields behind plain get/set properties. XmlSerializer reads and
 * writes them as elements in the sequence fixed by each Order value, qualified by the namespace in
 * the XmlType attribute. Every type named as an output holds a tDbReqStatus under dbStatus, so
 * status is read the same way from each of them. No property validates or converts its value.
 */
namespace AccessServices;

/// <summary>
/// One optional string element. Because dbDummy sets no IsNullable, a null value is left out of the
/// XML entirely, so a new instance serializes to an empty wrapper element.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tDummyInput {
    
    private string dbDummyField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public string dbDummy {
        get {
            return this.dbDummyField;
        }
        set {
            this.dbDummyField = value;
        }
    }
}

/// <summary>
/// Reply holding a nullable timestamp followed by the shared status record. The timestamp uses the
/// XmlSerializer Specified pattern, so whether it appears in the XML depends on pswExpDateSpecified
/// as well as on its value.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tGetPasswInfoOutput {
    
    private System.Nullable<System.DateTime> pswExpDateField;

    /// <summary>
    /// Starts false, so a new instance omits pswExpDate when written unless a caller also sets
    /// pswExpDateSpecified to true.
    /// </summary>
    private bool pswExpDateFieldSpecified;
    
    private tDbReqStatus dbStatusField;
    
    /// <summary>
    /// With IsNullable=true and pswExpDateSpecified true, a null value is written as an empty
    /// element marked xsi:nil rather than dropped, and reading a nil element gives null. For
    /// example, value null with the flag true gives a nil element, while a set value with the flag
    /// false gives no element at all.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
    public System.Nullable<System.DateTime> pswExpDate {
        get {
            return this.pswExpDateField;
        }
        set {
            this.pswExpDateField = value;
        }
    }
    
    /// <summary>
    /// XmlIgnore keeps this flag out of the XML itself. XmlSerializer finds it by its name pattern,
    /// checks it before writing pswExpDate, and sets it to true when reading finds that element.
    /// Setting pswExpDate alone does not change this flag.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool pswExpDateSpecified {
        get {
            return this.pswExpDateFieldSpecified;
        }
        set {
            this.pswExpDateFieldSpecified = value;
        }
    }
    
    /// <summary>
    /// Order=1 places the status after the timestamp. Since IsNullable is not set, a null reference
    /// here is omitted on write.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public tDbReqStatus dbStatus {
        get {
            return this.dbStatusField;
        }
        set {
            this.dbStatusField = value;
        }
    }
}

/// <summary>
/// Status record shared by the reply types in this file: a code, a message text and a reference
/// string. All three are kept as strings with no parsing, so any test on the code is a string
/// comparison made by callers.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tDbReqStatus {
    
    private string dbStatusCodeField;
    
    private string dbStatusMessageField;

    private string dbStatusRefNumberField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public string dbStatusCode {
        get {
            return this.dbStatusCodeField;
        }
        set {
            this.dbStatusCodeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public string dbStatusMessage {
        get {
            return this.dbStatusMessageField;
        }
        set {
            this.dbStatusMessageField = value;
        }
    }
    
    /// <summary>
    /// Unlike code and message, a null reference string is written as an explicit nil element. A
    /// written record therefore always has this element, while the other two may be missing.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
    public string dbStatusRefNumber {
        get {
            return this.dbStatusRefNumberField;
        }
        set {
            this.dbStatusRefNumberField = value;
        }
    }
}

/// <summary>
/// Reply whose only element is the shared status record.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tReqStatusOutput {
    
    private tDbReqStatus dbStatusField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public tDbReqStatus dbStatus {
        get {
            return this.dbStatusField;
        }
        set {
            this.dbStatusField = value;
        }
    }
}

/// <summary>
/// Two string elements, written old then new per their Order values. Neither sets IsNullable, so a
/// null string is dropped from the XML rather than sent empty. Nothing here checks that the two
/// differ or are non-empty.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tChngPasswInput {
    
    private string dbOldPasswordField;
    
    private string dbNewPasswordField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public string dbOldPassword {
        get {
            return this.dbOldPasswordField;
        }
        set {
            this.dbOldPasswordField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public string dbNewPassword {
        get {
            return this.dbNewPasswordField;
        }
        set {
            this.dbNewPasswordField = value;
        }
    }
}

/// <summary>
/// User detail record with 21 elements: a leading bool, name and address strings, a date, an
/// identifier, nullable type and privilege values, and company fields. It shares most members with
/// tDbUserInfo but has no common base type with it, and their Order numbers differ (biDate is 11
/// here and 10 there). Values therefore move between the two only by copying property by property.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tDbUserInfoExt2 {
    
    /// <summary>
    /// Plain bool, not nullable, so it is always written and defaults to false. A reply that omits
    /// the element also reads back as false, which cannot be told apart from an explicit false.
    /// </summary>
    private bool aifoIsdsField;
    
    private string pnGivenNamesField;
    
    private string pnLastNameField;
    
    private string adCodeField;

    private string adCityField;
    
    private string adDistrictField;
    
    private string adStreetField;
    
    private string adNumberInStreetField;
    
    private string adNumberInMunicipalityField;
    
    private string adZipCodeField;
    
    private string adStateField;
    
    private System.Nullable<System.DateTime> biDateField;
    
    private string isdsIDField;
    
    private System.Nullable<tUserType> userTypeField;
    
    private System.Nullable<long> userPrivilsField;
    
    private string icField;
    
    private string firmNameField;
    
    private string caStreetField;
    
    private string caCityField;
    
    private string caZipCodeField;
    
    private string caStateField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public bool aifoIsds {
        get {
            return this.aifoIsdsField;
        }
        set {
            this.aifoIsdsField = value;
        }
    }
    
    /// <summary>
    /// Every element from here on sets IsNullable=true. Null values are sent as nil elements, so a
    /// written record always contains all 21 elements.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
    public string pnGivenNames {
        get {
            return this.pnGivenNamesField;
        }
        set {
            this.pnGivenNamesField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
    public string pnLastName {
        get {
            return this.pnLastNameField;
        }
        set {
            this.pnLastNameField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
    public string adCode {
        get {
            return this.adCodeField;
        }
        set {
            this.adCodeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
    public string adCity {
        get {
            return this.adCityField;
        }
        set {
            this.adCityField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
    public string adDistrict {
        get {
            return this.adDistrictField;
        }
        set {
            this.adDistrictField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
    public string adStreet {
        get {
            return this.adStreetField;
        }
        set {
            this.adStreetField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
    public string adNumberInStreet {
        get {
            return this.adNumberInStreetField;
        }
        set {
            this.adNumberInStreetField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
    public string adNumberInMunicipality {
        get {
            return this.adNumberInMunicipalityField;
        }
        set {
            this.adNumberInMunicipalityField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
    public string adZipCode {
        get {
            return this.adZipCodeField;
        }
        set {
            this.adZipCodeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
    public string adState {
        get {
            return this.adStateField;
        }
        set {
            this.adStateField = value;
        }
    }
    
    /// <summary>
    /// DataType="date" writes only the calendar date as xs:date and drops any time of day, and
    /// reading yields a DateTime at midnight. A null value becomes a nil element.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=11)]
    public System.Nullable<System.DateTime> biDate {
        get {
            return this.biDateField;
        }
        set {
            this.biDateField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
    public string isdsID {
        get {
            return this.isdsIDField;
        }
        set {
            this.isdsIDField = value;
        }
    }
    
    /// <summary>
    /// A nil element reads back as null. A value that is not among the XML names of tUserType makes
    /// deserialization throw.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
    public System.Nullable<tUserType> userType {
        get {
            return this.userTypeField;
        }
        set {
            this.userTypeField = value;
        }
    }
    
    /// <summary>
    /// The number is stored as received with no decoding here. A null value becomes a nil element.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=14)]
    public System.Nullable<long> userPrivils {
        get {
            return this.userPrivilsField;
        }
        set {
            this.userPrivilsField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
    public string ic {
        get {
            return this.icField;
        }
        set {
            this.icField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
    public string firmName {
        get {
            return this.firmNameField;
        }
        set {
            this.firmNameField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
    public string caStreet {
        get {
            return this.caStreetField;
        }
        set {
            this.caStreetField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=18)]
    public string caCity {
        get {
            return this.caCityField;
        }
        set {
            this.caCityField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=19)]
    public string caZipCode {
        get {
            return this.caZipCodeField;
        }
        set {
            this.caZipCodeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=20)]
    public string caState {
        get {
            return this.caStateField;
        }
        set {
            this.caStateField = value;
        }
    }
}

/// <summary>
/// Reply pairing a tDbUserInfoExt2 record with the status record, user data first. Neither element
/// sets IsNullable, so a null record is left out on write. A reply without the record reads back
/// with dbUserInfo null, which callers need to test before use.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tGetUserInfoOutput2 {
    
    private tDbUserInfoExt2 dbUserInfoField;
    
    private tDbReqStatus dbStatusField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public tDbUserInfoExt2 dbUserInfo {
        get {
            return this.dbUserInfoField;
        }
        set {
            this.dbUserInfoField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public tDbReqStatus dbStatus {
        get {
            return this.dbStatusField;
        }
        set {
            this.dbStatusField = value;
        }
    }
}

/// <summary>
/// User detail record with 20 elements, all with IsNullable=true, so a written record always has
/// every element, nil where the value is null. Compared with tDbUserInfoExt2, it has pnFirstName,
/// pnMiddleName, pnLastNameAtBirth and userID. In their place, tDbUserInfoExt2 has aifoIsds,
/// pnGivenNames, adCode, adDistrict and isdsID.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tDbUserInfo {
    
    private string pnFirstNameField;
    
    private string pnMiddleNameField;
    
    private string pnLastNameField;
    
    private string pnLastNameAtBirthField;
    
    private string adCityField;
    
    private string adStreetField;
    
    private string adNumberInStreetField;
    
    private string adNumberInMunicipalityField;
    
    private string adZipCodeField;

    private string adStateField;
    
    private System.Nullable<System.DateTime> biDateField;
    
    private string userIDField;
    
    private System.Nullable<tUserType> userTypeField;
    
    private System.Nullable<long> userPrivilsField;
    
    private string icField;
    
    private string firmNameField;
    
    private string caStreetField;
    
    private string caCityField;
    
    private string caZipCodeField;
    
    private string caStateField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
    public string pnFirstName {
        get {
            return this.pnFirstNameField;
        }
        set {
            this.pnFirstNameField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
    public string pnMiddleName {
        get {
            return this.pnMiddleNameField;
        }
        set {
            this.pnMiddleNameField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
    public string pnLastName {
        get {
            return this.pnLastNameField;
        }
        set {
            this.pnLastNameField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
    public string pnLastNameAtBirth {
        get {
            return this.pnLastNameAtBirthField;
        }
        set {
            this.pnLastNameAtBirthField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
    public string adCity {
        get {
            return this.adCityField;
        }
        set {
            this.adCityField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
    public string adStreet {
        get {
            return this.adStreetField;
        }
        set {
            this.adStreetField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
    public string adNumberInStreet {
        get {
            return this.adNumberInStreetField;
        }
        set {
            this.adNumberInStreetField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
    public string adNumberInMunicipality {
        get {
            return this.adNumberInMunicipalityField;
        }
        set {
            this.adNumberInMunicipalityField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
    public string adZipCode {
        get {
            return this.adZipCodeField;
        }
        set {
            this.adZipCodeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
    public string adState {
        get {
            return this.adStateField;
        }
        set {
            this.adStateField = value;
        }
    }
    
    /// <summary>
    /// Same xs:date handling as in tDbUserInfoExt2, but at Order 10, since ten elements precede it
    /// here against eleven there.
    /// </summary>
    [global::System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=10)]
    public System.Nullable<System.DateTime> biDate {
        get {
            return this.biDateField;
        }
        set {
            this.biDateField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
    public string userID {
        get {
            return this.userIDField;
        }
        set {
            this.userIDField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
    public System.Nullable<tUserType> userType {
        get {
            return this.userTypeField;
        }
        set {
            this.userTypeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
    public System.Nullable<long> userPrivils {
        get {
            return this.userPrivilsField;
        }
        set {
            this.userPrivilsField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=14)]
    public string ic {
        get {
            return this.icField;
        }
        set {
            this.icField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
    public string firmName {
        get {
            return this.firmNameField;
        }
        set {
            this.firmNameField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
    public string caStreet {
        get {
            return this.caStreetField;
        }
        set {
            this.caStreetField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
    public string caCity {
        get {
            return this.caCityField;
        }
        set {
            this.caCityField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=18)]
    public string caZipCode {
        get {
            return this.caZipCodeField;
        }
        set {
            this.caZipCodeField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=19)]
    public string caState {
        get {
            return this.caStateField;
        }
        set {
            this.caStateField = value;
        }
    }
}

/// <summary>
/// Same shape as tGetUserInfoOutput2 but holding a tDbUserInfo. The two reply types are unrelated
/// classes, so code handling both needs separate paths or a mapping between them.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
[global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
public class tGetUserInfoOutput {
    
    private tDbUserInfo dbUserInfoField;
    
    private tDbReqStatus dbStatusField;
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
    public tDbUserInfo dbUserInfo {
        get {
            return this.dbUserInfoField;
        }
        set {
            this.dbUserInfoField = value;
        }
    }
    
    [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
    public tDbReqStatus dbStatus {
        get {
            return this.dbStatusField;
        }
        set {
            this.dbStatusField = value;
        }
    }
}
