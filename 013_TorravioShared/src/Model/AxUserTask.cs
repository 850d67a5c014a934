/*
 * Data-contract record of a user task. It repeats the activity fields (date, times, user, name,
 * description, activity users) and adds a Done flag, a progress value, a parent task, solvers and
 * subtasks. It does not inherit AxUserActivity; those members are declared again here. The
 * explicit IAxUserActivity members show that IAxUserTask includes that interface.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxUserTask : AxDataObjectBase<IAxUserTask>, IAxUserTask
{
    private AxUser _User;
    private AxUserTask _ParentTask;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public DateTime Date { get; set; }

    [DataMember(Order = 5)]
    public DateTime End { get; set; }

    [DataMember(Order = 6)]
    public DateTime Start { get; set; }

    [DataMember(Order = 7)]
    public int? UserId { get; set; }

    [DataMember(Order = 8)]
    public AxUser User {
        get { return GetObject<AxUser>(_User, UserId); }
        set { _User = value; }
    }

    /// <summary>
    /// Implemented against IAxUserActivity, so code typed to that interface reaches this task's
    /// user.
    /// </summary>
    IAxUser IAxUserActivity.User {
        get { return User; }
        set { _User = CopyTo<AxUser, IAxUser>(User, value, UserId); }
    }

    [DataMember(Order = 9)]
    public string Description { get; set; }

    [DataMember(Order = 10)]
    public string Name { get; set; }

    [DataMember(Order = 11)]
    public List<AxUserActivityUser> Users { get; set; }

    IEnumerable<IAxUserActivityUser> IAxUserActivity.Users
    {
        get { return Users; }
    }

    /// <summary>
    /// Nullable, so an unset state is kept apart from false.
    /// </summary>
    [DataMember(Order = 12)]
    public bool? Done { get; set; }

    [DataMember(Order = 13)]
    public int? ParentTaskId { get; set; }

    [DataMember(Order = 14)]
    public AxUserTask ParentTask {
        get { return GetObject<AxUserTask>(_ParentTask, ParentTaskId); }
        set { _ParentTask = value; }
    }

    IAxUserTask IAxUserTask.ParentTask {
        get { return ParentTask; }
        set { _ParentTask = CopyTo<AxUserTask, IAxUserTask>(ParentTask, value, ParentTaskId); }
    }

    /// <summary>
    /// A plain int with no range check in this class.
    /// </summary>
    [DataMember(Order = 15)]
    public int Progress { get; set; }

    [DataMember(Order = 16)]
    public List<AxUserTaskSolver> Solvers { get; set; }

    IEnumerable<IAxUserTaskSolver> IAxUserTask.Solvers
    {
        get { return Solvers; }
    }

    /// <summary>
    /// The parent link (ParentTaskId and ParentTask) and SubTasks are stored separately. Changing
    /// one does not update the other.
    /// </summary>
    [DataMember(Order = 17)]
    public List<AxUserTask> SubTasks { get; set; }

    IEnumerable<IAxUserTask> IAxUserTask.SubTasks
    {
        get { return SubTasks; }
    }
}
