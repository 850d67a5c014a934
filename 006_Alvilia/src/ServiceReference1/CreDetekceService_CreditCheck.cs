using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ServiceReference1;

[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[DebuggerStepThroughAttribute]
[XmlTypeAttribute(Namespace="https://creditwebservices.creditcheck.cz/")]
public class CreditCheckHeader
{
    private string loginField;

    private string passwordField;

    [XmlElementAttribute(Order=0)]
    public string Login
    {
        get
        {
            return this.loginField;
        }
        set
        {
            this.loginField = value;
        }
    }

    [XmlElementAttribute(Order=1)]
    public string Password
    {
        get
        {
            return this.passwordField;
        }
        set
        {
            this.passwordField = value;
        }
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditChecks", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditChecksRequest
{
    [MessageHeaderAttribute(Namespace="https://creditwebservices.creditcheck.cz/")]
    public ServiceReference1.CreditCheckHeader CreditCheckHeader;

    public GetCreditChecksRequest()
    {
    }

    public GetCreditChecksRequest(ServiceReference1.CreditCheckHeader CreditCheckHeader)
    {
        this.CreditCheckHeader = CreditCheckHeader;
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditChecksResponse", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditChecksResponse
{
    [MessageBodyMemberAttribute(Namespace="https://creditwebservices.creditcheck.cz/", Order=0)]
    public string GetCreditChecksResult;

    public GetCreditChecksResponse()
    {
    }

    public GetCreditChecksResponse(string GetCreditChecksResult)
    {
        this.GetCreditChecksResult = GetCreditChecksResult;
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditChecksIcs", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditChecksIcsRequest
{

    [MessageHeaderAttribute(Namespace="https://creditwebservices.creditcheck.cz/")]
    public ServiceReference1.CreditCheckHeader CreditCheckHeader;

    [MessageBodyMemberAttribute(Namespace="https://creditwebservices.creditcheck.cz/", Order=0)]
    public string listOfICs;

    public GetCreditChecksIcsRequest()
    {
    }

    public GetCreditChecksIcsRequest(ServiceReference1.CreditCheckHeader CreditCheckHeader, string listOfICs)
    {
        this.CreditCheckHeader = CreditCheckHeader;
        this.listOfICs = listOfICs;
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditChecksIcsResponse", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditChecksIcsResponse
{
    [MessageBodyMemberAttribute(Namespace="https://creditwebservices.creditcheck.cz/", Order=0)]
    public string GetCreditChecksIcsResult;

    public GetCreditChecksIcsResponse()
    {
    }

    public GetCreditChecksIcsResponse(string GetCreditChecksIcsResult)
    {
        this.GetCreditChecksIcsResult = GetCreditChecksIcsResult;
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditChecksCompressed", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditChecksCompressedRequest
{

    [MessageHeaderAttribute(Namespace="https://creditwebservices.creditcheck.cz/")]
    public ServiceReference1.CreditCheckHeader CreditCheckHeader;

    public GetCreditChecksCompressedRequest()
    {
    }

    public GetCreditChecksCompressedRequest(ServiceReference1.CreditCheckHeader CreditCheckHeader)
    {
        this.CreditCheckHeader = CreditCheckHeader;
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditChecksCompressedResponse", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditChecksCompressedResponse
{
    [MessageBodyMemberAttribute(Namespace="https://creditwebservices.creditcheck.cz/", Order=0)]
    public string GetCreditChecksCompressedResult;

    public GetCreditChecksCompressedResponse()
    {
    }

    public GetCreditChecksCompressedResponse(string GetCreditChecksCompressedResult)
    {
        this.GetCreditChecksCompressedResult = GetCreditChecksCompressedResult;
    }
}

[DebuggerStepThroughAttribute]
[GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="GetCreditCheckIc", WrapperNamespace="https://creditwebservices.creditcheck.cz/", IsWrapped=true)]
public class GetCreditCheckIcRequest
{

    [MessageHeaderAttribute(Namespace="https://creditwebservices.creditcheck.cz/")]
    public ServiceReference1.CreditCheckHeader CreditCheckHeader;

    [MessageBodyMemberAttribute(Namespace="https://creditwebservices.creditcheck.cz/", Order=0)]
    public string ic;

    public GetCreditCheckIcRequest()
    {
    }

    public GetCreditCheckIcRequest(ServiceReference1.CreditCheckHeader CreditCheckHeader, string ic)
    {
        this.CreditCheckHeader = CreditCheckHeader;
        this.ic = ic;
    }
}
