/*
 * Persistent record tying an original move to a compensation move for one warehouse document, with
 * the quantity it contributes. Its key is a Guid that XPO generates, and a unique composite index
 * allows each original and compensation move pair only once per warehouse and document. Saving
 * checks that Work belongs to the warehouse and document, that AuditId and Correction agree with
 * Work through RequireCorrection, and that the quantity is positive and finite.
 */
namespace Alvilia.Aplikace
{
    using System;
    using DevExpress.Xpo;
    using Torravio.Framework;
    using Alvilia.Aplikace;
    [Persistent("wmsDocumentWorkCorrectionLink"), OptimisticLocking(false)]
    public sealed class wmsDocumentWorkCorrectionLink : XPBaseObject
    {
        Guid _Oid;
        [Key(true)]
        public Guid Oid { get => _Oid; set => SetPropertyValue(nameof(Oid), ref _Oid, value); }

        int _WarehouseId;
        /// <summary>
        /// Unique over WarehouseId, DocumentId, OriginalMoveId and CompensationMoveId, so linking
        /// the same pair of moves again in one document fails at the database.
        /// </summary>
        [Indexed("DocumentId;OriginalMoveId;CompensationMoveId", Unique = true)]
        public int WarehouseId { get => _WarehouseId; set => SetPropertyValue(nameof(WarehouseId), ref _WarehouseId, value); }

        int _DocumentId;
        public int DocumentId { get => _DocumentId; set => SetPropertyValue(nameof(DocumentId), ref _DocumentId, value); }

        int _OriginalMoveId;
        public int OriginalMoveId { get => _OriginalMoveId; set => SetPropertyValue(nameof(OriginalMoveId), ref _OriginalMoveId, value); }

        int _CompensationMoveId;
        public int CompensationMoveId { get => _CompensationMoveId; set => SetPropertyValue(nameof(CompensationMoveId), ref _CompensationMoveId, value); }

        double _Quantity;
        public double Quantity { get => _Quantity; set => SetPropertyValue(nameof(Quantity), ref _Quantity, value); }

        bool _Reconstructed;
        public bool Reconstructed { get => _Reconstructed; set => SetPropertyValue(nameof(Reconstructed), ref _Reconstructed, value); }

        Guid? _AuditId;
        /// <summary>
        /// Nullable here, unlike the correction's own audit id; RequireCorrection receives it
        /// together with Correction and Work.
        /// </summary>
        [Indexed]
        public Guid? AuditId { get => _AuditId; set => SetPropertyValue(nameof(AuditId), ref _AuditId, value); }

        bool _IsAddition;
        public bool IsAddition { get => _IsAddition; set => SetPropertyValue(nameof(IsAddition), ref _IsAddition, value); }

        wmsDocumentWork _Work;
        public wmsDocumentWork Work { get => _Work; set => SetPropertyValue(nameof(Work), ref _Work, value); }

        wmsDocumentWorkCorrection _Correction;
        public wmsDocumentWorkCorrection Correction { get => _Correction; set => SetPropertyValue(nameof(Correction), ref _Correction, value); }

        public wmsDocumentWorkCorrectionLink(Session session) : base(session) { }
        protected override void OnSaving()
        {
            WmsDocumentWorkIntegrity.RequireOwner(Work, WarehouseId, DocumentId);
            WmsDocumentWorkIntegrity.RequireCorrection(Work, AuditId, Correction);
            // NaN must be tested on its own because NaN <= 0 is false; with this check 0, -1, NaN
            // and infinity are all rejected while 2.5 passes.
            if (double.IsNaN(Quantity) || double.IsInfinity(Quantity) || Quantity <= 0)
                throw new InvalidOperationException("INVALID_QUANTITY: Příspěvek musí být kladný a konečný.");
            base.OnSaving();
        }
    }
}
