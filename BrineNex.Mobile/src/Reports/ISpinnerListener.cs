/*
 * Receives the energy account period chosen in a spinner.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Reports
{
  public interface ISpinnerListener
  {
    void SetEnergyPeriod(eEnergyAccountPeriod energyAccountPeriod);
  }
}
