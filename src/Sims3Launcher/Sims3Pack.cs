/*
 * Reads and writes a packed archive: a binary header holding a signature, a major and minor
 * version byte and a length-prefixed XML manifest, followed by the concatenated bytes of the
 * packaged files. Open in read mode parses the header and manifest into fields and entry records.
 * ExtractFile or GetReadStreamForFile then pull an entry's bytes from the open file, starting at
 * the data offset plus the entry's recorded offset. Open in write mode instead creates a temporary
 * data file; AddFile, AddThumbnail and AddFileByStream append bytes there and record entries, and
 * GenerateArchiveFile writes the header and manifest built from the current fields followed by
 * that data. Close releases the read stream and deletes the temporary file, so an archive being
 * written must be generated before Close. A pack can also be built from a manifest string alone,
 * which fills the descriptive fields and entries without any archive file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace Sims3Launcher
{
    /// <summary>
    /// One instance serves one archive at a time, and mAccessMode decides which operations are
    /// allowed.
    /// </summary>
    public sealed class Sims3Pack
    {
        /// <summary>
        /// Compared byte by byte with the signature read from an archive, and written verbatim
        /// after its length prefix; its length must stay equal to kSigLength.
        /// </summary>
        private static readonly byte[] kSignature = { 0x54, 0x53, 0x33, 0x50, 0x61, 0x63, 0x6B };

        /// <summary>
        /// Manifest spellings of the content types, matched exactly as written here, including
        /// case. GetContentTypeFromString and GetContentTypeXmlString map between these and
        /// ContentType, so changing one changes both reading and writing.
        /// </summary>
        private const string kContentType_Sim = "sim";
        private const string kContentType_Lot = "lot";
        private const string kContentType_Household = "household";
        private const string kContentType_CASPart = "CASpart";
        private const string kContentType_Object = "object";
        private const string kContentType_Pattern = "pattern";
        private const string kContentType_HairColorInfo = "haircolorinfo";
        private const string kContentType_ObjectColorInfo = "objectcolorinfo";
        private const string kContentType_CASColorInfo = "cascolorinfo";
        private const string kContentType_Preset = "preset";
        private const string kContentType_Video = "video";
        private const string kContentType_Screenshot = "screenshot";
        private const string kContentType_World = "world";
        private const string kContentType_Unknown = "unknown";

        /// <summary>
        /// Seed for a fresh CRC: FileEntry starts from it and AddFile chains it through
        /// CalculateCRC64, so an empty file keeps this value.
        /// </summary>
        private const ulong kCRCInitialValue = 0xFFFFFFFFFFFFFFFFUL;

        /// <summary>
        /// Defaults for the manifest version fields; the matching setters ignore null or empty
        /// values, so these stay until a non-empty value arrives.
        /// </summary>
        private const string kArchiveVersion = "1.0";
        private const string kCodeVersion = "1.0";
        private const string kGameVersion = "1.0";
        private const string kAssetVersion = "1.0";
        /// <summary>
        /// Version bytes written by GenerateArchiveFile; because the minor byte is 1, the two extra
        /// bytes read for 1.0 archives are never written, so the data starts right after the
        /// manifest.
        /// </summary>
        private const byte kMajorVersion = 1;
        private const byte kMinorVersion = 1;
        /// <summary>
        /// Both the length prefix written before the signature and the only prefix value
        /// ParseArchiveFile accepts.
        /// </summary>
        private const uint kSigLength = 7;

        /// <summary>
        /// kLanguage is used when both reading and writing; the other four names are used only by
        /// GenerateXmlHeader, while ParseManifestStream spells the same names in its XPath strings,
        /// so a rename must change both.
        /// </summary>
        private const string kLanguage = "Language";
        private const string kLocalizedNames = "LocalizedNames";
        private const string kLocalizedName = "LocalizedName";
        private const string kLocalizedDescriptions = "LocalizedDescriptions";
        private const string kLocalizedDescription = "LocalizedDescription";

        /// <summary>
        /// Set by Open, the manifest constructor and Close; the add and generate methods require
        /// kWriteAccess and GetReadStreamForFile requires kReadAccess.
        /// </summary>
        private AccessMode mAccessMode;
        /// <summary>
        /// True once a manifest has parsed; ExtractFile and GetReadStreamForFile check it.
        /// </summary>
        private bool mbParsed;
        /// <summary>
        /// Absolute position where the packaged data begins: just after the header and manifest
        /// when reading, and zero when writing, since the temp data file holds only data. Entry
        /// offsets are added to it.
        /// </summary>
        private long mDataOffset;
        /// <summary>
        /// Kept open from parsing until Close; every extraction and every read stream handed out
        /// seeks within it, so they all share its position.
        /// </summary>
        private FileStream mReadFileStream;
        private ContentType mContentType;
        private uint mContentSubType;
        private List<FileEntry> mEntries = new List<FileEntry>();
        /// <summary>
        /// Holds the appended entry data while writing; Close deletes its file.
        /// </summary>
        private TempDataFile mTempFile = new TempDataFile();
        private string mGameVersion = kGameVersion;
        private string mArchiveVersion = kArchiveVersion;
        private string mCodeVersion = kCodeVersion;
        private string mAssetVersion = kAssetVersion;
        private string mMinReqGameVersion = "1.0.0.0";
        private string mName = string.Empty;
        private string mDescription = string.Empty;
        private string mFilePath = string.Empty;
        /// <summary>
        /// Filled from the manifest when reading and written back as Dependency elements;
        /// Dependencies hands out this list itself.
        /// </summary>
        private List<string> mDependencies = new List<string>();
        /// <summary>
        /// Keyed by the Language attribute. During parsing, a repeated language makes Add throw,
        /// which the callers of ParseManifestStream catch and report as a failed parse.
        /// </summary>
        private Dictionary<string, string> mLocalizedNames = new Dictionary<string, string>();
        private Dictionary<string, string> mLocalizedDescriptions = new Dictionary<string, string>();

        /// <summary>
        /// Native CRC routine from the host library, called only through CalculateCRC64, which
        /// passes exact-length arrays; bFinalize is marshalled as a one-byte boolean.
        /// </summary>
        [DllImport("TSLHost.dll", EntryPoint = "ContentManager_CalculateCRC64", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ContentManager_CalculateCRC64(
            [In] byte[] pData,
            int length,
            ulong initValue,
            [In, MarshalAs(UnmanagedType.I1)] bool bFinalize);

        /// <summary>
        /// kManifestParseAccess is set only by the string constructor; calling Open with it or with
        /// kNoAccess fails and leaves kNoAccess.
        /// </summary>
        public enum AccessMode
        {
            kNoAccess = 0,
            kReadAccess = 1,
            kWriteAccess = 2,
            kManifestParseAccess = 3
        }
        
        public class ParseException : Exception
        {
            public ParseException() : base() {}
            public ParseException(string errMsg) : base(errMsg) { }
        }

        /// <summary>
        /// One manifest PackagedFile record. Offset counts from the start of the data region, not
        /// the start of the archive, and FileSize is the number of bytes stored there.
        /// </summary>
        public class FileEntry
        {
            public string FileName = string.Empty;
            public string PackageId = string.Empty;
            public long FileSize;
            public long Offset;
            public ulong CRC = kCRCInitialValue;
            public ContentType Type;
            public Metadata Metadata = new Metadata();
            /// <summary>
            /// Written as an empty Thumbnail element only when true; when reading, the element's
            /// presence alone sets it.
            /// </summary>
            public bool IsThumbnail;
        }

        /// <summary>
        /// Free-form name/value pairs stored as child elements of an entry's metatags element: each
        /// key becomes an element name and each value becomes its text.
        /// </summary>
        public class Metadata
        {
            private Dictionary<string, string> mMetadataPairs = new Dictionary<string, string>();

            public float VideoLength
            {
                get 
                {
                    try
                    {
                        // A missing key or a value that cannot be parsed both fall back to the
                        // default; parsing uses the invariant culture, the same culture used by the
                        // setter.
                        return float.Parse(mMetadataPairs["videoLength"], CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        //Default value in case we fail
                        return 0.0f;
                    }
                }

                set { mMetadataPairs["videoLength"] = value.ToString(CultureInfo.InvariantCulture); }
            }

            public uint NoOfThumbs
            {
                get
                {
                    try
                    {
                        // A missing key throws KeyNotFoundException and a malformed number throws
                        // FormatException; both land in the catch.
                        return uint.Parse(mMetadataPairs["numOfThumbs"]);
                    }
                    catch (Exception)
                    {
                        //Default value if we fail
                        return 0;
                    }
                }

                set { mMetadataPairs["numOfThumbs"] = value.ToString(); }
            }

            public bool ReadXml(XPathNavigator node)
            {
                // Clearing first makes the pairs exactly those of the given node; if a child name
                // repeats, its last value wins.
                mMetadataPairs.Clear();

                foreach (XPathNavigator n in node.SelectChildren(XPathNodeType.Element))
                {
                    // Value is the element's whole text content, including the text of any nested
                    // elements.
                    mMetadataPairs[n.Name] = n.Value;
                }

                return true;
            }

            public bool WriteXml(XmlWriter writer)
            {
                // Each pair becomes one child element, in dictionary order; the caller supplies
                // the surrounding metatags element.
                foreach (KeyValuePair<string, string> entry in mMetadataPairs)
                {
                    writer.WriteStartElement(entry.Key);
                    writer.WriteValue(entry.Value);
                    writer.WriteEndElement();
                }

                return true;
            }
        }

        /// <summary>
        /// Passes a null document, so ParseManifestStream skips loading the manifest into an
        /// XmlDocument.
        /// </summary>
        public bool Open(string filePath, AccessMode mode)
        {
            XmlDocument document = null;
            return Open(filePath, mode, ref document);
        }

        /// <summary>
        /// In read mode, a non-null document supplied by the caller is also loaded with the
        /// manifest text; a null one stays null. Write mode only prepares the temp data file.
        /// </summary>
        public bool Open(string filePath, AccessMode mode, ref XmlDocument document)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            // Stored even if opening fails; the parameterless GenerateArchiveFile writes to this
            // path.
            mFilePath = filePath;
            mAccessMode = mode;

            if (AccessMode.kReadAccess == mode)
            {
                if (!ParseArchiveFile(filePath, ref document))
                {
                    // Close releases the file stream a failed parse may have left open.
                    Close();
                    return false;
                }

                return true;
            }
            else if (AccessMode.kWriteAccess == mode)
            {
                // Entries are written to the temp data file until GenerateArchiveFile, and their
                // offsets count from its start.
                mDataOffset = 0;
                return mTempFile.Init();
            }

            // kNoAccess and kManifestParseAccess cannot be opened from a file.
            mAccessMode = AccessMode.kNoAccess;
            return false;
        }

        /// <summary>
        /// Deletes the temp data file, so in write mode GenerateArchiveFile must run before this.
        /// Entries and manifest fields stay in memory.
        /// </summary>
        public void Close()
        {
            if (mReadFileStream != null)
            {
                mReadFileStream.Close();
                mReadFileStream = null;
            }

            mAccessMode = AccessMode.kNoAccess;
            mTempFile.Shutdown();
        }

        /// <summary>
        /// Reads the header in order: a 32-bit length that must equal kSigLength, the signature
        /// bytes, the major and minor version bytes, a 32-bit manifest length and the manifest
        /// itself. For example, a version 1.1 archive with a 1000-byte manifest has 4 + 7 + 1 + 1 +
        /// 4 + 1000 = 1017 header bytes, so mDataOffset is 1017; a 1.0 archive with the same
        /// manifest gives 1019. A file too short for any read throws, and the catch below turns
        /// that into a failed parse.
        /// </summary>
        private bool ParseArchiveFile(string filePath, ref XmlDocument document)
        {
            try
            {
                mReadFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                // The reader is not closed, since closing it would close mReadFileStream too.
                BinaryReader reader = new BinaryReader(mReadFileStream);

                // BinaryReader reads little-endian, which matches the BinaryWriter in
                // GenerateArchiveFile.
                if (kSigLength != reader.ReadUInt32())
                {
                    return false;
                }

                byte[] sig = reader.ReadBytes((int)kSigLength);
                // ReadBytes returns fewer bytes at the end of the file instead of throwing, so the
                // returned length is checked.
                if (sig.Length != kSigLength)
                {
                    return false;
                }

                for (int i = 0; i < kSigLength; i++)
                {
                    if (kSignature[i] != sig[i])
                    {
                        return false;
                    }
                }

                byte majVer = reader.ReadByte();
                byte minVer = reader.ReadByte();

                uint manifestLength = reader.ReadUInt32();
                byte[] manifest = reader.ReadBytes((int)manifestLength);
                if (manifest.Length != manifestLength)
                {
                    return false;
                }

                // Version 1.0 has 2 more bytes before the data, as DownloadManager reads it.
                if ((1 == majVer) && (0 == minVer))
                {
                    reader.ReadUInt16();
                }

                // Every entry offset from the manifest is added to this position.
                mDataOffset = mReadFileStream.Position;
                // The manifest is parsed from its in-memory copy, while mReadFileStream stays open
                // for extraction.
                mbParsed = ParseManifestStream(new MemoryStream(manifest), ref document);
            }
            catch (Exception)
            {
                mbParsed = false;
            }

            return mbParsed;
        }

        /// <summary>
        /// Encodes the text as UTF-8 and parses it the same way as an archive's manifest; any
        /// exception, including one for malformed XML, becomes false.
        /// </summary>
        private bool ParseManifestString(string manifest)
        {
            try
            {
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(manifest));
                XmlDocument document = null;
                return ParseManifestStream(stream, ref document);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one FileEntry from a PackagedFile element's children and appends it to mEntries.
        /// Child names are matched exactly; other children are ignored, and missing ones leave the
        /// FileEntry defaults.
        /// </summary>
        private bool ProcessFileEntryXml(XPathNavigator nav)
        {
            if ( (nav == null) 
                || 
                (!nav.HasChildren) 
                || 
                ("PackagedFile".CompareTo(nav.Name) != 0) )
            {
                return false;
            }

            bool parseResult = false;

            try 
            {
                var entry = new FileEntry();

                foreach (XPathNavigator child in nav.SelectChildren(XPathNodeType.Element))
                {
                    if ("Name".CompareTo(child.Name) == 0)
                    {
                        entry.FileName = child.Value;
                    }
                    else if ("Length".CompareTo(child.Name) == 0)
                    {
                        // TryParse stores zero in the field when it fails, so a bad Length becomes
                        // 0; continue only moves on to the next child.
                        if (!long.TryParse(child.Value, out entry.FileSize))
                        {
                            continue;
                        }
                    }
                    else if ("Offset".CompareTo(child.Name) == 0)
                    {
                        if (!long.TryParse(child.Value, out entry.Offset))
                        {
                            continue;
                        }
                    }
                    else if ("Crc".CompareTo(child.Name) == 0)
                    {
                        // The CRC is hex without a prefix, as GenerateFileEntryXml writes it; for
                        // example "1A2B" parses to 6699.
                        if (!ulong.TryParse(child.Value, NumberStyles.AllowHexSpecifier, null, out entry.CRC))
                        {
                            continue;
                        }
                    }
                    else if ("Guid".CompareTo(child.Name) == 0)
                    {
                        entry.PackageId = child.Value;
                    }
                    else if ("ContentType".CompareTo(child.Name) == 0)
                    {
                        entry.Type = GetContentTypeFromString(child.Value);
                    }
                    else if ("metatags".CompareTo(child.Name) == 0 && child.HasChildren)
                    {
                        // A metatags element with no children is skipped, which leaves the entry's
                        // empty Metadata in place.
                        entry.Metadata.ReadXml(child); 
                    }
                    else if ("Thumbnail".CompareTo(child.Name) == 0)
                    {
                        entry.IsThumbnail = true;
                    }
                }

                // The entry is added even if some of its fields failed to parse.
                mEntries.Add(entry);
                parseResult = true;
            }
            catch (XmlException)
            {
                parseResult = false;
            }

            return parseResult;
        }

        /// <summary>
        /// Loads the whole manifest into an XPathDocument and fetches each field by an absolute
        /// path under the Sims3Package root, so element order does not matter and a missing element
        /// leaves the current value. Entries, dependencies and localized texts are appended to the
        /// existing collections rather than replacing them.
        /// </summary>
        private bool ParseManifestStream(Stream stream, ref XmlDocument document)
        {
            XmlTextReader reader = new XmlTextReader(stream);
            // A null resolver keeps external references, such as a DTD, from being fetched.
            reader.XmlResolver = null;
            // Malformed XML throws here, before the try, so the exception goes to the caller's
            // catch rather than to the XmlException handler below.
            XPathDocument doc = new XPathDocument(reader);
            XPathNavigator nav = doc.CreateNavigator();
            try
            {
                // The pack content type
                XPathNavigator typeNav = nav.SelectSingleNode("/Sims3Package/@Type");
                if (typeNav != null)
                {
                    mContentType = GetContentTypeFromString(typeNav.Value);
                }

                // Pack content sub type
                XPathNavigator subTypeNav = nav.SelectSingleNode("/Sims3Package/@SubType");
                if (subTypeNav != null)
                {
                    string str = subTypeNav.Value;

                    // The subtype may be given with a 0x prefix or as a plain hex string,
                    // so we support both cases.
                    if (str.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // For example, "0x0000002A" and "0000002A" both give 42, and text that
                        // cannot be parsed gives 0.
                        string subStr = str.Substring(2);
                        if (!uint.TryParse(subStr, NumberStyles.AllowHexSpecifier, null, out mContentSubType))
                        {
                            mContentSubType = 0;
                        }
                    }
                    else
                    {
                        if (!uint.TryParse(subTypeNav.Value, NumberStyles.AllowHexSpecifier, null, out mContentSubType))
                        {
                            mContentSubType = 0;
                        }
                    }
                }

                // The package name
                XPathNavigator nameNav = nav.SelectSingleNode("/Sims3Package/DisplayName");
                if (nameNav != null)
                {
                    DisplayName = nameNav.Value;
                }

                // The package description
                XPathNavigator descriptionNav = nav.SelectSingleNode("/Sims3Package/Description");
                if (descriptionNav != null)
                {
                    DisplayDescription = descriptionNav.Value;
                }

                // Packaged file listing. This is a list of all files inside the pack file and some 
                // additional information about them.
                XPathNodeIterator fileIt = nav.Select("/Sims3Package/PackagedFile");
                foreach (XPathNavigator n in fileIt)
                {
                    ProcessFileEntryXml(n);
                }

                // The package dependencies
                XPathNodeIterator depIt = nav.Select("/Sims3Package/Dependencies/Dependency");
                foreach (XPathNavigator n in depIt)
                {
                    mDependencies.Add(n.Value);
                }

                // Archive version
                XPathNavigator archiveVer = nav.SelectSingleNode("/Sims3Package/ArchiveVersion");
                if (null != archiveVer)
                {
                   // The version setters ignore an empty element and keep the earlier value.
                   ArchiveVersion = archiveVer.Value;
                }

                // Code version
                XPathNavigator codeVer = nav.SelectSingleNode("/Sims3Package/CodeVersion");
                if (null != codeVer)
                {
                    CodeVersion = codeVer.Value;
                }

                // Game version
                XPathNavigator gameVer = nav.SelectSingleNode("/Sims3Package/GameVersion");
                if (null != gameVer)
                {
                    GameVersion = gameVer.Value;
                }
                
                // Asset version
                XPathNavigator assetVer = nav.SelectSingleNode("/Sims3Package/AssetVersion");
                if (null != assetVer)
                {
                    AssetVersion = assetVer.Value;
                }

                // The minimum game version this package is authored against.
                XPathNavigator minReqGameVersion = nav.SelectSingleNode("/Sims3Package/MinReqVersion");
                if (null != minReqGameVersion)
                {
                    MinReqGameVersion = minReqGameVersion.Value;
                }

                // Localized names
                XPathNodeIterator locNameIt = nav.Select("/Sims3Package/LocalizedNames/LocalizedName");
                foreach (XPathNavigator n in locNameIt)
                {
                    string langAttr = n.GetAttribute(kLanguage, n.NamespaceURI);
                    // A repeated Language value makes Add throw ArgumentException, which is not an
                    // XmlException, so it leaves this method and fails the parse in the caller.
                    mLocalizedNames.Add(langAttr, n.Value);
                }

                // Localized descriptions
                XPathNodeIterator locDescIt = nav.Select("/Sims3Package/LocalizedDescriptions/LocalizedDescription");
                foreach (XPathNavigator n in locDescIt)
                {
                    string langAttr = n.GetAttribute(kLanguage, n.NamespaceURI);                    
                    mLocalizedDescriptions.Add(langAttr, n.Value);
                }

                // Rewind the source stream and Load the XmlDocument if it was requested.
                if (null != document)
                {
                    // Building the XPathDocument consumed the stream, so it is rewound before the
                    // same bytes are loaded into the caller's document; this runs before the
                    // finally block closes the reader.
                    stream.Position = 0;
                    document.XmlResolver = null;
                    document.Load(stream);
                }

                return true;
            }
            catch (XmlException)
            {
                return false;
            }
            finally
            {
                if (null != reader)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Writes to the path that was given to Open.
        /// </summary>
        public bool GenerateArchiveFile()
        {
            return GenerateArchiveFile(mFilePath);
        }

        /// <summary>
        /// Works only in write mode. The header layout mirrors what ParseArchiveFile reads, at
        /// version 1.1, so no extra bytes follow the manifest. An existing file at filePath is
        /// replaced, and an I/O failure returns false and may leave a partly written file.
        /// </summary>
        public bool GenerateArchiveFile(string filePath)
        {
            if ((AccessMode.kWriteAccess != mAccessMode) || string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            byte[] manifest = GenerateXmlHeader();
            if (null == manifest)
            {
                return false;
            }

            try
            {
                using (FileStream outStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    BinaryWriter writer = new BinaryWriter(outStream);

                    writer.Write(kSigLength);
                    writer.Write(kSignature);
                    writer.Write(kMajorVersion);
                    writer.Write(kMinorVersion);
                    writer.Write((uint)manifest.Length);
                    writer.Write(manifest);
                    // Flushing pushes the header bytes into outStream before the data below is
                    // copied into outStream directly, keeping the header ahead of the data.
                    writer.Flush();

                    // The entries' data follows the manifest as it lies in the temp data file, so
                    // the entry offsets stay relative to the start of the data.
                    Stream data = mTempFile.DataStream;
                    data.Position = 0;
                    data.CopyTo(outStream);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one PackagedFile element using the child names ProcessFileEntryXml reads back.
        /// The CRC is uppercase hex without a prefix, so 6699 becomes "1A2B".
        /// </summary>
        private void GenerateFileEntryXml(FileEntry entry, XmlWriter writer)
        {
            writer.WriteStartElement("PackagedFile");

            writer.WriteStartElement("Name");
            writer.WriteString(entry.FileName);
            writer.WriteEndElement();

            writer.WriteStartElement("Length");
            writer.WriteString(entry.FileSize.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Offset");
            writer.WriteString((entry.Offset).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Crc");
            writer.WriteString(entry.CRC.ToString("X"));
            writer.WriteEndElement();

            writer.WriteStartElement("Guid");
            writer.WriteString(entry.PackageId);
            writer.WriteEndElement();

            writer.WriteStartElement("ContentType");
            writer.WriteString(GetContentTypeXmlString(entry.Type));
            writer.WriteEndElement();

            if(entry.IsThumbnail)
            {
                writer.WriteStartElement("Thumbnail");
                writer.WriteEndElement();
            }

            // metatags is always written, even when empty; the reader skips it when it has no
            // children.
            writer.WriteStartElement("metatags");
            entry.Metadata.WriteXml(writer);  
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();
        }

        /// <summary>
        /// Builds the manifest as UTF-8 bytes without a byte order mark: the Sims3Package root with
        /// Type and SubType attributes, one child element per field, the localized sections, then
        /// one PackagedFile per entry. Any exception is swallowed and null is returned, which
        /// GenerateArchiveFile treats as failure.
        /// </summary>
        private byte[] GenerateXmlHeader()
        {
            XmlTextWriter writer = null;

            MemoryStream stream = null;

            byte[] retVal = null;

            try
            {
                stream = new MemoryStream();

                writer = new XmlTextWriter(stream, new UTF8Encoding(false));
                writer.Formatting = Formatting.Indented;

                writer.WriteStartDocument();

                writer.WriteStartElement("Sims3Package");

                writer.WriteAttributeString("Type", GetContentTypeXmlString(ExportType));
                // SubType is always written as 0x plus eight hex digits, for example 42 becomes
                // "0x0000002A", which is one of the two forms ParseManifestStream accepts.
                writer.WriteAttributeString("SubType", string.Format("0x{0}", ExportSubType.ToString("X8")));

                writer.WriteStartElement("ArchiveVersion");
                writer.WriteString(ArchiveVersion);
                writer.WriteEndElement();

                writer.WriteStartElement("CodeVersion");
                writer.WriteString(CodeVersion);
                writer.WriteEndElement();

                writer.WriteStartElement("GameVersion");
                writer.WriteString(GameVersion);
                writer.WriteEndElement();

                writer.WriteStartElement("AssetVersion");
                writer.WriteString(AssetVersion);
                writer.WriteEndElement();

                writer.WriteStartElement("MinReqVersion");
                writer.WriteString(MinReqGameVersion);
                writer.WriteEndElement();

                writer.WriteStartElement("DisplayName");
                writer.WriteString(DisplayName);
                writer.WriteEndElement();

                writer.WriteStartElement("Description");
                writer.WriteString(DisplayDescription);
                writer.WriteEndElement();

                // Dependencies is written even when empty, while the localized sections below are
                // written only when they have entries.
                writer.WriteStartElement("Dependencies");

                foreach (string dependency in mDependencies)
                {
                    writer.WriteStartElement("Dependency");
                    writer.WriteString(dependency);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();

                if (0 < mLocalizedNames.Count)
                {
                    writer.WriteStartElement(kLocalizedNames);

                    foreach (KeyValuePair<string, string> kvp in mLocalizedNames)
                    {
                        writer.WriteStartElement(kLocalizedName);
                        writer.WriteAttributeString(kLanguage, kvp.Key);
                        // The text goes out as CDATA; the reader gets it back through the node's
                        // Value.
                        writer.WriteCData(kvp.Value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                if (0 < mLocalizedDescriptions.Count)
                {
                    writer.WriteStartElement(kLocalizedDescriptions);

                    foreach (KeyValuePair<string, string> kvp in mLocalizedDescriptions)
                    {
                        writer.WriteStartElement(kLocalizedDescription);
                        writer.WriteAttributeString(kLanguage, kvp.Key);
                        writer.WriteCData(kvp.Value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                foreach (FileEntry entry in this.FileEntries)
                {
                    GenerateFileEntryXml(entry, writer);
                }

                writer.WriteEndElement();
               
                writer.WriteEndDocument();
                writer.Flush();

                // ToArray returns everything written regardless of the stream's position; the
                // flush above is what moves the writer's buffered output into the stream.
                retVal = stream.ToArray();
            }
            catch (Exception)
            {

            }

            return retVal;
        }

        /// <summary>
        /// Reserves space for an entry whose bytes the caller supplies. The entry's offset is the
        /// current end of the temp data, and the returned stream accepts up to
        /// templateEntry.FileSize bytes from there. All of those bytes must be written before
        /// another file is added, because the next add takes its offset from the end of the data at
        /// that moment. The CRC is copied from the template rather than computed, and the
        /// template's Metadata is not copied.
        /// </summary>
        public bool AddFileByStream(FileEntry templateEntry, out Stream data, out FileEntry entry)
        {
            if (AccessMode.kWriteAccess != mAccessMode)
            {
                data = null;
                entry = null;
                return false;
            }

            if (string.IsNullOrEmpty(templateEntry.FileName) || string.IsNullOrEmpty(templateEntry.PackageId))
            {
                data = null;
                entry = null;
                return false;
            }

            mTempFile.DataStream.Seek(0, SeekOrigin.End);
    
            entry = new FileEntry();

            entry.FileSize = templateEntry.FileSize;
            entry.FileName = templateEntry.FileName;
            entry.Offset = mTempFile.DataStream.Position;
            entry.PackageId = templateEntry.PackageId;
            entry.Type = templateEntry.Type;
            entry.CRC = templateEntry.CRC;
            entry.IsThumbnail = templateEntry.IsThumbnail;

            // mDataOffset is zero in write mode, so the stream starts at entry.Offset within the
            // temp data.
            data = new FileEntryStream(entry, mTempFile.DataStream, mDataOffset, AccessMode.kWriteAccess);            

            mEntries.Add(entry);

            return true;
        }

        public bool AddThumbnail(string filePath, string guid)
        {
            // Thumbnails are PNG images.
            if (!AddFile(filePath, guid, ContentType.kScreenShotImage))
            {
                return false;
            }

            // AddFile appends on success, so the last entry is the one just added.
            mEntries[mEntries.Count - 1].IsThumbnail = true;
            return true;
        }

        /// <summary>
        /// Copies the file into the temp data in 16 KiB blocks, chaining the CRC across blocks, and
        /// appends an entry named by the file name without its directory. A 40000-byte file is read
        /// as 16384, 16384 and 7232 bytes, and the CRC is finalized with the third block; an empty
        /// file leaves the CRC at its initial value and FileSize at 0. On an exception the entry is
        /// not added, though any bytes already copied stay in the temp data.
        /// </summary>
        public bool AddFile(string filePath, string guid, ContentType entryType, Metadata metadata)
        {
            if ((AccessMode.kWriteAccess != mAccessMode) || string.IsNullOrEmpty(guid) || !File.Exists(filePath))
            {
                return false;
            }

            try
            {
                Stream data = mTempFile.DataStream;
                data.Seek(0, SeekOrigin.End);

                var entry = new FileEntry();

                entry.FileName = Path.GetFileName(filePath);
                entry.PackageId = guid;
                entry.Type = entryType;
                // Taken after seeking to the end, so it is where this file's first byte lands.
                entry.Offset = data.Position;

                if (null != metadata)
                {
                    // The caller's Metadata object itself is stored, not a copy.
                    entry.Metadata = metadata;
                }

                using (FileStream inStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    const int BUFSIZE = 0x4000;
                    byte[] buf = new byte[BUFSIZE];

                    long bytesLeft = inStream.Length;
                    entry.FileSize = bytesLeft;

                    int read = 0;
                    // Counting down bytesLeft also stops the loop if the file grows while it is
                    // being read.
                    while ((0 < bytesLeft) && (0 < (read = inStream.Read(buf, 0, BUFSIZE))))
                    {
                        bytesLeft -= read;
                        // The CRC is finalized with the last block of the file.
                        entry.CRC = CalculateCRC64(buf, read, entry.CRC, (0 == bytesLeft));
                        data.Write(buf, 0, read);
                    }
                }

                mEntries.Add(entry);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool AddFile(string filePath, string guid, ContentType entryType)
        {
            return AddFile(filePath, guid, entryType, new Metadata());
        }

        /// <summary>
        /// An index past the end gives null, which ExtractFile rejects.
        /// </summary>
        private FileEntry GetFileEntryFromIndex(int index)
        {
            if (index >= mEntries.Count)
            {
                return null;
            }
            
            return mEntries[index];
        }

        public bool ExtractFile(int index, Stream outStream)
        {
            return ExtractFile(GetFileEntryFromIndex(index), outStream);
        }

        /// <summary>
        /// Copies entry.FileSize bytes from the open archive to outStream, starting at mDataOffset
        /// + entry.Offset, in blocks of at most 16 KiB. With mDataOffset 1017 and Offset 500,
        /// reading starts at 1517, and a 20000-byte entry is read as 16384 then 3616 bytes. Needs a
        /// successfully parsed archive opened for reading; any exception returns false, and
        /// outStream may already hold part of the data.
        /// </summary>
        public bool ExtractFile(FileEntry entry, Stream outStream)
        {
            if (!mbParsed || (null == entry) || (null == outStream))
            {
                return false;
            }

            try
            {
                long position = mDataOffset + entry.Offset;

                mReadFileStream.Position = position;
                if (!mReadFileStream.CanRead)
                {
                    return false;
                }

                const int BUFSIZE = 0x4000;
                byte[] buf = new byte[BUFSIZE];

                long fileSize = entry.FileSize;
                int read = 0;

                while (0 < fileSize)
                {
                    read = mReadFileStream.Read(buf, 0, (int)Math.Min(fileSize, BUFSIZE));
                    // A zero-byte read means the archive ends before the entry's recorded length.
                    if (0 == read)
                    {
                        return false;
                    }
                    fileSize = fileSize - read;
                    outStream.Write(buf, 0, read);
                }
            }
            catch (Exception)
            {
                return false;                
            }

            return true;
        }

        /// <summary>
        /// Each returned stream is a view onto the shared mReadFileStream and sets its position on
        /// every Read, so several such streams can be read in turn.
        /// </summary>
        public Stream GetReadStreamForFile(FileEntry entry)
        {
            if (AccessMode.kReadAccess != mAccessMode || !mbParsed)
            {
                return null;
            }

            return new FileEntryStream(entry, mReadFileStream, mDataOffset, AccessMode.kReadAccess);
        }

        /// <summary>
        /// Null is stored as an empty string, so the manifest writer always gets text.
        /// </summary>
        public string DisplayName
        {
            get { return mName; } 

            set
            {
                if (value != null)
                {
                    mName = value;
                }
                else
                {
                    mName = string.Empty;
                }
            }
        }

        public string DisplayDescription
        {
            get { return mDescription; }

            set
            {
                if (null != value)
                {
                    mDescription = value;
                }
                else
                {
                    mDescription = string.Empty;
                }
            }
        }

        public string ArchiveVersion
        {
            get { return mArchiveVersion; }

            // Null or empty values are ignored, which keeps the earlier or default value.
            set 
            {
                if (!string.IsNullOrEmpty(value))
                {
                    mArchiveVersion = value;
                }
            }
        }

        public string GameVersion
        {
            get { return mGameVersion; }

            set 
            {
                if (!string.IsNullOrEmpty(value)) 
                {
                    mGameVersion = value;
                }
            }
        }

        public string CodeVersion
        {
            get { return mCodeVersion; }

            set 
            {
                if (!string.IsNullOrEmpty(value)) 
                {
                    mCodeVersion = value;
                }
            }
        }

        public string AssetVersion
        {
            get { return mAssetVersion; }

            set 
            {
                if (!string.IsNullOrEmpty(value)) 
                {
                    mAssetVersion = value;
                }
            }
        }

        public string MinReqGameVersion
        {
            get { return mMinReqGameVersion; }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    mMinReqGameVersion = value;
                }
            }
        }

        public ContentType ExportType
        {
            get { return mContentType; }

            set
            {
                mContentType = value;
            }
        }

        public uint ExportSubType
        {
            get { return mContentSubType; }

            set
            {
                mContentSubType = value;
            }
        }

        /// <summary>
        /// Returns the live list; changes made through it are what GenerateXmlHeader writes.
        /// </summary>
        public List<FileEntry> FileEntries
        {
            get { return mEntries; }
        }

        public List<string> Dependencies
        {
            get { return mDependencies; }
        }

        public Dictionary<string, string> LocalizedNames
        {
            get { return mLocalizedNames; }
        }

        public Dictionary<string, string> LocalizedDescriptions
        {
            get { return mLocalizedDescriptions; }
        }

        public Sims3Pack()
        {
        }

        /// <summary>
        /// Copies the descriptive fields only; entries, dependencies, the file path and the access
        /// mode start fresh. The localized dictionaries are the template's own instances, so a
        /// change made through either pack shows in both.
        /// </summary>
        public Sims3Pack(Sims3Pack template)
        {
            DisplayName = template.DisplayName;
            DisplayDescription = template.DisplayDescription;
            ExportType = template.ExportType;
            ExportSubType = template.ExportSubType;
            
            GameVersion = template.GameVersion;
            ArchiveVersion = template.ArchiveVersion;
            CodeVersion = template.CodeVersion;
            AssetVersion = template.AssetVersion;
            
            MinReqGameVersion = template.MinReqGameVersion;

            mLocalizedNames = template.LocalizedNames;
            mLocalizedDescriptions = template.LocalizedDescriptions;
        }

        /// <summary>
        /// Parses a manifest without an archive file: names, versions and entries become readable,
        /// but the mode is not kReadAccess, so GetReadStreamForFile returns null.
        /// </summary>
        public Sims3Pack(string manifest)
        {
            mAccessMode = AccessMode.kManifestParseAccess;
            mbParsed = ParseManifestString(manifest);
        }

        #region Helper functions.

        /// <summary>
        /// Each string is matched exactly against the manifest spellings; null, empty or
        /// unrecognized text gives kUnknown.
        /// </summary>
        private static ContentType GetContentTypeFromString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                if (str.CompareTo(kContentType_CASColorInfo) == 0)
                {
                    return ContentType.kCASColorInfo;
                }
                else if (str.CompareTo(kContentType_CASPart) == 0)
                {
                    return ContentType.kCASPart;
                }
                else if (str.CompareTo(kContentType_HairColorInfo) == 0)
                {
                    return ContentType.kHairColorInfo;
                }
                else if (str.CompareTo(kContentType_Household) == 0)
                {
                    return ContentType.kHousehold;
                }
                else if (str.CompareTo(kContentType_Lot) == 0)
                {
                    return ContentType.kLot;
                }
                else if (str.CompareTo(kContentType_Object) == 0)
                {
                    return ContentType.kObject;
                }
                else if (str.CompareTo(kContentType_ObjectColorInfo) == 0)
                {
                    return ContentType.kObjectColorInfo;
                }
                else if (str.CompareTo(kContentType_Pattern) == 0)
                {
                    return ContentType.kPattern;
                }
                else if (str.CompareTo(kContentType_Sim) == 0)
                {
                    return ContentType.kSim;
                }
                else if (str.CompareTo(kContentType_Preset) == 0)
                {
                    return ContentType.kPreset;
                }
                else if (str.CompareTo(kContentType_Video) == 0)
                {
                    return ContentType.kVideo;
                }
                else if (str.CompareTo(kContentType_Screenshot) == 0)
                {
                    return ContentType.kScreenShotImage;
                }
                else if (str.CompareTo(kContentType_World) == 0)
                {
                    return ContentType.kWorld;
                }
            }

            return ContentType.kUnknown;
        }

        /// <summary>
        /// Inverse of GetContentTypeFromString; any other value, kUnknown included, is written as
        /// "unknown", which reads back as kUnknown.
        /// </summary>
        private static string GetContentTypeXmlString(ContentType ct)
        {
            string res = string.Empty;

            switch (ct)
            {
                case ContentType.kCASColorInfo: res = kContentType_CASColorInfo; break;
                case ContentType.kCASPart: res = kContentType_CASPart; break;
                case ContentType.kHairColorInfo: res = kContentType_HairColorInfo; break;
                case ContentType.kHousehold: res = kContentType_Household; break;
                case ContentType.kLot: res = kContentType_Lot; break;
                case ContentType.kObject: res = kContentType_Object; break;
                case ContentType.kObjectColorInfo: res = kContentType_ObjectColorInfo; break;
                case ContentType.kPattern: res = kContentType_Pattern; break;
                case ContentType.kSim: res = kContentType_Sim; break;
                case ContentType.kPreset: res = kContentType_Preset; break;
                case ContentType.kVideo: res = kContentType_Video; break;
                case ContentType.kScreenShotImage: res = kContentType_Screenshot; break;         
                case ContentType.kWorld: res = kContentType_World; break;
                default: res = kContentType_Unknown; break;
            }

            return res;
        }

        /// <summary>
        /// The result is passed back in as initVal for the next block, as AddFile does, with
        /// bFinalize set only for the last block.
        /// </summary>
        private static ulong CalculateCRC64(byte[] dataBuffer, int numBytes, ulong initVal, bool bFinalize)
        {
            // Only the first numBytes are copied, so a partly filled read buffer can be passed in
            // and is marshalled as an array of exactly that length.
            byte[] data = new byte[numBytes];
            Array.Copy(dataBuffer, data, numBytes);

            return ContentManager_CalculateCRC64(data, data.Length, initVal, bFinalize);
        }

        #endregion

        /// <summary>
        /// Owns one temporary file used as the data store in write mode. Init creates it once, and
        /// the DataStream and FilePath getters call Init on first use; Shutdown closes the file and
        /// deletes it, ignoring a failed delete.
        /// </summary>
        private class TempDataFile : IDisposable
        {
            private bool mbInit;
            private string mPath;
            private FileStream mStream;

            public Stream DataStream
            {
                get
                {
                    if (!mbInit)
                    {
                        Init();
                    }

                    return mStream;
                }
            }

            public string FilePath
            {
                get
                {
                    if (!mbInit)
                    {
                        Init();
                    }

                    return mPath;
                }
            }

            public TempDataFile()
            {
            }

            public void Dispose()
            {
                Shutdown();
            }

            public bool Init()
            {
                if (!mbInit)
                {
                    try
                    {
                        // GetTempFileName creates an empty file with a unique name, and
                        // FileMode.Create then opens it for reading and writing, truncating it.
                        mPath = Path.GetTempFileName();
                        mStream = new FileStream(mPath, FileMode.Create, FileAccess.ReadWrite);
                        mbInit = true;
                    }
                    catch (Exception)
                    {
                        // On failure DataStream stays null and Init returns false, which makes
                        // Open fail in write mode.
                        mbInit = false;                        
                    }
                }

                return mbInit;    
            }

            public void Shutdown()
            {
                if (mbInit)
                {
                    if (mStream != null)
                    {
                        mStream.Close();
                        mStream = null;
                    }

                    if (!string.IsNullOrEmpty(mPath))
                    {
                        try
                        {
                            if (File.Exists(mPath))
                            {                                
                                File.Delete(mPath);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        mPath = null;
                    }                    
                }
            }
        }

        /// <summary>
        /// A forward-only window onto another stream that covers one entry: it starts at
        /// dataStartPosition + entry.Offset and is entry.FileSize bytes long. Depending on its mode
        /// it is either read-only or write-only; it is never seekable and keeps its own position,
        /// setting the underlying stream's position on each call.
        /// </summary>
        private class FileEntryStream : Stream
        {
            private AccessMode mMode;
            private long mCurrentPosition;
            private long mStartPositionInFile;
            private long mStreamSize;
            private Stream mFileStream;

            public FileEntryStream(FileEntry entry, Stream fileStream, long dataStartPosition, AccessMode mode)
            {
                mMode = mode;
                mFileStream = fileStream;
                mStartPositionInFile = entry.Offset + dataStartPosition;
                mStreamSize = entry.FileSize;
            }

            public override bool CanRead
            {
                get { return (AccessMode.kReadAccess == mMode); }
            }

            public override bool CanWrite
            {
                get { return (AccessMode.kWriteAccess == mMode); }
            }

            public override bool CanSeek
            {
                get { return false; }
            }

            public override long Length
            {
                get { return mStreamSize; }
            }

            /// <summary>
            /// Writes go straight to the underlying stream, so nothing is held here.
            /// </summary>
            public override void Flush()
            {
            }

            public override long Position
            {
                get 
                {
                    return mCurrentPosition; 
                }

                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void SetLength(long value)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// With a Length of 100 and a Position of 90, a request for 64 bytes reads 10, and
            /// later reads return 0. Position advances by the count the underlying stream actually
            /// returned, which can be less than requested.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if ((AccessMode.kReadAccess != mMode) || (mCurrentPosition > mStreamSize) || !mFileStream.CanRead)
                {
                    return 0;
                }

                // How many bytes do we have left?
                int bytesLeft = (int)(mStreamSize - mCurrentPosition);
                if (bytesLeft > 0)
                {
                    mFileStream.Position = mCurrentPosition + mStartPositionInFile;

                    int n = 0;

                    if (count < bytesLeft)
                    {
                        n = count;
                    }
                    else
                    {
                        n = bytesLeft;
                    }

                    int bytesRead = mFileStream.Read(buffer, offset, n);

                    mCurrentPosition += bytesRead;
                    return bytesRead;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Writes are clipped at Length without any error: at Position 90 of 100, writing 64
            /// bytes stores the first 10 and drops the rest, and any further writes do nothing.
            /// </summary>
            public override void Write(byte[] buf, int offset, int size)
            {
                if ((AccessMode.kWriteAccess != mMode) || !mFileStream.CanWrite)
                {
                    return;
                }

                // Are we at the end?
                if (mCurrentPosition >= mStreamSize)
                {
                    return;
                }

                mFileStream.Position = mCurrentPosition + mStartPositionInFile;

                int bytesLeft = (int)(mStreamSize - mCurrentPosition);

                int n = size;

                if (size > bytesLeft)
                {
                    n = bytesLeft;
                }

                mFileStream.Write(buf, offset, n);

                mCurrentPosition += n;
            }
        }
    }
}
