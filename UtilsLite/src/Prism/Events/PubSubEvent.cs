#region Using Directives

using System;
using System.Linq;
using UtilsLite.Extensions;

#endregion

namespace UtilsLite.Prism.Events
{

/// <summary>
/// An <see cref="EventBase"/> subclass that uses a <see cref="System.Action"/> to dispatch the event to listeners
/// </summary>
/// <example>
/// An example of a UI-thread subscription would look like the one below:
/// <code>
/// eventAggregator.GetEvent&lt;PubSubEvent&gt;().Subscribe(PrintPayload, ThreadOption.UIThread);
/// </code>
/// </example>
public class PubSubEvent : EventBase
{
	/// <summary>
	/// Subscribes a delegate to an event that will be published on the publisher thread.
	/// </summary>
	/// <param name="action">Delegate to invoke when the event is published.</param>
	/// <returns>
	/// A <see cref="SubscriptionToken"/> used to unsubscribe from the event.
	/// </returns>
	/// <remarks>
	/// The delegate will be executed on the publisher thread.
	/// The <paramref name="action"/> is subscribed without keeping its subscriber reference alive.
	/// </remarks>
	/// <exception cref="ArgumentNullException">When <paramref name="action"/> is <see langword="null" />.</exception>
	public SubscriptionToken Subscribe(System.Action action)
	{
		// Shorthand for publisher-thread delivery that holds the action only weakly.
		return Subscribe(action, ThreadOption.PublisherThread);
	}

	/// <summary>
	/// Subscribes a delegate to an event.
	/// </summary>
	/// <param name="action">Delegate to invoke when the event is published.</param>
	/// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
	/// <returns>
	/// A <see cref="SubscriptionToken"/> used to unsubscribe from the event.
	/// </returns>
	/// <remarks>
	/// The <paramref name="action"/> is subscribed without keeping its subscriber reference alive.
	/// </remarks>
	/// <exception cref="ArgumentNullException">When <paramref name="action"/> is <see langword="null" />.</exception>
	public SubscriptionToken Subscribe(System.Action action, ThreadOption threadOption)
	{
		// Weak reference by default, so an action whose target is otherwise unreferenced can be
		// collected and then stops being called.
		return Subscribe(action, threadOption, false);
	}

	/// <summary>
	/// Subscribes a delegate to an event.
	/// </summary>
	/// <param name="action">Delegate to invoke when the event is published.</param>
	/// <param name="keepSubscriberReferenceAlive">Indicates that a hard reference to the <paramref name="action"/>
	/// should be kept and thus prevent it from being garbage collected.</param>
	/// <returns>
	/// A <see cref="SubscriptionToken"/> used to unsubscribe from the event.
	/// </returns>
	/// <remarks>
	/// The event subscription object will retain a hard reference to the <paramref name="action"/> object
	/// if <paramref name="keepSubscriberReferenceAlive"/> is <see langword="true"/>. In this case, ensure
	/// that you call <see cref="EventBase.Unsubscribe"/>, otherwise you'll leak memory.
	/// </remarks>
	/// <exception cref="ArgumentNullException">When <paramref name="action"/> is <see langword="null" />.</exception>
	public SubscriptionToken Subscribe(System.Action action, bool keepSubscriberReferenceAlive)
	{
		return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
	}

	/// <summary>
	/// Subscribes a delegate to an event.
	/// </summary>
	/// <param name="action">Delegate to invoke when the event is published.</param>
	/// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
	/// <param name="keepSubscriberReferenceAlive">Indicates that a hard reference to the <paramref name="action"/>
	/// should be kept and thus prevent it from being garbage collected.</param>
	/// <returns>
	/// A <see cref="SubscriptionToken"/> used to unsubscribe from the event.
	/// </returns>
	/// <remarks>
	/// A hard reference to the <paramref name="action"/> delegate target object will be kept
	/// if <paramref name="keepSubscriberReferenceAlive"/> is <see langword="true"/>. In this case, ensure that
	/// you call <see cref="EventBase.Unsubscribe"/>, otherwise you'll leak memory.
	/// </remarks>
	/// <exception cref="ArgumentNullException">When <paramref name="action"/> is <see langword="null" />.</exception>
	public virtual SubscriptionToken Subscribe(System.Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
	{
		// The keep-alive flag decides whether this reference holds the action strongly or lets its
		// target be collected.
		var actionReference = EventBase.DelegateReferenceFactory.Value.Create(action, keepSubscriberReferenceAlive);

		IEventSubscription subscription;
		switch (threadOption)
		{
			case ThreadOption.PublisherThread:
				subscription = new EventSubscription(actionReference);
				break;

			case ThreadOption.BackgroundThread:
				subscription = new BackgroundEventSubscription(actionReference);
				break;

			case ThreadOption.UIThread:
				// The synchronization context comes from EventBase. Without one, UI-thread
				// callbacks have nowhere to be posted, so subscribing fails here rather than
				// delivering on the wrong thread.
				if (SynchronizationContext == null)
				{
					throw new InvalidOperationException("EventAggregatorNotConstructedOnUIThread".SpaceCamelCases());
				}
				subscription = new DispatcherEventSubscription(actionReference, SynchronizationContext);
				break;

			// Any unrecognised thread option falls back to publisher-thread delivery.
			default:
				subscription = new EventSubscription(actionReference);
				break;
		}

		return InternalSubscribe(subscription);
	}

	/// <summary>
	/// Publishes the event.
	/// </summary>
	public virtual void Publish()
	{
		InternalPublish();
	}

	/// <summary>
	/// Removes the action from the list of subscribers.
	/// </summary>
	/// <param name="subscriber">The action to be removed.</param>
	public virtual void Unsubscribe(System.Action subscriber)
	{
		lock (Subscriptions)
		{
			// Delegates compare by target and method, so the same method on another instance does
			// not match. Only the first match is removed, so an action subscribed twice needs two
			// calls.
			IEventSubscription actionSubscription = Subscriptions.Cast<EventSubscription>().FirstOrDefault(evt => evt.Action == subscriber);
			if (actionSubscription != null)
			{
				Subscriptions.Remove(actionSubscription);
			}
		}
	}

	/// <summary>
	/// Checks if the <paramref name="subscriber"/> action has been already subscribed.
	/// </summary>
	/// <param name="subscriber">The action to check.</param>
	/// <returns><see langword="true"/> if the action is already subscribed.</returns>
	public virtual bool Contains(System.Action subscriber)
	{
		IEventSubscription actionSubscription;
		// The lock covers only the lookup, so the answer can be out of date as soon as it is
		// returned.
		lock (Subscriptions)
		{
			actionSubscription = Subscriptions.Cast<EventSubscription>().FirstOrDefault(evt => evt.Action == subscriber);
		}
		return actionSubscription != null;
	}
}
}
