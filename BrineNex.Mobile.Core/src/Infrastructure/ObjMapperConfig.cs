/*
 * Builds the app's single AutoMapper configuration, which turns cloud transfer objects into mobile
 * entities and, for a few types, turns entities back into transfer objects. CreateMappings
 * registers the fixed type maps and the enum maps inside one Mapper.Initialize call. Inside that
 * same call it then runs every AutoMapperConfigModuleBase found in the SqlDatabase assembly,
 * followed by any modules the caller passes in. After Initialize returns, _SanityCheck validates
 * both the EnumMapper and AutoMapper configurations and rethrows any failure. Two private helpers
 * build the hybrid option variables that the PlantDataDTO map uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb;
using AutoMapper;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Infrastructure
{
    public static class ObjMapperConfig
    {
        #region Fields

        /// <summary>
        /// Used only by _SanityCheck, which hands a validation exception to the manager before
        /// letting it propagate.
        /// </summary>
        private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(ObjMapperConfig));

        #endregion //Fields

        #region Methods

        /// <summary>
        /// A null input stays null. Any other value is passed through UtilsLite's ToKind with
        /// DateTimeKind.Unspecified, the same treatment the Deroga maps give ExpiresOn.
        /// </summary>
        private static DateTime? _MapNullableDateTime(DateTime? dateTime)
        {
            return (dateTime.HasValue ? dateTime.Value.ToKind(DateTimeKind.Unspecified)
                        : (DateTime?)null);
        }



        /// <summary>
        /// Runs after Mapper.Initialize, so it checks the maps that module code added as well as
        /// the fixed ones.
        /// </summary>
        private static void _SanityCheck()
        {
            try
            {
                // Enum maps are checked first. An error in them surfaces before AutoMapper
                // validates the type maps.
                EnumMapper.AssertConfigurationIsValid();
                global::AutoMapper.Mapper.AssertConfigurationIsValid();
            }
            catch (Exception exc)
            {
                ms_exceptionManager.Manage(exc);
                // The bare throw keeps the original stack trace, so CreateMappings fails with the
                // real validation error after it has been reported.
                throw;
            }

        } //_SanityCheck



        /// <summary>
        /// A null modules argument is replaced by an empty list, so the later Concat always has two
        /// sequences to join. The whole configuration is replaced on each call because
        /// Mapper.Initialize builds a new static configuration.
        /// </summary>
        public static void CreateMappings(
            IEnumerable<AutoMapperConfigModuleBase> modules = null)
        {
            // ReSharper disable once PossibleMultipleEnumeration
            modules = modules ?? UtilsLite.Collections.EmptyList<AutoMapperConfigModuleBase>.Instance;


            // AutoMapper 8 takes every map in one configuration; the modules get it as their
            // first argument.
            global::AutoMapper.Mapper.Initialize(cfg =>
            {
                // Ignored destination members get no value from the DTO. Marking them Ignore keeps
                // AutoMapper's validation from reporting them as unmapped.
                cfg.CreateMap<BrineNex.Common.Communications.Models.Remote.RemotePlantDTO,
                    BrineNex.Mobile.Entities.Plant>()
                .ForMember(dest => dest.LastUpdate, opt => { opt.Ignore(); })
                .ForMember(dest => dest.LastUsedTimeProg, opt => { opt.Ignore(); })
                ;


                cfg.CreateMap<BrineNex.Common.Communications.Models.LocationDTO, BrineNex.Mobile.Entities.Location>();

                // HolidayUntil is routed through _MapNullableDateTime. HybridMode and
                // HybridTankChargeMode are built by the Extract helpers from the DTO's value and
                // allowed-options pair. The other ignored members have no source on the DTO side
                // for this map.
                cfg.CreateMap<BrineNex.Common.Communications.Models.Remote.PlantDataDTO,
                    BrineNex.Mobile.Entities.PlantData>()
                .ForMember(dest => dest.FromBsd, opt => { opt.Ignore(); })
                .ForMember(dest => dest.HeatingPumpResistorOn, opt => { opt.Ignore(); })
                .ForMember(dest => dest.HeatingPumpBoostDhw, opt => { opt.Ignore(); })
                .ForMember(dest => dest.HeatingPumpQuiet, opt => { opt.Ignore(); })
                .ForMember(dest => dest.HybridQuiet, opt => { opt.Ignore(); })
                .ForMember(dest => dest.DhwDisabled, opt => { opt.Ignore(); })
                .ForMember(dest => dest.DhwBoilerPresent, opt => { opt.Ignore(); })
                .ForMember(dest => dest.HolidayUntil, opt => { opt.MapFrom(src => _MapNullableDateTime(src.HolidayUntil)); })
                .ForMember(dest => dest.LastUpdate, opt => { opt.Ignore(); })
                .ForMember(dest => dest.DhwMode, opt => { opt.Ignore(); })
                .ForMember(dest => dest.PlantMode, opt => { opt.Ignore(); })
                .ForMember(dest => dest.HybridMode, opt => { opt.MapFrom(src => _ExtractHybridMode(src)); })
                .ForMember(dest => dest.HybridTankChargeMode, opt => { opt.MapFrom(src => _ExtractHybridTankChargeMode(src)); });
                ;


                // GatewayId, ZoneNumber and Key are ignored, so the zone's identity fields are not
                // taken from the DTO.
                cfg.CreateMap<BrineNex.Common.Communications.Models.Remote.ZoneDataDTO,
                    BrineNex.Mobile.Entities.ZoneData>()
                .ForMember(dest => dest.FromBsd, opt => { opt.Ignore(); })
                .ForMember(dest => dest.LastUpdate, opt => { opt.Ignore(); })
                .ForMember(x => x.GatewayId, opt => { opt.Ignore(); })
                .ForMember(x => x.ZoneNumber, opt => { opt.Ignore(); })
                .ForMember(x => x.Key, opt => { opt.Ignore(); })
                .ForMember(dest => dest.Mode, opt => { opt.Ignore(); });
                ;



                // ExpiresOn is handled the same way in both directions, so a Deroga sent back to
                // the cloud keeps the kind it was given on receipt.
                cfg.CreateMap<BrineNex.Common.Communications.Models.Remote.DerogaDTO,
                    BrineNex.Mobile.Entities.Deroga>()
                .ForMember(dest => dest.ExpiresOn, opt => { opt.MapFrom(src => src.ExpiresOn.ToKind(DateTimeKind.Unspecified)); });


                cfg.CreateMap<BrineNex.Mobile.Entities.Deroga,
                    BrineNex.Common.Communications.Models.Remote.DerogaDTO>()
                .ForMember(dest => dest.ExpiresOn, opt => { opt.MapFrom(src => src.ExpiresOn.ToKind(DateTimeKind.Unspecified)); });





                // A BlockingError built from a bus error has no Key or LastUpdate from the DTO.
                cfg.CreateMap<BrineNex.Common.Communications.Models.BusErrorDTO,
                    BrineNex.Mobile.Entities.BlockingError>()
                .ForMember(dest => dest.Key, opt => { opt.Ignore(); })
                .ForMember(dest => dest.LastUpdate, opt => { opt.Ignore(); });

                cfg.CreateMap<BrineNex.Common.Communications.Models.NumericVariableDTO, BrineNex.Mobile.Entities.NumericVariable>();

                // When an entity is turned back into a DTO, PrevValue and Step are left unset.
                cfg.CreateMap<BrineNex.Mobile.Entities.NumericVariable, BrineNex.Common.Communications.Models.NumericVariableDTO>()
                    .ForMember(dest => dest.PrevValue, opt => { opt.Ignore(); })
                    .ForMember(dest => dest.Step, opt => { opt.Ignore(); })
                ;


                // CatProfile maps in both directions. Only the entity side ignores LastUpdate,
                // which the DTO does not supply.
                cfg.CreateMap<BrineNex.Common.Communications.Models.CatProfileDTO, BrineNex.Mobile.Entities.CatProfile>()
                .ForMember(dest => dest.LastUpdate, opt => { opt.Ignore(); });


                cfg.CreateMap<BrineNex.Mobile.Entities.CatProfile, BrineNex.Common.Communications.Models.CatProfileDTO>();



                // The SqlDatabase assembly is scanned for config modules here, inside the
                // Initialize lambda, before the enum maps are created. The modules are only run at
                // the end of the lambda.
                var configs = ModuleBase.Find<AutoMapperConfigModuleBase>(
                    typeof(SqlDatabase).Assembly);

                // ReverseMap registers each enum pair in both directions, from transfer object to
                // entity and back. The cloud enums name their members differently from the
                // entities' (the app maps these pairs by value, EnumMapperLoader), so members
                // without a namesake are left to those value maps.
                EnumMapper
                    .CreateMap<Common.Communications.Models.eProgIdDTO,
                        Mobile.Entities.eProgId>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();


                EnumMapper
                    .CreateMap<Common.Communications.Models.eSequenceKindDTO,
                        Mobile.Entities.eSequenceKind>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();
                EnumMapper
                    .CreateMap<Common.Communications.Models.eSequencePeriodDTO,
                        Mobile.Entities.eSequencePeriod>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();

                EnumMapper
                    .CreateMap<Common.Communications.Models.eEnergyUsageDTO,
                        Mobile.Entities.eEnergyUsage>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();

                EnumMapper
                    .CreateMap<Common.Communications.Models.eEnergyAccountPeriodDTO,
                        Mobile.Entities.eEnergyAccountPeriod>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();

                EnumMapper
                    .CreateMap<Common.Communications.Models.eGwSystemTypeDTO,
                        Mobile.Entities.eGwSystemType>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();
                EnumMapper
                    .CreateMap<Common.Communications.Models.eGwLinkTypeDTO,
                        Mobile.Entities.eGwLinkType>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();

                EnumMapper
                    .CreateMap<BrineNex.Common.Communications.Models.eActionKindDTO,
                        Mobile.Entities.eActionKind>().IgnoreAllMissingMappings().ReverseMap().IgnoreAllMissingMappings();
            



                // Assembly modules run before the caller's modules, so a caller's module is
                // applied last to the same cfg.
                foreach (var config in configs.Concat(modules))
                    config.Run(cfg);
            });

            // Validation happens outside the Initialize lambda so that it sees the fully built
            // configuration.
            _SanityCheck();

        } //CreateMappings




        /// <summary>
        /// The current value is always added to the allowed set. For example, Value 2 with
        /// AllowedOptions [0, 1] gives the value 2 and the options {0, 1, 2}. A null AllowedOptions
        /// gives just [2].
        /// </summary>
        private static OptionVariable<eHybridMode> _ExtractHybridMode(Common.Communications.Models.Remote.PlantDataDTO src)
        {
            IList<int> allowedOptions = src.HybridMode.AllowedOptions ?? new List<int>();
            if (!allowedOptions.Contains(src.HybridMode.Value))
                allowedOptions.Add(src.HybridMode.Value);

            // Each int is cast straight to eHybridMode by its number, without checking whether the
            // enum defines it.
            var res = new OptionVariable<eHybridMode>(
                (eHybridMode)src.HybridMode.Value,
                allowedOptions.Select(x => (eHybridMode)x));
            return res;
        } //_ExtractHybridMode



        /// <summary>
        /// Follows the same rule as _ExtractHybridMode for the tank charge mode. For example, Value
        /// 1 with AllowedOptions null yields the value 1 with the options [1].
        /// </summary>
        private static OptionVariable<eHybridTankChargeMode> _ExtractHybridTankChargeMode(Common.Communications.Models.Remote.PlantDataDTO src)
        {
            IList<int> allowedOptions = src.HybridTankChargeMode.AllowedOptions ?? new List<int>();
            if (!allowedOptions.Contains(src.HybridTankChargeMode.Value))
                allowedOptions.Add(src.HybridTankChargeMode.Value);
            var res = new OptionVariable<eHybridTankChargeMode>(
                (eHybridTankChargeMode)src.HybridTankChargeMode.Value,
                allowedOptions.Select(x => (eHybridTankChargeMode)x));
            return res;
        } //_ExtractHybridTankChargeMode

        #endregion //Methods

    } //ObjMapperConfig
} //namespace BrineNex.Mobile.Core.Infrastructure
