namespace SearchServices
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://isds.czechpoint.cz/v20", IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        ciDoneBy,

        ciNewCapacity,

        ciNewFrom,

        ciNewTo,

        ciOldCapacity,

        ciOldFrom,

        ciOldTo,

        ciPDZID,

        ciRecipientID,

        ciTransID,
    }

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
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://isds.czechpoint.cz/v20")]
    public enum tISDSSearchInput3SearchScope
    {

        ALL,

        OVM,

        OVM_MAIN,

        OVM_REQ,

        OVM_NOTAR,

        OVM_EXEKUT,

        OVM_FO,

        OVM_PFO,

        OVM_PO,

        PO,

        PO_ZAK,

        PO_REQ,

        PFO,

        PFO_REQ,

        PFO_ADVOK,

        PFO_INSSPR,

        PFO_DANPOR,

        PFO_AUDITOR,

        PFO_ZNALEC,

        PFO_TLUMOCNIK,

        FO,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://isds.czechpoint.cz/v20")]
    public enum tISDSSearchInputSearchScope
    {

        ALL,

        OVM,

        OVM_MAIN,

        OVM_REQ,

        OVM_NOTAR,

        OVM_EXEKUT,

        OVM_FO,

        OVM_PFO,

        OVM_PO,

        PO,

        PO_ZAK,

        PO_REQ,

        PFO,

        PFO_REQ,

        PFO_ADVOK,

        PFO_INSSPR,

        PFO_DANPOR,

        PFO_AUDITOR,

        PFO_ZNALEC,

        PFO_TLUMOCNIK,

        FO,
    }

}
