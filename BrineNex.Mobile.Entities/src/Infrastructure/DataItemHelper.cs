namespace BrineNex.Mobile.Entities.Infrastructure
{
    #region Usings

    using BrineNex.Common.UnitOfMeasures;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    #endregion

    /// <summary>
    /// Holds no state; each method works only on its arguments.
    /// </summary>
    public static class DataItemHelper
    {
        /// <summary>
        /// A null item yields Range&lt;decimal&gt;.Empty instead of throwing; otherwise Min and Max
        /// are passed on as stored, without any ordering check.
        /// </summary>
        public static Range<decimal> Range(this DataItem self)
        {
            if (self==null)
            {
                return UtilsLite.Range<decimal>.Empty;
            }
            else
            {
                return new Range<decimal>(self.Min,self.Max);
            }
        }

        /// <summary>
        /// Any nonzero Value counts as true, so 1, 2 and -1 all read as true. Unlike ToBoolean, the
        /// IsError, IsInvalid and IsHidden flags are not consulted, so a flagged item with a
        /// nonzero value still reads as true here.
        /// </summary>
        public static bool IsTruthy(this DataItem self)
        {
            if (self==null)
            {
                return false;
            }
            else
            {
                return self.Value!=0;
            }
        }

        /// <summary>
        /// Reads an enum-kind DataItem back into an OptionVariable&lt;T&gt;: Value becomes the
        /// active option and Options becomes the allowed set. ToDataItem&lt;T&gt; is the reverse.
        /// </summary>
        public static OptionVariable<T> ToOptionVariable<T>(
            this DataItem self
            )
            where T : struct, IComparable, IFormattable
        {
            // Returns an empty OptionVariable rather than null, so callers get an object back on
            // every path.
            if (self==null || self.IsError || self.IsInvalid || self.IsHidden)
            {
                return new OptionVariable<T>();
            }
            // The kind assertion runs only after the flag filter, so a flagged item of any kind is
            // tolerated.
            Check.That<Assertion>().WithId("190927085241").IsTrue(self.Kind==eDataItemKind.Enum);

            // The explicit decimal-to-int cast truncates toward zero, so 2.7 becomes 2, and it
            // throws OverflowException for a value outside the int range.
            var active = (int) self.Value;

            var activeOrInvalid = UtilsLite.EnumHelper<T>.ParseOrInvalid(active);
            // If the active value matches no member of T, the whole variable comes back empty,
            // even when the option list itself is valid.
            if (activeOrInvalid.IsInvalid())
            {
                return new OptionVariable<T>();
            }
            else
            {
                // A null Options list counts as empty, and option codes that don't parse to a
                // member of T are dropped rather than failing the conversion.
                var allowedOptions
                    = self
                        .Options
                        .EmptyIfNull()
                        .Select(x => UtilsLite.EnumHelper<T>.ParseOrInvalid(x))
                        .Where(x => x.IsValid())
                        ;

                return new OptionVariable<T>(activeOrInvalid,allowedOptions);
            }
        }

        /// <summary>
        /// Option codes and their texts are built from AllowedOptions in the same order, so index i
        /// in Options and in OptionTexts describe the same option. Min, Max and Step keep their
        /// defaults.
        /// </summary>
        public static DataItem ToDataItem<T>(
            this OptionVariable<T> self
            )
            where T : struct, IComparable, IFormattable
        {
            // OptionVariableHelper.IsDefined requires at least one allowed option, so a variable
            // with an active value but an empty option list yields null.
            if (self==null || !self.IsDefined())
            {
                return null;
            }

            // Convert.ToInt32 on an enum member gives its underlying number, so a member whose
            // value is 3 is stored as Value 3; each text is the member name from ToString.
            return new DataItem
                   {
                       Kind = eDataItemKind.Enum,
                       Value = Convert.ToInt32(self.Value),
                       Options = self.AllowedOptions.Select(x => Convert.ToInt32(x)).ToList(),
                       OptionTexts = self.AllowedOptions.Select(x => x.ToString()).ToList(),
                   };
        }

        /// <summary>
        /// The decimals argument only sets Decimals for display; Value, Min, Max and Step are not
        /// rounded to it.
        /// </summary>
        public static DataItem ToDataItem(
            this NumericVariable self,
            int decimals=0
            )
        {
            // NumericVariableHelper.IsDefined treats Step, Min and Max all near zero as undefined,
            // so such a variable yields null even when its Value is nonzero.
            if (self==null || !self.IsDefined())
            {
                return null;
            }

            // Convert.ToDecimal throws OverflowException when a double is NaN, infinite or beyond
            // the decimal range.
            return new DataItem
                   {
                       Kind = eDataItemKind.Numeric,
                       Value = Convert.ToDecimal(self.Value),
                       Min = Convert.ToDecimal(self.Min),
                       Max = Convert.ToDecimal(self.Max),
                       Step = Convert.ToDecimal(self.Step),
                       Decimals = decimals,
                   };
        }

        /// <summary>
        /// Encodes a Deroga as a numeric item with the fixed range 10 to 30, step 0.5 and one
        /// decimal, whatever the source holds.
        /// </summary>
        public static DataItem ToDataItem(
            this Deroga self
            )
        {
            if (self==null)
            {
                return null;
            }

            // The positive-temperature assertion applies only when enabled, because a disabled
            // Deroga never uses Temperature.
            if (self.Enabled)
            {
                Check.That<Assertion>().WithId("190927171718").IsTrue(self.Temperature>0);
            }

            // A disabled Deroga is stored as Value 0, which lies below Min 10 and so differs from
            // every value in the range; an enabled one carries its Temperature.
            var res = new DataItem
                      {
                          Kind = eDataItemKind.Numeric,
                          Value = self.Enabled ? self.Temperature : 0,
                          Min= Convert.ToDecimal(10),
                          Max= Convert.ToDecimal(30),
                          Step = Convert.ToDecimal(0.5),
                          Decimals = 1,
                      };
            // ExpiresOn is copied only when enabled, so a disabled Deroga leaves the item's
            // default expiry.
            if (self.Enabled)
            {
                res.ExpiresOn = self.ExpiresOn;
            }
            return res;
        }

        /// <summary>
        /// Encodes true as 1 and false as 0, with {0,1} as options and no option texts. ToBoolean
        /// and IsTruthy read it back, treating any nonzero value as true.
        /// </summary>
        public static DataItem ToBooleanDataItem(
            this bool self
            )
        {
            return new DataItem
                   {
                       Kind = eDataItemKind.Boolean,
                       Value = self ? 1 : 0,
                       Options = new List<int> {0,1},
                   };
        }

        /// <summary>
        /// No value yields null rather than an item holding 0.
        /// </summary>
        public static DataItem ToReadOnlyDataItem(
            this double? self,
            int decimals=0
            )
        {
            if (!self.HasValue)
            {
                return null;
            }
            return self.Value.ToReadOnlyDataItem(decimals);
        }

        /// <summary>
        /// Min and Max are set to the int extremes and Step to 0, so the item declares no usable
        /// bounds or step. IsReadOnly is set here; WithReadOnly can change it later.
        /// </summary>
        public static DataItem ToReadOnlyDataItem(
            this double self,
            int decimals = 0
            )
        {
            return new DataItem
                   {
                       Kind = eDataItemKind.Numeric,
                       Value = Convert.ToDecimal(self),
                       Min = int.MinValue,
                       Max = int.MaxValue,
                       Step= 0,
                       Decimals = decimals,
                       IsReadOnly = true,
                   };
        }

        /// <summary>
        /// Null passes straight through, so this can follow a converter that returned null, such as
        /// ToDataItem on an undefined variable. The zone is stored unchecked, unlike Zone, which
        /// requires 1 to 6.
        /// </summary>
        public static DataItem WithKey(
            this DataItem self,
            string gatewayId,
            int zone,
            eDataItemId itemId
            )
        {
            if (self!=null)
            {
                self.GatewayId = gatewayId;
                self.Zone = zone;
                self.ItemId = itemId;
            }
            return self;
        }

        /// <summary>
        /// Like WithKey, it changes the item in place and returns the same instance, or null for
        /// null.
        /// </summary>
        public static DataItem WithReadOnly(
            this DataItem self,
            bool isReadOnly
            )
        {
            if (self!=null)
            {
                self.IsReadOnly = isReadOnly;
            }
            return self;
        }

        /// <summary>
        /// Reverse of ToDataItem(NumericVariable): the decimal fields are cast to double, which can
        /// lose precision, and Decimals is dropped.
        /// </summary>
        public static NumericVariable ToNumericVariable(
            this DataItem self
            )
        {
            // Flagged or null items yield an empty NumericVariable, not null.
            if (self==null || self.IsError || self.IsInvalid || self.IsHidden)
            {
                return new NumericVariable();
            }
            Check.That<Assertion>().WithId("190927094341").IsTrue(self.Kind==eDataItemKind.Numeric);
            return new NumericVariable
                   (
                    min:(double) self.Min,
                    max:(double) self.Max,
                    value:(double) self.Value,
                    step:(double) self.Step
                   );
        }

        /// <summary>
        /// Gives null for absent items, so null means "no usable value" and is never a numeric
        /// zero.
        /// </summary>
        public static double? ToDouble(
            this DataItem self
            )
        {
            if (self==null || self.IsError || self.IsInvalid || self.IsHidden)
            {
                return null;
            }
            Check.That<Assertion>().WithId("190927100859").IsTrue(self.Kind==eDataItemKind.Numeric);
            return (double) self.Value;
        }

        /// <summary>
        /// No kind check is made, so a numeric item holding 0.5 reads as true. Null means the item
        /// is absent or flagged.
        /// </summary>
        public static bool? ToBoolean(
            this DataItem self
            )
        {
            if (self==null || self.IsError || self.IsInvalid || self.IsHidden)
            {
                return null;
            }
            return self.Value!=0;
        }

        /// <summary>
        /// Only Holiday, ZoneDeroga and ZoneFireplace return false; every other id returns true,
        /// including ids that HasZone and Semantic reject.
        /// </summary>
        public static bool IsBoundToMenuItem(
            this eDataItemId self
            )
        {
            switch (self)
            {
                case eDataItemId.Holiday:
                case eDataItemId.ZoneDeroga:
                case eDataItemId.ZoneFireplace:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Zone 0 marks a plant-wide identifier. The precondition rejects zone-scoped ids, and
        /// HasZone throws ArgumentOutOfRangeException for ids it does not list.
        /// </summary>
        public static DataItemIdentifier Plant(
            this eDataItemId self
            )
        {
            Check.That<PreCondition>().WithId("191230093603").IsTrue(!HasZone(self));
            return new DataItemIdentifier(self,0);
        }

        /// <summary>
        /// Zones are numbered 1 to 6, so Zone(eDataItemId.ZoneMode, 3) passes, while zone 0 or 7,
        /// or a plant-wide id such as PlantMode, fails a precondition.
        /// </summary>
        public static DataItemIdentifier Zone(
            this eDataItemId self,
            int zone
            )
        {
            Check
                .That<PreCondition>()
                .WithId("191230093713").IsTrue(zone>=1 && zone<=6)
                .WithId("191230093706").IsTrue(HasZone(self))
                ;
            return new DataItemIdentifier(self,zone);
        }

        /// <summary>
        /// A lazy iterator with 13 ids by default; excludeReadOnly set to true skips the first four
        /// and yields the last nine. All 13 are plant-wide in HasZone, so each can be passed to
        /// Plant.
        /// </summary>
        public static IEnumerable<eDataItemId> SlpDataItems(
            bool excludeReadOnly = false
            )
        {
            if (!excludeReadOnly)
            {
                yield return eDataItemId.SlpMeasuredDhwTemp;
                yield return eDataItemId.SlpDesiredDhwTemp;
                yield return eDataItemId.SlpHcHpSupported;
                yield return eDataItemId.SlpDhwGreenTemp;
            }

            yield return eDataItemId.SlpDhwComfortTemp;
            yield return eDataItemId.SlpDhwEconomyTemp;
            yield return eDataItemId.SlpDhwOperMode;
            yield return eDataItemId.SlpTemporaryBoostOnOff;
            yield return eDataItemId.SlpAntilegionellaOnOff;
            yield return eDataItemId.SlpDhwTempMax;
            yield return eDataItemId.SlpDhwTempMin;
            yield return eDataItemId.SlpPreheatingOnOff;
            yield return eDataItemId.SlpDhwProgOrManual;
        }

        /// <summary>
        /// False means plant-wide and true means per zone. Any id not listed throws, so a new
        /// eDataItemId must be added here before Plant or Zone can use it.
        /// </summary>
        public static bool HasZone(
            this eDataItemId self
            )
        {
            switch (self)
            {
                case eDataItemId.PlantReducedData:
                case eDataItemId.TimeProgData:
                case eDataItemId.PlantMode:
                case eDataItemId.DhwMode:
                case eDataItemId.DhwTemp:
                case eDataItemId.OutsideTemp:
                case eDataItemId.DhwStorageTemperature:
                case eDataItemId.DhwTimeProgComfortTemp:
                case eDataItemId.DhwTimeProgEconomyTemp:
                case eDataItemId.Weather:
                case eDataItemId.ChFlowTemp:
                case eDataItemId.AutomaticThermoregulation:
                case eDataItemId.Holiday:
                case eDataItemId.IsFlameOn:
                case eDataItemId.IsResistorOn:
                case eDataItemId.IsHeatingPumpOn:
                case eDataItemId.HeatingCircuitPressure:
                case eDataItemId.IsDhwBoost:
                case eDataItemId.HybridTankChargeMode:
                case eDataItemId.IsQuite:
                case eDataItemId.HybridMode:
                case eDataItemId.AntilegionellaOnOff:
                case eDataItemId.AntilegionellaTemp:
                case eDataItemId.AntilegionellaFreq:
                case eDataItemId.SlpMeasuredDhwTemp:
                case eDataItemId.SlpDesiredDhwTemp:
                case eDataItemId.SlpDhwComfortTemp:
                case eDataItemId.SlpDhwEconomyTemp:
                case eDataItemId.SlpDhwGreenTemp:
                case eDataItemId.SlpHcHpSupported:
                case eDataItemId.SlpDhwProgOrManual:
                case eDataItemId.SlpDhwOperMode:
                case eDataItemId.SlpTemporaryBoostOnOff:
                case eDataItemId.SlpAntilegionellaOnOff:
                case eDataItemId.SlpDhwTempMax:
                case eDataItemId.SlpDhwTempMin:
                case eDataItemId.SlpPreheatingOnOff:
                case eDataItemId.VmcState:
                case eDataItemId.VmcBoostMode:
                case eDataItemId.VmcImmediateBoost:
                case eDataItemId.VmcCovSetpoint:
                case eDataItemId.VmcHumiditySetpoint:
                case eDataItemId.BufferControlMode:
                case eDataItemId.BufferTimeProgComfortHeatingTemp:
                case eDataItemId.BufferTimeProgComfortCoolingTemp:
                case eDataItemId.BufferTimeProgEconomyHeatingTemp:
                case eDataItemId.BufferTimeProgEconomyCoolingTemp:
                case eDataItemId.ChFlowSetpointTemp:
                // Plant items the demo plants hold.
                case eDataItemId.Antilegionella:
                case eDataItemId.ConventionalBoiler:
                case eDataItemId.CoolingBufferSetpoint:
                case eDataItemId.Dg1:
                case eDataItemId.Dg2:
                case eDataItemId.DhwTemperatureSetpoint:
                case eDataItemId.FastPartialVacation:
                case eDataItemId.FlowTemperature1:
                case eDataItemId.FlowTemperature2:
                case eDataItemId.FlowTemperature3:
                case eDataItemId.FlowTemperature4:
                case eDataItemId.HeatingBufferSetpoint:
                case eDataItemId.HeatingElement:
                case eDataItemId.HybridBufferSetpoint:
                case eDataItemId.HybridBufferSetpointCool:
                case eDataItemId.HybridDhwSetpoint:
                case eDataItemId.SetPointAdjustment:
                case eDataItemId.SlowPartialVacation:
                case eDataItemId.SlpOperMode:
                case eDataItemId.SlpProgramOrManual:
                case eDataItemId.SolarPump:
                case eDataItemId.TemperatureExternal:
                case eDataItemId.VaporCompressionCycles:
                // Plant items of the home data request.
                case eDataItemId.DHWPresent:
                case eDataItemId.GWRealTime:
                case eDataItemId.OutdoorTemp:
                case eDataItemId.OutdoorTempAtm:
                case eDataItemId.PWMinTemp:
                // Hot-water items of the time program.
                case eDataItemId.Setting_DhwProgComfortSetPointTemperature:
                case eDataItemId.Setting_DhwProgEconomySetPointTemperature:
                case eDataItemId.Setting_SLP_DhwComfortSetPointTemperature:
                case eDataItemId.Setting_SLP_DhwEconomySetPointTemperature:
                case eDataItemId.Setting_SLP_PreHeatingIsActive:
                case eDataItemId.SpGas:
                case eDataItemId.SpElectric:
                case eDataItemId.ItsSetpoint:
                case eDataItemId.ItsDelta:
                case eDataItemId.ItsSlpSetpoint:
                // Plant items the holiday operation reads back.
                case eDataItemId.HolidayDeltaCH:
                case eDataItemId.HolidayDeltaDHW:
                // Plant data the holiday and temperature operations read back.
                case eDataItemId.GetHomeData:
                case eDataItemId.BsbPlantData:
                // Plant item the SLP hot water operations read back.
                case eDataItemId.SlpDhwStatus:
                // Plant items the plant settings screen shows.
                case eDataItemId.TS_PUMP:
                case eDataItemId.ModeSilence:
                case eDataItemId.TS_WATER_PRESSURE:
                    return false;

                case eDataItemId.ZoneMode:
                case eDataItemId.ZoneMeasuredTemp:
                case eDataItemId.ZoneAntiFreezeTemp:
                case eDataItemId.ZoneDesiredTemp:
                case eDataItemId.ZoneComfortTemp:
                case eDataItemId.ZoneEconomyTemp:
                case eDataItemId.ZoneHeatRequest:
                case eDataItemId.IsZonePilotOn:
                case eDataItemId.ZoneDeroga:
                case eDataItemId.ZoneFireplace:
                case eDataItemId.VirtTempSetpointHeat:
                case eDataItemId.VirtTempSetpointCool:
                case eDataItemId.VirtComfortTemp:
                case eDataItemId.VirtReducedTemp:
                case eDataItemId.VirtTempOffsetHeat:
                case eDataItemId.VirtTempOffsetCool:
                case eDataItemId.ZoneComfortCoolingTemp:
                case eDataItemId.ZoneEconomyCoolingTemp:
                case eDataItemId.ZoneName:
                case eDataItemId.PreHeatingOnOff:
                case eDataItemId.PreHeatingRunning:
                case eDataItemId.HeatingFlowTemp:
                case eDataItemId.CoolingFlowTemp:
                case eDataItemId.HeatingFlowOffset:
                case eDataItemId.CoolingFlowOffset:
                // Zone items of the home data request.
                case eDataItemId.ZoneReducedData:
                case eDataItemId.AutoThermoregulationType:
                case eDataItemId.CSetPoint:
                case eDataItemId.HSetPoint:
                case eDataItemId.HeatingCurveOffset:
                case eDataItemId.HeatingCurveSlope:
                case eDataItemId.Mode:
                case eDataItemId.PreHeatingEnabled:
                case eDataItemId.PreHeatingTemp:
                case eDataItemId.SetAutomaticThermoregulation:
                case eDataItemId.Status:
                case eDataItemId.Temp:
                case eDataItemId.VirtualComfortTemp:
                case eDataItemId.VirtualConfig:
                case eDataItemId.VirtualHeatingCurve:
                case eDataItemId.VirtualHeatingOffset:
                case eDataItemId.VirtualReducedTemp:
                case eDataItemId.VirtualTempOffset:
                case eDataItemId.ZoneList:
                // Zone items of the time program.
                case eDataItemId.CurrentTemperature:
                case eDataItemId.Setting_ChComfortSetPointTemperature:
                case eDataItemId.Setting_ChEconomySetPointTemperature:
                case eDataItemId.Setting_CoolComfortSetPointTemperature:
                case eDataItemId.Setting_CoolEconomySetPointTemperature:
                case eDataItemId.SpTempWinter:
                case eDataItemId.SpTempSummer:
                case eDataItemId.SpTempWinterCool:
                case eDataItemId.SpTempSummerCool:
                // Zone items the zone mode operations read back.
                case eDataItemId.NextChange:
                case eDataItemId.ManualModeTemp:
                case eDataItemId.TimerTemp:
                // Zone data the holiday, derogation and temperature operations read back.
                case eDataItemId.GetZoneData:
                case eDataItemId.GetZoneDerogaString:
                case eDataItemId.GetZonePredictions:
                case eDataItemId.GetZoneGreenWarmLevelString:
                case eDataItemId.BsbZoneData:
                case eDataItemId.BsbHolidays:
                // Zone items of the time program temperatures.
                case eDataItemId.ChTimeProgComfortTemp:
                case eDataItemId.ChTimeProgEconomyTemp:
                case eDataItemId.VirtChTimeProgComfortTemp:
                case eDataItemId.VirtChTimeProgEconomyTemp:
                case eDataItemId.ChSetpointTimeProgCoolingConfort:
                case eDataItemId.ChSetpointTimeProgCoolingEconomy:
					return true;

                default:
                    // Unlisted ids fail loudly here instead of being given a scope by default.
                    throw new ArgumentOutOfRangeException(nameof(self));
            }
        }

        /// <summary>
        /// Puts an id into one of four classes: Setpoint, SlowChangingMeasure, Setting or
        /// SecondaryMeasure. The list is narrower than HasZone's: ZoneReducedData, for example, has
        /// a scope there but throws here.
        /// </summary>
        public static eDataItemSemantic Semantic(
            this eDataItemId self
            )
        {
            switch (self)
            {
                case eDataItemId.IsZonePilotOn:
                case eDataItemId.PlantMode:
                case eDataItemId.DhwTemp:
                case eDataItemId.DhwTimeProgComfortTemp:
                case eDataItemId.DhwTimeProgEconomyTemp:
                case eDataItemId.ZoneMode:
                case eDataItemId.ZoneDesiredTemp:
                case eDataItemId.ZoneComfortTemp:
                case eDataItemId.ZoneEconomyTemp:
                case eDataItemId.Holiday:
                case eDataItemId.ZoneDeroga:
                case eDataItemId.ZoneFireplace:
                case eDataItemId.VirtTempSetpointHeat:
                case eDataItemId.VirtTempSetpointCool:
                case eDataItemId.VirtComfortTemp:
                case eDataItemId.VirtReducedTemp:
                case eDataItemId.VirtTempOffsetHeat:
                case eDataItemId.VirtTempOffsetCool:
                case eDataItemId.SlpDesiredDhwTemp:
                case eDataItemId.SlpDhwComfortTemp:
                case eDataItemId.SlpDhwEconomyTemp:
                case eDataItemId.SlpDhwGreenTemp:
                case eDataItemId.BufferTimeProgComfortHeatingTemp:
                case eDataItemId.BufferTimeProgComfortCoolingTemp:
                case eDataItemId.BufferTimeProgEconomyHeatingTemp:
                case eDataItemId.BufferTimeProgEconomyCoolingTemp:
                case eDataItemId.ZoneComfortCoolingTemp:
                case eDataItemId.ZoneEconomyCoolingTemp:
                case eDataItemId.HeatingFlowTemp:
                case eDataItemId.CoolingFlowTemp:
                case eDataItemId.HeatingFlowOffset:
                case eDataItemId.CoolingFlowOffset:
                    return eDataItemSemantic.Setpoint;

                case eDataItemId.OutsideTemp:
                case eDataItemId.DhwStorageTemperature:
                case eDataItemId.Weather:
                case eDataItemId.ZoneMeasuredTemp:
                case eDataItemId.ZoneHeatRequest:
                case eDataItemId.SlpMeasuredDhwTemp:
                    return eDataItemSemantic.SlowChangingMeasure;

                case eDataItemId.ZoneName:
                case eDataItemId.DhwMode:
                case eDataItemId.ZoneAntiFreezeTemp:
                case eDataItemId.AutomaticThermoregulation:
                case eDataItemId.IsDhwBoost:
                case eDataItemId.HybridTankChargeMode:
                case eDataItemId.IsQuite:
                case eDataItemId.HybridMode:
                case eDataItemId.Antilegionella:
                case eDataItemId.AntilegionellaOnOff:
                case eDataItemId.AntilegionellaTemp:
                case eDataItemId.AntilegionellaFreq:
                case eDataItemId.SlpHcHpSupported:
                case eDataItemId.SlpDhwProgOrManual:
                case eDataItemId.SlpDhwOperMode:
                case eDataItemId.SlpTemporaryBoostOnOff:
                case eDataItemId.SlpAntilegionellaOnOff:
                case eDataItemId.SlpDhwTempMax:
                case eDataItemId.SlpDhwTempMin:
                case eDataItemId.SlpPreheatingOnOff:
                case eDataItemId.VmcBoostMode:
                case eDataItemId.VmcImmediateBoost:
                case eDataItemId.VmcCovSetpoint:
                case eDataItemId.VmcHumiditySetpoint:
                case eDataItemId.BufferControlMode:
                case eDataItemId.PreHeatingOnOff:
                case eDataItemId.PreHeatingRunning:
                case eDataItemId.PreHeatingEnabled:
                case eDataItemId.ModeSilence:
                    return eDataItemSemantic.Setting;

                case eDataItemId.ChFlowTemp:
                case eDataItemId.IsFlameOn:
                case eDataItemId.IsResistorOn:
                case eDataItemId.IsHeatingPumpOn:
                case eDataItemId.HeatingCircuitPressure:
                case eDataItemId.VmcState:
                case eDataItemId.ChFlowSetpointTemp:
                case eDataItemId.TS_PUMP:
                case eDataItemId.TS_WATER_PRESSURE:
                    return eDataItemSemantic.SecondaryMeasure;

                default:
                    // Any id outside the four groups throws, with no parameter name attached.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A null item throws NullReferenceException when ItemId is read, and an item whose ItemId
        /// Semantic does not list throws ArgumentOutOfRangeException.
        /// </summary>
        public static eDataItemSemantic Semantic(
            this DataItem self
            )
        {
            return Semantic(self.ItemId);
        }

        public static bool FetchedSuccessfully(
            this DataItem self
            )
        {
            if (self.IsError)
            {
                return false;
            }
            if (self.IsInvalid)
            {
                return false;
            }
            if (self.IsHidden)
            {
                return false;
            }
            return true;
        }
    }
}
