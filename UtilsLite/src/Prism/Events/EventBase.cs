using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UtilsLite.Prism.Events
{

/// <summary>
/// Holds the subscriptions of one event and runs them on publish.
/// </summary>
public abstract class EventBase
{
	private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

	/// <summary>
	/// The context UI-thread subscriptions are posted to; null when none was given.
	/// </summary>
	public SynchronizationContext SynchronizationContext { get; set; }

	protected ICollection<IEventSubscription> Subscriptions
	{
		get { return _subscriptions; }
	}

	protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
	{
		if (eventSubscription == null) throw new ArgumentNullException(nameof(eventSubscription));

		eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);

		lock (Subscriptions)
		{
			Subscriptions.Add(eventSubscription);
		}
		return eventSubscription.SubscriptionToken;
	}

	/// <summary>
	/// Runs every live subscription with the arguments. Subscriptions whose target was collected
	/// are dropped.
	/// </summary>
	protected virtual void InternalPublish(params object[] arguments)
	{
		foreach (var executionStrategy in _PruneAndReturnStrategies())
		{
			executionStrategy(arguments);
		}
	}

	public virtual void Unsubscribe(SubscriptionToken token)
	{
		lock (Subscriptions)
		{
			var subscription = Subscriptions.FirstOrDefault(evt => evt.SubscriptionToken == token);
			if (subscription != null)
			{
				Subscriptions.Remove(subscription);
			}
		}
	}

	public virtual bool Contains(SubscriptionToken token)
	{
		lock (Subscriptions)
		{
			return Subscriptions.Any(evt => evt.SubscriptionToken == token);
		}
	}

	private List<Action<object[]>> _PruneAndReturnStrategies()
	{
		var returnList = new List<Action<object[]>>();

		lock (Subscriptions)
		{
			for (var i = _subscriptions.Count - 1; i >= 0; i--)
			{
				var listItem = _subscriptions[i].GetExecutionStrategy();

				if (listItem == null)
				{
					_subscriptions.RemoveAt(i);
				}
				else
				{
					returnList.Add(listItem);
				}
			}
		}
		return returnList;
	}
}

}
