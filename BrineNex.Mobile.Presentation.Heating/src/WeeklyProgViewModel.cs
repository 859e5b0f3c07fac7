/*
 * View model for one weekly time program (heating, cooling or hot water). It holds seven
 * observable Timebars, one per weekday, plus the temperatures and flags the screen binds to. The
 * constructor wires commands and computed properties and subscribes to every day bar, so user
 * edits set IsDirty. Save turns the bars back into a TimeProg through TimeProg() and queues the
 * set operation for the plant type, while Reload queues a forced fetch. Apply and _ApplyScenario
 * write a day or a whole plan into the stored program and convert it back into bars. SaveState and
 * LoadState copy the screen state to and from a DataContract object.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using BrineNex.Common.TimeProg;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.JsModels;
using BrineNex.Mobile.Presentation.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

#endregion

namespace BrineNex.Mobile.Presentation.Heating
{
	public partial class WeeklyProgViewModel : VwModelBase, ILoadableViewModel
	{
		#region Fields

		/// <summary>
		/// Previews show a scenario's plan without reloading, switching programs or saving
		/// scenarios.
		/// </summary>
		private readonly bool m_isScenarioPreview;

		/// <summary>
		/// Keyed by weekday and built by _DayMap from the Monday..Sunday properties, so both name
		/// the same ObservableProperty instances.
		/// </summary>
		[NotNull]
		[ItemNotNull]
		protected readonly Dictionary<DayOfWeek, ObservableProperty<Timebar>> m_barMap;

		/// <summary>
		/// Zone of the program, or the default value when ProgIdHelper gives none; set once in the
		/// constructor.
		/// </summary>
		protected readonly Int32 m_zone;

		/// <summary>
		/// Groups bursts of set-point and pilot DB events into one refresh.
		/// </summary>
		[NotNull]
		private readonly UtilsLite.RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor =
			new UtilsLite.RepeatedEventSuppressor<Null, EventArgs>(300);

		/// <summary>
		/// Groups bursts of timebar, scenario and listening-start events into one scenario-name
		/// lookup.
		/// </summary>
		[NotNull]
		private readonly UtilsLite.RepeatedEventSuppressor<Null, EventArgs> m_matchScenarioSuppressor =
			new UtilsLite.RepeatedEventSuppressor<Null, EventArgs>(300);

		[NotNull]
		[Canonical]
		private readonly JsModelHelper m_jsHelper;

		/// <summary>
		/// True only inside _Refresh; it stops the timebar change handler from setting IsDirty.
		/// </summary>
		private Boolean m_refreshing;

		/// <summary>
		/// Set only in the constructor, and true only for zone 1 of non-preview zone programs on
		/// plants with pilot support and no virtual zones.
		/// </summary>
		protected readonly Boolean m_isPilotSupported;

		/// <summary>
		/// Set by Refresh, and null when the gateway id is blank; PlantLocalTime and
		/// MeasurementSystem handle null.
		/// </summary>
		[NotNull]
		[Canonical]
		private Plant m_plant;

		public readonly Injectable<IWeeklyProgTextProvider> TextProvider = new Injectable<IWeeklyProgTextProvider>();

		/// <summary>
		/// AppState.Value is already read in the constructor, so it must resolve when the view
		/// model is created.
		/// </summary>
		public readonly Injectable<AppState> AppState = new Injectable<AppState>();

		public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();

		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

		public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

		#endregion

		#region Constructors

		/// <summary>
		/// Order matters: ProgId is set before m_zone is derived from it, and m_barMap is built
		/// before the day bars are subscribed at the end.
		/// </summary>
		internal WeeklyProgViewModel(eProgId progId, Boolean isScenarioPreview = false)
			: base(false)
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191019164334")
				.IsTrue(EnumUtils.IsValid<eProgId>(progId));

			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			ProgId = progId;

			// Pre-heating stays hidden until an SLP DHW refresh shows it, which also keeps
			// TogglePreHeating disabled until then.
			IsPreHeating.IsVisible.Value = false;
			IsComfortOrReducedMode.Value = true;

			var gatewayId = AppState.Value.CurrentGatewayId;

			m_jsHelper = new JsModelHelper(this);

			m_isScenarioPreview = isScenarioPreview;

			m_barMap = _DayMap();

			m_zone = ProgIdHelper.Zone(ProgId).ValueOrDefault();

			// Pilot support is only looked at for non-preview zone programs; in every other case
			// it stays false.
			if (!isScenarioPreview && progId != eProgId.Dhw)
            {
                var features = Database.Value.PlantFeatures.Get(gatewayId);

                if (features.IsPilotSupported && !features.HasVirtualZones)
                {
                    m_isPilotSupported = (m_zone == 1);
                }
            }

			// monitors for changes (on the DB) on data items related to the current time program, yet we
			// postpone the evaluations for a short while, because each single opration may affect 
			// any data items more than once
			m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

			// monitors for changes (from the UI) on scenario properties, yet we
			// postpone the evaluations for a short while, because each single changes
			// triggers a few events
			m_matchScenarioSuppressor.Survived += _Handle_MatchScenarioSuppressor_Survived;

			// A name can be saved only while the plan matches no scenario, that is while
			// ScenarioName is blank.
			this
				.Compute(x => x.CanSaveScenario)
				.DependsOn(x => x.ScenarioName)
				.Apply(x => x.ScenarioName.IsNullOrBlank())
				.Evaluate();

			// Pilot controls are offered only for heating programs on supported zones; this is
			// re-evaluated whenever IsCooling changes.
			this
				.Compute(x => x.IsPilotSupported)
				.DependsOn(x => x.IsCooling)
				.Apply(x => m_isPilotSupported && !x.IsCooling)
				.Evaluate();

			// @formatter:off
			this.Command(x => x.Reload)
				.Enabled(x => !m_isScenarioPreview)
				.Execute(_Reload);

			this.Command(x => x.TogglePreHeating)
				.DependsOn(x => x.IsPreHeating.IsVisible)
				.Enabled(x => x.IsPreHeating.IsVisible)
				.Execute(_TogglePreHeating);

			// Save is enabled only while there are unsaved edits.
			this.Command(x => x.Save)
				.DependsOn(x => x.IsDirty)
				.Enabled(x => x.IsDirty)
				.Execute(_Save);

			this.Command(x => x.ApplyScenario)
				.AlwaysEnabled()
				.Execute(_ApplyScenario);

			// Both switch commands also need CanSwitchTimeProg, which the refresh methods set.
			this.Command(x => x.SwitchToCooling)
				.DependsOn(x => x.CanSwitchTimeProg)
				.Enabled(x => (Boolean)x.CanSwitchTimeProg && !m_isScenarioPreview)
				.Execute(_SwitchToCooling);

			this.Command(x => x.SwitchToHeating)
				.DependsOn(x => x.CanSwitchTimeProg)
				.Enabled(x => (Boolean)x.CanSwitchTimeProg && !m_isScenarioPreview)
				.Execute(_SwitchToHeating);

			this.Command(x => x.SaveAsScenario)
				.DependsOn(x => x.CanSaveScenario)
				.Enabled(x => (Boolean)x.CanSaveScenario && !m_isScenarioPreview)
				.Execute(_SaveAsScenario);

			this.Command(x => x.TogglePilot)
				.DependsOn(x => x.IsPilotSupported)
				.Enabled(x => (Boolean)x.IsPilotSupported)
				.Execute(_TogglePilot);
			// @formatter:on

			// monitors for changes (from the UI) on timebars, 
			// used to keep track of dirty flag and scenario name.
			//
			foreach (var observable in m_barMap.Values)
			{
				// Subscribed last, after all commands exist, because the handler may touch IsDirty
				// and the scenario suppressor.
				observable.Changed += _Handle_Timebar_Changed;
			}
		}

		#endregion

        public void SetCurrent()
        {
            // Publishes this instance through the static Current; nothing in this class clears it.
            Current = this;
        }

		#region Public Properties

		public static WeeklyProgViewModel Current { get; set; }

        [CheckNotNull]
		public JsModelHelper JsHelper => m_jsHelper;

		public eProgId ProgId { get; private set; }

        public Boolean HasReducedTemp { get; protected set; }

		public ObservableProperty<Boolean> IsReadOnly { get; protected set; }

		public ObservableProperty<Boolean> IsLoading { get; protected set; }

		public ObservableProperty<Timebar> Monday { get; protected set; }

		public ObservableProperty<Timebar> Tuesday { get; protected set; }

		public ObservableProperty<Timebar> Wednesday { get; protected set; }

		public ObservableProperty<Timebar> Thursday { get; protected set; }

		public ObservableProperty<Timebar> Friday { get; protected set; }

		public ObservableProperty<Timebar> Saturday { get; protected set; }

		public ObservableProperty<Timebar> Sunday { get; protected set; }

		public ObservableProperty<Boolean> IsDirty { get; protected set; }

		public ObservableProperty<Boolean> CanChangeTemperatures { get; protected set; }

		public ObservableProperty<Boolean> IsCooling { get; protected set; }

		public ObservableProperty<Boolean> CanSwitchTimeProg { get; protected set; }

		public ObservableProperty<Boolean> CanSaveScenario { get; protected set; }

		public ObservableProperty<String> ScenarioName { get; protected set; }

		public ObservableProperty<Decimal> ComfortTemp { get; protected set; }

		public ObservableProperty<Decimal> ReducedTemp { get; protected set; }

		public ObservableProperty<Boolean> IsPilotSupported { get; protected set; }

		public ObservableProperty<Boolean> PilotOn { get; protected set; }

		public ObservableProperty<eZoneMode> ZoneMode { get; protected set; }

		public ObservableProperty<Boolean> ShowSmartCard { get; protected set; }

		public ObservableProperty<Boolean> ShowSmartSettingsButton { get; protected set; }

		public ObservablePropertyEx<Boolean> IsPreHeating { get; protected set; }

		public ObservableProperty<Boolean> IsSlp { get; protected set; }

		public ObservableProperty<Boolean> IsComfortOrReducedMode { get; protected set; }

		public IMvvmCommand Reload { get; protected set; }

		public IMvvmCommand Save { get; protected set; }

		public IMvvmCommand<Scenario> ApplyScenario { get; protected set; }

		public IMvvmCommand SwitchToCooling { get; protected set; }

		public IMvvmCommand SwitchToHeating { get; protected set; }

		public IMvvmCommand<String> SaveAsScenario { get; protected set; }

		public IMvvmCommand TogglePilot { get; protected set; }

		public IMvvmCommand TogglePreHeating { get; protected set; }

        #endregion

        #region Public Methods and vOperators

        [CheckNotNull]
		public DateTime PlantLocalTime() => m_plant?.LocalTime(Clock.Value) ?? Clock.Value.UtcNow;

		/// <summary>
		/// Metric until a plant is known.
		/// </summary>
		public eMeasurementSystem MeasurementSystem() => m_plant?.MeasurementSystem ?? eMeasurementSystem.Metric;

		[CheckNotNull]
		[ItemNotNull]
		public IEnumerable<KeyValuePair<DayOfWeek, ObservableProperty<Timebar>>> TimeBars()
		{
			// Days come in DayOfWeekHelper's order, not in dictionary order.
			return DayOfWeekHelper.OrderedDaysOfWeeks().Select(x => new KeyValuePair<DayOfWeek, ObservableProperty<Timebar>>(x, m_barMap[x]));
		}

		[CheckNotNull]
		public ObservableProperty<Timebar> GetTimeBar(DayOfWeek dayOfWeek)
		{
			Check.That<PreCondition>()
				.WithId("191019164747")
				.IsTrue(EnumUtils.IsValid(dayOfWeek));
			// The precondition rejects values outside DayOfWeek before the dictionary lookup.
			return m_barMap[dayOfWeek];
		}

		/// <summary>
		/// The DataMember names are the serialized keys, so renaming one changes the stored form.
		/// </summary>
		[DataContract]
		public class SerializableState
		{
			#region Public Properties

			[DataMember(Name = "dirty")]
			public Boolean IsDirty { get; set; }

			[DataMember(Name = "cct")]
			public Boolean CanChangeTemperatures { get; set; }

			[DataMember(Name = "days")]
			public Dictionary<DayOfWeek, List<SerializableQuota>> Days { get; set; }

			[DataMember(Name = "saveScnr")]
			public Boolean CanSaveScenario { get; set; }

			[DataMember(Name = "scnrName")]
			public String ScenarioName { get; set; }

			[DataMember(Name = "isCool")]
			public Boolean IsCooling { get; set; }

			[DataMember(Name = "canSwitch")]
			public Boolean CanSwitchTimeProg { get; set; }

			[DataMember(Name = "comfort")]
			public Decimal ComfortTemp { get; set; }

			[DataMember(Name = "reduced")]
			public Decimal ReducedTemp { get; set; }

			[DataMember(Name = "pilotSupported")]
			public Boolean IsPilotSupported { get; set; }

			[DataMember(Name = "pilotOn")]
			public Boolean PilotOn { get; set; }

			[DataMember(Name = "showSmarthCard")]
			public Boolean ShowSmartCard { get; set; }

			[DataMember(Name = "showSmarthSettingsButton")]
			public Boolean ShowSmartSettingsButton { get; set; }

			#endregion
		}

		/// <summary>
		/// One slice of a timebar. TimeOfDay counts minutes from midnight, as ToQuota shows: 390
		/// becomes 06:30.
		/// </summary>
		[DataContract]
		public class SerializableQuota
		{
			#region Public Properties

			[DataMember(Name = "time")]
			public Int32 TimeOfDay { get; set; }

			[DataMember(Name = "perc")]
			public Decimal Percentage { get; set; }

			[DataMember(Name = "comf")]
			public Boolean IsComfort { get; set; }

			[DataMember(Name = "temp")]
			public Decimal Temperature { get; set; }

			#endregion

			#region Public Methods and vOperators

			[CheckNotNull]
			public Quota ToQuota() => new Quota(TimeSpan.FromMinutes(TimeOfDay), Percentage, IsComfort, Temperature);

			#endregion
		}

		public void SaveState([NotNull] SerializableState state)
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191020091257")
				.IsNotNull(state);
			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			state.IsDirty = IsDirty;
			state.CanChangeTemperatures = CanChangeTemperatures;
			state.CanSaveScenario = CanSaveScenario.Value;
			state.ScenarioName = ScenarioName.Value;
			state.IsCooling = IsCooling.Value;
			state.CanSwitchTimeProg = CanSwitchTimeProg.Value;
			state.ComfortTemp = ComfortTemp.Value;
			state.ReducedTemp = ReducedTemp.Value;
			// Every day in m_barMap gets an entry, and a null timebar is written as an empty list.
			state.Days = new Dictionary<DayOfWeek, List<SerializableQuota>>();
			state.PilotOn = PilotOn.Value;
			state.IsPilotSupported = IsPilotSupported;
			state.ShowSmartCard = ShowSmartCard;
			state.ShowSmartSettingsButton = ShowSmartSettingsButton;

			foreach (var kv in m_barMap)
			{
				var observable = kv.Value;
				var dayOfWeekAt = kv.Key;
				state.Days.Add(dayOfWeekAt, observable.Value.EmptyIfNull().Select(x => x.ToSerializableQuota()).ToList());
			}
		}

		public void LoadState([NotNull] SerializableState state)
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191020091305")
				.IsNotNull(state);
			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			if (state.Days.IsNullOrEmpty())
			{
				// Without day data nothing is restored, not even the flags.
				return;
			}

			foreach (var kv in m_barMap)
			{
				var observable = kv.Value;
				var dayOfWeek = kv.Key;
				// A non-empty map must hold all seven days; the dictionary indexer throws on a
				// missing key.
				var dayJsModel = state.Days[dayOfWeek];
				observable.Value = new Timebar(dayJsModel.EmptyIfNull().Select(i => i.ToQuota()));
			}

			CanChangeTemperatures.Value = state.CanChangeTemperatures;
			CanSaveScenario.Value = state.CanSaveScenario;
			ScenarioName.Value = state.ScenarioName;
			IsCooling.Value = state.IsCooling;
			CanSwitchTimeProg.Value = state.CanSwitchTimeProg;
			ComfortTemp.Value = state.ComfortTemp;
			ReducedTemp.Value = state.ReducedTemp;
			// Restored after the bars, so the true value that the bar writes set through
			// _Handle_Timebar_Changed is replaced by the saved one.
			IsDirty.Value = state.IsDirty;
			IsPilotSupported.Value = state.IsPilotSupported;
			PilotOn.Value = state.PilotOn;
			ShowSmartSettingsButton.Value = state.ShowSmartSettingsButton;
			ShowSmartCard.Value = state.ShowSmartCard;
		}

		/// <summary>
		/// Rebuilds one day from the slices passed in. Each slice runs from its own From time to
		/// the next slice's, and the last one runs to 24:00.
		/// </summary>
		public void Apply(
			[NotNull] DailyPlanJsModel data,
			[NotNull] System.Globalization.CultureInfo italianCulture)
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191023150115")
				.IsNotNull(data)
				.WithId("191023150903")
				.IsTrue(data.Slices.Any())
				.WithId("191023150118")
				.IsNotNull(italianCulture)
				.WithId("191023150122")
				.IsTrue(italianCulture.Name.StartsWith("it"));

			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			var dayOfWeek = (DayOfWeek)data.Id;

			// data.Id is cast to DayOfWeek, so it follows that enum's numbering, where Sunday is
			// 0.
			Check.That<Assertion>()
				.WithId("191023150146")
				.IsTrue(EnumUtils.IsValid(dayOfWeek));

			var observable = GetTimeBar(dayOfWeek);

			var gatewayId = AppState.Value.CurrentGatewayId;

			var timeProg = Database.Value.TimeProgs.GetOrDefault(gatewayId, ProgId);
			var weeklyPlan = timeProg.WeeklyPlan;

			var dailyPlan = weeklyPlan[dayOfWeek];
			// The stored day is cleared and refilled in place before it is converted to the bar.
			dailyPlan.Clear();

			var options = JsHelper.DailyPlanOptionsJsModel(timeProg);

			// Sentinel appended so the last real slice has an end; only its position is used, not
			// its temperature.
			var zeroSlice = new DailySliceJsModel
			{
				From = "24:00", 
				Temp = options.DefaultTemp,
			};

			var jsTemperatures = data.Slices.Concat(zeroSlice.Enumerate()).ToArray();

			// Example: slices 06:00 at 21 and 22:00 at 16 give 06:00–22:00 at 21 and 22:00–24:00
			// at 16. Time before the first slice gets no interval here.
			for (var i = 1; i < jsTemperatures.Length; i++)
			{
				var fromJsTemp = jsTemperatures[i - 1];
				var toJsTemp = jsTemperatures[i];

				var fromAsTimespan = fromJsTemp.From.FromShortTimeString();
				var toAsTimespan = TimeSpan.FromHours(24);

				// The sentinel is recognised by comparison, so its From text is never parsed.
				if (toJsTemp != zeroSlice)
				{
					toAsTimespan = toJsTemp.From.FromShortTimeString();
				}

				// Temperatures are stored as the weekly plan's temperature ids.
				var temperatureId = weeklyPlan.Convert.ToId(fromJsTemp.Temp);
				dailyPlan.Add(fromAsTimespan, toAsTimespan, temperatureId);
			}

			_Apply(dailyPlan, observable, timeProg);
		}

		[CheckNotNull]
		public TimeProg TimeProg()
		{
			// Applies every day bar onto the program read from the DB and returns it; Save,
			// scenario matching and SaveAsScenario rely on this.
			var timeProg = Database.Value.TimeProgs.GetOrDefault(AppState.Value.CurrentGatewayId, ProgId);

			foreach (var kv in m_barMap)
			{
				var dayOfWeek = kv.Key;
				TimebarConverter.ApplyTimebar(kv.Value.Value, timeProg, dayOfWeek);
			}

			return timeProg;
		}

		#endregion

		#region Protected Methods
		
		[CheckNotNull]
		private Dictionary<DayOfWeek, ObservableProperty<Timebar>> _DayMap()
		{
			var retval = new Dictionary<DayOfWeek, ObservableProperty<Timebar>>(7);

			void AddToMap(ObservableProperty<Timebar> observable)
			{
				// Each property's Name must parse as a DayOfWeek, and Dictionary.Add throws on a
				// duplicate day.
				retval.Add(EnumHelper<DayOfWeek>.Parse(observable.Name.Value), observable);
			}

			// @formatter:off
			AddToMap(Monday);
			AddToMap(Tuesday);
			AddToMap(Wednesday);
			AddToMap(Thursday);
			AddToMap(Friday);
			AddToMap(Saturday);
			AddToMap(Sunday);
			// @formatter:on

			return retval;
		}

		[SuppressMessage("ReSharper", "NotAccessedField.Local")]
		[SuppressMessage("ReSharper", "ValueParameterNotUsed")]
		[SuppressMessage("ReSharper", "UnusedParameter.Local")]
		private async void _Reload([NotNull] Object[] obj)
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191022105343")
				.IsTrue(!m_isScenarioPreview);

			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			var forceLoadingControlVisibility = !IsLoading;
			// forceLoadingControlVisibility is true when no silent load is under way. A manual
			// reload while Reload is still running is dropped.
			if (forceLoadingControlVisibility && Reload.Running)
			{
				// it happens when you swipe the screen when it is still loading
				return;
			}

			// temporary bind current snapshot to the current async operation
			var appState = AppState.Value.TakeSnapshot(m_zone);

			// The snapshot binds the operation to the current gateway and zone. IsDirty is cleared
			// so the refresh after the reload can replace the bars.
			IsDirty.Value = false;
			// Running is raised only for manual reloads; silent ones show IsLoading instead.
			Reload.Running.Value = !IsLoading;

			var operation = new ReloadTimeProgAsyncOperation(
				appState,
				ProgId,
				CacheExpirationPolicy.AlwaysExpired,
				forceLoadingControlVisibility);
			OperationQueue.Value.Enqueue(operation);

			// "wait until done"
			await _Await(operation);

			// Both flags are cleared once _Await returns.
			Reload.Running.Value = false;
			IsLoading.Value = false;
		}

		// ReSharper disable once VirtualMemberNeverOverridden.Global
		protected virtual void _Save([NotNull] Object[] obj)
		{
			var appState = AppState.Value.TakeSnapshot(m_zone);

			var plant = Database.Value.Plants.Get(appState.CurrentGatewayId);
			// TimeProg() pulls the edited bars into the program; the operation type then depends
			// on BSB, DHW or other.
			var timeProg = TimeProg();

			if (plant.IsBsb)
			{
				var op = new SetBsbTimeProgAsyncOperation(appState, timeProg);
				OperationQueue.Value.Enqueue(op);
			}
			else if (ProgId == eProgId.Dhw)
			{
				var op = new SetDhwTimeProgAsyncOperation(appState, timeProg);
				OperationQueue.Value.Enqueue(op);
			}
			else
			{
				var op = new SetTimeProgAsyncOperation(appState, timeProg);
				OperationQueue.Value.Enqueue(op);
			}

			// IsDirty is cleared as soon as the operation is queued, not when it completes.
			IsDirty.Value = false;
		}

		private void _ApplyScenario([NotNull] Scenario scenario)
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191020063634")
				.IsNotNull(scenario);

			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			var appState = AppState.Value.TakeSnapshot(m_zone);

			// The scenario is applied onto the stored program's plan, and each day is converted
			// back to a bar. These bar writes set IsDirty, since m_refreshing is false here.
			var timeProg = Database.Value.TimeProgs.GetOrDefault(appState.CurrentGatewayId, ProgId);
			var weeklyPlan = timeProg.WeeklyPlan;

			scenario.Apply(weeklyPlan, timeProg.MeasurementSystem);

			foreach (var kv in m_barMap)
			{
				var dayOfWeek = kv.Key;
				var observable = kv.Value;

				var dailyPlan = weeklyPlan[dayOfWeek];

				_Apply(dailyPlan, observable, timeProg);
			}
		}

		private void _Apply(
			[NotNull] DailyPlan dailyPlan,
			[NotNull] ObservableProperty<Timebar> observable,
			[NotNull] TimeProg timeProg)
		{
			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			if (timeProg.WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
			{
				var timebar = TimebarConverter.FromDailyPlan(dailyPlan, ComfortTemp.Value, ReducedTemp.Value);

				observable.Value = timebar;
			}
			else
			{
				var timebar = TimebarConverter.FromDailyPlan(dailyPlan, timeProg.MeasurementSystem);
				observable.Value = timebar;
			}
		}

		private void _SwitchToHeating([NotNull] [ItemCanBeNull] Object[] obj)
		{
			// @formatter:off
			if (ProgId.ToKind() == eTimeProgKind.Ch)
			{
				// Already heating, so nothing changes.
				return;
			}
			// @formatter:on

			if (IsDirty)
			{
				// Unsaved edits are queued before ProgId changes, because TimeProg() inside _Save
				// reads by the current ProgId.
				Save.Execute();
			}

			ProgId = ProgId.ToHeatingProg();

			// IsDirty is false at this point, so the refresh for the new program is not skipped.
			Refresh();
		}

		private void _SwitchToCooling([NotNull] [ItemCanBeNull] Object[] obj)
		{
			// @formatter:off
			if (ProgId.ToKind() == eTimeProgKind.Cool)
			{
				// Already cooling, so nothing changes.
				return;
			}
			// @formatter:on

			if (IsDirty)
			{
				// Same ordering as in _SwitchToHeating: edits are saved under the old ProgId.
				Save.Execute();
			}

			ProgId = ProgId.ToCoolingProg();

			Refresh();
		}

		private void _SaveAsScenario(String name)
		{
			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			if (name.IsNullOrBlank())
			{
				return;
			}

			// The plan includes unsaved edits because TimeProg() applies the bars.
			var weeklyPlan = TimeProg().WeeklyPlan;

			var scenario = new Scenario
			{
				Name = name,
				WeeklyPlan = weeklyPlan,
				Hash = weeklyPlan.ShallowHashCode(),
				UserDefined = true,
			};

			// If the database reports the addition through _OnEntityAddedOrUpdated, scenario
			// matching runs again.
			Database.Value.Scenarios.AddOrUpdate(scenario);
		}

		private void _TogglePilot([NotNull] [ItemCanBeNull] Object[] obj)
		{
			var appState = AppState.Value.TakeSnapshot(m_zone);
			// Requests the opposite of the current PilotOn; PilotOn itself changes only when the
			// pilot data item changes in the DB.
			var operation = new SetPilotAsyncOperation(appState, !PilotOn);
			OperationQueue.Value.Enqueue(operation);
		}

		private void _TogglePreHeating([NotNull] [ItemCanBeNull] Object[] obj)
		{
			var appState = AppState.Value.TakeSnapshot(m_zone);
			var db = Database.Value;
			// Get expects the plant-level (zone 0) pre-heating item to exist.
			var dataItem = db.DataItems.Get(appState.CurrentGatewayId, 0, eDataItemId.Setting_SLP_PreHeatingIsActive);

			// Writes 0 when pre-heating is on and 1 when it is off.
			var newItem = SetDataItem.New(dataItem, ((ObservableProperty<Boolean>)IsPreHeating).Value ? 0 : 1);

			OperationQueue.Value.Enqueue(new DelegateAsyncOperation<IResultInfo<Null>>(
				appState,
				"SlpTogglePreHeating", op => DataItemService.Value.SetItems(appState.AuthToken, appState.CurrentGatewayId, newItem.Enumerate(), System.Threading.CancellationToken.None),
				false, true, true, true),
				op =>
				{
					// @formatter:off
					if (op.Result.Success)
					{
						// On success, only the pending-edit flag of IsPreHeating is cleared; its
						// value is set by a later refresh.
						IsPreHeating.IsDirty.Value = false;
					}
					// @formatter:on
				});
		}
		#endregion
	}
}
