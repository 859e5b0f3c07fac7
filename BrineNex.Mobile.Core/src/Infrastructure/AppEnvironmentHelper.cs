/*
 * Reports whether the system culture's two-letter language code, uppercased, equals "ZH". A null
 * receiver throws on the property access.
 */
namespace BrineNex.Mobile.Core.Infrastructure {
	public static class AppEnvironmentHelper {
		public static bool IsChinese(this IAppEnvironment self) {
			return self.SystemCulture.TwoLetterISOLanguageName.ToUpper() == "ZH";
		}
	}
}
