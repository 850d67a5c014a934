/*
 * Persists one connection to an external service and its credentials: OAuth client data and
 * tokens, an API key, a user name and password, certificate bytes with their password and
 * thumbprint, and free-form JSON. ServiceCode and IsEnabled are the fields the shown helper code
 * queries. StartOauthOnClient picks the first enabled connection whose ServiceCode equals the
 * chosen provider's code. It passes that connection's Guid to StartOAuth, which writes it into the
 * pending OAuth request.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;


namespace Alvilia.Aplikace
{
    [DataInfo("Integration connection")]
    public class IntegrationConnection : DatovyObjekt
    {
        public override bool GenerujeGUID => true;

        public IntegrationConnection(Session session) : base(session) { }

        /// <summary>
        /// Nullable, so a connection can exist without a link to a provider.
        /// </summary>
        [AXBindable("Provider GUID")]
        public Guid? ProviderGuid 
        { get => GetMemberValue<Guid>();
            set => SetMemberValue(value); }

        /// <summary>
        /// Matched by exact equality against IntegrationProvider.ServiceCode, which has the same
        /// 50-character limit.
        /// </summary>
        [Size(50)]
        [AXBindable("Kód služby")]
        public string ServiceCode
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(20)]
        [AXBindable("Prostředí")]
        public string Environment
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(200)]
        [AXBindable("Název")]
        public string ConnectionLabel
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }
        [AXBindable("Přihlášeno")]
        public bool Prihlaseno
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }
        /// <summary>
        /// Only connections with this flag set are found by StartOauthOnClient. If none match,
        /// StartOAuth runs with a null connection Guid.
        /// </summary>
        [AXBindable("Aktivní")]
        public bool IsEnabled
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// These credentials are separate from the provider's ClientId and ClientSecret. StartOAuth
        /// builds its request from the provider's values, not from these.
        /// </summary>
        [Size(2000)]
        [AXBindable("Client ID")]
        public string ClientId
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(2000)]
        [AXBindable("Client secret")]
        public string ClientSecret
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(2000)]
        [AXBindable("Refresh Token")]
        public string RefreshToken 
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value); }

        [Size(2000)]
        [AXBindable("Access Token")]
        public string AccessToken
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// The field is a DateTime, so it holds a point in time rather than a lifetime in seconds.
        /// </summary>
        [AXBindable("Expirace")]
        public DateTime ExpiresIn
        {
            get => GetMemberValue<DateTime>();
            set => SetMemberValue(value);
        }

        [AXBindable("Token type")]
        public string TokenType
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Non-nullable like ExpiresIn, so an unset value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        [AXBindable("Vytvořeno")]
        public DateTime IssuedAt
        {
            get => GetMemberValue<DateTime>();
            set => SetMemberValue(value);
        }

        [Size(256)]
        [AXBindable("Scopes")]
        public string Scopes
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Size(-1) removes the XPO length limit for the API key.
        /// </summary>
        [Size(-1)]
        [AXBindable("API klíč")]
        public string ApiKey
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(100)]
        [AXBindable("CloudId")]
        public string CloudId
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(200)]
        [AXBindable("Uživatelské jméno")]
        public string? Username
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(500)]
        [AXBindable("Heslo")]
        public string? Password
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Stores the certificate as raw bytes with no size limit. CertificatePassword and
        /// CertificateThumbprint are kept beside it.
        /// </summary>
        [Size(-1)]
        [AXBindable("Certifikát")]
        public byte[]? Certificate
        {
            get => GetMemberValue<byte[]>();
            set => SetMemberValue(value);
        }

        [Size(500)]
        [AXBindable("Heslo certifikátu")]
        public string? CertificatePassword
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(100)]
        [AXBindable("Thumbprint")]
        public string? CertificateThumbprint
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Nullable, unlike the token dates, so a missing certificate expiry stays distinguishable
        /// from a real date.
        /// </summary>
        [AXBindable("Expirace certifikátu")]
        public DateTime? CertificateExpiry
        {
            get => GetMemberValue<DateTime?>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Unbounded text for settings that have no dedicated column.
        /// </summary>
        [Size(-1)]
        [AXBindable("Json config")]
        public string JsonConfig
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }
    }
}
