/*
 * Produces demo energy sequences for a boiler-only plant: consumption kWh sequences, with
 * operative and weekend ones retagged as red outlier kinds, then production kWh sequences.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Demo
{
    public class BoilerSequencesFiller : SequencesFillerBase
    {
        public override int ExecOrder => 0;

        public override IEnumerable<Sequence> CreateSequences(PlantFeatures features, double fillPercentage)
        {
            // Heat-pump and hybrid plants get an empty result; as an iterator, nothing runs until
            // the caller enumerates.
            if (features.IsHpSystem || features.IsHybridSystem)
            {
                yield break;
            }

            foreach (var seq in _CreateConsKwhSequences(features.GatewayId, fillPercentage))
            {
                // Operative becomes OutliersRedFirst and Weekend becomes OutliersRedSecond, each
                // through CloneMe rather than the sequence itself; other kinds pass through as is.
                if (seq.Kind == eSequenceKind.Operative)
                {
                    yield return seq.CloneMe().WithKind(eSequenceKind.OutliersRedFirst);
                }
                else if (seq.Kind == eSequenceKind.Weekend)
                {
                    yield return seq.CloneMe().WithKind(eSequenceKind.OutliersRedSecond);
                }
                else
                {
                    yield return seq;
                }
            }

            foreach (var seq in _CreateProdKwhSequences(features.GatewayId, fillPercentage))
            {
                yield return seq;
            }
        }
    }
}
