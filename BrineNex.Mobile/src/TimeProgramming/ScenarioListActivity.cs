/*
 * Shows the standard and user-defined scenarios from the database in a vertical list and opens a
 * preview for the tapped one. OnCreate reads the program id from the intent and builds the adapter
 * once. OnStart hands the adapter fresh scenarios, and the adapter rebinds only when the sequence
 * of names differs. Each row holder remembers its scenario's name and whether it is user defined.
 * A tap on the row's root view goes through the adapter's ItemClick event to the activity, which
 * starts the preview with the stored program id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating;
using Android.Views;

namespace BrineNex.Mobile.TimeProgramming
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ScenarioListActivity : FragmentActivityBase
	{
		/// <summary>
		/// StarMe stores the program id as an int under this key, and OnCreate reads it back.
		/// </summary>
		public static class IntentKey
		{
			public const string ProgId = nameof(ProgId);
		}

		//*************************************************************
		//**
		//**               D A T A   H O L D E R
		//**
		//*************************************************************

		public class DataHolder : RecyclerView.ViewHolder
		{
			public TextView TxtTitle { get; }
			public TextView TxtSubtitle { get; }

			public string ScenarioName { get; set; }
			public bool IsDelettable { get; set; }

			/// <summary>
			/// The click handler reads ScenarioName and IsDelettable when the tap happens, so a
			/// recycled holder reports whatever OnBindViewHolder assigned last.
			/// </summary>
			public DataHolder(View itemView, Action<string, bool> action) : base(itemView)
			{
				TxtTitle = itemView.FindViewById<TextView>(Resource.Id.list_title);
				TxtSubtitle = itemView.FindViewById<TextView>(Resource.Id.list_subtitle);

				itemView.FindViewById<ViewGroup>(Resource.Id.root).Click += (sender, args) =>
				{
					action(ScenarioName, IsDelettable);
				};
			}
		}

		//*************************************************************
		//
		//               A D A P T E R
		//
		//*************************************************************

		public class Adapter : RecyclerView.Adapter
		{
			public readonly Injectable<IWeeklyProgTextProvider> WeeklyProgTextProvider = new Injectable<IWeeklyProgTextProvider>();

			public event Action<string/*ScenarioName*/, bool/*IsDelettable*/> ItemClick;

			IList<Scenario> m_scenarios;

			public Adapter(IList<Scenario> scenarios, Action<string, bool> itemClick)
			{
				m_scenarios = scenarios;
				ItemClick = itemClick;
			}

			public void SetDataSource(IList<Scenario> scenarios)
			{
				// Lists are compared by name only, in order, and a null list counts as empty here.
				// Same names with other changed data keep the old list and trigger no refresh.
				if (!scenarios.EmptyIfNull().Select(x => x.Name).SequenceEqual(m_scenarios.Select(x => x.Name)))
				{
					m_scenarios = scenarios;
					NotifyDataSetChanged();
				}
			}

			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				var data = (DataHolder) holder;

				data.ItemView.ContentDescription = ScenarioHelper.NameAsContentDesc(m_scenarios[position]);
				data.TxtTitle.Text = ScenarioHelper.NameAsLabel(m_scenarios[position]);

				data.ScenarioName = m_scenarios[position].Name;
				// Only user-defined scenarios are passed on as deletable.
				data.IsDelettable = m_scenarios[position].UserDefined;

				// The row layout's subtitle is never used in this list.
				data.TxtSubtitle.Visibility = ViewStates.Gone;
			}

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				return new DataHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.weekly_prog_item, parent, false), _OnClick);
			}

			void _OnClick(string scenarioName, bool isDelettable)
				=> ItemClick?.Invoke(scenarioName, isDelettable);

			public override int ItemCount => m_scenarios.Count;
		}

		Adapter m_adapter;
		eProgId m_progId;

		public override string ScreenName => ScreenClassName._.ScenarioList;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Scenario);
			_SetToolbarAsActionBar(true);

			_SetActionBarTitle(Resources.GetString(Resource.String.scenariosTitle));
			
			// A missing extra yields 0, cast to eProgId.
			m_progId = (eProgId)Intent.GetIntExtra(IntentKey.ProgId, 0);

			var scenarios = Database.Value.Scenarios.StandardAndUserDefined();

			m_adapter = new Adapter(scenarios.ToArray(), _ItemClick);
			var recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_scenario);
			recyclerView.SetAdapter(m_adapter);
			recyclerView.SetLayoutManager(new LinearLayoutManager(this));
		}

		/// <summary>
		/// The first argument is the scenario name taken from the holder, and the flag is the
		/// scenario's UserDefined value.
		/// </summary>
		void _ItemClick(string scenarioId, bool isRemoveable)
		{
			ScenarioPreviewActivity.StartMe(this, m_progId, scenarioId, isRemoveable);
		}

		public static void StarMe(Context context, eProgId progId)
		{
			var intent = new Intent(context, typeof(ScenarioListActivity));
			intent.AddFlags(ActivityFlags.ClearTop);  // Clear the activities above an existing instance of this activity
			intent.AddFlags(ActivityFlags.SingleTop); // Reuse the existing instance when it is on top

			intent.PutExtra(IntentKey.ProgId, (int) progId);

			context.StartActivity(intent);
		}


		protected override void OnStart()
		{
			base.OnStart();

			// OnStart also runs when the user returns from the preview, so scenarios added or
			// removed there show up without recreating the activity.
			var scenarios = Database.Value.Scenarios.StandardAndUserDefined();
			m_adapter.SetDataSource(scenarios);
		}
	}
}
