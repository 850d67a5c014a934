namespace ManipulationServices {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class DataBoxManipulationPortTypeClient : System.ServiceModel.ClientBase<ManipulationServices.DataBoxManipulationPortType>, ManipulationServices.DataBoxManipulationPortType {
        
        public DataBoxManipulationPortTypeClient() : 
                base(DataBoxManipulationPortTypeClient.GetDefaultBinding(), DataBoxManipulationPortTypeClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.DataBoxManipulationPortType.ToString();
        }
        
        public DataBoxManipulationPortTypeClient(EndpointConfiguration endpointConfiguration) : 
                base(DataBoxManipulationPortTypeClient.GetBindingForEndpoint(endpointConfiguration), DataBoxManipulationPortTypeClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public DataBoxManipulationPortTypeClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(DataBoxManipulationPortTypeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public DataBoxManipulationPortTypeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(DataBoxManipulationPortTypeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public DataBoxManipulationPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.CreateDataBoxResponse> ManipulationServices.DataBoxManipulationPortType.CreateDataBoxAsync(ManipulationServices.CreateDataBoxRequest request) {
            return base.Channel.CreateDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.CreateDataBoxResponse> CreateDataBoxAsync(ManipulationServices.tCreateDBInput CreateDataBox) {
            ManipulationServices.CreateDataBoxRequest inValue = new ManipulationServices.CreateDataBoxRequest();
            inValue.CreateDataBox = CreateDataBox;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).CreateDataBoxAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.CreateDataBox2Response> ManipulationServices.DataBoxManipulationPortType.CreateDataBox2Async(ManipulationServices.CreateDataBox2Request request) {
            return base.Channel.CreateDataBox2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.CreateDataBox2Response> CreateDataBox2Async(ManipulationServices.tCreateDBInput2 CreateDataBox2) {
            ManipulationServices.CreateDataBox2Request inValue = new ManipulationServices.CreateDataBox2Request();
            inValue.CreateDataBox2 = CreateDataBox2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).CreateDataBox2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DeleteDataBoxResponse> ManipulationServices.DataBoxManipulationPortType.DeleteDataBoxAsync(ManipulationServices.DeleteDataBoxRequest request) {
            return base.Channel.DeleteDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DeleteDataBoxResponse> DeleteDataBoxAsync(ManipulationServices.tDeleteDBInput DeleteDataBox) {
            ManipulationServices.DeleteDataBoxRequest inValue = new ManipulationServices.DeleteDataBoxRequest();
            inValue.DeleteDataBox = DeleteDataBox;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DeleteDataBoxAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DeleteDataBox2Response> ManipulationServices.DataBoxManipulationPortType.DeleteDataBox2Async(ManipulationServices.DeleteDataBox2Request request) {
            return base.Channel.DeleteDataBox2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DeleteDataBox2Response> DeleteDataBox2Async(ManipulationServices.tDeleteDBInput2 DeleteDataBox2) {
            ManipulationServices.DeleteDataBox2Request inValue = new ManipulationServices.DeleteDataBox2Request();
            inValue.DeleteDataBox2 = DeleteDataBox2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DeleteDataBox2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxDescrResponse> ManipulationServices.DataBoxManipulationPortType.UpdateDataBoxDescrAsync(ManipulationServices.UpdateDataBoxDescrRequest request) {
            return base.Channel.UpdateDataBoxDescrAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxDescrResponse> UpdateDataBoxDescrAsync(ManipulationServices.tUpdateDBInput UpdateDataBoxDescr) {
            ManipulationServices.UpdateDataBoxDescrRequest inValue = new ManipulationServices.UpdateDataBoxDescrRequest();
            inValue.UpdateDataBoxDescr = UpdateDataBoxDescr;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).UpdateDataBoxDescrAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxDescr2Response> ManipulationServices.DataBoxManipulationPortType.UpdateDataBoxDescr2Async(ManipulationServices.UpdateDataBoxDescr2Request request) {
            return base.Channel.UpdateDataBoxDescr2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxDescr2Response> UpdateDataBoxDescr2Async(ManipulationServices.tUpdateDBInput2 UpdateDataBoxDescr2) {
            ManipulationServices.UpdateDataBoxDescr2Request inValue = new ManipulationServices.UpdateDataBoxDescr2Request();
            inValue.UpdateDataBoxDescr2 = UpdateDataBoxDescr2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).UpdateDataBoxDescr2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.AddDataBoxUserResponse> ManipulationServices.DataBoxManipulationPortType.AddDataBoxUserAsync(ManipulationServices.AddDataBoxUserRequest request) {
            return base.Channel.AddDataBoxUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.AddDataBoxUserResponse> AddDataBoxUserAsync(ManipulationServices.tAddDBUserInput AddDataBoxUser) {
            ManipulationServices.AddDataBoxUserRequest inValue = new ManipulationServices.AddDataBoxUserRequest();
            inValue.AddDataBoxUser = AddDataBoxUser;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).AddDataBoxUserAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.AddDataBoxUser2Response> ManipulationServices.DataBoxManipulationPortType.AddDataBoxUser2Async(ManipulationServices.AddDataBoxUser2Request request) {
            return base.Channel.AddDataBoxUser2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.AddDataBoxUser2Response> AddDataBoxUser2Async(ManipulationServices.tAddDBUserInput2 AddDataBoxUser2) {
            ManipulationServices.AddDataBoxUser2Request inValue = new ManipulationServices.AddDataBoxUser2Request();
            inValue.AddDataBoxUser2 = AddDataBoxUser2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).AddDataBoxUser2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DeleteDataBoxUserResponse> ManipulationServices.DataBoxManipulationPortType.DeleteDataBoxUserAsync(ManipulationServices.DeleteDataBoxUserRequest request) {
            return base.Channel.DeleteDataBoxUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DeleteDataBoxUserResponse> DeleteDataBoxUserAsync(ManipulationServices.tDelDBUserInput DeleteDataBoxUser) {
            ManipulationServices.DeleteDataBoxUserRequest inValue = new ManipulationServices.DeleteDataBoxUserRequest();
            inValue.DeleteDataBoxUser = DeleteDataBoxUser;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DeleteDataBoxUserAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DeleteDataBoxUser2Response> ManipulationServices.DataBoxManipulationPortType.DeleteDataBoxUser2Async(ManipulationServices.DeleteDataBoxUser2Request request) {
            return base.Channel.DeleteDataBoxUser2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DeleteDataBoxUser2Response> DeleteDataBoxUser2Async(ManipulationServices.tDelDBUserInput2 DeleteDataBoxUser2) {
            ManipulationServices.DeleteDataBoxUser2Request inValue = new ManipulationServices.DeleteDataBoxUser2Request();
            inValue.DeleteDataBoxUser2 = DeleteDataBoxUser2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DeleteDataBoxUser2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxUserResponse> ManipulationServices.DataBoxManipulationPortType.UpdateDataBoxUserAsync(ManipulationServices.UpdateDataBoxUserRequest request) {
            return base.Channel.UpdateDataBoxUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxUserResponse> UpdateDataBoxUserAsync(ManipulationServices.tUpdDBUserInput UpdateDataBoxUser) {
            ManipulationServices.UpdateDataBoxUserRequest inValue = new ManipulationServices.UpdateDataBoxUserRequest();
            inValue.UpdateDataBoxUser = UpdateDataBoxUser;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).UpdateDataBoxUserAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxUser2Response> ManipulationServices.DataBoxManipulationPortType.UpdateDataBoxUser2Async(ManipulationServices.UpdateDataBoxUser2Request request) {
            return base.Channel.UpdateDataBoxUser2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.UpdateDataBoxUser2Response> UpdateDataBoxUser2Async(ManipulationServices.tUpdDBUserInput2 UpdateDataBoxUser2) {
            ManipulationServices.UpdateDataBoxUser2Request inValue = new ManipulationServices.UpdateDataBoxUser2Request();
            inValue.UpdateDataBoxUser2 = UpdateDataBoxUser2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).UpdateDataBoxUser2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.NewAccessDataResponse> ManipulationServices.DataBoxManipulationPortType.NewAccessDataAsync(ManipulationServices.NewAccessDataRequest request) {
            return base.Channel.NewAccessDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.NewAccessDataResponse> NewAccessDataAsync(ManipulationServices.tNewAccDataInput NewAccessData) {
            ManipulationServices.NewAccessDataRequest inValue = new ManipulationServices.NewAccessDataRequest();
            inValue.NewAccessData = NewAccessData;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).NewAccessDataAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.NewAccessData2Response> ManipulationServices.DataBoxManipulationPortType.NewAccessData2Async(ManipulationServices.NewAccessData2Request request) {
            return base.Channel.NewAccessData2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.NewAccessData2Response> NewAccessData2Async(ManipulationServices.tNewAccDataInput2 NewAccessData2) {
            ManipulationServices.NewAccessData2Request inValue = new ManipulationServices.NewAccessData2Request();
            inValue.NewAccessData2 = NewAccessData2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).NewAccessData2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DisableDataBoxExternallyResponse> ManipulationServices.DataBoxManipulationPortType.DisableDataBoxExternallyAsync(ManipulationServices.DisableDataBoxExternallyRequest request) {
            return base.Channel.DisableDataBoxExternallyAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DisableDataBoxExternallyResponse> DisableDataBoxExternallyAsync(ManipulationServices.tDisableExternallyInput DisableDataBoxExternally) {
            ManipulationServices.DisableDataBoxExternallyRequest inValue = new ManipulationServices.DisableDataBoxExternallyRequest();
            inValue.DisableDataBoxExternally = DisableDataBoxExternally;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DisableDataBoxExternallyAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DisableDataBoxExternally2Response> ManipulationServices.DataBoxManipulationPortType.DisableDataBoxExternally2Async(ManipulationServices.DisableDataBoxExternally2Request request) {
            return base.Channel.DisableDataBoxExternally2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DisableDataBoxExternally2Response> DisableDataBoxExternally2Async(ManipulationServices.tDisableExternallyInput2 DisableDataBoxExternally2) {
            ManipulationServices.DisableDataBoxExternally2Request inValue = new ManipulationServices.DisableDataBoxExternally2Request();
            inValue.DisableDataBoxExternally2 = DisableDataBoxExternally2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DisableDataBoxExternally2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DisableOwnDataBoxResponse> ManipulationServices.DataBoxManipulationPortType.DisableOwnDataBoxAsync(ManipulationServices.DisableOwnDataBoxRequest request) {
            return base.Channel.DisableOwnDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DisableOwnDataBoxResponse> DisableOwnDataBoxAsync(ManipulationServices.tOwnerInfoInput DisableOwnDataBox) {
            ManipulationServices.DisableOwnDataBoxRequest inValue = new ManipulationServices.DisableOwnDataBoxRequest();
            inValue.DisableOwnDataBox = DisableOwnDataBox;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DisableOwnDataBoxAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.DisableOwnDataBox2Response> ManipulationServices.DataBoxManipulationPortType.DisableOwnDataBox2Async(ManipulationServices.DisableOwnDataBox2Request request) {
            return base.Channel.DisableOwnDataBox2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.DisableOwnDataBox2Response> DisableOwnDataBox2Async(ManipulationServices.tIdDBInputAttrs DisableOwnDataBox2) {
            ManipulationServices.DisableOwnDataBox2Request inValue = new ManipulationServices.DisableOwnDataBox2Request();
            inValue.DisableOwnDataBox2 = DisableOwnDataBox2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).DisableOwnDataBox2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.EnableOwnDataBoxResponse> ManipulationServices.DataBoxManipulationPortType.EnableOwnDataBoxAsync(ManipulationServices.EnableOwnDataBoxRequest request) {
            return base.Channel.EnableOwnDataBoxAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.EnableOwnDataBoxResponse> EnableOwnDataBoxAsync(ManipulationServices.tOwnerInfoInput EnableOwnDataBox) {
            ManipulationServices.EnableOwnDataBoxRequest inValue = new ManipulationServices.EnableOwnDataBoxRequest();
            inValue.EnableOwnDataBox = EnableOwnDataBox;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).EnableOwnDataBoxAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.EnableOwnDataBox2Response> ManipulationServices.DataBoxManipulationPortType.EnableOwnDataBox2Async(ManipulationServices.EnableOwnDataBox2Request request) {
            return base.Channel.EnableOwnDataBox2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.EnableOwnDataBox2Response> EnableOwnDataBox2Async(ManipulationServices.tIdDBInputAttrs EnableOwnDataBox2) {
            ManipulationServices.EnableOwnDataBox2Request inValue = new ManipulationServices.EnableOwnDataBox2Request();
            inValue.EnableOwnDataBox2 = EnableOwnDataBox2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).EnableOwnDataBox2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.SetOpenAddressingResponse> ManipulationServices.DataBoxManipulationPortType.SetOpenAddressingAsync(ManipulationServices.SetOpenAddressingRequest request) {
            return base.Channel.SetOpenAddressingAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.SetOpenAddressingResponse> SetOpenAddressingAsync(ManipulationServices.tIdDBInputAttrs SetOpenAddressing) {
            ManipulationServices.SetOpenAddressingRequest inValue = new ManipulationServices.SetOpenAddressingRequest();
            inValue.SetOpenAddressing = SetOpenAddressing;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).SetOpenAddressingAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.ClearOpenAddressingResponse> ManipulationServices.DataBoxManipulationPortType.ClearOpenAddressingAsync(ManipulationServices.ClearOpenAddressingRequest request) {
            return base.Channel.ClearOpenAddressingAsync(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.ClearOpenAddressingResponse> ClearOpenAddressingAsync(ManipulationServices.tIdDBInputAttrs ClearOpenAddressing) {
            ManipulationServices.ClearOpenAddressingRequest inValue = new ManipulationServices.ClearOpenAddressingRequest();
            inValue.ClearOpenAddressing = ClearOpenAddressing;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).ClearOpenAddressingAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ManipulationServices.GetDataBoxUsers2Response> ManipulationServices.DataBoxManipulationPortType.GetDataBoxUsers2Async(ManipulationServices.GetDataBoxUsers2Request request) {
            return base.Channel.GetDataBoxUsers2Async(request);
        }
        
        public System.Threading.Tasks.Task<ManipulationServices.GetDataBoxUsers2Response> GetDataBoxUsers2Async(ManipulationServices.tIdDBInput GetDataBoxUsers2) {
            ManipulationServices.GetDataBoxUsers2Request inValue = new ManipulationServices.GetDataBoxUsers2Request();
            inValue.GetDataBoxUsers2 = GetDataBoxUsers2;
            return ((ManipulationServices.DataBoxManipulationPortType)(this)).GetDataBoxUsers2Async(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DataBoxManipulationPortType)) {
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
            if ((endpointConfiguration == EndpointConfiguration.DataBoxManipulationPortType)) {
                return new System.ServiceModel.EndpointAddress("https://ws1.datovka.gov.cz/DS/DsManage");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return DataBoxManipulationPortTypeClient.GetBindingForEndpoint(EndpointConfiguration.DataBoxManipulationPortType);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return DataBoxManipulationPortTypeClient.GetEndpointAddress(EndpointConfiguration.DataBoxManipulationPortType);
        }
        
        public enum EndpointConfiguration {
            
            DataBoxManipulationPortType,
        }
    }
}
