using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    /// <summary>
    /// Runs PatchManager against stubs/updatemanager.py, installed as the update manager in a
    /// temporary folder with two patches, one a client update.
    /// </summary>
    public class PatchManagerTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PatchManager mPatchMan;

        public PatchManagerTests()
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(stubs, "stubs", "updatemanager.py")))
            {
                stubs = Path.GetDirectoryName(stubs);
            }

            Directory.CreateDirectory(mDir);
            string exe = Path.Combine(mDir, "eadm-installer.exe");
            // The copy keeps the stand-in's executable bit.
            File.Copy(Path.Combine(stubs, "stubs", "updatemanager.py"), exe);
            File.WriteAllText(Path.Combine(mDir, "patches.txt"),
                "1\tGame Update 2\tFixes the game.\n0\tPack Fix\thttp://127.0.0.1:8090/fix.html\n");
            mPatchMan = new PatchManager(exe);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        private PatchListChangeEventArgs Refresh()
        {
            PatchListChangeEventArgs result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            mPatchMan.OnPatchListChanged += delegate(object sender, PatchListChangeEventArgs args) { result = args; done.Set(); };
            mPatchMan.RefreshAvailableUpdates();
            Assert.True(done.WaitOne(20000));
            return result;
        }

        [Fact]
        public void ThePatchListReachesTheEvent()
        {
            Assert.True(mPatchMan.Connect());
            PatchListChangeEventArgs args = Refresh();

            Assert.Equal(0, args.ErrorCode);
            Assert.True(args.IsGameClientUpdate);
            Assert.Equal(2, mPatchMan.PatchList.Count);
            Assert.Equal("Pack Fix", mPatchMan.PatchList[1].displayName);
            Assert.Equal("http://127.0.0.1:8090/fix.html", mPatchMan.PatchList[1].description);
        }

        [Fact]
        public void InstallHandsThePatchesAndRestartCommandOver()
        {
            Assert.True(mPatchMan.Connect());
            Refresh();

            TSLHost.PatchInstallResponse response;
            Assert.True(mPatchMan.InstallPatches(mPatchMan.PatchList, out response, "\"/opt/my game/L.exe\""));
            Assert.Equal(TSLHost.PatchInstallResponse.kIR_Started, response);
            Assert.True(mPatchMan.InstallGamePatches(out response, "\"/opt/my game/L.exe\""));

            string[] installed = File.ReadAllLines(Path.Combine(mDir, "installed.txt"));
            Assert.Equal("\"/opt/my game/L.exe\"\tGame Update 2\tPack Fix", installed[0]);
            Assert.Equal("\"/opt/my game/L.exe\"\tGame Update 2", installed[1]);
        }

        [Fact]
        public void NoManagerMeansNoConnection()
        {
            File.Delete(Path.Combine(mDir, "patches.txt"));
            Assert.False(mPatchMan.Connect());
            Assert.False(new PatchManager(Path.Combine(mDir, "missing.exe")).Connect());
        }
    }
}
