/*
 * Builds a diagnostics screen for the current plant's boiler, heat pump or hybrid system. It does
 * this in two steps. First, it maps each displayed property to a menu item code, and the set of
 * codes depends on the plant features stored in the database. Second, it enqueues a single tagged
 * background operation that loads those menu items and then updates the loading, loaded and state
 * flags. Mapping reads the current gateway id from the app state, and loading uses the snapshot
 * passed in by the base class.
 */
#region using declarations...

using System.Linq;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Entities;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using System;
using System.Threading.Tasks;

#endregion

namespace BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics
{ 
	public class RaldetraBoilerDiagnosticsViewModel : RaldetraDiagnosticsViewModelBase
	{
		/// <summary>
		/// Resolved through its underscore accessor only while the map is filled, to read the
		/// plant's features and data records.
		/// </summary>
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

		public ObservablePropertyEx<decimal> RoomTemp1 { get; protected set; }
		public ObservablePropertyEx<decimal> RoomTemp2 { get; protected set; }
		public ObservablePropertyEx<decimal> RoomTemp3 { get; protected set; }
		public ObservablePropertyEx<decimal> RoomTemp4 { get; protected set; }
		public ObservablePropertyEx<decimal> RoomTemp5 { get; protected set; }
		public ObservablePropertyEx<decimal> RoomTemp6 { get; protected set; }
		public ObservablePropertyEx<decimal> HoursBurnerOnCh { get; protected set; }
		public ObservablePropertyEx<decimal> HoursBurnerOnDhw { get; protected set; }
		public ObservablePropertyEx<decimal> ChFlowSetpointTemp { get; protected set; }
		public ObservablePropertyEx<decimal> ChFlowTemp { get; protected set; }
		public ObservablePropertyEx<decimal> ChReturnTemp { get; protected set; }
		public ObservablePropertyEx<decimal> OutsideTemp { get; protected set; }
		public ObservablePropertyEx<string> DiverterValvePos { get; protected set; }
		public ObservablePropertyEx<decimal> HeatingCircuitPressure { get; protected set; }
        public ObservablePropertyEx<decimal> DhwFlowRate { get; protected set; }
        public ObservablePropertyEx<decimal> DhwFlowTemp { get; protected set; }
        public ObservablePropertyEx<decimal> DhwSetTemp { get; protected set; }
        public ObservablePropertyEx<decimal> OutsideTempInternet { get; protected set; }
        public ObservablePropertyEx<decimal> BoilerPumpControl { get; protected set; }
        public ObservablePropertyEx<decimal> FlameSensor { get; protected set; }
        public ObservablePropertyEx<decimal> GasPower { get; protected set; }
        public ObservablePropertyEx<decimal> HpActualCompressorFrequency { get; set; }
        public ObservablePropertyEx<string> HeatingPumpMode { get; set; }
        public ObservablePropertyEx<decimal> HpEmDhwRunningHours { get; set; }
        public ObservablePropertyEx<decimal> HpEmChRunningHours { get; set; }
        public ObservablePropertyEx<decimal> HpCoolingHours { get; set; }
        public ObservablePropertyEx<decimal> HpDefrostHours { get; set; }
        public ObservablePropertyEx<decimal> HpResistorStage1OnCycles { get; set; }
        public ObservablePropertyEx<decimal> HpResistorStage3RunningHours { get; set; }
        public ObservablePropertyEx<decimal> HpResistorStage2RunningHours { get; set; }
        public ObservablePropertyEx<decimal> HpResistorStage1RunningHours { get; set; }
        public ObservablePropertyEx<decimal> HpRunningHours { get; set; }
        public ObservablePropertyEx<string> HybridEnergyManagerStatus { get; set; }
        public ObservablePropertyEx<decimal> DhwStorageTemperature { get; set; }
        public ObservablePropertyEx<decimal> HybridDhwRunningHours { get; set; }
        public ObservablePropertyEx<decimal> HybridChRunningHours { get; set; }
        public ObservablePropertyEx<decimal> HpOnCycles { get; set; }
        public ObservablePropertyEx<decimal> HybridHpBoilBothOnRunningHours { get; set; }
        public ObservablePropertyEx<decimal> HybridHpHeatingRunningHours { get; set; }

