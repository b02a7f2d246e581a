using System;
using System.IO;
using System.ComponentModel;
using System.Threading;


namespace Sims3Launcher
{
    // This class will watch a folder for changes and send events when changes occur.
    public class FileWatcher
    {
        /// <summary>
        /// Creating fires as soon as the file appears. Created fires later, only once the file can
        /// be opened exclusively.
        /// </summary>
        public event FileSystemEventHandler Creating;
        public event FileSystemEventHandler Created;
        public event FileSystemEventHandler Changed;
        public event FileSystemEventHandler Deleted;
        public event RenamedEventHandler Renamed;

        /// <summary>
        /// One FileSystemWatcher per FileWatcher. Path, Filter and the other properties pass
        /// straight through to it.
        /// </summary>
        private FileSystemWatcher mWatcher = new FileSystemWatcher();

        public FileWatcher()
        {
            mWatcher.Created += new FileSystemEventHandler(Watcher_Created);
            mWatcher.Changed += new FileSystemEventHandler(Watcher_Changed);
            mWatcher.Deleted += new FileSystemEventHandler(Watcher_Deleted);
            mWatcher.Renamed += new RenamedEventHandler(Watcher_Renamed);
        }

        public string Path
        {
            get { return mWatcher.Path; }
            set { mWatcher.Path = value; }
        }

        public string Filter
        {
            get { return mWatcher.Filter; }
            set { mWatcher.Filter = value; }
        }

        public bool EnableRaisingEvents
        {
            get { return mWatcher.EnableRaisingEvents; }
            set { mWatcher.EnableRaisingEvents = value; }
        }

        public bool IncludeSubdirectories
        {
            get
            {
                return mWatcher.IncludeSubdirectories;
            }

            set
            {
                mWatcher.IncludeSubdirectories = value;
            }
        }

        // This is the event handler for the watcher wrapper when a notification that the file has been created has come.
        // We will pass this along to registered users.
        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            // Raised on the watcher's callback thread, before any wait.
            if (Creating != null)
            {
                Creating(this, e);
            }

            // We have to wait for this file to be fully created and then be available for reading
            // Because this will be indepedent from the running thread, don't use the background
            // provided with BackgroundWorker, but create a new 1 for each file that is being watched.
            BackgroundWorker waiter = new BackgroundWorker();
            // One worker is started per created file, so several files can be waited on at once.
            waiter.WorkerReportsProgress = false;
            waiter.WorkerSupportsCancellation = true;
            waiter.DoWork += new DoWorkEventHandler(WaitForFileCreation);
            waiter.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WaitForFileCreationCompleted);
            // The original event args travel through the worker and come back as the result.
            waiter.RunWorkerAsync(e);
        }

        // This is the event handler for the watcher wrapper when a notification that the file has been changed has come.
        // We will pass this along to registered users.
        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        // This is the event handler for the watcher wrapper when a notification that the file has been deleted has come.
        // We will pass this along to registered users.
        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (Deleted != null)
            {
                Deleted(this, e);
            }
        }


        // This is the event handler for the watcher wrapper when a notification that the file has been renemed has come.
        // We will pass this along to registered users.
        private void Watcher_Renamed(object sender, RenamedEventArgs e)
        {
            if (Renamed != null)
            {
                Renamed(this, e);
            }
        }

        #region BackgroundWorker

        // This is the working thread that will be running in the background to wait for the file to be
        // fully written out to disk.
        private void WaitForFileCreation(object sender, DoWorkEventArgs args)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            FileSystemEventArgs fsargs = args.Argument as FileSystemEventArgs;

            // First test if we have been canceled alread or if we have bogous input
            if (worker.CancellationPending || args.Cancel || fsargs == null || string.IsNullOrEmpty(fsargs.FullPath))
            {
                args.Cancel = true;
                return;
            }


            // Try to get a lock on the file until it's available
            while (true)
            {
                // Stop waiting once the path is no longer a file
                if (!File.Exists(fsargs.FullPath))
                {
                    args.Cancel = true;
                    return;
                }

                FileStream fs = null;
                try
                {
                    // Each attempt sleeps first, so Created always comes at least one second after
                    // the file appears.
                    Thread.Sleep(1000);
                    // FileShare.None only succeeds when no other handle is open, which is taken as
                    // the writer having finished. The stream is opened only to test this and is
                    // closed in the finally block.
                    fs = new FileStream(fsargs.FullPath, FileMode.Open, FileAccess.Read, FileShare.None);
                    if (fs != null)
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    // This will fail until the file is available and readable, so just continue trying
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }


            // If we got here, we know the file is readable and available, so now finish the event
            args.Cancel = false;
            // Handing fsargs back as the result lets the completion handler raise Created with the
            // original arguments.
            args.Result = fsargs;
        }

        // This is the type of callback that will get executed when the async calls is finished for waiting for the file creation
        private void WaitForFileCreationCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // Catch any errors, and log it
            if (args.Error != null)
            {
                // If the wait threw an exception, it is logged and Created is not raised.
                Log.LogMessage("File watcher error:", args.Error);
                return;
            }

            // The wait was cancelled
            if (args.Cancelled)
            {
                return;
            }

            // Try to convert the result to the right type
            FileSystemEventArgs fsargs = args.Result as FileSystemEventArgs;
            if (fsargs == null)
            {
                return;
            }

            // Only call this event if the created event exists
            if (Created != null)
            {
                // Raised from the worker's completion callback. The worker was started on the
                // watcher's callback thread, so subscribers that touch UI controls must marshal
                // the call to the UI thread.
                Created(this, fsargs);
            }
        }

        #endregion
    }
}
