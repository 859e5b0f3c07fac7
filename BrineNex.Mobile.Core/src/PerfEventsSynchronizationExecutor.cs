/*
 * Synchronization step that deletes the perf-event log files in the app's logs folder, matched by
 * the pattern the app paths build from "*". It does nothing in demo mode or when no file matches.
 */
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.IO;
using UtilsLite.Patterns;
using UtilsLite.Extensions;
using System.Threading;
using BrineNex.Mobile.Core.Configuration;

namespace BrineNex.Mobile.Core {
	public class PerfEventsSynchronizationExecutor : DataSynchronizationExecutorBase, IDataSynchronizationExecutor
	{
		
		public readonly Injectable<IFileSystem> FileSystem = new Injectable<IFileSystem>();
		
		public readonly Injectable<IAppPaths> AppPaths = new Injectable<IAppPaths>();

        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

		public PerfEventsSynchronizationExecutor(eExecutorPriority priority) : base(priority) {
		}

		public async Task Execute(AppStateSnapshot appState, CancellationToken cancellationToken) {

		    if(AppState._.DemoMode)
                return;

			var perfEventLogsFiles = FileSystem._
                .EnumerateFiles(AppPaths._.LogsFolderPath, false, AppPaths._.PerfEventsFileName("*"))
                .ToArray();

            if (perfEventLogsFiles.IsEmpty()) {
				return;
			}

			perfEventLogsFiles.Each(f => {
			    f.Delete();
			});
		}	    

	}
}
