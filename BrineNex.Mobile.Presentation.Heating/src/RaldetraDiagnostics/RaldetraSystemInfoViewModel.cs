/*
 * Loads the current gateway's bus devices into numbered Device slots, then queues the shared
 * menu-item load. The constructor hides every property, and _DoEnsureLoaded reveals only the slots
 * it fills. A tagged DelegateAsyncOperation is enqueued only after a successful fetch. Its
 * callback updates the loading state, and cancelling m_cancellationTokenSource removes it from the
 * queue. A failed result or lost connectivity sets the error state and shows a user message.
 */
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics {
    public class RaldetraSystemInfoViewModel : RaldetraDiagnosticsViewModelBase
    {
        public ObservablePropertyEx<string> BoilerType { get; protected set; }
        public ObservablePropertyEx<string> Device1 { get; protected set; }
        public ObservablePropertyEx<string> Device2 { get; protected set; }
        public ObservablePropertyEx<string> Device3 { get; protected set; }
        public ObservablePropertyEx<string> Device4 { get; protected set; }
        public ObservablePropertyEx<string> Device5 { get; protected set; }
        public ObservablePropertyEx<string> Device6 { get; protected set; }
        public ObservablePropertyEx<string> Device7 { get; protected set; }
        public ObservablePropertyEx<string> Device8 { get; protected set; }
        public ObservablePropertyEx<string> Device9 { get; protected set; }
        public ObservablePropertyEx<string> Device10 { get; protected set; }
        public ObservablePropertyEx<string> Device11 { get; protected set; }
        public ObservablePropertyEx<string> Device12 { get; protected set; }

        public readonly Injectable<IPlantProxy> PlantProxy = new Injectable<IPlantProxy>();
        
        public RaldetraSystemInfoViewModel() {
            // Everything starts hidden, so a Device slot appears only once a fetched device fills
            // it.
            ObservableProperties.OfType<IObservablePropertyEx>().Each(p => { p.IsVisible.Value = false; }); //  initially mark everything invisible
        }

        protected override void _FillPropertyMap() {
            // Only BoilerType is tied to a menu item; the Device slots come from the bus device
            // list.
            _AddToMap(BoilerType, eMenuItemDTO.Raldetra1);
        }

        protected override async void _DoEnsureLoaded(AppStateSnapshot appState) {
            // A queued load with this tag means a load is already in progress, so this call
            // returns without touching anything.
            if (OperationQueue.@_.PendingOperations().OfType<DelegateAsyncOperation>().Any(x => x.Tag == "LoadRaldetraSystemInfoMenuItems"))
                return;

            ObservableProperties.OfType<IObservablePropertyEx>().Each(x => { x.ErrorText.Value = string.Empty; });

            try {
                var deviceResult = await PlantProxy.@_.BusDevices(appState.AuthToken, appState.CurrentGatewayId, AppEnvironment.@_.SystemCulture, m_cancellationTokenSource.Token);

                if (!deviceResult.Success) {
                    State.Value = eState.Error;
                    IsLoading.Value = false;
                    ObservablePropertyHelper.Show(UserMessage, TextProvider.@_.ServerError);
                    return;
                }
           
                // The dictionary is keyed by property Name, such as "Device3"; two properties with
                // the same name would make ToDictionary throw.
                var map = ObservableProperties.OfType<ObservablePropertyEx<string>>()
                    .Where(p => p.Name.Value.StartsWith("Device"))
                    .ToDictionary(p => p.Name.Value);
                
                var deviceNo = 0;
                foreach (var device in deviceResult.Result) {
                    // The counter advances for every device, skipped ones included, so the N-th
                    // device always targets DeviceN. A blank name or a missing slot leaves that
                    // slot unchanged.
                    deviceNo++;
                    ObservablePropertyEx<string> observable;
                    if(map.TryGetValue("Device" + deviceNo.ToString(), out observable) && !device.Name.IsNullOrBlank(true)) {
                        observable.IsVisible.Value = true;
                        // A positive instance number is appended, so name "Pump" with InstanceNo 2
                        // gives "Pump 2"; otherwise the label is the bare name.
                        if (device.InstanceNo > 0)
                            observable.Label.Value = device.Name + " " + device.InstanceNo.ToString();
                        else    
                            observable.Label.Value = device.Name;
  
                        // A code of 28 'F' characters counts as blank, so the trimmed serial is
                        // shown instead.
                        if (!device.Code.IsNullOrBlank(true) && device.Code != "F".Repeat(28))
                            observable.Value = device.Code.Trim();
                        else
                            observable.Value = device.Serial.Trim();
                    }
                }
            }
            catch (InternetUnreachableException) {
                ObservablePropertyHelper.Show(UserMessage, TextProvider.@_.InternetUnreachableError);
                IsLoading.Value = false;
                State.Value = eState.Error;
                return;
            }
            catch (TaskCanceledException) {
                // Cancellation stops loading quietly, with no message and no error state.
                IsLoading.Value = false;
                return;
            }

            void _OnCompleted(bool success) {
                IsLoading.Value = false;
                IsLoaded.Value = success;
                if (success) {
                    State.Value = eState.Loaded;
                }
            }

            // The operation runs the base _LoadMenuItemsTask, and _OnCompleted sets State to
            // Loaded only on success.
            var operation = new DelegateAsyncOperation(appState, "LoadRaldetraSystemInfoMenuItems", x => _LoadMenuItemsTask(appState, _OnCompleted), false, false, false);
            OperationQueue.@_.Enqueue(operation);
            m_cancellationTokenSource.Token.Register(() => {
                OperationQueue.@_.RemoveWhere(op => ReferenceEquals(op, operation));
            });
        }
    }
}
