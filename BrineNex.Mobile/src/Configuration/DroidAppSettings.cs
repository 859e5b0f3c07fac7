using BrineNex.Mobile.Core.Configuration;

namespace BrineNex.Mobile.Configuration
{
	/// <summary>
	/// Register your build variants on this class
	/// </summary>
	public class DroidAppSettings : AppSettings
	{
		/// <summary>
		/// Keeps the base value; only the flags below are forced on for this platform.
		/// </summary>
		public override bool SecureLogin { get { return base.SecureLogin; } }
		public override bool ConsumptionsAsCurrencyEnabled { get { return true; } }
		public override bool GeofencingEnabled { get { return true; } }
		public override bool PilotEnabled => true;
		// The build variant of this app id (MyApplication.AppId).
		public override BrineNex.Mobile.Entities.eBrand Brand => BrineNex.Mobile.Entities.eBrand.Syvono;
	}
}
