using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the unique <c>Preference</c> table.
    /// </summary>
    public interface IPreferenceRepository : IRepository<Preference>
    {
        /// <summary>
        /// The table holds a single preference row, and this returns it.
        /// </summary>
        Preference GetDefault();

        /// <summary>
        /// Clears the preference data tied to the signed-in user.
        /// </summary>
        void SignOut();
    }
}
