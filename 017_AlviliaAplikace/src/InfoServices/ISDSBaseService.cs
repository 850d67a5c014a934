using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace InfoServices
{
    /// <summary>
    /// Přihlášení k odběru notifikací
    /// </summary>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://isds.czechpoint.cz/v20")]
    public class RegisterForNotifications
    {
        private string _action;

        [XmlElement(DataType = "integer", Order = 0)]
        public string action
        {
            get { return _action; }
            set { _action = value; }
        }
    }

    /// <summary>
    /// Odpověď na přihlášení k odběru notifikací
    /// </summary>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://isds.czechpoint.cz/v20")]
    public class RegisterForNotificationsResponse
    {
        private tStatus _dmStatus;

        [XmlElement(Order = 0)]
        public tStatus dmStatus
        {
            get { return _dmStatus; }
            set { _dmStatus = value; }
        }
    }
}
