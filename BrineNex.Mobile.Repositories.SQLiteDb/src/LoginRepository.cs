/*
 * Stores login records in SQLite, keyed by user name, where the key is the user name after
 * CryptoProviderHelper.EncryptText, so every name-based lookup encrypts its argument first. Direct
 * queries and multi-step rewrites lock the shared SqlDatabase object. SignOut relies on
 * TryGetMostRecent to pick the login to keep, and SecureUserNamesIfNeeded rewrites older
 * plain-text rows into the encrypted key form.
 */
using System.Linq;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    using Entities;
    using Entities.Repos;
    using Repositories.SQLiteDb.DbRecords;
    using Repositories.SQLiteDb.Infrastructure;
    using SQLite;
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Patterns;
    using Entities.Cryptography;

    internal class LoginRepository : RepositoryBase<Login, LoginRecord>, ILoginRepository
    {
        /// <summary>
        /// Supplies the provider used to encrypt user names in every lookup and in the migration
        /// below.
        /// </summary>
        public readonly Injectable<ICryptoProvider> CryptoProvider = new Injectable<ICryptoProvider>();

        internal LoginRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
        }

        public Login TryGet(string userName)
        {
            // Encrypting here makes the argument take the stored key form; passing a name that is
            // already encrypted would encrypt it a second time.
            userName = CryptoProviderHelper.EncryptText(CryptoProvider._, userName);
            return base.TryGet(userName);
        }

        public Login Get(string userName)
        {
            userName = CryptoProviderHelper.EncryptText(CryptoProvider._, userName);
            return base.Get(userName);
        }

        public Login TryGetMostRecent()
        {
            lock (m_database)
            {
                // Ordering by LastUpdate descending makes the newest row win; an empty table gives
                // null.
                var result = _Connection.Query<LoginRecord>()
                    .OrderByDescending(x => x.LastUpdate)
                    .FirstOrDefault();
                if (result == null)
                    return null;

                return _ToEntity(result);
            }
        }

        public void SignOut()
        {
            var mostRecentLogin = TryGetMostRecent();
            if (mostRecentLogin == null)
                return;

            // Every other login row is deleted, then the kept one has its password, token and push
            // registration cleared and is saved back, so its user name survives sign-out.
            RemoveWhere(x => x.UserName != mostRecentLogin.UserName);
            mostRecentLogin.Password = null;
            mostRecentLogin.AuthToken = null;
            mostRecentLogin.RegisteredForPushNotificationsOn = null;
            mostRecentLogin.PushNotificationsToken = null;

            AddOrUpdate(mostRecentLogin);
        }

        public void SecureUserNamesIfNeeded()
        {
            lock (m_database)
            {
                var encryptedCount = 0;

                var allLogins = _Connection.Query<LoginRecord>()
                    .ToList();

                foreach (var login in allLogins)
                {
                    // we're assuming any unencrypted user name has '@'.
                    if (login.UserName.Contains("@"))
                    {
                        encryptedCount++;

                        var encryptedUserName = CryptoProviderHelper.EncryptText(CryptoProvider._, login.UserName);

                        // UserName is the primary key, so the row is deleted under its old key
                        // before the name is replaced and the record inserted under the new one.
                        _Connection.Delete<LoginRecord>(login.UserName);
                        login.UserName = encryptedUserName;
                        _Connection.Insert(login);
                    }
                }

                Logger.WriteDebug($"{encryptedCount} UserNames has been secured");
            }
        }

        protected override object _DoGetPrimaryKey(LoginRecord record)
        {
            return record.UserName;
        }
    }
}
