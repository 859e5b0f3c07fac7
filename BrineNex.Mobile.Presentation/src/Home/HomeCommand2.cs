/*
 * Wraps a factory that builds an asynchronous operation from the command arguments; Execute
 * enqueues that operation on the shared queue instead of running it. Enabled defaults to false, so
 * Execute does nothing until a caller sets it, while CreateAsyncOperation builds the operation
 * regardless of Enabled and leaves queuing to the caller.
 */
using System;
using System.Threading;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Presentation.Home
{
	internal class HomeCommand2 : IHomeCommand
	{
		#region Constructors/Destructors

		internal HomeCommand2(IAsyncOperationQueue operationQueue, eHomeCmdId id, Func<object[],AsyncOperationBase> factory)
		{
			Check.That<PreCondition>()
						.WithId("160415114503").IsNotNull(factory)
						.WithId("160423105422").IsNotNull(operationQueue);

			m_operationQueue = operationQueue;
			m_id = id;
			m_factory = factory;
		}

		#endregion Constructors/Destructors

		#region Public Methods

		public bool IsEnabled()
		{
			return Enabled;
		}

		public void Execute(CancellationToken cancellationToken, params object[] args)
		{
			if (!Enabled)
			{
				return;
			}

			AsyncOperationBase operation = m_factory(args);
			m_operationQueue.Enqueue(operation);
		}

		public eHomeCmdId Id => m_id;

		public AsyncOperationBase CreateAsyncOperation(CancellationToken cancellationToken, params object[] args)
		{
			return m_factory(args);
		}

		#endregion Public Methods

		#region Properties

		/// <summary>
		/// Always false, whatever operation the factory builds.
		/// </summary>
		public bool RequiresWriteAccess => false;

	    public bool Enabled { get; set; }

	    #endregion Properties

		#region Fields

		private readonly IAsyncOperationQueue m_operationQueue;
		private readonly eHomeCmdId m_id;
		private readonly Func<object[],AsyncOperationBase> m_factory;

		#endregion Fields
	}
}
