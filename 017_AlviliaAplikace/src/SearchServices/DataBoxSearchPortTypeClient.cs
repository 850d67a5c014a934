namespace SearchServices {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DataBoxSearchPortTypeClient : System.ServiceModel.ClientBase<SearchServices.DataBoxSearchPortType>, SearchServices.DataBoxSearchPortType {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);

        
        public DataBoxSearchPortTypeClient() : 
                base(DataBoxSearchPortTypeClient.GetDefaultBinding(), DataBoxSearchPortTypeClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.DataBoxSearchPortType.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DataBoxSearchPortTypeClient(EndpointConfiguration endpointConfiguration) : 
                base(DataBoxSearchPortTypeClient.GetBindingForEndpoint(endpointConfiguration), DataBoxSearchPortTypeClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DataBoxSearchPortTypeClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(DataBoxSearchPortTypeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DataBoxSearchPortTypeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(DataBoxSearchPortTypeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DataBoxSearchPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.FindDataBoxResponse> SearchServices.DataBoxSearchPortType.FindDataBoxAsync(SearchServices.FindDataBoxRequest request) {
            return base.Channel.FindDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.FindDataBoxResponse> FindDataBoxAsync(SearchServices.tFindDBInput FindDataBox) {
            SearchServices.FindDataBoxRequest inValue = new SearchServices.FindDataBoxRequest();
            inValue.FindDataBox = FindDataBox;
            return ((SearchServices.DataBoxSearchPortType)(this)).FindDataBoxAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.FindDataBox2Response> SearchServices.DataBoxSearchPortType.FindDataBox2Async(SearchServices.FindDataBox2Request request) {
            return base.Channel.FindDataBox2Async(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.FindDataBox2Response> FindDataBox2Async(SearchServices.tFindDBInput2 FindDataBox2) {
            SearchServices.FindDataBox2Request inValue = new SearchServices.FindDataBox2Request();
            inValue.FindDataBox2 = FindDataBox2;
            return ((SearchServices.DataBoxSearchPortType)(this)).FindDataBox2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.CheckDataBoxResponse> SearchServices.DataBoxSearchPortType.CheckDataBoxAsync(SearchServices.CheckDataBoxRequest request) {
            return base.Channel.CheckDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.CheckDataBoxResponse> CheckDataBoxAsync(SearchServices.tIdDBInput CheckDataBox) {
            SearchServices.CheckDataBoxRequest inValue = new SearchServices.CheckDataBoxRequest();
            inValue.CheckDataBox = CheckDataBox;
            return ((SearchServices.DataBoxSearchPortType)(this)).CheckDataBoxAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.GetDataBoxListResponse> SearchServices.DataBoxSearchPortType.GetDataBoxListAsync(SearchServices.GetDataBoxListRequest request) {
            return base.Channel.GetDataBoxListAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.GetDataBoxListResponse> GetDataBoxListAsync(SearchServices.tGetDBListInput GetDataBoxList) {
            SearchServices.GetDataBoxListRequest inValue = new SearchServices.GetDataBoxListRequest();
            inValue.GetDataBoxList = GetDataBoxList;
            return ((SearchServices.DataBoxSearchPortType)(this)).GetDataBoxListAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.PDZInfoResponse> SearchServices.DataBoxSearchPortType.PDZInfoAsync(SearchServices.PDZInfoRequest request) {
            return base.Channel.PDZInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.PDZInfoResponse> PDZInfoAsync(SearchServices.tPDZInfoInput PDZInfo) {
            SearchServices.PDZInfoRequest inValue = new SearchServices.PDZInfoRequest();
            inValue.PDZInfo = PDZInfo;
            return ((SearchServices.DataBoxSearchPortType)(this)).PDZInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.DataBoxCreditInfoResponse> SearchServices.DataBoxSearchPortType.DataBoxCreditInfoAsync(SearchServices.DataBoxCreditInfoRequest request) {
            return base.Channel.DataBoxCreditInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.DataBoxCreditInfoResponse> DataBoxCreditInfoAsync(SearchServices.tDBCreditInfoInput DataBoxCreditInfo) {
            SearchServices.DataBoxCreditInfoRequest inValue = new SearchServices.DataBoxCreditInfoRequest();
            inValue.DataBoxCreditInfo = DataBoxCreditInfo;
            return ((SearchServices.DataBoxSearchPortType)(this)).DataBoxCreditInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.ISDSSearch2Response> SearchServices.DataBoxSearchPortType.ISDSSearch2Async(SearchServices.ISDSSearch2Request request) {
            return base.Channel.ISDSSearch2Async(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.ISDSSearch2Response> ISDSSearch2Async(SearchServices.tISDSSearchInput ISDSSearch2) {
            SearchServices.ISDSSearch2Request inValue = new SearchServices.ISDSSearch2Request();
            inValue.ISDSSearch2 = ISDSSearch2;
            return ((SearchServices.DataBoxSearchPortType)(this)).ISDSSearch2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.ISDSSearch3Response> SearchServices.DataBoxSearchPortType.ISDSSearch3Async(SearchServices.ISDSSearch3Request request) {
            return base.Channel.ISDSSearch3Async(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.ISDSSearch3Response> ISDSSearch3Async(SearchServices.tISDSSearchInput3 ISDSSearch3) {
            SearchServices.ISDSSearch3Request inValue = new SearchServices.ISDSSearch3Request();
            inValue.ISDSSearch3 = ISDSSearch3;
            return ((SearchServices.DataBoxSearchPortType)(this)).ISDSSearch3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.GetDataBoxActivityStatusResponse> SearchServices.DataBoxSearchPortType.GetDataBoxActivityStatusAsync(SearchServices.GetDataBoxActivityStatusRequest request) {
            return base.Channel.GetDataBoxActivityStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.GetDataBoxActivityStatusResponse> GetDataBoxActivityStatusAsync(SearchServices.tGetDBStatusInput GetDataBoxActivityStatus) {
            SearchServices.GetDataBoxActivityStatusRequest inValue = new SearchServices.GetDataBoxActivityStatusRequest();
            inValue.GetDataBoxActivityStatus = GetDataBoxActivityStatus;
            return ((SearchServices.DataBoxSearchPortType)(this)).GetDataBoxActivityStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.FindPersonalDataBoxResponse> SearchServices.DataBoxSearchPortType.FindPersonalDataBoxAsync(SearchServices.FindPersonalDataBoxRequest request) {
            return base.Channel.FindPersonalDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.FindPersonalDataBoxResponse> FindPersonalDataBoxAsync(SearchServices.tFindPersonalDBInput FindPersonalDataBox) {
            SearchServices.FindPersonalDataBoxRequest inValue = new SearchServices.FindPersonalDataBoxRequest();
            inValue.FindPersonalDataBox = FindPersonalDataBox;
            return ((SearchServices.DataBoxSearchPortType)(this)).FindPersonalDataBoxAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.DTInfoResponse> SearchServices.DataBoxSearchPortType.DTInfoAsync(SearchServices.DTInfoRequest request) {
            return base.Channel.DTInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.DTInfoResponse> DTInfoAsync(SearchServices.tDTInfoInput DTInfo) {
            SearchServices.DTInfoRequest inValue = new SearchServices.DTInfoRequest();
            inValue.DTInfo = DTInfo;
            return ((SearchServices.DataBoxSearchPortType)(this)).DTInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchServices.PDZSendInfoResponse> SearchServices.DataBoxSearchPortType.PDZSendInfoAsync(SearchServices.PDZSendInfoRequest request) {
            return base.Channel.PDZSendInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchServices.PDZSendInfoResponse> PDZSendInfoAsync(SearchServices.tPDZSendInput PDZSendInfo) {
            SearchServices.PDZSendInfoRequest inValue = new SearchServices.PDZSendInfoRequest();
            inValue.PDZSendInfo = PDZSendInfo;
            return ((SearchServices.DataBoxSearchPortType)(this)).PDZSendInfoAsync(inValue);
        }
        
        /// <summary>
        /// Asynchronously opens the client.
        /// </summary>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        /// <summary>
        /// Asynchronously closes the client.
        /// </summary>
        /// <returns>The task object representing the asynchronous operation.</returns>
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DataBoxSearchPortType)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DataBoxSearchPortType)) {
                return new System.ServiceModel.EndpointAddress("https://ws1.datovka.gov.cz/DS/df");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return DataBoxSearchPortTypeClient.GetBindingForEndpoint(EndpointConfiguration.DataBoxSearchPortType);
        }

        public static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return DataBoxSearchPortTypeClient.GetEndpointAddress(EndpointConfiguration.DataBoxSearchPortType);
        }
        
        public enum EndpointConfiguration {
            
            DataBoxSearchPortType,
        }
    }
}
