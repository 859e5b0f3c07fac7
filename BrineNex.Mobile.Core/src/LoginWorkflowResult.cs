/*
 * Describes how a login attempt ended. Each outcome has its own static factory, and most of them
 * attach the plant's gateway id and serial. A failure reason is kept only for outcomes other than
 * Success, NoPlants and NoZones. `ServerError` is the only factory that passes a reason supplied
 * by the caller.
 */
namespace BrineNex.Mobile.Core
{
	#region Using Directives

	using System;
	using UtilsLite.Extensions;
	using BrineNex.Mobile.Entities;

	#endregion Using Directives

	public class LoginWorkflowResult
	{
		private readonly eLoginWorkflowResult m_result;
		private string m_gatewaySerial;
		private string m_gatewayId;

		#region Constructor(s)

		/// <summary>
		/// For Success, NoPlants and NoZones the given reason is discarded. Other outcomes keep it
		/// after `EmptyIfNull`.
		/// </summary>
		private LoginWorkflowResult(eLoginWorkflowResult result, string failureReason)
		{
			m_result = result;
			if (result == eLoginWorkflowResult.Success
				|| result == eLoginWorkflowResult.NoPlants
				|| result == eLoginWorkflowResult.NoZones)
			{
				FailureReason = String.Empty;
			}
			else
			{
				FailureReason = failureReason.EmptyIfNull();
			}
		}

		#endregion Constructor(s)

		public eLoginWorkflowResult Result { get { return m_result; } }
		public string FailureReason { get;  }
		public string GatewaySerial => m_gatewaySerial;
		public string GatewayId => m_gatewayId;
		/// <summary>
		/// Only Success and ShowGuide count as successful. NoPlants and NoZones do not, even though
		/// their failure reason is always empty.
		/// </summary>
		public bool IsSuccessfull => m_result == eLoginWorkflowResult.Success || m_result == eLoginWorkflowResult.ShowGuide;

		/// <summary>
		/// Set only through `WithInnerFailureReason`, so it stays null unless a caller chains that
		/// call.
		/// </summary>
		public string InnerFailureReason { get; private set; }

		#region Static Part

		public static LoginWorkflowResult AuthFailed()
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.AuthFailed, String.Empty);
		}

		public static LoginWorkflowResult Success(Plant plant)
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.Success, String.Empty)
				._WithPlant(plant);
		}

		public static LoginWorkflowResult ShowGuide(Plant plant)
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.ShowGuide, String.Empty)
				._WithPlant(plant);
		}

		public static LoginWorkflowResult BusAccessError(Plant plant)
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.BusAccessError, String.Empty)
				._WithPlant(plant);
		}

		public static LoginWorkflowResult ServerError(Plant plant, string failureReason)
		{
			// Because the Plant is not so relevant as the failureReason, we're not going to include
			// the Plant's and the Gateway's information on the FailureReason...
			return new LoginWorkflowResult(eLoginWorkflowResult.ServerError, failureReason)
				._WithPlant(plant);
		}

		public static LoginWorkflowResult NoPlants()
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.NoPlants, String.Empty);
		}

		public static LoginWorkflowResult UserIsCat()
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.UserIsCat, String.Empty);
		}

		public static LoginWorkflowResult NoZones(Plant plant)
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.NoZones, String.Empty)
				._WithPlant(plant);
		}

		public static LoginWorkflowResult AppRequiresUpgrade()
		{
			return new LoginWorkflowResult(eLoginWorkflowResult.AppRequiresUpgrade, String.Empty);
		}

		#endregion Static Part

		/// <summary>
		/// A null plant leaves the gateway id and serial null. Returning `this` lets the factories
		/// chain the call onto the constructor.
		/// </summary>
		private LoginWorkflowResult _WithPlant(Plant plant)
		{
			if (plant != null)
			{
				m_gatewayId = plant.GatewayId;
				m_gatewaySerial = plant.GatewaySerial;
			}

			return this;
		}

		public static LoginWorkflowResult GatewayOffline(Plant plant, bool offline48h)
		{
			// The flag picks between two outcomes; neither carries a failure reason.
			var result = offline48h ? eLoginWorkflowResult.GatewayOffline48h : eLoginWorkflowResult.GatewayOffline;
			return new LoginWorkflowResult(result, String.Empty)
				._WithPlant(plant);
		}

		/// <summary>
		/// Changes this instance and returns it, so callers can chain it after a factory.
		/// </summary>
		public LoginWorkflowResult WithInnerFailureReason(string innerReason)
		{
			InnerFailureReason = innerReason;
			return this;
		}

		public override string ToString()
		{
			// For example, a ServerError with reason "timeout" prints "ServerError (timeout)". A
			// blank reason prints just "AuthFailed" or the other outcome name.
			return FailureReason.IsNullOrBlank() ? Result.ToString() : $"{Result} ({FailureReason})";
		}
	}
}
