/*
 * Uploads files from the Upload panel to the local exchange server that ExchangeServerFixture
 * runs. The Sims3Exchange URL points at that server, and accounts.txt in its folder holds the one
 * account. Tests put files into the launcher's exports, video and screenshot folders, tick them in
 * the panel and answer the dialogs with Accept or mLauncher.Answer. They then wait for the content
 * lists to show the items at their new paths and check what the server stored under uploads.
 * Dispose clears the cookies so each test starts logged out.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Sims3Launcher.Localization;
using Sims3Launcher.UI;
using Sims3Launcher.UI.Controls;
using Xunit;

namespace Sims3Launcher.Tests
{
    /// <summary>
    /// Uploads from the Upload panel to the exchange stand-in, logged in as the login page would
    /// log in: its token handed over as the page's cookie.
    /// </summary>
    [Collection("Launcher")]
    public class UploadTests : IClassFixture<ExchangeServerFixture>, IDisposable
    {
        private const string kEmail = "tester@example.com";
        private const string kPassword = "secret";
        private readonly LauncherFixture mLauncher;
        private readonly ExchangeServerFixture mServer;

        public UploadTests(LauncherFixture launcher, ExchangeServerFixture server)
        {
            mLauncher = launcher;
            mServer = server;
            // The account file is rewritten for every test as a single line holding the email and
            // password separated by a space.
            File.WriteAllText(Path.Combine(mServer.Folder, "accounts.txt"), kEmail + " " + kPassword + "\n");
            DownloadManager.Instance.Sims3Exchange.Url = mServer.ServiceUrl;
        }

        public void Dispose()
        {
            // Parsing an empty cookie string clears the login that LogInAsThePage set up.
            DownloadManager.Instance.ParseCookies(string.Empty);
        }

        /// <summary>
        /// The "packageId file" lines of every upload the server stored.
        /// </summary>
        private string Stored()
        {
            string uploads = Path.Combine(mServer.Folder, "uploads");
            // Joins every ids.txt found under uploads at any depth. It returns an empty string
            // when nothing has been stored, so DoesNotContain passes.
            return Directory.Exists(uploads) ? string.Concat(Directory.GetFiles(uploads, "ids.txt", SearchOption.AllDirectories).Select(File.ReadAllText)) : string.Empty;
        }

        /// <summary>
        /// Builds a pack in ExportsFolder named name.Sims3Pack that holds one 4-byte object file
        /// under packageId. The temporary source file is deleted only after Close.
        /// </summary>
        private static string WriteExport(string name, string packageId)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4 });
            string path = Path.Combine(ContentManager.Instance.ExportsFolder, name + ".Sims3Pack");
            Sims3Pack pack = new Sims3Pack();
            Assert.True(pack.Open(path, Sims3Pack.AccessMode.kWriteAccess));
            pack.DisplayName = name;
            pack.ExportType = ContentType.kObject;
            Assert.True(pack.AddFile(file, packageId, ContentType.kObject));
            Assert.True(pack.GenerateArchiveFile());
            pack.Close();
            File.Delete(file);
            return path;
        }

        private static void LogInAsThePage()
        {
            // Gets a token from the server for the test account, then hands it over as a cookie
            // string in the form "authTok=…; email=…".
            string token = DownloadManager.Instance.Sims3Exchange.getAuthToken(kEmail, kPassword);
            DownloadManager.Instance.ParseCookies("authTok=" + token + "; email=" + kEmail);
        }

        private UploadItem Item(string path)
        {
            // Reads UploadItems on the UI thread and returns null when no item has that path.
            return mLauncher.OnUI(() => ContentManager.Instance.UploadItems.FirstOrDefault(item => item.FilePath == path));
        }

        /// <summary>
        /// Shows the Upload panel, waits for the files' rows, ticks them and clicks Upload Selected.
        /// </summary>
        private void UploadFromThePanel(params string[] paths)
        {
            mLauncher.Click("mUploadButton");
            UploadPanelView panel = Launcher.Field<UploadPanelView>(mLauncher.Form, "mUploadPanelView");
            UploadFlowLayoutControl list = Launcher.Field<UploadFlowLayoutControl>(panel, "mUploadLayoutControl");
            // Waits until each path has a row. It then ticks exactly those rows and unticks every
            // other row, so files left by other tests are not uploaded.
            mLauncher.WaitFor(() => paths.All(path => list.Items.Any(item => ((UploadItem)item).FilePath == path)));
            mLauncher.OnUI(() =>
            {
                foreach (ContentItemBase item in list.Items)
                {
                    list.CheckItem(item, paths.Contains(((UploadItem)item).FilePath));
                }
                return true;
            });
            mLauncher.Click("mBtnUploadSelected");
        }

        /// <summary>
        /// Waits for the dialog, fills it in and presses OK.
        /// </summary>
        private void Accept<T>(Action<T> fill) where T : Form
        {
            // Waits for a form of type T, runs fill on the UI thread, then sets DialogResult to
            // OK, which closes the modal form.
            mLauncher.WaitFor(() => Application.OpenForms.OfType<T>().Any());
            mLauncher.OnUI(() =>
            {
                T dialog = Application.OpenForms.OfType<T>().First();
                fill(dialog);
                dialog.DialogResult = DialogResult.OK;
                return true;
            });
        }

        [Fact]
        public void ExportedPackAndVideoUploadAndMoveToTheirDoneFolders()
        {
            string avi = Path.Combine(MediaManager.Instance.VideoFolder, "Test Clip.avi");
            string tmpAvi = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avi");
            // ffmpeg writes a one-second 64x48 test-pattern AVI to the temp folder. The file is
            // then moved into VideoFolder, so it arrives there complete.
            Process.Start("ffmpeg", "-v error -f lavfi -i testsrc=size=64x48:rate=10 -t 1 -c:v mjpeg -y " + tmpAvi).WaitForExit();
            File.Move(tmpAvi, avi);
            string packageId = Guid.NewGuid().ToString();
            string pack = WriteExport("Test Upload Chair", packageId);
            string uploadedPack = Path.Combine(ContentManager.Instance.UploadedFolder, "Test Upload Chair.Sims3Pack");
            string convertedAvi = Path.Combine(MediaManager.Instance.VideoFolder, "Converted", "Test Clip.avi");
            try
            {
                // Not logged in, Upload asks to log in first.
                UploadFromThePanel(pack, avi);
                // Answer cancels the login request dialog and returns its text.
                Assert.Equal(Strings.kError_AskToLogin, mLauncher.Answer(DialogResult.Cancel));

                LogInAsThePage();
                // Once logged in, clicking again uploads the rows that are still ticked.
                mLauncher.Click("mBtnUploadSelected");
                Accept<MediaDescriptionDialog>(dialog => { });
                // After upload the pack moves to UploadedFolder with state kUploaded, and the
                // video moves to Converted with state kMediaProcessed. The originals are gone, and
                // the server stored the package id and an .flv named with an underscore in place
                // of the space.
                mLauncher.WaitFor(() => Item(uploadedPack) != null && Item(convertedAvi) != null);
                Assert.Equal(TransferState.kUploaded, Item(uploadedPack).XferState);
                Assert.Equal(TransferState.kMediaProcessed, Item(convertedAvi).XferState);
                Assert.False(File.Exists(pack) || File.Exists(avi));
                Assert.Contains(packageId + " ", Stored());
                Assert.Contains(" Test_Clip.flv", Stored());
            }
            finally
            {
                // Each file may be at its original path or its moved path, so all four are
                // deleted.
                File.Delete(pack);
                File.Delete(uploadedPack);
                File.Delete(avi);
                File.Delete(convertedAvi);
            }
        }

        [Fact]
        public void ScreenshotUploadsAsAJpegAndStaysListedOnceWhenRenamed()
        {
            string folder = MediaManager.Instance.ScreenshotsFolder;
            string shot = Path.Combine(folder, "Test Shot.jpg");
            string before = Path.Combine(folder, "Test Before.jpg");
            string renamed = Path.Combine(folder, "Test Renamed.jpg");
            string convertedShot = Path.Combine(folder, "Converted", "Test Shot.jpg");
            // The same 200x100 bitmap is saved twice: one copy is uploaded and the other is
            // renamed later.
            using (Bitmap bitmap = new Bitmap(200, 100))
            {
                bitmap.Save(shot, ImageFormat.Jpeg);
                bitmap.Save(before, ImageFormat.Jpeg);
            }
            try
            {
                LogInAsThePage();
                UploadFromThePanel(shot);
                Accept<MediaDescriptionDialog>(dialog => { });
                // After upload the shot appears under Converted and is no longer listed at its
                // original path.
                mLauncher.WaitFor(() => Item(convertedShot) != null && Item(shot) == null);
                string stored = Directory.GetFiles(Path.Combine(mServer.Folder, "uploads"), "*.jpg", SearchOption.AllDirectories).Single();
                // The stored file must start with the JPEG start marker; Single also requires
                // exactly one stored .jpg.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(stored).Take(2).ToArray());

                // Renaming a file in the watched folder must swap the listed path: the new path
                // appears and the old one goes.
                File.Move(before, renamed);
                mLauncher.WaitFor(() => Item(renamed) != null && Item(before) == null);
                // An upper-case extension still counts as a media file.
                Assert.True(MediaManager.IsMediaItem("Clip.AVI"));
            }
            finally
            {
                File.Delete(before);
                File.Delete(renamed);
                File.Delete(convertedShot);
            }
        }

        [Fact]
        public void PackTheExchangeHoldsShowsAlreadyUploaded()
        {
            string packageId = Guid.NewGuid().ToString();
            string pack = WriteExport("Test Old Chair", packageId);
            try
            {
                // A copy of the same pack in the server folder makes the server already hold this
                // package id. The upload then ends in kTransferError with the formatted message,
                // the local file stays, and nothing is stored.
                File.Copy(pack, Path.Combine(mServer.Folder, "777.Sims3Pack"));
                LogInAsThePage();
                UploadFromThePanel(pack);
                mLauncher.WaitFor(() => Item(pack).XferState == TransferState.kTransferError);
                Assert.Equal(string.Format(Strings.kError_AlreadyUploaded, "Test Old Chair"), Item(pack).StatusText);
                Assert.True(File.Exists(pack));
                Assert.DoesNotContain(packageId, Stored());
            }
            finally
            {
                File.Delete(pack);
            }
        }

        [Fact]
        public void WrongPasswordInTheLoginDialogShowsTheServersMessageAndAsksAgain()
        {
            // As the upload worker asks, off the UI thread.
            bool loggedIn = false;
            string token = null;
            // PromptForCredentials runs off the UI thread, as the upload worker calls it. loggedIn
            // and token are set by the worker and read only after Join.
            Thread worker = new Thread(() => { string message; loggedIn = Utils.PromptForCredentials(false, out token, out message); });
            worker.Start();

            // Builds a fill action that types the test email and the given password into the login
            // dialog's private boxes.
            Func<string, Action<LoginDialog>> typePassword = password => dialog =>
            {
                Launcher.Field<TSLTextBoxControl>(dialog, "mUsernameBox").Text = kEmail;
                Launcher.Field<TSLTextBoxControl>(dialog, "mPasswordBox").Text = password;
            };
            Accept(typePassword("wrong"));
            // The server's error text appears in a dialog. Once that dialog is answered, the login
            // dialog opens again for a second try.
            Assert.Equal("The email address or password is not correct.", mLauncher.Answer(DialogResult.OK));
            Accept(typePassword(kPassword));
            Assert.True(worker.Join(30000));
            Assert.True(loggedIn);
            // The token the prompt returns must be the one DownloadManager now holds.
            Assert.Equal(token, DownloadManager.Instance.AuthToken);
        }
    }
}
