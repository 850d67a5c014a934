/*
 * A client for a SOAP service whose operations return owner and user information for the current
 * login, change a password and read password information. Each operation has two entry points: a
 * public method that takes only the body element, and an explicit interface method that takes a
 * request object. The public method wraps the body into that request object and calls the
 * interface method, which forwards to the channel that ClientBase builds from the binding and
 * address. The constructors take the binding and address either from the static helpers below,
 * keyed by EndpointConfiguration, or straight from the caller.
 */
namespace AccessServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class DataBoxAccessPortTypeClient : System.ServiceModel.ClientBase<DataBoxAccessPortType>, DataBoxAccessPortType {

        /// <summary>
        /// The enum has a single member, and both lookup helpers accept only that member. Any other
        /// value, such as an integer cast to the enum, makes them throw InvalidOperationException
        /// inside the constructor call.
        /// </summary>
        public enum EndpointConfiguration
        {
            DataBoxAccessPortType,
        }

        /// <summary>
        /// Gets the same binding and address as passing
        /// EndpointConfiguration.DataBoxAccessPortType. The endpoint name is set from the enum
        /// member's text.
        /// </summary>
        public DataBoxAccessPortTypeClient() : 
                base(DataBoxAccessPortTypeClient.GetDefaultBinding(), DataBoxAccessPortTypeClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.DataBoxAccessPortType.ToString();
        }

