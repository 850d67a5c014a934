/*
 * Data-contract record of a user with a code and a name, links to an employee, a role and a
 * subject, and stored strings for contact, data-box and signature details. Each link is a nullable
 * id plus an object property. Every public property is a DataMember, so each one is serialized in
 * Order 1 to 17.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxUser : AxDataObjectBase<IAxUser>, IAxUser
{
    /// <summary>
    /// Cached objects for the three links. The setters write only these fields and leave
    /// EmployeeId, RoleId and SubjectId unchanged.
    /// </summary>
    private AxEmployee _Employee;
    private AxRole _Role;
    private AxSubject _Subject;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public string Code { get; set; }

    [DataMember(Order = 5)]
    public string Name { get; set; }

    [DataMember(Order = 6)]
    public int? EmployeeId { get; set; }

    [DataMember(Order = 7)]
    public AxEmployee Employee {
        get { return GetObject<AxEmployee>(_Employee, EmployeeId); }
        set { _Employee = value; }
    }

    IAxEmployee IAxUser.Employee {
        get { return Employee; }
        set { _Employee = CopyTo<AxEmployee, IAxEmployee>(Employee, value, EmployeeId); }
    }

    [DataMember(Order = 8)]
    public int? RoleId { get; set; }

    [DataMember(Order = 9)]
    public AxRole Role {
        get { return GetObject<AxRole>(_Role, RoleId); }
        set { _Role = value; }
    }

    IAxRole IAxUser.Role {
        get { return Role; }
        set { _Role = CopyTo<AxRole, IAxRole>(Role, value, RoleId); }
    }

    [DataMember(Order = 10)]
    public int? SubjectId { get; set; }

    [DataMember(Order = 11)]
    public AxSubject Subject {
        get { return GetObject<AxSubject>(_Subject, SubjectId); }
        set { _Subject = value; }
    }

    IAxSubject IAxUser.Subject {
        get { return Subject; }
        set { _Subject = CopyTo<AxSubject, IAxSubject>(Subject, value, SubjectId); }
    }

    [DataMember(Order = 12)]
    public string DataBoxName { get; set; }

    [DataMember(Order = 13)]
    public string DataBoxPassword { get; set; }

    /// <summary>
    /// Stored directly, unlike the EmailAddress that AxSubject derives on each read. This class
    /// does not link the two values.
    /// </summary>
    [DataMember(Order = 14)]
    public string EmailAddress { get; set; }

    [DataMember(Order = 15)]
    public string ESinatureSN { get; set; }

    [DataMember(Order = 16)]
    public string Password { get; set; }

    [DataMember(Order = 17)]
    public string PhoneNumber { get; set; }
}
