using System;
using UtilsLite.Collections;
using System.Globalization;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile;
using BrineNex.Mobile.Infrastructure;
using System.Linq;
using UtilsLite.Extensions;
using BrineNex.Mobile.TimeProgramming;

namespace BrineNex.Mobile {
	public class EnergyTipsPageFragment : PageFragmentBase {
    #region fields
    /// <summary>
    /// Holds one value for each culture, all under key "x". GetOrDefault chooses the entry for
    /// SystemCulture.Current, and the invariant-culture entry is added first.
    /// </summary>
    private LocalizedDictionary<string, string> m_urlDict;
    #endregion fields
    #region PageFragmentBase overrides
    protected override View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			// The dictionary is rebuilt every time the view is created, and it must be filled
			// before _SetTips reads it.
			m_urlDict = new LocalizedDictionary<string, string>();
			m_urlDict.AddOrReplace("x", "www.syvono.example", CultureInfo.InvariantCulture);
			m_urlDict.AddOrReplace("x", "www.syvono.example/it/syvono-net", CultureInfo.GetCultureInfo("it"));
			m_urlDict.AddOrReplace("x", "www.syvono.example/de", CultureInfo.GetCultureInfo("de"));
			m_urlDict.AddOrReplace("x", "www.syvono.example/fr/", CultureInfo.GetCultureInfo("fr"));
			m_urlDict.AddOrReplace("x", "www.syvono.example/es/syvono-net", CultureInfo.GetCultureInfo("es"));
			m_urlDict.AddOrReplace("x", "www.syvono.example/tr/", CultureInfo.GetCultureInfo("tr"));
			m_urlDict.AddOrReplace("x", "www.syvono.example/hu/syvono-net", CultureInfo.GetCultureInfo("hu"));
			m_urlDict.AddOrReplace("x", "www.syvono.example/pl/", CultureInfo.GetCultureInfo("pl"));
			RootView = inflater.Inflate(Resource.Layout.EnergyTipsPageFragment, container, false);
			_SetTips(Resources.GetString(Resource.String.EnergyTipsMain), Resources.GetString(Resource.String.EnergyTipsLower));

			FindViewById<Button>(Resource.Id.btnTryRealsenseBtn).Click += _Handle_BntTry_Click;
			FontManager.SetTypefaceRecursive(RootView);
			return RootView;
		}

		protected override void _DoStartFragment(Bundle bundle, bool swipeOccurred) {
		}

		protected override void _DoStopFragment() {
		}
		#endregion PageFragmentBase overrides
		#region private methods
		/// <summary>
		/// Sets the tips.
		/// </summary>
		/// <param name="upperTip">Upper tip.</param>
		/// <param name="lowerTip">Lower tip.</param>
		private void _SetTips(string upperTip, string lowerTip) {
			FindViewById<TextView>(Resource.Id.txtEnergyUp).Text = upperTip;

			TextView lblLower = FindViewById<TextView>(Resource.Id.txtEnergyLow);
			string link =m_urlDict.GetOrDefault("x", SystemCulture.Current);
			
			// The lower-tip resource is a format string with the link as argument {0}.
			string txt = lowerTip.FormatMe(link);
			SpannableString spannable = new SpannableString(txt);
			// Styling is applied only when the link text appears in the formatted string.
			// Otherwise the label's text is never replaced and it keeps the layout's text.
			int i = txt.IndexOf(link, StringComparison.Ordinal);
			if (i >= 0) {
				// First part of the string
				int beg = i - 1;
				if (beg > 0) {
					spannable.SetSpan(new StyleSpan(TypefaceStyle.Normal), 0, beg, SpanTypes.ExclusiveExclusive);
				}
				// The middle part (URL)
				int from = i;
				// Example: a link of length 9 at i=6 gives a URL span and blue colour over 6..15.
				int to = i + link.Length;
				if (to - from > 0) {
					spannable.SetSpan(new URLSpan(link), from, to, SpanTypes.ExclusiveExclusive);
					spannable.SetSpan(new ForegroundColorSpan(Color.Blue), from, to, SpanTypes.ExclusiveExclusive);
				}
				// The last part of the string
				int start = i + link.Length + 1;
				// The tail span starts one character after the link and ends one character before
				// the end of the text.
				int end = txt.Length - 1;
				if (end - start > 0) {
					spannable.SetSpan(new StyleSpan(TypefaceStyle.Normal), start, end, SpanTypes.ExclusiveExclusive);
				}

				lblLower.TextFormatted = spannable;
			}

			// The click handler rebuilds the link itself, so tapping anywhere on the label opens
			// it.
			lblLower.Click += _Handle_EnergyTip_Click;
		}
		#endregion private methods
		#region event handlers
		private void _Handle_BntTry_Click(object sender, EventArgs e) {
			// Outside a pager activity the click does nothing.
			IPagerActivity pagerActivity = Activity as IPagerActivity;
			if(pagerActivity != null) {
				Bundle b = new Bundle();
				b.PutBoolean("showEnergyTips", true);
				pagerActivity.NavigateTo<WeekProgPageFragment2>(b);
			}
		}
		
		private void _Handle_EnergyTip_Click(object sender, EventArgs e) {
			string link = m_urlDict.GetOrDefault("x", SystemCulture.Current);
			
			var energyIntent = new Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse("http://" + link));
			StartActivity(energyIntent);
		}
		#endregion event handlers
	}
}
