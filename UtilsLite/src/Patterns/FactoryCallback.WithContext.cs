using System;

namespace UtilsLite.Patterns
{

/// <summary>
/// Concrete implementation of <see cref="IFactory{TInstance, TContext}"/>.
/// </summary>
public class FactoryCallback<TInstance, TContext> : IFactory<TInstance, TContext>
{
	private readonly Func<TContext, TInstance> m_factory;

	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="factory">The delegate to be called on each <see cref="Create"/> operation.</param>
	public FactoryCallback(Func<TContext, TInstance> factory)
	{
		// A null factory is rejected here, so Create never has to check.
		Diagnostics.Check.That<Diagnostics.PreCondition>().WithId("150115083431").IsNotNull(factory);
		m_factory = factory;
	}

	#endregion

	#region IFactory members

	/// <inheritdoc />
	public TInstance Create(TContext context)
	{
		// The context is passed through unchanged, and each call runs the delegate again with no
		// caching.
		return m_factory(context);
	}

	#endregion IFactory members
}

}
