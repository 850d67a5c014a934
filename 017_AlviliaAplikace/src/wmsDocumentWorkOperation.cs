/*
 * Persistent record of one scan operation on a warehouse document, keyed by a caller-supplied
 * operation id and tied to exactly one move through a unique MoveId. It stores the device
 * generation and a 32-byte payload hash alongside the document work it belongs to. Saving requires
 * Work to match WarehouseId and DocumentId, a non-empty operation id, a 32-byte hash and a
 * generation of zero or more.
 */
namespace Alvilia.Aplikace
{
    using System;
    using DevExpress.Xpo;
    using Torravio.Framework;
    using Alvilia.Aplikace;
    [Persistent("wmsDocumentWorkOperation"), OptimisticLocking(false)]
    public sealed class wmsDocumentWorkOperation : XPBaseObject
    {
        Guid _OperationId;
        [Key(false)]
        public Guid OperationId { get => _OperationId; set => SetPropertyValue(nameof(OperationId), ref _OperationId, value); }

        int _WarehouseId;
        [Indexed("DocumentId")]
        public int WarehouseId { get => _WarehouseId; set => SetPropertyValue(nameof(WarehouseId), ref _WarehouseId, value); }

        int _DocumentId;
        public int DocumentId { get => _DocumentId; set => SetPropertyValue(nameof(DocumentId), ref _DocumentId, value); }

        int _MoveId;
        /// <summary>
        /// Unique, so a move can be recorded by only one operation.
        /// </summary>
        [Indexed(Unique = true)]
        public int MoveId { get => _MoveId; set => SetPropertyValue(nameof(MoveId), ref _MoveId, value); }

        long _DeviceGeneration;
        public long DeviceGeneration { get => _DeviceGeneration; set => SetPropertyValue(nameof(DeviceGeneration), ref _DeviceGeneration, value); }

        byte[] _PayloadHash;
        [Size(32)]
        public byte[] PayloadHash { get => _PayloadHash; set => SetPropertyValue(nameof(PayloadHash), ref _PayloadHash, value); }

        wmsDocumentWork _Work;
        public wmsDocumentWork Work { get => _Work; set => SetPropertyValue(nameof(Work), ref _Work, value); }

        public wmsDocumentWorkOperation(Session session) : base(session) { }
        protected override void OnSaving()
        {
            WmsDocumentWorkIntegrity.RequireOwner(Work, WarehouseId, DocumentId);
            // Generation 0 is accepted and -1 is rejected; a null or 16-byte hash fails the length
            // test.
            if (OperationId == Guid.Empty || PayloadHash?.Length != 32 || DeviceGeneration < 0)
                throw new InvalidOperationException("INVALID_OPERATION: Sken vyžaduje ID, otisk obsahu a nezápornou generaci.");
            base.OnSaving();
        }
    }
}
