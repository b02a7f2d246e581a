/*
 * Checks that GetUserDataPath fills its three ref strings with distinct folders. Exports and
 * imports match the ContentManager's own folder properties, and telemetry lies under the returned
 * root.
 */
using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    [Collection("Launcher")]
    public class ContentManagerTests
    {
        /// <summary>
        /// Taking the fixture makes xUnit start the shared launcher before this test runs, even
        /// though the instance goes unused.
        /// </summary>
        public ContentManagerTests(LauncherFixture launcher)
        {
        }

        [Fact]
        public void UserDataPathGivesEachFolderItsOwnName()
        {
            string exports = null, imports = null, telemetry = null;
            ContentManager contentMan = ContentManager.Instance;
            string root = contentMan.GetUserDataPath(ref exports, ref imports, ref telemetry);

            // The native side names the folders in the order imports, exports, telemetry.
            Assert.Equal(contentMan.ExportsFolder, exports);
            Assert.Equal(contentMan.ImportsFolder, imports);
            Assert.NotEqual(exports, imports);
            Assert.StartsWith(root, telemetry);
        }
    }
}
