/*
 * Data-contract join record that links a user task to a user who solves it. Both links are held as
 * a nullable id plus an object property.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxUserTaskSolver : AxDataObjectBase<IAxUserTaskSolver>, IAxUserTaskSolver
{
    private AxUserTask _Task;
    private AxUser _User;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public int? TaskId { get; set; }

    [DataMember(Order = 5)]
    public AxUserTask Task {
        // The getter passes _Task and TaskId to GetObject. The setter stores only _Task and leaves
        // TaskId unchanged.
        get { return GetObject<AxUserTask>(_Task, TaskId); }
        set { _Task = value; }
    }

    IAxUserTask IAxUserTaskSolver.Task {
        get { return Task; }
        set { _Task = CopyTo<AxUserTask, IAxUserTask>(Task, value, TaskId); }
    }

    [DataMember(Order = 6)]
    public int? UserId { get; set; }

    [DataMember(Order = 7)]
    public AxUser User {
        get { return GetObject<AxUser>(_User, UserId); }
        set { _User = value; }
    }

    IAxUser IAxUserTaskSolver.User {
        get { return User; }
        // The interface setter stores the CopyTo result, not the incoming user.
        set { _User = CopyTo<AxUser, IAxUser>(User, value, UserId); }
    }
}
