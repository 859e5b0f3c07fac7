/*
 * Pushes a daily plan into the page shown in a web view: links open in the same view, and once a
 * page finishes loading the plan is posted to the page script under "plan".
 */
using System;
using Android.Webkit;
using BrineNex.Mobile.Presentation.Heating.JsModels;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;

namespace BrineNex.Mobile.TimeProgramming
{
	public class EditDayWebViewClient : WebViewClient
	{
		readonly DailyPlanJsModel m_dailyPlan;

		public EditDayWebViewClient(DailyPlanJsModel dailyPlan)
		{
			Check.That<PreCondition>().WithId("191023132705").IsNotNull(dailyPlan);
			m_dailyPlan = dailyPlan;
		}

		public override bool ShouldOverrideUrlLoading(WebView webView, string url)
		{
			webView.LoadUrl(url);
			return true;
		}

		public override async void OnPageFinished(WebView webView, string url)
		{
			var result = await new JavascriptRequest<JavascriptRequest.Response<Null>>(JavascriptRequest.eVerb.Post, "plan")
				.Execute(webView, m_dailyPlan);

			// A null result is not checked; only a returned response that reports failure trips
			// the assertion.
			if (result is {})
			{
				Check.That<Assertion>().WithId("170824152421").IsTrue(result.Success);
			}
		}
	}
}
