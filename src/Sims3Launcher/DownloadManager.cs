/*
 * Queues content downloads and uploads and runs each one on a BackgroundWorker, reporting every
 * change of state through OnTransferUpdate. Init must run first: it reads the config, creates both
 * workers and points the two SOAP service proxies at the configured servers. QueueForDownload
 * fetches and checks a manifest before enqueuing, and ProcessDownloadQueue dequeues the head and
 * starts DownloadWorker, which writes a new .Sims3Pack file entry by entry from HTTP response
 * streams. QueueForUpload enqueues items, and ProcessUploadQueue checks the token and starts
 * UploadWorker on the head while leaving it queued; the worker posts a hand-built multipart body,
 * and UploadWorkerCompleted later removes the item. The tokens, login flag, timeouts and both
 * queues are instance state shared by the caller's thread and the workers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;

namespace Sims3Launcher
{
    /// <summary>
    /// Singleton to handle downloads and uploads (using background thread)
    /// </summary>
    internal sealed class DownloadManager
    {
        /// <summary>
        /// Carries every transfer notification this class raises: queued, started, progress,
        /// completed, cancelled and error, each wrapped in a TransferEventArgs that may also hold a
        /// result code and an ExchangeError.
        /// </summary>
        public delegate void TransferUpdateHandler(object sender, TransferEventArgs e);

        /// <summary>
        /// Signature of the notification raised by UploadWorkerCompleted once the upload queue has
        /// no items left after the finished item is removed.
        /// </summary>
        public delegate void UploadsCompleteHandler();

        /// <summary>
        /// Raised both from caller-thread methods such as QueueForDownload and from the workers'
        /// ProgressChanged and RunWorkerCompleted handlers; every raising site first checks for
        /// subscribers, and the completion handlers skip their state updates entirely when there
        /// are none.
        /// </summary>
        public event TransferUpdateHandler OnTransferUpdate;

        /// <summary>
        /// Raised only by UploadWorkerCompleted, after the finished item has been taken off the
        /// queue and the count is zero or less.
        /// </summary>
        public event UploadsCompleteHandler OnUploadsComplete;

        /// <summary>
        /// Wraps a file entry to download and the URL it is downloaded from.
        /// </summary>
        private class DownloadFileParamData
        {
            /// <summary>
            /// The manifest entry whose bytes are fetched; its PackageId and FileSize drive the
            /// request URL and the progress total in DownloadWorker_Exchange.
            /// </summary>
            public Sims3Pack.FileEntry Entry;
            /// <summary>
            /// Empty when GetUrlForPackageId finds no matching package, in which case
            /// DownloadWorker_Exchange builds a URL from UploadDownloadServiceURL and the package
            /// id instead.
            /// </summary>
            public string DownloadURL = string.Empty;

            public DownloadFileParamData(Sims3Pack.FileEntry entry, string url)
            {
                Entry = entry;
                DownloadURL = url;
            }
        }

        /// <summary>
        /// Wraps a file data entry from a 3pk package and any associated metadata
        /// </summary>
        private class UploadFileEntryParamData
        {
            /// <summary>
            /// The entry and the three encoded byte arrays are all set once in the constructor, so
            /// TotalSize stays fixed for the life of the object.
            /// </summary>
            private Sims3Pack.FileEntry mEntry;
            private byte[] mHeaderData;
            private byte[] mPackageIdHeaderData;
            private byte[] mPackageIdData;

            #region Properties
            /// <summary>
            /// Counts the raw file bytes plus the file-part header, the package-id header and the
            /// package-id value, but no boundary pads, which UploadWorker adds separately; for
            /// example FileSize 1000 with encoded parts of 120, 45 and 16 bytes gives 1181.
            /// UploadWorker's uploadedBytes counts exactly these parts, so its progress reaches 100
            /// after the last entry.
            /// </summary>
            public long TotalSize
            {
                get
                {
                    return mEntry.FileSize + mHeaderData.Length + mPackageIdHeaderData.Length + mPackageIdData.Length;
                }
            }
            public Sims3Pack.FileEntry Entry
            {
                get
                {
                    return mEntry;
                }
            }
            public byte[] HeaderData
            {
                get
                {
                    return mHeaderData;
                }
            }
            public byte[] PackageIdHeaderData
            {
                get
                {
                    return mPackageIdHeaderData;
                }
            }
            public byte[] PackageIdData
            {
                get
                {
                    return mPackageIdData;
                }
            }
            #endregion

            /// <summary>
            /// Builds the multipart headers for one entry. The same idx goes into both field names,
            /// so for idx 2 the file part is named gameFile[2] and its id part packageId[2]; all
            /// three strings are encoded as UTF-8 here so their byte lengths can be summed before
            /// the request is written.
            /// </summary>
            public UploadFileEntryParamData(Sims3Pack.FileEntry entry, int idx)
            {
                mEntry = entry;

                string field = string.Format("gameFile[{0}]", idx);
                // The file-part header names the field and gives entry.FileName as the filename,
                // followed by an octet-stream content type and the blank line that separates
                // headers from data.
                string header = string.Format(kMultiPartFileHeaderTemplate, field, entry.FileName);
                mHeaderData = System.Text.Encoding.UTF8.GetBytes(header);

                field = string.Format("packageId[{0}]", idx);
                header = string.Format(kMultiPartFormFieldHeaderTemplate, field);
                mPackageIdHeaderData = System.Text.Encoding.UTF8.GetBytes(header);
                mPackageIdData = System.Text.Encoding.UTF8.GetBytes(entry.PackageId);
            }
        }

        /// <summary>
        /// Used to indicate transfer errors that can be encountered during worker threads.
        /// </summary>
        private class TransferErrorException : Exception
        {
            /// <summary>
            /// The workers' catch blocks copy Error into the queue item's ResultCode and
            /// ErrorMessage into its ResultMessage, which the completion handlers then pass on in
            /// the event.
            /// </summary>
            public TransferResultCode Error;
            public ExchangeError ErrorMessage;

            /// <summary>
            /// With no arguments the code is kUnknownError and ErrorMessage stays null.
            /// </summary>
            public TransferErrorException()
            {
                Error = TransferResultCode.kUnknownError;
            }

            public TransferErrorException(TransferResultCode code)
            {
                Error = code;
            }

            public TransferErrorException(TransferResultCode code, string msg)
                : base(msg)
            {
                Error = code;
            }

            /// <summary>
            /// Chains to the two-argument constructor so both the code and the exception message
            /// are set before the ExchangeError is attached.
            /// </summary>
            public TransferErrorException(TransferResultCode code, string msg, ExchangeError exchangeErr)
                :this(code, msg)
            {
                ErrorMessage = exchangeErr;
            }
        }

        #region Constants

        //Amount of data to read/write at a time from the download/upload stream
        private const int kDownloadBufferSize = 4096;
        /// <summary>
        /// Each read from an archive entry during an upload takes at most this many bytes, and a
        /// progress report follows every chunk written.
        /// </summary>
        private const int kUploadBufferSize = 4096;

        /// <summary>
        /// Cookie names recognised by SetCookieValue; the match is exact and case-sensitive, so any
        /// other cookie name is ignored.
        /// </summary>
        private const string kEmailKey = "email";
        private const string kUsernameKey = "persona";
        private const string kSessionKey = "JSESSIONID";
        private const string kAuthToken = "authTok";
        /// <summary>
        /// Appended to both configured server addresses in Init to form the SOAP endpoint URLs of
        /// the two proxies.
        /// </summary>
        private const string kSims3WebServiceName = "/axis2/services/Sims3UploadDownloadService";
        /// <summary>
        /// Appended to the exchange server address by UploadDownloadServiceURL for the plain HTTP
        /// transfer requests rather than SOAP calls.
        /// </summary>
        private const string kSims3TransferServiceName = "/Sims3UploadDownloadService/";

        // Amount to time out web service calls quickly, but not web downloads/uploads
        private const int kShortWebServiceCallTimeout = 10000;

        #endregion

        #region Member variables

        //Only one instance of DM allowed!
        static readonly DownloadManager sInstance = new DownloadManager();

        /// <summary>
        /// Filled by QueueForDownload only after a manifest has passed its checks, and emptied one
        /// item at a time by ProcessDownloadQueue just before a worker starts, so the item being
        /// downloaded is no longer in this queue.
        /// </summary>
        private Queue<DownloadQueueItem> mDownloadQueue = new Queue<DownloadQueueItem>();
        /// <summary>
        /// Created in Init and set to null by Shutdown; IsDownloadInProgress and
        /// ProcessDownloadQueue read IsBusy on it, so they require Init to have run.
        /// </summary>
        private BackgroundWorker mDownloadWorkerThread;
        /// <summary>
        /// Unlike the download queue, the head item stays here while it uploads and is removed by
        /// UploadWorkerCompleted or by FailAllItemsInUploadQueue; most accesses lock on the queue
        /// object itself.
        /// </summary>
        private Queue<UploadQueueItem> mUploadQueue = new Queue<UploadQueueItem>();
        private BackgroundWorker mUploadWorkerThread;

        //User info
        private string mUserName = string.Empty;
        private string mEmail = string.Empty;
        /// <summary>
        /// Exchange token, set by ParseCookies, the AuthToken setter, GetNewAuthToken,
        /// IsAuthTokenValid with a token, and UploadWorker after a prompt; it is sent both to
        /// validateAuthToken and as the authToken form field of each upload.
        /// </summary>
        private string mAuthToken = string.Empty;
        /// <summary>
        /// Store token used by getAuthorizedDownloadManifest callers; QueueForDownload overwrites
        /// it with the token of each store item, and ProcessDownloadQueue validates it before each
        /// store download starts.
        /// </summary>
        private string mStoreAuthToken = string.Empty;
        private string mSessionId = string.Empty;
        private string mCodeVersion = string.Empty;
        private string mGameVersion = string.Empty;
        private string mLocaleString = string.Empty;
        private string mDownloadsPath = string.Empty;
        /// <summary>
        /// Milliseconds; Init replaces the 20000 default with the config value, and
        /// ResetWebServiceTimeout restores both proxies to it after each shortened validation call.
        /// </summary>
        private int mWebServiceTimeout = 20000;
        /// <summary>
        /// Set by ParseCookies from the presence of a token, by UploadWorker after a successful
        /// prompt and by the LoggedIn setter; IsAuthTokenValid clears it when an exchange token
        /// fails validation.
        /// </summary>
        private bool mLoggedIn;
        /// <summary>
        /// A run of dashes followed by the hex tick count at construction; it is computed once, so
        /// every upload from this single instance uses the same boundary string in its content type
        /// and its part separators.
        /// </summary>
        private readonly string kMultiPartBoundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
        /// <summary>
        /// Exchange proxy: asset manifests, plain auth tokens and upload manifest resolution all go
        /// through it.
        /// </summary>
        private Sims3UploadDownloadService mSims3Exchange = new Sims3UploadDownloadService();
        /// <summary>
        /// Secure proxy: store manifests and encrypted auth tokens go through it, with its own
        /// request header built in Init.
        /// </summary>
        private SecureSims3UploadDownloadService mSecureExchange = new SecureSims3UploadDownloadService();

        private static object mQueueSyncObj = new object();

        /// <summary>
        /// Base exchange address from the ExchangeServerURL config entry; it prefixes both the SOAP
        /// URL and UploadDownloadServiceURL.
        /// </summary>
        private string mServerAddress;
        /// <summary>
        /// Base address from the SecureServerURL config entry, used only for the secure proxy's
        /// SOAP URL.
        /// </summary>
        private string mSecureServerAddress;

        //Templates for creating the multipart message structure
        static readonly string kMultiPartFileHeaderTemplate =
            "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";

        /// <summary>
        /// Header for a plain form field: the field name, then the blank line, after which the
        /// value bytes follow directly with no content type.
        /// </summary>
        static readonly string kMultiPartFormFieldHeaderTemplate =
            "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n";

        /// <summary>
        /// Set only at the end of a successful Init; Shutdown does nothing while it is false.
        /// </summary>
        private bool mbInitialized = false;

        #endregion //Member vars

        #region Construction/Destruction

        /// <summary>
        /// Constructor
        /// </summary>
        private DownloadManager()
        {
            //uninitialized
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DownloadManager()
        {
            // Runs Shutdown, which acts only if Init completed.
            Shutdown();
        }
        #endregion //Construction/Destruction

        #region Properties

        /// <summary>
        /// Returns the static instance of the singleton
        /// </summary>
        internal static DownloadManager Instance
        {
            // The instance is created by the static field initializer, and the private constructor
            // keeps any other instance from being made.
            get { return sInstance; }
        }

        public string UserName
        {
            get { return mUserName; }
            // The setter is private; values actually arrive through SetCookieValue writing the
            // field directly.
            private set { mUserName = value; }
        }

        public string EmailAddress
        {
            get { return mEmail; }
            private set { mEmail = value; }
        }

        /// <summary>
        /// Our main web service authentication token
        /// </summary>
        public string AuthToken
        {
            get { return mAuthToken; }
            set
            {
                // A null or empty value is stored as an empty string.
                if (string.IsNullOrEmpty(value))
                    mAuthToken = string.Empty;
                else
                    mAuthToken = value;
            }
        }

        /// <summary>
        /// Our store-specific authentication token
        /// </summary>
        public string StoreAuthToken
        {
            get { return mStoreAuthToken; }
            set
            {
                // Same normalisation as AuthToken: null is stored as an empty string.
                if (string.IsNullOrEmpty(value))
                    mStoreAuthToken = string.Empty;
                else
                    mStoreAuthToken = value;

            }
        }

        /// <summary>
        /// Determines if there is a download in progress.
        /// </summary>
        public bool IsDownloadInProgress
        {
            // Reads the worker created in Init, so this requires Init and is unusable after
            // Shutdown sets the worker to null.
            get { return mDownloadWorkerThread.IsBusy; }
        }

        /// <summary>
        /// Determines if there is an upload in progress.
        /// </summary>
        public bool IsUploadInProgress
        {
            // Same requirement as IsDownloadInProgress, on the upload worker.
            get { return mUploadWorkerThread.IsBusy; }
        }

        /// <summary>
        /// The web server session id
        /// </summary>
        public string SessionId
        {
            get { return mSessionId; }
            private set { mSessionId = value; }
        }

        /// <summary>
        /// Are we logged in?
        /// </summary>
        public bool LoggedIn
        {
            get { return mLoggedIn; }
            set { mLoggedIn = value; }
        }

        /// <summary>
        /// Set where we will save downloaded files
        /// </summary>
        public string DownloadsPath
        {
            // Write-only; both download workers combine it with the pack name to form the output
            // path and create the folder if it is missing.
            set { mDownloadsPath = value; }
        }

        public string UploadDownloadServiceURL
        {
            // The exchange address followed by the transfer path; the workers append
            // "downloadPackage?packageId=" plus an id for a package download, or "create" for an
            // upload.
            get { return mServerAddress + kSims3TransferServiceName; }
        }

        public Sims3UploadDownloadService Sims3Exchange
        {
            get { return mSims3Exchange; }
        }

        public bool IsUploadQueueEmpty
        {
            get
            {
                bool success = false;
                try
                {
                    // The lockTaken overload of Monitor.Enter sets success only once the lock is
                    // held, so the finally block exits only a lock that was actually entered; the
                    // return value is computed while the lock is held.
                    Monitor.Enter(mUploadQueue, ref success);
                    return (mUploadQueue.Count <= 0);
                }
                finally
                {
                    if (success)
                        Monitor.Exit(mUploadQueue);
                }
            }
        }

        public bool IsDownloadQueueEmpty
        {
            get
            {
                bool success = false;
                try
                {
                    // Same lock pattern as IsUploadQueueEmpty, on the download queue object.
                    Monitor.Enter(mDownloadQueue, ref success);
                    return (mDownloadQueue.Count <= 0);
                }
                finally
                {
                    if (success)
                        Monitor.Exit(mDownloadQueue);
                }
            }
        }


        #endregion //Properties

        #region Methods

        /// <summary>
        /// Initializes the singleton with a number of necessary parameters
        /// </summary>
        /// <param name="localeString">Locale of the launcher</param>
        /// <param name="gameVer">Game version string</param>
        /// <param name="codeVer">Code version string</param>
        /// <returns>True if init is successful</returns>
        public bool Init(string localeString, string gameVer, string codeVer)
        {
            // Runs the setup only while mbInitialized is false; a call that failed on the endpoint
            // URLs leaves it false, so a later call repeats the whole setup, including new
            // workers.
            if (!mbInitialized)
            {
                mLocaleString = localeString;
                mGameVersion = gameVer;
                mCodeVersion = codeVer;

                // Only the exact value "1" installs CertificateValidationHandler; the callback
                // goes on ServicePointManager, so it applies to every HTTPS connection in the
                // process, including both SOAP proxies and the HttpWebRequest transfers.
                string allowInvalidCerts = Config.GetEntry(Constants.kGroupName, "AcceptAllCerts", "0");
                if ("1".CompareTo(allowInvalidCerts) == 0)
                {
                    ServicePointManager.ServerCertificateValidationCallback = CertificateValidationHandler;
                }

                //Web service timeout:
                mWebServiceTimeout = Config.GetEntryAsInt(Constants.kGroupName, "WebServiceTimeout", mWebServiceTimeout, true);

                // Both workers support cancellation and progress; DoWork runs on a thread-pool
                // thread, while the ProgressChanged and RunWorkerCompleted handlers are marshalled
                // by BackgroundWorker to the context of the thread that calls RunWorkerAsync.
                mDownloadWorkerThread = new BackgroundWorker();
                mDownloadWorkerThread.WorkerSupportsCancellation = true;
                mDownloadWorkerThread.WorkerReportsProgress = true;
                mDownloadWorkerThread.DoWork += new DoWorkEventHandler(DownloadWorker);
                mDownloadWorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DownloadWorkerCompleted);
                mDownloadWorkerThread.ProgressChanged += new ProgressChangedEventHandler(DownloadWorkerProgress);

                mUploadWorkerThread = new BackgroundWorker();
                mUploadWorkerThread.WorkerSupportsCancellation = true;
                mUploadWorkerThread.WorkerReportsProgress = true;
                mUploadWorkerThread.DoWork += new DoWorkEventHandler(UploadWorker);
                mUploadWorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UploadWorkerCompleted);
                mUploadWorkerThread.ProgressChanged += new ProgressChangedEventHandler(UploadWorkerProgress);

                //Service setup
                mServerAddress = Config.GetEntry(Constants.kGroupName, "ExchangeServerURL",  string.Empty);
                mSecureServerAddress = Config.GetEntry(Constants.kGroupName, "SecureServerURL", string.Empty);
                // If a proxy rejects the combined URL with ArgumentException, Init logs it and
                // returns false before mbInitialized is set.
                try
                {
                    mSims3Exchange.Url = mServerAddress + kSims3WebServiceName;
                    mSecureExchange.Url = mSecureServerAddress + kSims3WebServiceName;
                }
                catch (ArgumentException e)
                {
                    Log.LogMessage("Error parsing the web service endpoints!", e);
                    return false;
                }

                // Both proxies start with the configured timeout; SetWebServiceTimeout lowers it
                // only around token validation calls.
                mSims3Exchange.Timeout = mWebServiceTimeout;
                mSecureExchange.Timeout = mWebServiceTimeout;

                // The header object is attached to the exchange proxy once here, carrying the
                // version strings and locale with its calls.
                requestHeader reqHeader = new requestHeader();
                reqHeader.CodeVersion = mCodeVersion;
                reqHeader.GameVersion = mGameVersion;
                reqHeader.Locale = mLocaleString;
                mSims3Exchange.requestHeaderValue = reqHeader;

                requestHeader reqHeader2 = new requestHeader();
                // The secure proxy's CodeVersion comes from a config entry rather than the codeVer
                // argument, and is empty when that entry is missing.
                reqHeader2.CodeVersion = Config.GetEntry(Constants.kGroupName, "CV55ee5726", string.Empty);
                reqHeader2.Locale = mLocaleString;
                reqHeader2.GameVersion = mGameVersion;
                mSecureExchange.requestHeaderValue = reqHeader2;

                mbInitialized = true;
            }
            return true;
        }

        /// <summary>
        /// Queues up an asset for download. Download starts when ready.
        /// </summary>
        /// <param name="assetId">Asset id for exchange downloads</param>
        /// <param name="dlType">Indicates the store we are downloading from</param>
        /// <param name="storeAuthToken">Token used to authenticate downloads from the store</param>
        /// <returns>Success, or reason for failure</returns>
        public TransferResult QueueForDownload(string assetIdStr, DownloadType dlType, string storeAuthToken)
        {
            // TransferResult is a struct whose fields are assigned one by one; it starts as
            // kUnknownError, which is what the general catch reports.
            TransferResult res;
            res.errorCode = TransferResultCode.kUnknownError;
            res.errorString = string.Empty;
            DownloadItem dlItem = null;

            try
            {
                //Don't allow duplicate entries
                foreach (DownloadQueueItem wsq in mDownloadQueue.ToArray())
                {
                    if (wsq.Id.CompareTo(assetIdStr) == 0)
                    {
                        res.errorCode = TransferResultCode.kAlreadyDownloaded;
                        res.errorString = string.Empty;
                        return res;
                    }
                }

                DownloadQueueItem wsQueueItem = new DownloadQueueItem();

                //Create a UI item to track the download
                dlItem = new DownloadItem(TransferState.kReadyToDownload);
                // The id asked for names the row until the manifest gives the pack's name.
                dlItem.ContentName = assetIdStr;
                if (OnTransferUpdate != null)
                    OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kQueued, dlItem));

                //Forward the progress changed event to our handler
                dlItem.OnProgressChange +=
                    delegate(object sender, TransferProgressEventArgs e)
                    {
                        DownloadItem di = sender as DownloadItem;
                        if (di != null)
                            di.XferProgress = e.PercentageTransferred;
                    };

                string manifestXml = string.Empty;
                // Store items fetch an authorized manifest with the caller's store token; the
                // response is kept for DownloadWorker_Store and the token is remembered so
                // ProcessDownloadQueue can validate it before the download starts.
                if (DownloadType.kOfbId == dlType)
                {
                    AuthorizedDownloadManifestResponse r = mSecureExchange.getAuthorizedDownloadManifest(assetIdStr, storeAuthToken);
                    if (r == null)
                    {
                        res.errorCode = TransferResultCode.kAssetNotFound;
                        if (OnTransferUpdate != null)
                            OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError, dlItem, res.errorCode, null));
                        return res;
                    }
                    manifestXml = r.manifestXml;
                    wsQueueItem.StoreDownloadData = r;
                    mStoreAuthToken = storeAuthToken;
                }
                else // Exchange product
                {
                    // Exchange ids must parse as a long: "12345" goes on to getDownloadManifest,
                    // while "abc", an empty string or null reports kAssetNotFound.
                    long assetId = 0;
                    try
                    {
                        assetId = long.Parse(assetIdStr);
                    }
                    catch (Exception)
                    {
                        res.errorCode = TransferResultCode.kAssetNotFound;
                        if (OnTransferUpdate != null)
                            OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError, dlItem, res.errorCode, null));
                        return res;
                    }
                    // A response without a packageFile array is refused here, since
                    // DownloadWorker_Exchange looks up per-package URLs in it.
                    DownloadManifestResponse r = mSims3Exchange.getDownloadManifest(assetId, true);
                    if (r == null || r.packageFile == null)
                    {
                        res.errorCode = TransferResultCode.kAssetNotFound;
                        if (OnTransferUpdate != null)
                            OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError, dlItem, res.errorCode, null));
                        return res;
                    }
                    manifestXml = r.manifestXml;
                    wsQueueItem.ExchangeDownloadData = r;
                }

                // The manifest must be non-empty and well-formed XML; otherwise the failure is
                // reported as kServerError.
                if (string.IsNullOrEmpty(manifestXml) || !Utility.VerifyWellFormedXml(manifestXml))
                {
                    res.errorCode = TransferResultCode.kServerError;
                    if (OnTransferUpdate != null)
                        OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError, dlItem, res.errorCode, null));
                    return res;
                }

                // The manifest is parsed here only to fill in the UI item's name and type, then
                // closed; the worker parses the stored manifest again.
                Sims3Pack pkg = new Sims3Pack(manifestXml);

                //Update the UI item
                //Try and get the localized name:
                string displayName = string.Empty;
                try
                {
                    // Looks up the name for the current UI culture; a missing key or any other
                    // failure leaves displayName empty, so the item falls back to the pack's
                    // DisplayName and then to the asset id string.
                    displayName = pkg.LocalizedNames[AppManager.CurrentUICulture.Name];
                }
                catch (Exception) {}

                dlItem.ContentName = string.IsNullOrEmpty(displayName) ? pkg.DisplayName : displayName;
                if (string.IsNullOrEmpty(dlItem.ContentName)) dlItem.ContentName = assetIdStr;

                try
                {
                    // Failures while reading the export type and subtype are ignored and leave the
                    // item's existing values.
                    dlItem.Type = pkg.ExportType;
                    dlItem.SubType = pkg.ExportSubType;
                }
                catch (Exception) {}

                pkg.Close();

                // Only a fully checked item reaches the queue; it keeps the kReadyToDownload state
                // given when it was created.
                wsQueueItem.Id = assetIdStr;
                wsQueueItem.Item = dlItem;
                wsQueueItem.Type = dlType;
                mDownloadQueue.Enqueue(wsQueueItem);
                res.errorCode = TransferResultCode.kSuccess;
            }
            catch (SoapException e)
            {
                // The SOAP fault message is wrapped with status 0 and classified: a server error
                // becomes kServerError, a client error kClientError, anything else kNetworkError.
                ExchangeError ee = new ExchangeError(0, e.Message);
                if (ee.IsServerError)
                    res.errorCode = TransferResultCode.kServerError;
                else if (ee.IsClientError)
                    res.errorCode = TransferResultCode.kClientError;
                else
                    res.errorCode = TransferResultCode.kNetworkError;
                if (OnTransferUpdate != null)
                    OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError, dlItem, res.errorCode, ee));
            }
            catch (Exception)
            {
                 // Any other exception leaves the code at kUnknownError; if it happened before the
                 // UI item was created, the error event carries a null item.
                 if (OnTransferUpdate != null)
                    OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError, dlItem, res.errorCode, null));
            }
            return res;
        }

        /// <summary>
        /// Determines if our auth token is still considered valid
        /// </summary>
        /// <param name="lt">The webservice to validate this token against</param>
        /// <returns>True if the token is valid and usable</returns>
        public bool IsAuthTokenValid(LoginType lt)
        {
            // Checks the token already held: kExchange uses the exchange token and clears LoggedIn
            // when it is invalid, while any other value checks the store token without touching
            // LoggedIn. An exception returns false and leaves LoggedIn as it was.
            bool valid = false;
            try
            {
                bool isMasterAccount = false;
                if (LoginType.kExchange == lt)
                {
                    mSims3Exchange.validateAuthToken(mAuthToken, out valid, out isMasterAccount);
                    if (!valid)
                        Instance.LoggedIn = false;
                }
                else
                {
                    mSecureExchange.validateEncryptedAuthToken(mStoreAuthToken, out valid, out isMasterAccount);
                }
            }
            catch (Exception)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Determines if our auth token is still considered valid
        /// </summary>
        /// <param name="token">The token to validate</param>
        /// <param name="lt">The webservice to validate this token against</param>
        /// <returns>True if the token is valid and usable</returns>
        public bool IsAuthTokenValid(string token, LoginType lt)
        {
            // Validates the given token and stores it only when the service accepts it; here
            // kStore picks the secure service and every other value the exchange service, the
            // reverse of the test in the overload above. A null or empty token returns false with
            // no call.
            if (String.IsNullOrEmpty(token))
                return false;

            bool valid = false;
            try
            {
                bool isMasterAccount;
                if (LoginType.kStore == lt)
                {
                    mSecureExchange.validateEncryptedAuthToken(token, out valid, out isMasterAccount);
                    if (valid)
                        mStoreAuthToken = token;
                }
                else
                {
                    mSims3Exchange.validateAuthToken(token, out valid, out isMasterAccount);
                    if (valid)
                        mAuthToken = token;
                }
            }
            catch (Exception)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Generates a new authentication token given a username and password
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="pswd">Password</param>
        /// <param name="lt">Webservice endpoint to authenticate against</param>
        /// <param name="authToken">Out param - the new auth token if successful</param>
        /// <param name="errorMsg">Out param - error message, if authentication fails due to incorrect username/password</param>
        /// <returns>True if authentiation was successful, false otherwise</returns>
        public bool GetNewAuthToken(string username, string pswd, LoginType lt, out string authToken, out string errorMsg)
        {
            // Both out values are cleared first, so an empty username or password returns false
            // with an empty message and no service call.
            authToken = string.Empty;
            errorMsg = string.Empty;

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(pswd))
                return false;

            try
            {
                bool valid;
                bool isMasterAccount;
                if (LoginType.kExchange == lt)
                {
                    // The new token is validated before it is stored; the out value still carries
                    // the fetched token even when validation fails. LoggedIn is not changed here.
                    authToken = mSims3Exchange.getAuthToken(username, pswd);
                    mSims3Exchange.validateAuthToken(authToken, out valid, out isMasterAccount);
                    if (valid)
                    {
                        mAuthToken = authToken;
                    }
                }
                else if (LoginType.kStore == lt)
                {
                    authToken = mSecureExchange.getEncryptedAuthToken(username, pswd);
                    mSecureExchange.validateEncryptedAuthToken(authToken, out valid, out isMasterAccount);
                    if (valid)
                    {
                        mStoreAuthToken = authToken;
                    }
                }
                else
                {
                    // Any login type other than the two handled returns false without a call.
                    valid = false;
                    isMasterAccount = false;
                }
                return valid;
            }
            catch (SoapException e)
            {
                // For a SOAP fault the message is parsed, and its friendly text, when present, is
                // returned through errorMsg; any other exception returns false with an empty
                // message.
                ExchangeError ee = new ExchangeError(0, e.Message);
                if (!string.IsNullOrEmpty(ee.FriendlyMessage))
                    errorMsg = ee.FriendlyMessage;
            }
            catch (Exception) {}

            return false;
        }

        /// <summary>
        /// Determines if an item is already queued for upload using its manifest's cas id solely.
        /// </summary>
        /// <param name="item">The item to look for.</param>
        /// <returns>True if the item is queued.</returns>
        public bool IsUploadItemQueued(UploadItem item)
        {
            bool success = false;
            try
            {
                // Contains uses UploadQueueItem's equality, so a fresh wrapper around the item
                // only matches a queued entry if that equality compares the wrapped items rather
                // than the wrapper references.
                Monitor.Enter(mUploadQueue, ref success);
                UploadQueueItem tmp = new UploadQueueItem();
                tmp.Item = item;

                return mUploadQueue.Contains(tmp);
            }
            finally
            {
                if (success)
                    Monitor.Exit(mUploadQueue);
            }
        }

        /// <summary>
        /// Queues up an item for upload
        /// </summary>
        /// <param name="item">Item which an upload has been requested for</param>
        /// <returns>>Success or reason for failure</returns>
        public TransferResultCode QueueForUpload(UploadItem item)
        {
            // Do we have a network connection?
            if (!Utility.IsConnectedToInternet())
            {
                return TransferResultCode.kNetworkError;
            }

            if (!Instance.LoggedIn)
            {
                // Not being logged in raises an error event for the item and returns
                // kAuthenticationFailed.
                if (OnTransferUpdate != null)
                    OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kError,
                                                                    item, TransferResultCode.kAuthenticationFailed, null));
                return TransferResultCode.kAuthenticationFailed;
            }

            // An item already queued returns kSuccess, so a caller cannot tell a duplicate from a
            // new entry except through the log.
            if (IsUploadItemQueued(item))
            {
                Log.LogMessage("Item has already been queued {0}", item.FileName);
                return TransferResultCode.kSuccess;
            }

            UploadQueueItem wsQueueItem;

            bool success = false;
            try
            {
                // The state change and the enqueue happen together under the queue lock; the
                // queued event is raised only after the lock is released.
                Monitor.Enter(mUploadQueue, ref success);
                wsQueueItem = new UploadQueueItem();
                item.XferState = TransferState.kQueuedForUpload;
                wsQueueItem.Item = item;
                mUploadQueue.Enqueue(wsQueueItem);
            }
            finally
            {
                if (success)
                    Monitor.Exit(mUploadQueue);
            }

            if (OnTransferUpdate != null)
                OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kQueued, item));

            return TransferResultCode.kSuccess;
        }

        /// <summary>
        /// Marks all items in the upload queue with the given error code
        /// and removes them from the queue.
        /// </summary>
        public void FailAllItemsInUploadQueue(TransferResultCode resCode, ExchangeError err)
        {
            bool success = false;
            try
            {
                Monitor.Enter(mUploadQueue, ref success);
                // This also removes the head item even if the upload worker is still running it.
                // UploadWorkerCompleted then leaves the queue as it is.
                while (mUploadQueue.Count > 0)
                {
                    UploadQueueItem wq = mUploadQueue.Dequeue();
                    // Items are only marked failed here, with the friendly message as status text
                    // when there is one; no event is raised for them.
                    if (err != null && !string.IsNullOrEmpty(err.FriendlyMessage))
                        wq.Item.StatusText = err.FriendlyMessage;

                    wq.Item.XferState = TransferState.kTransferError;
                } 
            }
            finally
            {
                if (success)
                    Monitor.Exit(mUploadQueue);
            }
        }

        /// <summary>
        /// Processes the download queue
        /// </summary>
        /// <returns></returns>
        public TransferResultCode ProcessDownloadQueue()
        {
            // Starts at most one download per call and returns kSuccess also when nothing started
            // because the queue is empty, the worker is busy or there is no connection, so the
            // caller must call it again for each further item.
            if (mDownloadQueue.Count > 0 && !mDownloadWorkerThread.IsBusy && Utility.IsConnectedToInternet())
            {
                // The head is only peeked first, so a store item whose token fails validation
                // stays queued for a later call; those failures return a code without raising any
                // event.
                DownloadQueueItem wsQueueItem = mDownloadQueue.Peek();
                if (DownloadType.kOfbId == wsQueueItem.Type)
                {
                    bool valid = true;
                    try
                    {
                        bool masterAccount = false;
                        mSecureExchange.validateEncryptedAuthToken(mStoreAuthToken, out valid, out masterAccount);
                        if (!valid)
                            return TransferResultCode.kAuthenticationFailed;
                    }
                    catch (Exception e)
                    {
                        Log.LogMessage("Exception occurred validating store auth token", e);
                        return TransferResultCode.kUnknownError;
                    }
                }
                // The item leaves the queue here and is handed to the worker as e.Argument, then
                // the started event is raised.
                wsQueueItem = mDownloadQueue.Dequeue();
                wsQueueItem.Item.XferState = TransferState.kDownloading;

                mDownloadWorkerThread.RunWorkerAsync(wsQueueItem);

                if (OnTransferUpdate != null)
                    OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kStarted, wsQueueItem.Item));
            }

            return TransferResultCode.kSuccess;
        }

        /// <summary>
        /// Sets the item's state when there is an item, then raises an event of the given type with
        /// no result code.
        /// </summary>
        private void FireUploadUpdateEvent(
            TransferEventType eventType,
            UploadItem item,
            TransferState xferState)
        {
            if (item!=null)
                item.XferState = xferState;
            if (OnTransferUpdate != null)
                OnTransferUpdate(this, new TransferEventArgs(eventType, item));
        }

        /// <summary>
        /// Same as the overload above but also passes a result code and an ExchangeError to the
        /// listeners.
        /// </summary>
        private void FireUploadUpdateEvent(
            TransferEventType eventType,
            UploadItem item,
            TransferState xferState,
            TransferResultCode resCode,
            ExchangeError err)
        {
            if (item != null)
                item.XferState = xferState;
            if (OnTransferUpdate != null)
                OnTransferUpdate(this, new TransferEventArgs(eventType, item, resCode, err));
        }

        /// <summary>
        /// Processes the upload queue
        /// </summary>
        /// <returns>Overall success of failure of operation</returns>
        public TransferResultCode ProcessUploadQueue()
        {
            // Starts at most one upload per call; like the download path it returns kSuccess when
            // nothing was started.
            if (!mUploadWorkerThread.IsBusy && mUploadQueue.Count > 0 && Utility.IsConnectedToInternet())
            {
                //validate the token:
                bool valid = false;

                UploadQueueItem tmpItem = null;

                bool success = false;
                try
                {
                    Monitor.Enter(mUploadQueue, ref success);
                    // Only peeked: the item stays at the head of the queue for the whole upload
                    // and is removed by UploadWorkerCompleted.
                    tmpItem = mUploadQueue.Peek();
                }
                finally
                {
                    if (success)
                        Monitor.Exit(mUploadQueue);
                }

                // A null head raises an error event with no item and returns kClientError.
                if (tmpItem == null)
                {
                    FireUploadUpdateEvent(TransferEventType.kError, null, TransferState.kTransferError);
                    return TransferResultCode.kClientError;
                }
                else
                {
                    // Without a login the head item is marked kTransferError and an error event
                    // raised, but it stays in the queue.
                    if (!mLoggedIn || AuthToken == null)
                    {
                        FireUploadUpdateEvent(TransferEventType.kError, tmpItem.Item, TransferState.kTransferError);
                        return TransferResultCode.kAuthenticationFailed;
                    }

                    // Do we have a network connection?
                    if (!Utility.IsConnectedToInternet())
                    {
                        FireUploadUpdateEvent(TransferEventType.kError, tmpItem.Item, TransferState.kTransferError);
                        return TransferResultCode.kUploadNetworkError;
                    }

                    bool masterAccount = false;
                    try
                    {
                        // Token validation uses the 10-second short timeout, and the finally block
                        // restores the configured timeout whether or not the call fails. Only
                        // WebException is caught; other exception types reach the caller after the
                        // timeout has been restored.
                        SetWebServiceTimeout(kShortWebServiceCallTimeout);
                        mSims3Exchange.validateAuthToken(AuthToken, out valid, out masterAccount);
                    }
                    catch (WebException e)
                    {
                        Log.LogMessage("Exception occurred validating user", e);
                        FireUploadUpdateEvent(TransferEventType.kError, tmpItem.Item, TransferState.kTransferError);
                        // After a WebException a second connectivity check decides between
                        // kAuthenticationFailed and kUploadNetworkError.
                        return Utility.IsConnectedToInternet() ? TransferResultCode.kAuthenticationFailed : TransferResultCode.kUploadNetworkError;
                    }
                    finally
                    {
                        ResetWebServiceTimeout();
                    }

                    // An invalid token while still connected returns kAuthenticationFailed with no
                    // event and no change to the item's state; only a lost connection marks the
                    // item failed.
                    if (!valid)
                    {
                        if (!Utility.IsConnectedToInternet())
                        {
                            FireUploadUpdateEvent(TransferEventType.kError, tmpItem.Item, TransferState.kTransferError);
                            return TransferResultCode.kUploadNetworkError;
                        }
                        return TransferResultCode.kAuthenticationFailed;
                    }

                    // The worker receives the queue item itself, so UploadWorkerCompleted can
                    // later compare it by reference with the head of the queue.
                    mUploadWorkerThread.RunWorkerAsync(tmpItem);

                    if (OnTransferUpdate != null)
                        OnTransferUpdate(this, new TransferEventArgs(TransferEventType.kStarted, tmpItem.Item));
                }
            }
            return TransferResultCode.kSuccess;
        }

        /// <summary>
        /// Parses web cookies to get auth creds
        /// </summary>
        /// <param name="cookies"></param>
        public void ParseCookies(string cookiesStr)
        {
            // The token is cleared first, so a cookie string without authTok ends logged out; the
            // name, e-mail and session values are not cleared and keep older values when absent.
            mAuthToken = string.Empty;
            if (!string.IsNullOrEmpty(cookiesStr))
            {
                char[] splitChars = { ';', ' ' };
                // Splitting on both ';' and ' ' turns "persona=x; authTok=t1" into "persona=x", ""
                // and "authTok=t1"; empty pieces are skipped.
                string[] cookies = cookiesStr.Split(splitChars);
                foreach (string cookie in cookies)
                {
                    if (cookie.Trim().Length > 0)
                    {
                        // Splitting on '=' keeps only the text between the first and second '=',
                        // so "authTok=a=b" stores "a"; a piece with no '=' is ignored.
                        string[] keyVal = cookie.Split(new Char[] { '=' });
                        if (keyVal.Length > 1)
                            SetCookieValue(keyVal[0], keyVal[1]);
                    }
                }
            }

            // Logged in exactly when an authTok cookie with a non-empty value was found.
            mLoggedIn = string.IsNullOrEmpty(mAuthToken) ? false : true;
        }

        #endregion //Methods

        #region Private methods

        /// <summary>
        /// Handles shutdown of download/upload threads. Called from destructor.
        /// </summary>
        private void Shutdown()
        {
            // Clears both queues, then waits for each worker through Utility before dropping it;
            // mbInitialized stays true, so the worker properties are unusable afterwards.
            if (mbInitialized)
            {
                mUploadQueue.Clear();
                mDownloadQueue.Clear();

                Utility.WaitForBackgroundWorkerToShutdown(mDownloadWorkerThread);
                mDownloadWorkerThread = null;

                Utility.WaitForBackgroundWorkerToShutdown(mUploadWorkerThread);
                mUploadWorkerThread = null;
            }
        }

        /// <summary>
        /// Sets the global request timeout for the web services.
        /// </summary>
        /// <param name="timeout">The time, in milliseconds to set the timeout to.</param>
        private void SetWebServiceTimeout(int timeout)
        {
            // In milliseconds, applied to both proxies at once; each use is paired with
            // ResetWebServiceTimeout in a finally block.
            mSims3Exchange.Timeout = timeout;
            mSecureExchange.Timeout = timeout;
        }

        /// <summary>
        /// Resets the global request timeout for the web services to the one from the config file.
        /// </summary>
        private void ResetWebServiceTimeout()
        {
            mSims3Exchange.Timeout = mWebServiceTimeout;
            mSecureExchange.Timeout = mWebServiceTimeout;
        }

        /// <summary>
        /// Safe method to retrieve a download url for a given package id.
        /// </summary>
        /// <param name="packages">Array of packages to search</param>
        /// <param name="id">Id of the package</param>
        /// <returns>The download url if found, string.Empty otherwise.</returns>
        private string GetUrlForPackageId(Package[] packages, string id)
        {
            // Returns the downloadUrl of the first package whose id compares equal, or an empty
            // string when the id is empty, the array is null or empty, or nothing matches.
            string url = string.Empty;
            if (!string.IsNullOrEmpty(id) && packages != null && packages.Length > 0)
            {
                foreach (Package p in packages)
                {
                    // String.CompareTo compares with the current culture, and a result of 0 counts
                    // as a match.
                    if (id.CompareTo(p.packageId) == 0)
                    {
                        url = p.downloadUrl;
                        break;
                    }
                }
            }
            return url;
        }

        /// <summary>
        /// Downloads the asset for a download item. Calls the correct routine based on the store type.
        /// </summary>
        /// <param name="sender">Bacground worker thread</param>
        /// <param name="e">Contains Data to receive.</param>
        private void DownloadWorker(object sender, DoWorkEventArgs e)
        {
            
            // kAssetId items go to the exchange routine and kOfbId items to the store routine; any
            // other type returns without doing anything or setting e.Result.
            DownloadQueueItem wsQueueItem = (DownloadQueueItem)e.Argument;
            switch (wsQueueItem.Type)
            {
                case DownloadType.kAssetId:
                    DownloadWorker_Exchange(sender, e);
                    break;
                case DownloadType.kOfbId:
                    DownloadWorker_Store(sender, e);
                    break;
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// Reads past the pack header at the front of a stream and returns how many bytes it
        /// consumed. The header is a length-prefixed type block, two version bytes and a
        /// length-prefixed content block, plus a two-byte value when the version is 1.0; with type
        /// length 7, content length 100 and version 1.0 the result is 4 + 7 + 2 + 4 + 100 + 2 =
        /// 119. Any exception returns 0, which the caller treats as a failed stream, though bytes
        /// read before the failure are already gone.
        /// </summary>
        private long ReadSims3PackHeaderFromStream(BinaryReader reader)
        {
            //
            // Read the header data into a memory stream, then convert the DBPP entry into
            // a DBCE entry.
            //
            try
            {
                long bytesRead = 0;
                // BinaryReader reads the length fields little-endian, and each length is cast to
                // int for ReadBytes.
                uint typeLen = reader.ReadUInt32();
                bytesRead += 4;
                reader.ReadBytes((int)typeLen);
                bytesRead += typeLen;
                byte majVer = reader.ReadByte();
                byte minVer = reader.ReadByte();
                bytesRead += 2;
                uint cntLen = reader.ReadUInt32();
                bytesRead += 4;
                if (cntLen > 0)
                {
                    reader.ReadBytes((int)cntLen);
                    bytesRead += cntLen;
                }
                if (majVer == 1 && minVer == 0)
                {
                    reader.ReadUInt16();
                    bytesRead += 2;
                }
                return bytesRead;
            }
            catch (Exception)
            {
                // Do nothing - we will return 0
            }
            return 0;
        }

        /// <summary>
        /// Downloads the asset for a download store item. Calls the correct routine based on the store type.
        /// </summary>
        /// <param name="sender">Bacground worker thread</param>
        /// <param name="e">Contains Data to receive.</param>
        private void DownloadWorker_Store(object sender, DoWorkEventArgs e)
        {
            // The store server returns the whole pack in one HTTP response: the header is skipped,
            // then the remaining bytes are split into entries in manifest order using each entry's
            // FileSize. e.Result is set first so the completion handler always receives the item,
            // whatever happens later.
            BackgroundWorker bw = sender as BackgroundWorker;

            // Work Item
            DownloadQueueItem wsQueueItem = (DownloadQueueItem)e.Argument;
            e.Result = wsQueueItem;

            // UI Item
            DownloadItem dlItem = wsQueueItem.Item;

            AuthorizedDownloadManifestResponse packageData = wsQueueItem.StoreDownloadData;
            Stream outStream = null;
            Sims3Pack destPackage = null;
            BinaryReader dlStreamReader = null;
            try
            {
                try
                {
                    // The stored manifest response must exist, carry a download URL and hold
                    // well-formed XML; otherwise the result is kUnknownError.
                    if (packageData == null || packageData.downloadUrl == null || !Utility.VerifyWellFormedXml(packageData.manifestXml))
                        throw new TransferErrorException(TransferResultCode.kUnknownError,
                        "Invalid download manifest data returned for assetId: " + wsQueueItem.Id);

                    Sims3Pack srcPackage = new Sims3Pack(packageData.manifestXml);

                    // Unknown, screenshot and video content are refused with
                    // kUnsupportedTypeDownload before any file is created.
                    if (ContentType.kUnknown == srcPackage.ExportType ||
                        ContentType.kScreenShotImage == srcPackage.ExportType ||
                        ContentType.kVideo == srcPackage.ExportType)
                    {
                        throw new TransferErrorException(TransferResultCode.kUnsupportedTypeDownload);
                    }

                    // The file name is the trimmed display name with invalid characters replaced;
                    // if "Chair.Sims3Pack" exists, the loop tries "Chair(0).Sims3Pack", then
                    // "Chair(1).Sims3Pack" and so on until a free name is found.
                    string cleanName = srcPackage.DisplayName.Trim();
                    if (Utility.ContainsInvalidFilenameChars(cleanName))
                        cleanName = Utility.GenerateValidFilenameFromInvalid(cleanName);
                    string pkgName = cleanName + ".Sims3Pack";
                    dlItem.ContentName = srcPackage.DisplayName;
                    dlItem.FilePath = Path.Combine(mDownloadsPath, pkgName);
                    if (File.Exists(dlItem.FilePath))
                    {
                        int counter = 0;
                        do
                        {
                            //add a pad
                            pkgName = string.Format("{0}({1}).Sims3Pack", cleanName, counter.ToString());
                            dlItem.FilePath = Path.Combine(mDownloadsPath, pkgName);
                            counter++;
                        } while (File.Exists(dlItem.FilePath));
                    }

                    if (!Directory.Exists(mDownloadsPath))
                        Directory.CreateDirectory(mDownloadsPath);

                    // The destination pack is built from the source pack before the source is
                    // closed; the entry loop below still reads srcPackage.FileEntries after the
                    // close.
                    destPackage = new Sims3Pack(srcPackage);

                    //done with no longer needed src package
                    srcPackage.Close();

                    //open the new pack
                    if (!destPackage.Open(dlItem.FilePath, Sims3Pack.AccessMode.kWriteAccess))
                        throw new TransferErrorException(TransferResultCode.kOpenArchiveError,
                            string.Format("Unable to open the archive {0} for write access", dlItem.FilePath));

                    //Got the store's download path, setup the connection
                    string dlUrl = packageData.downloadUrl;
                    // Uses the default credentials and sends the same version and locale values as
                    // custom headers.
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(dlUrl);
                    req.Credentials = CredentialCache.DefaultCredentials;
                    req.Headers.Add("CodeVersion", mCodeVersion);
                    req.Headers.Add("GameVersion", mGameVersion);
                    req.Headers.Add("Locale", mLocaleString);
                    
                    // GetResponse itself throws WebException for error statuses, which the catch
                    // maps to kNetworkError; the branch below handles other statuses that are not
                    // 200, reading the body into an ExchangeError.
                    HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                    Stream errStream = null;
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        errStream = resp.GetResponseStream();
                        StreamReader strRdr = new StreamReader(errStream);
                        string strResp = strRdr.ReadToEnd();
                        ExchangeError ee = new ExchangeError((int)resp.StatusCode, strResp);
                        throw new TransferErrorException(TransferResultCode.kNetworkError,
                            "Error on request for: " + dlUrl, ee);
                    }

                    long downloadedBytes = 0;
                    // The whole response length, header included, is the progress total; it must
                    // be positive, which also keeps the percentage division from dividing by zero.
                    long downloadSize = resp.ContentLength;
                    if (resp.ContentLength <= 0)
                        throw new TransferErrorException(TransferResultCode.kNetworkError,
                                    "Error: content length = " + resp.ContentLength.ToString());

                    Stream httpStream = resp.GetResponseStream();
                    if (null == httpStream || !httpStream.CanRead)
                        throw new TransferErrorException(TransferResultCode.kNetworkError, "Response stream error downloading: " + dlUrl);

                    int bytesRead = 0;

                    //create a binary reader for the dbpp header
                    dlStreamReader = new BinaryReader(httpStream);
                    // The header bytes are counted toward progress before any entry data is read.
                    long readBytes = ReadSims3PackHeaderFromStream(dlStreamReader);
                    if (0 == readBytes)
                        throw new TransferErrorException(TransferResultCode.kNetworkError, "Response stream error downloading: " + dlUrl);

                    downloadedBytes += readBytes;

                    //copy entries
                    foreach (Sims3Pack.FileEntry e1 in srcPackage.FileEntries)
                    {
                        long fileLen = e1.FileSize;

                        //This is the buffer to hold data we read from the stream
                        //before we write it to the disk - expand or contract this
                        //size as needed
                        byte[] dataBuf = new byte[kDownloadBufferSize];

                        //Reset the bytes read on each loop.
                        bytesRead = 0;

                        Sims3Pack.FileEntry newEntry;
                        if (!destPackage.AddFileByStream(e1, out outStream, out newEntry))
                        {
                            throw new TransferErrorException(TransferResultCode.kOpenArchiveError,
                                "Error adding file to the archive: " + dlItem.FilePath);
                        }

                        // The first request is the smaller of the entry size and the buffer; an
                        // entry of size 0 requests nothing, so the loop is skipped and no data is
                        // written for it.
                        long bytesToRead = dataBuf.Length;
                        if (fileLen < dataBuf.Length)
                            bytesToRead = fileLen;

                        using (MemoryStream firstFourK = new MemoryStream())
                        {
                            bool firstReadComplete = false;
                            // The loop ends when an entry's remaining length reaches 0, without
                            // a Read of 0 bytes (Mono's response stream takes that for its end),
                            // so the split between entries depends on the FileSize values in the
                            // manifest matching the stream.
                            while ((bw == null || !bw.CancellationPending) && bytesToRead > 0 &&
                                (bytesRead = dlStreamReader.Read(dataBuf, 0, (int)bytesToRead)) > 0)
                            {
                                downloadedBytes += bytesRead;
                                fileLen -= bytesRead;

                                // Example: a 10000-byte entry reads 4096, 4096 and then 1808
                                // bytes. After that fileLen is 0, the next request would be 0 bytes
                                // and the loop leaves the entry.
                                if (fileLen < dataBuf.Length)
                                    bytesToRead = fileLen;
                                else
                                    bytesToRead = dataBuf.Length;

                                // Multiplying before dividing keeps integer precision: 50000 of
                                // 200000 bytes gives 25. The same value goes to the worker's
                                // progress event and to the item's own progress update.
                                int progressPercentage = (int)((downloadedBytes * 100) / downloadSize);
                                bw.ReportProgress(progressPercentage, dlItem);
                                dlItem.UpdateTransferProgress(downloadedBytes, downloadSize, progressPercentage);

                                // The first bytes of each entry collect in firstFourK until it
                                // holds more than DBPPHeaderRecordSize bytes; only then is the
                                // whole block written, transformed first when it has the expected
                                // signature.
                                if (!firstReadComplete)
                                {
                                    //Stream out the first 4k, transform into dbce, and proceed.
                                    firstFourK.Write(dataBuf, 0, bytesRead);
                                    if (firstFourK.Length > ContentManager.Instance.DBPPHeaderRecordSize)
                                    {
                                        // Transform the dbpp header entry into a dbce header entry
                                        byte[] headerArray = firstFourK.ToArray();
                                        // headerArray is written out right after the call, so any
                                        // change the transform makes has to be made to that same
                                        // array; a block without the signature is written
                                        // unchanged.
                                        if (IsValidDBPPSig(headerArray) &&
                                            !Utility.TransformPackageHeader(headerArray))
                                        {
                                            throw new TransferErrorException(TransferResultCode.kOpenArchiveError);
                                        }
                                        outStream.Write(headerArray, 0, headerArray.Length);
                                        firstReadComplete = true;
                                    }
                                }
                                else
                                {
                                    //Write out the data to the destination package
                                    outStream.Write(dataBuf, 0, bytesRead);
                                }
                            }
                        }

                        // Cancellation is checked after each entry and reported through ResultCode
                        // kCancelled; e.Cancel is never set, so DownloadWorkerCompleted sees it as
                        // a result code rather than through e.Cancelled.
                        if (bw != null && bw.CancellationPending)
                            throw new TransferErrorException(TransferResultCode.kCancelled);

                        // Each entry's stream is closed before AddFileByStream hands out the next,
                        // as in the exchange path.
                        outStream.Close();
                        outStream = null;

                    } //for each entry

                    // Closing the BinaryReader also closes the response stream it wraps.
                    dlStreamReader.Close();
                    dlStreamReader = null;

                    //finish the archive file
                    destPackage.GenerateArchiveFile();

                    destPackage.Close();
                    destPackage = null;
                    wsQueueItem.ResultCode = TransferResultCode.kSuccess;
                } // try
                catch (TransferErrorException te)
                {
                    // The catch blocks turn every exception from the body into a ResultCode, and
                    // ResultMessage where one exists, so DoWork ends normally and the completion
                    // handler can read e.Result.
                    wsQueueItem.ResultCode = te.Error;
                    wsQueueItem.ResultMessage = te.ErrorMessage;
                }
                catch (SoapException e1)
                {
                    // SOAP faults become kNetworkError with the parsed fault text as the message.
                    ExchangeError ee = new ExchangeError(0, e1.Message);
                    wsQueueItem.ResultMessage = ee;
                    wsQueueItem.ResultCode = TransferResultCode.kNetworkError;
                }
                catch (WebException)
                {
                    wsQueueItem.ResultCode = TransferResultCode.kNetworkError;
                }
                catch (Exception)
                {
                    wsQueueItem.ResultCode = TransferResultCode.kUnknownError;
                }
            } // try
            finally
            {
                // Runs on every exit and closes whatever is still open; the success path nulls
                // each object after closing it, so nothing here is closed twice.
                if (destPackage != null)
                {
                    destPackage.Close();
                    destPackage = null;
                }
                if (dlStreamReader != null)
                {
                    dlStreamReader.Close();
                    dlStreamReader = null;
                }
                if (outStream != null)
                {
                    outStream.Close();
                    outStream = null;
                }
            }
        }

        /// <summary>
        /// Downloads the asset for an exchange download item.
        /// </summary>
        /// <param name="sender">Bacground worker thread</param>
        /// <param name="e">Contains Data to receive.</param>
        private void DownloadWorker_Exchange(object sender, DoWorkEventArgs e)
        {
            // Unlike the store routine, each needed package is fetched with its own HTTP request
            // and written as one archive entry; e.Result is set first for the completion handler.
            BackgroundWorker bw = sender as BackgroundWorker;

            // Work Item
            DownloadQueueItem wsQueueItem = (DownloadQueueItem)e.Argument;
            e.Result = wsQueueItem;

            // UI Item
            DownloadItem dlItem = wsQueueItem.Item;

            DownloadManifestResponse packageData = wsQueueItem.ExchangeDownloadData;
            Stream httpStream = null;
            Stream outStream = null;
            Sims3Pack destPackage = null;
            try
            {
                try
                {
                    if (packageData == null || packageData.packageFile == null || !Utility.VerifyWellFormedXml(packageData.manifestXml))
                        throw new TransferErrorException(TransferResultCode.kUnknownError,
                            "Invalid download manifest data returned for assetId: " + wsQueueItem.Id);

                    Sims3Pack srcPackage = new Sims3Pack(packageData.manifestXml);

                    if (ContentType.kUnknown == srcPackage.ExportType ||
                        ContentType.kScreenShotImage == srcPackage.ExportType ||
                        ContentType.kVideo == srcPackage.ExportType)
                    {
                        throw new TransferErrorException(TransferResultCode.kUnsupportedTypeDownload);
                    }

                    //Filter out existing packages
                    long totalSizeNeeded = 0;
                    List<DownloadFileParamData> entriesToDownload = new List<DownloadFileParamData>();
                    // Thumbnails are never downloaded here, and neither are packages
                    // ContentManager reports as installed; the progress total is the manifest
                    // FileSize of the entries that remain.
                    foreach (Sims3Pack.FileEntry e1 in srcPackage.FileEntries)
                    {
                        if (!e1.IsThumbnail)
                        {
                            if (!ContentManager.Instance.IsPackageIdInstalled(e1.PackageId))
                            {
                                entriesToDownload.Add(new DownloadFileParamData(e1, GetUrlForPackageId(packageData.packageFile, e1.PackageId)));
                                totalSizeNeeded += e1.FileSize;
                            }
                        }
                    }

                    // When nothing remains, or the remaining sizes sum to 0, the result is
                    // kAlreadyInstalled and no file is created.
                    if (entriesToDownload.Count == 0 || 0 == totalSizeNeeded)
                        throw new TransferErrorException(TransferResultCode.kAlreadyInstalled, "No packages needed by client");

                    // Same file-name cleaning and "(n)" numbering as the store routine.
                    string cleanName = srcPackage.DisplayName.Trim();
                    if (Utility.ContainsInvalidFilenameChars(cleanName))
                        cleanName = Utility.GenerateValidFilenameFromInvalid(cleanName);
                    string pkgName = cleanName + ".Sims3Pack";
                    dlItem.ContentName = srcPackage.DisplayName;
                    dlItem.FilePath = Path.Combine(mDownloadsPath, pkgName);
                    if (File.Exists(dlItem.FilePath))
                    {
                        int counter = 0;
                        do
                        {
                            //add a pad
                            pkgName = string.Format("{0}({1}).Sims3Pack", cleanName, counter.ToString());
                            dlItem.FilePath = Path.Combine(mDownloadsPath, pkgName);
                            counter++;
                        } while (File.Exists(dlItem.FilePath));
                    }

                    if (!Directory.Exists(mDownloadsPath))
                        Directory.CreateDirectory(mDownloadsPath);

                    destPackage = new Sims3Pack(srcPackage);

                    //done with no longer needed src package
                    srcPackage.Close();

                    //open the new pack
                    if (!destPackage.Open(dlItem.FilePath, Sims3Pack.AccessMode.kWriteAccess))
                        throw new TransferErrorException(TransferResultCode.kOpenArchiveError,
                            string.Format("Unable to open the archive {0} for write access", dlItem.FilePath));

                    long downloadedBytes = 0;

                    //Step through the list of packages to download
                    foreach (DownloadFileParamData param in entriesToDownload)
                    {
                        // Without a URL from the manifest response, the package is requested from
                        // the transfer service's downloadPackage path with the package id as query
                        // value.
                        string dlUrl = param.DownloadURL;
                        if (string.IsNullOrEmpty(dlUrl))
                            dlUrl = UploadDownloadServiceURL + "downloadPackage?packageId=" + param.Entry.PackageId;

                        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(dlUrl);
                        req.Credentials = CredentialCache.DefaultCredentials;
                        req.Headers.Add("CodeVersion", mCodeVersion);
                        req.Headers.Add("GameVersion", mGameVersion);
                        req.Headers.Add("Locale", mLocaleString);

                        // As in the store routine, GetResponse throws WebException for error
                        // statuses, so the branch below handles the other statuses that are not
                        // 200.
                        HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                        if (resp.StatusCode != HttpStatusCode.OK)
                        {
                            httpStream = resp.GetResponseStream();
                            StreamReader strRdr = new StreamReader(httpStream);
                            string strResp = strRdr.ReadToEnd();
                            ExchangeError ee = new ExchangeError((int)resp.StatusCode, strResp);
                            throw new TransferErrorException(TransferResultCode.kNetworkError,
                                "Error on request for: " + dlUrl, ee);
                        }

                        int bytesRead = 0;
                        // The content length must be positive, but the read loop below runs to the
                        // end of the stream rather than counting down this length.
                        if (resp.ContentLength <= 0)
                            throw new TransferErrorException(TransferResultCode.kNetworkError, 
                                        "Error: content length = " + resp.ContentLength.ToString());

                        httpStream = resp.GetResponseStream();
                        if (null == httpStream || !httpStream.CanRead)
                            throw new TransferErrorException(TransferResultCode.kNetworkError, "Response stream error downloading: " + dlUrl);

                        //This is the buffer to hold data we read from the stream
                        //before we write it to the disk - expand or contract this
                        //size as needed
                        bytesRead = 0;
                        byte[] dataBuf = new byte[kDownloadBufferSize];

                        // Get a new stream for the file.
                        Sims3Pack.FileEntry newEntry;
                        // Each package gets its own write stream in the archive, closed again
                        // before the next package is requested.
                        if (!destPackage.AddFileByStream(param.Entry, out outStream, out newEntry))
                        {
                            throw new TransferErrorException(TransferResultCode.kOpenArchiveError,
                                "Error adding file to the archive: " + dlItem.FilePath);
                        }

                        using (MemoryStream firstFourK = new MemoryStream())
                        {
                            bool firstReadComplete = false;
                            // Reads until the response ends or cancellation is requested; every
                            // chunk is counted toward progress even while it is still held in
                            // firstFourK.
                            while ((bw == null || !bw.CancellationPending) && (bytesRead = httpStream.Read(dataBuf, 0, dataBuf.Length)) > 0)
                            {
                                downloadedBytes += bytesRead;

                                // The total comes from the manifest sizes: three entries of 1000
                                // bytes give 3000, and 1500 bytes received gives 50; responses
                                // longer than their manifest size push the value past 100.
                                int progressPercentage = (int)((downloadedBytes * 100) / totalSizeNeeded);
                                bw.ReportProgress(progressPercentage, dlItem);
                                dlItem.UpdateTransferProgress(downloadedBytes, totalSizeNeeded, progressPercentage);

                                if (!firstReadComplete)
                                {
                                    firstFourK.Write(dataBuf, 0, bytesRead);
                                    if (firstFourK.Length > ContentManager.Instance.DBPPHeaderRecordSize)
                                    {
                                        // Transform the dbpp header entry into a dbce header entry
                                        byte[] headerArray = firstFourK.ToArray();
                                        if (IsValidDBPPSig(headerArray) &&
                                            !Utility.TransformPackageHeader(headerArray))
                                        {
                                            throw new TransferErrorException(TransferResultCode.kOpenArchiveError);
                                        }
                                        outStream.Write(headerArray, 0, headerArray.Length);
                                        firstReadComplete = true;
                                    }
                                }
                                else
                                {
                                    //Write out the data to the destination package
                                    outStream.Write(dataBuf, 0, bytesRead);
                                }
                            }
                        }

                        // Cancellation is checked after each package and reported through
                        // ResultCode kCancelled.
                        if (bw != null && bw.CancellationPending)
                            throw new TransferErrorException(TransferResultCode.kCancelled);

                        // Both streams of this package are closed and nulled so the finally block
                        // only closes what a failure left open.
                        outStream.Close();
                        outStream = null;

                        httpStream.Close();
                        httpStream = null;

                    } //for each param

                    //finish the archive file
                    destPackage.GenerateArchiveFile();

                    destPackage.Close();
                    destPackage = null;
                    wsQueueItem.ResultCode = TransferResultCode.kSuccess;
                }
                catch (TransferErrorException te)
                {
                    // The catch blocks map exceptions to result codes the same way as the store
                    // routine.
                    wsQueueItem.ResultCode = te.Error;
                    wsQueueItem.ResultMessage = te.ErrorMessage;
                }
                catch (SoapException e1)
                {
                    ExchangeError ee = new ExchangeError(0, e1.Message);
                    wsQueueItem.ResultMessage = ee;
                    wsQueueItem.ResultCode = TransferResultCode.kNetworkError;
                }
                catch (WebException)
                {
                    wsQueueItem.ResultCode = TransferResultCode.kNetworkError;
                }
                catch (Exception)
                {
                    wsQueueItem.ResultCode = TransferResultCode.kUnknownError;
                }
            }
            finally
            {
                if (destPackage != null)
                {
                    destPackage.Close();
                    destPackage = null;
                }
                if (httpStream != null)
                {
                    httpStream.Close();
                    httpStream = null;
                }
                if (outStream != null)
                {
                    outStream.Close();
                    outStream = null;
                }
            }
        }

        /// <summary>
        /// Method called by background thread when Download is complete. Notifies event listener thread.
        /// </summary>
        /// <param name="sender">Background thread - this object</param>
        /// <param name="e">Completed event arguments</param>
        private void DownloadWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Nothing is updated without a subscriber, not even the item's state. Starting the
            // next download needs another ProcessDownloadQueue call.
            if (OnTransferUpdate != null)
            {
                DownloadQueueItem wsQueueItem = e.Result as DownloadQueueItem;
                DownloadItem dlItem = wsQueueItem.Item;
                TransferEventType evt;
                // The workers never set e.Cancel, so in practice the state comes from ResultCode:
                // success becomes kReadyToInstall with a completed event, kCancelled becomes a
                // cancelled event, and every other code sets the state to kCancelled but raises an
                // error event carrying the code and message.
                if (e.Cancelled)
                {
                    dlItem.XferState = TransferState.kCancelled;
                    evt = wsQueueItem.ResultCode == TransferResultCode.kSuccess ?
                            TransferEventType.kError :
                            TransferEventType.kCancelled;
                }
                else if (wsQueueItem.ResultCode == TransferResultCode.kSuccess)
                {
                    evt = TransferEventType.kCompleted;
                    dlItem.XferState = TransferState.kReadyToInstall;
                }
                else if (wsQueueItem.ResultCode == TransferResultCode.kCancelled)
                {
                    dlItem.XferState = TransferState.kCancelled;
                    evt = TransferEventType.kCancelled;
                }
                else
                {
                    dlItem.XferState = TransferState.kCancelled;
                    evt = TransferEventType.kError;
                }

                OnTransferUpdate(sender, new TransferEventArgs(evt, dlItem, wsQueueItem.ResultCode, wsQueueItem.ResultMessage));
            }
        }

        /// <summary>
        /// Called by background thread when progress should be updated.
        /// </summary>
        /// <param name="sender">Thread calling this method - or our DL thread</param>
        /// <param name="e">Progress value</param>
        private void DownloadWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            // A value below 100 puts the item in kDownloading; at 100 or more the state is left
            // alone and only the progress event is raised.
            if (OnTransferUpdate != null)
            {
                DownloadItem dlItem = e.UserState as DownloadItem;
                if (e.ProgressPercentage < 100)
                    dlItem.XferState = TransferState.kDownloading;
                OnTransferUpdate(sender, new TransferEventArgs(TransferEventType.kProgress, dlItem));
            }
        }

        /// <summary>
        /// Returns a file data parameter list that correlates to the package IDs in the idList
        /// </summary>
        /// <param name="allEntries">List of file entries found in the 3pk package read in from disk.</param>
        /// <param name="idList">IDs we need to look up.</param>
        /// <returns>List of file data entries with parameters associated with each asset file.</returns>
        private List<UploadFileEntryParamData> GetFileEntriesForPackageIdList(List<Sims3Pack.FileEntry> allEntries, string[] idList)
        {
            // For each id from the server, in order, the first entry with that PackageId is added;
            // its index is the id's position in the list even if an earlier id had no entry. With
            // ids [A, B, C] and no entry for B, the fields are gameFile[0] and gameFile[2], and
            // thumbnails then continue from 3.
            List<UploadFileEntryParamData> entryList = new List<UploadFileEntryParamData>(idList.Length);
            int cntr = 0;
            foreach (string s in idList)
            {
                foreach (Sims3Pack.FileEntry fe in allEntries)
                {
                    if (fe.PackageId.CompareTo(s) == 0)
                    {
                        entryList.Add(new UploadFileEntryParamData(fe, cntr));
                        break;
                    }
                }
                cntr++;
            }

            //Add any thumbnails not yet in the list with the next id
            foreach (Sims3Pack.FileEntry fileEntry in allEntries)
            {
                // Thumbnail entries not already in the list by file name are appended, each taking
                // the next index.
                if (fileEntry.IsThumbnail)
                {
                    UploadFileEntryParamData param = entryList.Find(delegate(UploadFileEntryParamData match) { return (match.Entry.FileName == fileEntry.FileName); });
                    if (param == null)
                    {
                        entryList.Add(new UploadFileEntryParamData(fileEntry, cntr));
                        cntr++;
                    }
                }
            }
            return entryList;
        }

        /// <summary>
        /// Determines the total byte size of all files and associated meta data.
        /// </summary>
        /// <param name="entries">The list of entries to check.</param>
        /// <returns>The size in bytes.</returns>
        private long CalculateFileEntrySizes(List<UploadFileEntryParamData> entries)
        {
            // Sums TotalSize over the entries, so the result counts file data plus each entry's id
            // and file headers, but no boundary pads.
            long size = 0;
            foreach (UploadFileEntryParamData e in entries)
            {
                size += e.TotalSize;
            }
            return size;
        }

        /// <summary>
        /// Generates a newline delimited plist of package ids.
        /// </summary>
        /// <param name="pidList">List of package ids.</param>
        /// <returns>A string of package ids.</returns>
        private string GeneratePackageIdListParamString(string[] pidList)
        {
            // Appends CRLF after every id, so ["a", "b"] becomes "a\r\nb\r\n" and an empty array
            // an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (string s in pidList)
            {
                sb.Append(s + "\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the url path substring for a given content type.
        /// </summary>
        /// <param name="ctype">Content type to return a string for.</param>
        /// <returns>String of the type for use in a url path.</returns>
        private string GetAssetTypeStringForUploadUrl(ContentType ctype)
        {
            // Maps a content type to the type string passed to resolveUploadManifest; pattern and
            // the three colour-info types share "pattern", and any other type yields an empty
            // string.
            string pathStr = string.Empty;
            switch (ctype)
            {
                case ContentType.kPattern:
                case ContentType.kHairColorInfo:
                case ContentType.kCASColorInfo:
                case ContentType.kObjectColorInfo:
                    pathStr = "pattern";
                    break;
                case ContentType.kPreset:
                    pathStr = "preset";
                    break;
                case ContentType.kHousehold:
                    pathStr = "household";
                    break;
                case ContentType.kCASPart:
                    pathStr = "caspart";
                    break;
                case ContentType.kLot:
                    pathStr = "lot";
                    break;
                case  ContentType.kObject:
                    pathStr = "object";
                    break;
                case ContentType.kScreenShotImage:
                    pathStr = "screenshot";
                    break;
                case ContentType.kSim:
                    pathStr = "sim";
                    break;
                case ContentType.kSkin:
                    pathStr = "skintone";
                    break;
                case ContentType.kVideo:
                    pathStr = "video";
                    break;
                case ContentType.kWorld:
                    pathStr = "world";
                    break;
                default:
                    pathStr = string.Empty;
                    break;
            }
            return pathStr;
        }

        /// <summary>
        /// Uploads an item to the web service as a multipart POST
        /// </summary>
        /// <param name="sender">Background thread</param>
        /// <param name="e">Argument data</param>
        private void UploadWorker(object sender, DoWorkEventArgs e)
        {
            // Runs the whole upload: make sure of a login, convert media items, ask the server
            // which packages it still needs, then stream those entries with the manifest and token
            // as one multipart POST and check the reply. e.Result is set before anything can fail
            // so UploadWorkerCompleted always gets the item.
            BackgroundWorker bw = sender as BackgroundWorker;

            //The upload queue item
            UploadQueueItem wsQueueItem = (UploadQueueItem)e.Argument;

            //Update the result value with the changed values
            e.Result = wsQueueItem;

            //The listbox item
            UploadItem ulItem = wsQueueItem.Item;

            Stream httpStream = null;
            Stream srcStream = null;

            Sims3Pack srcPackage = null;

            try
            {

                // A queue item without an upload item fails as kClientError.
                if (null == ulItem)
                {
                    throw new TransferErrorException(TransferResultCode.kClientError);
                }

                // Without a login the credential prompt is called from the worker thread; on
                // success the login flag and token are set before continuing, and on failure the
                // code depends on whether the connection is still up.
                if (!mLoggedIn || AuthToken == null)
                {
                    //prompt user for auth
                    string errMsg = string.Empty;
                    string token = string.Empty;
                    if (!UI.Utils.PromptForCredentials(false, out token, out errMsg))
                    {
                        Log.LogMessage("Failed to validate user");
                        if (!Utility.IsConnectedToInternet())
                        {
                            throw new TransferErrorException(TransferResultCode.kUploadNetworkError);
                        }
                        throw new TransferErrorException(TransferResultCode.kAuthenticationFailed, errMsg);
                    }
                    mLoggedIn = true;
                    AuthToken = token;
                }

                // If this is a media item, convert it and create a ".3pk" file from it
                // then upload the ".3pk" asset.
                if (ulItem is MediaItem)
                {
                    // Convert the media asset into a package format.
                    if (!ContentManager.Instance.ConvertMediaItem(ulItem as MediaItem))
                    {
                        throw new TransferErrorException(TransferResultCode.kMediaProcessingFailed);
                    }

                    // Do we have a network connection?
                    if (!Utility.IsConnectedToInternet())
                    {
                        throw new TransferErrorException(TransferResultCode.kUploadNetworkError);
                    }
                    //validate the token:
                    bool valid = false;
                    bool masterAccount = false;

                    try
                    {
                        // Validation uses the short timeout, restored in the finally block; a
                        // WebException becomes kUploadNetworkError or kAuthenticationFailed
                        // depending on a fresh connectivity check.
                        SetWebServiceTimeout(kShortWebServiceCallTimeout);
                        mSims3Exchange.validateAuthToken(AuthToken, out valid, out masterAccount);
                    }
                    catch (WebException e1)
                    {
                        Log.LogMessage("Exception occurred validating user", e1);
                        if (!Utility.IsConnectedToInternet())
                        {
                            throw new TransferErrorException(TransferResultCode.kUploadNetworkError);
                        }
                        throw new TransferErrorException(TransferResultCode.kAuthenticationFailed);
                    }
                    finally
                    {
                        ResetWebServiceTimeout();
                    }

                    if (!valid)
                    {
                        if (!Utility.IsConnectedToInternet())
                        {
                            throw new TransferErrorException(TransferResultCode.kUploadNetworkError);
                        }
                        string errMsg = string.Empty;
                        string token = string.Empty;
                        if (!UI.Utils.PromptForCredentials(false, out token, out errMsg))
                        {
                            Log.LogMessage("Failed to validate user");
                            if (!Utility.IsConnectedToInternet())
                            {
                                throw new TransferErrorException(TransferResultCode.kUploadNetworkError);
                            }
                            throw new TransferErrorException(TransferResultCode.kAuthenticationFailed, errMsg);
                        }
                        mLoggedIn = true;
                        AuthToken = token;
                    }
                }
                
                //Step 1 - Parse manifest to find out which package IDs are needed
                srcPackage = new Sims3Pack(ulItem.Manifest);
                // The manifest string is parsed to list the entries; a manifest with no entries
                // fails as kUnknownError.
                List<Sims3Pack.FileEntry> fileEntries = srcPackage.FileEntries;
                if (fileEntries.Count == 0)
                {
                    throw new TransferErrorException(TransferResultCode.kUnknownError);
                }

                List<Package> pkgIds = new List<Package>();

                // Build the list of filtered packages.
                foreach (Sims3Pack.FileEntry e1 in fileEntries)
                {
                    // Skip this file entry if it is a thumbnail file - we will match it with the parent package.
                    if (!e1.IsThumbnail)
                    {
                        // Each non-thumbnail entry becomes a Package with its id and size;
                        // sizeSpecified is set so the size field is serialized in the SOAP
                        // request.
                        Package pkg = new Package();
                        pkg.packageId = e1.PackageId;
                        pkg.size = e1.FileSize;
                        pkg.sizeSpecified = true;
                        pkg.downloadUrl = string.Empty;
                        pkgIds.Add(pkg);
                    }
                }

                // The manifest-only pack is closed before the web call; the archive itself is
                // opened later from Sims3PacPath.
                srcPackage.Close();
                srcPackage = null;

                // resolve package ids against those on the exchange server.
                if (pkgIds.Count == 0)
                {
                    // A manifest holding only thumbnails leaves the list empty and fails as
                    // kClientError.
                    throw new TransferErrorException(TransferResultCode.kClientError);
                }

                // Do we have a network connection?
                if (!Utility.IsConnectedToInternet())
                {
                    throw new TransferErrorException(TransferResultCode.kUploadNetworkError);
                }

                //Step 2 - connect to the web service and attempt to resolve the big guns
                UploadManifestResponse sentPkgIds = mSims3Exchange.resolveUploadManifest(AuthToken,
                                                                            GetAssetTypeStringForUploadUrl(ulItem.Type),
                                                                            pkgIds.ToArray());

                // A response with no package ids fails as kAlreadyUploaded, and nothing is sent.
                if (null == sentPkgIds.packageId || sentPkgIds.packageId.Length == 0)
                {
                    // Nothing to do here.
                    throw new TransferErrorException(TransferResultCode.kAlreadyUploaded);
                }

                // Save off the item ids and result code.
                wsQueueItem.PackageIds = sentPkgIds.packageId;

                // Do we have a different path for the actual Url?
                if (string.IsNullOrEmpty(sentPkgIds.uploadServiceUrl))
                    wsQueueItem.Url = UploadDownloadServiceURL + "create";
                else
                    wsQueueItem.Url = sentPkgIds.uploadServiceUrl;

                // Update the url with the one we just got back.
                string dest = wsQueueItem.Url;

                // OK to create the shared source package.
                srcPackage = new Sims3Pack();
                // The archive file is opened for reading to supply the entry bytes; failure to
                // open it fails as kOpenArchiveError.
                if (!srcPackage.Open(ulItem.Sims3PacPath, Sims3Pack.AccessMode.kReadAccess))
                {
                    Log.LogMessage("Unable to open archive: " + ulItem.Sims3PacPath);
                    throw new TransferErrorException(TransferResultCode.kOpenArchiveError);
                }

                // Cache off the package id list for quick access.
                string[] packageIdList = wsQueueItem.PackageIds;

                //Part of Step 2 - determine what URL we want to hit from the result
                if (!string.IsNullOrEmpty(wsQueueItem.Url))
                    dest = wsQueueItem.Url;

                // Get the file list.
                List<UploadFileEntryParamData> fileDataArray = GetFileEntriesForPackageIdList(srcPackage.FileEntries, packageIdList);

                // Only entries matched to the server's ids, plus thumbnails, are sent, so this can
                // be fewer than the manifest's entries.
                int numFileDataElements = fileDataArray.Count;

                /*
                 * Step 3 - Setup our WebRequest for the multi-part request
                 * 
                 * We need one header variable per id being sent
                 * + 1 for the metadata.xml header 
                 * + 1 for the closing boundary element
                */
                int headerMimeParamCount = (numFileDataElements * 2) + 2;

                //Create a new web request to the exchange finally
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(dest);
                // The boundary in the content type must match the separators written into the
                // body, and both use kMultiPartBoundary.
                req.ContentType = "multipart/form-data; boundary=" + kMultiPartBoundary;
                req.Method = "POST";
                req.KeepAlive = true;
                req.Headers.Add("CodeVersion", mCodeVersion);
                req.Headers.Add("GameVersion", mGameVersion);
                req.Headers.Add("Locale", mLocaleString);

                // Form the entire header that we are going to send to the exchange web service...
                byte[] boundaryPad = Encoding.ASCII.GetBytes("\r\n--" + kMultiPartBoundary + "\r\n");

                // Form the metadata.xml chunk.
                string metaDataFileHeader = string.Format(kMultiPartFileHeaderTemplate, "metadataFile", "manifest.xml");
                // The manifest goes as a file part named metadataFile with filename manifest.xml,
                // its text encoded as UTF-8.
                byte[] metaDataFileData = Encoding.UTF8.GetBytes(metaDataFileHeader);
                byte[] metaData = Encoding.UTF8.GetBytes(ulItem.Manifest);

                // Form the auth token
                string authTokenHeader = string.Format(kMultiPartFormFieldHeaderTemplate, "authToken");
                byte[] authTokenHeaderData = Encoding.UTF8.GetBytes(authTokenHeader);
                // The token is sent as the plain authToken form field; headerSize below counts it
                // and the metadata, and the content length is that plus the entry sizes.
                byte[] authTokenData = Encoding.UTF8.GetBytes(AuthToken);

                // Get the total size of the data to send.
                long totalSize = CalculateFileEntrySizes(fileDataArray);

                // And the total request size.
                long headerSize = metaData.Length + metaDataFileData.Length + authTokenData.Length + authTokenHeaderData.Length +
                            (boundaryPad.Length * (headerMimeParamCount + 1)) + 2;

                // Set the content length
                req.ContentLength = totalSize + headerSize;

                // Step 4 - Setup our stream to send data and actually send the payload
                httpStream = req.GetRequestStream();

                //Write the intro - metadata.xml
                httpStream.Write(boundaryPad, 0, boundaryPad.Length);
                // The body is two pads with the token and metadata, two pads per entry, and a
                // closing separator one pad long plus two dashes; with n entries that is pad × (2n
                // + 3) + 2 bytes of separators, which matches headerSize, so the declared length
                // holds as long as each entry stream yields exactly FileSize bytes.
                httpStream.Write(authTokenHeaderData, 0, authTokenHeaderData.Length);
                httpStream.Write(authTokenData, 0, authTokenData.Length);
                httpStream.Write(boundaryPad, 0, boundaryPad.Length);
                httpStream.Write(metaDataFileData, 0, metaDataFileData.Length);
                httpStream.Write(metaData, 0, metaData.Length);

                byte[] dataBuf = new byte[kUploadBufferSize];
                long uploadedBytes = 0;

                //Step through the list of package Ids we are uploading
                foreach (UploadFileEntryParamData param in fileDataArray)
                {
                    // Cancellation is checked before each entry and inside the copy loop; a break
                    // leaves the loop and the kCancelled exception follows.
                    if (bw != null && bw.CancellationPending)
                        break;

                    //Write the boundary
                    httpStream.Write(boundaryPad, 0, boundaryPad.Length);

                    //Write the packageId list parameter header
                    httpStream.Write(param.PackageIdHeaderData, 0, param.PackageIdHeaderData.Length);
                    // The id and header bytes are counted in uploadedBytes, as in TotalSize, while
                    // the boundary pads are counted in neither.
                    uploadedBytes += param.PackageIdHeaderData.Length;

                    //Write the packageId
                    httpStream.Write(param.PackageIdData, 0, param.PackageIdData.Length);
                    uploadedBytes += param.PackageIdData.Length;

                    //Write the boundary
                    httpStream.Write(boundaryPad, 0, boundaryPad.Length);

                    //Write the object file header
                    httpStream.Write(param.HeaderData, 0, param.HeaderData.Length);
                    uploadedBytes += param.HeaderData.Length;

                    //Write the object file data
                    srcStream = srcPackage.GetReadStreamForFile(param.Entry);
                    int bytesRead = 0;
                    // Copies the entry in chunks of up to 4096 bytes and flushes after each one,
                    // so progress follows the bytes handed to the request stream.
                    while ((bw == null || !bw.CancellationPending) && (bytesRead = srcStream.Read(dataBuf, 0, dataBuf.Length)) > 0)
                    {
                        httpStream.Write(dataBuf, 0, bytesRead);
                        httpStream.Flush();

                        uploadedBytes += bytesRead;
                        // With a total of 10000 bytes and 2500 sent, progress is 25.
                        int progressPercentage = (int)((uploadedBytes * 100) / totalSize);
                        bw.ReportProgress(progressPercentage, ulItem);
                        ulItem.UpdateTransferProgress(uploadedBytes, totalSize, progressPercentage);
                    }
                }

                if (bw != null && bw.CancellationPending)
                {
                    throw new TransferErrorException(TransferResultCode.kCancelled);
                }

                //Write the closing boundary
                boundaryPad = Encoding.ASCII.GetBytes("\r\n--" + kMultiPartBoundary + "--\r\n");
                // The closing separator ends in "--", marking the last part of the body.
                httpStream.Write(boundaryPad, 0, boundaryPad.Length);
                httpStream.Flush();

                // The request stream must be closed before GetResponse is called to send the
                // request.
                httpStream.Close();
                httpStream = null;

                srcStream = null;


                //Step 5 - Get the response and check the status code
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                // GetResponse throws WebException for error statuses, which becomes
                // kUploadNetworkError; otherwise the body is read in full and the response closed
                // before it is examined.
                HttpStatusCode status = resp.StatusCode;
                Stream respStream = resp.GetResponseStream();
                StreamReader rdr = new StreamReader(respStream);
                string strResp = rdr.ReadToEnd();
                resp.Close();
                if (!string.IsNullOrEmpty(strResp))
                {
                    // A non-empty body is parsed as an ExchangeError; an error tag of
                    // "SERVER_ERROR" gives kUploadServerError, any other tag kUploadUnknownError,
                    // and a body with no tag is not treated as an error.
                    ExchangeError ee = new ExchangeError((int)status, strResp);
                    if (!string.IsNullOrEmpty(ee.ErrorTag))
                    {
                        TransferResultCode errCode = TransferResultCode.kUploadUnknownError;
                        if (ee.ErrorTag.CompareTo("SERVER_ERROR") == 0)
                        {
                            errCode = TransferResultCode.kUploadServerError;
                        }
                        throw new TransferErrorException(errCode, "Server returned an error", ee);
                    }
                }

                // A status other than 200 fails as kUploadServerError even when the body had no
                // error tag.
                if (HttpStatusCode.OK != status)
                {
                    ExchangeError ee = new ExchangeError((int)status, strResp);
                    throw new TransferErrorException(TransferResultCode.kUploadServerError, "Server returned an error", ee);
                }
                wsQueueItem.ResultCode = TransferResultCode.kSuccess;
            }
            catch (TransferErrorException te)
            {
                Log.LogMessage("Error occurred uploading file", te);
                wsQueueItem.ResultCode = te.Error;
                wsQueueItem.ResultMessage = te.ErrorMessage;
            }
            catch (SoapException e1)
            {
                // SOAP faults, such as one from resolveUploadManifest, become kUploadNetworkError
                // with the parsed fault text as the message.
                ExchangeError ee = new ExchangeError(0, e1.Message);
                wsQueueItem.ResultMessage = ee;
                wsQueueItem.ResultCode = TransferResultCode.kUploadNetworkError;
            }
            catch (WebException e1)
            {
                Log.LogMessage("Error occurred uploading file", e1);
                wsQueueItem.ResultCode = TransferResultCode.kUploadNetworkError;
            }
            catch (Exception e1)
            {
                Log.LogMessage("Error occurred uploading file", e1);
                wsQueueItem.ResultCode = TransferResultCode.kUnknownError;
            }
            finally
            {
                // Exceptions thrown while closing the archive or the request stream are swallowed,
                // so they cannot replace the result code already set.
                try
                {
                    if (srcPackage != null)
                    {
                        srcPackage.Close();
                        srcPackage = null;
                    }

                    if (httpStream != null)
                    {
                        httpStream.Close();
                        httpStream = null;
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Method called by background thread when Upload is complete. Notifies event listener thread.
        /// </summary>
        /// <param name="sender">Background thread - this object</param>
        /// <param name="e">Completed event arguments</param>
        private void UploadWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The state and event updates run only when there is a subscriber; the queue removal
            // below runs regardless.
            if (OnTransferUpdate != null)
            {
                UploadQueueItem wsQueueItem = e.Result as UploadQueueItem;
                UploadItem ulItem = wsQueueItem.Item;
                TransferEventType evt;
                // Cancelled becomes kCancelled, success kUploaded with a completed event, media
                // failure kMediaProcessingFailed, and every other code kTransferError with an
                // error event.
                switch (wsQueueItem.ResultCode)
                {
                    case TransferResultCode.kCancelled:
                        evt = TransferEventType.kCancelled;
                        ulItem.XferState = TransferState.kCancelled;
                        break;
                    case TransferResultCode.kSuccess:
                        evt = TransferEventType.kCompleted;
                        ulItem.XferState = TransferState.kUploaded;
                        break;
                    case TransferResultCode.kNetworkError:
                    case TransferResultCode.kUploadNetworkError:
                        ulItem.XferState = TransferState.kTransferError;
                        evt = TransferEventType.kError;
                        break;
                    case TransferResultCode.kServerError:
                    case TransferResultCode.kUploadServerError:
                        ulItem.XferState = TransferState.kTransferError;
                        evt = TransferEventType.kError;
                        break;
                    case TransferResultCode.kMediaProcessingFailed:
                        ulItem.XferState = TransferState.kMediaProcessingFailed;
                        evt = TransferEventType.kError;
                        break;
                    default:
                        ulItem.XferState = TransferState.kTransferError;
                        evt = TransferEventType.kError;
                        break;
                }
                OnTransferUpdate(sender, new TransferEventArgs(evt, ulItem, wsQueueItem.ResultCode, wsQueueItem.ResultMessage));
            }
            //Remove our item from the queue and call back
            bool success = false;
            try
            {
                Monitor.Enter(mUploadQueue,ref success);
                // The head is removed only while it is still the item this worker ran, since
                // FailAllItemsInUploadQueue may have emptied the queue meanwhile.
                if (mUploadQueue.Count > 0 && object.ReferenceEquals(mUploadQueue.Peek(), e.Result))
                    mUploadQueue.Dequeue();
            } finally
            {
                if (success)
                    Monitor.Exit(mUploadQueue);
            }

            // The count is read after the lock is released; when the queue is empty the completion
            // notification fires, otherwise the next upload waits for another ProcessUploadQueue
            // call.
            if (0 >= mUploadQueue.Count && OnUploadsComplete != null)
                OnUploadsComplete();
        }

        /// <summary>
        /// Called by background thread when progress should be updated.
        /// </summary>
        /// <param name="sender">Thread calling this method - or our UL thread</param>
        /// <param name="e">Progress value</param>
        private void UploadWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (OnTransferUpdate != null)
            {
                // A value below 100 puts the item in kUploading; at 100 the state is left
                // unchanged and only the progress event is raised.
                UploadItem item = e.UserState as UploadItem;
                if (e.ProgressPercentage < 100)
                    item.XferState = TransferState.kUploading;
                OnTransferUpdate(sender, new TransferEventArgs(TransferEventType.kProgress, item));
            }
        }

        /// <summary>
        /// Certificate validation callback installed when the AcceptAllCerts option is set.
        /// </summary>
        /// <param name="sender">caller</param>
        /// <param name="certificate">certificate providing identification</param>
        /// <param name="chain">certificate authority chain</param>
        /// <param name="sslPolicyErrors">list of ssl errors</param>
        /// <returns>true only if the certificate has no policy errors</returns>
        private bool CertificateValidationHandler(
                                 object sender,
                                 X509Certificate certificate,
                                 X509Chain chain,
                                 SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when sslPolicyErrors is None, so any name mismatch, chain
            // error or missing certificate makes the connection fail.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Checks to see if we have a key for a cookie we are interested in and sets local vars if so
        /// </summary>
        /// <param name="key">cookie key name</param>
        /// <param name="val">cookie value</param>
        private void SetCookieValue(string key, string val)
        {
            // Stores the value for the four known cookie names, matched exactly; other names are
            // ignored.
            switch (key)
            {
                case kUsernameKey:
                    mUserName = val;
                    break;
                case kSessionKey:
                    mSessionId = val;
                    break;
                case kEmailKey:
                    mEmail = val;
                    break;
                case kAuthToken:
                    mAuthToken = val;
                    break;
                default:
                    break;
            }
        }

        private bool IsValidDBPPSig(byte[] header)
        {
            // Compares the first four bytes with fixed values; an array shorter than four bytes
            // returns false, so the caller writes its header block without the transform.
            return (header.Length >= 4 && 0x44 == header[0] && 0x42 == header[1]
                && 0x50 == header[2] && 0x50 == header[3]);
        }

        #endregion
    }
}
