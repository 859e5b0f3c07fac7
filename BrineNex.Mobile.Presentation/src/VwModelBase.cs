/*
 * Base for view models that reload when the database adds or changes an entity.
 * StartListeningDbEvents subscribes the derived class's handler to both events and calls Refresh,
 * but only when the app state has a current gateway. StopListeningDbEvents detaches the handler
 * from both events.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;

namespace BrineNex.Mobile.Presentation
{
	public abstract class VwModelBase : VwModelWithMessage, IDbEventsObserver
	{
		public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
		public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
		public readonly Injectable<IAsyncOperationQueue> OperationQueue = new Injectable<IAsyncOperationQueue>();
		public readonly Injectable<IClock> Clock = new Injectable<IClock>();

		protected VwModelBase(bool isShared = false)
			: base(isShared)
		{
		}

		public abstract void Refresh();

		public virtual void StartListeningDbEvents()
		{
			// Detaching first means repeated starts do not attach the handler twice.
			StopListeningDbEvents();

			// Without a gateway, the model stays unsubscribed and Refresh is not called.
			if (!AppState._.HasCurrentGateway)
				return;

			Database._.EntityAdded += _OnEntityAddedOrUpdated;
			Database._.EntityChanged += _OnEntityAddedOrUpdated;
			Refresh();
		}

		public void StopListeningDbEvents()
		{
			Database._.EntityAdded -= _OnEntityAddedOrUpdated;
			Database._.EntityChanged -= _OnEntityAddedOrUpdated;
		}

		protected abstract void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e);

		/// <summary>
		/// Cancellation is swallowed silently, and other failures are handed to ExceptionManager
		/// instead of being rethrown here.
		/// </summary>
		protected async Task _Await(AsyncOperationBase op)
		{
			try
			{
				await op.Task;
			}
			catch (TaskCanceledException) { }
			catch (Exception ex)
			{
				ExceptionManager.Manage(ex);
			}
		}
	}
}
