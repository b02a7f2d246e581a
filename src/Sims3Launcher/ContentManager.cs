using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.ObjectModel;

using Sims3Launcher.UI;
namespace Sims3Launcher
{
    /// <summary>
    /// This is the main API for the launcher to interact with installed, imported and exported Sims 3 content.
    /// We maintain lists of installed content, uploadable content, downloaded content and currently running downloads.
    /// We watch the exports, imports and media folders for new, renamed and deleted content.
    /// We query the installed content for whether given Sims 3 content is installed or not.
    /// We also rely on native code (TSLHost.dll) to interact with our file storage components
    /// to install and extract content and read content description for individual content items.
    /// </summary>
    internal sealed class ContentManager
    {
        #region Public external members - events

        public delegate void DownloadItemUpdateHandler(object sender, ItemUpdateEventArgs e);
        public event DownloadItemUpdateHandler OnDownloadItemUpdate;

        public delegate void UploadItemUpdateHandler(object sender, ItemUpdateEventArgs e);
        public event UploadItemUpdateHandler OnUploadItemUpdate;

        public delegate void InstalledItemUpdateHandler(object sender, ItemUpdateEventArgs e);
        public event InstalledItemUpdateHandler OnInstalledItemUpdate;

        public delegate void InstalledContentScanCompleteHandler(object sender);
        public event InstalledContentScanCompleteHandler OnInstalledItemsScanCompleted;

        public delegate void DownloadItemsScanCompletedHandler(object sender);
        public event DownloadItemsScanCompletedHandler OnDownloadItemsScanCompleted;

        public delegate void UploadItemsScanCompletedHandler(object sender);
        public event UploadItemsScanCompletedHandler OnUploadItemsScanCompleted;

        public event System.EventHandler OnInstalledItemsClearedEvent;

        #endregion

        #region Constants

        private const string kContentManifestFilePattern = "*.xml";
        private const string kContentManifestFileExt = ".xml";
        public const string kContentPackageFileExt = ".package";
        public const string kSims3PackExtension = ".Sims3Pack";
        private const string kArchiveFileScanMask = "*.Sims3Pack";
        public const string kWorldFileExt = ".world";
        private const string kWorldFileScanMask = "*.world";
        private const string kAviFilter = "*.avi";
        private const string kScreenshotFilter = "*.*";
        private const string kUploadedFolderEntry = "UploadedFolder";
        private const string kDefUploadedFolder = "Uploaded";
        private const string kDefInstalledWorldsFolder = "InstalledWorlds";
        private const string kInstalledWorldsSubDirKey = "InstalledWorldsSubDirKey";

        #endregion

        #region External Import functions - easier to do P/Invoke at the level of ContentManager
        /// <summary>
        /// The field order, string marshalling and sizes must match the native structure exactly.
        /// The array of these is filled by the native side in one call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ContentDescription
        {
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
            public string mPackageId;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
            public string mContentTitle;
            public uint mContentType;
            public uint mContentSubType;
            /// <summary>
            /// This bool is marshalled as one byte. The default would be a four-byte Win32 BOOL and
            /// would shift the layout.
            /// </summary>
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] 
            public bool mbContentEnabled;
        };

        /// <summary>
        /// The native function returns a one-byte bool, so the return value is marshalled as I1.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ContentManager_Init();

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern void ContentManager_Shutdown();

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ContentManager_CreateArchiveFromPackage([In, MarshalAs(UnmanagedType.LPWStr)] string packagePath, [In, MarshalAs(UnmanagedType.LPWStr)] string archivePath);

        /// <summary>
        /// The out parameters are imports, exports and tel, in that order.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string GetUserDataPath_Wrap([MarshalAs(UnmanagedType.LPWStr)] out string importsName, [MarshalAs(UnmanagedType.LPWStr)] out string exportsName, [MarshalAs(UnmanagedType.LPWStr)] out string telName);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint ContentManager_GetInstalledContentCount();

