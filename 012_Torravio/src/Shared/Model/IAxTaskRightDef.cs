using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxTaskRightDef</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxTaskRightDef : IAxDataObject
    {
        IAxRole Role { get; set; }
        PravoKUlozeEnum Right { get; set; }
        int? RoleId { get; set; }
        string TaskName { get; set; }
    }
}
