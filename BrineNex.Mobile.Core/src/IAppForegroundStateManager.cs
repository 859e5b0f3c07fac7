/*
 * Reports whether the app is in the foreground through IsForegroundApp, and raises an event on
 * each move to or from the background.
 */
using System;

namespace BrineNex.Mobile.Core
{
	public interface IAppForegroundStateManager
	{
		event EventHandler SentToForeground;

		event EventHandler SentToBackground;

		bool IsForegroundApp { get; }
	}
}
