/*
 * Client proxy for a SOAP service contract, built on the platform's ClientBase over
 * dmInfoPortType. Each public operation takes one input object, wraps it in its request message
 * type, and calls the matching explicit interface member through a cast. That member hands the
 * request to the channel ClientBase provides, and the result comes back as an unawaited Task. The
 * binding and address come from an EndpointConfiguration value through two private lookups, which
 * accept only the enum's single member and throw otherwise. OpenAsync and CloseAsync adapt the
 * begin/end open and close calls to Tasks, and all operations on one client instance share its
 * channel.
 */
namespace InfoServices;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[global::System.Diagnostics.DebuggerStepThroughAttribute()]
public class dmInfoPortTypeClient : System.ServiceModel.ClientBase<dmInfoPortType>, dmInfoPortType {

    /// <summary>
    /// Uses the built-in binding and address. The endpoint is named after the enum member, as in
    /// the constructors that take a configuration value.
    /// </summary>
    public dmInfoPortTypeClient()
        : base(dmInfoPortTypeClient.GetDefaultBinding(), dmInfoPortTypeClient.GetDefaultEndpointAddress()) {
        this.Endpoint.Name = EndpointConfiguration.dmInfoPortType.ToString();
    }

    /// <summary>
    /// Both lookups throw InvalidOperationException for any value other than
    /// EndpointConfiguration.dmInfoPortType, and they run in the base call, before the constructor
    /// body.
    /// </summary>
    public dmInfoPortTypeClient(EndpointConfiguration endpointConfiguration)
        : base(dmInfoPortTypeClient.GetBindingForEndpoint(endpointConfiguration), dmInfoPortTypeClient.GetEndpointAddress(endpointConfiguration)) {
        this.Endpoint.Name = endpointConfiguration.ToString();
    }

    /// <summary>
    /// Keeps the configured binding but replaces the address. Because that binding uses transport
    /// security, a remote address whose scheme is not https is rejected when the channel is
    /// created. A malformed string throws from the EndpointAddress constructor.
    /// </summary>
    public dmInfoPortTypeClient(EndpointConfiguration endpointConfiguration, string remoteAddress)
        : base(dmInfoPortTypeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        this.Endpoint.Name = endpointConfiguration.ToString();
    }

