/*
 * Lazy counterpart of InjectableList: every registration of T is resolved through ResolveMany,
 * only in _DoLazyInitialize and never in a constructor.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{

public class LazyInjectableList<T> : SettableOnce<IEnumerable<T>>, IInjectableField
{
	#region SettableOnce members

	/// <inheritdoc />
	protected override void _DoLazyInitialize()
	{
		// With no resolver, the value stays unset.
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
	Type IInjectableField.ObjType { get { return typeof(IEnumerable<T>); } }

	#endregion
}

}
