using System;

namespace UtilsLite.Patterns
{
	/// <summary>
	/// Add to member to be injectable by constructor.
	/// </summary>
	/// <example>
	/// <code>
	///		public class Example
	///		{
	///			[Patterns.Inject]
	///			public IDependencyResolver DependencyResolver { private get; set; }
	///		}
	/// </code>
	/// </example>
	[AttributeUsage(AttributeTargets.Property)]
	public class InjectAttribute : Attribute
	{
		#region Constructors

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public InjectAttribute()
		{ }

		#endregion
	}
}
