/*
 * Company-wide settings section, passed the fixed name "Podnik" for its NastaveniBase base.
 * Properties marked AXSerializable or AXEnumSerializable carry EET, signature, licence, document
 * storage, API, SMTP, SMS, external service credentials and program options. Some keep their value
 * in fields of this object. The storage, Azure, API, SMTP and SMSConnect properties instead read
 * and write static state of DokumentyHelper, AzureDokumenty and Komunikace, so assigning them
 * changes that state at once for the whole process and reading them shows its current value.
 * JeSMTPServerNakonfigurovan, JeSmsBranaNakonfigurovana and VychoziZpusobOdeslaniEmailu combine
 * several of these values.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Security.Cryptography;

namespace Alvilia.Aplikace;


public class PodnikoveNastaveni : NastaveniBase
{
    public enum DruhEETEnum
    {
        Bez_evidence, Zkušební_provoz, Ostrý_provoz
    }

    /// <summary>
    /// Passes the fixed section name "Podnik" to the base settings class.
    /// </summary>
    public PodnikoveNastaveni()
        : base("Podnik")
    {
    }

    private string _LicencniKod;
    private string _Ico;
    private Alvilia.Aplikace.DruhEETEnum druhEET;
    private bool odesilatEmailyPresSMTP;
    private VychoziZpusobOdeslaniEmailuFirmyEnum? _VychoziZpusobOdeslaniEmailu;
    private string creditCheckLogin;
    private string creditCheckHeslo;
    private string daktelaLogin;
    private string daktelaHeslo;
    private string daktelaApi;
    private bool odesilatSmsPresBranu;
    private int _MaximalniPocetZnakuSMS;
    private string _DatovaSchrankaMaterskeFirmy;
    private bool _OdesilatMetriky;
    /// <summary>
    /// Fulltext checking starts enabled; the other fields start at their type defaults, except the
    /// registration address below.
    /// </summary>
    private bool _KontrolovatFulltext = true;
    /// <summary>
    /// The registration address has a built-in default that applies until a value is assigned.
    /// </summary>
    private string adresaProRegistraci = "https://www.creditcheck.cz/FormRegistrationWS.aspx";

    [AXEnumSerializable]
    [Category("EET")]
    [DisplayName("Evidence EET")]
    public Alvilia.Aplikace.DruhEETEnum DruhEET
    {
        get
        {
            return this.druhEET;
        }
        set
        {
            this.druhEET = value;
        }
    }

    [AXSerializable]
    [Category("EET")]
    [DisplayName("Sériové číslo certifikátu k EET")]
    public string CisloCerifikatuEET { get; set; }

    [AXSerializable]
    [Category("EET")]
    [DisplayName("Registrace tržeb SK")]
    public bool REGTrzebSK { get; set; }

    [AXSerializable]
    [Category("Uživatelská knihovna")]
    [DisplayName("Uživatelská knihovna")]
    public string UzivatelskaKnihovna { get; set; }

    [AXSerializable]
    [Category("Podpis")]
    [DisplayName("Sériové číslo certifikátu el. podpisu")]
    public string CisloCerifikatuPodpisu { get; set; }

    /// <summary>
    /// Backed by _Ico; assigning the current value again returns early and leaves the field
    /// untouched.
    /// </summary>
    [AXSerializable]
    public string IcoMajiteleLicence
    {
        get
        {
            return this._Ico;
        }
        set
        {
            if (this._Ico == value)
                return;
            this._Ico = value;
        }
    }

    [AXSerializable]
    public string ObchodniRejstrik { get; set; }

    /// <summary>
    /// Unlike the neighbouring licence properties, LicencniKod carries no AXSerializable attribute.
    /// </summary>
    public string LicencniKod
    {
        get
        {
            return this._LicencniKod;
        }
        set
        {
            if (this._LicencniKod == value)
                return;
            this._LicencniKod = value;
        }
    }

    [AXBindable("Torravio účet")]
    [AXSerializable]
    [Category("Licence")]
    public string LicenceJmeno { get; set; }

    /// <summary>
    /// PasswordPropertyText makes property grids show this value masked.
    /// </summary>
    [AXBindable("Torravio heslo")]
    [AXSerializable]
    [Category("Licence")]
    [PasswordPropertyText]
    public string LicenceHeslo { get; set; }

    /// <summary>
    /// Has no backing field: the value lives in the static DokumentyHelper.TypUloziste, so every
    /// instance of these settings shares it, and setting it switches the storage type immediately.
    /// </summary>
    [AXEnumSerializable]
    [Category("Dokumenty")]
    public TypUlozisteEnum TypPristupuKDokumentum
    {
        get
        {
            return DokumentyHelper.TypUloziste;
        }
        set
        {
            DokumentyHelper.TypUloziste = value;
        }
    }

    /// <summary>
    /// StorageKey, StorageName and Container pass straight through to static AzureDokumenty members
    /// and are shared in the same way.
    /// </summary>
    [AXSerializable]
    [Category("Dokumenty - Azure")]
    public string StorageKey
    {
        get
        {
            return AzureDokumenty.StorageKey;
        }
        set
        {
            AzureDokumenty.StorageKey = value;
        }
    }

    /// <summary>
    /// Blank or whitespace input is stored as null, e.g. "  " becomes null, so the API URL is
    /// either null or non-blank text.
    /// </summary>
    [AXSerializable]
    [Category("API")]
    public string APIUrl
    {
        get
        {
            return Komunikace.API.APIUrl;
        }
        set
        {
            if (string.IsNullOrWhiteSpace(value))
                value = null;
            Komunikace.API.APIUrl = value;
        }
    }

    /// <summary>
    /// Reads and writes the static Komunikace.API.SignalR flag directly.
    /// </summary>
    [AXSerializable]
    [Category("API")]
    public bool SignalR
    {
        get
        {
            return Komunikace.API.SignalR;
        }
        set
        {
            Komunikace.API.SignalR = value;
        }
    }

    [AXSerializable]
    [Category("Dokumenty - Azure")]
    public string StorageName
    {
        get
        {
            return AzureDokumenty.StorageName;
        }
        set
        {
            AzureDokumenty.StorageName = value;
        }
    }

    [AXSerializable]
    [Category("Dokumenty - Azure")]
    public string Container
    {
        get
        {
            return AzureDokumenty.Container;
        }
        set
        {
            AzureDokumenty.Container = value;
        }
    }

    /// <summary>
    /// True only when SMTP sending is enabled and server, sender and password are all non-null;
    /// only null is checked, so an empty password still counts as configured.
    /// </summary>
    public bool JeSMTPServerNakonfigurovan
    {
        get
        {
            if (this.OdesilatEmailyPresSMTP && this.SMTPServer != null && this.EmailOdesilateleSMTP != null)
                return this.HesloOdesilateleSMTP != null;
            return false;
        }
    }

    /// <summary>
    /// Follows the same pattern for the SMS gateway: the enabled flag plus a non-null login and
    /// password.
    /// </summary>
    public bool JeSmsBranaNakonfigurovana
    {
        get
        {
            if (this.OdesilatSmsPresBranu && this.LoginSMSConnect != null)
                return this.HesloSMSConnect != null;
            return false;
        }
    }

    [Category("Připomínky")]
    [AXSerializable]
    public bool KontrolovatPripominky { get; set; }

    [AXSerializable]
    [Category("SMTP")]
    public bool OdesilatEmailyPresSMTP
    {
        get
        {
            return this.odesilatEmailyPresSMTP;
        }
        set
        {
            this.odesilatEmailyPresSMTP = value;
        }
    }

    /// <summary>
    /// Until a value is assigned, the default follows OdesilatEmailyPresSMTP, with true giving SMTP
    /// and false giving PostovniKlient. After any assignment the stored value applies, even if the
    /// SMTP flag changes later.
    /// </summary>
    [AXEnumSerializable]
    [Category("SMTP")]
    [DisplayName("Výchozí odeslání emailu")]
    public VychoziZpusobOdeslaniEmailuFirmyEnum VychoziZpusobOdeslaniEmailu
    {
        get
        {
            VychoziZpusobOdeslaniEmailuFirmyEnum? nullable = this._VychoziZpusobOdeslaniEmailu;
            if (!nullable.HasValue)
                return !this.OdesilatEmailyPresSMTP ? VychoziZpusobOdeslaniEmailuFirmyEnum.PostovniKlient : VychoziZpusobOdeslaniEmailuFirmyEnum.SMTP;
            return nullable.GetValueOrDefault();
        }
        set
        {
            this._VychoziZpusobOdeslaniEmailu = new VychoziZpusobOdeslaniEmailuFirmyEnum?(value);
        }
    }

    /// <summary>
    /// This property and the next four map onto the shared Komunikace.SMTPBrana object, whose host,
    /// user name and password JeSMTPServerNakonfigurovan checks.
    /// </summary>
    [AXSerializable]
    [Category("SMTP")]
    public string SMTPServer
    {
        get
        {
            return Komunikace.SMTPBrana.Host;
        }
        set
        {
            Komunikace.SMTPBrana.Host = value;
        }
    }

    [AXSerializable]
    [Category("SMTP")]
    public int SMTPServerPort
    {
        get
        {
            return Komunikace.SMTPBrana.Port;
        }
        set
        {
            Komunikace.SMTPBrana.Port = value;
        }
    }

    [AXSerializable]
    [Category("SMTP")]
    public string EmailOdesilateleSMTP
    {
        get
        {
            return Komunikace.SMTPBrana.UserName;
        }
        set
        {
            Komunikace.SMTPBrana.UserName = value;
        }
    }

    [AXSerializable]
    [Category("SMTP")]
    public string HesloOdesilateleSMTP
    {
        get
        {
            return Komunikace.SMTPBrana.Password;
        }
        set
        {
            Komunikace.SMTPBrana.Password = value;
        }
    }

    [AXSerializable]
    [Category("SMTP")]
    public int IntervalOdesilaniEmailu
    {
        get
        {
            return Komunikace.SMTPBrana.IntervalOdesilaniEmailu;
        }
        set
        {
            Komunikace.SMTPBrana.IntervalOdesilaniEmailu = value;
        }
    }

    /// <summary>
    /// These credentials and the registration address that follows are kept only in this object's
    /// fields.
    /// </summary>
    [AXSerializable]
    [Category("CreditCheck")]
    public string CreditCheckLogin
    {
        get
        {
            return this.creditCheckLogin;
        }
        set
        {
            this.creditCheckLogin = value;
        }
    }

    [AXSerializable]
    [Category("CreditCheck")]
    public string CreditCheckHeslo
    {
        get
        {
            return this.creditCheckHeslo;
        }
        set
        {
            this.creditCheckHeslo = value;
        }
    }

    [AXSerializable]
    [Category("CreditCheck")]
    public string AdresaProRegistraci
    {
        get
        {
            return this.adresaProRegistraci;
        }
        set
        {
            this.adresaProRegistraci = value;
        }
    }

    /// <summary>
    /// These three values are likewise kept only in this object's fields.
    /// </summary>
    [AXSerializable]
    [Category("Daktela")]
    public string DaktelaLogin
    {
        get
        {
            return this.daktelaLogin;
        }
        set
        {
            this.daktelaLogin = value;
        }
    }

    [AXSerializable]
    [Category("Daktela")]
    public string DaktelaHeslo
    {
        get
        {
            return this.daktelaHeslo;
        }
        set
        {
            this.daktelaHeslo = value;
        }
    }

    [AXSerializable]
    [Category("Daktela")]
    public string DaktelaApi
    {
        get
        {
            return this.daktelaApi;
        }
        set
        {
            this.daktelaApi = value;
        }
    }

    [AXSerializable]
    [Category("SMS")]
    public bool OdesilatSmsPresBranu
    {
        get
        {
            return this.odesilatSmsPresBranu;
        }
        set
        {
            this.odesilatSmsPresBranu = value;
        }
    }

    /// <summary>
    /// The three OpenVOX-prefixed properties are stored here, whereas LoginSMSConnect and
    /// HesloSMSConnect live on Komunikace.SmsBrana.
    /// </summary>
    [AXSerializable]
    [Category("SMS")]
    public string OpenVOXUrl { get; set; }

    [AXSerializable]
    [Category("SMS")]
    public string OpenVOXLogin { get; set; }

    [AXSerializable]
    [Category("SMS")]
    public string OpenVOXHeslo { get; set; }

    /// <summary>
    /// Passes through to Komunikace.SmsBrana; JeSmsBranaNakonfigurovana requires it to be non-null.
    /// </summary>
    [AXSerializable]
    [Category("SMS")]
    public string LoginSMSConnect
    {
        get
        {
            return Komunikace.SmsBrana.LoginSMSConnect;
        }
        set
        {
            Komunikace.SmsBrana.LoginSMSConnect = value;
        }
    }

    [AXSerializable]
    [Category("SMS")]
    public string HesloSMSConnect
    {
        get
        {
            return Komunikace.SmsBrana.PasswordSMSConnect;
        }
        set
        {
            Komunikace.SmsBrana.PasswordSMSConnect = value;
        }
    }

    /// <summary>
    /// Starts at 0 and accepts any int.
    /// </summary>
    [AXSerializable]
    [Category("SMS")]
    public int MaximalniPocetZnakuSMS
    {
        get
        {
            return this._MaximalniPocetZnakuSMS;
        }
        set
        {
            this._MaximalniPocetZnakuSMS = value;
        }
    }

    /// <summary>
    /// Assigning the current value returns early, as in the two program properties below.
    /// </summary>
    [Category("Různé")]
    [AXSerializable]
    public string DatovaSchrankaMaterskeFirmy
    {
        get
        {
            return this._DatovaSchrankaMaterskeFirmy;
        }
        set
        {
            if (this._DatovaSchrankaMaterskeFirmy == value)
                return;
            this._DatovaSchrankaMaterskeFirmy = value;
        }
    }

    [Category("Různé")]
    [AXSerializable]
    public bool GenerovatVychoziBaliky { get; set; }

    [AXSerializable]
    [Category("Program")]
    public bool OdesilatMetriky
    {
        get
        {
            return this._OdesilatMetriky;
        }
        set
        {
            if (this._OdesilatMetriky == value)
                return;
            this._OdesilatMetriky = value;
        }
    }

    /// <summary>
    /// The field initializer makes this true until a value is assigned.
    /// </summary>
    [AXSerializable]
    [Category("Program")]
    public bool KontrolovatFulltext
    {
        get
        {
            return this._KontrolovatFulltext;
        }
        set
        {
            if (this._KontrolovatFulltext == value)
                return;
            this._KontrolovatFulltext = value;
        }
    }
}
