/*
 * Stores Xamarin.Auth Account records as one JSON array per service id in Xamarin.Essentials
 * SecureStorage, and builds a per-app secret store on top of it. SecureStorageAccountStore offers
 * blocking methods that run the async storage calls in a WorkerPool session and wait for them to
 * finish. SecureStore keeps a single account named "_" whose properties hold a generated crypto
 * password and, off Android, a device id. It loads or creates that account once and caches it
 * under a lock. MigrateIfNeeded copies accounts from the older Xamarin.Auth AccountStore once per
 * service, guarded by a flag entry in SecureStorage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities.Cryptography;
using JsonGen;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Threading;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace BrineNex.Mobile.Bridge.Cryptography
{
    public class SecureStorageAccountStore : DiagnosableObject
    {
        public static SecureStorageAccountStore Create()
        {
            return new SecureStorageAccountStore();
        }

        public void Save(Account account, string serviceId)
        {
            // Blocks the caller until the async save has finished on a worker; the other public
            // methods follow the same pattern.
            WorkerSession session = WorkerPool.Default.BeginSession();
            session.Run(() => _SaveAsync(account, serviceId));
            session.WaitForCompletion();
        }

        public List< Account> FindAccountsForService(string serviceId)
        {
            WorkerSession< List< Account>> session = WorkerPool.Default.BeginSession<List<Account>>();
            session.RunFunc( () => _FindAccountsForServiceAsync(serviceId));
            session.WaitForCompletion();

            // A null session result becomes an empty list, so callers do not receive null.
            return session.Result ?? new List<Account>();
        }

        public void MigrateAllAccounts(string serviceId, Func< IEnumerable<Account>> accountStoreAccounts)
        {
            WorkerSession session = WorkerPool.Default.BeginSession();
            session.Run( () => _MigrateAllAccountsAsync(serviceId, accountStoreAccounts));
            session.WaitForCompletion();
        }

        public void ResetMigrationFlag(string serviceId)
        {
            WorkerSession session = WorkerPool.Default.BeginSession();
            session.Run( () => _ResetMigrationFlagAsync(serviceId));
            session.WaitForCompletion();
        }

        private async Task _ResetMigrationFlagAsync(string serviceId)
        {
            // Writing "0" makes the next migration run again, because only "1" is treated as done.
            await SecureStorage.SetAsync( string.Format(k_serviceKey, serviceId), "0");
            Logger.WriteDebug( "reset of migration to SecureStorage");
        }

        private async Task _SaveAsync(Account account, string serviceId)
        {
            // Read-modify-write of the whole list: an account with the same Username is replaced,
            // not duplicated. A failed read yields an empty list, so a save after such a failure
            // writes only this account.
            List< Account> accounts = await _FindAccountsForServiceAsync(serviceId);
            accounts.RemoveAll( a => a.Username == account.Username);
            accounts.Add( account);

            // Accounts are mapped to SecureStoreAccount entries before serialising;
            // _FindAccountsForServiceAsync maps them back through PropertyMap.
            string json = _JsonSerialize( accounts.Select( x => new BrineNex.Mobile.Entities.Cryptography.SecureStoreAccount
                                                                                   {
                                                                                       UserName = x.Username,
                                                                                       Properties = BrineNex.Mobile.Entities.Cryptography.SecureStoreAccount.Props.FromDictionary( x.Properties)
                                                                                   })
                                                 .ToArray());

            await SecureStorage.SetAsync( serviceId, json);
        }

        private async Task< List<Account>> _FindAccountsForServiceAsync(string serviceId)
        {
            try
            {
                string json;
                using (PerfEvents.AddScope("___SecureStorage.GetAsync"))
                {
                    json = await SecureStorage.GetAsync(serviceId);
                }
                // A missing or blank entry means there are no accounts yet and returns an empty
                // list without trying to parse.
                if (json.IsNullOrBlank())
                    return new List<Account>();

                using (PerfEvents.AddScope("___SecureStorage.JsonDeserialize"))
                {
                    return _JsonDeserialize<List<BrineNex.Mobile.Entities.Cryptography.SecureStoreAccount>>(json)
                           .Select(x => new Account(x.UserName, x.PropertyMap()))
                           .ToList();
                }
            }
            catch (Exception ex)
            {
                // Any read or parse failure is reported and turned into an empty list instead of
                // propagating.
                ExceptionManager.Manage(ex);
            }
            return new List<Account>();
        }

        private async Task _MigrateAllAccountsAsync(string serviceId, Func<IEnumerable<Account>> accountStoreAccounts)
        {
            // The flag has its own key, e.g. service "app" uses
            // "app_XamarinAuthAccountStoreMigrated", next to the account list stored under "app"
            // itself.
            if (await SecureStorage.GetAsync( string.Format(k_serviceKey, serviceId)) == "1")
            {
                Logger.WriteDebug( "Already migrated");
                return;
            }  

            // The delegate runs only when migration has not happened yet; its result may be
            // enumerated up to three times below.
            IEnumerable< Account> accounts = accountStoreAccounts();
            // The list is copied only when some legacy account is named "_", the account
            // SecureStore keeps; otherwise the existing SecureStorage list is left as it is.
            if (accounts.All( x => x.Username != "_"))
            {
                Logger.WriteDebug( "Nothing to migrate");
            }
            else
            {
                Logger.WriteDebug( string.Format( "Migration perform on {0} accounts", accounts.Count()));
                string json = _JsonSerialize(accounts);
                await SecureStorage.SetAsync(serviceId, json);
            }

            // The flag is set in both branches, so an empty legacy store also counts as migrated
            // until ResetMigrationFlag is called.
            await SecureStorage.SetAsync(string.Format(k_serviceKey, serviceId), "1");
            Logger.WriteDebug( "Migration to SecureStorage as been performed");
        }

        private static string _JsonSerialize(object obj)
        {
            // The registry serializer is preferred when it supports the runtime type, with
            // Newtonsoft.Json as the fallback; a null object gives null.
            if (obj != null)
            {
                IJsonSerializer serializer = JsonSerializerRegistry.Serializer;
                if (serializer.CanSerialize(obj.GetType()))
                {
                    return serializer.Serialize(obj);
                }

                return JsonConvert.SerializeObject(obj);
            }
            return null;
        }

        private static T _JsonDeserialize<T>(string json)
        {
            // Same order of preference as _JsonSerialize, decided by the requested type T.
            IJsonParser parser = JsonParserRegistry.Parser;
            if (parser.CanParse<T>())
            {
                return parser.Parse<T>(json);
            }

            return JsonConvert.DeserializeObject<T>(json);
        }

        private const string k_serviceKey = "{0}_XamarinAuthAccountStoreMigrated";
    }

    public class SecureStore : DiagnosableObject, ISecureStore
    {
        public SecureStore( string appId, bool isAndroid = false)
        {
            Check.That<PreCondition>()
                 .WithId("170130130005").IsNotNullOrEmpty( appId);

            m_appId = appId;
            m_isAndroid = isAndroid;
        }

        /// <summary>
        /// The account sits in a volatile field and is filled under m_locker after a second check,
        /// so concurrent first calls load or create it only once.
        /// </summary>
        private Account _GetAccount()
        {
            if (m_cache != null)
                return m_cache;

            lock (m_locker)
            {
                if (m_cache != null)
                    return m_cache;

                // Only the account named "_" is looked up; other accounts under the same service
                // id survive Save, which replaces by username.
                Account found = SecureStorageAccountStore.Create().FindAccountsForService( m_appId).FirstOrDefault( x => x.Username == "_");
                // A missing account, or one without a password, gets a brand-new password, so data
                // encrypted under an earlier password can no longer be decrypted with the new one.
                if (found == null || !found.Properties.ContainsKey( k_cryptoPassword))
                {
                    found = new Account()
                                {
                                    Username = "_"
                                };
                    found.Properties.Add( k_cryptoPassword, Guid.NewGuid().ToString());

                    if (!m_isAndroid)
                    {
                        // The id is "my" followed by the 32 hex digits of a GUID without hyphens,
                        // 34 characters in all.
                        string deviceUuid = "my" + Guid.NewGuid().ToString().Replace( "-", string.Empty);
                        found.Properties.Add(k_deviceUuid, deviceUuid);
                    }

                    SecureStorageAccountStore.Create().Save( found, m_appId);
                }

                // Off Android, an id that is missing or lacks the "my" prefix is regenerated and
                // saved before caching, so DeviceUuid finds a prefixed value.
                if (!m_isAndroid && !found.Properties.GetValueOrDefault( k_deviceUuid).EmptyIfNull().StartsWith( "my"))
                {
                    string deviceUuid = "my" + Guid.NewGuid().ToString().Replace("-", string.Empty);
                    found.Properties[k_deviceUuid] = deviceUuid;
                    SecureStorageAccountStore.Create().Save(found, m_appId);
                }

                m_cache = found;
                return found;
            }
        }

        public string CryptoPassword()
        {
            // The key is present because _GetAccount adds a password whenever it is absent.
            return _GetAccount().Properties[ k_cryptoPassword];
        }

        public string DeviceUuid()
        {
            // _GetAccount never adds a DeviceUuid on Android, so the method refuses up front
            // rather than looking the key up.
            if (m_isAndroid)
                throw new PlatformNotSupportedException("Android doesn't support this method, use IMobileDeviceInfo.MobileDeviceId instead");

            return _GetAccount().Properties[ k_deviceUuid];
        }

        private IEnumerable< Account> _TryGetAccountsThroughLegacyWay()
        {
            try
            {
                // Reads the older Xamarin.Auth AccountStore; any failure is reported and treated
                // as no accounts.
                return AccountStore.Create().FindAccountsForService( m_appId);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage( ex);
                return new List<Account>();
            }
        }

        public void MigrateIfNeeded()
        {
            // The cache is cleared only when migration actually runs, so the next _GetAccount
            // rereads the account migration may have written.
            Func< IEnumerable< Account>> func = () =>
                                                {
                                                    ClearCache();
                                                    return _TryGetAccountsThroughLegacyWay();
                                                };

            SecureStorageAccountStore.Create().MigrateAllAccounts(m_appId, func);
        }

        public void ResetMigrationFlag()
        {
            SecureStorageAccountStore.Create().ResetMigrationFlag( m_appId);
        }

        /// <summary>
        /// Makes the next CryptoPassword or DeviceUuid call reload the account from SecureStorage.
        /// </summary>
        public void ClearCache()
        {
            lock (m_locker)
                m_cache = null;
        }

        private const string k_deviceUuid = "DeviceUuid";

        private const string k_cryptoPassword = "CryptoPassword";

        private readonly string m_appId;
        private readonly bool m_isAndroid;
        private volatile Account m_cache;
        private readonly object m_locker = new object();
    }
}
