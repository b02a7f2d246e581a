using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="Sims3UploadDownloadServiceSOAP12Binding", Namespace="http://exchange.webservice.thesims.ea.com")]
public class Sims3UploadDownloadService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private requestHeader requestHeaderValueField;
    
    private System.Threading.SendOrPostCallback getParametersOperationCompleted;
    
    private System.Threading.SendOrPostCallback validateAuthTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback getAuthTokenOperationCompleted;
    
    private System.Threading.SendOrPostCallback getDownloadManifestOperationCompleted;
    
    private System.Threading.SendOrPostCallback getUploadServiceUrlOperationCompleted;
    
    private System.Threading.SendOrPostCallback resolveUploadManifestOperationCompleted;
    
    private System.Threading.SendOrPostCallback sendUploadManifestOperationCompleted;
    
    private System.Threading.SendOrPostCallback getAssetUploadServiceUrlOperationCompleted;

    private System.Threading.SendOrPostCallback getQuotaOperationCompleted;
    
    /// <remarks/>
    public Sims3UploadDownloadService() {
        this.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
        this.Url = "http://uploads.example/axis2/services/Sims3UploadDownloadService";

    }

    /// <remarks/>
    public requestHeader requestHeaderValue {
        get {
            return this.requestHeaderValueField;
        }
        set {
            this.requestHeaderValueField = value;
        }
    }
    
    /// <remarks/>
    public event getParametersCompletedEventHandler getParametersCompleted;
    
    /// <remarks/>
    public event validateAuthTokenCompletedEventHandler validateAuthTokenCompleted;
    
    /// <remarks/>
    public event getAuthTokenCompletedEventHandler getAuthTokenCompleted;
    
    /// <remarks/>
    public event getDownloadManifestCompletedEventHandler getDownloadManifestCompleted;
    
    /// <remarks/>
    public event getUploadServiceUrlCompletedEventHandler getUploadServiceUrlCompleted;
    
    /// <remarks/>
    public event resolveUploadManifestCompletedEventHandler resolveUploadManifestCompleted;
    
    /// <remarks/>
    public event sendUploadManifestCompletedEventHandler sendUploadManifestCompleted;
    
    /// <remarks/>
    public event getAssetUploadServiceUrlCompletedEventHandler getAssetUploadServiceUrlCompleted;
    
    /// <remarks/>
    public event getQuotaCompletedEventHandler getQuotaCompleted;
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getParameters", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public Parameter[] getParameters([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string category) {
        object[] results = this.Invoke("getParameters", new object[] {
                    category});
        return ((Parameter[])(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BegingetParameters(string category, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getParameters", new object[] {
                    category}, callback, asyncState);
    }
    
    /// <remarks/>
    public Parameter[] EndgetParameters(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((Parameter[])(results[0]));
    }
    
    /// <remarks/>
    public void getParametersAsync(string category) {
        this.getParametersAsync(category, null);
    }
    
    /// <remarks/>
    public void getParametersAsync(string category, object userState) {
        if ((this.getParametersOperationCompleted == null)) {
            this.getParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetParametersOperationCompleted);
        }
        this.InvokeAsync("getParameters", new object[] {
                    category}, this.getParametersOperationCompleted, userState);
    }
    
    private void OngetParametersOperationCompleted(object arg) {
        if ((this.getParametersCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getParametersCompleted(this, new getParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:validateAuthToken", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void validateAuthToken([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string authToken, out bool @return, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool returnSpecified) {
        object[] results = this.Invoke("validateAuthToken", new object[] {
                    authToken});
        @return = ((bool)(results[0]));
        returnSpecified = ((bool)(results[1]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginvalidateAuthToken(string authToken, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("validateAuthToken", new object[] {
                    authToken}, callback, asyncState);
    }
    
    /// <remarks/>
    public void EndvalidateAuthToken(System.IAsyncResult asyncResult, out bool @return, out bool returnSpecified) {
        object[] results = this.EndInvoke(asyncResult);
        @return = ((bool)(results[0]));
        returnSpecified = ((bool)(results[1]));
    }
    
    /// <remarks/>
    public void validateAuthTokenAsync(string authToken) {
        this.validateAuthTokenAsync(authToken, null);
    }
    
    /// <remarks/>
    public void validateAuthTokenAsync(string authToken, object userState) {
        if ((this.validateAuthTokenOperationCompleted == null)) {
            this.validateAuthTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnvalidateAuthTokenOperationCompleted);
        }
        this.InvokeAsync("validateAuthToken", new object[] {
                    authToken}, this.validateAuthTokenOperationCompleted, userState);
    }
    
    private void OnvalidateAuthTokenOperationCompleted(object arg) {
        if ((this.validateAuthTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.validateAuthTokenCompleted(this, new validateAuthTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getAuthToken", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public string getAuthToken([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string email, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string password) {
        object[] results = this.Invoke("getAuthToken", new object[] {
                    email,
                    password});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BegingetAuthToken(string email, string password, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAuthToken", new object[] {
                    email,
                    password}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndgetAuthToken(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void getAuthTokenAsync(string email, string password) {
        this.getAuthTokenAsync(email, password, null);
    }
    
    /// <remarks/>
    public void getAuthTokenAsync(string email, string password, object userState) {
        if ((this.getAuthTokenOperationCompleted == null)) {
            this.getAuthTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAuthTokenOperationCompleted);
        }
        this.InvokeAsync("getAuthToken", new object[] {
                    email,
                    password}, this.getAuthTokenOperationCompleted, userState);
    }
    
    private void OngetAuthTokenOperationCompleted(object arg) {
        if ((this.getAuthTokenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getAuthTokenCompleted(this, new getAuthTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getDownloadManifest", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public DownloadManifestResponse getDownloadManifest(long assetId, [System.Xml.Serialization.XmlIgnoreAttribute()] bool assetIdSpecified) {
        object[] results = this.Invoke("getDownloadManifest", new object[] {
                    assetId,
                    assetIdSpecified});
        return ((DownloadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BegingetDownloadManifest(long assetId, bool assetIdSpecified, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getDownloadManifest", new object[] {
                    assetId,
                    assetIdSpecified}, callback, asyncState);
    }
    
    /// <remarks/>
    public DownloadManifestResponse EndgetDownloadManifest(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DownloadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    public void getDownloadManifestAsync(long assetId, bool assetIdSpecified) {
        this.getDownloadManifestAsync(assetId, assetIdSpecified, null);
    }
    
    /// <remarks/>
    public void getDownloadManifestAsync(long assetId, bool assetIdSpecified, object userState) {
        if ((this.getDownloadManifestOperationCompleted == null)) {
            this.getDownloadManifestOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetDownloadManifestOperationCompleted);
        }
        this.InvokeAsync("getDownloadManifest", new object[] {
                    assetId,
                    assetIdSpecified}, this.getDownloadManifestOperationCompleted, userState);
    }
    
    private void OngetDownloadManifestOperationCompleted(object arg) {
        if ((this.getDownloadManifestCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getDownloadManifestCompleted(this, new getDownloadManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getUploadServiceUrl", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("getUploadServiceUrlResponse", Namespace="http://exchange.webservice.thesims.ea.com")]
    public getUploadServiceUrlResponse getUploadServiceUrl() {
        object[] results = this.Invoke("getUploadServiceUrl", new object[0]);
        return ((getUploadServiceUrlResponse)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BegingetUploadServiceUrl(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getUploadServiceUrl", new object[0], callback, asyncState);
    }
    
    /// <remarks/>
    public getUploadServiceUrlResponse EndgetUploadServiceUrl(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((getUploadServiceUrlResponse)(results[0]));
    }
    
    /// <remarks/>
    public void getUploadServiceUrlAsync() {
        this.getUploadServiceUrlAsync(null);
    }
    
    /// <remarks/>
    public void getUploadServiceUrlAsync(object userState) {
        if ((this.getUploadServiceUrlOperationCompleted == null)) {
            this.getUploadServiceUrlOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetUploadServiceUrlOperationCompleted);
        }
        this.InvokeAsync("getUploadServiceUrl", new object[0], this.getUploadServiceUrlOperationCompleted, userState);
    }
    
    private void OngetUploadServiceUrlOperationCompleted(object arg) {
        if ((this.getUploadServiceUrlCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getUploadServiceUrlCompleted(this, new getUploadServiceUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:resolveUploadManifest", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public UploadManifestResponse resolveUploadManifest([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string authToken, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string assetType, [System.Xml.Serialization.XmlElementAttribute("assetPackage", IsNullable=true)] Package[] assetPackage) {
        object[] results = this.Invoke("resolveUploadManifest", new object[] {
                    authToken,
                    assetType,
                    assetPackage});
        return ((UploadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginresolveUploadManifest(string authToken, string assetType, Package[] assetPackage, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("resolveUploadManifest", new object[] {
                    authToken,
                    assetType,
                    assetPackage}, callback, asyncState);
    }
    
    /// <remarks/>
    public UploadManifestResponse EndresolveUploadManifest(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((UploadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    public void resolveUploadManifestAsync(string authToken, string assetType, Package[] assetPackage) {
        this.resolveUploadManifestAsync(authToken, assetType, assetPackage, null);
    }
    
    /// <remarks/>
    public void resolveUploadManifestAsync(string authToken, string assetType, Package[] assetPackage, object userState) {
        if ((this.resolveUploadManifestOperationCompleted == null)) {
            this.resolveUploadManifestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnresolveUploadManifestOperationCompleted);
        }
        this.InvokeAsync("resolveUploadManifest", new object[] {
                    authToken,
                    assetType,
                    assetPackage}, this.resolveUploadManifestOperationCompleted, userState);
    }
    
    private void OnresolveUploadManifestOperationCompleted(object arg) {
        if ((this.resolveUploadManifestCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.resolveUploadManifestCompleted(this, new resolveUploadManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:sendUploadManifest", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public UploadManifestResponse sendUploadManifest([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string authToken, [System.Xml.Serialization.XmlElementAttribute("packageId", IsNullable=true)] string[] packageId) {
        object[] results = this.Invoke("sendUploadManifest", new object[] {
                    authToken,
                    packageId});
        return ((UploadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginsendUploadManifest(string authToken, string[] packageId, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("sendUploadManifest", new object[] {
                    authToken,
                    packageId}, callback, asyncState);
    }
    
    /// <remarks/>
    public UploadManifestResponse EndsendUploadManifest(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((UploadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    public void sendUploadManifestAsync(string authToken, string[] packageId) {
        this.sendUploadManifestAsync(authToken, packageId, null);
    }
    
    /// <remarks/>
    public void sendUploadManifestAsync(string authToken, string[] packageId, object userState) {
        if ((this.sendUploadManifestOperationCompleted == null)) {
            this.sendUploadManifestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsendUploadManifestOperationCompleted);
        }
        this.InvokeAsync("sendUploadManifest", new object[] {
                    authToken,
                    packageId}, this.sendUploadManifestOperationCompleted, userState);
    }
    
    private void OnsendUploadManifestOperationCompleted(object arg) {
        if ((this.sendUploadManifestCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.sendUploadManifestCompleted(this, new sendUploadManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getAssetUploadServiceUrl", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public string getAssetUploadServiceUrl([System.Xml.Serialization.XmlElementAttribute("parameters", IsNullable=true)] Parameter[] parameters) {
        object[] results = this.Invoke("getAssetUploadServiceUrl", new object[] {
                    parameters});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BegingetAssetUploadServiceUrl(Parameter[] parameters, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAssetUploadServiceUrl", new object[] {
                    parameters}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndgetAssetUploadServiceUrl(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void getAssetUploadServiceUrlAsync(Parameter[] parameters) {
        this.getAssetUploadServiceUrlAsync(parameters, null);
    }
    
    /// <remarks/>
    public void getAssetUploadServiceUrlAsync(Parameter[] parameters, object userState) {
        if ((this.getAssetUploadServiceUrlOperationCompleted == null)) {
            this.getAssetUploadServiceUrlOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAssetUploadServiceUrlOperationCompleted);
        }
        this.InvokeAsync("getAssetUploadServiceUrl", new object[] {
                    parameters}, this.getAssetUploadServiceUrlOperationCompleted, userState);
    }
    
    private void OngetAssetUploadServiceUrlOperationCompleted(object arg) {
        if ((this.getAssetUploadServiceUrlCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getAssetUploadServiceUrlCompleted(this, new getAssetUploadServiceUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getQuota", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public Quota[] getQuota([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string authToken) {
        object[] results = this.Invoke("getQuota", new object[] {
                    authToken});
        return ((Quota[])(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BegingetQuota(string authToken, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getQuota", new object[] {
                    authToken}, callback, asyncState);
    }
    
    /// <remarks/>
    public Quota[] EndgetQuota(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((Quota[])(results[0]));
    }
    
    /// <remarks/>
    public void getQuotaAsync(string authToken) {
        this.getQuotaAsync(authToken, null);
    }
    
    /// <remarks/>
    public void getQuotaAsync(string authToken, object userState) {
        if ((this.getQuotaOperationCompleted == null)) {
            this.getQuotaOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetQuotaOperationCompleted);
        }
        this.InvokeAsync("getQuota", new object[] {
                    authToken}, this.getQuotaOperationCompleted, userState);
    }
    
    private void OngetQuotaOperationCompleted(object arg) {
        if ((this.getQuotaCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getQuotaCompleted(this, new getQuotaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}
