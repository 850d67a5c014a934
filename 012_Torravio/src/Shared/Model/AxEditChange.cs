using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// CZ: Jedna editační změna nad AxBaseObjekt grafem.
    /// 
    /// EN: Single edit change over an AxBaseObjekt graph.
    /// </summary>
    public sealed class AxEditChange
    {
        // audit

        public int Seq { get; set; }                 // pořadí operace
        /// <summary>
        /// Kind decides which of the other fields matter.
        /// </summary>
        public AxEditChangeKind Kind { get; set; }   // SetMember / AddChild / RemoveChild / ...
        public Guid ObjectGuid { get; set; }         // cílový objekt v grafu
        public string? TypeName { get; set; }        // debug / kontrola typu
        public string? Member { get; set; }          // názevpropertya / child-collection
        public string? OldValue { get; set; }        // debug / audit
        public string? NewValue { get; set; }        // aplikovaná hodnota
        /// <summary>
        /// Tells how NewValue is to be parsed.
        /// </summary>
        public string? ValueKind { get; set; }       // ReferenceId / BaseObjectSnapshot / primitiven

        // payload pro AddChild

        public List<AxEditChange>? Snapshot { get; set; }
        /// <summary>
        /// Stores UTC, so callers must convert before storing.
        /// </summary>
        public DateTime AtUtc { get; set; }
    }

}
