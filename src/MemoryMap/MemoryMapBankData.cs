using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace FileHandler.MemoryMap
{
    #region CValueListEntry
    /// <summary>
    /// Value List class
    /// </summary>
    [XmlType(TypeName = "ValueListEntry")]
    public class CValueListEntry
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public CValueListEntry()
        {
            // Both fields start as null, so XmlSerializer leaves out the Value and Text elements
            // until they are set.
            this.SValue = null;
            this.SText = null;
        }

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        public CValueListEntry(string sValue, string sText)
        {
            // Stores the arguments unchanged; null values are accepted and then omitted when
            // serialized.
            this.SValue = sValue;
            this.SText = sText;
        }

        #region Property SValue
        /// <summary>
        /// Value
        /// </summary>
        [XmlElement(ElementName = "Value")]
        public string SValue { get; set; }
        #endregion

        #region Property SText
        /// <summary>
        /// Text
        /// </summary>
        [XmlElement(ElementName = "Text")]
        public string SText { get; set; }
        #endregion
    }
    #endregion CValueListEntry


    #region DaliMemoryBankEntry

    /// <summary>
    /// Dali Memory Bank Entry class
    /// </summary>
    public class DaliMemoryBankEntry
    {
        /// <summary>
        /// Constructor without parameters
        /// </summary>
        public DaliMemoryBankEntry()
        {
            // Text fields start empty so they are written as empty elements instead of being
            // omitted; SUid is not initialized and stays null.
            SName = string.Empty;
            SLongName = string.Empty;
            SAccess = string.Empty;
            SType = string.Empty;
            SUnit = string.Empty;
            SDescription = string.Empty;
            SLabel = string.Empty;
            // A null PValueList means no ValueList elements are written; code that reads the list
            // after loading must handle null.
            PValueList = null;
        }

        #region Property SName
        /// <summary>
        /// Entry name
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public string SName { get; set; }
        #endregion

        #region Property SLongName
        /// <summary>
        /// Entry long name
        /// </summary>
        [XmlElement(ElementName = "LongName")]
        public string SLongName { get; set; }
        #endregion

        #region Property SUid
        /// <summary>
        /// Entry Unique Identifier
        /// </summary>
        [XmlElement(ElementName = "Uid")]
        public string SUid { get; set; }
        #endregion

        #region Property Offset
        /// <summary>
        /// Property Offset
        /// </summary>
        [XmlElement(ElementName = "Offset")]
        public int Offset { get; set; }
        #endregion

        #region Property Size
        /// <summary>
        /// Entry Size
        /// </summary>
        [XmlElement(ElementName = "Size")]
        public int Size { get; set; }
        #endregion

        #region Property Count
        /// <summary>
        /// Entry Count
        /// </summary>
        [XmlElement(ElementName = "Count")]
        public int Count { get; set; }
        #endregion

        #region Property SAccess
        /// <summary>
        /// Access type
        /// </summary>
        [XmlElement(ElementName = "Access")]
        public string SAccess { get; set; }
        #endregion

        #region Property SType
        /// <summary>
        /// Type of memory bank entry
        /// </summary>
        [XmlElement(ElementName = "Type")]
        public string SType { get; set; }
        #endregion

        #region Property Mask
        /// <summary>
        /// Maskof memory bank entry
        /// </summary>
        [XmlElement(ElementName = "Mask")]
        public int Mask { get; set; }
        #endregion

        #region Property DMin
        /// <summary>
        /// Min value of memory bank entry
        /// </summary>
        [XmlElement(ElementName = "Min")]
        public double? DMin { get; set; }
        #endregion

        #region Property DMax
        /// <summary>
        /// Max value of memory bank entry
        /// </summary>
        [XmlElement(ElementName = "Max")]
        public double? DMax { get; set; }
        #endregion

        #region Property Unit
        /// <summary>
        /// Unit of memory bank entry
        /// </summary>
        [XmlElement(ElementName = "Unit")]
        public string SUnit { get; set; }
        #endregion

        #region Property DConversionFactor
        /// <summary>
        /// Conversion factor
        /// </summary>
        [XmlElement(ElementName = "ConversionFactor")]
        public double DConversionFactor { get; set; }
        #endregion

        #region Property DConversionOffset
        /// <summary>
        /// Conversion offset
        /// </summary>
        [XmlElement(ElementName = "ConversionOffset")]
        public double DConversionOffset { get; set; }
        #endregion

        #region Property Description
        /// <summary>
        /// Memory bank entry description
        /// </summary>
        [XmlElement(ElementName = "Description")]
        public string SDescription { get; set; }
        #endregion

        #region Property Label
        /// <summary>
        /// Memory bank entry label
        /// </summary>
        [XmlElement(ElementName = "Label")]
        public string SLabel { get; set; }
        #endregion

        #region Property BlVisible
        /// <summary>
        /// Visible or not
        /// </summary>
        [XmlElement(ElementName = "Visible")]
        public bool BlVisible { get; set; }
        #endregion

        #region Property PValueList
        /// <summary>
        /// List of value list entries
        /// </summary>
        [XmlElement(ElementName = "ValueList")]
        public List<CValueListEntry> PValueList { get; set; }
        #endregion
    }
    #endregion DaliMemoryBankEntry

    #region Class DaliMemoryBank
    /// <summary>
    /// Dali Memory Bank class 
    /// </summary>
    public class DaliMemoryBank
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; it also ensures a new bank
        /// always has a main entry and an empty entry list.
        /// </summary>
        public DaliMemoryBank()
        {
            // If the XML has no MainEntry element, this default entry is kept after loading
            // instead of null.
            PMainEntry = new DaliMemoryBankEntry();
            // The list is marked XmlElement, so each entry is written as a repeated EntryList
            // element with no wrapper element; an empty list writes nothing.
            PEntryList = new List<DaliMemoryBankEntry>();
        }

        #region Property DaliMemoryBankId
        /// <summary>
        /// Dali memory bank identifier
        /// </summary>
        [XmlElement(ElementName = "DALIMemoryBankID")]
        public int DaliMemoryBankId { get; set; }
        #endregion

        #region Property MemoryBankId
        /// <summary>
        /// Memory bank identifier
        /// </summary>
        [XmlElement(ElementName = "MemoryBankID")]
        public int MemoryBankId { get; set; }
        #endregion

        #region Property PMainEntry
        /// <summary>
        /// Main entries
        /// </summary>
        [XmlElement(ElementName = "MainEntry")]
        public DaliMemoryBankEntry PMainEntry { get; set; }
        #endregion

        #region Property PEntryList
        /// <summary>
        /// List of memory bank entries
        /// </summary>
        [XmlElement(ElementName = "EntryList")]
        public List<DaliMemoryBankEntry> PEntryList { get; set; }
        #endregion
    }
    #endregion
}
