/*
 * Data-contract join record that pairs one activity with one user. Each link is held as a nullable
 * id plus an object property.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxUserActivityUser : AxDataObjectBase<IAxUserActivityUser>, IAxUserActivityUser
{
    private AxUserActivity _Activity;
    private AxUser _User;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public int? ActivityId { get; set; }

    /// <summary>
    /// This link back to the activity and the activity's Users list are separate data. Setting one
    /// here does not update the other.
    /// </summary>
    [DataMember(Order = 5)]
    public AxUserActivity Activity {
        get { return GetObject<AxUserActivity>(_Activity, ActivityId); }
        set { _Activity = value; }
    }

    IAxUserActivity IAxUserActivityUser.Activity {
        get { return Activity; }
        // The interface setter stores the CopyTo result for the current Activity, the incoming
        // value and ActivityId, not the incoming object.
        set { _Activity = CopyTo<AxUserActivity, IAxUserActivity>(Activity, value, ActivityId); }
    }

    [DataMember(Order = 6)]
    public int? UserId { get; set; }

    [DataMember(Order = 7)]
    public AxUser User {
        get { return GetObject<AxUser>(_User, UserId); }
        set { _User = value; }
    }

    IAxUser IAxUserActivityUser.User {
        get { return User; }
        set { _User = CopyTo<AxUser, IAxUser>(User, value, UserId); }
    }
}
