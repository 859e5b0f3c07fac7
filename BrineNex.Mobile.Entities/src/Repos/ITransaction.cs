using System;

namespace BrineNex.Mobile.Entities.Repos
{
	/// <summary>
	/// Disposing without calling Commit leaves the changes uncommitted; Commit is final.
	/// </summary>
	public interface ITransaction : IDisposable
	{
		/// <summary>
		/// After committing the transaction changes cannot be rolled back.
		/// </summary>
		void Commit();
	}
}
