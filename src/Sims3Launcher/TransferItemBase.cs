/*
 * Models items in upload, download, media and install flows. TransferItemBase adds a file path,
 * size, manifest, transfer state, progress and status text to the content base, raising an event
 * on most updates. Its extension-pack check properties are no-op defaults that DownloadItem
 * overrides with stored values. Keys differ by subclass: uploads use the file path, downloads
 * switch between path and name as their state changes, and installed items use the package id.
 * InstalledItem records whether its enabled flag was ever changed.
 */
using System;
using System.IO;

namespace Sims3Launcher
{
	public class TransferItemBase : ContentItemBase
	{
		public delegate void TransferProgressChangeHandler(object sender, TransferProgressEventArgs e);
		public event TransferProgressChangeHandler OnProgressChange;

		public delegate void TransferStateChangeHandler(object sender);
		public event TransferStateChangeHandler OnStateChange;

		public delegate void DisplayProgressBarHandler(object sender);
		public event DisplayProgressBarHandler OnDisplayProgressBar;

		public delegate void XferProgressUpdateHandler(object sender);
		public event XferProgressUpdateHandler OnXferProgressUpdate;

		public delegate void FileSizeUpdateHandler(object sender);
		public event FileSizeUpdateHandler OnFileSizeUpdate;

		public event EventHandler OnEPExportModeCheckUpdate;
		public event EventHandler OnEPDependencyCheckUpdate;

		protected string mFilePath;
		protected string mManifest;
		protected TransferState mXferState;
		protected TransferType mXferType;

		protected int mXferProgress;
		protected string mStatusText = String.Empty;

		protected long mFileSize;

		protected bool mDisplayProgressBar;

		public TransferItemBase(TransferType type, TransferState state)
		{
			mXferType = type;
			mXferState = state;
		}

		/// <summary>
		/// Progress is not stored here. The event args are built and passed on only when a listener
		/// is attached.
		/// </summary>
		public void UpdateTransferProgress(long bytesXfered, long bytesTotal, int percentageXfered)
		{
			if (OnProgressChange != null)
			{
				TransferProgressEventArgs e = default(TransferProgressEventArgs);
				e.BytesTotal = bytesTotal;
				e.BytesTransferred = bytesXfered;
				e.PercentageTransferred = percentageXfered;

				OnProgressChange(this, e);
			}
		}

		public TransferState XferState
		{
			get
			{
				return mXferState;
			}
			set
			{
				// Unlike FileSize, this setter fires OnStateChange even when the state is
				// unchanged.
				mXferState = value;
				if (OnStateChange != null)
				{
					OnStateChange(this);
				}
			}
		}

		public TransferType XferType
		{
			get
			{
				return mXferType;
			}
		}

		public string FilePath
		{
			// The internal setter means only code in this assembly can change the path, and the
			// same applies to FileSize and Manifest.
			internal set
			{
				mFilePath = value;
			}
			get
			{
				return mFilePath;
			}
		}

		public string FileName
		{
			get
			{
				// For example, a path of C:\x\a.pkg gives "a.pkg". A null path gives null.
				return Path.GetFileName(FilePath);
			}
		}

		public long FileSize
		{
			internal set
			{
				if (mFileSize != value)
				{
					mFileSize = value;
					if (OnFileSizeUpdate != null)
					{
						OnFileSizeUpdate(this);
					}
				}
			}
			get
			{
				return mFileSize;
			}
		}

		public string Manifest
		{
			internal set
			{
				mManifest = value;
			}
			get
			{
				return mManifest;
			}
		}

		public override string Key
		{
			get
			{
				// Keying on the path makes two items for the same file equal, ignoring case. The
				// counter key from the base is unused here.
				return FilePath;
			}
		}

		public bool DisplayProgressBar
		{
			get
			{
				return mDisplayProgressBar;
			}
			set
			{
				bool fire = (mDisplayProgressBar != value);
				mDisplayProgressBar = value;
				if (fire && (OnDisplayProgressBar != null))
				{
					OnDisplayProgressBar(this);
				}
			}
		}

		public string StatusText
		{
			get
			{
				return mStatusText;
			}
			set
			{
				// No event is raised, so listeners only see the new text when some other
				// notification makes them read it.
				mStatusText = value;
			}
		}

		public int XferProgress
		{
			get
			{
				return mXferProgress;
			}

			set
			{
				mXferProgress = value;
				if (OnXferProgressUpdate != null)
				{
					OnXferProgressUpdate(this);
				}
			}
		}

		public virtual bool EPExportModeCheckPassed
		{
			// These base defaults report every check as passed and no missing package (index -1),
			// and their setters discard the value. Only DownloadItem keeps what is set.
			get { return true; }
			set { /* Do Nothing */ }
		}

		public virtual bool EPDependencyCheckPassed
		{
			get { return true; }
			set { /* Do Nothing */ }
		}

		public virtual PackageType MissingPkgType
		{
			get { return PackageType.kUnknown; }
			set { /* Do Nothing */ }
		}

		public virtual int MissingPkgIndex
		{
			get { return -1; }
			set { /* Do Nothing */ }
		}

