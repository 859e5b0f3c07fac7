/*
 * Turns demo gateway ids and plain int values into display text, reading almost every string from
 * the resources of the context given at construction. PlantName reports no match as None rather
 * than throwing. The three TextFor methods cast the int to an enum and switch on it, throwing for
 * any value they have no case for. ZoneNames builds a fixed-order list in which callers depend on
 * each entry's position. The class keeps no state besides the context, so its methods can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Demo;
using UtilsLite.Extensions;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Supplies localized texts for the demo plants and their screens.
    /// </summary>
    public class DemoTextProvider :
        IDemoTextProvider
    {
        /// <summary>
        /// This is the only field. Every text is looked up again through its Resources on each
        /// call, so results depend on how this context resolves resources.
        /// </summary>
        readonly Context m_context;

        /// <summary>
        /// The context is not checked for null. A null context fails only when a method first reads
        /// Resources.
        /// </summary>
        public DemoTextProvider(Context context)
        {
            m_context = context;
        }

        /// <summary>
        /// Unknown gateway ids give None. The checks run in order, and the first match wins.
        /// </summary>
        public Option<string> PlantName(string gatewayId)
        {
            // A gateway id matching more than one demo check still gets a single name, taken from
            // the first check that matches.
            if (DemoPlant.IsGalevo(gatewayId))
                return Option<string>.Some(m_context.Resources.GetText(Resource.String.model_galevo));

            if (DemoPlant.IsHeatingPump(gatewayId))
                return Option<string>.Some(m_context.Resources.GetText(Resource.String.diag_heat_pump));

            if (DemoPlant.IsHybrid(gatewayId))
                return Option<string>.Some(m_context.Resources.GetText(Resource.String.model_hybrid));

            // Callers must handle None for any id that none of the three demo checks accepts.
            return Option<string>.None;
        }

        /// <summary>
        /// The order of the entries is fixed: three fixed titles, then four zone titles, four
        /// temperature-range titles and the remaining labels.
        /// </summary>
        public List<string> ZoneNames()
        {
            // Both templates are read once and reused for four formatted entries each.
            var zoneTitleTemplate = m_context.Resources.GetString(Resource.String.ch_zone_name_general);
            var tsTitleTemplate = m_context.Resources.GetString(Resource.String.hc_title_temperature_range);

            // The list always holds 20 entries: 3 fixed titles, 4 zone titles at indexes 3 to 6, 4
            // temperature-range titles at indexes 7 to 10, then 9 labels at indexes 11 to 19.
            // Inserting or removing an entry shifts every later index.
            var result = new List<string>();

            result.Add(m_context.Resources.GetString(Resource.String.ts_text));
            result.Add(m_context.Resources.GetString(Resource.String.common_Holidays));
            result.Add(m_context.Resources.GetString(Resource.String.HP_temp));

            // The first zone is formatted with an empty string instead of a number, followed by
            // zones 2 to 4. The temperature-range titles below follow the same pattern.
            result.Add(zoneTitleTemplate.FormatMe(String.Empty));
            // Zones 2 to 4 are formatted with an int, while zone 1 is formatted with an empty
            // string. The template must therefore accept both an empty value and a number in its
            // placeholder.
            result.Add(zoneTitleTemplate.FormatMe(2));
            result.Add(zoneTitleTemplate.FormatMe(3));
            result.Add(zoneTitleTemplate.FormatMe(4));

            result.Add(tsTitleTemplate.FormatMe(String.Empty));
            result.Add(tsTitleTemplate.FormatMe(2));
            result.Add(tsTitleTemplate.FormatMe(3));
            result.Add(tsTitleTemplate.FormatMe(4));

            result.Add(m_context.Resources.GetString(Resource.String.hp_dhw));
            result.Add(m_context.Resources.GetString(Resource.String.dhw_boost));
            result.Add(m_context.Resources.GetString(Resource.String.changeover));
            result.Add(m_context.Resources.GetString(Resource.String.ch_hotMessage));
            result.Add(m_context.Resources.GetString(Resource.String.HyB_tileZone));
            result.Add(m_context.Resources.GetString(Resource.String.HyB_tileSchedule));
            result.Add(m_context.Resources.GetString(Resource.String.HyB_tileSchedule_description));
            result.Add(m_context.Resources.GetString(Resource.String.HyB_setpoint));
            result.Add(m_context.Resources.GetString(Resource.String.common_menu_settings));

            return result;
        }

        public string TextForDhwModeOption(int value)
        {
            // The int is cast without validation. Values with no case here throw
            // ArgumentOutOfRangeException.
            var eValue = (eDhwModeDTO)value;
            switch (eValue)
            {
                case eDhwModeDTO.COMFORT:
                    return m_context.Resources.GetString(Resource.String.dhw_title_comfort);
                case eDhwModeDTO.ECONOMY:
                    return m_context.Resources.GetString(Resource.String.dhw_title_eco);
                case eDhwModeDTO.CLASSIC:
                    return m_context.Resources.GetString(Resource.String.dhw_title_classic);
                case eDhwModeDTO.ON:
                    // ON and HCHP40 use fixed, unlocalized text rather than resources.
                    return eDhwModeDTO.ON.ToString().ToUpper();
                // The text is returned exactly as written, with a space and no localization.
                case eDhwModeDTO.HCHP40:
                    return "HCHP 40";
                case eDhwModeDTO.MEDIUM:
                    return m_context.Resources.GetString(Resource.String.dhw_title_medium);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Uses the same unchecked cast as the DHW method. Only NORMAL, AUGMENTED and SMART give a
        /// text, and any other int throws ArgumentOutOfRangeException without a parameter name.
        /// </summary>
        public string TextForHybridTankChargeMode(int value)
        {
            var eValue = (eHybridTankChargeModeDTO)value;
            switch (eValue)
            {
                case eHybridTankChargeModeDTO.NORMAL:
                    return m_context.Resources.GetString(Resource.String.hyb_tank_charging_normal);
                case eHybridTankChargeModeDTO.AUGMENTED:
                    return m_context.Resources.GetString(Resource.String.hyb_tank_charging_augmented);
                case eHybridTankChargeModeDTO.SMART:
                    return m_context.Resources.GetString(Resource.String.hyb_tank_charging_smart);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Uses the same cast-and-switch pattern. Only OnlyHp, OnlyBoiler and HP_AND_BOILER map to
        /// resources, and every other value throws.
        /// </summary>
        public string TextForHybridModeOption(int value)
        {
            var eValue = (eHybridMode)value;
            switch (eValue)
            {
                case eHybridMode.OnlyHp:
                    return m_context.Resources.GetString(Resource.String.HyB_rBtnHPOnly);
                case eHybridMode.OnlyBoiler:
                    return m_context.Resources.GetString(Resource.String.HyB_rBtnBoilerOnly);
                case eHybridMode.HP_AND_BOILER:
                    return m_context.Resources.GetString(Resource.String.HyB_rBtnHPAndBoiler);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
