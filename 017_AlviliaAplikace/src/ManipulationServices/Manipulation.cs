namespace ManipulationServices
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public enum tDbType
    {

        FO,

        PFO,

        PFO_REQ,

        PFO_ADVOK,

        PFO_DANPOR,

        PFO_INSSPR,

        PFO_AUDITOR,

        PFO_ZNALEC,

        PFO_TLUMOCNIK,

        PO,

        PO_ZAK,

        PO_REQ,

        OVM,

        OVM_NOTAR,

        OVM_EXEKUT,

        OVM_REQ,

        OVM_FO,

        OVM_PFO,

        OVM_PO,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20")]
    public enum tUserType
    {

        PRIMARY_USER,

        ENTRUSTED_USER,

        ADMINISTRATOR,

        OFFICIAL,

        OFFICIAL_CERT,

        LIQUIDATOR,

        RECEIVER,

        GUARDIAN,
    }

}
