/*
 * Controls background data synchronization. Pause hands back an IDisposable, so callers can scope
 * it with a using block.
 */
using System;

namespace BrineNex.Mobile.Core
{
	public interface IDataSynchronizationEngine
	{
		void Start();

		void Stop();

		IDisposable Pause();
	}
}
