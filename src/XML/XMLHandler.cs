/*
 * Converts objects to and from XML with XmlSerializer and moves that XML between strings, files,
 * streams, embedded resources and Rijndael-encrypted files. Every load path reads the whole text,
 * returns null for empty content and hands the rest to DeserializeObject through
 * DeserializeFromReader or directly. Save paths build the complete XML string with SerializeObject
 * before writing it out. Plain saves then add a full-control access rule for the current Windows
 * user on the written path. Several catch blocks rethrow a new exception that carries only the
 * original message.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Data;
using FileHandler.MemoryMap;

namespace FileHandler.XML
{
    [XmlRoot(ElementName = "SettingsList", IsNullable = false)]
    public static class XMLHandler
    {
        /// <summary>
        /// ThreadStatic gives each thread its own slot, so SaveObjectToXml calls on different
        /// threads do not replace each other's writer reference.
        /// </summary>
        [ThreadStatic]
        static StreamWriter _streamWriter;

        /// <summary>
        /// Writes indented UTF-8 XML into a memory buffer and decodes the bytes back into a string;
        /// any failure surfaces as a SerializationException carrying only the original message.
        /// </summary>
        public static string SerializeObject(object objectToSerialize, Type type)
        {
            XmlSerializer xmlSerializer = null;
            XmlTextWriter xmlTextWriter = null;
            MemoryStream memoryStream;
            string xmlizedString = null;

            try
            {
                memoryStream = new MemoryStream();
                xmlSerializer = new XmlSerializer(type);
                xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlSerializer.Serialize(xmlTextWriter, objectToSerialize);
                // BaseStream is the stream handed to the writer, so this reads back the same
                // buffer the serializer filled.
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;

                if (memoryStream != null)
                    xmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
            }
            catch(Exception ex)
            {
                throw new SerializationException(ex.Message);
            }            
            return xmlizedString;
        }

        public static string SerializeObject(object objectToSerialize)
        {
            // Serializes by the object's runtime type, so derived-type fields are included; a null
            // object throws before serialization starts.
            return SerializeObject(objectToSerialize, objectToSerialize.GetType());
        }

        /// <summary>
        /// Encodes the string as UTF-8 bytes and deserializes from a memory stream over them;
        /// exceptions from XmlSerializer propagate unchanged.
        /// </summary>
        public static object DeserializeObject(string serializedString, Type type)
        {
            XmlSerializer xs = new XmlSerializer(type);
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(serializedString));

            return xs.Deserialize(memoryStream);
        }

        public static bool CanDeserialize(Stream fileStream, Type objType)
        {
            var reader = new XmlTextReader(fileStream);
            // A null resolver keeps the reader from fetching external resources, such as DTDs,
            // referenced by the document.
            reader.XmlResolver = null;
            var serializer = new XmlSerializer(objType);

            try
            {
                // Reads forward to check the root element, so the stream position moves; any read
                // or parse error becomes false instead of an exception.
                return serializer.CanDeserialize(reader);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Load

        /// <summary>
        /// A missing file is only reported on the console and yields null, while an existing
        /// zero-length file throws IOException; text that reads as empty also yields null.
        /// </summary>
        public static object Load(string filename, Type type)
        {
            object result = null;

            if(File.Exists(filename))
            {
                if(new FileInfo(filename).Length != 0)
                {
                    try
                    {
                        using (StreamReader reader = new StreamReader(filename))
                        {
                            result = DeserializeFromReader(reader, type);
                        }
                    }
                    catch(IOException ex)
                    {
                        // Only the message of the original IOException is carried into the new
                        // one.
                        throw new IOException(ex.Message);
                    }
                }
                else
                {
                    throw new IOException(Strings.ErrorReadingFile);
                }
            }
            else
            {
                Console.WriteLine("Container File not existent: " + filename);
            }
            return result;
        }
        #endregion

        #region LoadFromStream

        /// <summary>
        /// Disposing the StreamReader also closes the caller's stream, so it cannot be read again
        /// after this call.
        /// </summary>
        public static object LoadFromStream(Stream fileStream, Type type)
        {
            object result;
            try
            {
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    result = DeserializeFromReader(reader, type);
                }
            }
            catch (IOException e)
            {
                throw new IOException(e.Message);
            }

            return result;
        }
        #endregion

        #region LoadFromAssembly

        public static object LoadFromAssembly(string manifestResourceName, Type type)
        {
            Assembly callingAssembly;
            Stream stream;
            StreamReader reader;
            object result;

            // GetCallingAssembly is the assembly whose code called this method, so the resource is
            // looked up there; a missing resource returns null.
            callingAssembly = Assembly.GetCallingAssembly();
            stream = callingAssembly.GetManifestResourceStream(manifestResourceName);

            if (stream == null)
                return null;

            using (reader = new StreamReader(stream))
            {
                result = DeserializeFromReader(reader, type);
            }

            return result;
        }

        /// <summary>Loads from executing assembly.</summary>
        /// <param name="manifestResourceName">Name of the manifest resource.</param>
        /// <param name="type">The type.</param>
        public static object LoadFromExecutingAssembly(string manifestResourceName, Type type)
        {
            Assembly thisAssembly;
            Stream stream;
            StreamReader reader;
            object result;

            // Looks in the process entry assembly rather than the assembly holding this class; a
            // missing resource returns null.
            thisAssembly = Assembly.GetEntryAssembly();
            stream = thisAssembly.GetManifestResourceStream(manifestResourceName);

            if (stream == null)
                return null;

            using (reader = new StreamReader(stream))
            {
                result = DeserializeFromReader(reader, type);
            }

            return result;
        }

        public static object LoadFromAssembly(string assemblyName, string resourceFileName, Type pType)
        {
            object result = null;

            // Assembly.Load throws when the name cannot be resolved; an unknown resource name
            // returns null instead.
            Assembly thisAssembly = Assembly.Load(assemblyName);

            if (thisAssembly == null)
                return null;

            Stream stream = thisAssembly.GetManifestResourceStream(resourceFileName);

            if (stream == null)
                return null;

            using (StreamReader reader = new StreamReader(stream))
            {
                result = DeserializeFromReader(reader, pType);
            }

            return result;
        }

        #endregion

        #region SaveObjectToXML

        /// <summary>
        /// Serialization runs before the file is opened, so a serialization failure leaves an
        /// existing file untouched; UnauthorizedAccessException is reported as IOException.
        /// </summary>
        public static void SaveObjectToXml(string fileName, object objSave)
        {
            try
            {
                string data = SerializeObject(objSave);

                using (_streamWriter = new StreamWriter(fileName))
                {
                    _streamWriter.Write(data);
                }
                // Runs after the writer is disposed, so the file is closed before its access rules
                // change.
                CreateDirectorySecurity(fileName);
            }
            catch (IOException e)
            {
                throw new IOException(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new IOException(e.Message);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(e.Message);
            }
            catch (SerializationException e)
            {
                throw new SerializationException(e.Message);
            }
        }

        /// <summary>
        /// Same flow as the overload above, but the given type drives serialization instead of the
        /// object's runtime type.
        /// </summary>
        public static void SaveObjectToXml(string fileName, object objSave, Type type)
        {
            try
            {
                string data = SerializeObject(objSave, type);

                using (_streamWriter = new StreamWriter(fileName))
                {
                    _streamWriter.Write(data);
                }
                CreateDirectorySecurity(fileName);
            }
            catch (IOException e)
            {
                throw new IOException(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new IOException(e.Message);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(e.Message);
            }
            catch (SerializationException e)
            {
                throw new SerializationException(e.Message);
            }
        }

        #endregion

        #region SaveAndEncrypt

        /// <summary>
        /// The file is created or truncated before serializing, so a failure after opening leaves
        /// an empty file; the result is true whenever the method returns, since errors propagate as
        /// exceptions.
        /// </summary>
        public static bool SaveAndEncrypt(string filename, object itemToSave, string key, string initializationVector)
        {
            bool result = false;

            RijndaelManaged rijn;

            using (FileStream fileStream = File.Open(filename, FileMode.Create))
            {
                string serializedValue = SerializeObject(itemToSave);

                rijn = new RijndaelManaged();
                // The ASCII bytes must give a key length Rijndael accepts, 16, 24 or 32 bytes, and
                // an IV matching the block size, 16 bytes by default, or the setter throws
                // CryptographicException.
                rijn.Key = Encoding.ASCII.GetBytes(key);
                rijn.IV = Encoding.ASCII.GetBytes(initializationVector);

                // Disposing the writer disposes the CryptoStream, which writes the final padded
                // block; WriteLine adds a trailing newline after the XML.
                using (CryptoStream cryptoStream = new CryptoStream(fileStream, rijn.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    using (StreamWriter writer = new StreamWriter(cryptoStream))
                    {
                        writer.WriteLine(serializedValue);
                    }
                }
                result = true;
            }
            return result;
        }
        #endregion

        #region LoadAndDecrypt

        /// <summary>
        /// Key and IV must be the same ASCII strings used by SaveAndEncrypt; the whole plaintext is
        /// read into memory first, and the trailing newline sits after the root element as
        /// whitespace.
        /// </summary>
        public static object LoadAndDecrypt(string filename, Type objectType, string key, string initializationVector)
        {
            object result;

            using (FileStream fileStream = File.Open(filename, FileMode.Open))
            {
                RijndaelManaged rijn = new RijndaelManaged();
                rijn.Key = Encoding.ASCII.GetBytes(key);
                rijn.IV = Encoding.ASCII.GetBytes(initializationVector);

                using (CryptoStream cryptoStream = new CryptoStream(fileStream, rijn.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    using (StreamReader reader = new StreamReader(cryptoStream))
                    {
                        string inputString = reader.ReadToEnd();

                        result = DeserializeObject(inputString, objectType);
                    }
                }
            }

            return result;
        }
        #endregion

        #region Create directory security

        static void CreateDirectorySecurity(string fullPath)
        {
            // Builds the ACL object over the path that callers pass, the saved file's path; its
            // rules are read, extended with one entry and written back.
            DirectoryInfo dInfo = new DirectoryInfo(fullPath);

            // Get a DirectorySecurity object that represents the  
            // current security settings.  
            DirectorySecurity dSecurity = dInfo.GetAccessControl();

            // Add the FileSystemAccessRule to the security settings.   
            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

            // Writing the ACL needs the right to change permissions on the path; failures
            // propagate into the caller's catch blocks.
            dInfo.SetAccessControl(dSecurity);
        }
        #endregion

        #region UTF8ByteArrayToString

        static string UTF8ByteArrayToString(byte[] byteArray)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(byteArray, 0, byteArray.Length);
        }
        #endregion

        #region StringToUTF8ByteArray

        /// <summary>
        /// Counterpart of UTF8ByteArrayToString, used by DeserializeObject to give XmlSerializer a
        /// byte stream.
        /// </summary>
        static byte[] StringToUTF8ByteArray(string xmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(xmlString);
        }
        #endregion

        #region DeserializeFromReader

        /// <summary>
        /// Reads the whole reader into memory; empty text returns null without calling
        /// XmlSerializer, which throws on an empty document.
        /// </summary>
        static object DeserializeFromReader(StreamReader reader, Type typeToRead)
        {
            string toDeserialize = reader.ReadToEnd();

            if (toDeserialize.Length > 0)
                return DeserializeObject(toDeserialize, typeToRead);
            else
                return null;
        }
        #endregion //DeserializeFromReader
    }
}
