/*
 * Simulates an accessory browser whose results are set by the caller; searching, stopping,
 * unregistering and cache clearing do nothing. AwaitForUnconfiguredAccessories returns a task from
 * a completion source that SetUnconfiguredAccessories, _Timeout and Clear also use. The task
 * completes on timeout, on cancellation, or when a non-empty list of accessories is set. Setting a
 * non-empty list also raises FinishConfiguringAccessory for the first accessory, with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.WiFiConfiguration
{
	//***********************************************************************
	public class FakeWiFiExternalAccessoryBrowser : IFakeWiFiExternalAccessoryBrowser
	{
		//-------------------------------------------------------------------
		public void StartSearchingForUnconfiguredAccessories()
		{
		}

		//-------------------------------------------------------------------
		public IEnumerable<IWiFiExternalAccessory> UnconfiguredAccessories()
		{
			return m_accessories;
		}

		//-------------------------------------------------------------------
		public void StopSearchingForUnconfiguredAccessories()
		{
		}

		//-------------------------------------------------------------------
		public Task AwaitForUnconfiguredAccessories(TimeSpan timeout, CancellationToken token)
		{
			// Each call replaces the source, so SetUnconfiguredAccessories no longer completes a
			// task returned by an earlier call.
			m_completionSource = new TaskCompletionSource<Null>();
			_Timeout(timeout);
			// Cancellation finishes the task successfully, not as cancelled; the later of the
			// triggers has no effect.
			token.Register(() => m_completionSource.TrySetResult(Null.Instance));
			return m_completionSource.Task;
		}

		//-------------------------------------------------------------------
		public object NativeObject
		{
			get { return Null.Instance; }
		}

		//-------------------------------------------------------------------
		public event EventHandler<EventArgs<Tuple<IWiFiExternalAccessory, bool>>> FinishConfiguringAccessory;

		//-------------------------------------------------------------------
		public void SetUnconfiguredAccessories(IEnumerable<IWiFiExternalAccessory> accessories)
		{
			Check.That<PreCondition>()
				.WithId("170504164540").IsNotNull(accessories);

			// ToArray takes a copy, so later changes to the passed sequence don't change what
			// UnconfiguredAccessories returns.
			m_accessories = accessories.ToArray();
			// With an empty list, the wait does not complete and the event is not raised.
			if (m_accessories.Any())
			{
				var completionSource = m_completionSource;
				if (completionSource != null)
				{
					completionSource.TrySetResult(Null.Instance);
				}
				
				// The event is raised after the wait completes, even when no wait is in progress.
				// It reports the first element of the passed sequence with true.
				var handler = FinishConfiguringAccessory;
				if (handler != null)
				{
					handler(this, new EventArgs<Tuple<IWiFiExternalAccessory, bool>>(Tuple.Create(accessories.First(), true)));
				}
			}
		}

		//-------------------------------------------------------------------
		public void Clear()
		{
			// Installs a fresh source and empties the list, but leaves event subscribers attached.
			m_completionSource = new TaskCompletionSource<Null>();
			m_accessories = EmptyList<IWiFiExternalAccessory>.Instance;
		}

		//-------------------------------------------------------------------
		public void UnregisterAllEventHandlers()
		{
		}

		//-------------------------------------------------------------------
		public void ClearCache()
		{
		}

		//-------------------------------------------------------------------
		private async void _Timeout(TimeSpan timeout)
		{
			await TaskEx.Delay(timeout);
			// Reads the source that is current after the delay, which may belong to a later call
			// or to Clear.
			var completionSource = m_completionSource;
			if (completionSource != null)
			{
				completionSource.TrySetResult(Null.Instance);
			}
		}

		//-------------------------------------------------------------------
		private TaskCompletionSource<Null> m_completionSource;
		private IList<IWiFiExternalAccessory> m_accessories = EmptyList<IWiFiExternalAccessory>.Instance;
	}
}
