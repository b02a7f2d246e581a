/*
 * Thumbnail images for content items are loaded one at a time on a BackgroundWorker so the UI
 * thread is not blocked. RequestLoad queues one request per item and skips items already waiting.
 * On each Application.Idle, if the worker is free, one request is dequeued and started. The worker
 * chooses a byte source from the request flags and the item type, then resizes the bytes into an
 * Image. The completion handler assigns that image to the item's Thumbnail. At application exit
 * the Idle handler is detached, so no further loads start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Sims3Launcher;
using System.Drawing;
using Sims3Launcher.Properties;

namespace Sims3Launcher
{
    class ThumbnailLoader
    {
        #region Classes
        /// <summary>
        /// LoadRequest carries both the input and the output: the path, the flags and the item go
        /// in, and Image is filled on the worker thread.
        /// </summary>
        public class LoadRequest
        {
            private string mFilePath;
            private ContentItemBase mResItem;
            private Image mImage;
            private bool mbIsImageFile;
            private bool mbIsVideoFile;
            private bool mbIsInstalledItem;

            public LoadRequest(string filepath, bool bIsImage, bool bIsVideo, ContentItemBase resItem)
            {
                mFilePath = filepath;
                mbIsImageFile = bIsImage;
                mbIsVideoFile = bIsVideo;
                mResItem = resItem;
                // The installed flag is fixed at construction from the item's runtime type; a null
                // item gives false.
                mbIsInstalledItem = (resItem != null ? resItem is InstalledItem : false);
            }

            public string FilePath
            {
                get { return mFilePath; }
            }

            public ContentItemBase ResItem
            {
                get { return mResItem; }
                set { mResItem = value; }
            }

            public Image Image
            {
                get { return mImage; }
                set { mImage = value; }
            }

            public bool IsImageRequest
            {
                get { return mbIsImageFile; }
            }

            public bool IsVideoRequest
            {
                get { return mbIsVideoFile; }
            }

            public bool IsInstalledItemRequest
            {
                get { return mbIsInstalledItem; }
            }
        }
        #endregion

        #region Static Data Members
        /// <summary>
        /// Loaded thumbnails are resized to 64 by 64 pixels, and preset items to 54 by 54.
        /// </summary>
        public const int kThumbnailSize = 64;
        public const int kPresetThumbnailSize = 54;

        /// <summary>
        /// The instance is built during type initialization, so the first use of Instance also
        /// subscribes to the Application events.
        /// </summary>
        private static ThumbnailLoader sLoader = new ThumbnailLoader();
        #endregion

        #region Data Members
        private BackgroundWorker mWorker = new BackgroundWorker();
        private Queue<LoadRequest> mQueue = new Queue<LoadRequest>();
        #endregion

        #region Constructors
        private ThumbnailLoader()
        {
            mWorker.WorkerReportsProgress = false;
            mWorker.WorkerSupportsCancellation = false;
            mWorker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            mWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            // Idle is what drains the queue; nothing else starts the worker.
            Application.Idle += new EventHandler(Application_Idle);
            Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
        }
        #endregion

        #region Instance
        public static ThumbnailLoader Instance
        {
            get { return sLoader; }
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Duplicates are found with Equals on the item, so the first queued path for an item wins.
        /// A request that is already running is no longer in the queue, so the same item can be
        /// queued again.
        /// </summary>
        public void RequestLoad(string filepath, ContentItemBase resItem)
        {
            if (resItem == null)
            {
                return;
            }

            // Scan queue to look for duplicates and just return if found.
            foreach (LoadRequest request in mQueue)
            {
                if (request.ResItem.Equals(resItem))
                {
                    return;
                }
            }

            bool bIsImageFile = false;
            bool bIsVideoFile = false;
            // For a media path, a kVideo item becomes a video request and any other type becomes
            // an image request. For example, a media path on a kScreenShotImage item is read
            // through GetImageData. Non-media paths set neither flag and are resolved by item type
            // in Worker_DoWork.
            if (MediaManager.IsMediaItem(filepath))
            {
                bIsVideoFile = (resItem.Type == ContentType.kVideo);
                bIsImageFile = !bIsVideoFile;
            }

            mQueue.Enqueue(new LoadRequest(filepath, bIsImageFile, bIsVideoFile, resItem));
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Grab the first thumbnail that we encounter assuming there is only one thumbnail in the Sims3Pack.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private byte[] GetFirstThumbnailFromSims3Pack(string filePath)
        {
            // Open Sims3Pack and get the first thumbnail
            byte[] thumbnail = null;
            Sims3Pack.FileEntry thumbnailEntry = null;
            Sims3Pack sims3Pack = new Sims3Pack();
            if (sims3Pack.Open(filePath, Sims3Pack.AccessMode.kReadAccess))
            {
                try
                {
                    foreach (Sims3Pack.FileEntry entry in sims3Pack.FileEntries)
                    {
                        if (entry.IsThumbnail)
                        {
                            thumbnailEntry = entry;
                            break;
                        }
                    }
                    if (thumbnailEntry != null)
                    {
                        // The MemoryStream wraps this fixed buffer, so the extracted bytes land
                        // directly in thumbnail. A failed extraction discards them.
                        thumbnail = new byte[thumbnailEntry.FileSize];
                        MemoryStream dataStream = new MemoryStream(thumbnail);
                        if (!sims3Pack.ExtractFile(thumbnailEntry, dataStream))
                        {
                            thumbnail = null;
                        }
                    }
                }
                finally
                {
                    // The pack is closed even if enumeration or extraction throws; the exception
                    // still reaches the caller.
                    sims3Pack.Close();
                }
            }
            return thumbnail;
        }

        /// <summary>
        /// Grab the first screenshot that we encounter assuming there is only one screenshot in the Sims3Pack.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private byte[] GetFirstScreenshotFromSims3Pack(string filePath)
        {
            // Open Sims3Pack and get the first screenshot
            byte[] thumbnail = null;
            Sims3Pack.FileEntry thumbnailEntry = null;
            Sims3Pack sims3Pack = new Sims3Pack();
            if (sims3Pack.Open(filePath, Sims3Pack.AccessMode.kReadAccess))
            {
                try
                {
                    foreach (Sims3Pack.FileEntry entry in sims3Pack.FileEntries)
                    {
                        // This matches on the entry Type rather than IsThumbnail, which is the
                        // only difference from GetFirstThumbnailFromSims3Pack.
                        if (entry.Type == ContentType.kScreenShotImage)
                        {
                            thumbnailEntry = entry;
                            break;
                        }
                    }
                    if (thumbnailEntry != null)
                    {
                        thumbnail = new byte[thumbnailEntry.FileSize];
                        MemoryStream dataStream = new MemoryStream(thumbnail);
                        if (!sims3Pack.ExtractFile(thumbnailEntry, dataStream))
                        {
                            thumbnail = null;
                        }
                    }
                }
                finally
                {
                    sims3Pack.Close();
                }
            }
            return thumbnail;
        }
        #endregion

        #region Thread
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; Argument is the request passed to RunWorkerAsync.
            LoadRequest loadParm = e.Argument as LoadRequest;
            byte[] thumbnail = null;

            ContentItemBase item = loadParm.ResItem;
            if (item == null)
            {
                // An early return leaves e.Result null, so the completion handler changes nothing.
                return;
            }

            ContentManager manager = ContentManager.Instance;
            if (manager == null)
            {
                return;
            }

            // The order of the checks matters. An installed item wins over the media flags, so an
            // InstalledItem with a video path loads by package id, not from the AVI. Non-media
            // requests are resolved by item type, and everything else falls back to the archive
            // handle.
            if (loadParm.IsInstalledItemRequest)
            {
                InstalledItem installedItem = item as InstalledItem;
                if (installedItem != null)
                {
                    thumbnail = manager.LoadThumbnailForInstalledContent(installedItem.PackageId);
                }
            }
            else if (loadParm.IsImageRequest)
            {
                thumbnail = MediaManager.GetImageData(loadParm.FilePath);
            }
            else if (loadParm.IsVideoRequest)
            {
                thumbnail = MediaManager.GetAVIThumbnail(loadParm.FilePath);
            }
            else if (item.Type == ContentType.kVideo)
            {
                thumbnail = GetFirstThumbnailFromSims3Pack(loadParm.FilePath);
            }
            else if (item.Type == ContentType.kScreenShotImage)
            {
                thumbnail = GetFirstScreenshotFromSims3Pack(loadParm.FilePath);
            }
            else
            {
                IntPtr archiveHandle = manager.OpenArchiveFile(loadParm.FilePath);
                try
                {
                    thumbnail = manager.LoadThumbnail(archiveHandle);
                }
                finally
                {
                    // The archive handle is released even when LoadThumbnail throws.
                    manager.CloseArchiveFile(archiveHandle);
                }
            }

            // Only non-empty data is resized. A failed video load gets the placeholder image. Any
            // other failure leaves Image null, so the item keeps its current thumbnail.
            if (thumbnail != null && thumbnail.Length > 0)
            {
                int thumbnailSize = kThumbnailSize;
                if (item.Type == ContentType.kPreset)
                {
                    thumbnailSize = kPresetThumbnailSize;
                }
                loadParm.Image = ContentManager.GenerateResizedThumbnail(thumbnail, thumbnailSize, thumbnailSize);
            }
            else if (loadParm.IsVideoRequest)
            {
                loadParm.Image = Resources.placeholder_vid_thumbnail;
            }
            // The request is returned even when Image is null; the completion handler checks for
            // that.
            e.Result = loadParm;
        }

        /// <summary>
        /// Raised on the UI thread, so setting Thumbnail here can safely update controls. A load
        /// that threw in DoWork leaves the item's thumbnail as it is.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first because reading Result after DoWork has thrown would rethrow
            // that exception.
            LoadRequest loadRequest = (null == e.Error) ? e.Result as LoadRequest : null;
            if (loadRequest != null)
            {
                Image image = loadRequest.Image;
                if (image != null)
                {
                    loadRequest.ResItem.Thumbnail = image;
                }
            }
        }
        
        /// <summary>
        /// At most one request starts per Idle event. Completion arrives through the message loop,
        /// which then goes idle again, so queued requests run one after another.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            if (mWorker.IsBusy == false)
            {
                if (mQueue.Count > 0)
                {
                    LoadRequest request = mQueue.Dequeue();
                    mWorker.RunWorkerAsync(request);
                }
            }
        }

        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            Application.Idle -= new EventHandler(Application_Idle);
        }
        #endregion
    }
}
