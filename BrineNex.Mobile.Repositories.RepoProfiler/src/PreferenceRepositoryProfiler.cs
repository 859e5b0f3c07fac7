/*
 * Decorates a preference repository, forwarding GetDefault and SignOut to the wrapped repository
 * inside CodePerformanceLogger scopes labelled with their signatures. Generic members come from
 * RepositoryProfilerBase.
 */
#region

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

#endregion

namespace BrineNex.Mobile.Repositories.RepoProfiler
{
    public class PreferenceRepositoryProfiler : RepositoryProfilerBase<Preference>, IPreferenceRepository
    {
        #region Constructors

        public PreferenceRepositoryProfiler(IRepository<Preference> decoratedObj)
            : base(decoratedObj)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cast per access; the wrapped object must also implement IPreferenceRepository or both
        /// calls throw InvalidCastException.
        /// </summary>
        public IPreferenceRepository DecoratedObj
        {
            get
            {
                return (IPreferenceRepository) m_decoratedObj;
            }
        }

        #endregion

        #region Implementation of IPreferenceRepository

        public Preference GetDefault()
        {
            using (CodePerformanceLogger.Create("GetDefault()"))
            {
                return DecoratedObj.GetDefault();
            }
        }

        /// <summary>
        /// All sign-out work is done by the wrapped repository; the scope is disposed even if it
        /// throws.
        /// </summary>
        public void SignOut()
        {
            using (CodePerformanceLogger.Create("SignOut()"))
            {
                DecoratedObj.SignOut();
            }
        }

        #endregion
    }
}
