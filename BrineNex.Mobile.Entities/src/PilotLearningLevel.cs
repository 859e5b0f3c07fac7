/*
 * Builds a data item that carries a new value to write together with the value it replaces. Also
 * flags the operating modes that a program mode cannot drive.
 */
using BrineNex.Common.TimeProg;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
    public class SetDataItem : DataItem
    {
        /// <summary>
        /// Copies the source's descriptive fields and stores the requested value in Value. The
        /// source's current Value goes into PrevValue, so the old setting stays available after the
        /// change. A null source fails the precondition.
        /// </summary>
        public static SetDataItem New(DataItem source, decimal value)
        {
            Check.That<PreCondition>().WithId("191105151804").IsNotNull(source);
            return new SetDataItem
            {
                Value = value,
                PrevValue = source.Value,
                ItemId = source.ItemId,
                Zone = source.Zone,
                Min = source.Min,
                GatewayId = source.GatewayId,
                IsError = source.IsError,
                Options = source.Options,
                OptionTexts = source.OptionTexts,
                IsInvalid = source.IsInvalid,
                IsHidden = source.IsHidden,
                Max = source.Max,
                Step = source.Step,
                Kind = source.Kind,
                ExpiresOn = source.ExpiresOn,
                Decimals = source.Decimals,
                IsReadOnly = source.IsReadOnly,
                MeasurementSystem = source.MeasurementSystem,
                Key = source.Key,
                LastUpdate = source.LastUpdate,
                UnitLabel = source.UnitLabel,
                Culture = source.Culture
            };
        }

        public decimal PrevValue { get; set; }
    }

    public static class SlpOperModeHelper
    {
        public static bool IsNotSupportedByProgramMode(this eSlpOperMode self)
        {
            Check.That<Assertion>().WithId("181022124749").IsTrue(self.IsValid());
            // Only IMemory and HcHp count as unsupported. An invalid enum value fails the
            // assertion before this comparison runs.
            return self == eSlpOperMode.IMemory || self == eSlpOperMode.HcHp;
        }
    }
}
