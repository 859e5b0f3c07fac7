/*
 * A SettableOnce slot filled with T from the shared InjectableBase resolver. It is filled in the
 * constructor unless early loading is disabled, otherwise through the _DoLazyInitialize override.
 * Nothing is set while no resolver exists.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{

public class Injectable<T> : SettableOnce<T>, IInjectableField
{
	#region Constructors

	public Injectable()
	{
		if (InjectableBase.EarlyLoadingDisabled == false)
		{
			var resolver = InjectableBase.DependencyResolver.Value;
			if (resolver != null)
			{
				var value = resolver.Resolve<T>();
				this.TryInitialize(value);
			}
		}
	}

	#endregion

	#region SettableOnce members

	/// <inheritdoc />
	protected override void _DoLazyInitialize()
	{
		var resolver = InjectableBase.DependencyResolver.Value;
		if (resolver != null)
		{
			var value = resolver.Resolve<T>();
			this.TryInitialize(value);
		}
	}

	#endregion

	#region IInjectableField members

	object IInjectableField.Object { get { return this.Value; } }
	Type IInjectableField.ObjType { get { return typeof(T); } }

	#endregion

	/// <summary>
	/// A null wrapper converts to default(T) instead of throwing.
	/// </summary>
	public static implicit operator T(Injectable<T> source)
	{
		return (source != null) ? source.Value : default(T);
	}
}

}
