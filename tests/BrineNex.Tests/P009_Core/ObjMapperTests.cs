using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using Xunit;

namespace BrineNex.Tests.P009_Core
{
    public class ObjMapperTests
    {
        /// <summary>
        /// The maps are built and validated once, then the core's mapper fills entities from the
        /// cloud's transfer objects through AutoMapper's static Mapper, as the core's ObjMapper does.
        /// </summary>
        [Fact]
        public void TheConfiguredMapsFillAZoneFromItsTransferObject()
        {
            ObjMapperConfig.CreateMappings();
            var zone = AutoMapper.Mapper.Map(new ZoneDataDTO { RoomTemp = 20.5m, DesiredRoomTemp = 21m }, new ZoneData { GatewayId = "GW", ZoneNumber = 2 });

            Assert.Equal((20.5, 21.0, "GW", 2), (zone.RoomTemp, zone.DesiredRoomTemp, zone.GatewayId, zone.ZoneNumber));
        }
    }
}
