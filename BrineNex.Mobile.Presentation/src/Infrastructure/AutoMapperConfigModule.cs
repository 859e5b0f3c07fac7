/*
 * Sets up the enum mapping from eHomeCmdId to eOperationId, with IgnoreAllMissingMappings applied
 * to that map.
 */
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Presentation.Home;
using UtilsLite;

namespace BrineNex.Mobile.Presentation.Infrastructure
{
	internal class AutoMapperConfigModule : AutoMapperConfigModuleBase
	{
		#region Protected Methods

		protected override void _RunOnce(object[] args)
		{
			EnumMapper
				.CreateMap<eHomeCmdId, eOperationId>()
				.IgnoreAllMissingMappings();
		}

		#endregion Protected Methods
	}
}
