namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxUser</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxUser : IAxDataObject
    {
        IAxEmployee Employee { get; set; }
        IAxRole Role { get; set; }
        IAxSubject Subject { get; set; }
        string Code { get; set; }
        string Name { get; set; }
        int? EmployeeId { get; set; }
        int? RoleId { get; set; }
        int? SubjectId { get; set; }
        string DataBoxName { get; set; }
        string DataBoxPassword { get; set; }
        string EmailAddress { get; set; }
        string ESinatureSN { get; set; }
        string Password { get; set; }
        string PhoneNumber { get; set; }
    }
}
