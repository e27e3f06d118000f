namespace FileHandler.Encryption
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Symmetric Rijndael helpers using the default mode and padding of RijndaelManaged; text goes
    /// in and out through UTF-8 stream writers and readers.
    /// </summary>
    public static class Encryptor
    {
    #region EncryptRijndael
    /// <summary>
    /// Function encrypts plain text by Rijndael and returns encrypted data
    /// </summary>
    /// <param name="plainText">Plain text</param>
    /// <param name="key">Key</param>
    /// <param name="initializationVector">The Initialization Vector property for the symmetric algorithm.</param>
    /// <returns>Encrypted data</returns>
    public static byte[] EncryptRijndael(string plainText, byte[] key, byte[] initializationVector)
        {
            // An empty string is rejected as well as null, both with ArgumentNullException.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");

            if (key == null || key.Length <= 0)
                throw new ArgumentNullException("key");

            if (initializationVector == null || initializationVector.Length <= 0)
                throw new ArgumentNullException("initializationVector");

            RijndaelManaged rijndaelManaged = null;

            try
            {
                // Assigning a Key or IV with an unsupported length throws CryptographicException.
                rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Key = key;
                rijndaelManaged.IV = initializationVector;

                var memoryStream = new MemoryStream();

                var encryptor = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                // The CryptoStream must be disposed before ToArray so the final padded block is
                // written out; reading memoryStream inside the using would lose it.
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        //Write all data to the stream.
                        streamWriter.Write(plainText);
                    }
                }

                // ToArray still works after the stream has been closed by the CryptoStream being
                // disposed.
                return memoryStream.ToArray();
            }
            finally
            {
                //Clear the RijndaelManaged object.
                if (rijndaelManaged != null)
                    rijndaelManaged.Clear();
            }
        }
        #endregion

        #region DecryptRijndael
        /// <summary>
        /// Function decrypts Rijndael encrypted data and returns clear text string
        /// </summary>
        /// <param name="cipherText">Encrypted data</param>
        /// <param name="key">Key</param>
        /// <param name="initializationVector">The Initialization Vector property for the symmetric algorithm.</param>
        /// <returns>Clear text</returns>
        public static string DecryptRijndael(byte[] cipherText, byte[] key, byte[] initializationVector)
        {
            // The same checks as for encryption; a key, IV or ciphertext that does not match the
            // encryption raises CryptographicException while reading.
            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("cipherText");

            if (key == null || key.Length <= 0)
                throw new ArgumentNullException("key");

            if (initializationVector == null || initializationVector.Length <= 0)
                throw new ArgumentNullException("initializationVector");
            
            RijndaelManaged rijndaelManaged = null;
            
            try
            {
                rijndaelManaged = new RijndaelManaged
                {
                    Key = key,
                    IV = initializationVector
                };

                var decryptor = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);

                using (var memoryStream = new MemoryStream(cipherText))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream))
                        {
                            // The reader decodes as UTF-8, the same as the StreamWriter default
                            // used when encrypting.
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                //Clear the RijndaelManaged object.
                if (rijndaelManaged != null)
                    rijndaelManaged.Clear();
            }
        }
        #endregion

        #region EncryptRijndaelUsingRandomVector
        /// <summary>
        /// Encrypts plain text using randomized Initialization Vector. It means that
        /// Initialization Vector is stored at the last x bytes of returned cipher text.
        /// </summary>
        /// <param name="content">Content to be encrypted</param>
        /// <param name="key">Ecryption key</param>
        /// <returns>Cipher text followed by the Initialization Vector</returns>
        public static byte[] EncryptRijndaelUsingRandomVector(string content, byte[] key)
        {
            // A new RijndaelManaged instance creates a random IV, so encrypting the same text
            // twice gives different output.
            var rijndaelManaged = new RijndaelManaged();
            var cipherText = EncryptRijndael(content, key, rijndaelManaged.IV);
            // Output layout is ciphertext followed by IV; with the default 16-byte block, 21 bytes
            // of text give 32 + 16 = 48 bytes.
            return cipherText.Concat(rijndaelManaged.IV).ToArray();
        }
        #endregion

        #region DecryptRijndaelUsingRandomVector
        /// <summary>
        /// Decrypts cipher text that has been encrypted using randomized Initialization Vector.
        /// </summary>
        /// <param name="cipherText">Cipher text to decrypt</param>
        /// <param name="key">Decryption key</param>
        /// <returns>Clear text</returns>
        public static string DecryptRijndaelUsingRandomVector(byte[] cipherText, byte[] key)
        {
            var rijndaelManaged = new RijndaelManaged();
            // The IV length is taken from a default instance (16 bytes), so it must match the
            // block size used when encrypting.
            var ivLenght = rijndaelManaged.IV.Length;
            // The IV occupies the last ivLenght bytes; for a 48-byte input the ciphertext is bytes
            // 0 to 31 and the IV bytes 32 to 47.
            var cipherLenght = cipherText.Length - ivLenght;
            var initializationVector = new byte[ivLenght];
            var content = new byte[cipherLenght];
            Array.Copy(cipherText, cipherLenght, initializationVector, 0, ivLenght);
            Array.Copy(cipherText, 0, content, 0, cipherLenght);
            return DecryptRijndael(content, key, initializationVector);
        }
        #endregion

        #region StringToBytes
        /// <summary>
        /// Function converts string to bytes (UTF8 encoding)
        /// </summary>
        public static byte[] StringToBytes(string s)
        {
            // Throws ArgumentNullException for null input; this pairs with BytesToString for round
            // trips.
            return Encoding.UTF8.GetBytes(s);
        }
        #endregion

        #region BytesToString
        /// <summary>
        /// Function converts bytes to string (UTF8 encoding)
        /// </summary>
        public static string BytesToString(byte[] b)
        {
            return Encoding.UTF8.GetString(b);
        }
        #endregion
    }
}
