/*
 * Buffer variant of the time-program temperature editor: it reads heating or cooling comfort and
 * reduced target-temperature data items stored under zone 0 and saves them through a buffer
 * temperature operation.
 */
using System;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Presentation.Heating
{
	public class BufferTimeProgChangeTempViewModel : TimeProgChangeTempViewModel
	{
		internal BufferTimeProgChangeTempViewModel(eProgId progId)
			: base(progId)
		{

		}


		protected override void _Save(object[] obj)
		{
			var state = AppState._.TakeSnapshot(0); // Buffer progs have zone 0

			// Programs that are not heating programs are saved as cooling temperatures.
			var type = m_progId.IsHeatingProg() ? SetBufferTemperatureAsyncOperation.eTemperatureType.Heating : SetBufferTemperatureAsyncOperation.eTemperatureType.Cooling;

			OperationQueue._.Enqueue(new SetBufferTemperatureAsyncOperation(state, type, Comfort.Value, Reduced.Value));


			// Clearing the per-value dirty flags lets later refreshes overwrite the values again.
			Comfort.IsDirty.Value = false;
			Reduced.IsDirty.Value = false;
		}
	
		protected override void _RefreshGalevo(PlantFeatures features, Plant plant)
		{
			var isHeating = m_progId.IsHeatingProg();
			var comfortId = isHeating ? eDataItemId.heatingTargetTempComfortInput : eDataItemId.coolingTargetTempComfortInput;
			var reducedId = isHeating ? eDataItemId.heatingTargetTempReducedInput : eDataItemId.coolingTargetTempReducedInput;

			// TryGet may return null, so the value and step reads below fall back to zero.
			var comfort = Database._.DataItems.TryGet(plant.GatewayId, 0, comfortId);
			var reduced = Database._.DataItems.TryGet(plant.GatewayId, 0, reducedId);

			var system = plant.MeasurementSystem;
			var range = AppSettings._.ChTempRange.ToDecimal();

			ComfortRange.Value = comfort.Range().IntersectOrEmpty(range);
			ReducedRange.Value = reduced.Range().IntersectOrEmpty(range);

			// Ranges always follow the stored data, but the values are replaced only when the user
			// has no pending edit.
			if(!IsAnyTemperatureDirty._)
			{
				Comfort.Value = comfort?.Value ?? 0.0m;
				Comfort.ResetDirty();

				Reduced.Value = reduced?.Value ?? 0.0m;
				Reduced.ResetDirty();
			}

			Step.Value = comfort?.Step ?? 0m;
		}
	}
}
