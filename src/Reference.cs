/// <summary>
/// Declares one handler delegate for each of twelve asynchronous web-service operations. Each has
/// the standard (sender, e) event shape, with e typed to that operation's own CompletedEventArgs
/// class. GeneratedCodeAttribute marks every declaration as emitted by the wsdl tool, so
/// regenerating the proxy replaces this code and any hand edits here are lost.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getAssetUploadServiceUrlCompletedEventHandler(object sender, getAssetUploadServiceUrlCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getAuthTokenCompletedEventHandler(object sender, getAuthTokenCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getAuthorizedDownloadManifestCompletedEventHandler(object sender, getAuthorizedDownloadManifestCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getDownloadManifestCompletedEventHandler(object sender, getDownloadManifestCompletedEventArgs e);

/// <summary>
/// Each delegate names a different EventArgs type, so a handler written for
/// getEncryptedAuthTokenCompletedEventHandler cannot be attached where
/// getAuthTokenCompletedEventHandler is expected, even though the two operations are related.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getEncryptedAuthTokenCompletedEventHandler(object sender, getEncryptedAuthTokenCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getParametersCompletedEventHandler(object sender, getParametersCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getQuotaCompletedEventHandler(object sender, getQuotaCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void getUploadServiceUrlCompletedEventHandler(object sender, getUploadServiceUrlCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void resolveUploadManifestCompletedEventHandler(object sender, resolveUploadManifestCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void sendUploadManifestCompletedEventHandler(object sender, sendUploadManifestCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void validateAuthTokenCompletedEventHandler(object sender, validateAuthTokenCompletedEventArgs e);

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void validateEncryptedAuthTokenCompletedEventHandler(object sender, validateEncryptedAuthTokenCompletedEventArgs e);
