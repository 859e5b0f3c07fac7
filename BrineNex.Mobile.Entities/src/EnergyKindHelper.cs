/*
 * Maps each energy usage to electricity, gas or Undefined through a single switch. Any value that
 * is not listed, including an invalid one, throws ArgumentOutOfRangeException.
 */
using System;

namespace BrineNex.Mobile.Entities
{
   public static class EnergyKindHelper
   {
      public static eEnergyKind FromUsage(eEnergyUsage usage)
      {
         switch (usage)
         {
            // The aggregate Ch and Dhw usages have no single kind and return Undefined.
            case eEnergyUsage.Ch:
               return eEnergyKind.Undefined;
            case eEnergyUsage.ChBoilerElec:
            case eEnergyUsage.ChHeatingPumpElec:
            case eEnergyUsage.ChResistorElec:
               return eEnergyKind.Electricity;
            case eEnergyUsage.ChBoilerGas:
            case eEnergyUsage.ChHpGas:
               return eEnergyKind.Gas;
            case eEnergyUsage.Dhw:
               return eEnergyKind.Undefined;
            case eEnergyUsage.DhwBoilerElec:
            case eEnergyUsage.DhwHeatingPumpElec:
            case eEnergyUsage.DhwResistorElec:
               return eEnergyKind.Electricity;
            case eEnergyUsage.DhwBoilerGas:
            case eEnergyUsage.DhwHpGas:
               return eEnergyKind.Gas;
            case eEnergyUsage.Cooling:
            case eEnergyUsage.ChVmcElec:
            case eEnergyUsage.CoolVmcElec:
               return eEnergyKind.Electricity;
            case eEnergyUsage.ChHpResAggr:
            case eEnergyUsage.DhwHpResAggr:
               return eEnergyKind.Electricity;

            // The Prod entries other than ProdSolar return Undefined, while ProdSolar counts as
            // electricity.
            case eEnergyUsage.ProdChHeatingPump:
            case eEnergyUsage.ProdDhwHeatingPump:
            case eEnergyUsage.ProdCoolHeatingPump:
            case eEnergyUsage.ProdChResitor:
            case eEnergyUsage.ProdDhwResistor:
            case eEnergyUsage.ProdChBoiler:
            case eEnergyUsage.ProdDhwBoiler:
               return eEnergyKind.Undefined;
            case eEnergyUsage.ProdSolar:
               return eEnergyKind.Electricity;
            // A new eEnergyUsage value must be added to this switch, or calls with it will throw
            // here.
            default:
               throw new ArgumentOutOfRangeException(nameof(usage));
         }
      }
   }
}
