/*
 * Declares the contract for a role: its center and compilation, each held both as an object and as
 * a nullable id, read-only collections of data rights, data rules and task rights, a default data
 * right, and boolean permission flags.
 */
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxRole</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxRole : IAxDataObject
    {
        IAxCenter Center { get; set; }
        IAxCompilation Compilation { get; set; }
        /// <summary>
        /// These collections have getters only, so through this contract callers can enumerate the
        /// rights and rules but cannot replace them.
        /// </summary>
        IEnumerable<IAxDataRightDef> DataRights { get; }
        IEnumerable<IAxDataRuleDef> DataRules { get; }
        IEnumerable<IAxTaskRightDef> TaskRights { get; }
        bool Accountant { get; set; }
        bool BatchEditing { get; set; }
        bool CanExport { get; set; }
        bool CanCopy { get; set; }
        int? CenterId { get; set; }
        int? CompilationId { get; set; }
        RightEnum DefaultDataRight { get; set; }
        bool IsAdmin { get; set; }
        bool IsSystem { get; set; }
        bool SensitiveData { get; set; }
        bool Wages { get; set; }
        String Name { get; set; }
    }
}
