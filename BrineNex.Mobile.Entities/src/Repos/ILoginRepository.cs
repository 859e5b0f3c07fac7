using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>Login</c> table.
    /// </summary>
    public interface ILoginRepository : IRepository<Login>
    {
        /// <summary>
        /// Logins are keyed by user name.
        /// </summary>
        Login TryGet(string userName);
        Login Get(string userName);

        /// <summary>
        /// Gets the most recent saved login.
        /// </summary>
        /// <returns>The most recently saved login or <c>null</c> if the table is empty.</returns>
        Login TryGetMostRecent();

        /// <summary>
        /// Signs out the current user deleting the relative row from the <c>Login</c> table.
        /// </summary>
        void SignOut();

        /// <summary>
        /// Secures user names if needed.
        /// </summary>
        void SecureUserNamesIfNeeded();
    }
}
