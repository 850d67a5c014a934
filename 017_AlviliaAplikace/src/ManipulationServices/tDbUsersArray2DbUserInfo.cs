namespace ManipulationServices
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://isds.czechpoint.cz/v20")]
    public partial class tDbUsersArray2DbUserInfo : tDbUserInfoExt2 {
        
        private string aIFOTicketField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AIFOTicket {
            get {
                return this.aIFOTicketField;
            }
            set {
                this.aIFOTicketField = value;
            }
        }
    }
}
