using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite.Patterns
{

/// <summary>
/// Base class with no default implementation hypothesis.<para/>
/// Property injection is used if the member is marked with <see cref="InjectAttribute"/> attribute.
/// </summary>
public abstract class InjectableBase : DiagnosableObject
{
	public static readonly SettableOnce<IDependencyResolver> DependencyResolver = new SettableOnce<IDependencyResolver>();
	public static readonly SettableOnce<bool> ReflectionDisabled = new SettableOnce<bool>();
	public static readonly SettableOnce<bool> EarlyLoadingDisabled = new SettableOnce<bool>();

	#region Constructors

	/// <summary>
	/// Runs before any derived constructor body, so [Inject] properties are already set there.
	/// Nothing is injected when reflection is disabled or no resolver has been set.
	/// </summary>
	protected InjectableBase()
	{
		if (ReflectionDisabled == false)
		{
			var resolver = DependencyResolver.Value;
			if (resolver != null)
			{
				this.InjectProperties(resolver);
			}
		}
	}

	#endregion
}

}
