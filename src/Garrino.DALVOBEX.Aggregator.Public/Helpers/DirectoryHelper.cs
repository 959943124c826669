/*
 * Works with entries named by a leading yyyyMMdd date: GetDir takes that prefix from a news id,
 * and ClearNewsFolders deletes dated entries up to a cut-off day.
 */
using System;
using System.IO;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// The first eight chars are taken before the flag is checked, so an id shorter than eight
        /// chars throws even when the flag is false; a false flag returns an empty string.
        /// </summary>
        public static string GetDir(string newsId, bool createDiaryDir)
        {
            string dir = newsId.Substring(0, 8);

            if (!createDiaryDir) return string.Empty;

            return dir;
        }
        public static void ClearNewsFolders(String rootPath, DateTime toDate)
        {
            DirectoryInfo di = new DirectoryInfo(rootPath);
            if (!di.Exists)
                return;

            foreach (FileSystemInfo fsi in di.GetFileSystemInfos())
            {
                DateTime folderDate = GetDateFromName(fsi.Name);
                // Undated names give MinValue and are skipped; only the day part of toDate counts,
                // so entries dated that day are deleted too, directories with all their contents.
                if (folderDate != DateTime.MinValue && folderDate.Date <= toDate.Date)
                {
                    if (fsi is DirectoryInfo)
                        (fsi as DirectoryInfo).Delete(true);
                    else
                        fsi.Delete();
                }
            }
        }
        private static DateTime GetDateFromName(string name)
        {
            DateTime result = DateTime.MinValue;
            if (!String.IsNullOrEmpty(name) && name.Length >= 8)
            {
                String dateText = name.Substring(0, 8);
                DateTime.TryParseExact(dateText, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out result);
            }
            return result;
        }

    }
}
