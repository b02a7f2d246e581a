/*
 * Round-trips Sims3Pack archives through a temporary folder. A pack is written by opening it for
 * write access, adding files and a thumbnail, calling GenerateArchiveFile and then Close. It is
 * then reopened for read access to compare names, types, metadata and extracted bytes. One test
 * also checks the header and manifest layout byte by byte, and two check that a truncated file or
 * a non-pack file is refused.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    public class Sims3PackTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens. Each test instance gets a separate
        /// folder, which Dispose removes with everything in it.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "Sims3PackTests_" + Guid.NewGuid().ToString("N"));

        public Sims3PackTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Writes the source file that AddFile or AddThumbnail will read and returns its full path.
        /// </summary>
        private string WriteFile(string name, byte[] data)
        {
            string path = Path.Combine(mDir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// Asserts that extraction succeeds and returns every byte written into the memory stream.
        /// </summary>
        private static byte[] Extract(Sims3Pack pack, Sims3Pack.FileEntry entry)
        {
            MemoryStream stream = new MemoryStream();
            Assert.True(pack.ExtractFile(entry, stream));
            return stream.ToArray();
        }

        [Fact]
        public void WrittenPackReadsBack()
        {
            byte[] video = new byte[40000];
            // Seed 1 makes the 40000 video bytes the same on every run.
            new Random(1).NextBytes(video);
            byte[] thumb = { 1, 2, 3, 4, 5 };
            string packPath = Path.Combine(mDir, "My Video.Sims3Pack");

            Sims3Pack.Metadata metadata = new Sims3Pack.Metadata();
            metadata.NoOfThumbs = 1;
            // Written where a comma separates decimals, read back where a point does.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            metadata.VideoLength = 2.5f;

            Sims3Pack writePack = new Sims3Pack();
            // Display fields are set after Open. Files are added before GenerateArchiveFile, and
            // Close ends the write.
            Assert.True(writePack.Open(packPath, Sims3Pack.AccessMode.kWriteAccess));
            writePack.DisplayName = "My Video";
            writePack.DisplayDescription = "A short film";
            writePack.ExportType = ContentType.kVideo;
            Assert.True(writePack.AddFile(WriteFile("clip.flv", video), "guid-video", ContentType.kVideo, metadata));
            Assert.True(writePack.AddThumbnail(WriteFile("clip.png", thumb), "guid-thumb"));
            Assert.True(writePack.GenerateArchiveFile());
            writePack.Close();
            // Reading runs under the invariant culture, so the float written under de-DE must
            // still parse back as 2.5.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // uint32 7, "TS3Pack", version 1.1, uint32 manifest length, the manifest, then the data.
            byte[] file = File.ReadAllBytes(packPath);
            Assert.Equal("07-00-00-00-54-53-33-50-61-63-6B-01-01", BitConverter.ToString(file, 0, 13));
            // The manifest length is a 32-bit value at offset 13, so the manifest starts at 13 + 4
            // = 17. A length of 500 would give manifestEnd 517, and byte 516 must be the closing
            // '>'.
            int manifestEnd = 17 + (int)BitConverter.ToUInt32(file, 13);
            Assert.Equal((byte)'>', file[manifestEnd - 1]);
            // Entry data follows the manifest with no padding: manifestEnd + 40000 + 5 bytes in
            // total.
            Assert.Equal(manifestEnd + video.Length + thumb.Length, file.Length);

            Sims3Pack readPack = new Sims3Pack();
            Assert.True(readPack.Open(packPath, Sims3Pack.AccessMode.kReadAccess));
            Assert.Equal("My Video", readPack.DisplayName);
            Assert.Equal("A short film", readPack.DisplayDescription);
            Assert.Equal(ContentType.kVideo, readPack.ExportType);
            // Entries come back in the order they were added: the video first, then the thumbnail.
            Assert.Equal(2, readPack.FileEntries.Count);

            Sims3Pack.FileEntry videoEntry = readPack.FileEntries[0];
            Assert.Equal("clip.flv", videoEntry.FileName);
            Assert.Equal("guid-video", videoEntry.PackageId);
            Assert.False(videoEntry.IsThumbnail);
            Assert.Equal(1u, videoEntry.Metadata.NoOfThumbs);
            Assert.Equal(2.5f, videoEntry.Metadata.VideoLength);
            Assert.Equal(video, Extract(readPack, videoEntry));

            Sims3Pack.FileEntry thumbEntry = readPack.FileEntries[1];
            Assert.True(thumbEntry.IsThumbnail);
            Assert.Equal(thumb, Extract(readPack, thumbEntry));
            // The two entries hold different bytes, so their CRC values must differ.
            Assert.NotEqual(videoEntry.CRC, thumbEntry.CRC);
            readPack.Close();
            Thread.CurrentThread.CurrentCulture = culture;
        }

        [Fact]
        public void EntryCutShortByTheEndOfTheFileIsRefused()
        {
            string packPath = Path.Combine(mDir, "cut.Sims3Pack");
            Sims3Pack writePack = new Sims3Pack();
            Assert.True(writePack.Open(packPath, Sims3Pack.AccessMode.kWriteAccess));
            Assert.True(writePack.AddFile(WriteFile("data.bin", new byte[1000]), "guid-data", ContentType.kObject));
            Assert.True(writePack.GenerateArchiveFile());
            writePack.Close();
            using (FileStream file = new FileStream(packPath, FileMode.Open))
            {
                // Cutting 10 bytes lands inside the only entry's 1000 data bytes. The manifest
                // still reads, so Open succeeds, but extraction must fail.
                file.SetLength(file.Length - 10);
            }

            Sims3Pack readPack = new Sims3Pack();
            Assert.True(readPack.Open(packPath, Sims3Pack.AccessMode.kReadAccess));
            Assert.False(readPack.ExtractFile(readPack.FileEntries[0], new MemoryStream()));
            readPack.Close();
        }

        [Fact]
        public void FileThatIsNotAPackIsRefused()
        {
            string path = WriteFile("bad.Sims3Pack", System.Text.Encoding.ASCII.GetBytes("This is not a pack, just some text."));

            Sims3Pack pack = new Sims3Pack();
            Assert.False(pack.Open(path, Sims3Pack.AccessMode.kReadAccess));
            // After a failed Open, FileEntries is empty rather than null.
            Assert.Empty(pack.FileEntries);
        }
    }
}
