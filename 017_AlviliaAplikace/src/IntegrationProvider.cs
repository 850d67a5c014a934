/*
 * Persists the configuration of an external service provider: OAuth endpoints and client
 * credentials, API keys, base URL, flags and descriptive data. StartOAuth selects an enabled
 * provider by ServiceCode and refuses it when AuthorizationEndpoint or ClientId is empty. It
 * builds the authorization URL from the first RedirectUri entry and the Scopes text, and uses
 * ProviderName in its messages. The provider's Guid goes into the pending request, or Guid.Empty
 * if it is null. StartOauthOnClient takes the first enabled provider and looks up a connection
 * with the same ServiceCode.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;


namespace Alvilia.Aplikace
{
    [DataInfo("Integration provider")]
    public class IntegrationProvider : DatovyObjekt
    {
        public override bool GenerujeGUID => true;

        public IntegrationProvider(Session session) : base(session) { }

        /// <summary>
        /// Lookup key that links providers to IntegrationConnection records and to the serviceCode
        /// argument of StartOAuth.
        /// </summary>
        [Size(50)]
        [AXBindable("Kód služby")]
        public string ServiceCode
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Has no Size attribute, so XPO's default string length applies.
        /// </summary>
        [AXBindable("Název")]
        public string ProviderName
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(2000)]
        [AXBindable("Bearer token")]
        public string BearerToken
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// StartOAuth returns an error message when this is null or empty.
        /// </summary>
        [Size(2000)]
        [AXBindable("Autorizační endpoint")]
        public string AuthorizationEndpoint
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(2000)]
        [AXBindable("Token endpoint")]
        public string TokenEndpoint
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Required by StartOAuth in the same way as AuthorizationEndpoint.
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

        /// <summary>
        /// Holds one or more URIs separated by commas; StartOAuth sends only the first.
        /// </summary>
        [Size(2000)]
        [AXBindable("Redirect URI")]
        public string RedirectUri
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Passed as is to OAuth.GetCodeRequest.
        /// </summary>
        [Size(256)]
        [AXBindable("Scopes")]
        public string Scopes
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Response Type")]
        public string ResponseType
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }
        [AXBindable("Grant types")]
        public string GrantTypes
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Token type")]
        public string TokenType
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(3000)]
        [AXBindable("Software Statement")]
        public string SoftwareStatement
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Size(-1) removes the XPO length limit; the same holds for DataApiKey below.
        /// </summary>
        [Size(-1)]
        [AXBindable("OAuth API klíč")]
        public string OAuthApiKey
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(-1)]
        [AXBindable("Datový API klíč")]
        public string DataApiKey
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(500)]
        [AXBindable("Bázová URL")]
        public string? ApiBaseUrl
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Providers with this flag cleared are ignored by both StartOAuth and StartOauthOnClient.
        /// </summary>
        [AXBindable("Aktivní")]
        public bool IsEnabled
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }

        [Size(50)]
        [AXBindable("Typ autorizace")]
        public string AuthType
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(50)]
        [AXBindable("Kategorie")]
        public string? Category
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(500)]
        [AXBindable("Popis")]
        public string? Description
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [Size(500)]
        [AXBindable("URL ikony")]
        public string? IconUrl
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }
        [AXBindable("Povolit více propojení")]
        public bool AllowMultiple
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }

        [AXBindable("Vyžaduje certifikát")]
        public bool RequiresCertificate
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Nullable unbounded text for settings that have no dedicated column.
        /// </summary>
        [Size(-1)]
        [AXBindable("Rozšířená konfigurace (JSON)")]
        public string? JsonConfig
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }
    }
}
