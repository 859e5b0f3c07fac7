using System;

namespace UtilsLite.Prism.Events
{

// Token that identifies the event subscription.
public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
{
	#region Fields

	/// <summary>
	/// A fresh Guid per instance, so a token equals only itself. Equality and hashing both go
	/// through this value.
	/// </summary>
	private readonly Guid _token;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="SubscriptionToken"/> class.
	/// </summary>
	/// <param name="unsubscribeAction">The method to call to unsubscribe the subscriber.</param>
	public SubscriptionToken(System.Action<SubscriptionToken> unsubscribeAction)
	{
		// A null unsubscribe action is accepted. Dispose then does nothing beyond suppressing
		// finalization.
		_unsubscribeAction = unsubscribeAction;
		_token = Guid.NewGuid();
	}

	#endregion

	#region Instance methods

	public bool Equals(SubscriptionToken other)
	{
		if (other is null)
		{
			return false;
		}
		return Equals(_token, other._token);
	}

	public override bool Equals(object obj)
	{
		// The reference check is a shortcut. A null or non-token argument becomes null and
		// compares false.
		if (ReferenceEquals(this, obj))
		{
			return true;
		}
		return Equals(obj as SubscriptionToken);
	}

	/// <summary>Serves as a hash function for a particular type. </summary>
	/// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
	public override int GetHashCode()
	{
		return _token.GetHashCode();
	}

	#endregion Instance methods

	#region Fields

	private System.Action<SubscriptionToken> _unsubscribeAction;

	#endregion

	#region IDisposable

	/// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
	public virtual void Dispose()
	{
		// The token passes itself, so the owner can find the matching subscription. Later calls
		// find the action cleared and do nothing.
		if (_unsubscribeAction != null)
		{
			_unsubscribeAction.Invoke(this);
			_unsubscribeAction = null;    // Do not call more than once.
		}
		GC.SuppressFinalize(this);
	}

	#endregion
}


}
