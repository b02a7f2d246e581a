/*
 * Turns recorded AVI videos and JPEG screenshots into Sims3Pack archives for upload, and unpacks
 * media from received archives. The single shared instance holds the encoder settings, the last
 * native result and the item being converted. ConvertMediaForUpload takes a lock and writes the
 * item to a temporary file: AVI to FLV through the native TSLHost.dll calls, or a screenshot
 * padded with System.Drawing. It then packs that file with its thumbnail and metadata, and removes
 * the temporary files. Init must run first: it loads default encoder settings, lets values from
 * the exchange web service override them, clamps them, and sets the static converted-folder paths.
 * The static helpers sort files by extension, build MediaItem objects, move processed items, and
 * extract entries from a Sims3Pack. To build an item, a helper checks whether the file sits in a
 * converted folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Sims3Launcher.Localization;

namespace Sims3Launcher 
{
    /// <summary>
    /// Only one instance exists, built by the private constructor and handed out by Instance. Its
    /// per-conversion fields are shared by every caller, which is why ConvertMediaForUpload holds
    /// mSyncRoot while it uses them.
    /// </summary>
    internal sealed class MediaManager
    {
        #region File and Folder Extensions

        /// <summary>
        /// Matched without case by IsScreenShot, so Photo.JPG and photo.jpeg both count as
        /// screenshots while a .png file does not.
        /// </summary>
        private static readonly string[] kScreenshotTypes = {kJpgExt, ".jpeg"};
        /// <summary>
        /// The only video extension IsMediaItem accepts.
        /// </summary>
        private const string kAviExt = ".avi";
        /// <summary>
        /// Used for the temporary converted video and for extracted video entries that have no
        /// stored file name.
        /// </summary>
        private const string kFlvExt = ".flv";
        private const string kJpgExt = ".jpg";
        /// <summary>
        /// Used only to name the temporary thumbnail that the native converter writes next to the
        /// FLV.
        /// </summary>
        private const string kPngExt = ".png";
        /// <summary>
        /// The extension ExtractMedia starts from before switching to .flv or .jpg for the two
        /// media export types.
        /// </summary>
        private const string kPackageExt = ".package";
        
        // Config file entries
        private const string kVideoConfigGroup = "VideoRecording";
        /// <summary>
        /// Keys in the VideoRecording config group, each naming a folder under the user data path;
        /// the matching kDefault value is passed as the third argument to Config.GetEntry.
        /// </summary>
        private const string kSnapshotsFolderEntry = "SnapshotsFolder";
        private const string kVideoFolderEntry = "VideoFolder";
        private const string kDefaultSnapshotsFolder = "Screenshots";
        private const string kDefaultVideoFolder = "Recorded Videos";
        /// <summary>
        /// Read from Constants.kGroupName rather than the VideoRecording group; the same subfolder
        /// name is used under both the video and the screenshot folders.
        /// </summary>
        private const string kConvertedFolderEntry = "ConvertedFolder";
        private const string kDefaultConvertedFolder = "Converted";

        /// <summary>
        /// Static so the static helpers can compare against them, but set only by Init on the
        /// instance. Until Init runs both are null. IsConvertedMedia and GetMediaItem then find no
        /// match, and MoveMediaItemToConvertedFolder has no folder to combine.
        /// </summary>
        private static string mConvertedVideoFolder;
        private static string mConvertedScreenshotFolder;

        // Returns the screenshot and video folders
        internal string ScreenshotsFolder
        {
            get
            {
                // Built on each read from the user data path and the config entry rather than
                // cached; Init derives the same path itself to add the converted subfolder.
                return System.IO.Path.Combine(AppManager.Instance.GetUserDataPath(), Config.GetEntry(kVideoConfigGroup, kSnapshotsFolderEntry, kDefaultSnapshotsFolder));
            }
        }

        internal string VideoFolder
        {
            get
            {
                return System.IO.Path.Combine(AppManager.Instance.GetUserDataPath(), Config.GetEntry(kVideoConfigGroup, kVideoFolderEntry, kDefaultVideoFolder));
            }
        }

        #endregion File and Folder Extensions

        #region Video Converter

        #region Enums

        /// <summary>
        /// Written by the native converter through the ref argument. mbSuccess is marshalled as a
        /// one-byte bool, and the field order must match what the native side writes.
        /// </summary>
        private struct VideoConversionResult
        {
            /// <summary>
            /// Numbered from zero in declaration order, so inserting a member shifts the values
            /// that native codes map to; ConvertMediaForUpload turns most of them into localized
            /// messages.
            /// </summary>
            public enum ErrorCodes : uint
            {
                kSuccess = 0,
                kSystemError,
                kContainerFormatNotSupportedError,
                kOutputEncodingNotSupportedError,
                kOutputSizeNotSupportedError,
                kInputCodecNotSupportedError,
                kInputParseError,
                kOutputWriteError,
                kUnkownError,
            }

            [MarshalAs(UnmanagedType.U1)]
            public bool mbSuccess;
            /// <summary>
            /// Copied into the package metadata as VideoLength by PackageMediaItemForUpload after a
            /// successful video conversion.
            /// </summary>
            public float mVideoLength;
            public ErrorCodes mErrorCode;
        }

        /// <summary>
        /// Passed by value to VideoConverter_ConvertAVI2FLV, so its fields are laid out in
        /// declaration order for the native side. The properties below only wrap fields and add
        /// nothing to the layout; fields must not be reordered or inserted.
        /// </summary>
        private struct VideoConversionSettings
        {
            /// <summary>
            /// The kFilterCount, kStretchMode_Count, kAudEncCount, kContainerCount and kVidEncCount
            /// members mark the end of each list. CheckAVI2FLVSettings uses the filter and stretch
            /// counts as exclusive upper bounds for values cast from the web service.
            /// </summary>
            public enum FilterType : uint
            {
                kFilterCardinalSpline = 0,
                kFilterCount,
            }

            public enum StretchModeType : uint
            {
                kStretchMode_PreserveAR = 0,
                kStretchMode_Stretch,
                kStretchMode_Count,
            }

            public enum AudioEncoding : uint
            {
                kAudEncNone = 0,
                kAudEncPCM,
                kAudEncADPCM,
                kAudEncCount,
            }

            public enum ContainerFormat : uint
            {
                kContainerAVI = 0,
                kContainerFLV,
                kContainerCount,
            }

            public enum VideoEncoding : uint
            {
                kVidEncRAW = 0,
                kVidEncVP6,
                kVidEncCount,
            }

            /// <summary>
            /// Set to ADPCM, VP6 and FLV by SetDefaultAVI2FLVSettings; no other method in the class
            /// changes these three.
            /// </summary>
            public AudioEncoding mAudioEncoding;
            public VideoEncoding mVideoEncoding;
            public ContainerFormat mContainerFormat;

            /// <summary>
            /// In bits per second. A service value is in kbps and is multiplied by 1024, and
            /// CheckAVI2FLVSettings divides by 1024 to apply its 80 kbps floor.
            /// </summary>
            public uint mBitRate;
            public uint mSpeed;
            public uint mQuality;
            /// <summary>
            /// Width and height both start at 0 and change only through the width and height
            /// service parameters; CheckAVI2FLVSettings puts no limit on them.
            /// </summary>
            public uint mWidth;
            public uint mHeight;
            public float mFps;
            public float mKeyFrameRate;
            /// <summary>
            /// Kept between -1 and -0.5 by CheckAVI2FLVSettings.
            /// </summary>
            public float mFilterWeight;
            public FilterType mFilterType;
            public StretchModeType mStretchMode;

            /// <summary>
            /// Marshalled as pointers to UTF-16 strings. ConvertAVI2FLV sets all three, while
            /// ConvertScreenshot sets only the input and output and leaves mThumbnailFile as it
            /// was.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string mInputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string mOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string mThumbnailFile;

            /// <summary>
            /// Marshalled to native code as a function pointer. SetDefaultAVI2FLVSettings points it
            /// at VideoConversionCallback_Handler, and the delegate stays referenced from
            /// mSettings, a field of the singleton.
            /// </summary>
            public VideoConversionProgressCallback mCallback;
            public IntPtr mpCallbackClass;

            /// <summary>
            /// These DefaultValue attributes name the kDef constants, so they stay in step with the
            /// defaults.
            /// </summary>
            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(kDefBitRate)]
            [System.ComponentModel.Browsable(true)]
            public uint BitRate 
            { 
                get 
                { 
                    return mBitRate; 
                } 
                set 
                { 
                    mBitRate = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(0)]
            [System.ComponentModel.Browsable(true)]
            public uint Height 
            { 
                get 
                { 
                    return mHeight; 
                } 
                set 
                { 
                    mHeight = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(0)]
            [System.ComponentModel.Browsable(true)]
            public uint Width 
            { 
                get 
                { 
                    return mWidth; 
                } 
                set 
                { 
                    mWidth = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(kDefQuality)]
            [System.ComponentModel.Browsable(true)]
            public uint Quality 
            { 
                get 
                { 
                    return mQuality; 
                } 
                set 
                { 
                    mQuality = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(kDefSpeed)]
            [System.ComponentModel.Browsable(true)]
            public uint Speed 
            { 
                get 
                { 
                    return mSpeed; 
                } 
                set 
                { 
                    mSpeed = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(kDefFps)]
            [System.ComponentModel.Browsable(true)]
            public float Fps 
            { 
                get 
                { 
                    return mFps; 
                } 
                set 
                { 
                    mFps = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(kDefKeyFrameRate)]
            [System.ComponentModel.Browsable(true)]
            public float KeyFrameRate 
            { 
                get 
                { 
                    return mKeyFrameRate; 
                } 
                set 
                { 
                    mKeyFrameRate = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(kDefFilterWeight)]
            [System.ComponentModel.Browsable(true)]
            public float FilterWeight 
            { 
                get 
                { 
                    return mFilterWeight; 
                } 
                set 
                { 
                    mFilterWeight = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(FilterType.kFilterCardinalSpline)]
            [System.ComponentModel.Browsable(true)]
            public FilterType Filter 
            { 
                get 
                { 
                    return mFilterType; 
                } 
                set 
                { 
                    mFilterType = value; 
                } 
            }

            [System.ComponentModel.Category("Video Settings")]
            [System.ComponentModel.DefaultValue(StretchModeType.kStretchMode_PreserveAR)]
            [System.ComponentModel.Browsable(true)]
            public StretchModeType StretchMode 
            { 
                get 
                { 
                    return mStretchMode; 
                } 
                set 
                { 
                    mStretchMode = value; 
                } 
            }
        }
        /// <summary>
        /// Filled by VideoConverter_GetAVIInfo. The thumbnail arrives as a native buffer of
        /// mThumbnailSize bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct AVIInfo
        {
            [System.ComponentModel.Browsable(false)]
            public float mVideoLength;

            [System.ComponentModel.Browsable(false)]
            public IntPtr mThumbnailData;
            [System.ComponentModel.Browsable(false)]
            public int mThumbnailSize;
        }

        #endregion Enums

        #region Member functions

        /// <summary>
        /// Called once from the static constructor. Its partner VideoConverter_Shutdown is reached
        /// through Shutdown only after Init has succeeded.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void VideoConverter_Init();

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void VideoConverter_Shutdown();

        /// <summary>
        /// Settings go by value and the result by reference, so the native side reads a copy of
        /// mSettings and writes straight into mResult, which is read right after the call returns.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void VideoConverter_ConvertAVI2FLV(VideoConversionSettings settings, [In, Out] ref VideoConversionResult result);

        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool VideoConverter_GetAVIInfo([In, MarshalAs(UnmanagedType.LPWStr)] string file 
                                                     , [In, Out] ref AVIInfo result);
        /// <summary>
        /// Shape of the progress callback stored in mSettings.mCallback: current frame, then total
        /// frames.
        /// </summary>
        private delegate void VideoConversionProgressCallback(UInt32 curFrame, UInt32 totalFrames);

        /// <summary>
        /// Set only at the end of a successful Init, so a failed Init can be retried and Shutdown
        /// skips the native shutdown if Init never finished.
        /// </summary>
        private bool mbInited = false;
        /// <summary>
        /// Holds the encoder settings between calls: defaults, then service values, then the
        /// per-conversion file paths that ConvertMediaForUpload later uses to delete the temporary
        /// files.
        /// </summary>
        private VideoConversionSettings mSettings = new VideoConversionSettings();
        /// <summary>
        /// Written by the native call and read afterwards for the error code and for the video
        /// length that goes into the package metadata.
        /// </summary>
        private VideoConversionResult mResult = new VideoConversionResult();
        /// <summary>
        /// The item being converted. ConvertMediaForUpload sets it under the lock. The conversion,
        /// packaging and progress methods read it and return early when it is null.
        /// </summary>
        private MediaItem mCurItem = null;

        /// <summary>
        /// Static field initializers run before this body, so sInstance already exists when
        /// VideoConverter_Init is called; the native init runs once, on first use of the class.
        /// </summary>
        static MediaManager()
        {
            VideoConverter_Init();
        }

        /// <summary>
        /// Calls Shutdown, which reaches the native shutdown only if Init completed. sInstance
        /// keeps the singleton reachable, so this cannot run while the class is still referenced.
        /// </summary>
        ~MediaManager()
        {
            Shutdown();
        }

        /// <summary>
        /// After one success the guard turns every later call into a no-op. The whole body runs
        /// again only if an earlier attempt threw.
        /// </summary>
        public void Init()
        {
            try
            {
                if (!mbInited)
                {
                    // Defaults go first so service values overwrite them and any key the service
                    // leaves out keeps its default. UpdateVideoParams_FromExchange catches its own
                    // errors, so a missing service does not stop Init.
                    SetDefaultAVI2FLVSettings();
                    UpdateVideoParams_FromExchange();

                    // Same paths as VideoFolder and ScreenshotsFolder, computed here once to build
                    // the converted subfolders.
                    string userDataPath = AppManager.Instance.GetUserDataPath(); 
                    string videoFolder = System.IO.Path.Combine(userDataPath, Config.GetEntry(kVideoConfigGroup, kVideoFolderEntry, kDefaultVideoFolder));
                    string screenshotFolder = System.IO.Path.Combine(userDataPath, Config.GetEntry(kVideoConfigGroup, kSnapshotsFolderEntry, kDefaultSnapshotsFolder));

                    // Both static paths end in the same subfolder name. With the default entries
                    // they are Recorded Videos\Converted and Screenshots\Converted under the user
                    // data path.
                    mConvertedVideoFolder = System.IO.Path.Combine(videoFolder, Config.GetEntry(Constants.kGroupName, kConvertedFolderEntry, kDefaultConvertedFolder));
                    mConvertedScreenshotFolder = System.IO.Path.Combine(screenshotFolder, Config.GetEntry(Constants.kGroupName, kConvertedFolderEntry, kDefaultConvertedFolder));
                    // Made now for the watchers, as ContentManager makes the Uploaded folder.
                    Directory.CreateDirectory(mConvertedVideoFolder);
                    // Directory.CreateDirectory leaves existing folders untouched, so this runs
                    // without error on every later start.
                    Directory.CreateDirectory(mConvertedScreenshotFolder);

                    mbInited = true;
                }

            }
            catch (Exception e)
            {
                Log.LogMessage("Error initializing the Media Manager: ", e);
                // The exception is logged and passed on to the caller; mbInited stays false, so a
                // later call runs the whole setup again.
                throw e; // Without this, MSFT sees 2 return points: one for exception, one for default
            }
        }

        private void Shutdown()
        {
            if (mbInited)
            {
                VideoConverter_Shutdown();
                mbInited = false;
            }
        }
        #region Default Conversion Settings and Params

        /// <summary>
        /// Target width-over-height ratio for screenshots, starting at about 1.333. The
        /// screenshotAR service parameter may replace it, and CheckAVI2FLVSettings does not check
        /// it.
        /// </summary>
        private float mScreenshotAR = kDefScreenshotAR;

        #region Default Params for Uploading
        /// <summary>
        /// Name of the parameter set asked of the exchange service; each key below is compared
        /// without case against the keys of the returned Parameter entries.
        /// </summary>
        private const string kDefVideoParamName = "videoConversion";
        private const string kDefBitrateParamKey = "bitrate";
        private const string kDefQualityParamKey = "quality";
        private const string kDefSpeedParamKey = "speed";
        private const string kDefWidthParamKey = "width";
        private const string kDefHeightParamKey = "height";
        private const string kDefFPSParamKey = "fps";
        private const string kDefKeyFrameRateParamKey = "keyframerate";
        private const string kDefFilterWeightParamKey = "filterWeight";
        private const string kDefFilterTypeParamKey = "filterType";
        private const string kDefStretchModeParamKey = "stretchMode";
        private const string kDefScreenshotARParamKey = "screenshotAR";

        //DEFAULT AVI2FLV Encoding settings, if not set from Web Service
        private const uint kDefBitRate = 4000000;
        /// <summary>
        /// Besides serving as defaults, these bound service values in CheckAVI2FLVSettings.
        /// kDefQuality is the maximum quality, kDefFps and kDefKeyFrameRate are minimums, and the
        /// filter weight must lie between kMinFilterWeight and kDefFilterWeight. The default
        /// bitrate of 4000000 counts as 3906 kbps under the check's divide by 1024.
        /// </summary>
        private const uint kDefSpeed = 10;
        private const uint kDefQuality = 10000;
        private const float kDefFps = 30.0f;
        private const float kDefKeyFrameRate = 25.0f;
        private const float kMinFilterWeight = -1.0f;
        private const float kDefFilterWeight = -0.5f;
        /// <summary>
        /// Both are 0, matching the enum members the check resets to; they appear only in its log
        /// messages.
        /// </summary>
        private const uint kDefFilterType = 0;
        private const uint kDefStretchMode = 0;

        private const float kDefScreenshotAR = 1.3333334f;
        #endregion

        /// <summary>
        /// Runs from Init. Float keys are handled first because their values would fail the
        /// unsigned parse below. Every other value must parse as an unsigned integer: negative or
        /// fractional values are logged and skipped. Keys that parse but match no branch are
        /// ignored without a log entry.
        /// </summary>
        private void UpdateVideoParams_FromExchange()
        {
            try
            {
                Sims3UploadDownloadService service = DownloadManager.Instance.Sims3Exchange;
                // With no service, the defaults from SetDefaultAVI2FLVSettings stay and nothing is
                // logged.
                if (service != null)
                {
                    Parameter[] @params = service.getParameters(kDefVideoParamName);
                    if (@params == null || @params.Length == 0)
                    {
                        Log.LogMessage("Failed to get parameters from Web service");
                        // Returning here skips CheckAVI2FLVSettings, since only defaults have been
                        // set so far.
                        return;
                    }

                    foreach (Parameter p in @params)
                    {
                        if (String.Compare(p.key, kDefFilterWeightParamKey, true) == 0)
                        {
                            // Filter weight is a fp value
                            float fweight = 0.0f;
                            // An unparseable weight keeps the previous value. A parsed one is
                            // clamped later, so -2 becomes -1 and 0 becomes -0.5.
                            if (float.TryParse(p.value, out fweight))
                            {
                                mSettings.FilterWeight = fweight;
                            }
                            continue;
                        }

                        if (String.Compare(p.key, kDefScreenshotARParamKey, true) == 0)
                        {
                            // Aspect ratio is a fp value
                            float ftemp;
                            // Never clamped, so any float the service sends becomes the letterbox
                            // ratio used by ConvertScreenshot.
                            if (float.TryParse(p.value, out ftemp))
                            {
                                mScreenshotAR = ftemp;
                            }
                            continue;
                        }

                        uint value = 0;
                        if (!UInt32.TryParse(p.value, out value))
                        {
                            Log.LogMessage("Error parsing from Parameter with key: " + p.key + " and value: " + p.value);
                            continue;
                        }
                        
                        if (String.Compare(p.key, kDefBitrateParamKey, true) == 0)
                        {
                            // Example: 500 becomes 512000 bits per second. Values above 4194303
                            // exceed uint when multiplied; in the default unchecked context the
                            // product wraps, and the result then meets the 80 kbps floor like any
                            // other.
                            mSettings.BitRate = value * 1024;   // bitrate is kbps
                        }
                        else if (String.Compare(p.key, kDefQualityParamKey, true) == 0)
                        {
                            mSettings.Quality = value;
                        }
                        else if (String.Compare(p.key, kDefSpeedParamKey, true) == 0)
                        {
                            mSettings.Speed = value;
                        }
                        else if (String.Compare(p.key, kDefWidthParamKey, true) == 0)
                        {
                            mSettings.Width = value;
                        }
                        else if (String.Compare(p.key, kDefHeightParamKey, true) == 0)
                        {
                            mSettings.Height = value;
                        }
                        else if (String.Compare(p.key, kDefFPSParamKey, true) == 0)
                        {
                            // Only whole frame rates arrive here, since the value was parsed as
                            // uint; anything under 30 is raised to 30 by the check.
                            mSettings.Fps = value;
                        }
                        else if (String.Compare(p.key, kDefKeyFrameRateParamKey, true) == 0)
                        {
                            // Likewise whole numbers only; values under 25 are raised to 25 by the
                            // check.
                            mSettings.KeyFrameRate = value;
                        }
                        else if (String.Compare(p.key, kDefFilterTypeParamKey, true) == 0)
                        {
                            // The cast accepts any number; values at or above kFilterCount are
                            // reset by CheckAVI2FLVSettings.
                            mSettings.Filter = (VideoConversionSettings.FilterType)value;
                        }
                        else if (String.Compare(p.key, kDefStretchModeParamKey, true) == 0)
                        {
                            // Same as the filter: values at or above kStretchMode_Count are reset
                            // by the check.
                            mSettings.StretchMode = (VideoConversionSettings.StretchModeType)value;
                        }
                    }

                    // Runs after the whole list is read, so clamping sees the final values. An
                    // exception thrown earlier skips it and leaves whatever was assigned so far.
                    CheckAVI2FLVSettings();

                }
              }
            catch (Exception e)
            {
                // Swallowed so that Init carries on with whatever settings are in place.
                Log.LogMessage("Error getting Video Params from the Exchange", e);
            }
        }
        #endregion Default Params for Uploading
        #region Converters
        
        /// <summary>
        /// Returns true only when conversion and packaging both succeed; mCurItem.Sims3PacPath then
        /// points at the archive in the temp folder. On failure that archive is deleted, and
        /// errorInfo may hold a localized message. A null item returns false without taking the
        /// lock.
        /// </summary>
        public bool ConvertMediaForUpload(MediaItem item, ref string errorInfo)
        {
            if (item == null)
            {
                return false;
            }

            // mSettings, mResult and mCurItem belong to the single instance, so the lock keeps two
            // uploads from overwriting each other's paths and results.
            lock(mSyncRoot)
            {
                bool bRes = true;

                mCurItem = item;
                switch (mCurItem.Type)
                {
                    case ContentType.kVideo:
                        if (!ConvertAVI2FLV())
                        {
                            Log.LogMessage("Failed to convert avi: {0}", item.FilePath);
                            // Maps the native error code to a localized message. kSuccess and any
                            // value outside the enum leave errorInfo as the caller passed it.
                            switch (mResult.mErrorCode)
                            {

                                case VideoConversionResult.ErrorCodes.kContainerFormatNotSupportedError: // --> input container format (make sure it's an avi) 
                                    errorInfo = Strings.kError_VideoContainerNotSupported;
                                    break;
                                case VideoConversionResult.ErrorCodes.kInputCodecNotSupportedError: // --> input avi doesn't have one of the supported codecs (make sure it's raw or vp6) 
                                    errorInfo = Strings.kError_VideoInputCodec;
                                    break;
                                case VideoConversionResult.ErrorCodes.kInputParseError: // --> input moov is corrupted or the data in the avi is corrupted 
                                    errorInfo = Strings.kError_VideoParse;
                                    break;
                                case VideoConversionResult.ErrorCodes.kOutputEncodingNotSupportedError: // --> problem writing FLV moov header 
                                    errorInfo = Strings.kError_VideoOutputEncoding;
                                    break;
                                case VideoConversionResult.ErrorCodes.kOutputSizeNotSupportedError:
                                    errorInfo = Strings.kError_VideoOutputSize;
                                    break;
                                case VideoConversionResult.ErrorCodes.kOutputWriteError: // --> problem writing the output file 
                                    errorInfo = Strings.kError_VideoOutputWrite;
                                    break;
                                case VideoConversionResult.ErrorCodes.kSystemError:
                                    errorInfo = Strings.kError_VideoSystemError;
                                    break;
                                // An unknown error clears errorInfo, so the caller gets no
                                // specific message.
                                case VideoConversionResult.ErrorCodes.kUnkownError:
                                    errorInfo = String.Empty;
                                    break;
                            }
                            bRes = false;
                        }
                        break;

                    case ContentType.kScreenShotImage:
                        if (!ConvertScreenshot())
                        {
                            Log.LogMessage("Cannot convert screenshot: {0}", mCurItem.FilePath);
                            bRes = false;
                        }

                        break;

                    default:
                        Log.LogMessage("Cannot convert unknown media item type: {0}", mCurItem.FilePath);
                        // Returns from inside the lock without the cleanup below, since no
                        // temporary files were made for an unknown type.
                        return false;
                }
                // Packaging runs only after a successful conversion. It reads
                // mSettings.mOutputFile, which the conversion has just set.
                if (bRes)
                {
                    bRes = PackageMediaItemForUpload();
                }

                // Delete the temporary files
                DeleteFile(mSettings.mOutputFile);
                // DeleteFile catches every failure, so an unset path only produces a log entry
                // here.
                DeleteFile(mSettings.mThumbnailFile);

                if (!bRes)
                {
                    // Sims3PacPath is set near the start of PackageMediaItemForUpload, so a partly
                    // written archive is removed; if packaging never ran, whatever path the item
                    // held is tried instead.
                    DeleteFile(mCurItem.Sims3PacPath);
                }

                return bRes;
            }
        }
        #endregion Converters

        #region Defaults
        /// <summary>
        /// Sets the fixed output format and the numeric defaults. Filter and StretchMode are not
        /// assigned here, so they keep what they held, which on a fresh struct is the zero member
        /// of each. File paths are not touched either.
        /// </summary>
        private void SetDefaultAVI2FLVSettings()
        {

            mSettings.mAudioEncoding    = VideoConversionSettings.AudioEncoding.kAudEncADPCM;
            mSettings.mVideoEncoding    = VideoConversionSettings.VideoEncoding.kVidEncVP6;
            mSettings.mContainerFormat  = VideoConversionSettings.ContainerFormat.kContainerFLV;
            mSettings.BitRate           = kDefBitRate;
            // Both dimensions become 0, matching the DefaultValue attributes on Width and Height.
            mSettings.Height            = mSettings.Width        = 0;
            mSettings.Quality           = kDefQuality;
            mSettings.Speed             = kDefSpeed;
            mSettings.Fps               = kDefFps;
            mSettings.KeyFrameRate      = kDefKeyFrameRate;
            mSettings.FilterWeight      = kDefFilterWeight;
            // The method group becomes a delegate bound to this instance, so native progress calls
            // reach this object's mCurItem.
            mSettings.mCallback         = VideoConversionCallback_Handler;
            mSettings.mpCallbackClass   = IntPtr.Zero;
        }
        
        /// <summary>
        /// Copies only the eight numeric values, then clamps them. Encodings, filter, stretch mode,
        /// file paths and the callback stay as they are.
        /// </summary>
        private void SetAVI2FLVSettings(VideoConversionSettings settings)
        {
            mSettings.BitRate       = settings.BitRate;
            mSettings.Height        = settings.Height;
            mSettings.Width         = settings.Width;
            mSettings.Quality       = settings.Quality;
            mSettings.Speed         = settings.Speed;
            mSettings.Fps           = settings.Fps;
            mSettings.KeyFrameRate  = settings.KeyFrameRate;
            mSettings.FilterWeight  = settings.FilterWeight;

            CheckAVI2FLVSettings();
        }
        
        /// <summary>
        /// Clamps in place rather than rejecting: each out-of-range value is replaced by a default
        /// or by the nearest bound, and only the two enum resets are logged.
        /// </summary>
        private void CheckAVI2FLVSettings()
        {
            // Integer division: 81919 bits gives 79 and is reset to 4000000, while 81920 gives 80
            // and is kept. A zero bitrate also falls back to the default.
            if (mSettings.BitRate / 1024 < 80) // minimum 80 kbps, otherwise return default
            {
                mSettings.BitRate = kDefBitRate;
            }
            // Quality is capped at 10000; lower values, including 0, are kept.
            if (mSettings.Quality > kDefQuality)
            {
                mSettings.Quality = kDefQuality;
            }
            // Speeds 0 to 18 pass; 19 or more go back to 10, not to 18.
            if (mSettings.Speed > 18)
            {
                mSettings.Speed = kDefSpeed;
            }
            // Raised rather than capped: 24 becomes 30, while 60 is kept.
            if (mSettings.Fps < kDefFps)
            {
                mSettings.Fps = kDefFps;
            }
            // Same rule: a key frame rate of 10 becomes 25.
            if (mSettings.KeyFrameRate < kDefKeyFrameRate)
            {
                mSettings.KeyFrameRate = kDefKeyFrameRate;
            }

            // Keeps the weight within -1 to -0.5: -0.75 passes, -3 becomes -1 and 0.2 becomes
            // -0.5.
            if (mSettings.FilterWeight < kMinFilterWeight)
            {
                mSettings.FilterWeight = kMinFilterWeight; 
            }
            else if (mSettings.FilterWeight > kDefFilterWeight)
            {
                mSettings.FilterWeight = kDefFilterWeight; 
            }

            // Validate Filter
            if (mSettings.Filter < 0 || mSettings.Filter >= VideoConversionSettings.FilterType.kFilterCount)
            {
                // Any value of kFilterCount or more, for example 3 from the service, is logged and
                // reset to kFilterCardinalSpline.
                Log.LogMessage("MediaManager: Unsupported Filter type, defaulting to {0}", kDefFilterType);
                mSettings.Filter = VideoConversionSettings.FilterType.kFilterCardinalSpline;
            }
            // Validate StrechMode
            if (mSettings.StretchMode < 0 || mSettings.StretchMode >= VideoConversionSettings.StretchModeType.kStretchMode_Count)
            {
                // Any stretch mode of kStretchMode_Count or more, such as 2, is logged and falls
                // back to kStretchMode_PreserveAR.
                Log.LogMessage("MediaManager: Unsupported StretchMode type, defaulting to {0}", kDefStretchMode);
                mSettings.StretchMode = VideoConversionSettings.StretchModeType.kStretchMode_PreserveAR;
            }
        }
        #endregion Defaults

        #region Private Member functions
        /// <summary>
        /// Returns mResult.mbSuccess as written by the native call. ConvertMediaForUpload later
        /// reads the error code in mResult, and PackageMediaItemForUpload reads the video length.
        /// </summary>
        private bool ConvertAVI2FLV()
        {
            if (mCurItem == null)
            {
                return false;
            }

            // Reset to defaults if invalid
            if (!mbInited)
            {
                // Without a completed Init the service values were never loaded, so the defaults,
                // including the progress callback, are put in place before converting.
                SetDefaultAVI2FLVSettings();
            }

            mSettings.mInputFile = mCurItem.FilePath;
            // Generate name for output file in temp folder
            mSettings.mOutputFile = Path.Combine(Path.GetTempPath(), mCurItem.ContentName + kFlvExt);
            // Both temp names come from ContentName: an item named MyClip gives MyClip.flv and
            // MyClip.png in the temp folder. Items with the same name reuse the same paths, one at
            // a time under the lock.
            mSettings.mThumbnailFile = Path.Combine(Path.GetTempPath(), mCurItem.ContentName + kPngExt);
            VideoConverter_ConvertAVI2FLV(mSettings, ref mResult);
            return mResult.mbSuccess;
        }

        /// <summary>
        /// Writes the screenshot to the temp folder under ContentName with its original extension
        /// and format, padded with black bars to reach mScreenshotAR. Any exception, such as an
        /// unreadable image, is logged and gives false.
        /// </summary>
        private bool ConvertScreenshot()
        {
            if (mCurItem == null)
            {
                return false;
            }

            try
            {
                mSettings.mInputFile = mCurItem.FilePath;
                mSettings.mOutputFile = Path.Combine(Path.GetTempPath(), mCurItem.ContentName 
                    + Path.GetExtension(mSettings.mInputFile));

                using (Bitmap bmpInput = new Bitmap(mSettings.mInputFile))
                {
                    // Width over height as a float, for example 1.0 for 400x400 and 2.0 for
                    // 800x400.
                    float inputAR = (float)bmpInput.Width / bmpInput.Height;
                    // Exact float equality: only an input whose ratio is the very same float skips
                    // the padding, and anything merely close is padded.
                    if (inputAR == mScreenshotAR)
                    {
                        // Aspect Ratio is the same, just copy the input file
                        using(Bitmap bmpOutput = new Bitmap(bmpInput))
                        {
                            // The copy is saved in the input's own format, so a JPEG stays a JPEG
                            // at the output path.
                            bmpOutput.Save(mSettings.mOutputFile, bmpInput.RawFormat);

                            return true;
                        }
                    }

                    // Calculate the crop and letterbox size
                    int inputWidth = bmpInput.Width;
                    int inputHeight = bmpInput.Height;
                    int letterboxWidth = inputWidth;
                    int letterboxHeight = inputHeight;
                    int offsetX = 0, offsetY = 0;
                    // An image narrower than the target gets side bars and a wider one gets top
                    // and bottom bars; the other dimension keeps the input size.
                    if (inputAR < mScreenshotAR)
                    {
                        // Add left and right bars
                        letterboxWidth = (int)(inputHeight * mScreenshotAR);
                        // Example with the default ratio: 400x400 gives letterboxWidth 533,
                        // truncated from about 533.33, and offsetX 66, which centres the image.
                        offsetX = (letterboxWidth - inputWidth) / 2;
                    }
                    else
                    {
                        // Add top and bottom bars
                        letterboxHeight = (int)(inputWidth / mScreenshotAR);
                        // Example with the default ratio: 800x400 has ratio 2.0, so
                        // letterboxHeight comes to about 600 and offsetY to about 100.
                        offsetY = (letterboxHeight - inputHeight) / 2;
                    }

                    // The padded canvas must be at least as large as the input in both directions;
                    // otherwise the sizes are logged and no file is written.
                    if (letterboxHeight < inputHeight || letterboxWidth < inputWidth)
                    {
                        Log.LogMessage("Error calculating screenshot op params {0}x{1} for ip {2}x{3}", letterboxWidth, letterboxHeight, inputWidth, inputHeight);
                        return false;
                    }

                    // Draw crop+letterbox
                    using (Bitmap bmpOutput = new Bitmap(letterboxWidth, letterboxHeight))
                    {
                        using(Graphics graphics = Graphics.FromImage(bmpOutput))
                        {
                            // Black fills the bars. The image is drawn at its own pixel size at
                            // the offsets, so it is centred and never scaled.
                            graphics.Clear(Color.Black);

                            graphics.DrawImageUnscaled(bmpInput, offsetX, offsetY);
                        }

                        // Saved with the input's format, so the content matches the extension the
                        // output name took from the input.
                        bmpOutput.Save(mSettings.mOutputFile, bmpInput.RawFormat);

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("Error converting screenshot", e);
                return false;
            }
        }


        /// <summary>
        /// Builds a Sims3Pack in the temp folder from mSettings.mOutputFile, adding a video's
        /// thumbnail and length when present. Each failure is logged and returns false. The finally
        /// block closes the archive on every path.
        /// </summary>
        private bool PackageMediaItemForUpload()
        {
            if (mCurItem == null)
            {
                return false;
            }

            string thumbFile = string.Empty;
            Sims3Pack package = new Sims3Pack();

            try
            {
                string path     = Path.GetTempPath();
                string fileName = mCurItem.ContentName + ".sims3pack";
                string sims3Pac = Path.Combine(path, fileName);

                // Recorded before anything can fail, so ConvertMediaForUpload can delete a partial
                // archive and MoveMediaItemToConvertedFolder can delete the finished one.
                mCurItem.Sims3PacPath = sims3Pac;
                // Delete if a Sims3Pack file already exists with this name
                if (File.Exists(sims3Pac))
                {
                    // An older archive for an item of the same name is removed first so the new
                    // one is written from scratch.
                    DeleteFile(sims3Pac);
                }

                string mediaFile            = mSettings.mOutputFile;
                Sims3Pack.Metadata metadata = new Sims3Pack.Metadata();

                // Open a new Sims3 pack archive
                if (!package.Open(sims3Pac, Sims3Pack.AccessMode.kWriteAccess))
                {
                    Log.LogMessage("Error opening archive: " + sims3Pac);
                    return false;
                }
                package.DisplayDescription  = mCurItem.Description;
                package.DisplayName         = mCurItem.ContentName;
                package.ExportType          = mCurItem.Type;

                // Add metadata for this media item
                metadata.NoOfThumbs = 1;
                // Only videos get a thumbnail file and a length; for a screenshot thumbFile stays
                // empty and the thumbnail step below is skipped.
                switch (mCurItem.Type)
                {
                    case ContentType.kVideo:
                        thumbFile = mSettings.mThumbnailFile;
                        metadata.VideoLength = mResult.mVideoLength;
                        break;
                }

                // Add the media item to the Sims 3 pack with a unique id and metadata
                if (!package.AddFile(mediaFile, System.Guid.NewGuid().ToString(), mCurItem.Type, metadata))
                {
                    Log.LogMessage("Error adding file: " + mediaFile + " for archive: " + sims3Pac);
                    return false;
                }

                // Add the thumbnail to the Sims 3 Pack
                if (!string.IsNullOrEmpty(thumbFile) && File.Exists(thumbFile))
                {
                    // A missing thumbnail file is not an error, but a thumbnail that exists and
                    // cannot be added fails the whole package.
                    if (!package.AddThumbnail(thumbFile, Guid.NewGuid().ToString()))
                    {
                        Log.LogMessage("Error adding thumb file: " + thumbFile + " for archive: " + sims3Pac);
                        return false;
                    }
                }

                // Write out the Sims3Pack file
                if (!package.GenerateArchiveFile())
                {
                    Log.LogMessage("Error generating archive: " + sims3Pac);
                    return false;
                }
                // Reached only after the archive file has been generated.
                return true;
            }
            catch (Exception e)
            {
                Log.LogMessage("Error packaging archive: ", e);
                return false;
            }
            finally
            {
                package.Close();
            }
        }

        /// <summary>
        /// Forwards progress to the current item; with no current item the update is logged and
        /// dropped.
        /// </summary>
        private void UpdateProgress(int frame, int totFrames, int percent)
        {
            if (mCurItem == null)
            {
                Log.LogMessage("Current item is null, cannot update progress");
                return;
            }
            mCurItem.UpdateTransferProgress(frame, totFrames, percent);
        }

        /// <summary>
        /// Called by the native converter during ConvertAVI2FLV with frame counts. Example: frame
        /// 150 of 600 gives 25 percent. A total of 0 leaves the percent at 0 instead of dividing by
        /// zero.
        /// </summary>
        private void VideoConversionCallback_Handler(UInt32 curFrame, UInt32 totalFrames)
        {
            float percent = 0.0f;
            if (totalFrames > 0)
            {
                percent = ((float)curFrame / totalFrames) * 100.0f;
            }

            // The percent is truncated toward zero, so frame 599 of 600 reports 99.
            UpdateProgress((int)curFrame, (int)totalFrames, (int)percent);
        }
        #endregion Private Member functions
        #endregion Member functions
        #endregion Video Converter

        #region Static Member functions

        /// <summary>
        /// True only when the file's own folder equals one of the converted folders, compared
        /// without case; files in their subfolders do not count. Relies on Init having set both
        /// paths.
        /// </summary>
        internal bool IsConvertedMedia(string fullPath)
        {
            FileInfo fi = new FileInfo(fullPath);
            return (String.Compare(mConvertedScreenshotFolder, fi.DirectoryName, true) == 0 ||
                    String.Compare(mConvertedVideoFolder, fi.DirectoryName, true) == 0);
        }

        /// <summary>
        /// Catches and logs every exception, so callers use it for cleanup without try blocks.
        /// File.Delete does not throw for a path that does not exist, so a missing file still
        /// returns true.
        /// </summary>
        private static bool DeleteFile(string fileName)
        {
            try
            {
                // Remove the file
                File.Delete(fileName);
                return true;
            }
            catch (Exception e)
            {
                Log.LogMessage("Error deleting file" + fileName, e);
                return false;
            }
        }

        /// <summary>
        /// A null or empty name gives null rather than an exception.
        /// </summary>
        private static MediaItem GetMediaItem(string fileName, ContentType mediaType)
        {
            MediaItem info = null;

            if (!String.IsNullOrEmpty(fileName))
            {
                FileInfo fi = new FileInfo(fileName);
                info = GetMediaItem(fi, mediaType);
            }

            return info;
        }

        /// <summary>
        /// The item's state is kMediaProcessed for files already in a converted folder and
        /// kReadyToProcessMedia elsewhere; a null FileInfo gives null.
        /// </summary>
        private static MediaItem GetMediaItem(FileInfo file, ContentType mediaType)
        {
            MediaItem info = null;
            if (file != null)
            {
                TransferState state = TransferState.kReadyToProcessMedia;
                if ((String.Compare(file.DirectoryName, mConvertedScreenshotFolder, true) == 0 ||
                     String.Compare(file.DirectoryName, mConvertedVideoFolder, true) == 0))
                {
                    state = TransferState.kMediaProcessed;
                }

                info = new MediaItem(state);
                info.Type = mediaType;
                info.FilePath = file.FullName;
                // For example, C:\Videos\Party.avi gives ContentName and Description Party. That
                // name later names the temp FLV, PNG and Sims3Pack files.
                info.ContentName = Path.GetFileNameWithoutExtension(file.FullName);
                info.Description = info.ContentName;
                // FileSize is left unset for a file that does not exist.
                if (file.Exists)
                {
                    info.FileSize = file.Length;
                }
            }
            return info;
        }
        
        /// <summary>
        /// Compares only the final extension, without case, against .jpg and .jpeg; a null or
        /// extensionless name returns false.
        /// </summary>
        internal static bool IsScreenShot(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            foreach (string supportedExt in kScreenshotTypes)
            {
                if (String.Compare(ext, supportedExt, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts JPEG screenshots and .avi videos only; .flv and .png files are not media items
        /// here.
        /// </summary>
        public static bool IsMediaItem(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return false;
            }
            // The AVI extension and the screenshot extensions are matched without case.
            return (IsScreenShot(filePath) || String.Compare(Path.GetExtension(filePath), kAviExt, true) == 0);
        }

        /// <summary>
        /// Same test as the string overload, reading the extension from the FileInfo.
        /// </summary>
        public static bool IsMediaItem(FileInfo info)
        {
            if (info == null)
            {
                return false;
            }
            
            return (IsScreenShot(info.FullName) 
                || String.Compare(info.Extension, kAviExt, true) == 0);
        }

        /// <summary>
        /// Screenshots are tested first, so any file that passes IsMediaItem and is not a JPEG is
        /// an .avi and becomes a video item.
        /// </summary>
        public static MediaItem GetMediaItem(FileInfo info)
        {
            if (info == null || !IsMediaItem(info))
            {
                return null;
            }
            if (IsScreenShot(info.FullName))
            {
                return GetMediaItem(info, ContentType.kScreenShotImage);
            }
            return GetMediaItem(info, ContentType.kVideo);
        }

        /// <summary>
        /// Moves the source file into the converted folder for its type under its own file name,
        /// then deletes the uploaded Sims3Pack even if the move failed. Depends on Init having set
        /// the static folder paths.
        /// </summary>
        public static void MoveMediaItemToConvertedFolder(MediaItem item)
        {
            if (item == null)
            {
                Log.LogMessage("Cannot move a null media item");
                return;
            }

            string convertedFolder = mConvertedVideoFolder;
            if (item.Type == ContentType.kScreenShotImage)
            {
                convertedFolder = mConvertedScreenshotFolder;
            }

            string destFile = Path.Combine(convertedFolder, item.FileName);
            if (!Utility.MoveFile(item.FilePath, destFile, false))
            {
                Log.LogMessage("Failed to move media file {0} to {1}", item.FilePath, destFile);
            }
            DeleteFile(item.Sims3PacPath);
        }

        public static bool IsMediaType(ContentType type)
        {
            return (type == ContentType.kVideo || type == ContentType.kScreenShotImage);
        }

        /// <summary>
        /// Opens the archive only to read its export type and closes it straight away. A null,
        /// empty or missing path, or one that cannot be opened, gives false.
        /// </summary>
        public static bool ContainsMedia(string sims3Pack)
        {
            if (String.IsNullOrEmpty(sims3Pack))
            {
                return false;
            }

            if (!File.Exists(sims3Pack))
            {
                return false;
            }

            // Open the source package file
            Sims3Pack sourcePack = new Sims3Pack();
            if(!sourcePack.Open(sims3Pack, Sims3Pack.AccessMode.kReadAccess))
            {
                Log.LogMessage("ContainsMedia", "Failed to open Sims3pack file: " + sims3Pack);
                return false;
            }

            // See if it's of video or screenshot type
            ContentType exportType = sourcePack.ExportType;
            sourcePack.Close();
            return IsMediaType(exportType);
        }
        /// <summary>
        /// Writes each entry of a media Sims3Pack next to the archive and returns true when at
        /// least one entry was written. Entries that would land outside that folder, that already
        /// exist, or that fail to extract are logged and skipped. The archive is opened twice: once
        /// inside ContainsMedia and again here.
        /// </summary>
        public static bool ExtractMedia(string sims3Pack)
        {
            if (!ContainsMedia(sims3Pack))
            {
                return false;
            }

            // Open the source package file
            Sims3Pack sourcePack = new Sims3Pack();
            if(!sourcePack.Open(sims3Pack, Sims3Pack.AccessMode.kReadAccess))
            {
                Log.LogMessage("ContainsMedia", "Failed to open Sims3pack file: " + sims3Pack);
                return false;
            }
            ContentType exportType = sourcePack.ExportType;

            // Create destination files for the media files extracted
            string destFolder = Path.GetDirectoryName(sims3Pack);
            // For entries with no stored name, videos get .flv and screenshots get .jpg.
            // ContainsMedia has already limited the type to those two.
            string destFileExt = kPackageExt;
            if (exportType == ContentType.kVideo)
            {
                destFileExt = kFlvExt;
            }
            else if (exportType == ContentType.kScreenShotImage)
            {
                destFileExt = kJpgExt;
            }
            string destFile = string.Empty;

            bool bFilesExtracted = false;
            // Extract the media files from the Sims3Pack
            try
            {
                foreach (Sims3Pack.FileEntry fe in sourcePack.FileEntries)
                {
                    if (String.IsNullOrEmpty(fe.FileName))
                    {
                        // Set the file name to be the package id plus proper extension --
                        // we don't have an name for the file for some reason
                        destFile = fe.PackageId + destFileExt;
                    }
                    else
                    {
                        // A stored name is used as is and may contain folder parts, which is why
                        // the containment check below runs on the combined path.
                        destFile = fe.FileName;
                    }

                    destFile = Path.Combine(destFolder, destFile);
                    // Names such as ..\x.jpg, or a rooted name, resolve outside destFolder and are
                    // rejected here. Path.Combine returns a rooted name unchanged.
                    if (!IsInsideFolder(destFolder, destFile))
                    {
                        Log.LogMessage("ExtractMedia", "File entry lies outside the destination folder: " + fe.FileName);
                        continue;
                    }
                    // Existing files are never overwritten; FileMode.CreateNew below would also
                    // refuse them.
                    if (File.Exists(destFile))
                    {
                        Log.LogMessage("ExtractMedia", "There already exists a file with this name: " + destFile);
                        continue;
                    }
                
                    // Create a copy stream for writing to the destination file
                    FileStream cs = new FileStream(destFile, FileMode.CreateNew);
                    try
                    {
                        // The finally block closes the stream before each continue or the next
                        // entry, so every created file is released even when extraction fails.
                        if (!sourcePack.ExtractFile(fe, cs))
                        {
                            Log.LogMessage("ExtractMedia", "There was an error extracting fileEntry with this name: " + fe.FileName);
                            continue;
                        }
                    
                        // One successful entry is enough for a true result.
                        bFilesExtracted = true;
                    }
                    catch (Exception e)
                    {
                        Log.LogMessage("ExtractMedia", "There was an exception extracting media: " + destFile, e);
                        continue;
                    }
                    finally
                    {
                        // Close the destination file
                        cs.Close();
                    }
                }
            }
            finally
            {
                // Close the source package
                sourcePack.Close();
            }
            
            return bFilesExtracted;
        }

        /// <summary>
        /// Resolves both paths to full form and checks a prefix, ignoring case; an empty folder
        /// means the current directory. The trailing separator makes C:\Media match C:\Media\a.jpg
        /// but not C:\MediaOld\a.jpg.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFolder = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFolder += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the whole file into one array with a single Read call. A missing file, a short
        /// read or any exception gives null.
        /// </summary>
        public static byte[] GetImageData(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                using (FileStream fs = File.OpenRead(fileName))
                {
                    byte[] imgData = new byte[fs.Length];
                    if (fs.Read(imgData, 0, (int)fs.Length) != fs.Length)
                    {
                        imgData = null;
                    }

                    return imgData;
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("MediaManager", "Error loading image " + fileName, e);
                return null;
            }
        }
        
        /// <summary>
        /// Uses none of the instance fields and does not take mSyncRoot, so it does not wait for a
        /// running conversion.
        /// </summary>
        public static byte[] GetAVIThumbnail(string fileName)
        {
            AVIInfo aviInfo = new AVIInfo();
            // The native call fills the AVI info, and the thumbnail bytes are copied into a
            // managed array. A false return gives null, so callers must handle a missing
            // thumbnail.
            if (!VideoConverter_GetAVIInfo(fileName, ref aviInfo))
            {
                Log.LogMessage("MediaManager", "Error Getting Info for AVI: " + fileName);
                return null;
            }
            return Utility.TakeNativeBytes(aviInfo.mThumbnailData, aviInfo.mThumbnailSize);
        }

        #endregion Static Member Functions

        /// <summary>
        /// Lock for ConvertMediaForUpload; an instance field is enough because only the one
        /// instance exists.
        /// </summary>
        private object mSyncRoot = new object();

        private MediaManager() { }
        /// <summary>
        /// Created by the static initializer before the static constructor body calls
        /// VideoConverter_Init; the private constructor does no work, so that order has no effect.
        /// </summary>
        private static readonly MediaManager sInstance = new MediaManager();
        internal static MediaManager Instance
        {
            get 
            {
                return sInstance;
            }
        }

        internal delegate void MediaItemUpdateCallback(MediaItemUpdateArgs e);
        /// <summary>
        /// Describes a media item being added, removed or renamed. Only the three-argument
        /// constructor sets OldFileName; the two-argument one leaves it null.
        /// </summary>
        public class MediaItemUpdateArgs : EventArgs
        {
            /// <summary>
            /// Numbered from zero in declaration order: kAdd 0, kRemove 1, kRename 2.
            /// </summary>
            public enum MediaItemUpdateType : uint
            {
                kAdd=0,
                kRemove,
                kRename,
            }

            public MediaItemUpdateArgs(MediaItemUpdateType type, MediaItem item)
                :this(type, item, null)
            {
            }
            public MediaItemUpdateArgs(MediaItemUpdateType type, MediaItem item, string oldFileName)
            {
                mUpdateType = type;
                mItem = item;
                mOldFileName = oldFileName;
            }

            public MediaItemUpdateType UpdateType
            {
                get { return mUpdateType; }
            }
            public MediaItem Item
            {
                get { return mItem; }
            }
            public string OldFileName 
            { 
                get {return mOldFileName; } 
            }

            private MediaItemUpdateType mUpdateType;
            private MediaItem mItem;
            private string mOldFileName;
        }
    }
}
