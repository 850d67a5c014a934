using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// CZ: Serializovatelný popis editačních operací nad AxBaseObjekt grafem.
    /// 
    /// EN: Serializable description of edit operations over an AxBaseObjekt graph.
    /// </summary>
    public sealed class AxEditScript
    {
        /// <summary>
        /// The root is identified by type name, Guid and Oid together, so a replay can check that
        /// it targets the same object.
        /// </summary>
        public string? RootTypeName { get; set; }
        public Guid RootGuid { get; set; }
        public int RootOid { get; set; }
        /// <summary>
        /// Changes are applied in the order given by each change's Seq.
        /// </summary>
        public List<AxEditChange> Changes { get; set; } = new();
    }
}