		protected void FireEPExportModeCheckUpdateEvent()
		{
			if (OnEPExportModeCheckUpdate != null)
			{
				OnEPExportModeCheckUpdate(this, EventArgs.Empty);
			}
		}

		protected void FireEPDependencyCheckUpdateEvent()
		{
			if (OnEPDependencyCheckUpdate != null)
			{
				OnEPDependencyCheckUpdate(this, EventArgs.Empty);
			}
		}
	}

	public class UploadItem : TransferItemBase
	{
		public UploadItem()
			: base(TransferType.kUpload, TransferState.kReadyToUpload)
		{
		}

		public UploadItem(TransferState state)
			: base(TransferType.kUpload, state)
		{
		}

		protected UploadItem(TransferType xferType, TransferState state)
			: base(xferType, state)
		{
		}

		public virtual string Sims3PacPath
		{
			set { /* Do Nothing */ }
			// By default the pac path is the file path and the setter is ignored. MediaItem keeps
			// its own value instead.
			get { return FilePath; }
		}

		private bool mbDeleteAfterUpload;

		public bool IsDeleteAfterUpload
		{
			get { return mbDeleteAfterUpload; }
			set { mbDeleteAfterUpload = value; }
		}
	}

	public class DownloadItem : TransferItemBase
	{
		public DownloadItem(TransferState state)
			: base(TransferType.kDownload, state)
		{
		}

		/// <summary>
		/// Because the key follows XferState and CurStatus, the hash code changes with them while
		/// the item lives.
		/// </summary>
		public override string Key
		{
			get
			{
				// when an item has been added to install queue and hasn't started to install yet
				// its key would be its filepath.
				// this is to differentiate the same sims downloaded to have different names
				// so everyone can identify where the duplicated items are coming from
				switch (XferState)
				{
					case TransferState.kReadyToInstall:
					case TransferState.kInstalled:
					case TransferState.kInstallError:
						return base.Key;
				}
				// Outside the install states, a failed download gets its counter key appended:
				// name "House" with mKey "7" gives "House (7)". Other downloads use the bare name,
				// so two of them with the same name compare equal.
				if (mCurStatus == Status.kFailure)
				{
					return String.Format("{0} ({1})", ContentName, mKey);
				}
				else
				{
					return ContentName;
				}
			}
		}

		public override bool EPExportModeCheckPassed
		{
			get { return mbEPExportModeCheckPassed; }
			set 
			{
				mbEPExportModeCheckPassed = value;
				// The event fires on every assignment, even when the value is unchanged. The same
				// holds for the dependency check below.
				FireEPExportModeCheckUpdateEvent();
			}
		}

		public override bool EPDependencyCheckPassed
		{
			get { return mbEPDependencyCheckPassed; }
			set
			{
				mbEPDependencyCheckPassed = value;
				FireEPDependencyCheckUpdateEvent();
			}
		}

		public override PackageType MissingPkgType
		{
			get { return mMissingPkgType; }
			set { mMissingPkgType = value; }
		}

		public override int MissingPkgIndex
		{
			get { return mMissingPkgIndex; }
			set { mMissingPkgIndex = value; }
		}

		protected PackageType mMissingPkgType;
		/// <summary>
		/// These starting values match the base defaults, so a new DownloadItem reports the same as
		/// any other transfer item until it is set.
		/// </summary>
		protected int mMissingPkgIndex = -1;

		protected bool mbEPDependencyCheckPassed = true;
		protected bool mbEPExportModeCheckPassed = true;
	}

	public class InstalledItem : ContentItemBase
	{
		public InstalledItem(string contentName, string pid, bool enabled)
		{
			// The name goes through the property, so OnDataChanged is raised, but no handler can
			// be attached yet during construction.
			this.ContentName = contentName;
			mPackageId = pid;
			mbEnabled = enabled;
		}

		public string PackageId
		{
			get
			{
				return mPackageId;
			}
		}

		public bool Enabled
		{
			set
			{
				if (mbEnabled != value)
				{
					// The flag latches. Toggling Enabled and then toggling it back still leaves
					// StateChanged true, and nothing here clears it.
					mbStateChanged = true;
				}
				mbEnabled = value;
			}
			get
			{
				return mbEnabled;
			}
		}

		public bool StateChanged
		{
			get { return mbStateChanged; }
		}

		public override string Key
		{
			get
			{
				return PackageId;
			}
		}

		private string mPackageId;
		private bool mbEnabled;
		private bool mbStateChanged;
	}

	public class MediaItem : UploadItem
	{
		/// <summary>
		/// Uses the protected UploadItem constructor so the transfer type is kMedia rather than
		/// kUpload.
		/// </summary>
		public MediaItem() : base(TransferType.kMedia, TransferState.kAwaitingMediaUpload)
		{
		}
		public MediaItem(TransferState initialState) : base(TransferType.kMedia, initialState)
		{
		}

		public override string Sims3PacPath
		{
			get { return mSims3PacPath; }
			set { mSims3PacPath = value; }
		}

		public string Description
		{
			get { return mDescription; }
			set { mDescription = value; }
		}

		/// <summary>
		/// Both strings start empty, so Description and Sims3PacPath are not null unless null is
		/// assigned.
		/// </summary>
		private string mDescription = String.Empty;
		private string mSims3PacPath = String.Empty;
	}
}
