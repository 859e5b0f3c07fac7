/*
 * Converts gas quantities between energy and volume units for a given gas genre by treating units
 * as nodes of a graph. Each arc carries a forward function and its inverse.
 * EnergyConverterRepository builds one EnergyConverter per genre on first request and caches it.
 * Each converter normalizes m3 to Smc, checks with PathHelper that a path exists between the
 * units, and caches the function PathHelper builds for each unit pair. Access to both caches is
 * serialized by locks on the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Graphs;


namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public enum eGasEnergyUnit
	{
		kWh = 0,
		GigaJoule,
		Therm,
		MegaBtu,
		Smc,
		m3,
		Liter,
		Gallons,
		/// <summary>
		/// Values from Calory onward are numbered explicitly and continue the sequence of the
		/// implicit ones; none of them has an arc in _Factory.
		/// </summary>
		Calory = 8,
		FT3 = 9,
		Joules = 10,
		KCAL = 11,
		KWH_CALORIFIC = 12,
		Kcal = 13,
		KiloJoule = 14,
		KiloWatt = 15,
		KiloWattHour = 16,
		Kilowatts = 17,
		LITERS = 18,
		MJ = 19,
		MJ_CALORIFIC = 20,
		MegaJoule = 21,
		MegaWatt = 22,
		MegaWattHour = 23,
		UNKNOWN = 24,
		WATER = 25,
		mBTU = 26,
	}

	public enum eGasGenre
	{
		NaturalGas = 0,
		Gpl,
		AirPropaned,
		Gpo,
		Propane,
		/// <summary>
		/// Genres from Invalid onward have no case in EnergyConverterRepository._Factory, which
		/// throws ArgumentOutOfRangeException for them.
		/// </summary>
		Invalid = 5,
		Liquid = 6,
		Natural = 7,
		Oil = 8,
		Undefined = 9,
	}

	////////////////////////////////////////////////////////

	public interface IEnergyConverterRepository
	{
		IEnergyConverter For(eGasGenre gasGenre);
	}

	public interface IEnergyConverter
	{
		double Convert(eGasEnergyUnit fromUnit, eGasEnergyUnit toUnit, double sourceValue);

		bool CanConvert(eGasEnergyUnit fromUnit, eGasEnergyUnit toUnit);

		eGasGenre GasGenre { get; }
	}

	////////////////////////////////////////////////////////

	public static class GasEnergyUnitHelper
	{
		public static eGasEnergyUnit Normalize(this eGasEnergyUnit source)
		{
			// m3 and Smc are treated as the same node, so a conversion between them returns the
			// input, and arcs are only registered on Smc.
			if (source == eGasEnergyUnit.m3)
			{
				return eGasEnergyUnit.Smc;
			}

			return source;
		}
	}

	////////////////////////////////////////////////////////

	public class EnergyConverter : IEnergyConverter
	{
		private readonly eGasGenre m_gasGenre;
		private readonly Arc<eGasEnergyUnit, double>[] m_arcs; // Solo i bordi utilizzabili per il genere di gas m_gasGenre

		public EnergyConverter(eGasGenre gasGenre, IEnumerable<Arc<eGasEnergyUnit, double>> arcs)
		{
			m_gasGenre = gasGenre;
			m_arcs = arcs.ToArray();
		}


		public eGasGenre GasGenre { get { return m_gasGenre; } }

		public double Convert(eGasEnergyUnit fromUnit, eGasEnergyUnit toUnit, double sourceValue)
		{
			Check.That<PreCondition>().WithId("180921085756").IsTrue(UtilsLite.EnumUtils.IsValid(fromUnit))
				.WithId("180921085802").IsTrue(UtilsLite.EnumUtils.IsValid(toUnit));

			fromUnit = fromUnit.Normalize();
			toUnit = toUnit.Normalize();

			// Equal units and pairs with no path both return sourceValue unchanged, so a caller
			// that must tell these cases apart calls CanConvert first.
			if (fromUnit == toUnit)
			{
				return sourceValue;
			}

			if (!CanConvert(fromUnit, toUnit))
			{
				return sourceValue;
			}

			// The lock covers the lookup, the build through PathHelper.GetFunc when the pair is
			// missing, and the call itself, so concurrent Convert calls on one converter run one
			// at a time.
			lock (m_funcMap)
			{
				Func<Func<double, double>> fbFunc = () => { return PathHelper.GetFunc(m_arcs, fromUnit, toUnit); };
				var conversion = m_funcMap.GetValueOrAdd(Tuple.Create(fromUnit, toUnit), fbFunc);

				return conversion(sourceValue);
			}
		}

		public bool CanConvert(eGasEnergyUnit fromUnit, eGasEnergyUnit toUnit)
		{
			Check.That<PreCondition>().WithId("180921085706").IsTrue(UtilsLite.EnumUtils.IsValid(fromUnit))
				.WithId("180921085729").IsTrue(UtilsLite.EnumUtils.IsValid(toUnit));

			fromUnit = fromUnit.Normalize();
			toUnit = toUnit.Normalize();

			if (fromUnit == toUnit)
			{
				// Sono le stesse quindi sì, posso convertire
				return true;
			}

			// Only the endpoints are checked here. Smc can still lie inside a propane path, for
			// example between kWh and Liter, which the factory joins only through Smc.
			if (m_gasGenre == eGasGenre.Propane)
			{
				// Per il gpl non si deve convertire nella/dalla unità di misura SMC
				if (fromUnit == eGasEnergyUnit.Smc || toUnit == eGasEnergyUnit.Smc)
				{
					return false;
				}
			}

			return PathHelper.PathExists(m_arcs, fromUnit, toUnit);
		}

		private readonly Dictionary<Tuple<eGasEnergyUnit, eGasEnergyUnit>, Func<double, double>> m_funcMap = new Dictionary<Tuple<eGasEnergyUnit, eGasEnergyUnit>, Func<double, double>>();
	}

	////////////////////////////////////////////////////////

	public class EnergyConverterRepository : IEnergyConverterRepository
	{
		/// <summary>
		/// Builds the converter for a genre on its first request and returns the cached instance
		/// afterwards; the lock stops two callers from building it at once.
		/// </summary>
		public IEnergyConverter For(eGasGenre gasGenre)
		{
			lock (m_converterMap)
			{
				var factory = new Func<IEnergyConverter>(() => { return _Factory(gasGenre); });
				return m_converterMap.GetValueOrAdd(gasGenre, factory);
			}
		}

		private static IEnergyConverter _Factory(eGasGenre gasGenre)
		{
			var arcs = new List<Arc<eGasEnergyUnit, double>>();
			// Aggiunto i kWh MegaBTU GigaJoule Therm per tutti i tipi di gas
			arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.MegaBtu, x => x * 0.0034121, x => x / 0.0034121);
			arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.GigaJoule, x => x * 0.0036, x => x / 0.0036);
			arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.Therm, x => x * 0.034121, x => x / 0.034121);

			// Each genre adds its own kWh-to-Smc divisor. For natural gas, 105 kWh gives 10 Smc.
			// Smc and Therm are joined only through kWh, so 10 Smc goes to 105 kWh and then to
			// about 3.58 Therm.
			switch (gasGenre)
			{
				case eGasGenre.NaturalGas:
					arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.Smc, x => x / 10.5, x => x * 10.5);
					break;

				case eGasGenre.Gpl:
					arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.Smc, x => x / 30.75, x => x * 30.75);
					break;

				case eGasGenre.AirPropaned:
					arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.Smc, x => x / 7.1, x => x * 7.1);
					break;

				case eGasGenre.Gpo:
					arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.Smc, x => x / 13.2, x => x * 13.2);
					break;

				case eGasGenre.Propane:
					arcs.AddArc(eGasEnergyUnit.kWh, eGasEnergyUnit.Smc, x => x / 25.861, x => x * 25.861);
					// Only propane links Smc to Liter and Liter to Gallons, so the volume units
					// can be reached only for this genre.
					arcs.AddArc(eGasEnergyUnit.Smc, eGasEnergyUnit.Liter, x => x * 3.846, x => x / 3.846);
					arcs.AddArc(eGasEnergyUnit.Liter, eGasEnergyUnit.Gallons, x => x * 0.264172, x => x / 0.264172);
					break;

				default:
					throw new ArgumentOutOfRangeException("gasGenre");
			}

			return new EnergyConverter(gasGenre, arcs);
		}

		private readonly Dictionary<eGasGenre, IEnergyConverter> m_converterMap = new Dictionary<eGasGenre, IEnergyConverter>();
	}

	////////////////////////////////////////////////////////
}
