#region Using Directives

using System;
using System.Linq;
using UtilsLite.Extensions;

#endregion

namespace UtilsLite.Prism.Events
{

/// <summary>
/// An <see cref="EventBase"/>, subclass that uses a <see cref="System.Action{T}"/> to dispatch the event to listeners
/// </summary>
/// <typeparam name="TPayload">The type of message that will be passed to the subscribers delegates.</typeparam>
/// <example>
/// An example of a UI-thread subscription would look like the one below:
/// <code>
/// eventAggregator.GetEvent&lt;PubSubEvent&gt;().Subscribe(PrintPayload, ThreadOption.UIThread);
/// </code>
/// Additionally, you can specify an action reference filter to allow you to do filtering using a weak reference.
/// <code>
/// eventAggregator.GetEvent&lt;PubSubEvent&gt;().Subscribe(PrintPayload, ThreadOption.UIThread, false, myFilterImplementationMethod);
/// </code>
/// where <c>myFilterImplementationMethod</c> of the form <code>private bool myFilterImplementationMethod(T payload)</code>
/// </example>
public class PubSubEvent<TPayload> : EventBase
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
	public SubscriptionToken Subscribe(System.Action<TPayload> action)
	{
		// Publisher-thread delivery, weak reference and no filter.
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
	public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
	{
		// Weak reference by default: once the action's target is collected, it stops being called.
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
	public SubscriptionToken Subscribe(System.Action<TPayload> action, bool keepSubscriberReferenceAlive)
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
	/// The event subscription object will retain a hard reference to the <paramref name="action"/> object
	/// if <paramref name="keepSubscriberReferenceAlive"/> is <see langword="true"/>. In this case, ensure
	/// that you call <see cref="PubSubEvent{TPayload}.Unsubscribe(Action{TPayload})"/>, otherwise you'll leak memory.
	/// </remarks>
	/// <exception cref="ArgumentNullException">When <paramref name="action"/> is <see langword="null" />.</exception>
	public SubscriptionToken Subscribe(System.Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
	{
	    // A null filter means every published payload reaches the action.
	    return Subscribe(action, threadOption, keepSubscriberReferenceAlive, (System.Predicate<TPayload>) null);
	}

    /// <summary>
    /// Subscribes a delegate to an event.
    /// </summary>
    /// <param name="action">Delegate to invoke when the event is published.</param>
    /// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
    /// <param name="keepSubscriberReferenceAlive">Indicates that a hard reference to the <paramref name="action"/>
    /// should be kept and thus prevent it from being garbage collected.</param>
    /// <param name="filter">Filter to evaluate if delegate should be invoked.</param>
    /// <returns>
    /// A <see cref="SubscriptionToken"/> used to unsubscribe from the event.
    /// </returns>
    /// <remarks>
    /// The event subscription object will retain a hard reference to the <paramref name="action"/> object
    /// if <paramref name="keepSubscriberReferenceAlive"/> is <see langword="true"/>. In this case, ensure
    /// that you call <see cref="PubSubEvent{TPayload}.Unsubscribe(Action{TPayload})"/>, otherwise you'll leak memory.
    /// </remarks>
    /// <exception cref="ArgumentNullException">When <paramref name="action"/> is <see langword="null" />.</exception>
    public virtual SubscriptionToken Subscribe(System.Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, System.Predicate<TPayload> filter)
    {
        // The filter shares the action's keep-alive choice. With no filter, a pass-all predicate
        // is used and held strongly, so the subscription never depends on that predicate's
        // lifetime.
        var factory = EventBase.DelegateReferenceFactory.Value;
        var actionReference = factory.Create(action, keepSubscriberReferenceAlive);
        var filterReference = filter != null
            ? factory.Create(filter, keepSubscriberReferenceAlive)
            : factory.Create<TPayload>(evt => true, true);

		EventSubscription<TPayload> subscription;
		switch (threadOption)
		{
			case ThreadOption.PublisherThread:
				subscription = new EventSubscription<TPayload>(actionReference, filterReference);
				break;

			case ThreadOption.BackgroundThread:
				subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
				break;

			case ThreadOption.UIThread:
				// The synchronization context comes from EventBase. Without one, UI-thread
				// delivery is impossible, so subscribing fails instead of silently using another
				// thread.
				if (SynchronizationContext == null)
				{
					throw new InvalidOperationException("EventAggregatorNotConstructedOnUIThread".SpaceCamelCases());
				}
				subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, SynchronizationContext);
				break;

			// Any unrecognised thread option falls back to publisher-thread delivery with the same
			// filter.
			default:
				subscription = new EventSubscription<TPayload>(actionReference, filterReference);
				break;
		}

		return InternalSubscribe(subscription);
	}

	/// <summary>
	/// Publishes the event.
	/// </summary>
	/// <param name="payload">Message to pass to the subscribers.</param>
	public virtual void Publish(TPayload payload)
	{
		InternalPublish(payload);
	}

	/// <summary>
	/// Removes the <paramref name="subscriber"/> action from the subscribers list.
	/// </summary>
	/// <param name="subscriber">The action to be removed.</param>
	public virtual void Unsubscribe(System.Action<TPayload> subscriber)
	{
		lock (Subscriptions)
		{
			// Delegates compare by target and method. Only the first matching subscription is
			// removed, so an action subscribed twice needs two calls.
			IEventSubscription actionSubscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);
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
	public virtual bool Contains(System.Action<TPayload> subscriber)
	{
		IEventSubscription actionSubscription;
		// The lock covers only the lookup, so the result may be out of date once it is returned.
		lock (Subscriptions)
		{
			actionSubscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);
		}
		return actionSubscription != null;
	}
}
}
