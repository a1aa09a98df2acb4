/*
 * Wraps text in an encrypted binary format and unwraps it again. Text is encoded as big-endian
 * UTF-16, encrypted with RijndaelManaged using the class's static key and IV, and prefixed with a
 * marker: Write makes a single block starting with "//MAADS", while WritePartial makes a block
 * starting with "//MAADSS" so appended blocks can be split apart later. Read checks which marker
 * begins the bytes, decrypts one block or each split block in turn, and joins the text.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class DataSecurity
    {
        private const string Preamble = "//MAADS";
        private const string PreambleSplitFile = "//MAADSS";


        /// <summary>
        /// Marker bytes are big-endian UTF-16, two bytes per character: 14 for the single-block
        /// marker and 16 for the split marker, whose first 14 bytes are the same.
        /// </summary>
        private readonly byte[] m_preambleBytes;
        private readonly byte[] m_preambleSplitFileBytes;
        private readonly Encoding m_encoding = Encoding.BigEndianUnicode;

        // WARNING TO ALL !!!!    This key is for editor support to read the read the files
        // If you modify this it will  break the loader
        private static readonly byte[] Key = new byte[32];
        // Should vary this from time to time
        private static readonly byte[] Vector = new byte[] { 016, 164, 11, 121, 213, 13, 153, 179, 21, 121, 221, 112, 79, 32, 114, 156 };

        public DataSecurity()
        {
            m_preambleBytes = m_encoding.GetBytes(Preamble);
            m_preambleSplitFileBytes = m_encoding.GetBytes(PreambleSplitFile);
        }

        public DataSecurityType IsFileSecure(string path)
        {
            // Only as many leading bytes as the split marker needs are read; for a shorter file
            // the rest of the buffer stays zero, so a file holding just the 14-byte marker reports
            // Secure.
            var fileBegin = new byte[m_preambleSplitFileBytes.Length];
            using (var stream = File.Open(path, FileMode.Open))
            {
                stream.Read(fileBegin, 0, m_preambleSplitFileBytes.Length);
                return IsByteArraySecure(fileBegin);
            }
        }

        /// <summary>
        /// Checks the 14-byte marker first, then the two extra split-marker bytes. A 15-byte array
        /// matching the first 14 bytes gives Secure because it is too short for the split check; 16
        /// matching bytes give SecureSplit.
        /// </summary>
        public DataSecurityType IsByteArraySecure(byte[] bytes)
        {
            if (bytes.Length < m_preambleBytes.Length)
            {
                return DataSecurityType.None;
            }
            for (var i = 0; i < m_preambleBytes.Length; ++i)
            {
                if (bytes[i] != m_preambleBytes[i])
                {
                    return DataSecurityType.None;
                }
            }

            // We know its atleast Secure
            if (bytes.Length < m_preambleSplitFileBytes.Length)
            {
                return DataSecurityType.Secure;
            }
            for (var i = m_preambleBytes.Length; i < m_preambleSplitFileBytes.Length; i++)
            {
                if (bytes[i] != m_preambleSplitFileBytes[i])
                {
                    return DataSecurityType.Secure;
                }
            }
            return DataSecurityType.SecureSplit;
        }

        /// <summary>
        /// A SecureSplit array is passed whole, leading marker included, because SeparateSplits
        /// cuts at every split marker. Null means no marker was found.
        /// </summary>
        public string Read(byte[] original)
        {
            switch (IsByteArraySecure(original))
            {
                case DataSecurityType.None:
                    return null;

                case DataSecurityType.Secure:
                    return ReadSecure(original, m_preambleBytes);

                case DataSecurityType.SecureSplit:
                    return ReadSecureSplit(original);
                default:
                    Console.WriteLine("Invalid Secure Type");
                    return null;
            }
        }

        private string ReadSecure(byte[] original, byte[] preamble)
        {
            var encrypted = new byte[original.Length - preamble.Length];
            Array.Copy(original, preamble.Length, encrypted, 0, encrypted.Length);
            return ReadSecure(encrypted);
        }

        private string ReadSecure(byte[] encrypted)
        {
            // RijndaelManaged keeps its default 128-bit block, CBC mode and PKCS7 padding; the
            // 16-byte IV matches the block and the 32-byte key array selects a 256-bit key.
            using (var rijndael = new RijndaelManaged() { Key = Key, IV = Vector })
            {
                var decyrpted = Transform(encrypted, rijndael.CreateDecryptor());
                return m_encoding.GetString(decyrpted);
            }
        }

        /// <summary>
        /// Each split is decrypted on its own and the texts are joined in file order. The leading
        /// marker yields an empty first split, which Transform returns as an empty array, adding
        /// nothing.
        /// </summary>
        private string ReadSecureSplit(byte[] original)
        {
            var separatedData = SeparateSplits(original, m_preambleSplitFileBytes);

            var builder = new StringBuilder();
            foreach (var data in separatedData)
            {
                var text = ReadSecure(data);
                builder.Append(text);
            }

            return builder.ToString();
        }

        /// <summary>
        /// At each match the bytes since the last cut become a split and the scan jumps past the
        /// separator. For marker + A + marker + B this gives an empty split, A, then B; the bytes
        /// after the last separator are always added, even when empty.
        /// </summary>
        private byte[][] SeparateSplits(byte[] source, byte[] separator)
        {
            var splits = new List<byte[]>();

            int startIndex = 0;
            for (var i = 0; i < source.Length; ++i)
            {
                if (ByteSequenceEqual(source, separator, i))
                {
                    // We found one
                    var newSplit = new byte[i - startIndex];
                    Array.Copy(source, startIndex, newSplit, 0, newSplit.Length);
                    splits.Add(newSplit);

                    startIndex = i + separator.Length;

                    // Increment i
                    i += separator.Length - 1;
                }
            }

            // Handle remaining
            var remainingSplit = new byte[source.Length - startIndex];
            Array.Copy(source, startIndex, remainingSplit, 0, remainingSplit.Length);
            splits.Add(remainingSplit);

            return splits.ToArray();
        }

        private bool ByteSequenceEqual(byte[] source, byte[] separator, int index)
        {
            for (var i = 0; i < separator.Length; ++i)
            {
                if (index + i >= source.Length || source[index + i] != separator[i])
                {
                    return false;
                }
            }

            return true;
        }

        public byte[] Write(string original)
        {
            // Text that already begins with the plain marker is refused with null instead of being
            // encrypted.
            if (original.StartsWith(Preamble))
            {
                return null;
            }

            var encrypted = SecureString(original);

            var output = new byte[m_preambleBytes.Length + encrypted.Length];

            Array.Copy(m_preambleBytes, output, m_preambleBytes.Length);
            Array.Copy(encrypted, 0, output, m_preambleBytes.Length, encrypted.Length);

            return output;
        }

        public byte[] WritePartial(string original)
        {
            if (original.StartsWith(Preamble))
            {
                return null;
            }

            var encrypted = SecureString(original);

            // Add the MAADSS preamble as the beginning of a new block
            var output = new byte[m_preambleSplitFileBytes.Length + encrypted.Length];

            Array.Copy(m_preambleSplitFileBytes, output, m_preambleSplitFileBytes.Length);
            Array.Copy(encrypted, 0, output, m_preambleSplitFileBytes.Length, encrypted.Length);

            return output;
        }

        private byte[] SecureString(string original)
        {
            using (var rijndael = new RijndaelManaged() { Key = Key, IV = Vector })
            {
                // The same big-endian UTF-16 is used when reading, so decrypted bytes decode back
                // to the original string.
                var utfOriginal = m_encoding.GetBytes(original);
                return Transform(utfOriginal, rijndael.CreateEncryptor());
            }
        }
        
        /// <summary>
        /// Disposing the CryptoStream flushes the final padded block into the MemoryStream before
        /// ToArray; an empty buffer skips the transform and returns an empty array. Encrypting 10
        /// bytes with PKCS7 padding yields 16.
        /// </summary>
        protected byte[] Transform(byte[] buffer, ICryptoTransform transform)
        {
            var stream = new MemoryStream();
            if (buffer.Length > 0)
            {
                using (var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    cs.Write(buffer, 0, buffer.Length);
                }
            }
            return stream.ToArray();
        }
    }
}
