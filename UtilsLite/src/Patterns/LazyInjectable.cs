/*
 * Works like Injectable without the constructor step. T is resolved only in _DoLazyInitialize and
 * stays unset while no shared resolver exists.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{

public class LazyInjectable<T> : SettableOnce<T>, IInjectableField
{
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
	/// A null wrapper yields default(T).
	/// </summary>
	public static implicit operator T(LazyInjectable<T> source)
	{
		return (source != null) ? source.Value : default(T);
	}
}

}
