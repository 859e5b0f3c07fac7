/*
 * Backs a screen for editing the comfort and reduced temperatures of one time program on the
 * current gateway. The DHW program reads plant-level data, and any other program reads its zone's
 * data, heating or cooling. Refresh copies stored values into the observable properties, computed
 * properties derive each value's allowed range from the other value and the app's temperature
 * limits, and Save and Reload enqueue asynchronous operations. Matching database updates go to a
 * suppressor built with 500, and its Survived event calls Refresh, so a burst of updates triggers
 * fewer refreshes. While IsDirty is set, Refresh leaves the user's edits untouched.
 */
using System;
using System.Linq;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using SQLite.Repos;


namespace BrineNex.Mobile.Presentation.Heating
{
	public class BsbTimeProgChangeTempViewModel : VwModelBase, ILoadableViewModel
	{
		private readonly eProgId m_progId;
		private readonly int m_zone;

		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
		public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
		public readonly Injectable<AppState> AppState = new Injectable<AppState>();


		public ObservableProperty<bool> IsLoading { get; protected set; }
		public ObservableProperty<decimal> Comfort { get; protected set; }
		public ObservablePropertyEx<decimal> Reduced { get; protected set; }
		public ObservableProperty<Range<decimal> > ComfortRange { get; protected set; }
		public ObservableProperty<Range<decimal> > ReducedRange { get; protected set; }
		public ObservableProperty<Range<decimal> > WideRange { get; protected set; }
		public ObservableProperty<decimal> Step { get; protected set; }
		public ObservableProperty<bool> IsDirty { get; protected set; }
		public ObservableProperty<Range<decimal> > ComfortRangeAttempted { get; protected set; }
		public ObservableProperty<Range<decimal> > ReducedRangeAttempted { get; protected set; }

		public IMvvmCommand Save { get; protected set; }
		public IMvvmCommand Cancel { get; protected set; }
		public IMvvmCommand Reload { get; protected set; }

		private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);


		public BsbTimeProgChangeTempViewModel(eProgId progId)
			: base(isShared: false)
		{
			Check.That<PreCondition>().WithId("191022142454").IsTrue(EnumUtils.IsValid(progId));

			m_progId = progId;
			// ValueOrDefault supplies the default zone when the program id yields none.
			m_zone = ProgIdHelper.Zone(m_progId).ValueOrDefault();


			// The wide range tracks both stored ranges, so it is recomputed whenever either one
			// changes.
			this.Compute(x => x.WideRange)
				.DependsOn(x => x.ComfortRange)
				.DependsOn(x => x.ReducedRange)
				.Apply(_WideRange);

			// Visibility is a dependency because a hidden Reduced value does not bound the comfort
			// range.
			this.Compute(x => x.ComfortRangeAttempted)
				.DependsOn(x => x.ComfortRange)
				.DependsOn(x => x.Reduced)
				.DependsOn(x => x.Reduced.IsVisible)
				.Apply(_ComfortRangeAttempted);

			this.Compute(x => x.ReducedRangeAttempted)
				.DependsOn(x => x.ReducedRange)
				.DependsOn(x => x.Comfort)
				.Apply(_ReducedRangeAttempted);

			
			this.Command(x => x.Save)
				.AlwaysEnabled()
				.Execute(_Save);
			
			this.Command(x => x.Cancel)
				.AlwaysEnabled()
				.Execute(_Cancel);

			this.Command(x => x.Reload)
				.AlwaysEnabled()
				.Execute(_Reload);


			// Refresh is reached from database events only through this handler, after the
			// suppressor has filtered repeats.
			m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;
		}


		public override void StartListeningDbEvents()
		{
			base.StartListeningDbEvents();


			var currentGatewaId = AppState._.CurrentGatewayId;
			// Without a selected gateway there is no plant or zone key to look up.
			if(currentGatewaId.IsNullOrBlank(trim: true))
			{
				return;
			}
			

			// On start we must check if data for the selected plant are not exists or are expired.
			if(IsLoading._)
			{
				return;
			}

			
			bool requestUpdate;
			if(m_progId == eProgId.Dhw)
			{
				// TryGet may find no row, and the Slow policy then decides from that missing entry
				// whether a reload is due.
				var plantdata = Database._.BsbPlantData.TryGet(currentGatewaId);

				requestUpdate = CacheExpirationPolicy.Slow.IsExpired(plantdata);
			}
			else
			{
				var zone = ProgIdHelper.Zone(m_progId).ValueOrDefault();
				var zonedata = Database._.BsbZoneData.TryGet(currentGatewaId, zone);

				requestUpdate = CacheExpirationPolicy.Slow.IsExpired(zonedata);
			}

			// IsLoading must be set before Reload runs, because _Reload reads it: when it is true,
			// the running guard is skipped, Reload.Running stays false and false is passed as the
			// operation's last argument.
			IsLoading.Value = requestUpdate;
			if(requestUpdate)
			{
				Reload.Execute();
			}
		}


