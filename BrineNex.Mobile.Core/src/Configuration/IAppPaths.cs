namespace BrineNex.Mobile.Core.Configuration
{
	public interface IAppPaths
	{
		string LogsFolderPath { get; }

		string DbFolderPath { get; }

		string LogFilePath { get; }

		string ExceptionsLogFilePath { get; }

		string GetDbFilePath(int version);

		string TmpFolderPath { get; }

		/// <summary>
		/// Name of the performance events file of a phase; "*" gives the pattern of them all.
		/// </summary>
		string PerfEventsFileName(string phase);

		string PerfEventsFilePath(string phase);

		string UnhandledExceptionsLogFilePath { get; }

		string UnhandledExceptionsFlagFilePath { get; }

		/// <summary>
		/// The file the app state is kept in between starts.
		/// </summary>
		string AppStateFilePath { get; }
	}
}
