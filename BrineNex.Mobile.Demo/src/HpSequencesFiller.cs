/*
 * Lazily yields energy sequences for heat pump plants only, adding sequences by brand. Consumption
 * sequences stream through in order. After each OutdoorTempAvg or HdwRuntime sequence comes a
 * clone retagged as its peak variant. Production sequences follow unless the brand is Syvono, and
 * cooling sequences follow only for Galevo.
 */
using System.Collections.Generic;
using BrineNex.Common.Communications;
using BrineNex.Mobile.Entities;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Demo
{
    public class HpSequencesFiller : SequencesFillerBase
    {
        public override IEnumerable<Sequence> CreateSequences(PlantFeatures features, double fillPercentage)
        {
            // A plant that is not a heat pump yields an empty sequence.
            if (!features.IsHpSystem)
                yield break;


            foreach (var seq in _CreateConsKwhSequences(features.GatewayId, fillPercentage))
            {
                yield return seq;
                // The peak clone is yielded right after its source, so consumers see both kinds
                // side by side.
                if (seq.Kind == eSequenceKind.OutdoorTempAvg)
                    yield return seq.CloneMe().WithKind(eSequenceKind.OutdoorTempAvgForPeak);
                else if (seq.Kind == eSequenceKind.HdwRuntime)
                    yield return seq.CloneMe().WithKind(eSequenceKind.HdwRuntimeForPeak);
            }

            // Production sequences are left out for Syvono; cooling sequences are added only for
            // Galevo.
            if (AppSettings._.Brand != eBrand.Syvono)
            {
                foreach (var seq in _CreateProdKwhSequences(features.GatewayId, fillPercentage))
                    yield return seq;
            }

            // Brand is read only when enumeration reaches this point. Galevo also passes the
            // Syvono check, so it gets production and cooling sequences.
            if (AppSettings._.Brand == eBrand.Galevo)
            {
                foreach (var seq in _CreateCoolingKwhSequences(features.GatewayId, fillPercentage))
                    yield return seq;
            }
        }
    }
}
