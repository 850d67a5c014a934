using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace InfoServices
{
    /// <summary>
    /// Odpověď s autorem zprávy
    /// </summary>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://isds.czechpoint.cz/v20")]
    public class GetMessageAuthor2Response
    {
        private GetMessageAuthor2ResponseMaItem[] _dmMessageAuthor;
        private tStatus _dmStatus;

        [XmlArray(Order = 0)]
        [XmlArrayItem("maItem", IsNullable = false)]
        public GetMessageAuthor2ResponseMaItem[] dmMessageAuthor
        {
            get { return _dmMessageAuthor; }
            set { _dmMessageAuthor = value; }
        }

        [XmlElement(Order = 1)]
        public tStatus dmStatus
        {
            get { return _dmStatus; }
            set { _dmStatus = value; }
        }
    }

    /// <summary>
    /// Položka údajů o autorovi zprávy
    /// </summary>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://isds.czechpoint.cz/v20")]
    public class GetMessageAuthor2ResponseMaItem
    {
        private string _key;
        private string _value;

        [XmlAttribute]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }

        [XmlAttribute]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
