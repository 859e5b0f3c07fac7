using Android.Views;
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
	/// <summary>
	/// Puts the app's regular typeface on text views, one or all those under a view.
	/// </summary>
	public static class FontManagerEx
	{
		public static void SetTypeface(this IFontManager self, TextView view)
		{
			if (view != null) view.Typeface = self.GetTypeface(eFontTypes.Regular);
		}

		public static void SetTypefaceRecursive(this IFontManager self, View view)
		{
			if (view is TextView textView) self.SetTypeface(textView);

			if (view is ViewGroup group)
			{
				for (var i = 0; i < group.ChildCount; i++) self.SetTypefaceRecursive(group.GetChildAt(i));
			}
		}
	}
}
