/*
 * Collects diagnostic files from the device and uploads them over FTP. UploadLogFiles first asks
 * the diagnostic proxy for an FTP setup, passing the current auth token and an optional protocol
 * suffix. If that request fails, the method returns a failure before it touches any files.
 * Otherwise it builds a path list of the current log file, the newest historic logs and every
 * database file. It hands that list and the setup to the uploader and returns the uploader's
 * result unchanged.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.IO;

namespace BrineNex.Mobile.Core.Services {
    public class DiagnosticService : IDiagnosticService {

        private readonly IAppPaths m_appPaths;
        private readonly IFileSystem m_fileSystem;
        private readonly IFtpUploader m_ftpUploader;
        private readonly IDiagnosticProxy m_diagnosticProxy;
        private readonly ReadOnlyAppState m_appState;

        private const string k_historicLogFilePattern = "brineNex@*.log";
        private const string k_databaseFilePattern = "*.db3";

        private const int k_historicFilesToTake = 2;

        public DiagnosticService( IAppPaths appPaths,
                                  IFileSystem fileSystem,
                                  IFtpUploader ftpUploader,
                                  IDiagnosticProxy diagnosticProxy,
                                  ReadOnlyAppState appState) {

            // Each dependency is checked before it is stored, and the distinct ids show which
            // precondition failed.
            Check.That<PreCondition>().WithId( "710201000751" ).IsNotNull( appPaths );
            Check.That<PreCondition>().WithId( "710201000752" ).IsNotNull( fileSystem );
            Check.That<PreCondition>().WithId( "710201000753" ).IsNotNull( ftpUploader );
            Check.That<PreCondition>().WithId( "710201000754" ).IsNotNull( diagnosticProxy );
            Check.That<PreCondition>().WithId( "710201000755" ).IsNotNull( appState );

            m_appPaths = appPaths;
            m_fileSystem = fileSystem;
            m_ftpUploader = ftpUploader;
            m_diagnosticProxy = diagnosticProxy;
            m_appState = appState;
        }


        public async Task<IResultInfo<Null>> UploadLogFiles( CancellationToken cancellationToken ) {

            // An empty suffix requests the default setup, and "alt" is sent only when the app
            // options enable the alternative FTP setup.
            string protocolSuffix = string.Empty;

            if ( m_appState.AppOptions.UseAlternativeFtpSetup ) {
                protocolSuffix = "alt";
            }

            var ftpSetupResult = await m_diagnosticProxy.FtpSetup(
                                        m_appState.AuthToken,
                                        protocolSuffix,
                                        cancellationToken
                                        );

            // Without a setup the upload has no target, so the method stops here and returns a
            // failure.
            if ( !ftpSetupResult.Success ) {
                return ResultInfo.Failure( "Cannot obtain FtpSetup" );
            }

            // Sorting by last write time, newest first, and then taking k_historicFilesToTake
            // keeps the two most recent historic logs. If fewer files match, all of them are
            // taken, and if none match, the list is empty.
            var historicLogPaths = m_fileSystem
                .EnumerateFiles( m_appPaths.LogsFolderPath, false,
                                 k_historicLogFilePattern )
                .OrderByDescending( fi => fi.LastWriteTimeUtc )
                .Take( k_historicFilesToTake )
                .Select( fi => fi.FullName );

            var allDatabasePaths = m_fileSystem
                .EnumerateFiles( m_appPaths.DbFolderPath, false,
                                 k_databaseFilePattern )
                .Select( fi => fi.FullName );

            // The current log file always comes first in the list, followed by the historic logs
            // and then the databases.
            var paths = EnumerableEx.Enumerate( m_appPaths.LogFilePath )
                                    .Concat( historicLogPaths )
                                    .Concat( allDatabasePaths );

            var result = await m_ftpUploader.UploadFiles( paths, ftpSetupResult.Result, cancellationToken );

            return result;
        }

    }
}
