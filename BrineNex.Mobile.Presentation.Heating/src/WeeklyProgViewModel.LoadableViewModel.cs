/*
 * Keeps the weekly time-program screen in step with the local database. When DB listening starts,
 * it decides whether the cached program and set points are stale and, if so, starts a silent
 * reload. Entity events are filtered down to those that affect the shown program. Set-point and
 * pilot events are grouped by m_dbEventSuppressor into one refresh, which only runs in
 * comfort/reduced mode. Timebar, scenario and listening-start events are grouped by
 * m_matchScenarioSuppressor into one scenario-name lookup. _Refresh raises m_refreshing around the
 * BSB or Galevo refresh, so the timebar writes it makes are not taken as user edits.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

#endregion

namespace BrineNex.Mobile.Presentation.Heating
{
	public partial class WeeklyProgViewModel
	{
		// ReSharper disable once MemberCanBePrivate.Global
		// ReSharper disable once VirtualMemberNeverOverridden.Global
		public override void StartListeningDbEvents()
		{
			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			base.StartListeningDbEvents();

			// Scheduled before the early returns below, so the scenario name is recomputed each
			// time listening resumes, even when no reload follows.
			m_matchScenarioSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);

			// Skip the expiry check while a load is already in progress.
			if (IsLoading)
			{
				return;
			}

			// Scenario previews never reload from the gateway; the Reload command is disabled for
			// them as well.
			if (m_isScenarioPreview)
			{
				return;
			}

			// Unsaved user edits are kept: _Reload clears IsDirty, which would let the refresh
			// that follows the reload replace the user's timebars.
			if (IsDirty)
			{
				return;
			}

			var gatewayId = AppState.Value.CurrentGatewayId;
			// The time program's own cache age is the starting point for the expiry decision.
			var timeProgEntity = Database.Value.TimeProgs.TryGet(gatewayId, ProgId);

			var isExpired = CacheExpirationPolicy.Slow.IsExpired(timeProgEntity);

			// Plants.Get, unlike TryGet, expects a plant row for the current gateway; its IsBsb
			// flag selects the data source.
			var plant = Database.Value.Plants.Get(gatewayId);
			// For BSB plants, the expiry of the plant or zone data record replaces the
			// time-program result instead of being OR-ed with it.
			if (plant.IsBsb)
			{
				if (ProgId == eProgId.Dhw)
				{
					// The BSB DHW program takes its temperatures from the plant-level record.
					var entity = Database.Value.BsbPlantData.TryGet(gatewayId);
					isExpired = CacheExpirationPolicy.Slow.IsExpired(entity);
				}
				else
				{
					// BSB heating and cooling programs take theirs from the zone record of m_zone.
					var entity = Database.Value.BsbZoneData.TryGet(gatewayId, m_zone);
					isExpired = CacheExpirationPolicy.Slow.IsExpired(entity);
				}
			}
			else
			{
				// Non-BSB plants keep set points as individual data items. The items the shown
				// program depends on are collected here, and their expiry is OR-ed into the
				// result.
				var itemIds = new System.Collections.Generic.List<eDataItemId>();

				if (ProgId == eProgId.Dhw)
				{
					// With SLP, the DHW set points and the pre-heating flag come from the SLP
					// items; otherwise they come from the DHW program set points. An unset HasSlp
					// counts as its default.
					var hasSlp = Database.Value.PlantFeatures.Get(gatewayId).HasSlp.ValueOrDefault();
					if (hasSlp)
					{
						itemIds.Add(eDataItemId.Setting_SLP_DhwComfortSetPointTemperature);
						itemIds.Add(eDataItemId.Setting_SLP_DhwEconomySetPointTemperature);
						itemIds.Add(eDataItemId.Setting_SLP_PreHeatingIsActive);
					}
					else
					{
						itemIds.Add(eDataItemId.Setting_DhwProgComfortSetPointTemperature);
						itemIds.Add(eDataItemId.Setting_DhwProgEconomySetPointTemperature);
					}
					// The zone selector returns no zones, so for DHW the check is given no zones.
					isExpired |= DataItemService.Value.AnyItemExpired(
							gatewayId,
							itemIds,
							zones => EmptyList<Zone>.Instance,
							CacheExpirationPolicy.Slow);
				}
				else
				{
					// Features are read for the current gateway, the same one gatewayId holds.
					var features = Database.Value.PlantFeatures.TryGet(AppState.Value.CurrentGatewayId);

					// @formatter:off
					if (features.HasDistinctHeatCoolSetpoints)
					{
						// With distinct heat/cool set points, a cooling program depends on the
						// cool pair and a heating program on the CH pair.
						if (ProgIdHelper.IsCoolingProg(ProgId))
						{
							itemIds.Add(eDataItemId.Setting_CoolComfortSetPointTemperature);
							itemIds.Add(eDataItemId.Setting_CoolEconomySetPointTemperature);
						}
						else
						{
							itemIds.Add(eDataItemId.Setting_ChComfortSetPointTemperature);
							itemIds.Add(eDataItemId.Setting_ChEconomySetPointTemperature);
						}
					}
					else
					{
						// Without distinct set points, both kinds share the CH comfort item. Only
						// heating programs add the economy item, which matches _HasReducedTemp
						// reporting no reduced temperature for cooling in this case.
						itemIds.Add(eDataItemId.Setting_ChComfortSetPointTemperature);
						if (!ProgIdHelper.IsCoolingProg(ProgId))
						{
							itemIds.Add(eDataItemId.Setting_ChEconomySetPointTemperature);
						}
					}
					// @formatter:on

					isExpired |= DataItemService.Value.AnyItemExpired(
							gatewayId,
							itemIds,
							zones => zones.Where(x => x.ZoneNumber == m_zone),
							CacheExpirationPolicy.Slow);
				}
			}

			// IsLoading mirrors the decision, so the loading UI shows only while the silent reload
			// runs; _Reload clears it when the operation finishes.
			IsLoading.Value = isExpired;

			if (isExpired)
			{
				// silent reload
				Reload.Execute();
			}
		}

		// ReSharper disable once MemberCanBePrivate.Global
		// ReSharper disable once VirtualMemberNeverOverridden.Global
		public override void Refresh()
		{
			// The program is read for the current ProgId; _SwitchToHeating and _SwitchToCooling
			// change ProgId just before calling here. m_plant is cleared when no gateway id is
			// set, and PlantLocalTime and MeasurementSystem fall back then.
			var gatewayId = AppState.Value.TakeSnapshot(m_zone).CurrentGatewayId;
			var timeProg = Database.Value.TimeProgs.GetOrDefault(gatewayId, ProgId);

			// @formatter:off
			m_plant = gatewayId.IsNullOrBlank()
				? null
				: Database.Value.Plants.TryGet(gatewayId);
			// @formatter:on

			_Refresh(timeProg, eRefreshReason.Other);
		}

		// ReSharper disable once MemberCanBePrivate.Global
		// ReSharper disable once VirtualMemberNeverOverridden.Global
		[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
		protected override void _OnEntityAddedOrUpdated(Object sender, UtilsLite.EventArgs<IEntity> e)
		{
			// Only events for the currently selected gateway are acted on.
			var currentGatewayId = AppState.Value.CurrentGatewayId;

			if (e.Value is TimeProg timeProg)
			{
				// if we are showing the current time-prog and it has changed,
				// we must refresh the view

				if (timeProg.GatewayId == currentGatewayId)
				{
					// A change to the shown program refreshes at once, with no grouping. _Refresh
					// itself keeps user edits while IsDirty is set.
					if (timeProg.ProgId == ProgId)
					{
						_Refresh(timeProg, eRefreshReason.TimeProgChanged);
					}
				}
			}
			else if (e.Value is DataItem dataItem && dataItem.GatewayId == currentGatewayId)
			{
				// Set-point item events are grouped through m_dbEventSuppressor, since one
				// operation may write several items; the grouped handler then refreshes once.
				if (ProgId == eProgId.Dhw)
				{
					var hasSlp = Database.Value.PlantFeatures.Get(currentGatewayId).HasSlp.ValueOrDefault();
					if (hasSlp)
					{
						if (
							dataItem.ItemId == eDataItemId.Setting_SLP_PreHeatingIsActive
							|| dataItem.ItemId == eDataItemId.Setting_SLP_DhwComfortSetPointTemperature
							|| dataItem.ItemId == eDataItemId.Setting_SLP_DhwEconomySetPointTemperature
						)
						{
							// Either SLP DHW set point changing, or the pre-heating flag changing,
							// calls for a refresh.
							m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
						}
					}
					else
					{
						// comfort/reduced temperatures may change
						if (dataItem.ItemId == eDataItemId.Setting_DhwProgComfortSetPointTemperature
							|| dataItem.ItemId == eDataItemId.Setting_DhwProgEconomySetPointTemperature
						)
						{
							m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
						}
					}
				}
				else if (ProgIdHelper.Zone(ProgId).ValueOrDefault() == dataItem.Zone)
				{
					// comfort/reduced temperatures may change
					if (
						dataItem.ItemId == eDataItemId.Setting_ChComfortSetPointTemperature
						|| dataItem.ItemId == eDataItemId.Setting_ChEconomySetPointTemperature
						|| dataItem.ItemId == eDataItemId.Setting_CoolComfortSetPointTemperature
						|| dataItem.ItemId == eDataItemId.Setting_CoolEconomySetPointTemperature
					)
					{
						m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
					}
				}

				// Pilot wire state is tracked for this view's zone whatever the program kind; a
				// value of 1 means on.
				if (dataItem.ItemId == eDataItemId.Param_PilotWireState && dataItem.Zone == m_zone)
				{
					// PilotOn is updated immediately so the toggle reflects the stored value, and
					// the grouped refresh follows.
					PilotOn.Value = dataItem.Value == 1;

					// pilot changes may toggle the dirty status
					m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
				}
			}
			else if (e.Value is Scenario scenario)
			{
				// A saved or updated scenario may change which scenario the plan matches, so
				// matching runs again.
				m_matchScenarioSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Runs once after a burst of set-point events has settled. It reads the stored program,
		/// and refreshes only in comfort/reduced mode. The ComfortOrReducedTempChanged reason lets
		/// the refresh run even while IsDirty is set, and keeps the existing slices.
		/// </summary>
		private void _Handle_DbEventSuppressor_Survived(Object sender, SurvivedEventArgs<Null, EventArgs> e)
		{
			var gatewayId = AppState.Value.CurrentGatewayId;
			var timeProg = Database.Value.TimeProgs.GetOrDefault(gatewayId, ProgId);

			// @formatter:off
			if (timeProg.WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
			{
				_Refresh(timeProg, eRefreshReason.ComfortOrReducedTempChanged);
			}
			// @formatter:on
		}

		/// <summary>
		/// Check if the current programmation match one of the scenarios
		/// </summary>
		private void _Handle_MatchScenarioSuppressor_Survived(Object sender, SurvivedEventArgs<Null, EventArgs> e)
		{
			// Previews display a scenario's own plan, so no name lookup is done.
			if (m_isScenarioPreview)
			{
				return;
			}

			// TimeProg() applies the current timebars onto the program read from the DB, so
			// matching uses what the user sees, unsaved edits included.
			var timeProg = TimeProg();
			// Only the first scenario returned by Matching is used.
			var scenario = Database.Value.Scenarios.Matching(timeProg.WeeklyPlan, timeProg.MeasurementSystem).FirstOrDefault();
			if (scenario != null)
			{
				// User-defined names are shown as entered. Built-in scenarios carry internal keys
				// that are mapped to provider text, and any other key falls back to the raw name.
				if (scenario.UserDefined)
				{
					// User defined
					ScenarioName.Value = scenario.Name;
				}
				else
				{
					// Internal
					if (scenario.Name == "__AlwaysOn__")
					{
						ScenarioName.Value = TextProvider.Value.AlwaysOnScenario;
					}
					else if (scenario.Name == "__Family__")
					{
						ScenarioName.Value = TextProvider.Value.FamilyScenario;
					}
					else if (scenario.Name == "__Midday__")
					{
						ScenarioName.Value = TextProvider.Value.MiddayScenario;
					}
					else if (scenario.Name == "__NoLunch__")
					{
						ScenarioName.Value = TextProvider.Value.NoLunchScenario;
					}
					else
					{
						ScenarioName.Value = scenario.Name;
					}
				}
			}
			else
			{
				// No match gives a blank name, which in turn enables CanSaveScenario.
				ScenarioName.Value = String.Empty;
			}
		}

		/// <summary>
		/// Fires for every timebar write. Writes made during _Refresh are not user edits, so
		/// m_refreshing keeps IsDirty untouched then.
		/// </summary>
		private void _Handle_Timebar_Changed(Object sender, EventArgs e)
		{
			if (!m_refreshing)
			{
				IsDirty.Value = true;
			}

			// Previews skip matching, mirroring the guard in the matching handler.
			if (!m_isScenarioPreview)
			{
				// only the daily plan curves are taken into account to check if they
				// match one of the pre-defined programs 
				m_matchScenarioSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
			}
		}

		// @formatter:off
		private void _Refresh(TimeProg timeProg, eRefreshReason reason)
		// @formatter:on
		{
			// By the time we refresh this data, IsDirty will be false since
			// refresh is performed asynchronously only after reload has been performed.
			// To avoid flickering, we want to apply changes made by the user not to 
			// get undone by refresh process - at least until timeprog did not change

			IsComfortOrReducedMode.Value = timeProg.WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced;

			// DisposableAction sets the flag on entry and clears it when the using block is left,
			// also if a refresh throws.
			using (DisposableAction.Create(() => m_refreshing = true, () => m_refreshing = false))
			{
				// Plant type decides the source: BSB plants use BsbPlantData and BsbZoneData,
				// others use PlantData, ZoneData and data items.
				var plant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);

				if (plant.IsBsb)
				{
					_RefreshBsb(timeProg, reason);
				}
				else
				{
					_RefreshGalevo(plant, timeProg, reason);
				}
			}
		}

		// @formatter:off
		private void _RefreshBsb(TimeProg timeProg, eRefreshReason reason)
		// @formatter:on
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191019174714")
				.IsNotNull(timeProg)
				.WithId("191019181148")
				.IsTrue(EnumUtils.IsValid(reason));

			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			if (IsDirty 
				&& reason != eRefreshReason.ComfortOrReducedTempChanged)
			{
				// in such case we only refresh the UI, invoked
				// when the user drags the horizontal comfort/setted numeric picker
				return;
			}

			// On BSB, temperature edits are always allowed, and the smart card and its settings
			// button are never shown.
			CanChangeTemperatures.Value = true;

			ShowSmartCard.Value = false;
			ShowSmartSettingsButton.Value = false;

			var gatewayId = timeProg.GatewayId;
			var plantData = Database.Value.BsbPlantData.Get(gatewayId);
			BsbZoneData zdata = null;

			// @formatter:off
			if (ProgId == eProgId.Dhw)
			{
				IsCooling.Value = false;
				// Only the DHW program takes its read-only state from the plant record; zone
				// programs are always editable here.
				IsReadOnly.Value = plantData.IsDhwProgReadOnly;

				// notice: bsb does not have reduced temp, unless it is dhw time prog.

				HasReducedTemp = true;
				// DHW has no heating/cooling counterpart to switch to.
				CanSwitchTimeProg.Value = false;
			}
			else
			{
				IsReadOnly.Value = false;

				// The zone record may be missing: then cooling is off, and CanSwitchTimeProg and
				// the temperatures keep their previous values.
				zdata = Database.Value.BsbZoneData.TryGet(gatewayId, m_zone);
				if (zdata != null)
				{
					CanSwitchTimeProg.Value = zdata.IsCoolingSupported();
					IsCooling.Value = ProgIdHelper.IsCoolingProg(ProgId);
				}
				else
				{
					IsCooling.Value = false;
				}
			}
			// @formatter:on

			var weeklyPlan = timeProg.WeeklyPlan;
			if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
			{
				// @formatter:off
				if (ProgId == eProgId.Dhw)
				{
					// DHW temperatures are taken as stored, with no range trimming.
					ComfortTemp.Value = Convert.ToDecimal(plantData.DhwComfortTemp.Value);
					ReducedTemp.Value = Convert.ToDecimal(plantData.DhwReducedTemp.Value);
				}
				else if (zdata != null)
				{
					NumericVariable tdata;

					// Zone temperatures are clamped into the app's CH range, for cooling programs
					// too.
					var range = AppSettings.Value.ChTempRange;

					if (ProgIdHelper.IsCoolingProg(ProgId))
					{
						tdata = zdata.CoolReducedTemp;

						ComfortTemp.Value = _EventuallyTrimValue(
							Convert.ToDecimal(zdata.CoolComfortTemp.Value),
							range);
						ReducedTemp.Value = _EventuallyTrimValue(
							Convert.ToDecimal(tdata.Value),
							range);
					}
					else
					{
						tdata = zdata.ChReducedTemp;

						ComfortTemp.Value = _EventuallyTrimValue(
							Convert.ToDecimal(zdata.ChComfortTemp.Value),
							range);
						ReducedTemp.Value = _EventuallyTrimValue(
							Convert.ToDecimal(tdata.Value),
							range);
					}
					// HasReducedTemp follows whether the reduced-temperature variable of the
					// selected kind is defined.
					HasReducedTemp = tdata.IsDefined();
				}

				// Each day's bar is rebuilt from the stored plan. The exception is when only
				// temperatures changed: then the current, possibly user-edited, slices keep their
				// times and just take the new values.
				foreach (var kv in m_barMap)
				{
					var dayOfWeek = kv.Key;
					var dailyPlan = weeklyPlan[dayOfWeek];
					var observable = kv.Value;
					if (reason == eRefreshReason.ComfortOrReducedTempChanged)
					{
						// keep slices, update temperatures only
						observable.Value = observable.Value.ChangeTemperature(ComfortTemp.Value, ReducedTemp.Value);
					}
					else
					{
						observable.Value = TimebarConverter.FromDailyPlan(dailyPlan, ComfortTemp.Value, ReducedTemp.Value);
					}
				}
			}
			else
			{
				// Other modes convert each plan using the measurement system instead of the two
				// set points.
				foreach (var kv in m_barMap)
				{
					var dayOfWeek = kv.Key;
					var dailyPlan = weeklyPlan[dayOfWeek];
					var observable = kv.Value;
					observable.Value = TimebarConverter.FromDailyPlan(dailyPlan, timeProg.MeasurementSystem);
				}
			}
		}

		// @formatter:off
		protected virtual void _RefreshGalevo(Plant plant, TimeProg timeProg, eRefreshReason reason)
		// @formatter:on
		{
			// --------------------------------------------------------------------------------
			// precondition(s)
			// --------------------------------------------------------------------------------
			Check.That<PreCondition>()
				.WithId("191019174714")
				.IsNotNull(timeProg)
				.WithId("191019181148")
				.IsTrue(EnumUtils.IsValid(reason));

			// --------------------------------------------------------------------------------
			// postcondition(s)
			// --------------------------------------------------------------------------------

			// --------------------------------------------------------------------------------
			// code
			// --------------------------------------------------------------------------------
			if (IsDirty 
				&& reason != eRefreshReason.ComfortOrReducedTempChanged)
			{
				// in such case we only refresh the UI, invoked
				// when the user drags the horizontal comfort/setted numeric picker
				return;
			}

			var gatewayId = timeProg.GatewayId;
			var plantData = Database.Value.PlantData.Get(gatewayId);
			// Plant data is read for the program's gateway, and features for the current gateway.
			var features = Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId);

			// @formatter:off
			HasReducedTemp = _HasReducedTemp(features);

			if (ProgId != eProgId.Dhw)
			{
				// Zone mode, pilot and smart-card state are only set for zone programs whose zone
				// record exists; otherwise they keep their earlier values.
				var zoneData = Database.Value.ZoneData.TryGet(gatewayId, m_zone);
				if (zoneData != null)
				{
					ZoneMode.Value = zoneData.Mode.Value;

					// holidays are not supported in the virtual zone
					if (!features.HasVirtualZones)
					{
						// isHoliday is true when the plant mode is not Holiday and HolidayUntil
						// falls on or after the plant-local date. When HolidayUntil is unset, the
						// converter's reference time is used in its place.
						var currentTime = plant.LocalTime(Clock.Value);
						var isHoliday = plantData.PlantMode.Value != ePlantMode.Holiday
							&& (plantData.HolidayUntil.ValueOrDefault(DateTimeConverter.Default.TimeReference) >= currentTime.Date);

						// Start from the zone's pilot flag. A stored pilot-wire item overrides it,
						// and counts as on only while the zone is in TimeProg mode.
						PilotOn.Value = zoneData.PilotActive;
						var pilotDataItem = Database.Value.DataItems.TryGet(gatewayId, m_zone, eDataItemId.Param_PilotWireState);
						if (pilotDataItem != null)
						{
							PilotOn.Value = pilotDataItem.ValueAsBoolean() && zoneData.Mode.Value == eZoneMode.TimeProg;
						}

						// The card and its settings button are always shown or hidden together.
						var showSmartCard = _ShowSmartCard(plantData.PlantMode.Value, zoneData.Mode.Value, isHoliday);
						ShowSmartCard.Value = showSmartCard;
						ShowSmartSettingsButton.Value = showSmartCard;
					}
				}
			}

			if (ProgId == eProgId.Dhw)
			{
				CanSwitchTimeProg.Value = false;
				IsCooling.Value = false;
			}
			else
			{
				// Switching is offered when the plant mode supports cooling; PlantData is read
				// again for this.
				CanSwitchTimeProg.Value = Database.Value.PlantData.Get(gatewayId).PlantMode.IsCoolingSupported();
				IsCooling.Value = ProgIdHelper.IsCoolingProg(ProgId);
			}
			var weeklyPlan = timeProg.WeeklyPlan;

			// With virtual zones, editing depends on which data item drives the zone knob. Only
			// the two virtual thermostat set points allow it, and TempRange mode never does.
			if (features.HasVirtualZones 
				&& ProgId != eProgId.Dhw)
			{
				var dataItemId = VirtualZonesHelper.Value.KnobDataItem(AppState.Value.CurrentGatewayId, m_zone);
				CanChangeTemperatures.Value = dataItemId == eDataItemId.Param_EP3_ZoneVirtualThermostat1SetPoint
					|| dataItemId == eDataItemId.Param_EP3_ZoneVirtualThermostat2SetPoint;

				if (weeklyPlan.Mode == eTimeProgMode.TempRange)
				{
					CanChangeTemperatures.Value = false;
				}
			}
			else
			{
				// Otherwise, only comfort/reduced programs have editable temperatures.
				CanChangeTemperatures.Value = weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced;
			}

			// Buffer programs are always editable, overriding the checks above.
			if (ProgIdHelper.IsBufferProg(ProgId))
			{
				CanChangeTemperatures.Value = true;
			}

			if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
			{
				// @formatter:off
				if (ProgId == eProgId.Dhw)
				{
					if (features.HasSlp.ValueOrDefault())
					{
						// SLP values are plant-level items, looked up with zone 0. Each missing
						// item leaves the previous value in place.
						var preheatDataItem = Database.Value.DataItems.TryGet(timeProg.GatewayId, 0, eDataItemId.Setting_SLP_PreHeatingIsActive);
						var comfortSlpTemp = Database.Value.DataItems.TryGet(timeProg.GatewayId, 0, eDataItemId.Setting_SLP_DhwComfortSetPointTemperature);
						var reducedSlpTemp = Database.Value.DataItems.TryGet(timeProg.GatewayId, 0, eDataItemId.Setting_SLP_DhwEconomySetPointTemperature);

						IsSlp.Value = true;
						// Showing the pre-heating flag also enables the TogglePreHeating command,
						// which depends on IsVisible.
						if (preheatDataItem != null)
						{
							((ObservableProperty<Boolean>)IsPreHeating).Value = preheatDataItem.ValueAsBoolean();
							IsPreHeating.IsVisible.Value = true;
						}
						if (comfortSlpTemp != null)
						{
							ComfortTemp.Value = comfortSlpTemp.Value;
						}
						if (reducedSlpTemp != null)
						{
							ReducedTemp.Value = reducedSlpTemp.Value;
						}
					}
					else
					{
						// Without SLP, the DHW pair comes from the plant record.
						ComfortTemp.Value = Convert.ToDecimal(plantData.DhwTimeProgComfortTemp.Value);
						ReducedTemp.Value = Convert.ToDecimal(plantData.DhwTimeProgEconomyTemp.Value);
					}
				}
				else if (features.HasDistinctHeatCoolSetpoints && ProgIdHelper.IsCoolingProg(ProgId))
				{
					// Cooling with distinct set points reads the zone's cool items, falling back
					// to 0 when an item is absent.
					var plantOnlyComfort = Database.Value.DataItems.TryGet(gatewayId, m_zone, eDataItemId.Setting_CoolComfortSetPointTemperature);
					ComfortTemp.Value = (plantOnlyComfort != null) ? plantOnlyComfort.Value : 0.0M;
					var plantOnlyReduced = Database.Value.DataItems.TryGet(gatewayId, m_zone, eDataItemId.Setting_CoolEconomySetPointTemperature);
					ReducedTemp.Value = (plantOnlyReduced != null) ? plantOnlyReduced.Value : 0.0M;
				}
				else
				{
					// All other cases, including cooling without distinct set points, use the zone
					// record's comfort and economy values.
					var zoneData = Database.Value.ZoneData.Get(gatewayId, m_zone);
					ComfortTemp.Value = Convert.ToDecimal(zoneData.ComfortTemp.Value);
					ReducedTemp.Value = Convert.ToDecimal(zoneData.EconomyTemp.Value);
				}
				// @formatter:on

				foreach (var kv in m_barMap)
				{
					var dayOfWeek = kv.Key;
					var dailyPlan = weeklyPlan[dayOfWeek];
					var observable = kv.Value;
					if (reason == eRefreshReason.ComfortOrReducedTempChanged)
					{
						// keep slices, update temperatures only
						observable.Value = observable.Value.ChangeTemperature(ComfortTemp.Value, ReducedTemp.Value);
					}
					else
					{
						observable.Value = TimebarConverter.FromDailyPlan(dailyPlan, ComfortTemp.Value, ReducedTemp.Value);
					}
				}
			}
			else
			{
				foreach (var kv in m_barMap)
				{
					var dayOfWeek = kv.Key;
					var dailyPlan = weeklyPlan[dayOfWeek];
					var observable = kv.Value;
					observable.Value = TimebarConverter.FromDailyPlan(dailyPlan, timeProg.MeasurementSystem);
				}
			}
		}

		/// <summary>
		/// The card needs pilot support for this view, a heating program, a plant mode that is
		/// neither Holiday nor Off, a zone not Off, and isHoliday false. Any cooling program
		/// therefore gives false.
		/// </summary>
		private Boolean _ShowSmartCard(
			ePlantMode plantMode,
			eZoneMode zoneMode,
			Boolean isHoliday)
		{
			Boolean showSmartCard =
				plantMode != ePlantMode.Holiday
				&& plantMode != ePlantMode.Off
				&& !ProgId.IsCoolingProg()
				&& zoneMode != eZoneMode.Off
				&& !isHoliday;

			return m_isPilotSupported && showSmartCard;
		}

		/// <summary>
		/// Heating always has a reduced temperature; cooling has one only when heat and cool set
		/// points are distinct.
		/// </summary>
		private Boolean _HasReducedTemp(PlantFeatures features)
		{
			return !ProgId.IsCoolingProg() || features.HasDistinctHeatCoolSetpoints;
		}
		
		/// <summary>
		/// Clamps a value outside the range to a bound. Example with range 15–25: 28 gives 25, 10
		/// gives 15, and 20 is returned unchanged.
		/// </summary>
		private Decimal _EventuallyTrimValue(Decimal comfort, Range<Double> r)
		{
			var range = r.ToDecimal();
			// @formatter:off
			if (range.Contains(comfort))
			{
				return comfort;
			}
			return
				comfort > range.UpperBound
				? range.UpperBound
				: range.LowerBound;
			// @formatter:on
		}
	}
}
