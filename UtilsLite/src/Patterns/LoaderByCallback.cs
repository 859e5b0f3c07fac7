using System;
using System.Collections.Generic;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{
	/// <summary>
	/// Concrete implementation of <see cref="ILoader{TContent}"/>.
	/// </summary>
	public class LoaderByCallback<T> : ILoader<T>
	{
		private readonly Func<IEnumerable<T>> m_callback;

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="callback">The delegate to be called on each <see cref="Load"/> operation.</param>
		public LoaderByCallback(Func<IEnumerable<T>> callback)
		{
			// A null callback is rejected here, so Load never has to check.
			Check.That<PreCondition>().WithId("710102000655").IsNotNull(callback);
			m_callback = callback;
		}

		#endregion

		#region ILoader members

		/// <inheritdoc />
		public IEnumerable<T> Load()
		{
			// Runs the callback on every Load and returns its result as is, with nothing cached.
			return m_callback();
		}

		#endregion ILoader members
	}
}
