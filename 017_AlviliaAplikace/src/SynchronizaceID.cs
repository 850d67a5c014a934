/*
 * Stores, for one object's AXGUID and one synchronization schema, the identifier the object has in
 * the other system, plus the date and the version numbers on both sides at the last
 * synchronization. Records are reached from both the schema and the AXGUID through named
 * associations. An extension method goes from an object's AXGUID to the record for a given schema
 * to read that identifier.
 */
using System.Linq;
using System;
using Torravio.Framework;

using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo(("Synchronizace ID"))]
    public class SynchronizaceID : DatovyObjekt
    {
        private int _VerzeCiziPoslSync;
        private int _VerzePoslSync;
        private DateTime _DatumPoslSync;
        private string _SyncID;
        private AXGUID _GUID;
        private SchemaSynchronizace _Schema;

        public SynchronizaceID(DevExpress.Xpo.Session session)
            : base(session)
        {
        }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        [AXBindable("Schema")]
        [Association("SchemaSynchronizace-Objekty")]
        public SchemaSynchronizace Schema
        {
            get
            {
                return GetMemberValue<SchemaSynchronizace>(nameof(Schema), ref _Schema);
            }
            set
            {
                SetMemberValue<SchemaSynchronizace>(nameof(Schema), value, ref _Schema);
            }
        }

        [AXBindable("GUID")]
        [Association("AXGUID-Synchronizace")]
        public AXGUID AXGUID
        {
            get
            {
                return GetMemberValue<AXGUID>(nameof(AXGUID), ref _GUID);
            }
            set
            {
                SetMemberValue<AXGUID>(nameof(AXGUID), value, ref _GUID);
            }
        }

        [AXBindable("SyncID")]
        [Size(256)]
        public string SyncID
        {
            get
            {
                return GetMemberValue<string>(nameof(SyncID), ref _SyncID);
            }
            set
            {
                SetMemberValue<string>(nameof(SyncID), value, ref _SyncID);
            }
        }

        [AXBindable("DatumPoslSync")]
        public DateTime DatumPoslSync
        {
            get
            {
                return GetMemberValue<DateTime>(nameof(DatumPoslSync), ref _DatumPoslSync);
            }
            set
            {
                SetMemberValue<DateTime>(nameof(DatumPoslSync), value, ref _DatumPoslSync);
            }
        }

        [AXBindable("VerzeNasePoslSync")]
        public int VerzeNasePoslSync
        {
            get
            {
                // The backing field is named _VerzePoslSync, but nameof keeps the tracked member
                // name equal to the property name.
                return GetMemberValue<int>(nameof(VerzeNasePoslSync), ref _VerzePoslSync);
            }
            set
            {
                SetMemberValue<int>(nameof(VerzeNasePoslSync), value, ref _VerzePoslSync);
            }
        }

        [AXBindable("VerzeCiziPoslSync")]
        public int VerzeCiziPoslSync
        {
            get
            {
                return GetMemberValue<int>(nameof(VerzeCiziPoslSync), ref _VerzeCiziPoslSync);
            }
            set
            {
                SetMemberValue<int>(nameof(VerzeCiziPoslSync), value, ref _VerzeCiziPoslSync);
            }
        }
    }

    public static class SynchronizaceIDExtensions
    {
        /// <summary>
        /// The object's identifier in the outside system of the given schema (its SynchronizaceID through AXGUID), or null
        /// while the object is not tied to that schema.
        /// </summary>
        public static string DejSynchronizacniID(this DatovyObjekt objekt, SchemaSynchronizace schema)
        {
            // Returns null when the object has no AXGUID or when none of its records has this
            // schema. If several records share the schema, the first one in the collection is
            // used, and schemas are compared with ==.
            return objekt.GetAXGUID()?.Synchronizace.FirstOrDefault(x => x.Schema == schema)?.SyncID;
        }
    }
}
