/*
 * Defines two XPO-persisted records: one work record per warehouse and document pair, and
 * per-device work rows that point back to it. Both disable XPO optimistic locking. Both check
 * their rules in OnSaving before the base save runs, so an invalid object throws and is not
 * written. wmsDocumentDeviceWork relies on WmsDocumentWorkIntegrity.RequireOwner, so its Work must
 * be assigned and carry the same WarehouseId and DocumentId before saving.
 */
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// OptimisticLocking(false) means XPO adds no lock column, so two sessions saving the same row
    /// get no lock conflict from XPO.
    /// </summary>
    [Persistent(nameof(wmsDocumentWork)), OptimisticLocking(false)]
    public sealed class wmsDocumentWork : XPBaseObject
    {
        private Guid _Oid;
        private int _WarehouseId;
        private int _DocumentId;
        private long _WorkRevision;
        private bool _GenerationProtected;
        private DateTime _UpdatedAtUtc;

        public wmsDocumentWork(Session session) : base(session)
        {
        }

        /// <summary>
        /// XPO calls AfterConstruction for newly created objects, not for loaded ones, so
        /// UpdatedAtUtc is stamped once at creation; OnSaving does not refresh it.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            UpdatedAtUtc = DateTime.UtcNow;
        }

        protected override void OnSaving()
        {
            // Only negative revisions are rejected; zero is allowed, and nothing in this class
            // increments the value.
            if (WorkRevision < 0L)
                throw new InvalidOperationException("INVALID_OPERATION: Revize práce nesmí být záporná.");

            base.OnSaving();
        }

        /// <summary>
        /// Key(true) makes XPO generate the Guid key for a new object.
        /// </summary>
        [Key(true)]
        public Guid Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        /// <summary>
        /// The index lists DocumentId after WarehouseId, giving one unique index over both columns,
        /// so a second record for the same warehouse and document fails in the database.
        /// </summary>
        [Indexed(nameof(DocumentId), Unique = true)]
        public int WarehouseId
        {
            get { return _WarehouseId; }
            set { SetPropertyValue(nameof(WarehouseId), ref _WarehouseId, value); }
        }

        public int DocumentId
        {
            get { return _DocumentId; }
            set { SetPropertyValue(nameof(DocumentId), ref _DocumentId, value); }
        }

        public long WorkRevision
        {
            get { return _WorkRevision; }
            set { SetPropertyValue(nameof(WorkRevision), ref _WorkRevision, value); }
        }

        public bool GenerationProtected
        {
            get { return _GenerationProtected; }
            set { SetPropertyValue(nameof(GenerationProtected), ref _GenerationProtected, value); }
        }

        [DbType("datetime2")]
        public DateTime UpdatedAtUtc
        {
            get { return _UpdatedAtUtc; }
            set { SetPropertyValue(nameof(UpdatedAtUtc), ref _UpdatedAtUtc, value); }
        }
    }

    [Persistent(nameof(wmsDocumentDeviceWork)), OptimisticLocking(false)]
    public sealed class wmsDocumentDeviceWork : XPBaseObject
    {
        private Guid _Oid;
        private int _WarehouseId;
        private int _DocumentId;
        private Guid _DeviceId;
        private long _Generation;
        private bool _Detached;
        private DateTime? _LastActivityUtc;
        private wmsDocumentWork _Work;

        public wmsDocumentDeviceWork(Session session) : base(session)
        {
        }

        protected override void OnSaving()
        {
            WmsDocumentWorkIntegrity.RequireOwner(Work, WarehouseId, DocumentId);
            // A DeviceId equal to Guid.Empty is rejected, as is a negative generation; generation
            // 0 passes.
            if (Generation < 0L || DeviceId == Guid.Empty)
                throw new InvalidOperationException("INVALID_OPERATION: Zařízení vyžaduje ID a nezápornou generaci.");

            base.OnSaving();
        }

        [Key(true)]
        public Guid Oid
        {
            get { return _Oid; }
            set { SetPropertyValue(nameof(Oid), ref _Oid, value); }
        }

        /// <summary>
        /// Unique over WarehouseId, DocumentId and DeviceId, so each device has at most one row per
        /// document in a warehouse.
        /// </summary>
        [Indexed(nameof(DocumentId) + ";" + nameof(DeviceId), Unique = true)]
        public int WarehouseId
        {
            get { return _WarehouseId; }
            set { SetPropertyValue(nameof(WarehouseId), ref _WarehouseId, value); }
        }

        public int DocumentId
        {
            get { return _DocumentId; }
            set { SetPropertyValue(nameof(DocumentId), ref _DocumentId, value); }
        }

        public Guid DeviceId
        {
            get { return _DeviceId; }
            set { SetPropertyValue(nameof(DeviceId), ref _DeviceId, value); }
        }

        public long Generation
        {
            get { return _Generation; }
            set { SetPropertyValue(nameof(Generation), ref _Generation, value); }
        }

        public bool Detached
        {
            get { return _Detached; }
            set { SetPropertyValue(nameof(Detached), ref _Detached, value); }
        }

        /// <summary>
        /// datetime2 stores finer time precision than the older datetime column type.
        /// </summary>
        [DbType("datetime2")]
        public DateTime? LastActivityUtc
        {
            get { return _LastActivityUtc; }
            set { SetPropertyValue(nameof(LastActivityUtc), ref _LastActivityUtc, value); }
        }

        public wmsDocumentWork Work
        {
            get { return _Work; }
            set { SetPropertyValue(nameof(Work), ref _Work, value); }
        }
    }
}
