/*
 * Encrypts a string with Triple DES under one fixed key and decrypts it back.
 * EncodeTripleDesString emits a random IV followed by the ciphertext, and DecodeTripleDesData
 * splits that same layout, so the two methods only work with each other's output and with the
 * shared KEY.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Garrino.DALVOBEX.Aggregator.Utilites.Cryptography
{
    public static class CryptoHelper
    {
        /// <summary>
        /// The 24-byte key used by both methods; data encrypted under one key cannot be decoded
        /// once the key changes.
        /// </summary>
        private static readonly byte[] KEY = new byte[]
            {
                0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08,
                0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10,
                0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18
            };

        public static byte[] EncodeTripleDesString(string src)
        {
            TripleDESCryptoServiceProvider tripleDesCsp = new TripleDESCryptoServiceProvider();
            tripleDesCsp.GenerateIV();
            tripleDesCsp.Key = KEY;
            // Text is encoded as UTF-16 little-endian, so "ab" becomes 4 bytes and is padded to
            // one 8-byte block; the result is 8 IV bytes plus 8 cipher bytes, 16 in all.
            byte[] inputBytes = Encoding.Unicode.GetBytes(src);

            MemoryStream ms = new MemoryStream();
            ms.Write(tripleDesCsp.IV, 0, tripleDesCsp.IV.Length); //первые 8 байт зашифрованного массива выделены в качестве вектора инициализации
            CryptoStream cryptoStream = new CryptoStream(ms,
                                                         tripleDesCsp.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(inputBytes, 0, inputBytes.Length);
            // Writes the final padded block; without it the last block would be missing from ms.
            cryptoStream.FlushFinalBlock();
            return ms.ToArray();
        }

        public static string DecodeTripleDesData(byte[] src)
        {
            TripleDESCryptoServiceProvider tDESCryptoProvider = new TripleDESCryptoServiceProvider();
            // A fresh provider reports an 8-byte IV, and that length sets how many leading bytes
            // are taken; input shorter than that makes Array.Copy throw.
            byte[] iv = new byte[tDESCryptoProvider.IV.Length];
            Array.Copy(src, iv, iv.Length);
            tDESCryptoProvider.IV = iv;
            tDESCryptoProvider.Key = KEY;
            MemoryStream ms = new MemoryStream();
            CryptoStream cryptoStreamDecr = new CryptoStream(ms, tDESCryptoProvider.CreateDecryptor(),
                                                             CryptoStreamMode.Write);
            cryptoStreamDecr.Write(src, iv.Length, src.Length - iv.Length); //из полученного зашифрованного массива удаляются вектор инициализации
            cryptoStreamDecr.FlushFinalBlock();
            // Decoding must use UTF-16 to match the encoder.
            return Encoding.Unicode.GetString(ms.ToArray());
        }
    }
}
