namespace ManipulationServices
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
    public partial class tDbUsersArray2 {
        
        private tDbUsersArray2DbUserInfo[] dbUserInfoField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("dbUserInfo", Order=0)]
        public tDbUsersArray2DbUserInfo[] dbUserInfo {
            get {
                return this.dbUserInfoField;
            }
            set {
                this.dbUserInfoField = value;
            }
        }
    }
}
