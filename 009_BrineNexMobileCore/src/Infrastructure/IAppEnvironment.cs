using System.Globalization;

namespace BrineNex.Mobile.Core.Infrastructure
{
	public interface IAppEnvironment
	{
		CultureInfo SystemCulture { get; }
	}
}
