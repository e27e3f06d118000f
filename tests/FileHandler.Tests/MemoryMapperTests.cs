/*
 * Checks MemoryMapper against the MemoryMap.xml sample. It covers container, define and item
 * counts, lookups by container and name, by field name alone and by container number and address.
 * It also checks that duplicate names get renamed and that plain and encrypted files load the same
 * items.
 */
using System;
using System.IO;
using System.Linq;
using FileHandler.MemoryMap;
using FileHandler.XML;
using Xunit;

namespace FileHandler.Tests
{
    public class MemoryMapperTests
    {
        /// <summary>
        /// The sample sits in the test output directory, next to the test assembly.
        /// </summary>
        private static readonly string SamplePath = Path.Combine(AppContext.BaseDirectory, "MemoryMap.xml");

        [Fact]
        public void Initialize_FromText_MapsContainersAndItems()
        {
            MemoryMapper memoryMapper = new MemoryMapper();

            // The one-argument Initialize takes the XML text itself, not a path.
            memoryMapper.Initialize(File.ReadAllText(SamplePath));

            Assert.Equal(2, memoryMapper.GetDataContainers().Count);
            Assert.Equal(2, memoryMapper.GetDCDefines().Count);
            // Seven items in total across the two containers.
            Assert.Equal(7, memoryMapper.GetItems().Count);
            Assert.True(memoryMapper.BigEndian);

            DataContainer bank0 = memoryMapper.GetDataContainers()["Bank0"];
            // Bank0 holds a repeated name and Bank1 does not.
            Assert.True(bank0.HasDuplicates);
            Assert.False(memoryMapper.GetDataContainers()["Bank1"].HasDuplicates);
            // The second FirmwareVersion of Bank0 is stored under FirmwareVersion1, after the
            // first, and keeps address 10.
            Assert.Equal(new[] { "LastAccessibleLocation", "GTIN", "FirmwareVersion", "FirmwareVersion1" }, bank0.DCItems.Keys);
            Assert.Equal(10, memoryMapper.GetItem("Bank0", "FirmwareVersion1").Addr);
            Assert.Equal("FirmwareVersion1", bank0.DCItems["FirmwareVersion1"].Identifier);

            // Container 1, address 3 picks OperatingMode.
            DataContainerItem mode = memoryMapper.GetItem(1, 3);
            Assert.Equal("OperatingMode", mode.Identifier);
            // The name lookup returns the same object, not a copy.
            Assert.Same(mode, memoryMapper.GetItem("OperatingMode"));
            Assert.Equal(AccessType.ReadWrite, mode.Access);
            Assert.Equal(AccessType.Read, memoryMapper.GetItem("Bank0", "GTIN").Access);
            Assert.Equal(new[] { "Off", "On" }, mode.ValueList.Select(v => v.SText));

            // A LongName of both banks is kept per bank, and by field name for the first bank.
            Assert.Equal(1, memoryMapper.GetItem("Bank1", "LastAccessibleLocation").DC);
            Assert.Equal(0, memoryMapper.GetItem("LastAccessibleLocation").DC);

            Assert.True(memoryMapper.ItemExists("Bank1", "OperatingHours"));
            Assert.False(memoryMapper.ItemExists("Bank0", "OperatingHours"));
            Assert.True(memoryMapper.ItemExists("GTIN"));
            Assert.False(memoryMapper.ItemExists("Missing"));
            // Address 9 exists only in container 0; the missing pair gives null from GetItem
            // rather than an exception.
            Assert.True(memoryMapper.ItemExists(0, 9));
            Assert.False(memoryMapper.ItemExists(1, 9));
            Assert.Null(memoryMapper.GetItem(1, 9));
        }

        [Fact]
        public void Initialize_FromPlainAndEncryptedFile_GiveSameItems()
        {
            string encryptedPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dcl");
            // The plain sample is loaded and saved encrypted with the FileAccessor key and vector,
            // the same pair that Initialize uses when told the file is encrypted.
            object database = XMLHandler.Load(SamplePath, typeof(MemoryBankDb));
            XMLHandler.SaveAndEncrypt(encryptedPath, database, FileAccessor.Key, FileAccessor.InitializationVector);

            MemoryMapper plain = new MemoryMapper();
            MemoryMapper encrypted = new MemoryMapper();
            MemoryMapper missing = new MemoryMapper();
            try
            {
                plain.Initialize(SamplePath, false);
                encrypted.Initialize(encryptedPath, true);
                // A missing file does not throw; the mapper is simply left with no containers.
                missing.Initialize(Path.Combine(Path.GetTempPath(), "missing.dcl"), false);
            }
            finally
            {
                File.Delete(encryptedPath);
            }

            Assert.Equal(7, plain.GetItems().Count);
            // The comparison is ordered, so both loads must yield the items in the same order as
            // well as with the same names and addresses.
            Assert.Equal(
                plain.GetItems().Values.Select(i => i.DCName + "/" + i.Identifier + "@" + i.Addr),
                encrypted.GetItems().Values.Select(i => i.DCName + "/" + i.Identifier + "@" + i.Addr));
            Assert.Empty(missing.GetDataContainers());
        }
    }
}
