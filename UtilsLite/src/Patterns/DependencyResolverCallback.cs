using System;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{

/// <summary>
/// Concrete implementation of <see cref="DependencyResolverBase"/>.
/// </summary>
public class DependencyResolverCallback : DependencyResolverBase
{
	private readonly Func<Type, object> m_callback;

	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="callback">The delegate to be called on each <see cref="Resolve"/> operation.</param>
	public DependencyResolverCallback(Func<Type, object> callback)
	{
		// A null callback is rejected here, so Resolve can call it directly.
		Check.That<PreCondition>().WithId("150110210757").IsNotNull(callback);
		m_callback = callback;
	}

	#endregion

	#region DependencyResolverBase members

	/// <inheritdoc />
	public override object Resolve(Type type)
	{
		// Every request reaches this callback, including the IEnumerable<T> key sent by
		// ResolveMany.
		return m_callback(type);
	}

	#endregion DependencyResolverBase members
}

}
