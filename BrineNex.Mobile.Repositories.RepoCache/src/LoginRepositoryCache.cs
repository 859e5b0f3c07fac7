/*
 * Caches Login records by plain user name, while the wrapped repository is looked up by the user
 * name encrypted with the injected crypto provider. Any add, change or removal of a Login reported
 * by the datastore, and every SignOut, empties the whole cache, so a stored login is reused only
 * until the next write. The most recent login is held under a reserved key in the same map.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Cryptography;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
namespace BrineNex.Mobile.Repositories.RepoCache
{
  public class LoginRepositoryCache : RepositoryCacheBase<Login>,
    ILoginRepository
  {
    /// <summary>
    /// Key under which TryGetMostRecent stores its result beside the user-name entries.
    /// </summary>
    private const string k_mostRecentKey = "__MOSTR_RECENT__";

    /// <summary>
    /// Must be set before TryGet or Get misses the cache, because both encrypt the user name with
    /// it.
    /// </summary>
    public readonly Injectable<ICryptoProvider>
      CryptoProvider = new Injectable<ICryptoProvider>();

    public LoginRepositoryCache(IRepository<Login> decoratedObj)
      : base(decoratedObj)
    {
      m_database.EntityAdded += _Handle_Database_EntityCrud;
      m_database.EntityChanged += _Handle_Database_EntityCrud;
      m_database.EntityRemoved += _Handle_Database_EntityCrud;
    }

    // do not allow storing stale Logins
    private void _Handle_Database_EntityCrud(object sender, EventArgs<IEntity> e)
    {
      // Entities of other types raise the same datastore events and are ignored.
      var entity = e.Value as Login;
      if (entity != null)
      { m_dictionary.Clear(); }
    }

    private ILoginRepository _DecoratedObj
    { get { return (ILoginRepository)m_decoratedObj; } }

    protected override void _DoAddToCache(Login entity)
    {}

    protected override void _DoRemoveFromCache(Login entity)
    {}

    public new Login TryGet(string userName)
    {
      var login = m_dictionary.Get(userName);
      if (login.IsDefined)
      { return login.Value.CloneMe(); }

      // The wrapped store is keyed by the encrypted name, but the cache entry uses the plain name
      // passed in.
      var encryptedUserName = CryptoProvider.@_.EncryptText(userName);
      var refLogin = m_decoratedObj.TryGet(encryptedUserName);
      if (refLogin != null)
      { m_dictionary.AddOrUpdate(userName, refLogin.CloneMe()); }

      return refLogin;
    }
    public new Login Get(string userName)
    {
      var login = m_dictionary.Get(userName);
      if (login.IsDefined)
      { return login.Value.CloneMe(); }

      var encryptedUserName = CryptoProvider.@_.EncryptText(userName);
      var refLogin = m_decoratedObj.Get(encryptedUserName);
      if (refLogin != null)
      { m_dictionary.AddOrUpdate(userName, refLogin.CloneMe()); }

      return refLogin;
    }
    public Login TryGetMostRecent()
    {
      var recentLogin = m_dictionary.Get(k_mostRecentKey);
      if (recentLogin.IsDefined)
      { return recentLogin.Value.CloneMe(); }

      var refLogin = _DecoratedObj.TryGetMostRecent();
      if (refLogin != null)
      { m_dictionary.AddOrUpdate(k_mostRecentKey, refLogin.CloneMe()); }

      return refLogin;
    }
    public void SignOut()
    {
      m_dictionary.Clear();  // do not allow storing stale Logins
      _DecoratedObj.SignOut();
    }
    public void SecureUserNamesIfNeeded()
    {
      _DecoratedObj.SecureUserNamesIfNeeded();
    }
  }
}
