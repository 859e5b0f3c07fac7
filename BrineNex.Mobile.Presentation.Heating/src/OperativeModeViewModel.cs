/*
 * Presents the operative mode of the heating plant for the gateway held in app state. Refresh
 * reads that gateway's plant and plant data from the database, and _Refresh derives from them the
 * on and holiday flags, the mode, the holiday date and text, and the list of selectable modes.
 * Plant-wide plant-state and holiday-date changes go through a repeated-event suppressor, and each
 * event it reports as survived runs Refresh again. The SetMode and SetHoliday commands never
 * assign the observable properties. They enqueue async operations on OperationQueue, so what is
 * shown changes only on a later Refresh.
 */
namespace BrineNex.Mobile.Presentation.Heating
{
   using System;
   using System.Collections.Generic;
   using BrineNex.Mobile.Core.Operations;
   using BrineNex.Mobile.Entities;
   using BrineNex.Mobile.Entities.Infrastructure;
   using BrineNex.Mobile.Entities.Repos;
   using BrineNex.Mobile.Presentation.Infrastructure;
   using SQLite.Repos;
   using UtilsLite;
   using UtilsLite.Extensions;
   using UtilsLite.Patterns.Mvvm;

   public class OperativeModeViewModel : VwModelBase
   {
      public enum eOperMode
      {
         Winter,
         Summer,
         Cooling,
         Heating,
         Off,
         Holiday
      }

      /// <summary>
      /// Database notifications are fed into this suppressor instead of calling Refresh directly,
      /// and only the events it raises as Survived reach Refresh. The 500 is its window argument.
      /// </summary>
      private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor =
         new RepeatedEventSuppressor<Null, EventArgs>(500);

      public ObservableProperty<bool> IsOn { get; protected set; }
      public ObservableProperty<bool> IsHolidayVisible { get; protected set; }
      public ObservableProperty<bool> IsHoliday { get; protected set; }
      public ObservableProperty<string> HolidayUntilAsText { get; protected set; }
      public ObservableProperty<DateTime?> HolidayUntil { get; protected set; }
      public ObservableProperty<eOperMode> Mode { get; protected set; }

      public ObservableProperty<CompareableList<eOperMode>> ModeOptions { get; protected set; }
      public IMvvmCommand<eOperMode, IConfirmMessage> SetMode { get; protected set; }
      public IMvvmCommand<DateTime> SetHoliday { get; protected set; }

      public OperativeModeViewModel()
         : base(false)
      {
         m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

         // IsHolidayVisible is recomputed from IsOn whenever IsOn changes, so the holiday controls
         // follow the plant's on/off state.
         this.Compute(x => x.IsHolidayVisible).DependsOn(x => x.IsOn).Apply(m => m.IsOn);

         this.Command(x => x.SetMode)
            .AlwaysEnabled()
            .Execute(_SetMode);

         this.Command(x => x.SetHoliday)
            .AlwaysEnabled()
            .Execute(_SetHoliday);
      }

      public override void Refresh()
      {
         var snapshot = AppState._.TakeSnapshot();
         // With no current gateway nothing is loaded, and every property keeps its previous value.
         if(snapshot.CurrentGatewayId.IsNullOrBlank()) return;

         var plant = Database._.Plants.Get(snapshot.CurrentGatewayId);
         var plantData = Database._.PlantData.Get(snapshot.CurrentGatewayId);
         _Refresh(plant, plantData);
      }

      protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
      {
         var dataItem = e.Value as DataItem;
         if(dataItem == null) return;
         var itemId = dataItem.ItemId;

         // Items that belong to a zone are ignored, so zone updates never cause a plant-level
         // refresh.
         if(DataItemHelper.HasZone(itemId)) return;

         if(itemId == eDataItemId.PlantState || itemId == eDataItemId.HolidayDate)
         {
            m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
         }
      }

      private void _Refresh(Plant plant, PlantData plantData)
      {
         // Plants flagged as BSB always throw here, so Refresh fails for them before any property
         // is set.
         if (plant.IsBsb) throw new NotImplementedException("BSB not implemented");

         var localTime = PlantLocalTime();

         IsOn.Value = plantData.PlantMode.Value != ePlantMode.Off;
         // A missing holiday date falls back to the converter's time reference. The comparison
         // uses the plant's local date with >=, so a holiday ending today still counts as active.
         IsHoliday.Value = IsOn && plantData.HolidayUntil.ValueOrDefault(DateTimeConverter.Default.TimeReference) >= localTime.Date;
         // Holiday wins over every plant mode whenever IsHoliday is true, so Mode is Holiday only
         // while the plant is on.
         if(IsHoliday)
         {
            Mode.Value = eOperMode.Holiday;
         }
         else if (plantData.PlantMode.IsCooling())
         {
            Mode.Value = eOperMode.Cooling;
         }
         else
         {
            switch(plantData.PlantMode.Value)
            {
               case ePlantMode.Winter:
                  Mode.Value = eOperMode.Winter;
                  break;
               case ePlantMode.Summer:
                  Mode.Value = eOperMode.Summer;
                  break;
               case ePlantMode.HeatingOnly:
                  Mode.Value = eOperMode.Heating;
                  break;
               case ePlantMode.Off:
                  Mode.Value = eOperMode.Off;
                  break;
               default:
                  throw new ArgumentOutOfRangeException();
            }
         }

         // Both holiday fields are cleared whenever the holiday is not active, so a past holiday
         // date does not stay on screen.
         if(!IsHoliday)
         {
            HolidayUntilAsText.Value = string.Empty;
            HolidayUntil.Value = default(DateTime?);
         }
         else
         {
            var systemCulture = AppEnvironment._.SystemCulture;
            // The date is formatted with the system culture's short date pattern, not the current
            // thread culture.
            var holidayUntilText = plantData.HolidayUntil.ValueOrDefault().ToString(systemCulture.DateTimeFormat.ShortDatePattern);
            HolidayUntilAsText.Value = holidayUntilText;
            HolidayUntil.Value = plantData.HolidayUntil;
         }

         // This runs after IsOn has been assigned above, because AllowedOperativeModes reads IsOn
         // to decide whether Holiday is offered.
         ModeOptions.Value = new CompareableList<eOperMode>(AllowedOperativeModes());
      }

