using System.Collections.Generic;
using System.Xml.Serialization;

namespace FileHandler.MemoryMap
{
    #region MemoryBankDb
    /// <summary>
    /// Memory Bank Database class
    /// </summary>
    [XmlRoot("MemoryDatabase")]
    public class MemoryBankDb
    {
        /// <summary>
        /// The bank list is created here so that repeated SectionList elements read during
        /// deserialization are appended to an existing list. XmlSettings is not created and stays
        /// null until set or loaded.
        /// </summary>
        public MemoryBankDb()
        {
            PDaliMemoryBankList = new List<DaliMemoryBank>();
        }

        #region Property SXmlGeneratorVersion
        /// <summary>
        /// Xml Generator Version property
        /// </summary>
        [XmlElement(ElementName = "XML_generator_version")]
        public string SXmlGeneratorVersion { get; set; }
        #endregion

        #region Property SParseDate
        /// <summary>
        /// File creation/parse date
        /// </summary>
        [XmlElement(ElementName = "ParseDate")]
        public string SParseDate { get; set; }
        #endregion

        #region Property XmlSettings
        /// <summary>
        /// Xml settings
        /// </summary>
        [XmlElement(ElementName = "Settings")]
        public CXmlSettings XmlSettings { get; set; }
        #endregion

        #region Property PDaliMemoryBankList
        /// <summary>
        /// Dali memory banks
        /// </summary>
        [XmlElement(ElementName = "SectionList")]
        public List<DaliMemoryBank> PDaliMemoryBankList { get; set; }
        #endregion
    }

    /// <summary>
    /// XmlSettings
    /// </summary>
    public class CXmlSettings
    {
        /// <summary>
        /// Endianness starts empty instead of null, so it is always written as an element.
        /// </summary>
        public CXmlSettings()
        {
            SEndianness = string.Empty;
        }

        #region Property SEndianness
        /// <summary>
        /// Endaian
        /// </summary>
        [XmlElement(ElementName = "Endianness")]
        public string SEndianness { get; set; }
        #endregion

        #region Clear()
        /// <summary>
        /// Clears XmlSettings data
        /// </summary>
        public void Clear()
        {
            // Resets to the same state as the constructor.
            SEndianness = string.Empty;
        }
        #endregion
    }
    #endregion
}
