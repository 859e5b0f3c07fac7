/*
 * Turns the app state into an encrypted JSON string and back. Serialize copies the demo flag and
 * the current gateway. It adds the user name and stored token only for an authenticated user whose
 * saved login is set to be remembered, then encrypts the JSON through the crypto provider.
 * Deserialize reverses this into a nested AppState; on a failed decryption or any exception it
 * returns a default state with no gateway, no authentication and demo mode off.
 */
using System;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Cryptography;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Serialization;

namespace BrineNex.Mobile.Core
{
    public class AppStateSerializer : DiagnosableObject, IAppStateSerializer
    {
        public readonly Injectable<ICryptoProvider> CryptoProvider;
        public readonly Injectable<IDatabase> Database;
        public readonly Injectable<IJsonConverter> JsonConverter;

        public AppStateSerializer()
        {
            CryptoProvider = new Injectable<ICryptoProvider>();
            Database = new Injectable<IDatabase>();
            JsonConverter = new Injectable<IJsonConverter>();
        }

        public string Serialize(IReadOnlyAppState appState)
        {
            Check.That<PreCondition>().WithId("191004184114").IsNotNull(appState);

            var authToken = appState.AuthToken;
            var seralizableObj = new SerializableObj
            {
                IsDemo = appState.DemoMode,
                Gateway = appState.CurrentGatewayId.EmptyIfNull()
            };

            // The saved login record, not the in-memory token, supplies the user and token written
            // out, so a user who has not chosen to be remembered is saved without credentials and
            // comes back unauthenticated.
            if (authToken.Authenticated && !authToken.UserName.IsNullOrBlank())
            {
                var login = Database.Value.Logins.TryGet(authToken.UserName);
                if (login != null && login.RememberMe())
                {
                    seralizableObj.User = login.UserName;
                    seralizableObj.AuthToken = login.AuthToken;
                }
            }

            var json = JsonConverter.Value.ToJsonString(seralizableObj);
            // The encrypted text is what callers store, and Deserialize needs the same crypto
            // provider to read it back.
            return CryptoProviderHelper.EncryptText(CryptoProvider.Value, json);
        }

        public IReadOnlyAppState Deserialize(string data)
        {
            try
            {
                var decryptResult = CryptoProviderHelper.DecryptText(CryptoProvider.Value, data);

                // An undefined result skips to the default state below, the same as a thrown
                // exception.
                if (decryptResult.IsDefined)
                {
                    var json = decryptResult.Value;

                    var obj = JsonConverter.Value.FromJsonString<SerializableObj>(json);
                    var appState = new AppState
                    {
                        CurrentGatewayId = obj.Gateway.EmptyIfNull(),
                        AppOptions = AppOptions.None,
                        AuthToken = AuthToken.None,
                        DemoMode = obj.IsDemo
                    };

                    // Without a user the token and options stay None, which is how a state saved
                    // without remembered credentials is restored.
                    if (obj.User.IsNullOrBlank())
                    {
                        return appState;
                    }

                    appState.AuthToken = new AuthToken(obj.AuthToken, obj.User);
                    // Options are rebuilt from the user name; they are not part of the serialized
                    // data.
                    appState.AppOptions = AppOptions.FromUser(obj.User);
                    return appState;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }

            var appStateDefault = new AppState
            {
                CurrentGatewayId = string.Empty,
                AuthToken = AuthToken.None,
                AppOptions = AppOptions.None,
                DemoMode = false
            };

            return appStateDefault;
        }

        /// <summary>
        /// Holds only what is restored from storage. The gateway, token, options and demo flag are
        /// settable, while every other property returns a fixed default and the events discard
        /// subscribers, so this state never raises change notifications.
        /// </summary>
        public class AppState : IReadOnlyAppState
        {
            public AuthToken AuthToken { get; set; }

            public string CurrentGatewayId { get; set; }

            public bool DemoMode { get; set; }

            public IAppOptions AppOptions { get; set; }

            public bool HasCurrentGateway
            {
                get { return !CurrentGatewayId.IsNullOrBlank(); }
            }

            public bool NotConnectedWithGateway
            {
                get { return false; }
            }

            public bool LoginWorkflowCompleted
            {
                get { return false; }
            }

            public bool PreHeatingStoppedWorking
            {
                get { return false; }
            }

            public MaintenancePredictionState HasLowPressurePrediction
            {
                get { return MaintenancePredictionState.Empty; }
            }

            public PlannedMaintenance HasPlannedMaintenance
            {
                get { return PlannedMaintenance.Empty; }
            }

            public bool WriteAccess
            {
                get { return false; }
            }

            public int CurrentZoneNumber
            {
                get { return 0; }
            }

            public eGwSystemType CurrentSystemType
            {
                get { return EnumHelper<eGwSystemType>.Invalid; }
            }

            public bool IsGalileo
            {
                get { return false; }
            }

            public string CloudRegistrationId
            {
                get { return null; }
            }

            public event EventHandler WriteAccessChanged { add { } remove { } }

            public event EventHandler CurrentZoneChanged { add { } remove { } }

            public event EventHandler CurrentGatewayChanged { add { } remove { } }

            public AppStateSnapshot TakeSnapshot()
            {
                return TakeSnapshot(0);
            }

            public AppStateSnapshot TakeSnapshot(int zone)
            {
                // Zones 0 through 6 are accepted; the parameterless overload passes 0.
                Check.That<PreCondition>().WithId("201125091530").IsTrue(zone >= 0 && zone <= 6);

                return new AppStateSnapshot(CurrentGatewayId, zone, AuthToken, AppOptions, NotConnectedWithGateway,
                    DemoMode);
            }
        }

        /// <summary>
        /// Shape of the JSON payload before encryption; User and AuthToken stay null when no
        /// remembered login is found.
        /// </summary>
        public class SerializableObj
        {
            public string User { get; set; }
            public string AuthToken { get; set; }
            public string Gateway { get; set; }
            public int Zone { get; set; }
            public bool IsDemo { get; set; }
        }
    }
}
