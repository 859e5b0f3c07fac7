/*
 * Decorates a login repository keyed by user name, forwarding lookups, sign-out and
 * SecureUserNamesIfNeeded to the wrapped repository inside CodePerformanceLogger scopes labelled
 * with their signatures. The labels never contain the user name itself, only the parameter name.
 */
#region

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class LoginRepositoryProfiler : RepositoryProfilerBase<Login>, ILoginRepository
    {
        #region Constructors

        public LoginRepositoryProfiler(IRepository<Login> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast on every access, so the wrapped object must also implement ILoginRepository or each
        /// login call throws InvalidCastException.
        /// </summary>
        public ILoginRepository DecoratedObj
        {
            get
            {
                return (ILoginRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of ILoginRepository

        public Login TryGet(string userName)
        {
            using (CodePerformanceLogger.Create("TryGet(string userName)"))
            {
                return DecoratedObj.TryGet(userName);
            }
        }

        public Login Get(string userName)
        {
            using (CodePerformanceLogger.Create("Get(string userName)"))
            {
                return DecoratedObj.Get(userName);
            }
        }

        /// <summary>
        /// Which login counts as most recent is decided by the wrapped repository; a null result is
        /// passed back as is.
        /// </summary>
        public Login TryGetMostRecent()
        {
            using (CodePerformanceLogger.Create("TryGetMostRecent()"))
            {
                return DecoratedObj.TryGetMostRecent();
            }
        }

        /// <summary>
        /// Any change to stored logins is made by the wrapped repository; the scope is disposed
        /// even if it throws.
        /// </summary>
        public void SignOut()
        {
            using (CodePerformanceLogger.Create("SignOut()"))
            {
                DecoratedObj.SignOut();
            }
        }

        /// <summary>
        /// Forwarded unconditionally; whether anything needs doing is decided inside the wrapped
        /// repository.
        /// </summary>
        public void SecureUserNamesIfNeeded()
        {
            using (CodePerformanceLogger.Create("SecureUserNamesIfNeeded()"))
            {
                DecoratedObj.SecureUserNamesIfNeeded();
            }
        }

        #endregion
    }
}
