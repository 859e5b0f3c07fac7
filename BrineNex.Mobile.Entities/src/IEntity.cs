using System;
using System.Linq;
using UtilsLite;

namespace BrineNex.Mobile.Entities
{
	/// <seealso cref="Repos.IRepository{TEntity}"/>
	public interface IEntity
		: IValidatable
	{
		/// <summary>
		/// Business primary key. This can be (and often is preferable to be) different from repo's storage primary key (if any).
		/// Cannot be <code>null</code>.
		/// </summary>
		object PrimaryKey { get; }

		/// <summary>
		/// Note that in framework storages like EF (Entity Framework) there is no such column (to avoid circular references), so this is stored in memory only in such cases.
		/// </summary>
		DateTime LastUpdate { get; set; }
	}
}
