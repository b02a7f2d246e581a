using System;
using System.IO;

namespace Sims3Launcher
{
    /// <summary>
    /// What the launcher's command line asks for:
    ///   [-fromgame] [-assetid id | -offerid id -storetoken token] [file.Sims3Pack]
    /// A second start sends this to the running launcher through WM_COPYDATA. The form's
    /// CommandMessageBinder lets only this assembly's types, enums, strings and primitives through,
    /// so the fields stay of those kinds.
    /// </summary>
    [Serializable]
    public class CommandMessageData
    {
        private const string kFromGameArg = "-fromgame";
        private const string kAssetIdArg = "-assetid";
        private const string kOfferIdArg = "-offerid";
        private const string kStoreTokenArg = "-storetoken";

        private bool mbLaunchedFromGame;
        private DownloadType mDownloadType = DownloadType.kUnspecified;
        private string mDownloadId = string.Empty;
        private string mStoreToken = string.Empty;
        private string mInputFile = string.Empty;

        /// <summary>
        /// Unknown arguments are skipped. The pack path is made absolute here, because the
        /// launcher that installs it may run in another folder.
        /// </summary>
        public CommandMessageData(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                bool bHasValue = (i + 1 < args.Length);

                if (0 == string.Compare(arg, kFromGameArg, true))
                {
                    mbLaunchedFromGame = true;
                }
                else if (0 == string.Compare(arg, kAssetIdArg, true) && bHasValue)
                {
                    mDownloadType = DownloadType.kAssetId;
                    mDownloadId = args[++i];
                }
                else if (0 == string.Compare(arg, kOfferIdArg, true) && bHasValue)
                {
                    mDownloadType = DownloadType.kOfbId;
                    mDownloadId = args[++i];
                }
                else if (0 == string.Compare(arg, kStoreTokenArg, true) && bHasValue)
                {
                    mStoreToken = args[++i];
                }
                else if (arg.EndsWith(Constants.kSims3PacExt, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        mInputFile = Path.GetFullPath(arg);
                    }
                    catch (Exception)
                    {
                        mInputFile = arg;
                    }
                }
            }
        }

        public bool LaunchedFromGame
        {
            get { return mbLaunchedFromGame; }
        }

        /// <summary>
        /// kUnspecified when no download is asked for.
        /// </summary>
        public DownloadType DlType
        {
            get { return mDownloadType; }
        }

        public string DownloadId
        {
            get { return mDownloadId; }
        }

        public string StoreToken
        {
            get { return mStoreToken; }
        }

        /// <summary>
        /// The .Sims3Pack file to install, or empty.
        /// </summary>
        public string InputFile
        {
            get { return mInputFile; }
        }
    }
}
