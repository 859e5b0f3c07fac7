/*
 * Every Map overload forwards its source and destination unchanged to the core mapper held in
 * CoreObjMapper and returns whatever that mapper returns, so the demo layer gets the same
 * entity-to-DTO conversions as the core with no mapping logic of its own. No state is kept here
 * apart from that injectable, which each call reads through its `_` member.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite.Patterns;
using DataItemDTO = BrineNex.Common.Communications.Models.DataItemDTO;

using NumericVariableDTO = BrineNex.Common.Communications.Models.NumericVariableDTO;

using DayPlanDTO = BrineNex.Common.Communications.Models.Remote.TimeProg.PackedDailyPlanDTO;

namespace BrineNex.Mobile.Demo.Infrastructure
{
    public class DemoObjMapper : InjectableBase, IDemoObjMapper
    {
        /// <summary>
        /// The core mapper that all eleven overloads delegate to; it is read again on every call
        /// rather than copied into a local.
        /// </summary>
        public readonly Injectable<ICoreObjMapper> CoreObjMapper = new Injectable<ICoreObjMapper>();

        public ZoneDataDTO Map(ZoneData source, ZoneDataDTO destination)
        {
            // Whether the destination is filled in place or replaced is decided by the core
            // mapper; its return value is handed back as is.
            return CoreObjMapper._.Map(source, destination);
        }

        /// <summary>
        /// NumericVariableDTO is the alias from the using block, so this overload binds to the
        /// Common communications model rather than any same-named type in the other imported
        /// namespaces.
        /// </summary>
        public NumericVariableDTO Map(NumericVariable source, NumericVariableDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        public DerogaDTO Map(Deroga source, DerogaDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        public PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        /// <summary>
        /// DayPlanDTO is an alias for the packed daily-plan transfer type, declared in the using
        /// block above.
        /// </summary>
        public DayPlanDTO Map(PackedDailyPlan source, DayPlanDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        public PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }


        public ZoneDTO Map(Zone source, ZoneDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        public LocationDTO Map(Location source, LocationDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        public CatProfileDTO Map(CatProfile source, CatProfileDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }

        public RemotePlantFeaturesDTO Map(PlantFeatures source, RemotePlantFeaturesDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }


        /// <summary>
        /// DataItemDTO resolves through its alias to the Common communications model, which keeps
        /// this signature matching the one declared in IDemoObjMapper.
        /// </summary>
        public DataItemDTO Map(DataItem source, DataItemDTO destination)
        {
            return CoreObjMapper._.Map(source, destination);
        }
    }
}
