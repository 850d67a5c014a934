/*
 * Employee record with a number, a center-chief flag and a link to an AxSubject, kept as SubjectId
 * plus a backing field.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxEmployee : AxDataObjectBase<IAxEmployee>, IAxEmployee
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public bool IsCenterChief { get; set; }
        [DataMember(Order = 5)] public int Number { get; set; }
        [DataMember(Order = 6)] public int? SubjectId { get; set; }
        AxSubject _Subject;

        [DataMember(Order = 7)]
        public AxSubject Subject
        {
            get => GetObject<AxSubject>(_Subject, SubjectId);
            set => _Subject = value;
        }

        IAxSubject IAxEmployee.Subject
        {
            get { return Subject; }
            // The field is typed AxSubject, so the interface value is not assigned directly;
            // CopyTo gets the current Subject, the new value and SubjectId, and its result is
            // stored.
            set { _Subject = this.CopyTo<AxSubject, IAxSubject>(Subject, value, SubjectId); }
        }
    }

}
