/*
 * Base resolver where only the Type overload must be written; the generic overloads route to it
 * and cast the result.
 */
using System;
using System.Collections.Generic;

namespace UtilsLite.Patterns
{

/// <summary>
/// Abstract implementation of <see cref="IDependencyResolver"/>.
/// </summary>
public abstract class DependencyResolverBase : IDependencyResolver
{
	#region IDependencyResolver members

	/// <inheritdoc />
	public abstract object Resolve(Type type);

	/// <inheritdoc />
	public virtual T Resolve<T>()
	{
		return (T)Resolve(typeof(T));
	}

	/// <inheritdoc />
	public virtual IEnumerable<T> ResolveMany<T>()
	{
		// Asks for the IEnumerable<T> type itself, so a subclass must answer for that type.
		return (IEnumerable<T>)Resolve(typeof(IEnumerable<T>));
	}

	#endregion IDependencyResolver members
}

}
