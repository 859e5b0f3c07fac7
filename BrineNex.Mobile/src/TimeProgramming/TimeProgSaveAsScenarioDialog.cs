/*
 * Shows a dialog, styled with ScenarioDialogStyle, that asks for a scenario name. Save passes the
 * entered text to the hosting activity's IEventsHandler.OnSaved and closes the dialog; Cancel only
 * closes it.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Extensions;
using AndroidX.RecyclerView.Widget;
using UtilsLite;

namespace BrineNex.Mobile.TimeProgramming
{
	public class TimeProgSaveAsScenarioDialog : DialogFragmentBase
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The style applies to this dialog's inflated views because the inflater is cloned
			// into the themed context.
			var contextThemeWrapper = new ContextThemeWrapper(Activity, Resource.Style.ScenarioDialogStyle);

			var viewContainer = inflater.CloneInContext(contextThemeWrapper).Inflate(Resource.Layout.layout_fragment_prog_save_as_scenario_dialog, container);

			return viewContainer;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			View.FindViewById<Button>(Resource.Id.btnSave).Click += (sender, args) =>
			{
				(Activity as IEventsHandler)?.OnSaved(_TxtScenarioName.Text);
				Dismiss();
			};

			view.FindViewById<Button>
(Resource.Id.btnCancel).Click += (sender, args) =>
			{
				Dismiss();
			};
		}

		private EditText _TxtScenarioName => View.FindViewById<EditText>(Resource.Id.TxtScenarioName);

		/// <summary>
		/// Creates the dialog with an empty arguments Bundle.
		/// </summary>
		public static TimeProgSaveAsScenarioDialog NewIstance(Context context)
		{
			var result = new TimeProgSaveAsScenarioDialog
			{
				Arguments = new Bundle()
			};

			return result;
		}

		public interface IEventsHandler
		{
			void OnSaved(string scenarioName);
		}
	}
}
