using System;

namespace UtilsLite.Patterns
{

/// <summary>
/// Concrete implementation of <see cref="IFactory{TInstance}"/>.
/// </summary>
public class FactoryCallback<TInstance> : IFactory<TInstance>
{
	private readonly Func<TInstance> m_factory;

	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="factory">The delegate to be called on each <see cref="Create"/> operation.</param>
	public FactoryCallback(Func<TInstance> factory)
	{
		// A null factory is rejected here, so Create never has to check.
		Diagnostics.Check.That<Diagnostics.PreCondition>().WithId("150115083245").IsNotNull(factory);
		m_factory = factory;
	}

	#endregion

	#region IFactory members

	/// <inheritdoc />
	public TInstance Create()
	{
		// The delegate runs on every call and nothing is cached.
		return m_factory();
	}

	#endregion IFactory members
}

}