    public dmInfoPortTypeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress)
        : base(dmInfoPortTypeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
        this.Endpoint.Name = endpointConfiguration.ToString();
    }

    /// <summary>
    /// Takes the binding and address as given, with no lookup, so nothing here throws for
    /// configuration. Endpoint.Name is left as ClientBase sets it rather than renamed.
    /// </summary>
    public dmInfoPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
        : base(binding, remoteAddress) {
    }

    /// <summary>
    /// EditorBrowsable hides this explicit member from normal member listings. It forwards the
    /// wrapped request unchanged to base.Channel, which creates the channel on first use, sends the
    /// request, and maps the reply or a SOAP fault onto the returned Task.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<VerifyMessageResponse> dmInfoPortType.VerifyMessageAsync(VerifyMessageRequest request) {
        return base.Channel.VerifyMessageAsync(request);
    }

    /// <summary>
    /// Convenience overload: the caller passes only the inner input object. The cast to
    /// dmInfoPortType is needed because the explicit implementation can be reached only through the
    /// interface.
    /// </summary>
    public System.Threading.Tasks.Task<VerifyMessageResponse> VerifyMessageAsync(tIDMessInput VerifyMessage) {
        VerifyMessageRequest inValue = new VerifyMessageRequest();
        inValue.VerifyMessage = VerifyMessage;
        return ((dmInfoPortType)(this)).VerifyMessageAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<MessageEnvelopeDownloadResponse> dmInfoPortType.MessageEnvelopeDownloadAsync(MessageEnvelopeDownloadRequest request) {
        return base.Channel.MessageEnvelopeDownloadAsync(request);
    }

    /// <summary>
    /// tIDMessInput is the input for five operations, VerifyMessageAsync through
    /// GetSignedDeliveryInfoAsync. Each wraps the same kind of object in a different request type,
    /// so the wrapper, not the input, decides which operation is invoked.
    /// </summary>
    public System.Threading.Tasks.Task<MessageEnvelopeDownloadResponse> MessageEnvelopeDownloadAsync(tIDMessInput MessageEnvelopeDownload) {
        MessageEnvelopeDownloadRequest inValue = new MessageEnvelopeDownloadRequest();
        inValue.MessageEnvelopeDownload = MessageEnvelopeDownload;
        return ((dmInfoPortType)(this)).MessageEnvelopeDownloadAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<MarkMessageAsDownloadedResponse> dmInfoPortType.MarkMessageAsDownloadedAsync(MarkMessageAsDownloadedRequest request) {
        return base.Channel.MarkMessageAsDownloadedAsync(request);
    }

    public System.Threading.Tasks.Task<MarkMessageAsDownloadedResponse> MarkMessageAsDownloadedAsync(tIDMessInput MarkMessageAsDownloaded) {
        MarkMessageAsDownloadedRequest inValue = new MarkMessageAsDownloadedRequest();
        inValue.MarkMessageAsDownloaded = MarkMessageAsDownloaded;
        return ((dmInfoPortType)(this)).MarkMessageAsDownloadedAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetDeliveryInfoResponse> dmInfoPortType.GetDeliveryInfoAsync(GetDeliveryInfoRequest request) {
        return base.Channel.GetDeliveryInfoAsync(request);
    }

    public System.Threading.Tasks.Task<GetDeliveryInfoResponse> GetDeliveryInfoAsync(tIDMessInput GetDeliveryInfo) {
        GetDeliveryInfoRequest inValue = new GetDeliveryInfoRequest();
        inValue.GetDeliveryInfo = GetDeliveryInfo;
        return ((dmInfoPortType)(this)).GetDeliveryInfoAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetSignedDeliveryInfoResponse> dmInfoPortType.GetSignedDeliveryInfoAsync(GetSignedDeliveryInfoRequest request) {
        return base.Channel.GetSignedDeliveryInfoAsync(request);
    }

    public System.Threading.Tasks.Task<GetSignedDeliveryInfoResponse> GetSignedDeliveryInfoAsync(tIDMessInput GetSignedDeliveryInfo) {
        GetSignedDeliveryInfoRequest inValue = new GetSignedDeliveryInfoRequest();
        inValue.GetSignedDeliveryInfo = GetSignedDeliveryInfo;
        return ((dmInfoPortType)(this)).GetSignedDeliveryInfoAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetListOfSentMessagesResponse> dmInfoPortType.GetListOfSentMessagesAsync(GetListOfSentMessagesRequest request) {
        return base.Channel.GetListOfSentMessagesAsync(request);
    }

    /// <summary>
    /// The list operations take their own input types, unlike the single-message calls above that
    /// share tIDMessInput.
    /// </summary>
    public System.Threading.Tasks.Task<GetListOfSentMessagesResponse> GetListOfSentMessagesAsync(tListOfSentInput GetListOfSentMessages) {
        GetListOfSentMessagesRequest inValue = new GetListOfSentMessagesRequest();
        inValue.GetListOfSentMessages = GetListOfSentMessages;
        return ((dmInfoPortType)(this)).GetListOfSentMessagesAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetListOfReceivedMessagesResponse> dmInfoPortType.GetListOfReceivedMessagesAsync(GetListOfReceivedMessagesRequest request) {
        return base.Channel.GetListOfReceivedMessagesAsync(request);
    }

    public System.Threading.Tasks.Task<GetListOfReceivedMessagesResponse> GetListOfReceivedMessagesAsync(tListOfFReceivedInput GetListOfReceivedMessages) {
        GetListOfReceivedMessagesRequest inValue = new GetListOfReceivedMessagesRequest();
        inValue.GetListOfReceivedMessages = GetListOfReceivedMessages;
        return ((dmInfoPortType)(this)).GetListOfReceivedMessagesAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetMessageStateChangesResponse> dmInfoPortType.GetMessageStateChangesAsync(GetMessageStateChangesRequest request) {
        return base.Channel.GetMessageStateChangesAsync(request);
    }

    public System.Threading.Tasks.Task<GetMessageStateChangesResponse> GetMessageStateChangesAsync(tGetStateChangesInput GetMessageStateChanges) {
        GetMessageStateChangesRequest inValue = new GetMessageStateChangesRequest();
        inValue.GetMessageStateChanges = GetMessageStateChanges;
        return ((dmInfoPortType)(this)).GetMessageStateChangesAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetMessageAuthorResponse> dmInfoPortType.GetMessageAuthorAsync(GetMessageAuthorRequest request) {
        return base.Channel.GetMessageAuthorAsync(request);
    }

    public System.Threading.Tasks.Task<GetMessageAuthorResponse> GetMessageAuthorAsync(tGetAuthorInput GetMessageAuthor) {
        GetMessageAuthorRequest inValue = new GetMessageAuthorRequest();
        inValue.GetMessageAuthor = GetMessageAuthor;
        return ((dmInfoPortType)(this)).GetMessageAuthorAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetMessageAuthor2Response1> dmInfoPortType.GetMessageAuthor2Async(GetMessageAuthor2Request request) {
        return base.Channel.GetMessageAuthor2Async(request);
    }

    /// <summary>
    /// Takes the same tGetAuthorInput as GetMessageAuthorAsync; only the request wrapper, and so
    /// the operation invoked, differs. Its reply type is GetMessageAuthor2Response1.
    /// </summary>
    public System.Threading.Tasks.Task<GetMessageAuthor2Response1> GetMessageAuthor2Async(tGetAuthorInput GetMessageAuthor2) {
        GetMessageAuthor2Request inValue = new GetMessageAuthor2Request();
        inValue.GetMessageAuthor2 = GetMessageAuthor2;
        return ((dmInfoPortType)(this)).GetMessageAuthor2Async(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<EraseMessageResponse> dmInfoPortType.EraseMessageAsync(EraseMessageRequest request) {
        return base.Channel.EraseMessageAsync(request);
    }

    public System.Threading.Tasks.Task<EraseMessageResponse> EraseMessageAsync(tEraseMessageIntput EraseMessage) {
        EraseMessageRequest inValue = new EraseMessageRequest();
        inValue.EraseMessage = EraseMessage;
        return ((dmInfoPortType)(this)).EraseMessageAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetListOfErasedMessagesResponse> dmInfoPortType.GetListOfErasedMessagesAsync(GetListOfErasedMessagesRequest request) {
        return base.Channel.GetListOfErasedMessagesAsync(request);
    }

    public System.Threading.Tasks.Task<GetListOfErasedMessagesResponse> GetListOfErasedMessagesAsync(tGetListOfErasedInput GetListOfErasedMessages) {
        GetListOfErasedMessagesRequest inValue = new GetListOfErasedMessagesRequest();
        inValue.GetListOfErasedMessages = GetListOfErasedMessages;
        return ((dmInfoPortType)(this)).GetListOfErasedMessagesAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<PickUpAsyncResponseResponse> dmInfoPortType.PickUpAsyncResponseAsync(PickUpAsyncResponseRequest request) {
        return base.Channel.PickUpAsyncResponseAsync(request);
    }

    public System.Threading.Tasks.Task<PickUpAsyncResponseResponse> PickUpAsyncResponseAsync(tPickUpAsyncInput PickUpAsyncResponse) {
        PickUpAsyncResponseRequest inValue = new PickUpAsyncResponseRequest();
        inValue.PickUpAsyncResponse = PickUpAsyncResponse;
        return ((dmInfoPortType)(this)).PickUpAsyncResponseAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<GetListForNotificationsResponse> dmInfoPortType.GetListForNotificationsAsync(GetListForNotificationsRequest request) {
        return base.Channel.GetListForNotificationsAsync(request);
    }

    public System.Threading.Tasks.Task<GetListForNotificationsResponse> GetListForNotificationsAsync(tListForNotifInput GetListForNotifications) {
        GetListForNotificationsRequest inValue = new GetListForNotificationsRequest();
        inValue.GetListForNotifications = GetListForNotifications;
        return ((dmInfoPortType)(this)).GetListForNotificationsAsync(inValue);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    System.Threading.Tasks.Task<RegisterForNotificationsResponse1> dmInfoPortType.RegisterForNotificationsAsync(RegisterForNotificationsRequest request) {
        return base.Channel.RegisterForNotificationsAsync(request);
    }

    /// <summary>
    /// Unlike the other operations, the input here is a RegisterForNotifications object rather than
    /// a t-prefixed input type, and the reply type is RegisterForNotificationsResponse1.
    /// </summary>
    public System.Threading.Tasks.Task<RegisterForNotificationsResponse1> RegisterForNotificationsAsync(RegisterForNotifications RegisterForNotifications) {
        RegisterForNotificationsRequest inValue = new RegisterForNotificationsRequest();
        inValue.RegisterForNotifications = RegisterForNotifications;
        return ((dmInfoPortType)(this)).RegisterForNotificationsAsync(inValue);
    }

    /// <summary>
    /// BeginOpen is called at once, with no callback or state, and FromAsync completes the Task by
    /// calling EndOpen. A failure reported by EndOpen therefore faults the Task instead of throwing
    /// here. The first operation through Channel also opens the channel on demand.
    /// </summary>
    public virtual System.Threading.Tasks.Task OpenAsync() {
        return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
    }

    /// <summary>
    /// Close is likewise started at once and ended through FromAsync, and after it completes the
    /// client cannot send further calls. Closing a client in the faulted state throws, whereas the
    /// inherited Abort does not.
    /// </summary>
    public virtual System.Threading.Tasks.Task CloseAsync() {
        return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
    }

    /// <summary>
    /// Builds a fresh BasicHttpBinding on each call, so changing one client's binding does not
    /// affect other clients.
    /// </summary>
    private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
        if ((endpointConfiguration == EndpointConfiguration.dmInfoPortType)) {
            System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
            // MaxBufferSize and MaxReceivedMessageSize are both int.MaxValue (2147483647 is that
            // value). Buffered transfer, the default here, requires them to be equal, so lowering
            // only one makes the binding fail validation when the channel is built.
            result.MaxBufferSize = int.MaxValue;
            // Maximum quotas lift the reader limits on string length, array length, nesting depth
            // and the like, so large replies are not rejected by quota errors.
            result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            result.MaxReceivedMessageSize = 2147483647;
            // Cookies set by responses are kept and sent back on later calls through the same
            // channel.
            result.AllowCookies = true;
            // Transport mode means HTTPS without message-level security, which matches the https
            // address returned by GetEndpointAddress.
            result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
            return result;
        }
        // Reached only for a value outside the enum's single member. For example,
        // (EndpointConfiguration)1 produces this message with 1 inside the quotes.
        throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
    }

    private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
        if ((endpointConfiguration == EndpointConfiguration.dmInfoPortType)) {
            // The only built-in address. Callers needing another host pass their own through the
            // constructors that take an address.
            return new System.ServiceModel.EndpointAddress("https://ws1.datovka.gov.cz/DS/dx");
        }
        throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
    }

    private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
        return dmInfoPortTypeClient.GetBindingForEndpoint(EndpointConfiguration.dmInfoPortType);
    }

    /// <summary>
    /// Public, unlike GetDefaultBinding, so callers can read the default address without building a
    /// client.
    /// </summary>
    public static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
        return dmInfoPortTypeClient.GetEndpointAddress(EndpointConfiguration.dmInfoPortType);
    }

    /// <summary>
    /// Has one member, whose name becomes Endpoint.Name in the constructors that take a
    /// configuration value. Any other numeric value fails both lookups.
    /// </summary>
    public enum EndpointConfiguration {

        dmInfoPortType,
    }
}
