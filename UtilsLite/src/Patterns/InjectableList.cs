/*
 * Works like Injectable but is filled through ResolveMany, so every registration of T ends up in
 * the sequence. It is filled in the constructor unless early loading is disabled, otherwise in
 * _DoLazyInitialize.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{

public class InjectableList<T> : SettableOnce<IEnumerable<T>>, IInjectableField
{
	#region Constructors

	public InjectableList()
	{
		if (InjectableBase.EarlyLoadingDisabled == false)
		{
			var resolver = InjectableBase.DependencyResolver.Value;
			if (resolver != null)
			{
				var value = resolver.ResolveMany<T>();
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
			var value = resolver.ResolveMany<T>();
			this.TryInitialize(value);
		}
	}

	#endregion

	#region IInjectableField members

	object IInjectableField.Object { get { return this.Value; } }
	/// <summary>
	/// Reports the sequence type, matching what Object returns.
	/// </summary>
	Type IInjectableField.ObjType { get { return typeof(IEnumerable<T>); } }

	#endregion
}

}
