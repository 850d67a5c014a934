/*
 * Persistent record of a correction made to a warehouse document's work, keyed by a
 * caller-supplied operation id and carrying a unique audit id. It stores who made the correction,
 * from which device, why, a 32-byte payload hash, the expected and resulting work revisions and a
 * JSON result. A new record stamps its creation time in UTC, and saving is refused unless Work
 * matches WarehouseId and DocumentId and the ids and hash are present. Link and legacy assignment
 * records point back to a correction through their Correction property.
 */
namespace Alvilia.Aplikace
{
    using System;
    using DevExpress.Xpo;
    using Torravio.Framework;
    using Alvilia.Aplikace;
    [Persistent("wmsDocumentWorkCorrection"), OptimisticLocking(false)]
    public sealed class wmsDocumentWorkCorrection : XPBaseObject
    {
        Guid _OperationId;
        /// <summary>
        /// Key(false) means XPO does not generate this key, so the caller must assign it; OnSaving
        /// rejects Guid.Empty for this reason.
        /// </summary>
        [Key(false)]
        public Guid OperationId { get => _OperationId; set => SetPropertyValue(nameof(OperationId), ref _OperationId, value); }

        Guid _AuditId;
        /// <summary>
        /// Unique, so two corrections cannot share one audit id.
        /// </summary>
        [Indexed(Unique = true)]
        public Guid AuditId { get => _AuditId; set => SetPropertyValue(nameof(AuditId), ref _AuditId, value); }

        int _WarehouseId;
        /// <summary>
        /// Composite index led by WarehouseId, followed by DocumentId, ServerCreatedAtUtc and
        /// AuditId, matching lookups of a document's corrections in time order.
        /// </summary>
        [Indexed("DocumentId;ServerCreatedAtUtc;AuditId")]
        public int WarehouseId { get => _WarehouseId; set => SetPropertyValue(nameof(WarehouseId), ref _WarehouseId, value); }

        int _DocumentId;
        public int DocumentId { get => _DocumentId; set => SetPropertyValue(nameof(DocumentId), ref _DocumentId, value); }

        byte[] _PayloadHash;
        [Size(32)]
        public byte[] PayloadHash { get => _PayloadHash; set => SetPropertyValue(nameof(PayloadHash), ref _PayloadHash, value); }

        int _Action;
        public int Action { get => _Action; set => SetPropertyValue(nameof(Action), ref _Action, value); }

        int _ActorUserId;
        public int ActorUserId { get => _ActorUserId; set => SetPropertyValue(nameof(ActorUserId), ref _ActorUserId, value); }

        Guid _ActorDeviceId;
        public Guid ActorDeviceId { get => _ActorDeviceId; set => SetPropertyValue(nameof(ActorDeviceId), ref _ActorDeviceId, value); }

        string _Reason;
        [Size(1000)]
        public string Reason { get => _Reason; set => SetPropertyValue(nameof(Reason), ref _Reason, value); }

        long _ExpectedWorkRevision;
        public long ExpectedWorkRevision { get => _ExpectedWorkRevision; set => SetPropertyValue(nameof(ExpectedWorkRevision), ref _ExpectedWorkRevision, value); }

        long _ResultWorkRevision;
        public long ResultWorkRevision { get => _ResultWorkRevision; set => SetPropertyValue(nameof(ResultWorkRevision), ref _ResultWorkRevision, value); }

        string _ResultJson;
        /// <summary>
        /// Unlimited size, so the result JSON is not cut to a fixed column length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string ResultJson { get => _ResultJson; set => SetPropertyValue(nameof(ResultJson), ref _ResultJson, value); }

        DateTime _ServerCreatedAtUtc;
        [DbType("datetime2")]
        public DateTime ServerCreatedAtUtc { get => _ServerCreatedAtUtc; set => SetPropertyValue(nameof(ServerCreatedAtUtc), ref _ServerCreatedAtUtc, value); }

        Guid? _TargetDeviceId;
        public Guid? TargetDeviceId { get => _TargetDeviceId; set => SetPropertyValue(nameof(TargetDeviceId), ref _TargetDeviceId, value); }

        int? _TargetRequestId;
        public int? TargetRequestId { get => _TargetRequestId; set => SetPropertyValue(nameof(TargetRequestId), ref _TargetRequestId, value); }

        wmsDocumentWork _Work;
        public wmsDocumentWork Work { get => _Work; set => SetPropertyValue(nameof(Work), ref _Work, value); }

        public wmsDocumentWorkCorrection(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // AfterConstruction runs only for newly created objects, so records loaded from the
            // database keep their stored creation time.
            ServerCreatedAtUtc = DateTime.UtcNow;
        }

        protected override void OnSaving()
        {
            // The owner check runs first, so a record whose Work does not match its warehouse and
            // document fails before the field checks.
            WmsDocumentWorkIntegrity.RequireOwner(Work, WarehouseId, DocumentId);
            // A null hash makes PayloadHash?.Length null, which is not 32, so a missing hash is
            // rejected just like one of the wrong length.
            if (OperationId == Guid.Empty || AuditId == Guid.Empty || PayloadHash?.Length != 32)
                throw new InvalidOperationException("INVALID_OPERATION: Oprava vyžaduje ID operace, auditu a otisk obsahu.");
            base.OnSaving();
        }
    }
}
