/*
 * Static guards that throw InvalidOperationException when a work record does not match the given
 * warehouse and document, or when an audit correction does not match its work.
 */
using System;

namespace Alvilia.Aplikace
{
    internal static class WmsDocumentWorkIntegrity
    {
        public static void RequireOwner(wmsDocumentWork work, int warehouseId, int documentId)
        {
            if (work == null || work.WarehouseId != warehouseId || work.DocumentId != documentId)
                throw new InvalidOperationException("INVALID_OPERATION: Evidence musí patřit ke stejnému dokladu a skladu.");
        }

        public static void RequireCorrection(
            wmsDocumentWork work,
            Guid? auditId,
            wmsDocumentWorkCorrection correction)
        {
            // With no correction, this passes only if auditId is also null. Otherwise the
            // correction's AuditId must equal auditId, and its Work must be the very same
            // instance.
            if (auditId != correction?.AuditId
                || (correction != null && !ReferenceEquals(correction.Work, work)))
            {
                throw new InvalidOperationException("INVALID_OPERATION: Audit musí patřit ke stejné evidenci práce.");
            }
        }
    }
}
