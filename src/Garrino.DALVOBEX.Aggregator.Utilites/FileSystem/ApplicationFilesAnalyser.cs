/*
 * Walks a folder tree to list files by name and to build FileInfo records with timestamps and, for
 * .dll and .exe files, assembly versions. Versions are read by an AssemblyAnalyser created inside
 * a separate AppDomain held in the static tempAppDomain. GetAssemblyVersion creates that domain
 * lazily and GetFilesInfo unloads it in its finally block. Because every recursive GetFilesInfo
 * call also runs that finally, each subfolder visit unloads the domain, and the next assembly
 * creates a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.DomainObjects.Common;
using FileInfo = Garrino.DALVOBEX.Aggregator.DomainObjects.Common.FileInfo;

namespace Garrino.DALVOBEX.Aggregator.Utilites.FileSystem
{
    public static class ApplicationFilesAnalyser
    {
        /// <summary>
        /// Shared across all calls; null means no domain is currently loaded.
        /// </summary>
        private static AppDomain tempAppDomain;

        /// <summary>
        /// Returns the names of files under folder whose names contain assemblyFileName, as paths
        /// relative to folder, for example "lib\\x86\\App.dll".
        /// </summary>
        public static string[] GetAllFileNamesForAssembly(string assemblyFileName, string folder)
        {
            List<string> result = new List<string>();

            DirectoryInfo dInfo = new DirectoryInfo(folder);
            List<string> recursiveList;
            foreach (FileSystemInfo fileSystemInfo in dInfo.GetFileSystemInfos())
            {
                bool isDirectory = (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;

                if (isDirectory)
                {
                    // Directories are always descended, whether or not their names match.
                    recursiveList = new List<string>(GetAllFileNamesForAssembly(assemblyFileName, fileSystemInfo.FullName));
                    // Prefixes each relative name from the subfolder with the subfolder's own
                    // name, so the relative path grows by one level per return.
                    recursiveList.ForEach(file => result.Add(string.Format("{0}\\{1}", fileSystemInfo.Name, file)));
                }

                if (!isDirectory && fileSystemInfo.Name.Contains(assemblyFileName))
                {
                    result.Add(fileSystemInfo.Name);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// With recursive false, subdirectories are not entered; they are added as entries
        /// themselves through GetFileInfo.
        /// </summary>
        public static FileInfo[] GetFilesInfo(string folder, bool recursive = true, bool attachPluginInfo = false)
        {
            List<FileInfo> result = new List<FileInfo>();

            DirectoryInfo dInfo = new DirectoryInfo(folder);

            try
            {
                foreach (FileSystemInfo fileSystemInfo in dInfo.GetFileSystemInfos())
                {
                    if (recursive && (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        result.AddRange(GetFilesInfo(fileSystemInfo.FullName, true, attachPluginInfo));
                    }
                    else
                    {
                        result.Add(GetFileInfo(fileSystemInfo, attachPluginInfo));
                    }
                }
            }
            finally
            {
                if (tempAppDomain != null)
                {
                    AppDomain.Unload(tempAppDomain);
                    tempAppDomain = null;
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty name and returns null, not an empty
        /// array, for a zero-length file.
        /// </summary>
        public static byte[] GetFileContent(string fullFileName)
        {
            if (string.IsNullOrEmpty(fullFileName))
            {
                throw new ArgumentNullException("fullFileName");
            }

            byte[] fileContent = null;

            using (FileStream file = new FileStream(fullFileName, FileMode.Open, FileAccess.Read))
            {
                if (file.Length > 0)
                {
                    fileContent = new byte[file.Length];
                    file.Read(fileContent, 0, (int) file.Length);
                }
            }
            return fileContent;
        }

        private static FileInfo GetFileInfo(FileSystemInfo fileSystemInfo, bool attachPluginInfo)
        {
            if (fileSystemInfo == null)
            {
                throw new ArgumentNullException("fileSystemInfo");
            }

            // FilePath keeps the trailing separator: "C:\\app\\lib\\a.dll" gives "C:\\app\\lib\\".
            FileInfo fileInfo = new FileInfo
                                    {
                                        FileName = fileSystemInfo.Name,
                                        FilePath =
                                            fileSystemInfo.FullName.Remove(fileSystemInfo.FullName.Length - fileSystemInfo.Name.Length),
                                        CreatedDate = fileSystemInfo.CreationTimeUtc,
                                        LastModifiedDate = fileSystemInfo.LastWriteTimeUtc
                                    };

            // The extension comparison is case-sensitive, so a file named "A.DLL" gets no Version.
            if (fileSystemInfo.Extension == ".dll" || fileSystemInfo.Extension == ".exe")
            {
                fileInfo.Version = GetAssemblyVersion(fileSystemInfo, attachPluginInfo);
            }

            return fileInfo;
        }
    
        private static Version GetAssemblyVersion(FileSystemInfo fileSystemInfo, bool attachPluginInfo)
        {
            if (fileSystemInfo == null)
            {
                throw new ArgumentNullException("fileSystemInfo");
            }

            // The domain's ApplicationBase is the folder holding this assembly, so
            // CreateInstanceAndUnwrap can resolve AssemblyAnalyser there. CodeBase is a URI, which
            // is why it is converted to a local path first.
            if (tempAppDomain == null)
            {
                AppDomainSetup ads = new AppDomainSetup();

                string localPath = typeof (AssemblyAnalyser).Assembly.CodeBase;
                localPath = new Uri(localPath).LocalPath;
                ads.ApplicationBase = Path.GetDirectoryName(localPath);

                var evidence = AppDomain.CurrentDomain.Evidence;

                tempAppDomain = AppDomain.CreateDomain("tempDomain", evidence, ads);
            }

            // Returns a proxy, so AnalyseAssembly runs inside tempDomain; the assemblies it loads
            // belong to that domain and go away with AppDomain.Unload.
            var analyser = (AssemblyAnalyser)tempAppDomain.CreateInstanceAndUnwrap(typeof(AssemblyAnalyser).Assembly.GetName().Name, typeof(AssemblyAnalyser).FullName);

            return analyser.AnalyseAssembly(fileSystemInfo);
        }
    }

    /// <summary>
    /// Derives from MarshalByRefObject so that calls reach it by proxy across the domain boundary
    /// rather than by copy.
    /// </summary>
    class AssemblyAnalyser: MarshalByRefObject
    {
        public Version AnalyseAssembly(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                throw new ArgumentNullException("fileSystemInfo");
            }

            // A reflection-only load reads metadata without running the assembly's code; a file
            // that is not an assembly makes it throw.
            var asm = System.Reflection.Assembly.ReflectionOnlyLoadFrom(fileSystemInfo.FullName);

            return asm != null ? asm.GetName().Version : null;
        }
    }
}