		public override void Refresh()
		{
			if(IsDirty._)
			{
				return;
			}

			// A snapshot without a current gateway means no plant can be read, so the view keeps
			// its values.
			var state = AppState._.TakeSnapshot(m_zone);
			if(!state.HasCurrentGateway)
			{
				return;
			}

			var gatewayId = state.CurrentGatewayId;
			var plant = Database._.Plants.Get(gatewayId);

			_Refresh(plant);
		}
		
		protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
		{
			// Suppress repeated calls to _Refresh
			if(m_progId == eProgId.Dhw)
			{
				// Only plant data for the current gateway concerns the DHW program, and only data
				// for this zone concerns other programs.
				var plantData = e.Value as BsbPlantData;
				if(plantData != null && plantData.GatewayId == AppState._.CurrentGatewayId)
				{
					m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
				}
			}

			if(m_progId != eProgId.Dhw)
			{
				var zoneData = e.Value as BsbZoneData;
				if(zoneData != null
					&& zoneData.GatewayId == AppState._.CurrentGatewayId
					&& zoneData.ZoneNumber == ProgIdHelper.Zone(m_progId).ValueOrDefault())
				{
					m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
				}		
			}
		}
	

		private Range<decimal> _ReducedRangeAttempted(BsbTimeProgChangeTempViewModel arg)
		{
			if(arg.ReducedRange.IsNull())
			{
				return Range<decimal>.Empty;
			}


			var reducedRange = arg.ReducedRange._;
			// Example for heating: a stored range of 5..30 cut to ChTempRange 10..25 gives 10..25,
			// and Comfort 21 then gives 10..21.
			if(m_progId.IsDhwProg())
			{
				var range = AppSettings._.DhwTempRange.ToDecimal();

				reducedRange = reducedRange.IntersectOrEmpty(range);
			}
			else
			{
				var range = AppSettings._.ChTempRange.ToDecimal();
				
				reducedRange = reducedRange.IntersectOrEmpty(range);
			}

			
			// For cooling the reduced value must not fall below Comfort, so Comfort becomes the
			// lower bound. For heating it must not exceed Comfort, so it becomes the upper bound.
			if(m_progId.IsCoolingProg())
			{
				reducedRange = new Range<decimal>(arg.Comfort._, reducedRange.UpperBound);
			}
			else
			{
				reducedRange = new Range<decimal>(reducedRange.LowerBound, arg.Comfort._);
			}

			return reducedRange;
		}
		
		private Range<decimal> _ComfortRangeAttempted(BsbTimeProgChangeTempViewModel arg)
		{
			if(arg.ComfortRange.IsNull())
			{
				return Range<decimal>.Empty;
			}


			var comfortRange = arg.ComfortRange._;
			if(m_progId.IsDhwProg())
			{
				var range = AppSettings._.DhwTempRange.ToDecimal();

				comfortRange = comfortRange.IntersectOrEmpty(range);
			}
			else
			{
				var range = AppSettings._.ChTempRange.ToDecimal();

				comfortRange = comfortRange.IntersectOrEmpty(range);
			}


			// A Reduced value of zero or less, or a hidden Reduced, leaves the comfort range
			// bounded only by the stored and app limits. Example for heating: 10..25 with Reduced
			// 18 gives 18..25.
			if(arg.Reduced._ > decimal.Zero && arg.Reduced.IsVisible._)
			{
				if(m_progId.IsCoolingProg())
				{
					comfortRange = new Range<decimal>(comfortRange.LowerBound, arg.Reduced._);
				}
				else
				{
					comfortRange = new Range<decimal>(arg.Reduced._, comfortRange.UpperBound);
				}
			}
			
			return comfortRange;
		}
		
