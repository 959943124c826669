/*
 * Packs one byte array into an in-memory zip archive and unpacks an archive back into bytes, using
 * DotNetZip.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;

namespace Garrino.DALVOBEX.Aggregator.Utilites
{
    public static class ZipHelper
    {
        public static byte[] Zip(string fileName, byte[] fileContent)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            if (fileContent == null)
            {
                throw new ArgumentNullException("fileContent");
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // Entry names are written as UTF-8 without a byte order mark.
                using (ZipFile file = new ZipFile(new UTF8Encoding(false)))
                {
                    file.AddEntry(fileName, fileContent);
                    // Save runs before the ZipFile is disposed and before ToArray, so the archive
                    // is complete in ms.
                    file.Save(ms);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Extracts every entry into one stream, back to back. For an archive made by Zip that is
        /// the single file, and an archive with no entries yields an empty array.
        /// </summary>
        public static byte[] Extract(byte[] zippedFileContent)
        {
            if (zippedFileContent == null)
            {
                throw new ArgumentNullException("zippedFileContent");
            }

            byte[] fileContent;

            using (MemoryStream zippedStream = new MemoryStream(zippedFileContent))
            {
                using (MemoryStream extrStream = new MemoryStream())
                {
                    using (ZipFile unzip = ZipFile.Read(zippedStream))
                    {
                        foreach (ZipEntry zipEntry in unzip)
                        {
                            zipEntry.Extract(extrStream);
                        }
                    }

                    fileContent = extrStream.ToArray();
                }
            }
            return fileContent;
        }
    }
}
