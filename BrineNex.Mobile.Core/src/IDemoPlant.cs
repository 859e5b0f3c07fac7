/*
 * Settable description of a demo plant. It covers gateway identity, system type, plant mode, zone
 * numbers, location and energy costs, plus a set of capability flags, all read-write.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models.Remote;

namespace BrineNex.Mobile.Core
{
    public interface IDemoPlant
    {
        string GatewayId { get; set; }

        string GatewaySerial { get; set; }

        eGwSystemType GwSystemType { get; set; }

        bool DhwDisabled { get; set; }

        OptionVariable<ePlantMode> PlantMode { get; set; }

        /// <summary>
        /// Exposed as IEnumerable&lt;int&gt;, so callers get no count or indexer, and a lazy
        /// sequence would run again on each enumeration.
        /// </summary>
        IEnumerable<int> ZoneNumbers { get; set; }

        bool IsHyBrid { get; set; }

        bool IsHp { get; set; }

        bool HasSolar { get; set; }

        Entities.Location Location { get; set; }

        bool HasVmc { get; set; }

        bool IsVmcR2 { get; set; }

        /// <summary>
        /// Nullable, so a missing gas or electricity cost is null rather than zero.
        /// </summary>
        double? GasCost { get; set; }

        double? ElectricityCost { get; set; }

        bool HasBoiler { get; set; }

        bool TimeProgIsTempRangeMode { get; set; }

        bool HasSlp { get; set; }

        bool IsHpCascade { get; set; }

        bool HasEm20 { get; set; }

        bool HasBuffer { get; set; }

        int HpCascadeConfig { get; set; }

        bool IsPilotSupported { get; set; }
    }
}
