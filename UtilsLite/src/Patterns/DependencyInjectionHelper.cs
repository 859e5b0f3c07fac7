/*
 * Sets every public instance property marked with InjectAttribute on an object, taking each value
 * from a resolver by the property's declared type. The list of matching properties can be kept per
 * runtime type in an optional shared cache, so reflection runs once per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Reflection;

namespace UtilsLite.Patterns
{

public static class DependencyInjectionHelper
{
	public interface ICache
	{
		IList<PropertyInfoWrapper> TryGet(Type key);

		void TryAdd(Type key, IList<PropertyInfoWrapper> value);
	}

	/// <summary>
	/// When this holds null, every call scans the type again.
	/// </summary>
	public static readonly SettableOnce<ICache> Cache = new SettableOnce<ICache>();

	#region DependencyInjectionHelper members

	public static void InjectProperties<T>(this T obj, IDependencyResolver resolver)
	{
		Check.That<PreCondition>().WithId("710102000645").IsNotNull(obj).WithId("710102000646").IsNotNull(resolver);
		// This uses the runtime type, not T, so an object passed as its base type still gets its
		// subclass's injectable properties.
		var type = obj.GetType();
		var cache = Cache.Value;
		IList<PropertyInfoWrapper> props = null;
		if (cache != null)
		{
			props = cache.TryGet(type);
		}
		if (props == null)
		{
			props = ReflectionHelper.Properties(type, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, prop =>
			{
				object[] attrs = prop.GetCustomAttributes(typeof(InjectAttribute), false);
				return attrs.Any();
			});
			if (cache != null)
			{
				cache.TryAdd(type, props);
			}
		}
		foreach (var prop in props)
		{
			var instance = resolver.Resolve(prop.Property.PropertyType);
			prop.Setter(obj, instance);
		}
	}

	#endregion DependencyInjectionHelper members
}

}
