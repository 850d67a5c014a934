namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxUserTask</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxUserTask : IAxUserActivity
    {
        IAxUserTask ParentTask { get; set; }
        IEnumerable<IAxUserTaskSolver> Solvers { get; }
        IEnumerable<IAxUserTask> SubTasks { get; }
        bool? Done { get; set; }
        int? ParentTaskId { get; set; }
        int Progress { get; set; }
    }
}