        public DataBoxAccessPortTypeClient(EndpointConfiguration endpointConfiguration) : 
                base(DataBoxAccessPortTypeClient.GetBindingForEndpoint(endpointConfiguration), DataBoxAccessPortTypeClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        /// <summary>
        /// Keeps the binding for the chosen configuration and replaces only the address. The string
        /// is parsed as a URI by EndpointAddress, so a null or malformed value fails here, before
        /// any call is made.
        /// </summary>
        public DataBoxAccessPortTypeClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(DataBoxAccessPortTypeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public DataBoxAccessPortTypeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(DataBoxAccessPortTypeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        /// <summary>
        /// Unlike the other constructors, this one leaves the endpoint name unset. The caller's
        /// binding is used as given, including its security mode and size limits.
        /// </summary>
        public DataBoxAccessPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// The Advanced attribute hides this explicit implementation from editor completion. The
        /// call goes to base.Channel, which ClientBase creates from the configured endpoint.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetOwnerInfoFromLoginResponse> DataBoxAccessPortType.GetOwnerInfoFromLoginAsync(GetOwnerInfoFromLoginRequest request) {
            return base.Channel.GetOwnerInfoFromLoginAsync(request);
        }

        public System.Threading.Tasks.Task<GetOwnerInfoFromLoginResponse> GetOwnerInfoFromLoginAsync(tDummyInput GetOwnerInfoFromLogin) {
            GetOwnerInfoFromLoginRequest inValue = new GetOwnerInfoFromLoginRequest();
            inValue.GetOwnerInfoFromLogin = GetOwnerInfoFromLogin;
            // The cast is needed because explicit interface members are not reachable through a
            // class reference. Without it, this overload could not reach the method that forwards
            // to the channel.
            return ((DataBoxAccessPortType)(this)).GetOwnerInfoFromLoginAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetOwnerInfoFromLogin2Response> DataBoxAccessPortType.GetOwnerInfoFromLogin2Async(GetOwnerInfoFromLogin2Request request) {
            return base.Channel.GetOwnerInfoFromLogin2Async(request);
        }

        public System.Threading.Tasks.Task<GetOwnerInfoFromLogin2Response> GetOwnerInfoFromLogin2Async(tDummyInput GetOwnerInfoFromLogin2) {
            GetOwnerInfoFromLogin2Request inValue = new GetOwnerInfoFromLogin2Request();
            inValue.GetOwnerInfoFromLogin2 = GetOwnerInfoFromLogin2;
            return ((DataBoxAccessPortType)(this)).GetOwnerInfoFromLogin2Async(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserInfoFromLoginResponse> DataBoxAccessPortType.GetUserInfoFromLoginAsync(GetUserInfoFromLoginRequest request) {
            return base.Channel.GetUserInfoFromLoginAsync(request);
        }

        public System.Threading.Tasks.Task<GetUserInfoFromLoginResponse> GetUserInfoFromLoginAsync(tDummyInput GetUserInfoFromLogin) {
            GetUserInfoFromLoginRequest inValue = new GetUserInfoFromLoginRequest();
            inValue.GetUserInfoFromLogin = GetUserInfoFromLogin;
            return ((DataBoxAccessPortType)(this)).GetUserInfoFromLoginAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUserInfoFromLogin2Response> DataBoxAccessPortType.GetUserInfoFromLogin2Async(GetUserInfoFromLogin2Request request) {
            return base.Channel.GetUserInfoFromLogin2Async(request);
        }

        public System.Threading.Tasks.Task<GetUserInfoFromLogin2Response> GetUserInfoFromLogin2Async(tDummyInput GetUserInfoFromLogin2) {
            GetUserInfoFromLogin2Request inValue = new GetUserInfoFromLogin2Request();
            inValue.GetUserInfoFromLogin2 = GetUserInfoFromLogin2;
            return ((DataBoxAccessPortType)(this)).GetUserInfoFromLogin2Async(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ChangeISDSPasswordResponse> DataBoxAccessPortType.ChangeISDSPasswordAsync(ChangeISDSPasswordRequest request) {
            return base.Channel.ChangeISDSPasswordAsync(request);
        }

        /// <summary>
        /// Works like the other operations, but its body is a tChngPasswInput rather than
        /// tDummyInput.
        /// </summary>
        public System.Threading.Tasks.Task<ChangeISDSPasswordResponse> ChangeISDSPasswordAsync(tChngPasswInput ChangeISDSPassword) {
            ChangeISDSPasswordRequest inValue = new ChangeISDSPasswordRequest();
            inValue.ChangeISDSPassword = ChangeISDSPassword;
            return ((DataBoxAccessPortType)(this)).ChangeISDSPasswordAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPasswordInfoResponse> DataBoxAccessPortType.GetPasswordInfoAsync(GetPasswordInfoRequest request) {
            return base.Channel.GetPasswordInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetPasswordInfoResponse> GetPasswordInfoAsync(tDummyInput GetPasswordInfo) {
            GetPasswordInfoRequest inValue = new GetPasswordInfoRequest();
            inValue.GetPasswordInfo = GetPasswordInfo;
            return ((DataBoxAccessPortType)(this)).GetPasswordInfoAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            // FromAsync calls BeginOpen at once, so opening starts when OpenAsync is called, not
            // when the task is awaited. Any error raised by EndOpen surfaces through the returned
            // task.
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            // Closing uses the same Begin/End adaptation as OpenAsync. After the close completes,
            // the communication object is closed and this client cannot be reopened.
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DataBoxAccessPortType)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                // In buffered transfer mode, BasicHttpBinding requires MaxBufferSize to equal
                // MaxReceivedMessageSize, which is set just below to the same value, int.MaxValue.
                // Changing only one of the two breaks that match.
                result.MaxBufferSize = int.MaxValue;
                // Max lifts every reader quota, such as string length, array length and nesting
                // depth, so large response documents are not rejected while they are parsed.
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                // With cookies allowed, cookies the service sets are sent back on later calls
                // through this client.
                result.AllowCookies = true;
                // Transport mode requires an https address, so an http remoteAddress is rejected.
                // No client credential type is set here, so the binding's default applies.
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DataBoxAccessPortType)) {
                // The fixed HTTPS address used by the parameterless and enum-only constructors.
                // The constructors that take a remoteAddress replace it.
                return new System.ServiceModel.EndpointAddress("https://ws1.datovka.gov.cz/DS/DsManage");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            // Both default helpers delegate to the single enum member, so the parameterless
            // constructor and the enum constructor build identical bindings and addresses.
            return DataBoxAccessPortTypeClient.GetBindingForEndpoint(EndpointConfiguration.DataBoxAccessPortType);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return DataBoxAccessPortTypeClient.GetEndpointAddress(EndpointConfiguration.DataBoxAccessPortType);
        }
    }
}
