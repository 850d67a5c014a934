namespace AccessServices
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlType(Namespace = "http://isds.czechpoint.cz/v20")]
    public enum tDbType
    {
        FO = 0,
        PFO = 1,
        PFO_REQ = 2,
        PFO_ADVOK = 3,
        PFO_DANPOR = 4,
        PFO_INSSPR = 5,
        PFO_AUDITOR = 6,
        PFO_ZNALEC = 7,
        PFO_TLUMOCNIK = 8,
        PO = 9,
        PO_ZAK = 10,
        PO_REQ = 11,
        OVM = 12,
        OVM_NOTAR = 13,
        OVM_EXEKUT = 14,
        OVM_REQ = 15,
        OVM_FO = 16,
        OVM_PFO = 17,
        OVM_PO = 18,
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlType(Namespace = "http://isds.czechpoint.cz/v20")]
    public enum tUserType
    {
        PRIMARY_USER = 0,
        ENTRUSTED_USER = 1,
        ADMINISTRATOR = 2,
        OFFICIAL = 3,
        OFFICIAL_CERT = 4,
        LIQUIDATOR = 5,
        RECEIVER = 6,
        GUARDIAN = 7,
    }
}
