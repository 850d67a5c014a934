/*
 * Persists one encrypted key string and its creation time per database name. The unique index on
 * DatabaseName allows at most one row for each name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Client encryption config")]
    public class ClientEncryptionConfig : DatovyObjekt
    {
        public override bool GenerujeGUID => false;

        public ClientEncryptionConfig(Session session) : base(session) { }

        [Size(200)]
        [Indexed(Unique=true)]
        [AXBindable("Databáze")]
        public string DatabaseName
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Size(-1) removes the XPO length limit, so a key of any length fits.
        /// </summary>
        [Size(-1)]
        [AXBindable("Šifrovaný klíč")]
        public string EncryptedKey
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Vytvořeno")]
        public DateTime CreatedAt
        {
            get => GetMemberValue<DateTime>();
            set => SetMemberValue(value);
        }
    }
}
