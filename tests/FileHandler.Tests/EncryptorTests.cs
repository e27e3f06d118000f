/*
 * Tests the Rijndael helpers of Encryptor in three ways. It checks a round trip with a fixed key
 * and vector, a round trip with a vector made new on each call, and the string-to-bytes conversion
 * they build on.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using FileHandler.Encryption;
using Xunit;

namespace FileHandler.Tests
{
    public class EncryptorTests
    {
        /// <summary>
        /// A 32-byte key (bytes 1 to 32) and a 16-byte vector (bytes 100 to 115) give repeatable
        /// cipher text in the fixed-vector test.
        /// </summary>
        private static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
        private static readonly byte[] InitializationVector = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();

        [Fact]
        public void EncryptRijndael_DecryptRijndael_RoundTripAndErrors()
        {
            // Umlauts, ß and CJK characters check that text survives as multi-byte UTF-8.
            const string text = "Grüße aus Köln, 東京";

            byte[] cipherText = Encryptor.EncryptRijndael(text, Key, InitializationVector);

            Assert.Equal(text, Encryptor.DecryptRijndael(cipherText, Key, InitializationVector));
            // Empty plaintext is refused with ArgumentNullException, not encrypted to an empty
            // block.
            Assert.Throws<ArgumentNullException>(() => Encryptor.EncryptRijndael(string.Empty, Key, InitializationVector));
            byte[] wrongKey = Key.Reverse().ToArray();
            // The reversed key fails with CryptographicException instead of returning wrong text.
            Assert.Throws<CryptographicException>(() => Encryptor.DecryptRijndael(cipherText, wrongKey, InitializationVector));
        }

        [Fact]
        public void EncryptRijndaelUsingRandomVector_GivesNewOutputEachTime()
        {
            const string text = "memory map settings";

            byte[] first = Encryptor.EncryptRijndaelUsingRandomVector(text, Key);
            byte[] second = Encryptor.EncryptRijndaelUsingRandomVector(text, Key);

            Assert.NotEqual(first, second);
            // The 19 UTF-8 bytes of the text pad up to two 16-byte blocks, 32 bytes. The other 16
            // bytes hold the random vector, since decryption takes only the key.
            Assert.Equal(32 + 16, first.Length);
            Assert.Equal(text, Encryptor.DecryptRijndaelUsingRandomVector(first, Key));
            Assert.Equal(text, Encryptor.DecryptRijndaelUsingRandomVector(second, Key));
        }

        [Fact]
        public void StringToBytes_BytesToString_RoundTrip()
        {
            const string text = "Größe ≤ 10 µm";

            byte[] bytes = Encryptor.StringToBytes(text);

            // The byte count matching UTF-8 shows StringToBytes encodes as UTF-8.
            Assert.Equal(System.Text.Encoding.UTF8.GetByteCount(text), bytes.Length);
            Assert.Equal(text, Encryptor.BytesToString(bytes));
        }
    }
}
