using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FileHandler.MemoryMap
{
    #region DataContainerItem class

    /// <summary>
    /// Class for storing extracted data item infos from Excel file DataContainer sheet
    /// </summary>
    public class DataContainerItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataContainerItem()
        {
            // ValueList starts as an empty list rather than null, so callers can add entries
            // without a null check.
            this.ValueList = new List<CValueListEntry>();
        }

        /// <summary>
        /// Data Item identifier
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Address name
        /// </summary>
        public string AddresName { get; set; }

        /// <summary>
        /// Data container identifier
        /// </summary>
        public int DC { get; set; }

        /// <summary>
        /// Data container name
        /// </summary>
        public string DCName { get; set; }

        /// <summary>
        /// Item address
        /// </summary>
        public int Addr { get; set; }

        /// <summary>
        /// Item size
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Item counter
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Item type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Read/write access type
        /// </summary>
        public AccessType Access { get; set; }

        /// <summary>
        /// Item data conversion factor
        /// </summary>
        public double ConversionFactor { get; set; }

        /// <summary>
        /// Item data conversion offset
        /// </summary>
        public double ConversionOffset { get; set; }

        /// <summary>
        /// Item data minimum value
        /// </summary>
        public double? Min { get; set; }

        /// <summary>
        /// Item data maximum value
        /// </summary>
        public double? Max { get; set; }

        /// <summary>
        /// Item data unit
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Item data description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Item data value list
        /// </summary>
        public List<CValueListEntry> ValueList { get; set; }

        /// <summary>
        /// Override ToString() method for DataContainerItem class
        /// </summary>
        public override string ToString()
        {
            // Returns null when Identifier has not been set; callers that show or compare items
            // should allow for that.
            return Identifier;
        }
    }

    #endregion //DataContainerItem class


    #region DataContainer class

    /// <summary>
    /// DataContainer class
    /// </summary>
    public class DataContainer
    {
        /// <summary>
        /// Constructor without parameters
        /// </summary>
        public DataContainer()
        {
            // Every string starts empty rather than null, so a fresh container can be displayed or
            // compared before any data is loaded.
            Name = string.Empty;
            Label = string.Empty;
            DC = 0;
            // HasDuplicates is only a flag kept here; nothing in this class sets it from the
            // contents of DCItems.
            HasDuplicates = false;
            DCType = string.Empty;
            DCDescription = string.Empty;
            // Items are keyed by string in a Dictionary, so adding the same key twice with Add
            // throws; a repeated key has to be detected or replaced with the indexer.
            DCItems = new Dictionary<string, DataContainerItem>();
        }

        /// <summary>
        /// DataContainer identifier
        /// </summary>
        public int DC { get; set; }

        /// <summary>
        /// DataContainer type
        /// </summary>
        public string DCType { get; set; }

        /// <summary>
        /// DataContainer description
        /// </summary>
        public string DCDescription { get; set; }

        /// <summary>
        /// DataContainer name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// DataContainer label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Has duplicates or not
        /// </summary>
        public bool HasDuplicates { get; set; }
        
        /// <summary>
        /// DataContainerItems dictionary
        /// </summary>
        public Dictionary<string, DataContainerItem> DCItems { get; set; }
    }
    #endregion //DataContainer class
}