		private void _Refresh(Plant plant)
		{
			if(m_progId == eProgId.Dhw)
			{
				var progData = Database._.BsbPlantData.Get(plant.GatewayId);
				
				// The DHW path always shows Reduced and does not trim values into the app range,
				// unlike the zone path below.
				Reduced.IsVisible.Value = true;

				var range = AppSettings._.DhwTempRange;
				
				var comfort = progData.DhwComfortTemp.Range().IntersectOrEmpty(range);
				ComfortRange.Value = comfort.ToDecimal();

				var reduced = progData.DhwReducedTemp.Range().IntersectOrEmpty(range);
				ReducedRange.Value = reduced.ToDecimal();
			

				Comfort.Value = Convert.ToDecimal(progData.DhwComfortTemp.ApproximateIfRequired(plant).Value);
				Reduced.Value = Convert.ToDecimal(progData.DhwReducedTemp.ApproximateIfRequired(plant).Value);
			
				if(progData.DhwComfortTemp.IsDefined())
				{
					Step.Value = Convert.ToDecimal(progData.DhwComfortTemp.Step);
				}
				else
				{
					// Without a defined comfort item, DHW uses a step of 1 and zones use 0.5.
					Step.Value = 1m;
				}
			}
			else
			{
				var data = Database._.BsbZoneData.Get(plant.GatewayId, m_zone);


				var isCooling = m_progId.IsCoolingProg();
				// Cooling programs use the cool temperature pair, and every other program uses the
				// central-heating pair.
				var comfort = isCooling ? data.CoolComfortTemp : data.ChComfortTemp;
				var reduced = isCooling ? data.CoolReducedTemp : data.ChReducedTemp;


				var range = AppSettings._.ChTempRange;
				
				var comfortRange = comfort.Range().IntersectOrEmpty(range);
				ComfortRange.Value = comfortRange.ToDecimal();

				var reducedRange = reduced.Range().IntersectOrEmpty(range);				
				ReducedRange.Value = reducedRange.ToDecimal();
			

				if(comfort.IsDefined())
				{
					Step.Value = Convert.ToDecimal(comfort.Step);
				}
				else
				{
					Step.Value = 0.5m;
				}

				var comfortValue = Convert.ToDecimal(comfort.ApproximateIfRequired(plant).Value);
				// Values outside the app's range are clamped to its nearest bound so the editor
				// opens on a valid setting.
				Comfort.Value = _EventuallyTrimValue(comfortValue, range);

				var reducedValue = Convert.ToDecimal(reduced.ApproximateIfRequired(plant).Value);
				Reduced.Value = _EventuallyTrimValue(reducedValue, range);
			
				// A zone without a defined reduced item hides Reduced, and that also drops its
				// bound on the comfort range.
				Reduced.IsVisible.Value = reduced.IsDefined();
			}
		}

		private decimal _EventuallyTrimValue(decimal comfort, Range<double> r)
		{
			var range = r.ToDecimal();

			// Example: in 10..25, a value of 27 returns 25 and a value of 8 returns 10.
			if(range.Contains(comfort))
			{
				return comfort;
			}

			if(comfort > range.UpperBound)
			{
				return range.UpperBound;
			}
			else
			{
				return range.LowerBound;
			}
		}

		private void _Save(object[] objects)
		{
			var state = AppState._.TakeSnapshot(m_zone);

			// The operation is only queued, not awaited. Clearing IsDirty lets later database
			// refreshes show the saved result.
			OperationQueue._.Enqueue(new SetBsbTemperatureAsyncOperation(state, m_progId, Comfort.Value, Reduced.Value));
			
			IsDirty.Value = false;
		}
	
		private void _Cancel(object[] obj)
		{
			IsDirty.Value = false;
			Refresh();
		}

		private async void _Reload(object[] obj)
		{
			// A user-started reload is ignored while another is running. The initial load, with
			// IsLoading set, always passes.
			if(IsLoading._ == false && Reload.Running._)
			{
				return;
			}


			// Reset the dirty
			IsDirty.Value = false;
			// The running flag marks only user-started reloads, so the initial load does not show
			// it.
			Reload.Running.Value = IsLoading._ == false;


			var state = AppState._.TakeSnapshot(m_zone);
			// AlwaysExpired forces a fetch regardless of cache age.
			var operation = new ReloadBsbTimeProgTempAsyncOperation(state, CacheExpirationPolicy.AlwaysExpired, m_progId, IsLoading._ == false);

			OperationQueue._.Enqueue(operation);

			await _Await(operation);


			// Both flags are cleared only after the operation completes.
			Reload.Running.Value = false;
			IsLoading.Value = false;
		}


		private Range<decimal> _WideRange(BsbTimeProgChangeTempViewModel arg)
		{
			if(ComfortRange.IsNull() || ReducedRange.IsNull())
			{
				return Range<decimal>.Empty;
			}


			Range<decimal> r;
			// An empty reduced range would distort the union, so comfort alone is used. Example:
			// comfort 15..25 joined with reduced 10..20 gives 10..25, and a system range of 5..22
			// then limits it to 10..22.
			if(ReducedRange._.IsEmpty())
			{
				r = ComfortRange._;
			}
			else
			{
				r = ComfortRange._.Union(ReducedRange._);
			}


			Range<double> sysRange;
			if(m_progId == eProgId.Dhw)
			{
				sysRange = AppSettings._.DhwTempRange;
			}
			else
			{
				sysRange = AppSettings._.ChTempRange;
			}

			return r.IntersectOrEmpty(new Range<decimal>((decimal)sysRange.LowerBound, (decimal)sysRange.UpperBound));
		}

		private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
		{
			Refresh();
		}
	}
}
