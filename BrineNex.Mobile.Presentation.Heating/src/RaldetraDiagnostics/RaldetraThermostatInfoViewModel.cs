/*
 * Shows gateway details read from the local database and queues the shared menu-item load for the
 * signal-strength item. Each call to _DoEnsureLoaded first fills the serial, MAC address and
 * firmware version synchronously. It then enqueues a tagged DelegateAsyncOperation unless one is
 * already pending. Each load uses a fresh cancellation source, and cancelling it removes that
 * operation from the queue.
 */
using System.Linq;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;

namespace BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics {

    public class RaldetraThermostatInfoViewModel : RaldetraDiagnosticsViewModelBase {
        
        public ObservablePropertyEx<decimal> SignalStrength { get; protected set; }
        public ObservablePropertyEx<string> GwSerial { get; protected set; }
        public ObservablePropertyEx<string> GwMacAddress { get; protected set; }
        public ObservablePropertyEx<string> GwFwVersion { get; protected set; }
        public ObservablePropertyEx<string> AppVersion { get; protected set; }

        public readonly Injectable<IDatabase> IDatabase = new Injectable<IDatabase>();

        public RaldetraThermostatInfoViewModel() {
            // The four gateway and app properties are always visible; SignalStrength is not
            // switched on here.
            GwSerial.IsVisible.Value = true;
            GwMacAddress.IsVisible.Value = true;
            GwFwVersion.IsVisible.Value = true;
            AppVersion.IsVisible.Value = true;
        }

        protected override void _FillPropertyMap() {
            // SignalStrength is the only property registered against a menu item here.
            _AddToMap(SignalStrength, eMenuItemDTO.Raldetra2);
        }

        private static void _Pulse(IPulsable pulsable) {
            pulsable.Pulse();
        }

        protected override void _DoEnsureLoaded(AppStateSnapshot appState) {
            Check.That<PreCondition>().WithId("171018150043").IsNotNull(appState);
            // The database lookup runs before the pending-load check, so the gateway fields
            // refresh even when a load is already queued.
            var plant = IDatabase.@_.Plants.Get(appState.CurrentGatewayId);
            GwSerial.Value = plant.GatewaySerial;
            GwSerial.Label.Value = string.Empty;
            // The gateway id is cut into two-character groups joined by colons, so "A1B2C3"
            // becomes "A1:B2:C3".
            GwMacAddress.Value = plant.GatewayId.ToCharArray().Split(2).Select(x => new string(x.AsArray())).ToCommaSeparatedString(":");
            GwMacAddress.Label.Value = string.Empty;
            GwFwVersion.Value = plant.GatewayFwVersion;
            GwFwVersion.Label.Value = string.Empty;
            // AppVersion gets an empty label here but no value.
            AppVersion.Label.Value = string.Empty;
              
            if (OperationQueue.@_.PendingOperations().OfType<DelegateAsyncOperation>().Any(x => x.Tag == "LoadRaldetraThermostatInfo")) {
                return;
            }
            
            // Each queued load gets its own cancellation source, and cancelling it removes only
            // this load's operation from the queue.
            m_cancellationTokenSource = new System.Threading.CancellationTokenSource();
            void _OnCompleted(bool success) {
                IsLoading.Value = false;
                IsLoaded.Value = success;
                if (success) {
                    State.Value = eState.Loaded;
                }
            }
 
            var operation = new DelegateAsyncOperation(appState, "LoadRaldetraThermostatInfo", x => _LoadMenuItemsTask(appState, _OnCompleted), false, false, false);
            OperationQueue.@_.Enqueue(operation);
            m_cancellationTokenSource.Token.Register(() => {
                OperationQueue.@_.RemoveWhere(op => ReferenceEquals(op, operation));
            });
        }
    }
}
