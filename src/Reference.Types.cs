/// <summary>
/// Data types of the exchange web service and the results of its asynchronous calls. The types
/// carry the members the launcher reads or sends; they are serialized in the service namespace.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://exchange.webservice.thesims.ea.com", IsNullable=false)]
public partial class requestHeader : System.Web.Services.Protocols.SoapHeader {
    
    /// <remarks/>
    public string CodeVersion;
    
    /// <remarks/>
    public string GameVersion;
    
    /// <remarks/>
    public string Locale;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
public partial class Parameter {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string key;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string value;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
public partial class Package {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string downloadUrl;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string packageId;
    
    /// <remarks/>
    public long size;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool sizeSpecified;
}

/// <summary>
/// Returned by getQuota, which the launcher does not call: it carries no member.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
public partial class Quota {
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
public partial class DownloadManifestResponse {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string manifestXml;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("packageFile", IsNullable=true)]
    public Package[] packageFile;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
public partial class AuthorizedDownloadManifestResponse {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string downloadUrl;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string manifestXml;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://exchange.webservice.thesims.ea.com")]
public partial class UploadManifestResponse {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("packageId", IsNullable=true)]
    public string[] packageId;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string uploadServiceUrl;
}

/// <summary>
/// Returned by getUploadServiceUrl, which the launcher does not call: it carries no member.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://exchange.webservice.thesims.ea.com")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://exchange.webservice.thesims.ea.com", IsNullable=false)]
public partial class getUploadServiceUrlResponse {
}

/// <summary>
/// Holds the results of an asynchronous call; each call's event args read their own result from it.
/// </summary>
public class ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    /// <summary>
    /// Throws the call's error, if any, before a result is read.
    /// </summary>
    protected object GetResult(int index) {
        this.RaiseExceptionIfNecessary();
        return this.results[index];
    }
}

/// <remarks/>
public class getAssetUploadServiceUrlCompletedEventArgs : ServiceCompletedEventArgs {
    internal getAssetUploadServiceUrlCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public string Result { get { return ((string)(this.GetResult(0))); } }
}

/// <remarks/>
public class getAuthTokenCompletedEventArgs : ServiceCompletedEventArgs {
    internal getAuthTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public string Result { get { return ((string)(this.GetResult(0))); } }
}

/// <remarks/>
public class getAuthorizedDownloadManifestCompletedEventArgs : ServiceCompletedEventArgs {
    internal getAuthorizedDownloadManifestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public AuthorizedDownloadManifestResponse Result { get { return ((AuthorizedDownloadManifestResponse)(this.GetResult(0))); } }
}

/// <remarks/>
public class getDownloadManifestCompletedEventArgs : ServiceCompletedEventArgs {
    internal getDownloadManifestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public DownloadManifestResponse Result { get { return ((DownloadManifestResponse)(this.GetResult(0))); } }
}

/// <remarks/>
public class getEncryptedAuthTokenCompletedEventArgs : ServiceCompletedEventArgs {
    internal getEncryptedAuthTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public string Result { get { return ((string)(this.GetResult(0))); } }
}

/// <remarks/>
public class getParametersCompletedEventArgs : ServiceCompletedEventArgs {
    internal getParametersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public Parameter[] Result { get { return ((Parameter[])(this.GetResult(0))); } }
}

/// <remarks/>
public class getQuotaCompletedEventArgs : ServiceCompletedEventArgs {
    internal getQuotaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public Quota[] Result { get { return ((Quota[])(this.GetResult(0))); } }
}

/// <remarks/>
public class getUploadServiceUrlCompletedEventArgs : ServiceCompletedEventArgs {
    internal getUploadServiceUrlCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public getUploadServiceUrlResponse Result { get { return ((getUploadServiceUrlResponse)(this.GetResult(0))); } }
}

/// <remarks/>
public class resolveUploadManifestCompletedEventArgs : ServiceCompletedEventArgs {
    internal resolveUploadManifestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public UploadManifestResponse Result { get { return ((UploadManifestResponse)(this.GetResult(0))); } }
}

/// <remarks/>
public class sendUploadManifestCompletedEventArgs : ServiceCompletedEventArgs {
    internal sendUploadManifestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public UploadManifestResponse Result { get { return ((UploadManifestResponse)(this.GetResult(0))); } }
}

/// <remarks/>
public class validateAuthTokenCompletedEventArgs : ServiceCompletedEventArgs {
    internal validateAuthTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public bool @return { get { return ((bool)(this.GetResult(0))); } }
    public bool returnSpecified { get { return ((bool)(this.GetResult(1))); } }
}

/// <remarks/>
public class validateEncryptedAuthTokenCompletedEventArgs : ServiceCompletedEventArgs {
    internal validateEncryptedAuthTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(results, exception, cancelled, userState) {
    }
    public bool @return { get { return ((bool)(this.GetResult(0))); } }
    public bool returnSpecified { get { return ((bool)(this.GetResult(1))); } }
}
