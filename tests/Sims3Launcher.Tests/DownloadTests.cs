/*
 * Runs download tests end to end against a local Python exchange server. ExchangeServerFixture
 * builds a valid pack and a broken file in a temporary folder, starts exchange_server.py on a free
 * loopback port, and waits until it accepts connections. xUnit shares the fixture across
 * DownloadTests and disposes it afterwards. Each test points both exchange services at a URL and
 * queues a command as the command line would. It then waits for the item's completed or error
 * event and checks the item's state, status text, file and panel row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Sims3Launcher.Localization;
using Sims3Launcher.UI.Controls;
using Xunit;

namespace Sims3Launcher.Tests
{
    /// <summary>
    /// stubs/exchange_server.py on a free port, serving 1001 (a pack) and 1003 (a broken file), with
    /// one account.
    /// </summary>
    public sealed class ExchangeServerFixture : IDisposable
    {
        /// <summary>
        /// The GUID keeps each run's folder separate from any other run's.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "exchange-tests-" + Guid.NewGuid().ToString("N"));
        public readonly byte[] PackageData = new byte[5000];
        public readonly string ServiceUrl;
        private readonly Process mServer;

        public ExchangeServerFixture()
        {
            Directory.CreateDirectory(Folder);
            // The fixed seed 3 gives the same bytes on every run, and the download test compares
            // the extracted file against them.
            new Random(3).NextBytes(PackageData);
            PackageData[0] = (byte)'X';
            string package = Path.Combine(Folder, "lamp.package");
            File.WriteAllBytes(package, PackageData);
            Sims3Pack pack = new Sims3Pack();
            // The pack is named after asset id 1001, which the tests ask for.
            Assert.True(pack.Open(Path.Combine(Folder, "1001.Sims3Pack"), Sims3Pack.AccessMode.kWriteAccess));
            pack.DisplayName = "Exchange Lamp";
            pack.ExportType = ContentType.kObject;
            Assert.True(pack.AddFile(package, Guid.NewGuid().ToString(), ContentType.kObject));
            Assert.True(pack.GenerateArchiveFile());
            pack.Close();
            // 1003 holds plain text rather than a pack, and it is the id the kServerError case
            // asks for.
            File.WriteAllText(Path.Combine(Folder, "1003.Sims3Pack"), "not a pack");
            // The single account line holds an email and a password separated by a space, and
            // StoreOfferNeedsTheStoreToken logs in with it.
            File.WriteAllText(Path.Combine(Folder, "accounts.txt"), "tester@example.com secret\n");

            int port = FreePort();
            // The paths are quoted so that spaces in the stubs or temp folders survive.
            // UseShellExecute false starts python3 directly.
            mServer = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} \"{2}\"",
                Path.Combine(StubsFolder(), "exchange_server.py"), port, Folder)) { UseShellExecute = false });
            ServiceUrl = "http://127.0.0.1:" + port + "/axis2/services/Sims3UploadDownloadService";
            // Polls up to 100 times at 100 ms, about ten seconds. If the server never listens, the
            // loop simply ends and the tests fail later.
            for (int i = 0; i < 100 && !Accepts(port); i++)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Found from this source file's place in the tree, wherever the tests are built to.
        /// </summary>
        public static string StubsFolder([CallerFilePath] string sourceFile = "")
        {
            // CallerFilePath supplies this source file's compile-time path, so stubs resolves two
            // folders above tests/Sims3Launcher.Tests.
            return Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "stubs");
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port, and stopping the listener releases it for
            // the server.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool Accepts(int port)
        {
            try
            {
                // Connects and closes at once. A refused connection throws SocketException, which
                // here means not listening yet.
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // WaitForExit makes sure the server process has ended before its folder is deleted
            // recursively.
            mServer.Kill();
            mServer.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Downloads asked for by command, as from the launcher's command line, with the exchange
    /// service pointed at the stand-in.
    /// </summary>
    [Collection("Launcher")]
    public class DownloadTests : IClassFixture<ExchangeServerFixture>
    {
        private readonly LauncherFixture mLauncher;
        private readonly ExchangeServerFixture mServer;
        /// <summary>
        /// xUnit builds a new instance for each test, so this list starts empty every time.
        /// </summary>
        private readonly List<TransferEventArgs> mEvents = new List<TransferEventArgs>();

        public DownloadTests(LauncherFixture launcher, ExchangeServerFixture server)
        {
            mLauncher = launcher;
            mServer = server;
        }

        /// <summary>
        /// Runs the command and waits for the item's last event (completed or error), noting each
        /// event with the item's state at that time.
        /// </summary>
        private TransferItemBase Download(string serviceUrl, List<string> states, params string[] command)
        {
            // The plain exchange and the private secure one, reached by reflection, are both
            // pointed at the same URL.
            DownloadManager.Instance.Sims3Exchange.Url = serviceUrl;
            SecureExchange.Url = serviceUrl;
            DownloadManager.TransferUpdateHandler handler = delegate (object sender, TransferEventArgs e)
            {
                // Progress events are skipped, so states holds only the queued, started, completed
                // and error steps.
                if (TransferEventType.kProgress != e.EventType)
                {
                    lock (mEvents)
                    {
                        mEvents.Add(e);
                        // Records entries such as "kStarted kDownloading": the event type, then
                        // the item's state at that moment.
                        states.Add(e.EventType + " " + e.Item.XferState);
                    }
                }
            };
            DownloadManager.Instance.OnTransferUpdate += handler;
            try
            {
                AppManager.Instance.AddCommandToQueue(new CommandMessageData(command));
                // Returns once any completed or error event has arrived, and the item of the last
                // recorded event is the result.
                mLauncher.WaitFor(() => mEvents.Any(e => TransferEventType.kCompleted == e.EventType || TransferEventType.kError == e.EventType));
                return mEvents.Last().Item;
            }
            finally
            {
                // Unsubscribing in finally keeps later downloads' events out of this list even
                // when the wait fails.
                DownloadManager.Instance.OnTransferUpdate -= handler;
            }
        }

        private static SecureSims3UploadDownloadService SecureExchange
        {
            get { return Launcher.Field<SecureSims3UploadDownloadService>(DownloadManager.Instance, "mSecureExchange"); }
        }

        private bool HasRow(TransferItemBase item)
        {
            // A row counts only when it is visible and bound to this exact item instance.
            return mLauncher.Rows<BaseTransferControl>().Any(row => row.Visible && row.TransferItem == item);
        }

        [Fact]
        public void AssetIsDownloadedIntoTheDownloadsFolderAndListed()
        {
            List<string> states = new List<string>();
            TransferItemBase item = Download(mServer.ServiceUrl, states, "-assetid", "1001");
            try
            {
                // The full sequence is queued while ready to download, started while downloading,
                // and completed while ready to install.
                Assert.Equal(new string[] { "kQueued kReadyToDownload", "kStarted kDownloading", "kCompleted kReadyToInstall" }, states);
                Assert.Equal(ContentManager.Instance.ImportsFolder, Path.GetDirectoryName(item.FilePath));
                Sims3Pack pack = new Sims3Pack();
                Assert.True(pack.Open(item.FilePath, Sims3Pack.AccessMode.kReadAccess));
                Assert.Equal("Exchange Lamp", pack.DisplayName);
                MemoryStream data = new MemoryStream();
                Assert.True(pack.ExtractFile(pack.FileEntries[0], data));
                pack.Close();
                // The extracted content must equal the seeded PackageData byte for byte.
                Assert.Equal(mServer.PackageData, data.ToArray());
                mLauncher.WaitFor(() => HasRow(item));
            }
            finally
            {
                File.Delete(item.FilePath);
            }
        }

        [Fact]
        public void StoreOfferNeedsTheStoreToken()
        {
            SecureExchange.Url = mServer.ServiceUrl;
            // Asks the server for a real token for its one account.
            string token = SecureExchange.getEncryptedAuthToken("tester@example.com", "secret");
            TransferItemBase item = Download(mServer.ServiceUrl, new List<string>(), "-offerid", "1001", "-storetoken", token);
            // The file is deleted at once, and the item keeps its state and path for the checks
            // that follow.
            File.Delete(item.FilePath);
            Assert.Equal(TransferState.kReadyToInstall, item.XferState);
            Assert.Equal(ContentManager.Instance.ImportsFolder, Path.GetDirectoryName(item.FilePath));

            // Clearing the list means the wait and mEvents.Last() see only the second download's
            // events.
            mEvents.Clear();
            // Prefixing "0" spoils the token, so the offer is refused as a client error.
            item = Download(mServer.ServiceUrl, new List<string>(), "-offerid", "1001", "-storetoken", "0" + token);
            Assert.Equal(TransferResultCode.kClientError, mEvents.Last().ResultCode);
            Assert.Equal("Please log in to the store again.", item.StatusText);
        }

        [Theory]
        [InlineData("999", TransferResultCode.kClientError, "The item 999 is not on the exchange.")]
        [InlineData("1003", TransferResultCode.kServerError, "The service could not complete the request.")]
        public void ServerErrorShowsOnTheRow(string assetId, TransferResultCode code, string status)
        {
            TransferItemBase item = Download(mServer.ServiceUrl, new List<string>(), "-assetid", assetId);
            Assert.Equal(code, mEvents.Last().ResultCode);
            Assert.Equal(status, item.StatusText);
            Assert.Equal(TransferState.kTransferError, item.XferState);
            mLauncher.WaitFor(() => HasRow(item));
        }

        [Fact]
        public void UnreachableServerShowsOnTheRow()
        {
            // A port that FreePort has just released has no listener, so the connection fails.
            string closed = "http://127.0.0.1:" + ExchangeServerFixture.FreePort() + "/axis2/services/Sims3UploadDownloadService";
            TransferItemBase item = Download(closed, new List<string>(), "-assetid", "1001");
            // Only a non-success result is required, not a particular code.
            Assert.NotEqual(TransferResultCode.kSuccess, mEvents.Last().ResultCode);
            // With no manifest, the row is named by the id asked for.
            Assert.Equal("1001", item.ContentName);
            Assert.Equal(string.Format(Strings.kError_DownloadFailed, item.ContentName), item.StatusText);
            mLauncher.WaitFor(() => HasRow(item));
        }
    }
}
