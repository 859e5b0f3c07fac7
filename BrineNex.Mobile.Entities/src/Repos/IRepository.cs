using System;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
	/// <summary>
	/// Storage contract for entities identified by IEntity.PrimaryKey; TryGet and Get take that
	/// business key.
	/// </summary>
	public interface IRepository<TEntity>
		where TEntity : class , IEntity, new()
	{
		void AddOrUpdate(TEntity entity);

		/// <summary>
		/// Returns true if removed (i.e. if in storage).
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		bool Remove(TEntity entity);

		IList<TEntity> All();

		/// <summary>
		/// Returns <code>null</code> if <paramref name="primaryKey"/> doesn't exist in storage.
		/// </summary>
		/// <param name="primaryKey"></param>
		/// <returns></returns>
		TEntity TryGet(object primaryKey);

		/// <summary>
		/// Throws if <paramref name="primaryKey"/> doesn't exist in storage.
		/// </summary>
		/// <param name="primaryKey"></param>
		/// <returns></returns>
		TEntity Get(object primaryKey);

		IDisposable BeginChanging();
		event EventHandler Changed;
	}
}
