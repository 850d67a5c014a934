/*
 * Persistent record of one OAuth authorization in progress, with no behaviour of its own: it
 * stores a database name, the state value and code, the provider GUID, an optional connection GUID
 * with a label, creation and processing times, a processed flag, an error message and an
 * encryption key. Every member is read and written by name through the base class's GetMemberValue
 * and SetMemberValue, with no backing fields.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("OAuth pending request")]
    public class OAuthPendingRequest : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }
        public OAuthPendingRequest(Session session) : base(session) { }

        /// <summary>
        /// No Size attribute, so the column takes XPO's default string length; the other strings
        /// set their own limits.
        /// </summary>
        [AXBindable("Database Name")]
        public string DatabaseName
        {
            get { return GetMemberValue<string>(nameof(DatabaseName)); }
            set { SetMemberValue(value, nameof(DatabaseName)); }
        }

        [Size(256), AXBindable("State")]
        public string State
        {
            get { return GetMemberValue<string>(nameof(State)); }
            set { SetMemberValue(value, nameof(State)); }
        }

        [Size(2000), AXBindable("Code")]
        public string Code
        {
            get { return GetMemberValue<string>(nameof(Code)); }
            set { SetMemberValue(value, nameof(Code)); }
        }

        [AXBindable("Provider GUID")]
        public Guid ProviderGuid
        {
            get { return GetMemberValue<Guid>(nameof(ProviderGuid)); }
            set { SetMemberValue(value, nameof(ProviderGuid)); }
        }

        [AXBindable("Create Time")]
        public DateTime CreateTime
        {
            get { return GetMemberValue<DateTime>(nameof(CreateTime)); }
            set { SetMemberValue(value, nameof(CreateTime)); }
        }

        [AXBindable("Processed Time")]
        public DateTime ProcessedTime
        {
            get { return GetMemberValue<DateTime>(nameof(ProcessedTime)); }
            set { SetMemberValue(value, nameof(ProcessedTime)); }
        }

        [AXBindable("Processed")]
        public bool Processed
        {
            get { return GetMemberValue<bool>(nameof(Processed)); }
            set { SetMemberValue(value, nameof(Processed)); }
        }

        /// <summary>
        /// Size -1 is XPO's unlimited size, so the message is stored without a length cap.
        /// </summary>
        [Size(-1), AXBindable("Error Message")]
        public string ErrorMessage
        {
            get { return GetMemberValue<string>(nameof(ErrorMessage)); }
            set { SetMemberValue(value, nameof(ErrorMessage)); }
        }

        [Size(256), AXBindable("Encryption Key")]
        public string EncryptionKey
        {
            get { return GetMemberValue<string>(nameof(EncryptionKey)); }
            set { SetMemberValue(value, nameof(EncryptionKey)); }
        }

        /// <summary>
        /// Nullable, unlike ProviderGuid, so a request without a connection can hold null rather
        /// than Guid.Empty.
        /// </summary>
        [AXBindable("Connection GUID")]
        public Guid? ConnectionGuid
        {
            get { return GetMemberValue<Guid?>(nameof(ConnectionGuid)); }
            set { SetMemberValue(value, nameof(ConnectionGuid)); }
        }

        [Size(200), AXBindable("Název propojení")]
        public string ConnectionLabel
        {
            get { return GetMemberValue<string>(nameof(ConnectionLabel)); }
            set { SetMemberValue(value, nameof(ConnectionLabel)); }
        }
    }
}
