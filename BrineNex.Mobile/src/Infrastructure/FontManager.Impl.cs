/*
 * FontManager keeps one replaceable IFontManager in a static field and forwards typeface calls to
 * it. FontManagerImpl loads regular or bold fonts from font resources and applies them to text
 * views. Current must be assigned before the forwarding methods are called.
 */
using System;
using System.Linq;

using Android.App;
using Android.Graphics;

using AndroidX.Core.Content.Resources;

using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
	public static class FontManager
	{
		private static IFontManager ms_current;
		public static IFontManager Current
		{ 
			get
			{
				return ms_current;
			}
			set
			{
				// A null value fails this precondition, so Current cannot be set back to null.
				Check.That<PreCondition>().WithId("710201000329").IsNotNull(value);

				ms_current = value;
			}
		}

		public static void SetTypeface(Android.Widget.TextView view) => Current.SetTypeface(view);

		public static void SetTypefaceRecursive(Android.Views.View view) => Current.SetTypefaceRecursive(view);
	}

	public class FontManagerImpl : IFontManager
	{
		public Typeface GetTypeface(eFontTypes font)
		{
			switch (font)
			{
				case eFontTypes.Regular:
					// Fonts are loaded by their generated resource ids, so they follow the resource
					// table when it is made anew.
					return ResourcesCompat.GetFont(Application.Context, k_regularFont);

				case eFontTypes.Bold:
					return ResourcesCompat.GetFont(Application.Context, k_boldFont);

				default:
					// Only the regular and bold font types are supported.
					throw new ArgumentOutOfRangeException(nameof(font), font, null);
			}
		}

		public void SetTypeface(Android.Widget.TextView view)
		{
			// Bold is chosen only when the current typeface equals Typeface.DefaultBold; any other
			// typeface, null included, gets Regular.
			view.Typeface = GetTypeface(view.Typeface == Typeface.DefaultBold ? eFontTypes.Bold : eFontTypes.Regular);
		}

		public void SetTypefaceRecursive(Android.Views.View view)
		{
			// OfType keeps TextView subclasses such as buttons and skips every other view from the
			// descendant walk.
			foreach (var textView in UtilsLite.Droid.ViewHelper.Descendants(view).OfType<Android.Widget.TextView>())
			{
				SetTypeface(textView);
			}
		}

		private static readonly int k_boldFont = Resource.Font.lato_bold;
		private static readonly int k_regularFont = Resource.Font.lato_regular;
	}
}
