using System;

namespace FileHandler.XML
{
    /// <summary>
    /// Reads DCL files, plain or encrypted, and XML blobs through XMLHandler.
    /// </summary>
    public static class FileAccessor
    {
        #region Constants

        /// <summary>
        /// Key of encrypted DCL files (16 ASCII characters)
        /// </summary>
        public const string Key = "FileHandlerDclK1";

        /// <summary>
        /// Initialization vector of encrypted DCL files (16 ASCII characters)
        /// </summary>
        public const string InitializationVector = "FileHandlerDclIV";

        #endregion

        #region Methods

        /// <summary>
        /// Deserializes an XML blob to an object of the given type
        /// </summary>
        public static object DeserializeXmlBlob(string xmlBlob, Type type)
        {
            return XMLHandler.DeserializeObject(xmlBlob, type);
        }

        /// <summary>
        /// Deserializes an XML file to an object of the given type
        /// </summary>
        public static object DeserializeXMLFile(string filePath, Type type)
        {
            return XMLHandler.Load(filePath, type);
        }

        /// <summary>
        /// Decrypts and deserializes an encrypted XML file to an object of the given type
        /// </summary>
        public static object DeserializeEncryptedXMLFile(string filePath, Type type)
        {
            return XMLHandler.LoadAndDecrypt(filePath, type, Key, InitializationVector);
        }

        #endregion
    }
}
