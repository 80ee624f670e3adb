/*
 * Encrypts and decrypts strings, streams and files with symmetric ciphers, using keys built from a
 * caller-supplied text key and IVs held in fixed fields. The string methods use either DES (8-byte
 * key from GetByteKeys64, 8-byte IV) or Rijndael (24-byte key from GetByteKeys256, 16-byte IV),
 * taking UTF-8 plaintext and exchanging ciphertext as Base64 text. The stream methods run Rijndael
 * over a whole seekable stream into a new MemoryStream. The file methods open both files through
 * OpenFile, pass the input through those stream methods and write the buffered result out.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Bralerio.Shared;

namespace Bralerio.Shared
{
    /// <summary>
    /// Holds no state besides the three key and IV fields, which no method changes, so one instance
    /// can serve any number of calls with different keys.
    /// </summary>
    internal class Security
    {
        /// <summary>
        /// IV for the Rijndael methods; its 16 bytes match Rijndael's default 128-bit block size,
        /// which CreateEncryptor and CreateDecryptor require of the IV, and the same IV is used for
        /// every message.
        /// </summary>
        private byte[] VECTOR_IV_256 = new byte[] { 119, 1, 31, 192, 232, 241,
            57, 145, 120, 60, 57, 141, 114, 135, 139, 182 };
        /// <summary>
        /// GetByteKeys256 appends this to the caller's key before cutting the result to 24
        /// characters, so a key shorter than 24 characters is filled out from the start of this
        /// string.
        /// </summary>
        private string SEED_KEY_BASE = "REPLACE_WITH_SEED_KEY_24";
        /// <summary>
        /// IV for the DES methods; DES has an 8-byte block, so the IV must be exactly 8 bytes.
        /// </summary>
        private byte[] VECTOR_IV_64 = new byte[] { 170, 187, 204, 221, 238,
            255, 18, 120 };

        internal Security()
        {

        }

        /// <summary>
        /// Builds the Rijndael key by trimming and upper-casing the text, appending SEED_KEY_BASE
        /// and keeping the first 24 characters. Example: " abc " becomes "ABC" followed by the
        /// first 21 characters of SEED_KEY_BASE, and a 30-character key keeps only its own first
        /// 24. Because of the upper-casing, "abc" and "ABC" give the same key. A null key throws at
        /// Trim.
        /// </summary>
        private byte[] GetByteKeys256(string strKey)
        {
            UTF8Encoding textString = null;
            byte[] keys = null;
            try
            {
                textString = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                strKey += SEED_KEY_BASE;
                // Substring throws if the combined text is under 24 characters. The result is 24
                // bytes (a 192-bit key) only when every kept character encodes to one UTF-8 byte;
                // a non-ASCII character lengthens the array, and the cipher then rejects the key
                // size.
                strKey = strKey.Substring(0, 24);
                keys = textString.GetBytes(strKey);
                return keys;
            }
            catch
            {
                throw;
            }
            finally
            {
                textString = null;
            }
        }

        /// <summary>
        /// Builds the 8-byte DES key by trimming, upper-casing, padding with spaces and cutting to
        /// 8 characters. Example: "ab" becomes "AB" plus six spaces, and "password1" becomes
        /// "PASSWORD". Keys that differ only in case, in surrounding whitespace or after the eighth
        /// character give the same key.
        /// </summary>
        private byte[] GetByteKeys64(string strKey)
        {
            UTF8Encoding textString = null;
            byte[] keys = null;
            try
            {
                textString = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                // Padding first keeps the Substring below from throwing on short or empty keys;
                // non-ASCII characters still yield more than 8 bytes, which DES rejects.
                strKey = strKey.PadRight(8, ' ');
                strKey = strKey.Substring(0, 8);
                keys = textString.GetBytes(strKey);
                return keys;
            }
            catch
            {
                throw;
            }
            finally
            {
                textString = null;
            }
        }

        /// <summary>
        /// Forwards unchanged to the DES-based Encrypt.
        /// </summary>
        internal string Encrypt64(string strKey, string strString)
        {
            try
            {
                return Encrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards to the DES-based Decrypt, so it reads exactly what Encrypt64 and Encrypt
        /// produce.
        /// </summary>
        internal string Decrypt64(string strKey, string strString)
        {
            try
            {
                return Decrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Encrypts UTF-8 text with DES, using the default CBC mode and PKCS7 padding, and returns
        /// Base64. Padding always adds 1 to 8 bytes: a 5-byte input gives 8 bytes (12 Base64
        /// characters), an 8-byte input gives 16 (24 characters) and an empty string gives 8. Since
        /// the key derivation is deterministic and the IV is fixed, the same key and text always
        /// give the same output.
        /// </summary>
        internal string Encrypt(string strKey,
            string strString)
        {
            UTF8Encoding textString = null;
            byte[] keys = null;
            byte[] input = null;
            MemoryStream tempStream = null;
            CryptoStream outStream = null;
            SymmetricAlgorithm sha = null;
            string output = "";
            try
            {
                keys = GetByteKeys64(strKey);
                textString = new UTF8Encoding();
                input = textString.GetBytes(strString);
                tempStream = new MemoryStream();
                sha = new DESCryptoServiceProvider();

                outStream = new CryptoStream(tempStream,
                    sha.CreateEncryptor(keys, VECTOR_IV_64),
                    CryptoStreamMode.Write);

                outStream.Write(input, 0, input.Length);
                // FlushFinalBlock pads and writes the last block; without it the buffered tail
                // would be missing from tempStream and the result could not be decrypted.
                outStream.FlushFinalBlock();

                // ToArray copies the whole buffer whatever the Position is, so no rewind is
                // needed.
                output = Convert.ToBase64String(tempStream.ToArray());
                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                textString = null;
                keys = null;
                input = null;
                tempStream = null;
                sha = null;
                outStream = null;
            }
        }

        /// <summary>
        /// Reverses Encrypt by Base64-decoding the text, decrypting it with the same DES key and
        /// IV, removing the padding and decoding the bytes as UTF-8. Text that is not valid Base64
        /// throws FormatException. A wrong key or altered data typically fails the padding check at
        /// FlushFinalBlock with CryptographicException, though it can also yield garbled text.
        /// </summary>
        internal string Decrypt(string strKey,
            string strString)
        {
            UTF8Encoding textString = null;
            byte[] keys = null;
            byte[] input = null;
            MemoryStream tempStream = null;
            string output = "";
            SymmetricAlgorithm sha = null;

            CryptoStream outStream = null;
            try
            {
                keys = GetByteKeys64(strKey);
                textString = new UTF8Encoding();
                input = Convert.FromBase64String(strString);
                tempStream = new MemoryStream();
                sha = new DESCryptoServiceProvider();

                outStream = new CryptoStream(tempStream, 
                    sha.CreateDecryptor(keys, VECTOR_IV_64),
                    CryptoStreamMode.Write);

                outStream.Write(input, 0, input.Length);
                outStream.FlushFinalBlock();

                // The parameterless UTF8Encoding does not throw on invalid bytes; it substitutes
                // U+FFFD, so undecodable output shows up as replacement characters and raises no
                // error.
                output = textString.GetString(tempStream.ToArray());
                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                textString = null;
                keys = null;
                input = null;
                tempStream = null;
                sha = null;
                outStream = null;
            }
        }

        /// <summary>
        /// Follows the same steps as Encrypt, but with Rijndael, the GetByteKeys256 key and the
        /// 16-byte IV. Output is padded to a multiple of 16 bytes, so a 20-byte input gives 32
        /// bytes (44 Base64 characters). Text encrypted here can be read only by Decrypt256.
        /// </summary>
        internal string Encrypt256(string strKey,
            string strString)
        {
            UTF8Encoding textString = null;
            byte[] keys = null;
            byte[] input = null;
            MemoryStream tempStream = null;
            CryptoStream outStream = null;
            string output = "";
            SymmetricAlgorithm sha = null;
            try
            {
                keys = GetByteKeys256(strKey);
                textString = new UTF8Encoding();
                input = textString.GetBytes(strString);
                tempStream = new MemoryStream();
                // RijndaelManaged keeps its default 128-bit block size, which is why the IV is 16
                // bytes while the key is 24.
                sha = new RijndaelManaged();

                outStream = new CryptoStream(tempStream,
                    sha.CreateEncryptor(keys, VECTOR_IV_256),
                    CryptoStreamMode.Write);
                
                outStream.Write(input, 0, input.Length);
                outStream.FlushFinalBlock();

                output = Convert.ToBase64String(tempStream.ToArray());

                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                textString = null;
                keys = null;
                input = null;
                tempStream = null;
                sha = null;
                outStream = null;
            }
        }

        /// <summary>
        /// Reverses Encrypt256 and fails in the same ways as Decrypt. Any key whose trimmed,
        /// upper-cased form yields the same 24 characters in GetByteKeys256 decrypts the text.
        /// </summary>
        internal string Decrypt256(string strKey,
            string strString)
        {
            UTF8Encoding textString = null;
            byte[] keys = null;
            byte[] input = null;
            MemoryStream tempStream = null;
            CryptoStream outStream = null;
            string output = "";
            SymmetricAlgorithm sha = null;
            try
            {
                keys = GetByteKeys256(strKey);
                textString = new UTF8Encoding();
                input = Convert.FromBase64String(strString);
                tempStream = new MemoryStream();
                sha = new RijndaelManaged();

                outStream = new CryptoStream(tempStream,
                     sha.CreateDecryptor(keys, VECTOR_IV_256),
                      CryptoStreamMode.Write);
                
                outStream.Write(input, 0, input.Length);
                outStream.FlushFinalBlock();

                output = textString.GetString(tempStream.ToArray());

                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                textString = null;
                keys = null;
                input = null;
                tempStream = null;
                sha = null;
                outStream = null;
            }
        }

        /// <summary>
        /// Encrypts an entire seekable stream with Rijndael into a new MemoryStream, reading it in
        /// 1000-byte chunks; the CryptoStream buffers partial 16-byte blocks, so the chunk size
        /// need not match the block size. The returned stream is left positioned at its end, so
        /// callers must rewind it or use ToArray or WriteTo, which ignore Position. The caller owns
        /// the returned stream.
        /// </summary>
        internal MemoryStream EncryptStream256(
            string strKey, Stream inputStream)
        {
            byte[] keys = null;
            MemoryStream outStream = null;
            byte[] buffer = null;
            int c = 0;
            SymmetricAlgorithm sha = null;
            CryptoStream cryptoStream = null;
            try
            {
                buffer = new byte[1000];
                keys = GetByteKeys256(strKey);
                outStream = new MemoryStream();
                sha = new RijndaelManaged();

                cryptoStream = new CryptoStream(outStream,
                    sha.CreateEncryptor(keys, VECTOR_IV_256),
                    CryptoStreamMode.Write);
                
                // Rewinding makes the result cover the stream from its start, wherever the caller
                // left it; a non-seekable stream throws NotSupportedException here.
                inputStream.Position = 0;

                while ((c = inputStream.Read(buffer, 0, 1000)) > 0)
                {
                    cryptoStream.Write(buffer, 0, c);
                }
                
                cryptoStream.FlushFinalBlock();
                // On a MemoryStream Flush does nothing; the data is already in its buffer after
                // FlushFinalBlock.
                outStream.Flush();

                return outStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The CryptoStream is not closed, because closing it would also close outStream,
                // the stream being returned.
                keys = null;
                sha = null;
                cryptoStream = null;
                buffer = null;
            }
        }

        /// <summary>
        /// Mirrors EncryptStream256 by decrypting the whole input from position 0 into a new
        /// MemoryStream that is returned with Position at its end. The input must be complete
        /// ciphertext made with the same key; a truncated or wrongly keyed stream typically throws
        /// CryptographicException at FlushFinalBlock.
        /// </summary>
        internal MemoryStream DecryptStream256(
            string strKey, Stream inputStream)
        {
            byte[] keys = null;
            byte[] buffer = null;
            int c = 0;
            CryptoStream outStream = null;
            MemoryStream outMemoryStream = null;
            SymmetricAlgorithm sha = null;
            try
            {
                buffer = new byte[1000];
                keys = GetByteKeys256(strKey);
                outMemoryStream = new MemoryStream();
                sha = new RijndaelManaged();

                outStream = new CryptoStream(outMemoryStream,
                     sha.CreateDecryptor(keys, VECTOR_IV_256),
                      CryptoStreamMode.Write);
                
                inputStream.Position = 0;

                while ((c = inputStream.Read(buffer, 0, 1000)) > 0)
                {
                    outStream.Write(buffer, 0, c);
                }
                
                outStream.FlushFinalBlock();
                outMemoryStream.Flush();

                return outMemoryStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                sha = null;
                outStream = null;
                keys = null;
                buffer = null;
            }
        }

        /// <summary>
        /// Opens a FileStream that the caller owns and must close. The existence check applies only
        /// to FileMode.Open and raises a plain Exception where FileStream would throw
        /// FileNotFoundException. Other modes go straight to FileStream; Create, for example,
        /// creates or truncates the file.
        /// </summary>
        internal Stream OpenFile(string fileName,
            FileMode fileMode, FileAccess fileAccess)
        {
            Stream returnStream = null;
            FileInfo fileInfo = null;
            try
            {
                fileInfo = new FileInfo(fileName);
                if (!fileInfo.Exists &&
                    fileMode == FileMode.Open)
                {
                    throw new Exception(
                        "System exception occured in Security. " +
                        "File does not exists.");
                }
                returnStream = new FileStream(fileName,
                    fileMode, fileAccess);

                return returnStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                fileInfo = null;
            }
        }

        /// <summary>
        /// Encrypts one file into another through EncryptStream256, holding the whole ciphertext in
        /// memory before writing it. The output is opened with FileMode.Create before encryption
        /// starts, so an existing output file is truncated, and left empty, if encryption then
        /// throws.
        /// </summary>
        internal void EncryptFile256(
            string strKey, string fileNameInput,
            string fileNameOutput)
        {
            Stream inStream = null;
            Stream outStream = null;
            MemoryStream streamData = null;
            try
            {
                inStream = OpenFile(fileNameInput, FileMode.Open,
                    FileAccess.Read);
                outStream = OpenFile(fileNameOutput, FileMode.Create,
                    FileAccess.Write);

                streamData = EncryptStream256(strKey, inStream);
                // WriteTo copies the entire buffer whatever the Position is, so it needs no rewind
                // even though EncryptStream256 leaves the stream positioned at its end.
                streamData.WriteTo(outStream);

            }
            catch
            {
                throw;
            }
            finally
            {
                // The null checks cover an OpenFile failure that left one or both streams
                // unassigned; whichever step throws, any opened file is closed.
                if (inStream != null)
                    inStream.Close();
                if (outStream != null)
                    outStream.Close();
                streamData = null;
            }
        }

        /// <summary>
        /// Decrypts a file written by EncryptFile256 with the same truncate-first and
        /// close-in-finally behaviour; with a wrong key, DecryptStream256 typically throws after
        /// the output file has already been emptied.
        /// </summary>
        internal void DecryptFile256(string strKey,
            string fileNameInput, string fileNameOutput)
        {
            Stream inStream = null;
            Stream outStream = null;
            MemoryStream streamData = null;
            try
            {
                inStream = OpenFile(fileNameInput, FileMode.Open,
                    FileAccess.Read);
                outStream = OpenFile(fileNameOutput, FileMode.Create,
                    FileAccess.Write);
                streamData = DecryptStream256(strKey, inStream);
                streamData.WriteTo(outStream);

            }
            catch
            {
                throw;
            }
            finally
            {
                if (inStream != null)
                    inStream.Close();
                if (outStream != null)
                    outStream.Close();
                streamData = null;
            }
        }
    }
}
