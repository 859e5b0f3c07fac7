/*
 * Turns gas types and gas energy units into display text from Android string resources, read
 * through the application context taken at construction. TextFor looks a gas type up in a small
 * map built on each call. GasEnergyUnit picks a resource in a switch. The context is the only
 * state, so both methods resolve text against whatever resources that context gives at call time.
 */
using System.Collections.Generic;
using Android.Content;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using UtilsLite;


namespace BrineNex.Mobile.Infrastructure
{
    public class GasTypeTextProvider : IGasTypeTextProvider
    {
        /// <summary>
        /// The only state the provider holds; both lookup methods read all their strings through
        /// it.
        /// </summary>
        private readonly Context m_context;

        public GasTypeTextProvider()
        {
            // Uses the process-wide application context, so the parameterless constructor needs
            // nothing from its caller.
            m_context = Android.App.Application.Context;
        }

        /// <summary>
        /// The map is rebuilt on every call, so the texts always follow the current locale.
        /// </summary>
        public string TextFor(eGasType gasType)
        {
            // The capacity is the enum's value count, although only five gas types are listed.
            var textProvider = new Dictionary<eGasType, string>(EnumHelper<eGasType>.Values.Count)
            {
                {eGasType.BUTANE_PROPANE_MIX, m_context.GetText(Resource.String.msg_butane_propane_mix)},
                {eGasType.NATURAL_GAS_II, m_context.GetText(Resource.String.msg_natural_gas_ii)},
                {eGasType.LNG_13_4_MJ_SM3, m_context.GetText(Resource.String.msg_lng_13_4_Mj_sm3)},
                {eGasType.NATURAL_GAS_I, m_context.GetText(Resource.String.msg_natural_gas_i)},
                {eGasType.LNG_15_0_MJ_SM3, m_context.GetText(Resource.String.msg_lng_15_0_Mj_sm3)},
            };

            // A gas type that has no entry is shown as "~" followed by its enum name instead of
            // throwing, so new enum values still display something.
            return textProvider.GetValueOrDefault(gasType) ?? "~" + gasType;
        }

        /// <summary>
        /// Unlike TextFor, an unlisted unit throws ArgumentOutOfRangeException, so every new
        /// eGasEnergyUnit value needs a case here.
        /// </summary>
        public string GasEnergyUnit(eGasEnergyUnit unit)
        {
            switch (unit)
            {
                case eGasEnergyUnit.MegaJoule:
                    return m_context.GetString(Resource.String.msg_gas_energy_megajoule);

                case eGasEnergyUnit.KiloJoule:
                    return m_context.GetString(Resource.String.msg_gas_energy_kilojoule);

                case eGasEnergyUnit.GigaJoule:
                    return m_context.GetString(Resource.String.msg_gas_energy_gigajoule);

                // KiloWatt and Kilowatts are two separate enum members that map to the same
                // kilowatt text.
                case eGasEnergyUnit.KiloWatt:
                case eGasEnergyUnit.Kilowatts:
                    return m_context.GetString(Resource.String.msg_gas_energy_kilowatt);

                case eGasEnergyUnit.MegaWatt:
                    return m_context.GetString(Resource.String.msg_gas_energy_megawatt);

                // kWh and KiloWattHour likewise share one text.
                case eGasEnergyUnit.kWh:
                case eGasEnergyUnit.KiloWattHour:
                    return m_context.GetString(Resource.String.msg_gas_energy_kilowatthour);

                case eGasEnergyUnit.MegaWattHour:
                    return m_context.GetString(Resource.String.msg_gas_energy_megawatthour);

                case eGasEnergyUnit.Calory:
                    return m_context.GetString(Resource.String.msg_gas_energy_calory);

                case eGasEnergyUnit.Therm:
                    return m_context.GetString(Resource.String.msg_gas_energy_therm);

                case eGasEnergyUnit.MegaBtu:
                    return m_context.GetString(Resource.String.msg_gas_energy_megabtu);

                // Volume-style units such as Smc, cubic meters, liters and gallons sit in the same
                // energy-unit enum and get their own texts.
                case eGasEnergyUnit.Smc:
                    return m_context.GetString(Resource.String.msg_gas_energy_smc);

                case eGasEnergyUnit.m3:
                    return m_context.GetString(Resource.String.msg_gas_energy_m3);

                case eGasEnergyUnit.Liter:
                    return m_context.GetString(Resource.String.msg_gas_energy_liter);

                case eGasEnergyUnit.Gallons:
                    return m_context.GetString(Resource.String.msg_gas_energy_gallons);

                // Integers cast to eGasEnergyUnit outside its defined members also land here, and
                // the exception records the offending value as its actual value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }
    }
}