        /// <summary>
        /// This function has no I1 return attribute, so its bool return uses the default four-byte
        /// marshalling.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ContentManager_GetAllInstalledContentDesc(
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] ContentDescription[] descs,
            int arrSize);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern uint ContentManager_GetWorldDescFromPackage([In, MarshalAs(UnmanagedType.LPWStr)] string packagePath, [MarshalAs(UnmanagedType.LPWStr)] out string packageId);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ContentManager_RefreshInstalledContent();

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern uint ContentManager_HasDependents([In, MarshalAs(UnmanagedType.LPWStr)] string packageId, [MarshalAs(UnmanagedType.LPWStr)] out string dependentsNames);

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        public static extern void ContentManager_SetInstalledWorldFilesPath([In, MarshalAs(UnmanagedType.LPWStr)] string worldPath);

        /// <summary>
        /// The thumbnail comes back as a native buffer of size bytes, which Utility.TakeNativeBytes
        /// copies into a managed byte[] and frees.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ContentManager_LoadDefaultThumbnailForInstalledContent([In, MarshalAs(UnmanagedType.LPWStr)] string packageId, out int size);

        /// <summary>
        /// These functions return BSTRs. The marshaler copies each into a managed string and frees
        /// the native BSTR.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetBackupDir();

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetImportsDir();

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetExportsDir();

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetDBCacheDir();

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern IntPtr ContentManager_OpenArchiveFile([In, MarshalAs(UnmanagedType.LPWStr)] string filePath);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetArchiveName(IntPtr archiveHandle);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetArchiveLocalizedName(IntPtr hArchive, [In, MarshalAs(UnmanagedType.LPWStr)] string languageCode);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetArchiveDesc(IntPtr archiveHandle);


        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern IntPtr ContentManager_GetDefaultThumbnail(IntPtr archiveHandle, out int size);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ContentManager_VerifyEPExportModeFlags(IntPtr archiveHandle, out int pkgType, out int pkgIndex);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ContentManager_VerifyEPDependencies(IntPtr archiveHandle);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ContentManager_CloseArchiveFile(IntPtr archiveHandle);

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string ContentManager_GetWebManifest(IntPtr archiveHandle);

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern uint ContentManager_GetArchiveContentType(IntPtr archiveHandle);

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern uint ContentManager_GetArchiveContentSubType(IntPtr archiveHandle);

        [DllImport("TSLHost.dll", CallingConvention=CallingConvention.Cdecl)]
        private static extern uint ContentManager_GetDBPPHeaderRecordSize();

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ContentManager_IsPackageInstalled([MarshalAs(UnmanagedType.LPWStr), In] string packageId);
        #endregion

        #region Private members
        private static readonly ContentManager sInstance = new ContentManager();
        private Sims3LauncherForm mMainForm = null;
        private bool mbInstalledItemsLoaded = false;
        private bool mbInitialized = false;
        private bool mbNeedsRefreshing = false;
        private string mExportsFolder = null;
        private string mImportsFolder = null;
        private string mBackupsFolder = null;
        private string mDBCacheFolder = null;
        private string mUploadedFolder = null;
        private string mVideoFolder = null;
        private string mScreenShotsFolder = null;
        private List<InstalledItem> mInstalledItems = new List<InstalledItem>();
        private List<UploadItem> mUploadItems = new List<UploadItem>();
        private List<DownloadItem> mDownloadItems = new List<DownloadItem>();
        private DownloadManager mDownloadManager = DownloadManager.Instance;
        private List<DownloadItem> mCurrentDownloadsList = new List<DownloadItem>();
        private MediaManager mMediaManager = MediaManager.Instance;

        private BackgroundWorker mWorkerThread_Uploads = null;
        private BackgroundWorker mWorkerThread_Downloads = null;
        private BackgroundWorker mWorkerThread_InstalledContent = null;

        private WatcherEventsProcessor mWatcherHandler = null;
        

        #endregion
        #region External methods

        /// <summary>
        /// The single instance of the content manager
        /// </summary>
        internal static ContentManager Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// Initialize Content Manager
        /// </summary>
        /// <returns>true on success, false on failure</returns>
        public bool Init(Sims3LauncherForm mainForm)
        {
            if (!mbInitialized)
            {
                mMainForm = mainForm;
                mWatcherHandler = new WatcherEventsProcessor();

                mWorkerThread_Uploads = new BackgroundWorker();
                mWorkerThread_Uploads.WorkerSupportsCancellation = true;
                mWorkerThread_Uploads.DoWork += new DoWorkEventHandler(UploadsWorker);
                mWorkerThread_Uploads.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UploadsWorker_RunWorkerCompleted);

                mWorkerThread_Downloads = new BackgroundWorker();
                mWorkerThread_Downloads.WorkerSupportsCancellation = true;
                mWorkerThread_Downloads.DoWork += new DoWorkEventHandler(DownloadsWorker);
                mWorkerThread_Downloads.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DownloadsWorker_RunWorkerCompleted);

                mWorkerThread_InstalledContent = new BackgroundWorker();
                mWorkerThread_InstalledContent.WorkerSupportsCancellation = true;
                mWorkerThread_InstalledContent.DoWork += new DoWorkEventHandler(InstalledContentWorker);
                mWorkerThread_InstalledContent.RunWorkerCompleted += new RunWorkerCompletedEventHandler(InstalledContentWorker_RunWorkerCompleted);

                mDownloadManager.OnTransferUpdate += new DownloadManager.TransferUpdateHandler(TransferUpdateCallback);

                // The initialized flag is set before the native init call. A later Init call
                // therefore returns true without retrying, even if ContentManager_Init failed.
                mbInitialized = true;

                bool bRes = ContentManager_Init();
                // Folders are created first because every check and watcher below returns early
                // when its folder does not exist.
                CreateFolders();

                // The "new" checks look only at top-level files, for the new-content indicator.
                // The "any" checks that follow also cover subfolders.
                CheckForNewUploads();
                CheckForNewMedia();
                CheckForNewDownloads();

                CheckForAnyUploads();
                CheckForAnyMedia();
                CheckForAnyDownloads();
                CheckForAnyInstalls();

                InitUploadsWatcher();
                InitVideoWatcher();
                InitScreenShotsWatcher();
                InitDownloadsWatcher();
                // This returns the native init result after the scans and watchers have already
                // been set up, whatever that result is.
                return bRes;
            }

            // Repeated Init calls are no-ops and report success.
            return true;
        }

        public void ShutdownWatcherEventProcessor()
        {
            if (null != mWatcherHandler)
            {
                mWatcherHandler.Shutdown();
            }

        }

        /// <summary>
        /// Checks to see if a package id is installed in the Sims 3
        /// </summary>
        /// <param name="packageId">package id for content in question</param>
        /// <returns>true if installed, false otherwise</returns>
        public bool IsPackageIdInstalled(string packageId)
        {
            if (string.IsNullOrEmpty(packageId))
            {
                return false;
            }

            bool bIsInstalled = false;
            // Until the installed-content worker has filled the list, each query goes to the
            // native library. Afterwards the cached list answers, which only reflects the last
            // scan.
            if (!mbInstalledItemsLoaded)
            {
                // This path does not take the list lock, since the cached list is not consulted.
                return ContentManager_IsPackageInstalled(packageId);
            }
            else
            {
                lock (mInstalledItems)
                {
                    foreach (InstalledItem item in mInstalledItems)
                    {
                        // The comparison is exact and case-sensitive against each cached package
                        // id.
                        if (0 == packageId.CompareTo(item.PackageId))
                        {
                            bIsInstalled = true;
                            break;
                        }
                    }
                }
            }

            return bIsInstalled;
        }

        /// <summary>
        /// Removes the Sims3Pack file with the package id found in the list of installed items.
        /// </summary>
        /// <param name="packageId"></param>
        public void RemovePackageFromInstalledItems(string packageId)
        {
            lock (mInstalledItems)
            {
                mInstalledItems.RemoveAll(delegate(InstalledItem match) { return (string.Compare(match.PackageId, packageId) == 0); });
            }
        }
                
        /// <summary>
        /// Checks to see if all packages contained in given downloaded Sims3 file are installed
        /// </summary>
        /// <param name="fileName">full path to the downloaded Sims3 file in question</param>
        /// <returns>true if installed, false otherwise</returns>
        public bool IsSims3PackInstalled(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return false;
            }

            Sims3Pack sims3Pack = new Sims3Pack();
            // A pack that cannot be opened is reported as not installed.
            if (!sims3Pack.Open(fileName, Sims3Pack.AccessMode.kReadAccess))
            {
                return false;
            }
            // The pack counts as installed only if every non-thumbnail entry is installed. A pack
            // holding only thumbnails, or no entries, reports true.
            bool bIsInstalled = true;   // assume it's installed since if ANY of the files doesn't exist, then content isn't installed
            // For each package id in the pack (thumbnails excluded), check to see if it is installed
            foreach (Sims3Pack.FileEntry entry in sims3Pack.FileEntries)
            {
                if (entry.IsThumbnail)
                {
                    continue;
                }
                if (!IsPackageIdInstalled(entry.PackageId))
                {
                    bIsInstalled = false;
                    break;
                }
            }

            // Close runs on both outcomes because the loop exits with break rather than return.
            sims3Pack.Close();
            return bIsInstalled;
        }

        /// <summary>
        /// Helper function to load thumbnail from raw bytes into a resized image
        /// </summary>
        /// <param name="imgData">The raw bytes that make up the thumbnail</param>
        /// <returns>Resized thumbnail image</returns>
        public static Image GenerateResizedThumbnail(byte[] imgData, int imageWidth, int imageHeight)
        {
            // The source bitmap is disposed once the thumbnail has been made. The returned image
            // is a separate object that the caller owns.
            Image bitmap = new Bitmap(new MemoryStream(imgData));
            Image resizedThumbnail = bitmap.GetThumbnailImage(imageWidth, imageHeight, null, IntPtr.Zero);
            bitmap.Dispose();
            return resizedThumbnail;
        }

        /// <summary>
        /// Start loading the list of downloadable Sims 3 packs
        /// </summary>
        public void StartDownloadsListUpdate()
        {
            mWorkerThread_Downloads.RunWorkerAsync();
        }

        /// <summary>
        /// Cancel the currently loading list of Downloadable Sims 3 packs if possible.
        /// </summary>
        public void CancelDownloadsListUpdate()
        {
            mWorkerThread_Downloads.CancelAsync();
        }

        /// <summary>
        /// Start loading the list of exportable Sims 3 packs
        /// </summary>
        public void StartUploadsListUpdate()
        {
            mWorkerThread_Uploads.RunWorkerAsync();
        }

        /// <summary>
        /// Cancel the currently loading list of exportable Sims 3 packs if possible.
        /// </summary>
        public void CancelUploadsListUpdate()
        {
            mWorkerThread_Uploads.CancelAsync();
        }

        /// <summary>
        /// Start loading the list of installed Sims 3 packs
        /// </summary>
        public void StartInstalledListUpdate()
        {
            mWorkerThread_InstalledContent.RunWorkerAsync();
        }

        /// <summary>
        /// Cancel the currently loading list of installed Sims 3 packs.
        /// </summary>
        public void CancelInstalledListUpdate()
        {
            mWorkerThread_InstalledContent.CancelAsync();
        }

        /// <summary>
        /// Refresh the list of Installed Content
        /// </summary>
        public void RefreshInstalledContent()
        {
            // The native side refreshes first, so the count queried by CheckForAnyInstalls sees
            // the new state.
            ContentManager_RefreshInstalledContent();
            CheckForAnyInstalls();
            // Clearing the flag makes IsPackageIdInstalled query the native library until the
            // worker reloads the cached list.
            mbInstalledItemsLoaded = false; // flag that we've gotta reload the list
        }

        /// <summary>
        /// Check if a package has dependents
        /// </summary>
        /// <param name="packageId">the id of the package to check</param>
        /// <param name="dependentsNames">the names of the dependent content</param>
        /// <returns>true if it does, false otherwise</returns>
        public bool HasDependents(string packageId, out string dependentsNames)
        {
            // Any non-zero native result counts as having dependents.
            return 0 != ContentManager_HasDependents(packageId, out dependentsNames);
        }
        
        /// <summary>
        /// Open the Sims3Pack file
        /// </summary>
        /// <param name="archivePath">the full path to the Sims3Pack file</param>
        /// <returns>valid archive handle if opened, IntPtr.Zero otherwise (standard c++ rules regarding handles and pointers)</returns>
        public IntPtr OpenArchiveFile(string archivePath)
        {
            return ContentManager_OpenArchiveFile(archivePath);
        }

        /// <summary>
        /// Load thumbnail from the Sim 3 Pack
        /// </summary>
        /// <param name="archiveHandle"></param>
        public byte[] LoadThumbnail(IntPtr archiveHandle)
        {
            int size;
            return Utility.TakeNativeBytes(ContentManager_GetDefaultThumbnail(archiveHandle, out size), size);
        }

        /// <summary>
        /// Close the Sims3Pack file
        /// </summary>
        /// <param name="archiveHandle">the valid archive handle aquired via OpenArchiveFile()</param>
        public void CloseArchiveFile(IntPtr archiveHandle)
        {
            // call into our dll
            ContentManager_CloseArchiveFile(archiveHandle);
        }

        /// <summary>
        /// Retrieve the content name (English) for the archive (if available there)
        /// </summary>
        /// <param name="archiveHandle"></param>
        /// <returns></returns>
        public string GetArchiveContentName(IntPtr archiveHandle)
        {
            return ContentManager_GetArchiveName(archiveHandle);
        }

        /// <summary>
        /// Retrieve the content name for the active user language for the archive (if available there)
        /// </summary>
        /// <param name="hArchive"></param>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public string GetArchiveLocalizedName(IntPtr hArchive, string languageCode)
        {
            return ContentManager_GetArchiveLocalizedName(hArchive, languageCode);
        }

        /// <summary>
        /// Retrieve the content description (English) from the archive (if available there)
        /// </summary>
        /// <param name="archiveHandle"></param>
        /// <returns></returns>
        public string GetArchiveContentDescription(IntPtr archiveHandle)
        {
            return ContentManager_GetArchiveDesc(archiveHandle);
        }
        
        /// <summary>
        /// Retrive the manifest (XML) from the archive - if available
        /// </summary>
        /// <param name="archiveHandle"></param>
        /// <returns></returns>
        public string GetArchiveManifest(IntPtr archiveHandle)
        {
            return ContentManager_GetWebManifest(archiveHandle);
        }

        /// <summary>
        /// Retrieve the primary content type (ex. kLot, kWorld, kHousePreset) from the archive
        /// </summary>
        /// <param name="archiveHandle"></param>
        /// <returns></returns>
        public ContentType GetArchiveContentType(IntPtr archiveHandle)
        {
            // The native uint is cast straight to ContentType with no range check.
            return (ContentType)(ContentManager_GetArchiveContentType(archiveHandle));
        }

        /// <summary>
        /// Retrieve the sub type (the second part of the full content type. Each content type has lower 16 bits for second part) from the archive
        /// </summary>
        /// <param name="archiveHandle"></param>
        /// <returns></returns>
        public uint GetArchiveContentSubType(IntPtr archiveHandle)
        {
            return ContentManager_GetArchiveContentSubType(archiveHandle);
        }

        /// <summary>
        /// Create an archive file (Sims3Pack) from a Sims 3 package file (xxxxx.package)
        /// </summary>
        /// <param name="pkgPath">The full path to Sims 3 package file</param>
        /// <param name="archivePath">The full file path to the archive file (Sims3Pack)</param>
        /// <returns>true on success, false otherwise</returns>
        public bool CreateArchiveFromPackage(string pkgPath, string archivePath)
        {
            return ContentManager_CreateArchiveFromPackage(pkgPath, archivePath);
        }

        /// <summary>
        /// Check to see if the all the EP flags specified by this content during export are installed
        /// </summary>
        /// <param name="archiveHandle"></param>
        /// <param name="pkgIndex"></param>
        /// <returns></returns>
        public bool VerifyEPExportModeFlags(IntPtr archiveHandle, out PackageType pkgType, out int pkgIndex)
        {
            // pkgType defaults to kUnknown and goes through an int because the native side writes
            // a plain int. That int is then cast back to the enum, even if the value is not a
            // defined member.
            pkgType = PackageType.kUnknown;
            int res = (int) pkgType;
            bool result = ContentManager_VerifyEPExportModeFlags(archiveHandle, out res, out pkgIndex);
            pkgType = (PackageType)res;
            return result;
        }

        /// <summary>
        /// Check to see if the all the EP dependencies for this content are installed
        /// </summary>
        /// <param name="archive"></param>
        /// <returns></returns>
        public bool VerifyEPDependencies(IntPtr archive)
        {
            return ContentManager_VerifyEPDependencies(archive);
        }

        /// <summary>
        /// Removes the item from the list of currently running downloads
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool DeleteCurrentDownloadItem(DownloadItem item)
        {
            // The progress handler is detached only when the item was actually in the list. This
            // avoids a second unsubscribe for items already removed.
            bool bRemoved = false;
            lock (mCurrentDownloadsList)
            {
                bRemoved = mCurrentDownloadsList.Remove(item);
            }
            if (bRemoved)
            {
                item.OnProgressChange -= OnDownloadTransferProgress;
                return true;
            }

            return false;
        }      

        /// <summary>
        /// Moves the uploaded file to the uploaded folder, deletes it if flagged so, or moves a media item to its converted folder.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool MoveSuccessfullyUploadedItem(UploadItem item)
        {
            if (item == null)
            {
                Log.LogMessage("Cannot move a null item");
                return false;
            }

            try
            {
                // Media items are not moved into the Uploaded folder. MediaManager relocates them
                // to its converted folder instead.
                if (item is MediaItem)
                {
                    MediaItem mediaItem = (item as MediaItem);
                    MediaManager.MoveMediaItemToConvertedFolder(mediaItem);
                    return true;
                }
                else
                {
                    // Content flagged for deletion is removed rather than archived, so it never
                    // reaches the Uploaded folder.
                    if (item.IsDeleteAfterUpload)
                    {
                        File.Delete(item.FilePath);
                        return true;
                    }

                    // The Uploaded folder sits inside the exports tree. The uploads watcher, which
                    // includes subfolders, therefore sees the moved file. AddUploadItem then marks
                    // it kUploaded.
                    string destination = Path.Combine(UploadedFolder, item.FileName);
                    if (!Utility.MoveFile(item.FilePath, destination, false))
                    {
                        Log.LogMessage("Failed to move installed file {0} to {1}", item.FilePath, destination);
                        return false;

                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("Error moving uploaded item", e);
                return false;
            }
        }

        /// <summary>
        /// Convert a media item for upload and load the manifest of the resulting pack.
        /// </summary>
        /// <param name="mediaItem"></param>
        /// <returns></returns>
        public bool ConvertMediaItem(MediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                return false;
            }

            // The state is set before conversion so the UI shows processing while it runs. Either
            // failure leaves the item in kMediaProcessingFailed.
            mediaItem.XferState = TransferState.kProcessingMedia;
            string errorStr = string.Empty;
            if (!mMediaManager.ConvertMediaForUpload(mediaItem, ref errorStr))
            {
                mediaItem.XferState = TransferState.kMediaProcessingFailed;
                mediaItem.StatusText = errorStr;
                return false;
            }
            if (!LoadMediaItemManifest(mediaItem))
            {
                Log.LogMessage("Failed to load data from archive: {0}", mediaItem.Sims3PacPath);
                mediaItem.XferState = TransferState.kMediaProcessingFailed;
                return false;
            }
            return true;
        }
        #endregion


        #region Public properties

        /// <summary>
        /// Retrieves the path to the exports directory where the sims3pack files are stored.
        /// </summary>
        public string ExportsFolder
        {
            get
            {
                // Each folder path is asked of the native library once and then cached. A null
                // result is asked for again on the next access.
                if (null == mExportsFolder)
                {
                    mExportsFolder = ContentManager_GetExportsDir();
                }
                return mExportsFolder;
            }
        }

        /// <summary>
        /// Retrieves the path to the imports directory where the sims3pack files are stored.
        /// </summary>
        public string ImportsFolder
        {
            get
            {
                if (null == mImportsFolder)
                {
                    mImportsFolder = ContentManager_GetImportsDir();
                }
                return mImportsFolder;
            }
        }

        /// <summary>
        /// Path to the backups folder
        /// </summary>
        public string BackupsFolder
        {
            get
            {
                if (null == mBackupsFolder)
                {
                    mBackupsFolder = ContentManager_GetBackupDir();
                }

                return mBackupsFolder;
            }
        }

        /// <summary>
        /// Path to the DB cache folder
        /// </summary>
        public string DBCacheFolder
        {
            get
            {
                if (null == mDBCacheFolder)
                {
                    mDBCacheFolder = ContentManager_GetDBCacheDir();
                }

                return mDBCacheFolder;
            }
        }

        /// <summary>
        /// Retrieves the path to the video directory.
        /// Any avi files inside the video folder will be converted into sim3pack's during the upload process.
        /// </summary>
        public string VideoFolder
        {
            get
            {
                if (null == mVideoFolder)
                {
                    mVideoFolder = mMediaManager.VideoFolder;
                }
                return mVideoFolder;
            }
        }

        /// <summary>
        /// Returns the path to the Screenshots folder.
        /// </summary>
        public string ScreenShotsFolder
        {
            get
            {
                if (null == mScreenShotsFolder)
                {
                    mScreenShotsFolder = mMediaManager.ScreenshotsFolder;
                }
                return mScreenShotsFolder;
            }
        }

        /// <summary>
        /// This is the expected size in bytes for each installed content item's header in the DBPF archive
        /// </summary>
        public uint DBPPHeaderRecordSize
        {
            get
            {
                // This is not cached; each read calls into the native library.
                return ContentManager_GetDBPPHeaderRecordSize();
            }
        }

        /// <summary>
        /// Returns the package extension associated with installed content.
        /// </summary>
        public string PackageExtension
        {
            get { return kContentPackageFileExt; }
        }

        /// <summary>
        /// Returns the extension for content packs (content stored for sharing purposes)
        /// </summary>
        public string Sims3PackExtension
        {
            get { return kSims3PackExtension; }
        }

        /// <summary>
        /// Whether the list of content needs refreshing or not (flags whether content has changed, ie. new content found)
        /// </summary>
        public bool NeedsRefreshing
        {
            get { return mbNeedsRefreshing; }
            set { mbNeedsRefreshing = value; }
        }

        /// <summary>
        /// Path to the Uploaded folder where all uploaded published results are saved to.
        /// </summary>
        public string UploadedFolder
        {
            get
            {
                if (null == mUploadedFolder)
                {
                    // The folder name comes from config with "Uploaded" as the default. It is
                    // cached after the first read, so config changes made later are ignored.
                    mUploadedFolder = Path.Combine(ExportsFolder, Config.GetEntry(Constants.kGroupName, kUploadedFolderEntry, kDefUploadedFolder));
                }
                return mUploadedFolder;
            }
        }

        #region Public item collections
        
        public ReadOnlyCollection<DownloadItem> DownloadItems 
        { 
            // These are read-only views over the live lists, not snapshots. Background workers and
            // watcher threads can change them while they are being enumerated.
            get { return mDownloadItems.AsReadOnly(); } 
        }

        public ReadOnlyCollection<UploadItem> UploadItems 
        {
            get { return mUploadItems.AsReadOnly(); } 
        }

        public ReadOnlyCollection<InstalledItem> InstalledItems
        {
            get { return mInstalledItems.AsReadOnly(); } 
        }

        public ReadOnlyCollection<DownloadItem> CurrentDownloadItems
        {
            get { return mCurrentDownloadsList.AsReadOnly(); } 
        }

        #endregion

        #region Worker thread states

        /// <summary>
        /// Flags whether the downloads list is currently busy updating
        /// </summary>
        public bool DownloadScanInProgress
        {
            get { return mWorkerThread_Downloads.IsBusy; }
        }

        /// <summary>
        /// Flags whether the uploads list is currently busy updating
        /// </summary>
        public bool UploadScanInProgress
        {
            get { return mWorkerThread_Uploads.IsBusy; }
        }

        /// <summary>
        /// Flags whether the installed list is currently busy updating
        /// </summary>
        public bool ContentScanInProgress
        {
            get { return mWorkerThread_InstalledContent.IsBusy; }
        }

        #endregion

        #endregion

        #region Private methods
        private ContentManager()
        {
        }

        /// <summary>
        /// The finalizer runs Shutdown, which waits on the workers and shuts down the native
        /// library. The eager singleton means this happens only at process teardown.
        /// </summary>
        ~ContentManager()
        {
            Shutdown();
        }

        /// <summary>
        /// Worker thread function for building list of content from the Exports folder and its sub-folders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadsWorker(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            DirectoryInfo dirInfo = new DirectoryInfo(ExportsFolder);
            // The scan includes subfolders, so packs already in the Uploaded folder are listed
            // too, with the kUploaded state.
            List<FileInfo> files = new List<FileInfo>(dirInfo.GetFiles(kArchiveFileScanMask, SearchOption.AllDirectories));
            files.AddRange(ScanForMedia());

            // Sorting puts the newest packs and media first, and adds them to the list in that
            // order.
            files.Sort(FileCompare);
            foreach (FileInfo info in files)
            {
                // On cancel, items already added stay in the list. Only the rest are skipped.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break; // exit loop
                }
                if (MediaManager.IsMediaItem(info))
                {
                    AddUploadItem(MediaManager.GetMediaItem(info));
                }
                else
                {
                    AddUploadItem(info.FullName);                
                }                
            }
        }

        private int FileCompare(FileInfo f1, FileInfo f2)
        {
            // A null entry is logged and treated as equal, so one bad entry does not abort the
            // sort.
            if(f1 == null || f2 == null){
                Log.LogMessage("Empty file parameter in FileCompare!");
                return 0;
            }

            // This sorts newest first. f2 is compared to f1, so later times come earlier. Creation
            // time decides the order, then last access time, then last write time. All three are
            // computed up front, but only the first non-zero one is returned.
            int first = f2.CreationTime.CompareTo(f1.CreationTime);            
            int second = f2.LastAccessTime.CompareTo(f1.LastAccessTime);
            int third = f2.LastWriteTime.CompareTo(f1.LastWriteTime);
            if(first != 0){
                return first;
            }
            if(second != 0){
                return second;
            }
            return third;
        }

        private bool LoadMediaItemManifest(MediaItem item)
        {           
            // A pack path that is missing or unset is a failure, and no archive is opened for it.
            if(item == null || string.IsNullOrEmpty(item.Sims3PacPath) || !File.Exists(item.Sims3PacPath)) 
            {
                return false;
            }

            IntPtr archiveHandle = OpenArchiveFile(item.Sims3PacPath);
            if (IntPtr.Zero != archiveHandle)
            {
                item.Manifest = GetArchiveManifest(archiveHandle);
                // The handle is closed right after the manifest is read. A zero handle means the
                // open failed, so there is nothing to close.
                CloseArchiveFile(archiveHandle);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Loads data from the given archive. Even if it fails, the item object gets filled with whatever data it can
        /// </summary>
        /// <param name="file"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool LoadDataFromArchive(FileInfo file, TransferItemBase item)
        {
            if (item == null || file == null ||!file.Exists)
            {
                return false;
            }
            
            // The path and size are set before the open attempt, so they are filled in even when
            // the archive cannot be read.
            item.FilePath = file.FullName;
            item.FileSize = file.Length;

            IntPtr archiveHandle = OpenArchiveFile(item.FilePath);
            if (IntPtr.Zero != archiveHandle)
            {                
                string enContentName = GetArchiveContentName(archiveHandle);
                string localizedContentName = GetArchiveLocalizedName(archiveHandle, AppManager.CurrentUICulture.Name);
                // The name for the current UI culture is preferred. When that is empty or null,
                // the English name is used.
                item.ContentName = string.IsNullOrEmpty(localizedContentName) ? enContentName : localizedContentName;                
                item.Manifest = GetArchiveManifest(archiveHandle);
                item.Type = GetArchiveContentType(archiveHandle);
                item.SubType = GetArchiveContentSubType(archiveHandle);
                // The missing-package outputs are stored whether or not the check passed. kUnknown
                // and 0 are what the wrapper leaves when nothing is written.
                int missingPkgIndex = 0;
                PackageType missingPkgType;
                item.EPExportModeCheckPassed = VerifyEPExportModeFlags(archiveHandle, out missingPkgType, out missingPkgIndex);
                item.MissingPkgType = missingPkgType;
                item.MissingPkgIndex = missingPkgIndex;
                item.EPDependencyCheckPassed = VerifyEPDependencies(archiveHandle);
                CloseArchiveFile(archiveHandle);
                return true;
            }
            // An unreadable archive still gets a display name, taken from its file name without
            // the extension.
            item.ContentName = Path.GetFileNameWithoutExtension(item.FilePath);
            return false;
        }

        private void UploadsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (OnUploadItemsScanCompleted != null)
            {
                OnUploadItemsScanCompleted(this);
            }            
        }

        /// <summary>
        /// Worker thread function for building list of content from the Downloads folder and its sub-folders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadsWorker(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // A missing imports folder ends the scan quietly, and the completion event still
            // fires.
            if (!Directory.Exists(ImportsFolder))
            {
                return;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(ImportsFolder);
            // Only .Sims3Pack files are scanned, in all subfolders, unlike the imports watcher,
            // which sees only the top level.
            List<FileInfo> files = new List<FileInfo>(dirInfo.GetFiles(kArchiveFileScanMask, SearchOption.AllDirectories));

            // sort it by creation time - latest creations first
            files.Sort(FileCompare);

            foreach (FileInfo info in files)
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break; // exit loop
                }
                // Items start ready to install and become kInstalled only when every package in
                // the pack is already installed.
                TransferState state = TransferState.kReadyToInstall;

                if (IsSims3PackInstalled(info.FullName))
                {
                    state = TransferState.kInstalled;
                }
                DownloadItem item = new DownloadItem(state);
                // The result is ignored, so unreadable archives are still listed under their file
                // name.
                LoadDataFromArchive(info, item);
                bool bAdded = false;
                lock (mDownloadItems)
                {                    
                    // Duplicates are decided by DownloadItem's own equality. The check and the add
                    // happen under one lock, and the event fires outside it.
                    if (!mDownloadItems.Contains(item))
                    {
                        mDownloadItems.Add(item);
                        bAdded = true;
                    }
                }
                if (bAdded && OnDownloadItemUpdate != null)
                {
                    // Scanned items report kAddedFromWatcher, while watcher-driven adds report
                    // kAdded.
                    OnDownloadItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kAddedFromWatcher));
                }
            }
        }

        private void DownloadsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (OnDownloadItemsScanCompleted != null)
            {
                OnDownloadItemsScanCompleted(this);
            }
        }

        /// <summary>
        /// Worker thread function for building list of content that is already installed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstalledContentWorker(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // A null worker means the method was called directly. It then runs without any
            // cancellation checks.
            if (null != worker && worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            // clear existing list first
            lock (mInstalledItems)
            {
                // The list is cleared before the native query, so listeners see the cleared event
                // and then one added event per item. Until the scan completes, queries go to the
                // native library.
                mInstalledItems.Clear();
                mbInstalledItemsLoaded = false;
            }
            if (null != OnInstalledItemsClearedEvent)
            {
                OnInstalledItemsClearedEvent(this, EventArgs.Empty);
            }
            try
            {
                uint count = ContentManager_GetInstalledContentCount();
                // With zero installed items no array is made. The loaded flag is still set, so
                // later queries use the empty cached list.
                if (count > 0)
                {
                    // create array to receive package ids
                    ContentDescription[] descs = new ContentDescription[count];
                    // A failed native fill returns early without setting the loaded flag. Queries
                    // then keep going to the native library.
                    if (!ContentManager_GetAllInstalledContentDesc(descs, (int)count))
                    {
                        Log.LogMessage("Failed to get Installed Content from Content Manager");
                        return;
                    }

                    for (uint index = 0; index < count; index++)
                    {
                        if (worker != null && worker.CancellationPending)
                        {
                            e.Cancel = true;
                            // Breaking on cancel leaves the loaded flag below unset, so a partial
                            // list never becomes the cached answer.
                            break; // exit loop
                        }

                        // One bad entry is logged and skipped; the remaining entries are still
                        // processed.
                        try
                        {
                            string packageId = descs[index].mPackageId;
                            string contentTitle = descs[index].mContentTitle;
                            bool enabled = descs[index].mbContentEnabled;
                            uint contentType = descs[index].mContentType;
                            uint contentSubType = descs[index].mContentSubType;
                            InstalledItem item = new InstalledItem(contentTitle, packageId, enabled);
                            item.Type = (ContentType)contentType;
                            item.SubType = contentSubType;
                            bool bAdded = false;
                            lock (mInstalledItems)
                            {
                                if (!mInstalledItems.Contains(item))
                                {
                                    mInstalledItems.Add(item);
                                    bAdded = true;
                                }
                            }
                            if (bAdded)
                            {
                                // The any-content callback fires for every added item, not once
                                // per scan.
                                CallAsyncAnyContentFound(DataType.kInstalled);
                                if (OnInstalledItemUpdate != null)
                                {
                                    OnInstalledItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kAdded));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.LogMessage("Error getting installed item", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Error getting installed item", ex);
                return;
            }
            // This is reached after a normal finish or a cancel; only a finished scan sets the
            // flag. A caught exception and the early returns leave the flag unset.
            mbInstalledItemsLoaded = !e.Cancel; // Installed worker thread is done - flag it
        }

        private void InstalledContentWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (OnInstalledItemsScanCompleted != null)
            {
                OnInstalledItemsScanCompleted(this);
            }
        }


        private bool AddUploadItem(string filePath)
        {            
            try
            {
                FileInfo file = new FileInfo(filePath);
                // Videos and screenshots, as the media watchers report them on a rename, are
                // media items rather than archives.
                if (MediaManager.IsMediaItem(file))
                {
                    return AddUploadItem(MediaManager.GetMediaItem(file));
                }
                TransferState state = TransferState.kReadyToUpload;

                // The folder test ignores case, so a pack sitting directly in the Uploaded folder
                // is marked uploaded. Packs in its subfolders are not.
                if (0 == string.Compare(file.DirectoryName, UploadedFolder, true))
                {
                    state = TransferState.kUploaded;
                }

                UploadItem item = new UploadItem(state);
                // Archives that cannot be read are not added as upload items.
                if (!LoadDataFromArchive(file, item))
                {
                    return false;
                }

                return AddUploadItem(item);
            }
            catch (Exception e)
            {
                Log.LogMessage("Error adding upload item: " + filePath, e);
                return false;
            }
        }

        private bool AddUploadItem(UploadItem item)
        {
            if (item == null)
            {
                return false;
            }
            
            // Each added item gets a progress subscription, which DeleteUploadItem removes. The
            // list is changed under its lock, as the watcher and scan threads share it, and a file
            // both of them find is listed once.
            bool bAdded = false;
            lock (mUploadItems)
            {
                if (!mUploadItems.Contains(item))
                {
                    mUploadItems.Add(item);
                    bAdded = true;
                }
            }
            if (!bAdded)
            {
                return false;
            }
            item.OnProgressChange += OnUploadTransferProgress;
            if (OnUploadItemUpdate != null)
            {                
                OnUploadItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kAdded));
            }
            return true;
        }

        /// <summary>
        /// Variation on DeleteUploadItem that uses filepath match since we don't have an item instance available.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool DeleteUploadItem(string filePath)
        {
            // The path match ignores case. When nothing matches, item is null and Remove returns
            // false, so no event fires.
            UploadItem item;
            lock (mUploadItems)
            {
                item = mUploadItems.Find(delegate(UploadItem match) { return (0 == string.Compare(match.FilePath, filePath, true)); });
            }
            return DeleteUploadItem(item);
        }
        
        /// <summary>
        /// Delete given item from the list of upload items
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool DeleteUploadItem(UploadItem item)
        {
            bool bRemoved = false;
            lock (mUploadItems)
            {
                bRemoved = mUploadItems.Remove(item);
            }
            if (bRemoved)
            {
                item.OnProgressChange -= OnUploadTransferProgress;                
                if (OnUploadItemUpdate != null)
                {
                    OnUploadItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kRemoved));
                }
                return true;
            }

            return false;
        }
        
        private bool IsFilePathInList(List<DownloadItem> lst, string filePath)
        {
            if (null == lst)
            {
                return false;
            }

            lock(lst)
            {
                foreach (DownloadItem item in lst)
                {
                    // This match is case-sensitive, unlike the upload lookup.
                    if (0 == string.Compare(filePath, item.FilePath, false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool AddDownloadItem(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            TransferState state = TransferState.kReadyToInstall;

            // Packs that are still downloading, or already listed, are skipped. The false result
            // also suppresses the new-content notification in OnDownloadedFileCreated.
            if(IsFilePathInList(mCurrentDownloadsList, filePath))
            {
                return false;
            }

            if (IsFilePathInList(mDownloadItems, filePath))
            {
                return false;
            }

            if (IsSims3PackInstalled(filePath))
            {
                state = TransferState.kInstalled;
            }

            DownloadItem item = new DownloadItem(state);
            // The item is added even if its archive cannot be read, as in the scan.
            LoadDataFromArchive(file, item);
            
            item.OnProgressChange += OnDownloadTransferProgress;
            bool bAdded = false;
            lock (mDownloadItems)
            {
                if (!mDownloadItems.Contains(item))
                {
                    mDownloadItems.Add(item);
                    bAdded = true;
                }
            }
            if (bAdded && OnDownloadItemUpdate != null)
            {
                OnDownloadItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kAdded));
            }

            return true;
        }

        private bool DeleteDownloadItem(string filePath)
        {
            // This is a probe item carrying only the path. Whether Remove finds a listed item
            // depends on DownloadItem's equality. The event then reports the probe, not the
            // removed instance.
            DownloadItem item = new DownloadItem(TransferState.kReadyToInstall);
            item.FilePath = filePath;                       

            bool bRemoved = false;
            lock (mDownloadItems)
            {
                bRemoved = mDownloadItems.Remove(item);
            }
            if (bRemoved)
            {
                item.OnProgressChange -= OnDownloadTransferProgress;
                if (OnDownloadItemUpdate != null)
                {
                    OnDownloadItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kRemoved));
                }
                return true;
            }

            return bRemoved;
        }

        /// <summary>
        /// This wraps the native out parameters so callers can pass ref strings. It returns the
        /// native user data path.
        /// </summary>
        internal string GetUserDataPath(ref string exportsFolder, ref string importsFolder, ref string teleFileName)
        {
            return GetUserDataPath_Wrap(out importsFolder, out exportsFolder, out teleFileName);
        }

        public string GetInstalledWorldsPath()
        {
            // This and GetSavedGamesPath both combine the user data path with the same config
            // entry and default, so they always return the same folder.
            return Path.Combine(AppManager.Instance.GetUserDataPath(), Config.GetEntry(Constants.kGroupName, kInstalledWorldsSubDirKey, kDefInstalledWorldsFolder));
        }

        // Both methods point to the same folder
        public string GetSavedGamesPath()
        {
            return Path.Combine(AppManager.Instance.GetUserDataPath(), Config.GetEntry(Constants.kGroupName, kInstalledWorldsSubDirKey, kDefInstalledWorldsFolder));
        }

        /// <summary>
        /// Thumbnail is returned in full size and on failure, returns null
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns>bitmap of thumbnail (VERY LARGE)</returns>
        public byte[] LoadThumbnailForInstalledContent(string packageId)
        {
            // The bytes are full size. GenerateResizedThumbnail can be used to shrink them.
            int size;
            return Utility.TakeNativeBytes(ContentManager_LoadDefaultThumbnailForInstalledContent(packageId, out size), size);
        }
        
        /// <summary>
        /// Reaction function for transfers - downloads and uploads
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransferUpdateCallback(object sender, TransferEventArgs e)
        {
            if(e.EventType == TransferEventType.kError)
            {
                TransferItemBase item = e.Item;
                // Errors are surfaced only for downloads. An upload error is dropped here.
                if (item == null)
                {
                    return;
                }

                if (item.XferType == TransferType.kDownload && OnDownloadItemUpdate != null)
                {
                    item.XferState = TransferState.kTransferError;
                    // A download refused before it started has no row yet: it joins the current
                    // downloads, so its row shows the error and the panel's Delete removes it.
                    DownloadItem dlItem = item as DownloadItem;
                    bool bAdded = false;
                    lock (mCurrentDownloadsList)
                    {
                        if (!mCurrentDownloadsList.Contains(dlItem))
                        {
                            mCurrentDownloadsList.Add(dlItem);
                            bAdded = true;
                        }
                    }
                    if (bAdded)
                    {
                        OnDownloadItemUpdate(dlItem, new ItemUpdateEventArgs(UpdateEventType.kAdded));
                    }
                    OnDownloadItemUpdate(item, new ItemUpdateEventArgs(UpdateEventType.kUpdated));
                }
                return;
            }
            if (TransferEventType.kStarted == e.EventType)
            {
                if (TransferType.kDownload == e.Item.XferType)
                {
                    DownloadItem dlItem = e.Item as DownloadItem;
                    // Started downloads join the in-progress list. AddDownloadItem then ignores
                    // watcher events for their files until they complete. The watcher's check
                    // takes the same lock.
                    lock (mCurrentDownloadsList)
                    {
                        mCurrentDownloadsList.Add(dlItem);
                    }
                    if (OnDownloadItemUpdate != null)
                    {
                        OnDownloadItemUpdate(dlItem, new ItemUpdateEventArgs(UpdateEventType.kAdded));
                    }
                }
            }
            if (e.EventType == TransferEventType.kCompleted)
            {
                if (e.Item.XferType == TransferType.kDownload)
                {
                    DownloadItem dlItem = e.Item as DownloadItem;
                    // The item leaves the in-progress list before the archive is re-read. Its data
                    // now comes from the completed file.
                    lock (mCurrentDownloadsList)
                    {
                        mCurrentDownloadsList.Remove(dlItem);
                    }
                    LoadDataFromArchive(new FileInfo(dlItem.FilePath), dlItem);
                    // The thumbnail is requested from the loader with the item; this method does
                    // not wait for it.
                    ThumbnailLoader.Instance.RequestLoad(dlItem.FilePath, dlItem);
                    // replace into the new list
                    lock (mDownloadItems)
                    {
                        if (!mDownloadItems.Contains(dlItem))
                        {
                            mDownloadItems.Add(dlItem);
                        }
                        else
                        {
                            // When an equal item already exists, its slot is overwritten with the
                            // completed instance.
                            int index = mDownloadItems.IndexOf(dlItem);
                            mDownloadItems[index] = dlItem;
                        }
                    }
                    if (OnDownloadItemUpdate != null)
                    {
                        OnDownloadItemUpdate(dlItem, new ItemUpdateEventArgs(UpdateEventType.kUpdated));
                    }
                }
                // Upload completion is recognised by the item's state, not its transfer type.
                if (e.Item.XferState == TransferState.kUploaded)
                {
                    UploadItem ulItem = e.Item as UploadItem;
                    if (OnUploadItemUpdate != null)
                    {
                        OnUploadItemUpdate(ulItem, new ItemUpdateEventArgs(UpdateEventType.kUpdated));
                    }

                    // Moving a pack into the Uploaded folder raises watcher events. The old path
                    // is queued for deletion and the new path is added as kUploaded.
                    MoveSuccessfullyUploadedItem(ulItem);
                    
                }
            }
        }

        /// <summary>
        /// Create directory structure for initial use
        /// </summary>
        /// <returns></returns>
        private bool CreateFolders()
        {
            try
            {                
                // CreateDirectory does nothing for folders that already exist. A failure on any
                // folder stops the rest and is only logged.
                Directory.CreateDirectory(ExportsFolder);
                // Made now, not at the first upload: a watcher may miss a file moved into a
                // folder made just before the move, and the uploaded item would leave the list.
                Directory.CreateDirectory(UploadedFolder);
                Directory.CreateDirectory(VideoFolder);
                Directory.CreateDirectory(ScreenShotsFolder);
                Directory.CreateDirectory(ImportsFolder);
                return true;
            }
            catch (Exception e)
            {
                Log.LogMessage("Error creating directories: ", e);
                return false;
            }
        }

        #region Automatic detection of any / new import / export content

        private void CheckForNewUploads()
        {
            if (!Directory.Exists(ExportsFolder))
            {
                return;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(ExportsFolder);
            // Only the top level counts as "new", so packs in subfolders, including Uploaded, do
            // not raise the indicator.
            FileInfo[] files = dirInfo.GetFiles(kArchiveFileScanMask, SearchOption.TopDirectoryOnly);
            if (null != files && files.Length > 0)
            {
                CallAsyncNewContentFound(DataType.kUploads);
            }
        }

        private void CheckForAnyUploads()
        {
            if (!Directory.Exists(ExportsFolder))
            {
                return;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(ExportsFolder);
            FileInfo[] files = dirInfo.GetFiles(kArchiveFileScanMask, SearchOption.AllDirectories);
            if (null != files && files.Length > 0)
            {
                CallAsyncAnyContentFound(DataType.kUploads);
            }
        }

        private void CheckForNewDownloads()
        {
            if (!Directory.Exists(ImportsFolder))
            {
                return;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(ImportsFolder);
            FileInfo[] files = dirInfo.GetFiles(kArchiveFileScanMask, SearchOption.TopDirectoryOnly);
            // One uninstalled pack is enough to raise the new indicator. The loop stops at the
            // first one.
            foreach (FileInfo file in files)
            {
                // If we have files in the downloads folder that are not currently installed, show New
                if (!IsSims3PackInstalled(file.FullName))
                {
                    CallAsyncNewContentFound(DataType.kDownloads);
                    break;
                }
            }
        }

        private void CheckForAnyDownloads()
        {
            if (!Directory.Exists(ImportsFolder))
            {
                return;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(ImportsFolder);
            // Unlike the uploads check, "any downloads" looks only at the top level, matching the
            // imports watcher.
            FileInfo[] files = dirInfo.GetFiles(kArchiveFileScanMask, SearchOption.TopDirectoryOnly);
            if (null != files && files.Length > 0)
            {
                CallAsyncAnyContentFound(DataType.kDownloads);
            }
        }

        private void CheckForAnyInstalls()
        {
            // Native installed content is checked first. Only when there is none does the scan
            // look for .world files in the installed worlds folder.
            uint count = ContentManager_GetInstalledContentCount();

            if (count > 0)
            {
                CallAsyncAnyContentFound(DataType.kInstalled);
                return;
            }

            string installedWorldsFolder = GetInstalledWorldsPath();
            if (!String.IsNullOrEmpty(installedWorldsFolder) && Directory.Exists(installedWorldsFolder))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(installedWorldsFolder);
                FileInfo[] files = dirInfo.GetFiles(kWorldFileScanMask, SearchOption.TopDirectoryOnly);

                if (files.Length > 0)
                {
                    CallAsyncAnyContentFound(DataType.kInstalled);
                }
            }
        }

        private void CheckForNewMedia()
        {
            DirectoryInfo dirInfo = null;
            if (Directory.Exists(VideoFolder))
            {
                dirInfo = new DirectoryInfo(VideoFolder);
                if (dirInfo.Exists)
                {
                    FileInfo[] files = dirInfo.GetFiles(kAviFilter, SearchOption.TopDirectoryOnly);
                    if (null != files && files.Length > 0)
                    {
                        CallAsyncNewContentFound(DataType.kMedia);
                    }
                }
            }

            if (Directory.Exists(ScreenShotsFolder))
            {
                dirInfo = new DirectoryInfo(ScreenShotsFolder);
                if (dirInfo.Exists)
                {
                    FileInfo[] files = dirInfo.GetFiles(kScreenshotFilter, SearchOption.TopDirectoryOnly);
                    foreach (FileInfo file in files)
                    {
                        // The screenshot filter is *.*, so each file is checked by MediaManager.
                        // The callback fires once per matching file.
                        if (MediaManager.IsScreenShot(file.FullName))
                        {
                            CallAsyncNewContentFound(DataType.kMedia);
                        }
                    }
                }
            }
        }

        private void CheckForAnyMedia()
        {
            DirectoryInfo dirInfo = null;
            if (Directory.Exists(VideoFolder))
            {
                dirInfo = new DirectoryInfo(VideoFolder);
                if (dirInfo.Exists)
                {
                    FileInfo[] files = dirInfo.GetFiles(kAviFilter, SearchOption.AllDirectories);
                    if (null != files && files.Length > 0)
                    {
                        CallAsyncAnyContentFound(DataType.kMedia);
                    }
                }
            }

            if (Directory.Exists(ScreenShotsFolder))
            {
                dirInfo = new DirectoryInfo(ScreenShotsFolder);
                if (dirInfo.Exists)
                {
                    FileInfo[] files = dirInfo.GetFiles(kScreenshotFilter, SearchOption.AllDirectories);
                    foreach (FileInfo file in files)
                    {
                        if (MediaManager.IsScreenShot(file.FullName))
                        {
                            CallAsyncAnyContentFound(DataType.kMedia);
                        }
                    }
                }
            }
        }

        private FileInfo[] ScanForMedia()
        {
            List<FileInfo> mediaFiles = new List<FileInfo>();
            DirectoryInfo info = new DirectoryInfo(VideoFolder);
            if (info.Exists)
            {
                mediaFiles.AddRange(info.GetFiles(kAviFilter, SearchOption.AllDirectories));
            }
            // The screenshot folder is scanned in all subfolders, and only files that MediaManager
            // accepts as screenshots are kept.
            info = new DirectoryInfo(ScreenShotsFolder);
            if (info.Exists)
            {
                FileInfo[] files = info.GetFiles(kScreenshotFilter, SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    if (MediaManager.IsScreenShot(file.FullName))
                    {
                        mediaFiles.Add(file);
                    }
                }
            }
            return mediaFiles.ToArray();
        }
        #endregion

        #region FileWatcher initialization methods for the various content folders

        private void InitUploadsWatcher()
        {
            if (!Directory.Exists(ExportsFolder))
            {
                return;
            }

            // The watcher is held only by its event subscriptions and by no field. It stays active
            // while raising events is enabled.
            FileWatcher watcher = new FileWatcher();
            watcher.Filter = "*" + kSims3PackExtension;
            watcher.Path = ExportsFolder;
            watcher.IncludeSubdirectories = true;

            watcher.Created += new FileSystemEventHandler(OnUploadableFileCreated);
            watcher.Deleted += new FileSystemEventHandler(OnUploadableFileDeleted);
            watcher.Renamed += new RenamedEventHandler(OnUploadableFileRenamed);
            watcher.EnableRaisingEvents = true;
        }

        private void InitVideoWatcher()
        {
            if (!Directory.Exists(VideoFolder))
            {
                return;
            }

            FileWatcher watcher = new FileWatcher();
            watcher.Filter = kAviFilter;
            watcher.Path = VideoFolder;
            watcher.IncludeSubdirectories = true;

            watcher.Created += new FileSystemEventHandler(OnVideoFileCreated);
            watcher.Deleted += new FileSystemEventHandler(OnUploadableFileDeleted);
            watcher.Renamed += new RenamedEventHandler(OnUploadableFileRenamed);
            watcher.EnableRaisingEvents = true;
        }

        private void InitScreenShotsWatcher()
        {
            if (!Directory.Exists(ScreenShotsFolder))
            {
                return;
            }

            FileWatcher watcher = new FileWatcher();
            watcher.Filter = kScreenshotFilter;
            watcher.Path = ScreenShotsFolder;
            watcher.IncludeSubdirectories = true;

            watcher.Created += new FileSystemEventHandler(OnScreenShotFileCreated);
            watcher.Deleted += new FileSystemEventHandler(OnUploadableFileDeleted);
            watcher.Renamed += new RenamedEventHandler(OnUploadableFileRenamed);
            watcher.EnableRaisingEvents = true;
        }

        private void InitDownloadsWatcher()
        {
            if (!Directory.Exists(ImportsFolder))
            {
                return;
            }

            FileWatcher watcher = new FileWatcher();
            watcher.Filter = "*" + kSims3PackExtension;
            watcher.Path = ImportsFolder;
            // Only the top level of the imports folder is watched, matching the download checks.
            watcher.IncludeSubdirectories = false;

            // Creating fires before the file is complete. It only raises the new-content
            // indicator; the item is added on Created.
            watcher.Creating += new FileSystemEventHandler(OnDownloadedFileCreating);
            watcher.Created += new FileSystemEventHandler(OnDownloadedFileCreated);
            watcher.Deleted += new FileSystemEventHandler(OnDownloadedFileDeleted);
            watcher.Renamed += new RenamedEventHandler(OnDownloadFileRenamed);
            watcher.EnableRaisingEvents = true;
        }

        #endregion

        private bool IsUploadedContent(string fullPath)
        {
            FileInfo info = new FileInfo(fullPath);
            return (0 == string.Compare(UploadedFolder, info.DirectoryName, true));
        }

        private void CallAsyncNewContentFound(DataType dataType)
        {
            if (null != mMainForm && null != mMainForm.mNewDataFoundCallback)
            {
                // BeginInvoke queues the callback onto the main form's UI thread without waiting.
                // This lets watcher and worker threads call it.
                mMainForm.BeginInvoke(mMainForm.mNewDataFoundCallback, dataType);
            }
        }

        private void CallAsyncAnyContentFound(DataType dataType)
        {
            if (null != mMainForm && null != mMainForm.mDataFoundCallback)
            {
                mMainForm.BeginInvoke(mMainForm.mDataFoundCallback, dataType);
            }
        }

        private void OnUploadableFileRenamed(object sender, RenamedEventArgs e)
        {
            // A rename is handled as a removal of the old path and an add of the new one.
            if (e.ChangeType == WatcherChangeTypes.Renamed)
            {
                DeleteUploadItem(e.OldFullPath);
                AddUploadItem(e.FullPath);
            }
        }

        private void OnUploadableFileCreated(object sender, FileSystemEventArgs e)
        {
            // The item is added even in the Uploaded folder. Only content outside that folder
            // raises the new and any indicators.
            AddUploadItem(e.FullPath);
            if (!IsUploadedContent(e.FullPath))
            {

                if (e.ChangeType == WatcherChangeTypes.Created)
                {
                    CallAsyncNewContentFound(DataType.kUploads);
                    CallAsyncAnyContentFound(DataType.kUploads);
                }
            }
        }

        
        /// <summary>
        /// This function starts the custom event processor thread - currently used to handle the signaling for when a user deletes files
        /// in the uploads and imports folders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUploadableFileDeleted(object sender, FileSystemEventArgs e)
        {
            // Deletions are queued to the events processor rather than handled inline. The list
            // update and the removal notification then run on that processor's thread. The same
            // handler serves the exports, video and screenshot watchers.
            mWatcherHandler.AddEvent(new WatcherEventsProcessor.EventData(e.FullPath, WatcherEventsProcessor.EventType.kDeleteUploadItem));
        }

        private void OnDownloadFileRenamed(object sender, RenamedEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Renamed)
            {
                DeleteDownloadItem(e.OldFullPath);
                AddDownloadItem(e.FullPath);
            }
        }

        private void OnDownloadedFileCreating(object sender, FileSystemEventArgs e)
        {
            CallAsyncNewContentFound(DataType.kDownloads);
        }

        private void OnDownloadedFileCreated(object sender, FileSystemEventArgs e)
        {
            try
            {
                string filePath = e.FullPath;
                FileInfo info = new FileInfo(filePath);
                // Zero-length files are ignored, such as a file created but not yet written. A
                // later event for the filled file adds it.
                if (null == info || 0 == info.Length)
                {
                    return;
                }
                // Short-circuiting means installation is checked only for newly added items. The
                // change-type check keeps other event kinds from announcing.
                if (AddDownloadItem(filePath) && !IsSims3PackInstalled(filePath) && (e.ChangeType == WatcherChangeTypes.Created))
                {
                    CallAsyncNewContentFound(DataType.kDownloads);
                    CallAsyncAnyContentFound(DataType.kDownloads);
                }

                // The indicators are rechecked after every create, whether or not this file was
                // announced.
                CheckForNewDownloads();
                CheckForAnyDownloads();
            }
            catch (Exception ex)
            {
                Log.LogMessage("Error downloading item", ex);
            }
        }


        /// <summary>
        /// This function starts the custom event processor thread - currently used to handle the signaling
        /// for when a user deletes files in the uploads and imports folders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDownloadedFileDeleted(object sender, FileSystemEventArgs e)
        {
            // Download deletions go through the same queue as upload deletions. They are handled
            // later on the processor thread.
            mWatcherHandler.AddEvent(new WatcherEventsProcessor.EventData(e.FullPath, WatcherEventsProcessor.EventType.kDeleteDownloadItem));
        }

        private void OnVideoFileCreated(object sender, FileSystemEventArgs e)
        {
            FileInfo info = new FileInfo(e.FullPath);
            if (null != info)
            {
                AddUploadItem(MediaManager.GetMediaItem(info));

                // Media already converted by MediaManager is added to the list but does not raise
                // the indicators.
                if (!mMediaManager.IsConvertedMedia(e.FullPath) && (e.ChangeType == WatcherChangeTypes.Created))
                {
                    CallAsyncNewContentFound(DataType.kMedia);
                    CallAsyncAnyContentFound(DataType.kMedia);
                }
            }
        }

        /// <summary>
        /// ScreenShot handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScreenShotFileCreated(object sender, FileSystemEventArgs e)
        {
            FileInfo info = new FileInfo(e.FullPath);
            // Any file type reaches this handler, so only files MediaManager accepts as
            // screenshots are added.
            if (null != info && MediaManager.IsScreenShot(e.FullPath))
            {
                AddUploadItem(MediaManager.GetMediaItem(info));

                if (!mMediaManager.IsConvertedMedia(e.FullPath) && (e.ChangeType == WatcherChangeTypes.Created))
                {
                    CallAsyncNewContentFound(DataType.kMedia);
                    CallAsyncAnyContentFound(DataType.kMedia);
                }
            }
        }

        private void OnUploadTransferProgress(object sender, TransferProgressEventArgs e)
        {
            UploadItem ulItem = sender as UploadItem;

            if (null == ulItem)
            {
                Log.LogMessage("Error on upload xfer progress, null item");
                return;
            }
            // Media uploads run in two steps, so each step fills half the bar. Conversion at 60%
            // shows as 30%, and transfer at 60% shows as 30 + 50 = 80%. Integer division drops the
            // half, so 75% shows as 37.
            int transferPercentage = e.PercentageTransferred;
            if(ulItem is MediaItem)
            {
                // since there are two steps for media upload, the progress bar needs to show 50%
                // when conversion is done and 100% when xfr is done.
                // steps 0.0 - 0.5 and 0.5 - 1.0                
                transferPercentage /= 2;
                // Only the transfer step gets the 50-point offset. Any other state, including
                // conversion, stays in the 0-50 range.
                if (ulItem.XferState == TransferState.kUploading)
                {                    
                    transferPercentage += 50;
                }
            }

            ulItem.XferProgress = transferPercentage;
        }

        // update the values of the current download item transfer
        private void OnDownloadTransferProgress(object sender, TransferProgressEventArgs e)
        {
            DownloadItem dlItem = sender as DownloadItem;
            if (null == dlItem)
            {
                Log.LogMessage("Error on download xfer progress, null item");
                return;
            }

            dlItem.XferProgress = e.PercentageTransferred;            
        }

        /// <summary>
        /// The workers are waited on before the native shutdown, so no scan calls into the library
        /// after it has been torn down.
        /// </summary>
        private void Shutdown()
        {
            if (mbInitialized)
            {
                Utility.WaitForBackgroundWorkerToShutdown(mWorkerThread_Downloads);
                mWorkerThread_Downloads = null;

                Utility.WaitForBackgroundWorkerToShutdown(mWorkerThread_Uploads);
                mWorkerThread_Uploads = null;

                Utility.WaitForBackgroundWorkerToShutdown(mWorkerThread_InstalledContent);
                mWorkerThread_InstalledContent = null;

                ContentManager_Shutdown(); // Tell content manager shutdown

                mbInitialized = false;
            }
        }
        #endregion

        #region WatcherEventsProcessor nested class

        private sealed class WatcherEventsProcessor
        {
            public enum EventType
            {
                kUnknown,
                kDeleteUploadItem,
                kDeleteDownloadItem
            }

            public struct EventData
            {
                public string mFilePath;
                public EventType mEventType;

                public EventData(string filePath, EventType eventType)
                {
                    mFilePath = filePath;
                    mEventType = eventType;
                }
            }

            /// <summary>
            /// The queue is static but is replaced in each constructor. A second processor instance
            /// would orphan the first one's queue.
            /// </summary>
            public static Queue<EventData> mEventsQueue;
            private Thread mWorkerThread;
            private EventWaitHandle mWaitHandle;
            private bool mbActive;

            public WatcherEventsProcessor()
            {
                mbActive = true;
                mEventsQueue = new Queue<EventData>();
                // The event starts signaled, so the worker's first WaitOne returns at once. It
                // then goes back to checking the queue instead of blocking before any Set.
                mWaitHandle = new AutoResetEvent(true); // initial state is signaled so we don't get stuck immediately.                
            }

            public void Shutdown()
            {
                mbActive = false;
                // The thread is woken, so it can see mbActive is false and leave its loop. A
                // thread that is busy processing sees the flag on its next check.
                if (null != mWorkerThread)
                {
                    mWaitHandle.Set();
                }
            }

            /// <summary>
            /// The worker thread is created lazily on the first event. Later events always signal
            /// it, so an event queued just before the worker waits still wakes it; a worker that is
            /// running finds the new entry on its next pass through the loop.
            /// </summary>
            public void AddEvent(EventData eventData)
            {
                lock (mEventsQueue)
                {
                    mEventsQueue.Enqueue(eventData);
                    if (null == mWorkerThread)
                    {
                        mWorkerThread = new Thread(new ThreadStart(ProcessEventsQueue));
                        mWorkerThread.Start();
                    }
                    else
                    {
                        mWaitHandle.Set();
                    }
                }
            }

            /// <summary>
            /// The loop takes events one at a time while the processor is active. On an empty queue
            /// it blocks until AddEvent or Shutdown signals the handle. Once mbActive is cleared,
            /// events still queued are left unprocessed.
            /// </summary>
            private void ProcessEventsQueue()
            {
                while (mbActive)
                {
                    // The count is checked and the item dequeued under the lock that AddEvent
                    // takes to enqueue from watcher threads.
                    bool bHasEvent = false;
                    EventData eventData = new EventData();
                    lock (mEventsQueue)
                    {
                        if (mEventsQueue.Count > 0)
                        {
                            eventData = mEventsQueue.Dequeue();
                            bHasEvent = true;
                        }
                    }
                    if (bHasEvent)
                    {
                        ProcessEvent(eventData);
                    }
                    else
                    {
                        mWaitHandle.WaitOne();
                    }
                }
            }

            /// <summary>
            /// Delete events go back through the singleton. Deletion therefore runs on this
            /// processor's thread, not on the watcher's thread.
            /// </summary>
            private void ProcessEvent(EventData eventData)
            {
                switch (eventData.mEventType)
                {
                    case EventType.kDeleteUploadItem:
                        ContentManager.Instance.DeleteUploadItem(eventData.mFilePath);
                        break;

                    case EventType.kDeleteDownloadItem:
                        ContentManager.Instance.DeleteDownloadItem(eventData.mFilePath);
                        break;
                }
            }
        }
        #endregion
    }
}
