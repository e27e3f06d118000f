/*
 * Exercises XMLHandler with a one-entry memory bank. It covers string serialization and
 * CanDeserialize, saving to and loading from files and streams, and the empty and missing file
 * cases. It also covers loading an embedded resource and an encrypted round trip. Each test gets
 * its own temporary directory, which Dispose deletes with its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FileHandler.MemoryMap;
using FileHandler.XML;
using Xunit;

namespace FileHandler.Tests
{
    public class XMLHandlerTests : IDisposable
    {
        /// <summary>
        /// The resource name is the test assembly's root namespace followed by the file name.
        /// </summary>
        private const string SampleResource = "FileHandler.Tests.MemoryMap.xml";

        /// <summary>
        /// xUnit builds a new instance per test, so each test writes into a fresh directory.
        /// </summary>
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        /// <summary>
        /// Builds a bank whose single entry has a value list and no DMin, so AssertBank can expect
        /// DMin to stay null after loading.
        /// </summary>
        private static DaliMemoryBank CreateBank()
        {
            DaliMemoryBank bank = new DaliMemoryBank { DaliMemoryBankId = 1 };
            bank.PMainEntry.SName = "Bank1";
            bank.PEntryList.Add(new DaliMemoryBankEntry
            {
                SName = "MB1_Mode",
                SLongName = "OperatingMode",
                Offset = 3,
                Size = 1,
                SAccess = "R/W",
                DMax = 1,
                PValueList = new List<CValueListEntry> { new CValueListEntry("0", "Off"), new CValueListEntry("1", "On") }
            });
            return bank;
        }

        private static void AssertBank(object loaded)
        {
            DaliMemoryBank bank = Assert.IsType<DaliMemoryBank>(loaded);
            Assert.Equal(1, bank.DaliMemoryBankId);
            Assert.Equal("Bank1", bank.PMainEntry.SName);
            DaliMemoryBankEntry entry = Assert.Single(bank.PEntryList);
            Assert.Equal("OperatingMode", entry.SLongName);
            Assert.Equal(3, entry.Offset);
            Assert.Equal(1, entry.DMax);
            Assert.Null(entry.DMin);
            Assert.Equal(new[] { "Off", "On" }, entry.PValueList.ConvertAll(v => v.SText));
        }

        /// <summary>
        /// SaveObjectToXml ends by setting Windows ACLs on the file, which throws elsewhere after
        /// the file is written.
        /// </summary>
        private static void Save(Action save)
        {
            if (OperatingSystem.IsWindows())
            {
                save();
            }
            else
            {
                // The file is already written when the exception comes, so the loads that follow
                // still find it.
                Assert.Throws<PlatformNotSupportedException>(save);
            }
        }

        [Fact]
        public void SerializeObject_DeserializeObject_RoundTripAndCanDeserialize()
        {
            string xml = XMLHandler.SerializeObject(CreateBank());

            AssertBank(XMLHandler.DeserializeObject(xml, typeof(DaliMemoryBank)));
            // Each check gets a new stream, since reading moves the stream position to its end.
            Assert.True(XMLHandler.CanDeserialize(new MemoryStream(Encoding.UTF8.GetBytes(xml)), typeof(DaliMemoryBank)));
            // The XML's root element belongs to DaliMemoryBank, so the test expects false for
            // MemoryBankDb.
            Assert.False(XMLHandler.CanDeserialize(new MemoryStream(Encoding.UTF8.GetBytes(xml)), typeof(MemoryBankDb)));
        }

        [Fact]
        public void SaveObjectToXml_ThenLoadAndLoadFromStream()
        {
            string first = Path.Combine(_directory, "first.xml");
            string second = Path.Combine(_directory, "second.xml");

            Save(() => XMLHandler.SaveObjectToXml(first, CreateBank()));
            // This overload is given the type explicitly instead of taking it from the object.
            Save(() => XMLHandler.SaveObjectToXml(second, CreateBank(), typeof(DaliMemoryBank)));

            AssertBank(XMLHandler.Load(first, typeof(DaliMemoryBank)));
            using (FileStream stream = File.OpenRead(second))
            {
                AssertBank(XMLHandler.LoadFromStream(stream, typeof(DaliMemoryBank)));
            }
        }

        [Fact]
        public void Load_EmptyFileThrowsAndMissingFileGivesNull()
        {
            string empty = Path.Combine(_directory, "empty.xml");
            File.WriteAllText(empty, string.Empty);

            // An empty file throws an IOException with a fixed message, while a missing file
            // returns null without an exception.
            IOException exception = Assert.Throws<IOException>(() => XMLHandler.Load(empty, typeof(DaliMemoryBank)));
            Assert.Equal("The file could not be read because it is empty.", exception.Message);
            Assert.Null(XMLHandler.Load(Path.Combine(_directory, "missing.xml"), typeof(DaliMemoryBank)));
        }

        [Fact]
        public void LoadFromAssembly_LoadsEmbeddedSample()
        {
            // The overload without an assembly name reads from the calling assembly, here the test
            // assembly; the second call names that assembly explicitly.
            MemoryBankDb fromCaller = Assert.IsType<MemoryBankDb>(XMLHandler.LoadFromAssembly(SampleResource, typeof(MemoryBankDb)));
            MemoryBankDb byName = Assert.IsType<MemoryBankDb>(XMLHandler.LoadFromAssembly("FileHandler.Tests", SampleResource, typeof(MemoryBankDb)));

            Assert.Equal(2, fromCaller.PDaliMemoryBankList.Count);
            // Index 1 is the second bank of the sample, Bank1.
            Assert.Equal("Bank1", byName.PDaliMemoryBankList[1].PMainEntry.SName);
            // An unknown resource name gives null in both overloads.
            Assert.Null(XMLHandler.LoadFromAssembly("Missing.xml", typeof(MemoryBankDb)));
            Assert.Null(XMLHandler.LoadFromAssembly("FileHandler.Tests", "Missing.xml", typeof(MemoryBankDb)));
        }

        [Fact]
        public void SaveAndEncrypt_ThenLoadAndDecrypt()
        {
            string path = Path.Combine(_directory, "bank.dcl");

            Assert.True(XMLHandler.SaveAndEncrypt(path, CreateBank(), FileAccessor.Key, FileAccessor.InitializationVector));

            // Reading the encrypted file as text must not reveal the entry's long name.
            Assert.DoesNotContain("OperatingMode", File.ReadAllText(path));
            AssertBank(XMLHandler.LoadAndDecrypt(path, typeof(DaliMemoryBank), FileAccessor.Key, FileAccessor.InitializationVector));
        }
    }
}
