/*
 * Builds serializable models that describe one weekly time program's daily plan chart: the chart
 * options, the slices of one weekday and a time/day pair. JsModelHelper wraps a
 * WeeklyProgViewModel and reads the time program, the plant and per-gateway or per-zone BSB data
 * through its injected database, app state and environment. DailyPlanOptionsJsModel(timeProg) sets
 * the mode, default, comfort, reduced and bounding temperatures, the tick sizes and the colours.
 * DailyPlanJsModel reuses that result for its default temperature and turns one weekday's slices
 * into DailySliceJsModel entries. The temperature colour bands come from two static tables and are
 * only attached when SetHeatingColors or SetCoolingColors is called on an options object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Presentation.Heating.JsModels
{
    /// <summary>
    /// Serializable chart options. Only properties marked DataMember are written, under the
    /// lower-case names given. The constructor values are a starting point that JsModelHelper
    /// overwrites field by field.
    /// </summary>
    [DataContract]
    public class DailyPlanOptionsJsModel : UtilsLite.ICloneable
    {
        /// <summary>
        /// Lazy iterator of ten temperature bands for the given system, yielded from the warmest
        /// band down to the coldest. Each call passes the smaller bound first. Neighbouring bands
        /// share an endpoint, for example 27–29 and 29–1000 meet at 29, and the outermost bands run
        /// out to 1000 and -1000. Any system other than Metric takes the second table.
        /// </summary>
        public static IEnumerable<ColorByTempItemModel> HeatingColors(eMeasurementSystem umSys)
        {
            if (umSys == eMeasurementSystem.Metric)
            {
                yield return new ColorByTempItemModel(29, 1000, "#B3565A");
                yield return new ColorByTempItemModel(27, 29, "#BC6456");
                yield return new ColorByTempItemModel(25, 27, "#C67352");
                yield return new ColorByTempItemModel(23, 25, "#D0824E");
                yield return new ColorByTempItemModel(21, 23, "#D88D4A");
                yield return new ColorByTempItemModel(19, 21, "#DE9548");
                yield return new ColorByTempItemModel(17, 19, "#E9A644");
                yield return new ColorByTempItemModel(15, 17, "#EFAE41");
                yield return new ColorByTempItemModel(13, 15, "#F8BB3E");
                yield return new ColorByTempItemModel(-1000, 13, "#FCD579");
            }
            else
            {
                yield return new ColorByTempItemModel(83, 1000, "#B3565A");
                yield return new ColorByTempItemModel(80, 83, "#BC6456");
                yield return new ColorByTempItemModel(76, 80, "#C67352");
                yield return new ColorByTempItemModel(73, 76, "#D0824E");
                yield return new ColorByTempItemModel(69, 73, "#D88D4A");
                yield return new ColorByTempItemModel(65, 69, "#DE9548");
                yield return new ColorByTempItemModel(61, 65, "#E9A644");
                yield return new ColorByTempItemModel(58, 61, "#EFAE41");
                yield return new ColorByTempItemModel(55, 58, "#F8BB3E");
                yield return new ColorByTempItemModel(-1000, 55, "#FCD579");
            }
        }

        /// <summary>
        /// Uses the same band edges as HeatingColors for each system, but yields them from the
        /// coldest band upwards with its own colour list. Anything that relies on band order
        /// therefore sees the opposite direction from the heating table.
        /// </summary>
        public static IEnumerable<ColorByTempItemModel> CoolingColors(eMeasurementSystem umSys)
        {
            if (umSys == eMeasurementSystem.Metric)
            {
                yield return new ColorByTempItemModel(-1000, 13, "#3660F6");
                yield return new ColorByTempItemModel(13, 15, "#5971DE");
                yield return new ColorByTempItemModel(15, 17, "#6D7AC3");
                yield return new ColorByTempItemModel(17, 19, "#8284AE");
                yield return new ColorByTempItemModel(19, 21, "#938B9C");
                yield return new ColorByTempItemModel(21, 23, "#C59C83");
                yield return new ColorByTempItemModel(23, 25, "#D3A36E");
                yield return new ColorByTempItemModel(25, 27, "#DDA95F");
                yield return new ColorByTempItemModel(27, 29, "#ECB24A");
                yield return new ColorByTempItemModel(29, 1000, "#F5B73C");
            }
            else
            {
                yield return new ColorByTempItemModel(-1000, 55, "#3660F6");
                yield return new ColorByTempItemModel(55, 58, "#5971DE");
                yield return new ColorByTempItemModel(58, 61, "#6D7AC3");
                yield return new ColorByTempItemModel(61, 65, "#8284AE");
                yield return new ColorByTempItemModel(65, 69, "#938B9C");
                yield return new ColorByTempItemModel(69, 73, "#C59C83");
                yield return new ColorByTempItemModel(73, 76, "#D3A36E");
                yield return new ColorByTempItemModel(76, 80, "#DDA95F");
                yield return new ColorByTempItemModel(80, 83, "#ECB24A");
                yield return new ColorByTempItemModel(83, 1000, "#F5B73C");
            }
        }

        /// <summary>
        /// ColorByTempItems is not set here and stays null until SetHeatingColors or
        /// SetCoolingColors runs.
        /// </summary>
        public DailyPlanOptionsJsModel()
        {
            Width = 310;
            Height = 550;

            DefaultTemp = 0;
            Mode = eMode.ComfortOrReduced;
            DefaultTemp = 0;
            ComfortTemp = 20;
            ReducedTemp = 16;
            LowerTemp = 16;
            UpperTemp = 25;
            TimeTick = 15;
            TempTick = 0.5M;

            ComfortColor = "#fc6a3c";
            ReducedColor = "#fccb46";

            TemperaturesHidden = false;

            ReducedText = "";
            ComfortText = "";
            IsDarkMode = false;
        }

        [DataMember(Name = "width")]
        public int Width { get; set; }
        [DataMember(Name = "height")]
        public int Height { get; set; }

        [DataMember(Name = "defaultTemp")]
        public decimal DefaultTemp { get; set; }
        [DataMember(Name = "comfortTemp")]
        public decimal ComfortTemp { get; set; }
        [DataMember(Name = "reducedTemp")]
        public decimal ReducedTemp { get; set; }
        [DataMember(Name = "lowerTemp")]
        public decimal LowerTemp { get; set; }
        [DataMember(Name = "upperTemp")]
        public decimal UpperTemp { get; set; }

        [DataMember(Name = "mode")]
        public eMode Mode { get; set; }
        [DataMember(Name = "tempTick")]
        public decimal TempTick { get; set; }
        [DataMember(Name = "timeTick")]
        public int TimeTick { get; set; }

        [DataMember(Name = "comfortColor")]
        public string ComfortColor { get; set; }
        [DataMember(Name = "reducedColor")]
        public string ReducedColor { get; set; }

        [DataMember(Name = "temperaturesHidden")]
        public bool TemperaturesHidden { get; set; }

        [DataMember(Name = "reducedText")]
        public string ReducedText { get; set; }

        [DataMember(Name = "comfortText")]
        public string ComfortText { get; set; }

        /// <summary>
        /// Each inner list is one band flattened by ColorByTempItemModel.ToArray, so its element
        /// order is whatever that method produces.
        /// </summary>
        [DataMember(Name = "colorByTempItems")]
        public List<List<object>> ColorByTempItems { get; set; }

        [DataMember(Name = "isDarkMode")]
        public bool IsDarkMode { get; set; }

        /// <summary>
        /// Runs the lazy band sequence once and stores it as a new list, replacing any earlier
        /// bands. The serialized value is therefore fixed at call time.
        /// </summary>
        public void SetHeatingColors(eMeasurementSystem umSys)
        {
            ColorByTempItems = HeatingColors(umSys).Select(x => x.ToArray()).ToList();
        }

        /// <summary>
        /// Same as SetHeatingColors but with the cooling table. Whichever of the two runs last
        /// wins.
        /// </summary>
        public void SetCoolingColors(eMeasurementSystem umSys)
        {
            ColorByTempItems = CoolingColors(umSys).Select(x => x.ToArray()).ToList();
        }

        /// <summary>
        /// Copies every data member into a new instance. ColorByTempItems copies only the list
        /// reference, so the clone and the original share the same band lists, and a change to
        /// those lists shows in both.
        /// </summary>
        public object Clone()
        {
            return new DailyPlanOptionsJsModel
            {
                DefaultTemp = DefaultTemp,
                ComfortColor = ComfortColor,
                ComfortTemp = ComfortTemp,
                Height = Height,
                LowerTemp = LowerTemp,
                Mode = Mode,
                ReducedColor = ReducedColor,
                ReducedTemp = ReducedTemp,
                TempTick = TempTick,
                TemperaturesHidden = TemperaturesHidden,
                TimeTick = TimeTick,
                UpperTemp = UpperTemp,
                Width = Width,
                ReducedText = ReducedText,
                ComfortText = ComfortText,
                ColorByTempItems = ColorByTempItems,
                IsDarkMode = IsDarkMode
            };
        }
    }

    /// <summary>
    /// One slice of a day. From is the slice start as a short time string. Temp is either a raw
    /// temperature id or a converted temperature, depending on the plan mode set in
    /// DailyPlanJsModel.
    /// </summary>
    [DataContract]
    public class DailySliceJsModel : UtilsLite.ICloneable
    {
        [DataMember(Name = "from")]
        public string From { get; set; }

        [DataMember(Name = "temp")]
        public decimal Temp { get; set; }

        public object Clone() => new DailySliceJsModel { From = From, Temp = Temp };
    }

    /// <summary>
    /// Builds the chart models for the program of one WeeklyProgViewModel. Every builder method
    /// reads through the three Injectable members, so they must be usable before any builder is
    /// called.
    /// </summary>
    public class JsModelHelper
    {
        private readonly WeeklyProgViewModel m_model;

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

        /// <summary>
        /// The view model is required: ProgId, PlantLocalTime and the comfort/reduced values are
        /// all read from it later.
        /// </summary>
        public JsModelHelper(WeeklyProgViewModel model)
        {
            Check
                .That<PreCondition>()
                .WithId("191023144050")
                .IsNotNull(model);

            m_model = model;
        }

        /// <summary>
        /// Program id of the wrapped view model. The reduced-temperature checks below use this id,
        /// not the ProgId of a TimeProg passed into a builder.
        /// </summary>
        public eProgId ProgId => m_model.ProgId;

        /// <summary>
        /// Looks up the stored time program for the current gateway and this helper's ProgId, then
        /// builds the options from it.
        /// </summary>
        public DailyPlanOptionsJsModel DailyPlanOptionsJsModel()
        {
            var timeProg = Database.@_.TimeProgs.GetOrDefault(AppState.@_.CurrentGatewayId, ProgId);

            return DailyPlanOptionsJsModel(timeProg);
        }

        /// <summary>
        /// The day name comes from the system culture's DayNames, indexed by the DayOfWeek value;
        /// both start with Sunday at 0.
        /// </summary>
        public DailyPlanJsModel DailyPlanJsModel(TimeProg timeProg, DayOfWeek dayOfWeek, CultureInfo italianCulture)
        {
            Check
                .That<PreCondition>()
                .WithId("191023130942")
                .IsNotNull(timeProg)
                .WithId("191023130951")
                .IsTrue(dayOfWeek.IsValid())
                .WithId("191023131825")
                .IsNotNull(italianCulture)
                .WithId("191023131833")
                .IsTrue(italianCulture.Name.StartsWith("it"));

            // Built here for its DefaultTemp, so the day plan shares the options' default: 0 in
            // ComfortOrReduced mode, or the highest or lowest allowed temperature in TempRange
            // mode.
            var options = DailyPlanOptionsJsModel(timeProg);

            var id = (int) dayOfWeek;
            var name = AppEnvironment.@_.SystemCulture.DateTimeFormat.DayNames[id];

            var defaultTemp = options.DefaultTemp;

            var slices = new List<DailySliceJsModel>();

            var weeklyPlan = timeProg.WeeklyPlan;

            foreach (var slice in weeklyPlan[dayOfWeek].Slices)
            {
                var from = slice.LowerBound.ToShortTimeString();

                decimal temp;

                // In ComfortOrReduced mode the slice keeps its TemperatureId, so Temp holds a
                // level id rather than degrees. In other modes the id goes through the weekly
                // plan's converter to become a temperature.
                if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
                {
                    temp = slice.TemperatureId;
                }
                else
                {
                    temp = weeklyPlan.Convert.FromId(slice.TemperatureId);
                }

                slices.Add(new DailySliceJsModel {From = from, Temp = temp});
            }

            var plan = new DailyPlanJsModel
                       {
                           Id = id,
                           Name = name,
                           DefaultTemp = defaultTemp,
                           Slices = slices
                       };

            // Now is set only when the plant's local time falls on the requested weekday; for
            // other days it is not assigned.
            var now = m_model.PlantLocalTime();

            if (now.DayOfWeek == dayOfWeek)
            {
                plan.Now = now.TimeOfDay.ToShortTimeString();
            }

            return plan;
        }

        /// <summary>
        /// Reads the plant for the current gateway and the program's weekly plan, and fills every
        /// option except the colour bands.
        /// </summary>
        public DailyPlanOptionsJsModel DailyPlanOptionsJsModel(TimeProg timeProg)
        {
            var plant = Database.@_.Plants.Get(AppState.@_.CurrentGatewayId);

            var result = new DailyPlanOptionsJsModel
                         {
                             IsDarkMode = AppEnvironment.@_.IsDarkMode,
                         };

            var wp = timeProg.WeeklyPlan;

            result.Mode = eMode.ComfortOrReduced;

            // In TempRange mode the comfort value is a fixed threshold that depends on the program
            // kind and the measurement system, not the view model's setpoint.
            if (wp.Mode == eTimeProgMode.TempRange)
            {
                result.Mode = eMode.TempRange;
                result.ComfortTemp = _ComfortThreshold(timeProg);

                // Example: allowed temperatures from 5 to 30 give a default of 30 for a cooling
                // program and 5 for any other program.
                var upper = wp.AllowedTemperatures().Max();
                var lower = wp.AllowedTemperatures().Min();

                result.DefaultTemp = ProgIdHelper.IsCoolingProg(timeProg.ProgId) ? upper : lower;
            }
            else
            {
                result.DefaultTemp = 0;
                // Comfort and reduced come from the view model's current values, read through
                // .Value.
                result.ComfortTemp = m_model.ComfortTemp.Value;
                result.ReducedTemp = m_model.ReducedTemp.Value;

                // When no reduced setpoint exists, a fixed value is shown instead. Cooling shows
                // 30 labelled "OFF", heating shows 16, and any other program shows 40.
                if (!_HasReducedTemp(plant))
                {
                    if (ProgIdHelper.IsCoolingProg(timeProg.ProgId))
                    {
                        result.ReducedTemp = 30;
                        result.ReducedText = "OFF";
                    }
                    else if (ProgIdHelper.IsHeatingProg(timeProg.ProgId))
                    {
                        result.ReducedTemp = 16;
                    }
                    else
                    {
                        result.ReducedTemp = 40;
                    }
                }
            }

            // The bounds are set after the branch, so both modes get them from the allowed
            // temperatures, overriding the constructor's 16 and 25.
            result.UpperTemp = wp.AllowedTemperatures().Max();
            result.LowerTemp = wp.AllowedTemperatures().Min();

            result.TempTick = wp.TempTick;
            // BSB plants use a 10-minute time step; all other plants use 15.
            result.TimeTick = plant.IsBsb ? 10 : 15;

            // Extra is tested before the cooling check, so it keeps its own colours whatever
            // IsCoolingProg returns for it.
            if (timeProg.ProgId == eProgId.Extra)
            {
                result.ComfortColor = "#021c96";
                result.ReducedColor = "#90caf9";
            }
            else if (ProgIdHelper.IsCoolingProg(timeProg.ProgId))
            {
                result.ComfortColor = "#29b6f6";
                result.ReducedColor = "#cccccc";
            }
            else
            {
                result.ComfortColor = "#fc6a3c";
                result.ReducedColor = "#fccb46";
            }

            return result;
        }

        /// <summary>
        /// Heating is tested before cooling within each system. A program that is neither gets 122
        /// in US customary units or 50 otherwise. Any measurement system other than UsCustomary
        /// takes the second set of values.
        /// </summary>
        private static decimal _ComfortThreshold(TimeProg timeProg)
        {
            if (timeProg.MeasurementSystem == eMeasurementSystem.UsCustomary)
            {
                if (ProgIdHelper.IsHeatingProg(timeProg.ProgId))
                {
                    return 64.5M;
                }

                if (ProgIdHelper.IsCoolingProg(timeProg.ProgId))
                {
                    return 75M;
                }

                return 122M;
            }

            if (ProgIdHelper.IsHeatingProg(timeProg.ProgId))
            {
                return 18M;
            }

            if (ProgIdHelper.IsCoolingProg(timeProg.ProgId))
            {
                return 24M;
            }

            return 50M;
        }

        /// <summary>
        /// Non-BSB plants have a reduced setpoint for every program except cooling ones. BSB plants
        /// decide from the stored BSB data.
        /// </summary>
        private bool _HasReducedTemp(Plant plant)
        {
            Check
                .That<PreCondition>()
                .WithId("191023122238")
                .IsNotNull(plant);

            if (plant.IsBsb)
            {
                return _BsbHasReducedTemp(plant);
            }

            return !ProgIdHelper.IsCoolingProg(ProgId);
        }

        /// <summary>
        /// Missing BSB data in the database counts as having no reduced setpoint in both branches.
        /// </summary>
        private bool _BsbHasReducedTemp(Plant plant)
        {
            if (ProgId == eProgId.Extra)
            {
                // For the Extra program the answer comes from the plant-wide BSB record for this
                // gateway.
                var data = Database.@_.BsbPlantData.TryGet(plant.GatewayId);
                if (data == null)
                {
                    return false;
                }

                return data.DhwReducedTemp.IsDefined();
            }
            else
            {
                // Other programs are looked up per zone, using the zone derived from the helper's
                // ProgId.
                var zoneId = ProgIdHelper.Zone(ProgId).ValueOrDefault();

                var data = Database.@_.BsbZoneData.TryGet(plant.GatewayId, zoneId);
                if (data == null)
                {
                    return false;
                }

                // Which reduced setpoint counts depends on whether the zone is currently cooling,
                // not on whether the program itself is a cooling program.
                if (data.IsCoolingActive)
                {
                    return data.CoolReducedTemp.IsDefined();
                }

                return data.ChReducedTemp.IsDefined();
            }
        }
    }

    /// <summary>
    /// Serializable pair of a time string and a weekday, written as "time" and "day".
    /// </summary>
    [DataContract]
    public class NowJsModel

    {
        [DataMember(Name = "time")]
        public string Time { get; set; }

        [DataMember(Name = "day")]
        public DayOfWeek Day { get; set; }
    }
}
