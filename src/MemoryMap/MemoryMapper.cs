/*
 * Builds lookup tables from a deserialized memory bank database. Initialize loads the database
 * from XML text or from a plain or encrypted file, then LoadMemoryMap walks each bank and its
 * entries once, making one DataContainer per bank and one DataContainerItem per entry. Items are
 * indexed three ways: per bank by identifier, globally by bank name plus identifier, and globally
 * by identifier alone, with numeric suffixes keeping keys unique. BigEndian and any lookup that
 * needs loaded data depend on a successful Initialize first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHandler.XML;

namespace FileHandler.MemoryMap
{
    public class MemoryMapper
    {
        #region Fields

        /// <summary>
        /// Keyed by bank name plus identifier; the identifier may carry a numeric suffix added
        /// during loading so every key is unique.
        /// </summary>
        private readonly Dictionary<CompositeKey, DataContainerItem> _memoryItems;
        /// <summary>
        /// Keyed by identifier alone; when several banks share an identifier, only the first one
        /// loaded is kept here.
        /// </summary>
        private readonly Dictionary<string, DataContainerItem> _memoryItemsByFieldName;
        private readonly Dictionary<string, DataContainer> _dataContainers;
        /// <summary>
        /// Raw deserialized bank per bank name, kept alongside the DataContainer built from it.
        /// </summary>
        private readonly Dictionary<string, DaliMemoryBank> _dataContainersDefined;
        /// <summary>
        /// Null until an Initialize call loads a database; BigEndian and LoadMemoryMap both read
        /// it.
        /// </summary>
        private MemoryBankDb _database;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an empty memory mapper
        /// </summary>
        public MemoryMapper()
        {
            _memoryItems = new Dictionary<CompositeKey, DataContainerItem>();
            _memoryItemsByFieldName = new Dictionary<string, DataContainerItem>();
            _dataContainers = new Dictionary<string, DataContainer>();
            _dataContainersDefined = new Dictionary<string, DaliMemoryBank>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when the settings' endianness text equals "@"; throws NullReferenceException
        /// if no database has been loaded.
        /// </summary>
        public bool BigEndian { get { return _database.XmlSettings.SEndianness == "@"; } }

        #endregion

        #region Methods

        /// <summary>
        /// These getters return the mapper's own dictionaries, not copies, so changes made by a
        /// caller affect later lookups.
        /// </summary>
        public Dictionary<string, DaliMemoryBank> GetDCDefines()
        {
            return _dataContainersDefined;
        }

        public Dictionary<string, DataContainer> GetDataContainers()
        {
            return _dataContainers;
        }

        public Dictionary<CompositeKey, DataContainerItem> GetItems()
        {
            return _memoryItems;
        }

        public DataContainerItem GetItem(string dataContainerName, string identifier)
        {
            // Throws KeyNotFoundException when absent; a repeated identifier must be passed in
            // suffixed form, e.g. "Temp1" for the second "Temp" in a bank.
            return _memoryItems[new CompositeKey(dataContainerName, identifier)];
        }

        public DataContainerItem GetItem(string fieldName)
        {
            // Finds only the first-loaded item for an identifier shared across banks; throws
            // KeyNotFoundException when absent.
            return _memoryItemsByFieldName[fieldName];
        }

        public DataContainerItem GetItem(int dc, int addr)
        {
            // Linear scan of all items; returns the first match in enumeration order, or null when
            // no item has that bank id and offset.
            return _memoryItems.Values.FirstOrDefault(dci => dci.DC == dc && dci.Addr == addr);
        }

        public bool ItemExists(string dataContainerName, string identifier)
        {
            return _memoryItems.ContainsKey(new CompositeKey(dataContainerName, identifier));
        }

        public bool ItemExists(string fieldName)
        {
            return _memoryItemsByFieldName.ContainsKey(fieldName);
        }

        public bool ItemExists(int dc, int addr)
        {
            return _memoryItems != null && _memoryItems.Values.Any(dci => dci.DC == dc && dci.Addr == addr);
        }

        /// <summary>
        /// Initializes the memory mapper
        /// </summary>
        /// <param name="fileContent">
        /// The content of the DCL file.
        /// </param>
        public void Initialize(string fileContent)
        {
            // Anything before the first "<" is skipped; if the text has no "<", IndexOf returns -1
            // and Substring throws ArgumentOutOfRangeException.
            const string XmlBlobBegin = "<";

            _database =
                (MemoryBankDb)
                FileAccessor.DeserializeXmlBlob(fileContent.Substring(fileContent.IndexOf(XmlBlobBegin, StringComparison.Ordinal)), typeof(MemoryBankDb));

            this.LoadMemoryMap();
        }

        /// <summary>
        /// Initializes the memory mapper
        /// </summary>
        /// <param name="filePath">
        /// The filePath of the DCL file.
        /// </param>
        public void Initialize(string filePath, bool isEncrypted)
        {
            // A missing file returns without loading, so an earlier state, possibly a null
            // database, stays as it was.
            if (!File.Exists(filePath))
            {
                return;
            }

            this._database =
                isEncrypted
                    ? (MemoryBankDb)FileAccessor.DeserializeEncryptedXMLFile(filePath, typeof(MemoryBankDb))
                    : (MemoryBankDb)FileAccessor.DeserializeXMLFile(filePath, typeof(MemoryBankDb));

            this.LoadMemoryMap();
        }

        /// <summary>
        /// Loads the memory map from the deserialized DCL-File
        /// </summary>
        private void LoadMemoryMap()
        {
            // The dictionaries are not cleared first, so each load adds to what earlier loads
            // built.
            foreach (DaliMemoryBank daliMemoryBank in _database.PDaliMemoryBankList)
            {
                DataContainer dataContainer = new DataContainer();
                dataContainer.Name = daliMemoryBank.PMainEntry.SName;
                dataContainer.Label = daliMemoryBank.PMainEntry.SLabel;
                dataContainer.DC = daliMemoryBank.DaliMemoryBankId; 
                dataContainer.DCDescription = daliMemoryBank.PMainEntry.SDescription;
                dataContainer.DCType = daliMemoryBank.PMainEntry.SType;
                
                // Bank names must be unique: Dictionary.Add throws ArgumentException on a repeated
                // name, here and when the container is stored after its entries.
                _dataContainersDefined.Add(daliMemoryBank.PMainEntry.SName, daliMemoryBank);

                foreach (DaliMemoryBankEntry entry in daliMemoryBank.PEntryList)
                {
                    // Access becomes ReadWrite when the access text contains "R/W" anywhere,
                    // otherwise Read; Identifier starts as the entry's long name and may gain a
                    // suffix below.
                    DataContainerItem dataContainerItem = new DataContainerItem()
                    {
                        Identifier = entry.SLongName, 
                        AddresName = entry.SName, 
                        DC = daliMemoryBank.DaliMemoryBankId,
                        DCName = daliMemoryBank.PMainEntry.SName, 
                        Addr = entry.Offset, 
                        Size = entry.Size, 
                        Count = entry.Count, 
                        Type = entry.SType,
                        Access = entry.SAccess.Contains("R/W") ? AccessType.ReadWrite : AccessType.Read,
                        ConversionFactor = entry.DConversionFactor,
                        ConversionOffset = entry.DConversionOffset,
                        Min = entry.DMin, 
                        Max = entry.DMax, 
                        Unit = entry.SUnit, 
                        Description = entry.SDescription,
                        ValueList = entry.PValueList
                    };

                    // Within a bank, repeats get the smallest free suffix from 1: entries "Temp",
                    // "Temp", "Temp" are stored under "Temp", "Temp1", "Temp2", and HasDuplicates
                    // is set.
                    if (dataContainer.DCItems.ContainsKey(dataContainerItem.Identifier))
                    {
                        int index = 1;
                        string identifier = dataContainerItem.Identifier + index;

                        while (dataContainer.DCItems.ContainsKey(identifier))
                        {
                            index++;
                            identifier = dataContainerItem.Identifier + index;
                        }

                        dataContainer.DCItems.Add(identifier, dataContainerItem);
                        dataContainer.HasDuplicates = true;
                    }
                    else
                    {
                        dataContainer.DCItems.Add(dataContainerItem.Identifier, dataContainerItem);
                    }

                    // The suffixing is repeated against the global index, whose key includes the
                    // bank name; the item's Identifier is then set to the chosen form, so for the
                    // example above the second item's Identifier becomes "Temp1".
                    string uniqueIdentifier = dataContainerItem.Identifier;
                    int indexIdentifier = 0;
                    CompositeKey key = new CompositeKey(dataContainerItem.DCName, dataContainerItem.Identifier);


                    while (this._memoryItems.ContainsKey(key))
                    {
                        indexIdentifier++;
                        uniqueIdentifier = dataContainerItem.Identifier + indexIdentifier;
                        // Key2 is changed only while the key is not yet stored; changing a stored
                        // key would change its hash and make the entry unreachable.
                        key.Key2 = uniqueIdentifier;
                    }

                    dataContainerItem.Identifier = uniqueIdentifier;

                    this._memoryItems.Add(key, dataContainerItem);

                    // Identifiers already indexed from an earlier bank are skipped, so "Temp" in a
                    // second bank is reachable only through bank name plus identifier.
                    if (this._memoryItemsByFieldName.ContainsKey(dataContainerItem.Identifier))
                    {
                        continue;
                    }
                    this._memoryItemsByFieldName.Add(dataContainerItem.Identifier, dataContainerItem);
                }

                _dataContainers.Add(dataContainer.Name, dataContainer);
            }

        }



        #endregion
    }
}
