using System;
using System.IO;
using BrineNex.Mobile.Core.Configuration;
using JetBrains.Annotations;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Configuration
{
	//////////////////////////////////////////////////////////////
	/// <summary>
	/// Droid specific implementation of <see cref="IAppPaths"/>.
	/// </summary>

	public class AppPaths : IAppPaths
	{
		//////////////////////////////////////////////////////////////
		/// <summary>
		/// Constructor.
		/// </summary>

		public AppPaths()
		{
			// The type-wide lock and static flag make folder setup and the temp purge run once per
			// process, even when several instances are built on different threads.
			lock (typeof(AppPaths))
			{
				// ReSharper disable once ConvertIfStatementToSwitchStatement
				if (!ms_runOnce)
				{
					// CreateDirectory does nothing for a folder that already exists, so these
					// calls are harmless on every launch.
					Directory.CreateDirectory(LogsFolderPath);
					Directory.CreateDirectory(DbFolderPath);
					Directory.CreateDirectory(TmpFolderPath);

					// Temp files are cleared once per process, so nothing in ~Tmp outlives an app
					// restart; only files are removed, not subfolders.
					new DirectoryInfo(TmpFolderPath).EnumerateFiles().Each(f => f.Delete());

					// Set only after every step succeeds, so if a create or delete throws, the
					// next constructor tries the whole setup again.
					ms_runOnce = true;
				}
			}
		}

		#region IAppPaths implementation

		/// <summary>
		/// Logs folder path.
		/// </summary>
		public string LogsFolderPath
		{
			get { return Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, "Logs"); }
		}

		/// <summary>
		/// Database folder path.
		/// </summary>
		public string DbFolderPath
		{
			get { return Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, "Database"); }
		}

		/// <summary>
		/// Log file path.
		/// </summary>
		public string LogFilePath
		{
			get { return Path.Combine(LogsFolderPath, "brineNex.log"); }
		}

		/// <summary>
		/// Exceptions log file path.
		/// </summary>
		public string ExceptionsLogFilePath
		{
			get { return Path.Combine(LogsFolderPath, "brineNex-exceptions.log"); }
		}

		/// <summary>
		/// Unhandled exceptions log file path.
		/// </summary>
		public string UnhandledExceptionsLogFilePath
		{
			get { return Path.Combine(LogsFolderPath, "brineNex-unhandled-exceptions.log"); }
		}

		/// <summary>
		/// Unhandled exceptions flag file path.
		/// </summary>
		public string UnhandledExceptionsFlagFilePath
		{
			get { return Path.Combine(LogsFolderPath, UnhandledExceptionsFlagFileName); }
		}

		/// <summary>
		/// Path of an events log file.
		/// </summary>
		/// <param name="phase">The app execution phase whose events are logged</param>

		[NotNull]
		public string PerfEventsFilePath([NotNull] string phase)
		{
			return Path.Combine(LogsFolderPath, PerfEventsFileName(phase));
		}

		//////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns the full path of the DB version passed in.
		/// </summary>
		/// <param name="version">DB version.</param>

		public string GetDbFilePath(int version)
		{
			// The DB version is part of the file name, so each version has its own file, e.g.
			// version 3 gives brineNex_v3.db3.
			return Path.Combine(DbFolderPath, "brineNex_v{0}.db3".FormatMe(version));
		}

		/// <summary>
		/// Application state file path.
		/// </summary>
		public string AppStateFilePath
		{
			get { return Path.Combine(DbFolderPath, "appState.bin"); }
		}

		/// <summary>
		/// Unhandled exceptions flag file name.
		/// </summary>
		public string UnhandledExceptionsFlagFileName { get { return "brineNex-flag-unhandled-exceptions.log"; } }

		/// <summary>
		/// Path of an events log file.
		/// </summary>
		/// <param name="phase">The app execution phase whose events are logged</param>
		[NotNull]
		public string PerfEventsFileName([NotNull] string phase)
		{
			Check.That<PreCondition>().WithId("180314080325").IsNotNullOrEmpty(phase);
			// The phase is trimmed and lowercased, so " Startup " and "startup" both give
			// perfEvents_startup.txt; a null or empty phase fails the precondition.
			return "perfEvents_{0}.txt".FormatMe(phase.Trim().ToLower());
		}

		/// <summary>
		/// Temporary folder path.
		/// </summary>
		public string TmpFolderPath
		{
			get { return Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, "~Tmp"); }
		}

		#endregion
		#region Fields

		private static bool ms_runOnce;

		#endregion
	}
}