		/// <summary>
		/// Registers property-to-code pairs with the base class. The room temperatures, circuit
		/// pressure, diverter valve position and internet outside temperature are mapped for every
		/// plant, and the rest depend on the plant type.
		/// </summary>
		protected override void _FillPropertyMap()
		{
			_AddToMap(RoomTemp1, eMenuItemDTO.T1_AmbiantTemp);
			_AddToMap(RoomTemp2, eMenuItemDTO.T2_AmbiantTemp);
			_AddToMap(RoomTemp3, eMenuItemDTO.T3_AmbiantTemp);
			_AddToMap(RoomTemp4, eMenuItemDTO.T4_AmbiantTemp);
			_AddToMap(RoomTemp5, eMenuItemDTO.T5_AmbiantTemp);
			_AddToMap(RoomTemp6, eMenuItemDTO.T6_AmbiantTemp);

		    _AddToMap(HeatingCircuitPressure, eMenuItemDTO.HeatingCircuitPressure);

			_AddToMap(DiverterValvePos, eMenuItemDTO.DiverterValvePos);

            _AddToMap(OutsideTempInternet,  eMenuItemDTO.OutsideTempInternet);

			// Both records come from the current gateway id and are dereferenced with no null
			// checks, so both must exist before this runs.
			var plantFeatures = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);
			var plantData = Database._.PlantData.Get(AppState._.CurrentGatewayId);
			// A plant flagged neither hybrid nor heat pump is treated as a boiler and gets the
			// plain boiler codes, with no generation translation.
			if ((!plantFeatures.IsHybridSystem) && (!plantFeatures.IsHpSystem))
			{
				_AddToMap(HoursBurnerOnCh, eMenuItemDTO.ChBurnerOnHours);
				_AddToMap(HoursBurnerOnDhw, eMenuItemDTO.DhwBurnerOnHours);
				_AddToMap(ChFlowSetpointTemp, eMenuItemDTO.ChFlowSetpointTemp);
				_AddToMap(ChFlowTemp, eMenuItemDTO.ChFlowTemp);
				_AddToMap(ChReturnTemp, eMenuItemDTO.ChReturnTemp);
                _AddToMap(GasPower, eMenuItemDTO.GasPower);

				_AddToMap(DhwFlowRate, eMenuItemDTO.DhwFlowRate);
				_AddToMap(DhwFlowTemp, eMenuItemDTO.DhwFlowTemp);
				_AddToMap(DhwSetTemp, eMenuItemDTO.DhwSetTemp);
			    _AddToMap(BoilerPumpControl, eMenuItemDTO.BoilerPumpControl);
                _AddToMap(FlameSensor, eMenuItemDTO.FlameSensor);
                _AddToMap(OutsideTemp, eMenuItemDTO.OutsideTemp);

				// Storage temperature is mapped only when the boiler flag resolves to true and the
				// stored plant data already holds a storage temperature. If either condition
				// fails, the property is never mapped in this branch.
				if (plantFeatures.IsDhwBoilerPresent.ValueOrDefault())
				{
					if (plantData.DhwStorageTemperature.HasValue)
					{
                        _AddToMap(DhwStorageTemperature, eMenuItemDTO.DhwStorageTemperature);
					}
				}
			}
			else if (plantFeatures.IsHybridSystem)
			{
				// Passed to each ToEvo2 call below so the same code list is translated for the
				// plant's generation.
				bool valIsEvo2 = plantFeatures.IsEvo2;

				_AddToMap(HybridHpHeatingRunningHours, eMenuItemDTO.Evo1_62_HybridHpHeatingRunningHours.ToEvo2(valIsEvo2));
				_AddToMap(HybridHpBoilBothOnRunningHours, eMenuItemDTO.Evo1_64_HybridHpBoilBothOnRunningHours.ToEvo2(valIsEvo2));
                _AddToMap(HpOnCycles, eMenuItemDTO.Evo1_74_HybridCompHeatingOn.ToEvo2(valIsEvo2));
                _AddToMap(HpDefrostHours, eMenuItemDTO.DefrostHours.ToEvo2(valIsEvo2));
                _AddToMap(HpCoolingHours, eMenuItemDTO.CoolingHours.ToEvo2(valIsEvo2));
                _AddToMap(HybridChRunningHours, eMenuItemDTO.HybridChRunningHours.ToEvo2(valIsEvo2));
				_AddToMap(HybridDhwRunningHours, eMenuItemDTO.HybridDhwRunningHours.ToEvo2(valIsEvo2));

				_AddToMap(OutsideTemp, eMenuItemDTO.TempExternalProbe.ToEvo2(valIsEvo2));
                _AddToMap(ChFlowSetpointTemp, eMenuItemDTO.TempChSetpoint.ToEvo2(valIsEvo2));

				_AddToMap(ChFlowTemp, eMenuItemDTO.SolarPumpHoursRunning.ToEvo2(valIsEvo2));
				_AddToMap(ChReturnTemp, eMenuItemDTO.TempDhwDelta.ToEvo2(valIsEvo2));

                if (plantFeatures.IsDhwBoilerPresent.ValueOrDefault())
				{
					if (plantData.DhwStorageTemperature.HasValue)
					{
                        _AddToMap(DhwStorageTemperature, eMenuItemDTO.DhwTempStorageTank.ToEvo2(valIsEvo2));
					}
				}

                _AddToMap(HeatingPumpMode, eMenuItemDTO.UserParameterL_I_O_Frost.ToEvo2(valIsEvo2));
                // This code is used as-is, unlike its neighbours, which all go through ToEvo2.
                _AddToMap(FlameSensor, eMenuItemDTO.HybridFlameSensor);
                _AddToMap(HybridEnergyManagerStatus, eMenuItemDTO.HybridEnergyManagerStatus.ToEvo2(valIsEvo2));
                _AddToMap(HpActualCompressorFrequency, eMenuItemDTO.CompressorActualFrequency.ToEvo2(valIsEvo2));

            }

