// Stand-in for DevExpress.XtraEditors.Registrator.UserRepositoryItemAttribute (DevExpress isn't served):
// names the static method that registers a custom editor; the stand-in calls nothing by itself.
using System;

namespace DevExpress.XtraEditors.Registrator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registrationMethodName) => RegistrationMethodName = registrationMethodName;

        public string RegistrationMethodName { get; }
    }
}
