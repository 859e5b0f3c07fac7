/*
 * Simulates a service browser whose results are supplied by the caller rather than found on the
 * network; SearchForServices and Stop do nothing. AwaitForServices returns a task backed by a
 * completion source that SetDiscoveredServices and Clear also use. The task completes on timeout,
 * on cancellation, or when a non-empty list is set, whichever happens first. DiscoveredServices
 * returns whatever list was set last.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.WiFiConfiguration
{
    //***********************************************************************
    public class FakeMulticastDnsServiceBrowser : IFakeMulticastDnsServiceBrowser
    {
    	//-------------------------------------------------------------------
		public void SearchForServices(string type, string domain)
		{
        }

    	//-------------------------------------------------------------------
    	public void Stop()
    	{
    	}

    	//-------------------------------------------------------------------
		public Task AwaitForServices(TimeSpan timeout, CancellationToken token)
        {
	        // Each call creates a new source that replaces the previous one, so
	        // SetDiscoveredServices completes only the task from the latest call.
	        m_completionSource = new TaskCompletionSource<Null>();
	        _Timeout(timeout);
	        // Cancellation completes the task successfully rather than cancelling it. Because
	        // TrySetResult is used, whichever trigger comes later does nothing.
	        token.Register(() => m_completionSource.TrySetResult(Null.Instance));
            return m_completionSource.Task;
        }

        //-------------------------------------------------------------------
        public IList<IDiscoveredService> DiscoveredServices()
        {
	        return m_services;
        }

	    //-------------------------------------------------------------------
	    public void SetDiscoveredServices(IEnumerable<IDiscoveredService> services)
	    {
		    Check.That<PreCondition>()
			    .WithId("170504162409").IsNotNull(services);

		    // ToArray copies the sequence, so later changes to it don't affect DiscoveredServices.
		    m_services = services.ToArray();
		    // An empty list leaves the wait running until timeout or cancellation.
		    if (m_services.Any())
		    {
			    var completionSource = m_completionSource;
			    if (completionSource != null)
			    {
				    completionSource.TrySetResult(Null.Instance);
			    }
		    }
	    }

	    //-------------------------------------------------------------------
	    public void Clear()
	    {
		    m_completionSource = new TaskCompletionSource<Null>();
		    m_services = EmptyList<IDiscoveredService>.Instance;
	    }

	    //-------------------------------------------------------------------
	    private async void _Timeout(TimeSpan timeout)
	    {
		    await TaskEx.Delay(timeout);
		    // Completes whichever source is current when the delay ends, which is the one from the
		    // latest AwaitForServices or Clear call.
		    m_completionSource.TrySetResult(Null.Instance);
	    }

	    //-------------------------------------------------------------------
	    private TaskCompletionSource<Null> m_completionSource;
        private IList<IDiscoveredService> m_services = EmptyList<IDiscoveredService>.Instance;
    }
}