            // A separate if rather than else-if, so a plant flagged both hybrid and heat pump gets
            // both sets of calls. In that case, properties such as HpOnCycles, OutsideTemp and
            // ChFlowTemp are passed to _AddToMap a second time, here after the hybrid calls.
            if (plantFeatures.IsHpSystem)
			{
				// The heat pump branch uses the Evo1 codes directly, without any ToEvo2
				// translation.
				_AddToMap(HpRunningHours, eMenuItemDTO.Evo1_104_HpRunningHours);
				_AddToMap(HpOnCycles, eMenuItemDTO.Evo1_105_HpOnCycles);
				_AddToMap(HpResistorStage1RunningHours, eMenuItemDTO.Evo1_106_HpResistorStage1RunningHours);
				_AddToMap(HpResistorStage2RunningHours, eMenuItemDTO.Evo1_107_HpResistorStage2RunningHours);
				_AddToMap(HpResistorStage3RunningHours, eMenuItemDTO.Evo1_108_HpResistorStage3RunningHours);
				_AddToMap(HpResistorStage1OnCycles, eMenuItemDTO.Evo1_109_HpResistorStage1OnCycles);
				_AddToMap(HpDefrostHours, eMenuItemDTO.Evo1_110_HpDefrostHours);
				_AddToMap(HpCoolingHours, eMenuItemDTO.Evo1_111_HpCoolingHours);
				_AddToMap(HpEmChRunningHours, eMenuItemDTO.Evo1_112_HpEmChRunningHours);
				_AddToMap(HpEmDhwRunningHours, eMenuItemDTO.Evo1_113_HpEmDhwRunningHours);

				_AddToMap(ChFlowSetpointTemp, eMenuItemDTO.Evo1_114_ChFlowSetpointTemp);
				_AddToMap(ChFlowTemp, eMenuItemDTO.Evo1_115_ChFlowTemp);
				_AddToMap(ChReturnTemp, eMenuItemDTO.Evo1_116_ChReturnTemp);

				// Same double condition as the boiler branch: the flag must resolve to true and
				// plant data must hold a storage temperature.
				if (plantFeatures.IsDhwBoilerPresent.ValueOrDefault())
				{
					if (plantData.DhwStorageTemperature.HasValue)
					{
                        _AddToMap(DhwStorageTemperature, eMenuItemDTO.Evo1_117_DhwStorageTemp);
					}
				}

                _AddToMap(HeatingPumpMode, eMenuItemDTO.Evo1_47_HeatingPumpMode);

                _AddToMap(OutsideTemp, eMenuItemDTO.OutsideTemp);
				_AddToMap(HpActualCompressorFrequency, eMenuItemDTO.Evo1_119_HpActualCompFrequency);
				_AddToMap(BoilerPumpControl, eMenuItemDTO.BoilerPumpControl);
			}

		}

		/// <summary>
		/// Enqueues at most one pending load for this screen. The loaded values and the visible
		/// state are applied only through the completion callback.
		/// </summary>
		protected override void _DoEnsureLoaded(AppStateSnapshot appState)
		{
			//let's check first if it's already out there
			var alreadyEnqueued = OperationQueue._.PendingOperations().OfType<DelegateAsyncOperation>().Any(x => x.Tag == "LoadRaldetraBoilerDiagnosticMenuItems");

			// Any pending DelegateAsyncOperation with the same tag makes repeated calls no-ops, so
			// the queue never holds two loads for this screen at once. The check works only on
			// that tag string and that operation type.
			if (alreadyEnqueued)
				return;

			// Runs when the load finishes. IsLoading is always cleared and IsLoaded mirrors the
			// result, but State is set to Loaded only on success, so a failed load leaves State as
			// it was.
			Action<bool> onCompleted = (success) =>
			{
				IsLoading.Value = false;
				IsLoaded.Value = success;
				if (success)
				{
					State.Value = eState.Loaded;
					// The bounds are exclusive of the limits. For example, 85 or -71 hides the
					// outside temperature, while 70 or -70 stays as it was. Nothing here makes the
					// property visible again once it has been hidden.
					if (OutsideTemp.Value < -70 || OutsideTemp.Value > 70)
						OutsideTemp.IsVisible.Value = false;
				}
			};

			// The operation argument is ignored. The delegate closes over the snapshot and the
			// completion callback, and hands both to the loading task.
			Func<AsyncOperationBase, Task> taskAction = (x) => _LoadMenuItemsTask(appState, onCompleted);

			// The tag must match the string used in the guard above, or the duplicate check will
			// never find this operation.
			var operation = new DelegateAsyncOperation(appState, "LoadRaldetraBoilerDiagnosticMenuItems", taskAction, false, false, false);
			// After enqueueing, a callback is registered on the view model's cancellation token.
			// It removes this exact operation instance from the queue, matched by reference, so a
			// cancelled screen drops its load if the load is still pending.
			OperationQueue._.Enqueue(operation);

			//registering cancellation
			m_cancellationTokenSource.Token.Register(() => OperationQueue._.RemoveWhere(op => op == operation));
        }

	}
}
