namespace SearchServices
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://isds.czechpoint.cz/v20")]
    public class tFindDBInput2
    {
        
        private tDbOwnerInfoExt2 dbOwnerInfoField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public tDbOwnerInfoExt2 dbOwnerInfo
        {
            get
            {
                return this.dbOwnerInfoField;
            }
            set
            {
                this.dbOwnerInfoField = value;
            }
        }
    }
}
