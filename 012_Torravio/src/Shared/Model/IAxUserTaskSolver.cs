namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxUserTaskSolver</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxUserTaskSolver : IAxDataObject
    {
        IAxUserTask Task { get; set; }
        IAxUser User { get; set; }
        int? TaskId { get; set; }
        int? UserId { get; set; }
    }
}
