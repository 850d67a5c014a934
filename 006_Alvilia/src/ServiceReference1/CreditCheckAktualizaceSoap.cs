/*
 * Declares a WCF SOAP client for a credit-check web service. The interface defines four
 * asynchronous operations, and the client forwards each one to the channel that ClientBase builds
 * from the given binding and endpoint address. Message-contract classes shape the SOAP envelopes.
 * Every operation uses XmlSerializer formatting and accepts any reply action. The request for
 * terminated subjects carries its CreditCheckHeader in the SOAP header, and the two responses
 * defined here return their result as a single string in the body.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ServiceReference1;

// The rest of the CreditCheckAktualizace service reference (service contract, client, the messages CreditCheck sends
// besides those in CreDetekceService_CreditCheck.cs), written in the same form from the calls that use it.

[ServiceContract(Namespace = "https://creditwebservices.creditcheck.cz/", ConfigurationName = "ServiceReference1.CreditCheckAktualizaceSoap")]
public interface CreditCheckAktualizaceSoap
{
    /// <summary>
    /// Action must match the SOAPAction the service expects. ReplyAction "*" accepts a reply with
    /// any action, and SupportFaults lets faults also be read through XmlSerializer.
    /// </summary>
    [OperationContract(Action = "https://creditwebservices.creditcheck.cz/GetCreditChecks", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults = true)]
    Task<GetCreditChecksResponse> GetCreditChecksAsync(GetCreditChecksRequest request);

    [OperationContract(Action = "https://creditwebservices.creditcheck.cz/GetCreditChecksIcs", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults = true)]
    Task<GetCreditChecksIcsResponse> GetCreditChecksIcsAsync(GetCreditChecksIcsRequest request);

    [OperationContract(Action = "https://creditwebservices.creditcheck.cz/GetZanikleSubjektyCompressed", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults = true)]
    Task<GetZanikleSubjektyCompressedResponse> GetZanikleSubjektyCompressedAsync(GetZanikleSubjektyCompressedRequest request);

    [OperationContract(Action = "https://creditwebservices.creditcheck.cz/GetCreditCheckIc", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults = true)]
    Task<GetCreditCheckIcResponse> GetCreditCheckIcAsync(GetCreditCheckIcRequest request);
}

public class CreditCheckAktualizaceSoapClient : ClientBase<CreditCheckAktualizaceSoap>, CreditCheckAktualizaceSoap
{
    /// <summary>
    /// This is the only constructor, so the binding and endpoint address always come from the
    /// caller rather than from configuration.
    /// </summary>
    public CreditCheckAktualizaceSoapClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
    {
    }

    /// <summary>
    /// Each method passes the request straight to Channel, so faults and communication errors
    /// surface when the returned task is awaited.
    /// </summary>
    public Task<GetCreditChecksResponse> GetCreditChecksAsync(GetCreditChecksRequest request) => Channel.GetCreditChecksAsync(request);

    public Task<GetCreditChecksIcsResponse> GetCreditChecksIcsAsync(GetCreditChecksIcsRequest request) => Channel.GetCreditChecksIcsAsync(request);

    public Task<GetZanikleSubjektyCompressedResponse> GetZanikleSubjektyCompressedAsync(GetZanikleSubjektyCompressedRequest request) => Channel.GetZanikleSubjektyCompressedAsync(request);

    public Task<GetCreditCheckIcResponse> GetCreditCheckIcAsync(GetCreditCheckIcRequest request) => Channel.GetCreditCheckIcAsync(request);
}

[MessageContract(WrapperName = "GetZanikleSubjektyCompressed", WrapperNamespace = "https://creditwebservices.creditcheck.cz/", IsWrapped = true)]
public class GetZanikleSubjektyCompressedRequest
{
    /// <summary>
    /// MessageHeader places CreditCheckHeader in the SOAP header rather than the body. With no body
    /// members, the wrapped GetZanikleSubjektyCompressed body element is empty.
    /// </summary>
    [MessageHeader(Namespace = "https://creditwebservices.creditcheck.cz/")]
    public ServiceReference1.CreditCheckHeader CreditCheckHeader;

    public GetZanikleSubjektyCompressedRequest()
    {
    }

    public GetZanikleSubjektyCompressedRequest(ServiceReference1.CreditCheckHeader CreditCheckHeader)
    {
        this.CreditCheckHeader = CreditCheckHeader;
    }
}

[MessageContract(WrapperName = "GetZanikleSubjektyCompressedResponse", WrapperNamespace = "https://creditwebservices.creditcheck.cz/", IsWrapped = true)]
public class GetZanikleSubjektyCompressedResponse
{
    /// <summary>
    /// Order 0 makes this the first and only body member. The result comes back as a plain string,
    /// and the caller interprets it.
    /// </summary>
    [MessageBodyMember(Namespace = "https://creditwebservices.creditcheck.cz/", Order = 0)]
    public string GetZanikleSubjektyCompressedResult;
}

[MessageContract(WrapperName = "GetCreditCheckIcResponse", WrapperNamespace = "https://creditwebservices.creditcheck.cz/", IsWrapped = true)]
public class GetCreditCheckIcResponse
{
    [MessageBodyMember(Namespace = "https://creditwebservices.creditcheck.cz/", Order = 0)]
    public string GetCreditCheckIcResult;
}
