using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// The store side of the exchange service: store logins give an encrypted token, and store offers
/// are fetched with it. The launcher makes these calls synchronously only.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="SecureSims3UploadDownloadServiceSOAP12Binding", Namespace="http://exchange.webservice.thesims.ea.com")]
public class SecureSims3UploadDownloadService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private requestHeader requestHeaderValueField;
    
    /// <remarks/>
    public SecureSims3UploadDownloadService() {
        this.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
        this.Url = "https://uploads.example/axis2/services/Sims3UploadDownloadService";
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
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getAuthorizedDownloadManifest", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public AuthorizedDownloadManifestResponse getAuthorizedDownloadManifest([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string offerId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string authToken) {
        object[] results = this.Invoke("getAuthorizedDownloadManifest", new object[] {
                    offerId,
                    authToken});
        return ((AuthorizedDownloadManifestResponse)(results[0]));
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getEncryptedAuthToken", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
    public string getEncryptedAuthToken([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string email, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string password) {
        object[] results = this.Invoke("getEncryptedAuthToken", new object[] {
                    email,
                    password});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapHeaderAttribute("requestHeaderValue")]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:validateEncryptedAuthToken", RequestNamespace="http://exchange.webservice.thesims.ea.com", ResponseNamespace="http://exchange.webservice.thesims.ea.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void validateEncryptedAuthToken([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string authToken, out bool @return, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool returnSpecified) {
        object[] results = this.Invoke("validateEncryptedAuthToken", new object[] {
                    authToken});
        @return = ((bool)(results[0]));
        returnSpecified = ((bool)(results[1]));
    }
}
