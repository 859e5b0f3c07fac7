/*
 * On construction, fills each public instance property of the derived type that has a setter with
 * "~" plus its name lowered after SpaceCamelCases.
 */
using System.Reflection;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Reflection;

namespace BrineNex.Mobile.Presentation
{
	public abstract class TextProviderBase
	{
		protected TextProviderBase()
		{
			foreach (var prop in ReflectionHelper.Properties(GetType(), BindingFlags.Instance | BindingFlags.Public, _ => true))
			{
				var value = "~" + prop.Name.SpaceCamelCases().ToLower();
				if (prop.Setter != null)
					prop.Setter(this, value);
			}
		}
	}
}
