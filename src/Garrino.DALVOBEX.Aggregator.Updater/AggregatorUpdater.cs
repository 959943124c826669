/*
 * Updates, in place, the folder one level above the updater's own folder. It copies that folder
 * into Backup\<timestamp>, copies the staged Update folder over it, then starts the parent again
 * as a process or as a Windows service. PerformUpdate runs these steps in order, and
 * BackupCurrentVersion must come first because it sets backupDirectoryInfo, which rollback and the
 * manual-rollback message read. A copy that throws, or a launch that fails, copies the backup
 * back. The Update folder is then deleted in every case, and all progress goes to the injected
 * IStatusWriter.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using Garrino.DALVOBEX.Aggregator.Updater.Properties;

namespace Garrino.DALVOBEX.Aggregator.Updater
{
    /// <summary>
    /// Backs up the install folder, copies the staged update over it, restarts the aggregator, and
    /// restores the backup if the copy or the restart fails.
    /// </summary>
    public class AggregatorUpdater
    {
        private readonly IStatusWriter statusWriter;
        private readonly DirectoryInfo currentVersionFolderInfo;
        private readonly UpdaterParameters parameters;

        private DirectoryInfo backupDirectoryInfo;

        public AggregatorUpdater(IStatusWriter statusWriter, UpdaterParameters parameters)
        {
            if (statusWriter == null)
            {
                throw new ArgumentNullException("statusWriter");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            this.statusWriter = statusWriter;
            this.parameters = parameters;
            // The install folder is the parent of the updater's folder: an updater under
            // C:\App\Updater\ gives C:\App.
            currentVersionFolderInfo = new DirectoryInfo(CurrentFolder).Parent;
        }

        public string CurrentFolder
        {
            get
            {
                // Removing the exe name from the assembly path leaves the folder path with its
                // trailing separator.
                return Assembly.GetExecutingAssembly().Location.Replace(Constants.UPDATER_EXE_NAME, "");
            }
        }

        public bool PerformUpdate()
        {
            statusWriter.WriteStatusLine(Resources.UpdateStartedMessage);
            // This flag is true only while the staged files are being copied. An exception during
            // backup, when the install folder is still untouched, or during launch after the flag
            // is cleared, is logged without any copy back.
            bool replacingFiles = false;
            try
            {
                BackupCurrentVersion();
                replacingFiles = true;
                ReplaceApplicationFiles();
                replacingFiles = false;
                // A false launch result, unlike an exception, always triggers a rollback.
                if (!LaunchAggregator())
                {
                    statusWriter.WriteStatusLine(Resources.ApplicationLaunchFailedMessage);
                    if (!RollbackUpdate())
                    {
                        // When the rollback also fails, the backup path is reported so the files
                        // can be restored by hand.
                        statusWriter.WriteStatusLine(
                                string.Format(
                                        Resources.ManualRollbackRequiredMessage, backupDirectoryInfo.FullName
                                )
                        );
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown mid-copy copies the backup back, as a failed launch does.
                LogException(ex, Resources.UpdateErrorMessage);
                if (replacingFiles && !RollbackUpdate())
                {
                    statusWriter.WriteStatusLine(
                            string.Format(
                                    Resources.ManualRollbackRequiredMessage, backupDirectoryInfo.FullName
                            )
                    );
                }
                return false;
            }
            finally
            {
                // The Update folder is deleted after success, failure and rollback alike. An
                // exception thrown here escapes PerformUpdate instead of its return value.
                ClearUpdateFiles();
            }

            return true;
        }

        private void BackupCurrentVersion()
        {
            statusWriter.WriteStatusLine(Resources.CreatingBackupMessage);
            // The backup lands in <install>\Backup\<yyyy_MM_dd_HH_mm>. CreateDirectory returns the
            // existing folder, so two runs in the same minute share one backup, and the later copy
            // overwrites the earlier one.
            string backupFolderName = string.Format(@"{0}\{1}", currentVersionFolderInfo.FullName, Constants.BACKUP_FOLDER_NAME);
            backupDirectoryInfo = Directory.CreateDirectory(string.Format(@"{0}\{1}", backupFolderName, GetBackupFolderName()));

            // Backup and Update subfolders are skipped by CopyFiles, so old backups and the staged
            // files are not copied into the new backup.
            CopyFiles(
                    currentVersionFolderInfo.GetFileSystemInfos(),
                    currentVersionFolderInfo,
                    backupDirectoryInfo
            );
            statusWriter.WriteStatusLine(string.Format(Resources.BackupCreatedMessage, backupDirectoryInfo.FullName));
        }

        private void ReplaceApplicationFiles()
        {
            statusWriter.WriteStatusLine(Resources.UpdateApplicationFilesMessage);

            var updateFolderName = string.Format(@"{0}\{1}", currentVersionFolderInfo.FullName, Constants.UPDATE_FOLDER_NAME);
            var updateFolderInfo = new DirectoryInfo(updateFolderName);
            
            CopyFiles(
                    updateFolderInfo.GetFileSystemInfos(),
                    updateFolderInfo,
                    currentVersionFolderInfo
            );

            statusWriter.WriteStatusLine(Resources.FilesUpdatedMessage);
        }

        /// <summary>
        /// Copies the listed entries, recursing into subfolders, while keeping sourceDirectory as
        /// the root on every level. Each file's path relative to the root is rebuilt under
        /// destinationDirectory. Files present only in the destination are left in place, so a
        /// rollback doesn't remove files that the update added.
        /// </summary>
        private void CopyFiles(FileSystemInfo[] filesToCopy, DirectoryInfo sourceDirectory, DirectoryInfo destinationDirectory) 
        {
            if (filesToCopy == null)
            {
                throw new ArgumentNullException("filesToCopy");
            }

            bool isDirectory = false;
            foreach (var fileInfo in filesToCopy)
            {
                // An entry is treated as a folder when its attributes include the Directory flag.
                isDirectory = (fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;

                // The match is by name alone, so a folder named Backup or Update is skipped at any
                // depth, not only at the root.
                if (isDirectory && (fileInfo.Name == Constants.BACKUP_FOLDER_NAME || fileInfo.Name == Constants.UPDATE_FOLDER_NAME))
                {
                    continue;
                }

                if (isDirectory)
                {
                    // The roots are passed down unchanged so that relative paths stay measured
                    // from the top folder.
                    CopyFiles(new DirectoryInfo(fileInfo.FullName).GetFileSystemInfos(), sourceDirectory, destinationDirectory);
                }
                else
                {
                    // For root C:\App\Update and file C:\App\Update\bin\a.dll, the file's folder
                    // C:\App\Update\bin\ minus the root leaves \bin\, which is appended to the
                    // destination path.
                    var destinationFolder = string.Format(
                        @"{0}\{1}", 
                        destinationDirectory.FullName, 
                        fileInfo.FullName.Remove(fileInfo.FullName.Length - fileInfo.Name.Length).Replace(sourceDirectory.FullName, "")
                        );

                    if (!Directory.Exists(destinationFolder))
                    {
                        Directory.CreateDirectory(destinationFolder);
                    }

                    // The true argument overwrites an existing file in the destination.
                    File.Copy(fileInfo.FullName, string.Format(@"{0}\{1}", destinationFolder, fileInfo.Name), true);
                }
            }
        }

        private void ClearUpdateFiles()
        {
            var updateFolderName = string.Format(@"{0}\{1}", currentVersionFolderInfo.FullName, Constants.UPDATE_FOLDER_NAME);
            Directory.Delete(updateFolderName, true);
        }

        /// <summary>
        /// Returns false when the desktop program can't start or has already exited, or when the
        /// service doesn't reach Running within three minutes. Service errors other than a timeout
        /// are thrown to PerformUpdate's catch, and an unlisted application type counts as success.
        /// </summary>
        private bool LaunchAggregator()
        {
            switch (parameters.ParentApplicationType)
            {
                case ApplicationType.DesktopApplication:
                    var aggregatorFullName = string.Format(
                        @"{0}\{1}",
                        currentVersionFolderInfo.FullName,
                        parameters.ParentProcessName
                        );
                    Process launchedProcess;
                    try
                    {
                        // The program is started from the install folder, and the return arguments
                        // are passed only when they are non-empty.
                        launchedProcess = !string.IsNullOrEmpty(parameters.ReturnParameters) ?
                            Process.Start(aggregatorFullName, parameters.ReturnParameters) :
                            Process.Start(aggregatorFullName);
                    }
                    catch (Win32Exception)
                    {
                        // A program that can't be started, such as a missing one, is a failed
                        // launch too.
                        return false;
                    }

                    // HasExited is checked at once, so only an immediate exit is caught here.
                    if (launchedProcess == null || launchedProcess.HasExited)
                    {
                        return false;
                    }
                    break;
                case ApplicationType.WindowsService:
                    // For a service, ParentProcessName holds the service name, not an exe name.
                    var windowsService = new ServiceController(parameters.ParentProcessName);
                    try
                    {
                        windowsService.Start();
                        // TimeSpan(0, 0, 3, 0) is three minutes.
                        windowsService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 3, 0));
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                        statusWriter.WriteStatusLine(Resources.WindowsServiceStartTimeoutMessage);
                        return false;
                    }
                    break;
            }

            return true;
        }

        private bool RollbackUpdate()
        {
            statusWriter.WriteStatusLine(Resources.RollbackMessage);
            
            try
            {
                // The backup is copied over the install folder with overwrite, and any exception
                // here makes the rollback report false instead of throwing.
                CopyFiles(backupDirectoryInfo.GetFileSystemInfos(), backupDirectoryInfo, currentVersionFolderInfo);
            }
            catch (Exception ex)
            {
                LogException(ex, Resources.RollbackFailedMessage);
                return false;
            }
            
            statusWriter.WriteStatusLine(Resources.RollbackCompleteMessage);
            
            return true;
        }

        private string GetBackupFolderName()
        {
            // The timestamp has minute resolution and uses local time.
            return DateTime.Now.ToString("yyyy_MM_dd_HH_mm");
        }

        private void LogException(Exception ex, string message)
        {
            statusWriter.WriteStatusLine(string.Format("{0}: {1}", message, ex.Message));

            // The inner exceptions are written one per line, from the outermost to the innermost.
            for (var innerException = ex.InnerException; innerException != null; innerException = innerException.InnerException)
            {
                statusWriter.WriteStatusLine(
                    string.Format(
                            "{0}: {1}", 
                            Resources.AdditionalInfoMessage, 
                            innerException.Message
                    )
                );
            }
        }
    }
}
