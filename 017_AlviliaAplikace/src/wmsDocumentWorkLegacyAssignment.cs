/*
 * Persistent record assigning a historical scan move to a request within a warehouse document,
 * keyed by the original move id. Because that id is the primary key, each original move can be
 * assigned at most once. Saving requires Work to match the warehouse and document, a non-empty
 * audit id, and an audit id and correction consistent with Work.
 */
namespace Alvilia.Aplikace
{
    using System;
    using DevExpress.Xpo;
    using Torravio.Framework;
    using Alvilia.Aplikace;
    [Persistent("wmsDocumentWorkLegacyAssignment"), OptimisticLocking(false)]
    public sealed class wmsDocumentWorkLegacyAssignment : XPBaseObject
    {
        int _OriginalMoveId;
        /// <summary>
        /// Key(false): the caller assigns the move id, and a second assignment of the same move
        /// collides on the key.
        /// </summary>
        [Key(false)]
        public int OriginalMoveId { get => _OriginalMoveId; set => SetPropertyValue(nameof(OriginalMoveId), ref _OriginalMoveId, value); }

        int _WarehouseId;
        /// <summary>
        /// Composite index on WarehouseId and DocumentId for listing a document's assignments.
        /// </summary>
        [Indexed("DocumentId")]
        public int WarehouseId { get => _WarehouseId; set => SetPropertyValue(nameof(WarehouseId), ref _WarehouseId, value); }

        int _DocumentId;
        public int DocumentId { get => _DocumentId; set => SetPropertyValue(nameof(DocumentId), ref _DocumentId, value); }

        int _RequestId;
        public int RequestId { get => _RequestId; set => SetPropertyValue(nameof(RequestId), ref _RequestId, value); }

        Guid _AuditId;
        public Guid AuditId { get => _AuditId; set => SetPropertyValue(nameof(AuditId), ref _AuditId, value); }

        wmsDocumentWork _Work;
        public wmsDocumentWork Work { get => _Work; set => SetPropertyValue(nameof(Work), ref _Work, value); }

        wmsDocumentWorkCorrection _Correction;
        public wmsDocumentWorkCorrection Correction { get => _Correction; set => SetPropertyValue(nameof(Correction), ref _Correction, value); }

        public wmsDocumentWorkLegacyAssignment(Session session) : base(session) { }
        protected override void OnSaving()
        {
            WmsDocumentWorkIntegrity.RequireOwner(Work, WarehouseId, DocumentId);
            // The empty audit id is rejected here with its own message before RequireCorrection is
            // reached.
            if (AuditId == Guid.Empty)
                throw new InvalidOperationException("INVALID_OPERATION: Přiřazení historického skenu vyžaduje audit.");
            WmsDocumentWorkIntegrity.RequireCorrection(Work, AuditId, Correction);
            base.OnSaving();
        }
    }
}
