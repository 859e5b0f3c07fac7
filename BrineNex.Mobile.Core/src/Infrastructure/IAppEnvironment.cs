using System.Globalization;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Core.Infrastructure
{
	public interface IAppEnvironment
	{
		CultureInfo SystemCulture { get; }

		string SystemCultureName { get; }

		eMobileOperatingSystemDTO OperatingSystem { get; }

		bool IsDarkMode { get; }

		/// <summary>
		/// Reads the system's dark mode setting again.
		/// </summary>
		void EvaluateDarkMode();
	}
}