      private void _SetMode(eOperMode value, IConfirmMessage confirmMessage)
      {
         Action action = () =>
         {
            // Choosing the mode that is already shown enqueues nothing. The check runs when the
            // action runs, which may be after confirmation.
            if(Mode == value)
            {
               return;
            }
            AsyncOperationBase operation;
            switch (value)
            {
               case eOperMode.Winter:
                  operation = new SetWinterAsyncOperation(AppState._.TakeSnapshot());
                  break;
               case eOperMode.Summer:
                  operation = new SetSummerAsyncOperation(AppState._.TakeSnapshot());
                  break;
               case eOperMode.Cooling:
                  // Plants whose allowed plant modes include Cooling get SetCooling, while all
                  // other plants get SetCoolingOnly.
                  if(Database._.PlantData.Get(AppState._.CurrentGatewayId).PlantMode.AllowedOptions.Contains(ePlantMode.Cooling))
                  {
                     operation = new SetCoolingAsyncOperation(AppState._.TakeSnapshot());
                  }
                  else
                  {
                     operation = new SetCoolingOnlyAsyncOperation(AppState._.TakeSnapshot());
                  }
                  break;
               case eOperMode.Heating:
                  operation = new SetHeatingOnlyAsyncOperation(AppState._.TakeSnapshot());
                  break;
               case eOperMode.Off:
                  operation = new TurnOffAsyncOperation(AppState._.TakeSnapshot());
                  break;
               default:
                  // Holiday has no case here, so passing it throws. Holiday is set through
                  // SetHoliday instead.
                  throw new ArgumentOutOfRangeException("value");
            }
            OperationQueue._.Enqueue(operation);
         };
         // Without a confirmation message the operation is queued at once.
         if(confirmMessage == null)
         {
            action();
            return;
         }
         // This is the cancel path. It sends nothing to the plant and only pulses Mode, which
         // keeps its previous value.
         Action revertMode = () =>
         {
            ((IPulsable)Mode).Pulse();
         };
         // The confirmation message receives both actions and decides which one runs.
         confirmMessage.Show(action, revertMode);
      }

      private void _SetHoliday(DateTime value)
      {
         // A null HolidayUntil compares as default(DateTime), so only a real date equal to the
         // current one is skipped.
         if(HolidayUntil.Value.ValueOrDefault() == value) return;
         OperationQueue._.Enqueue(new SetHolidayAsyncOperation(AppState._.TakeSnapshot(), value));
      }

      private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
      {
         Refresh();
      }

      /// <summary>
      /// Lists the modes the user may pick, with Winter, Summer and Off always included. Cooling
      /// and Heating depend on the plant data's capabilities, and Holiday is only offered while
      /// IsOn is true.
      /// </summary>
      public IEnumerable<eOperMode> AllowedOperativeModes()
      {
         PlantData plantData = null;
         var gatewayId = AppState._.CurrentGatewayId;
         if(!gatewayId.IsNullOrBlank())
         {
            // TryGet is used here, so missing plant data falls through to the minimal list below
            // instead of throwing.
            plantData = Database._.PlantData.TryGet(gatewayId);
         }
         if(plantData == null)
         {
            yield return eOperMode.Winter;
            yield return eOperMode.Summer;
            yield return eOperMode.Off;
            yield break;
         }

         yield return eOperMode.Winter;
         yield return eOperMode.Summer;
         if(plantData.PlantMode.IsCoolingSupported()) yield return eOperMode.Cooling;
         if(plantData.PlantMode.AllowedOptions.Contains(ePlantMode.HeatingOnly)) yield return eOperMode.Heating;
         yield return eOperMode.Off;
         if(IsOn) yield return eOperMode.Holiday;
      }

      /// <summary>
      /// Looks up the current gateway's plant with Get, takes its local time from the shared clock,
      /// and sets the kind to Unspecified before _Refresh compares its date.
      /// </summary>
      public DateTime PlantLocalTime()
      {
         var plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
         var time =  plant.LocalTime(Clock._).ToKind(DateTimeKind.Unspecified);
         return time;
      }
   }
}
