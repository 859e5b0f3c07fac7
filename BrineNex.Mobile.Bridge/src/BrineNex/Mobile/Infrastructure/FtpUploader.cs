/*
 * Uploads local files to an FTP server on a background thread and reports the outcome through a
 * returned task. UploadFiles checks its inputs and starts a long-running worker. The worker finds
 * the target directory, creates a new subfolder named from the current UTC time and the most
 * recent stored login's user name, and sends each file through a temporary copy. A missing
 * directory, success and any thrown exception each settle the same TaskCompletionSource.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Net.Ftp;

#endregion

namespace BrineNex.Mobile.Infrastructure
{
    public class FtpUploader : IFtpUploader
    {
        #region Fields

        private readonly IAppPaths m_appPaths;
        private readonly IDatabase m_database;
        private readonly IClock m_clock;

        #endregion


        #region Construction

        public FtpUploader(IAppPaths appPaths, IDatabase database, IClock clock)
        {
            Check.That<PreCondition>().WithId("710201001227").IsNotNull(appPaths);
            Check.That<PreCondition>().WithId("710201001228").IsNotNull(database);
            Check.That<PreCondition>().WithId("710201001229").IsNotNull(clock);

            m_appPaths = appPaths;
            m_database = database;
            m_clock = clock;
        }

        #endregion


        #region IFtpUploader Members

        /// <summary>
        /// Returns at once, and the task completes only when the worker settles it. Cancelling the
        /// token marks the task canceled but does not stop the worker, whose later TrySetResult or
        /// TrySetException calls then have no effect.
        /// </summary>
        public Task<IResultInfo<Null>> UploadFiles(IEnumerable<string> filePaths, FtpSetupDTO ftpSetup, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201001230").IsNotNull(ftpSetup);
            Check.That<PreCondition>().WithId("710201001231").IsNotNullOrEmpty(ftpSetup.Host);
            Check.That<PreCondition>().WithId("710201001232").IsNotNullOrEmpty(ftpSetup.Path);
            Check.That<PreCondition>().WithId("710201001233").IsTrue(!filePaths.IsNullOrEmpty());

            // Important: Run file copy and upload it in different thread or Android kills app the moment email composer starts (but future exists!)
            var completionSource = new TaskCompletionSource<IResultInfo<Null>>();

            cancellationToken.Register(() =>
            {
                completionSource.TrySetCanceled();
            });

            Action action2 = () =>
            {
                try
                {
                    // A missing login fails the assertion below, and the outer catch turns that
                    // into a faulted task.
                    Login login = m_database.Logins.TryGetMostRecent();
                    Check.That<Assertion>()
                        .WithId("710201001234")
                        .IsNotNull(login);

                    using (var ftpClient = new FtpClient(ftpSetup.Host, ftpSetup.Port, ftpSetup.UserName, ftpSetup.Password))
                    {
                        // Get FTP directory
                        var directory = (FtpDirectoryEntry)ftpClient.TryGetEntry(ftpSetup.Path);
                        // A path that does not exist comes back as a failed result, not an
                        // exception. An entry that is not a directory makes the cast above throw
                        // instead, which faults the task.
                        if (directory == null)
                        {
                            completionSource.TrySetResult(ResultInfo.Failure("Cannot find FTP path '{0}'".FormatMe(ftpSetup.Path)));
                            return;
                        }

                        // First create new subfolder for this upload
                        string targetUploadSubfolderName = m_clock.UtcNow.ToSortableString() + "_" + login.UserName;
                        // The name is the sortable timestamp text, an underscore and the login's
                        // user name, so each upload gets its own folder under the target
                        // directory.
                        ftpClient.CreateDirectory(directory, targetUploadSubfolderName);

                        // Upload all files
                        IEnumerable<FileInfo> fileInfos = filePaths.Select(x => new FileInfo(x));
                        foreach (FileInfo fileInfo in fileInfos)
                        {
                            // Only the file name is kept, so the temp copy and the uploaded file
                            // carry the source file's name.
                            string tempUploadPath = Path.Combine(m_appPaths.TmpFolderPath, fileInfo.Name);
                            try
                            {
                                fileInfo.CopyTo(tempUploadPath, true); // Copy it, because it cannot be used if file already attached to email

                                var tempUploadFile = new FileInfo(tempUploadPath);
                                // The target joins the directory's full path, a slash and the new
                                // subfolder: a path of '/uploads' gives '/uploads/<subfolder>'.
                                ftpClient.UploadFile(tempUploadFile, directory.FullPath() + "/" + targetUploadSubfolderName);
                            }
                            finally
                            {
                                // Runs whether the copy or the upload failed, so no temp copy is
                                // left behind. Any exception still reaches the outer catch and
                                // skips the remaining files.
                                File.Delete(tempUploadPath);
                            }
                        }

                        completionSource.TrySetResult(ResultInfo.Success()); // Promise result
                    }
                }
                catch (Exception exc)
                {
                    completionSource.TrySetException(exc); // Promise exception
                }
            };
            Task.Factory.StartNew(action2, TaskCreationOptions.LongRunning);

            return completionSource.Task;
        }

        #endregion
    }
}
