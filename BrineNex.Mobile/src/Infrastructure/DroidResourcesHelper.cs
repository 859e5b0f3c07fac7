/*
 * Resolves colours and drawables through the application context, choosing the API by Android
 * version.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Application = Android.App.Application;


namespace BrineNex.Mobile.Infrastructure
{
	public static class DroidResourcesHelper
	{
		public static Color GetColor(int resourceId, Android.Content.Res.Resources.Theme theme)
		{
			// Below Android N the themeless overloads are used, so the theme argument is ignored
			// there; from N onward the theme-aware overloads get it.
			if (Build.VERSION.SdkInt < BuildVersionCodes.N)
			{
				var r = Application.Context.Resources;
				return r.GetColor(resourceId);
			}
			else
			{
				var r = Application.Context.Resources;
				return r.GetColor(resourceId, theme);
			}
		}
		
		public static Drawable GetDrawable(int resourceId, Android.Content.Res.Resources.Theme theme)
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.N)
			{
				// AppCompat's drawable manager handles loading on these older versions.
				return AppCompatDrawableManager.Get().GetDrawable(Application.Context, resourceId);
			}
			else
			{
				var r = Application.Context.Resources;
				return r.GetDrawable(resourceId, theme);
			}
		}
	}
}
