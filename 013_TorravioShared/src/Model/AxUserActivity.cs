/*
 * Data-contract record of a user activity. It has a date, start and end times, a name and a
 * description. It also has an owning user, held as an id plus an object, and a list of
 * activity-user entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxUserActivity : AxDataObjectBase<IAxUserActivity>, IAxUserActivity
{
    private AxUser _User;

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

    /// <summary>
    /// Nothing here checks that Start comes before End or ties either one to Date.
    /// </summary>
    [DataMember(Order = 6)]
    public DateTime Start { get; set; }

    [DataMember(Order = 7)]
    public int? UserId { get; set; }

    [DataMember(Order = 8)]
    public AxUser User {
        get { return GetObject<AxUser>(_User, UserId); }
        set { _User = value; }
    }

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

    /// <summary>
    /// The interface view returns the same list instance, so changes made through the class show
    /// through the interface. It is null whenever Users is null.
    /// </summary>
    IEnumerable<IAxUserActivityUser> IAxUserActivity.Users
    {
        get { return Users; }
    }
}
