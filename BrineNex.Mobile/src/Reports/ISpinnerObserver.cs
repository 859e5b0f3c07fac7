/*
 * Registers and unregisters spinner listeners, which receive energy period updates.
 */
namespace BrineNex.Mobile.Reports
{
  public interface ISpinnerObserver
  {
    void Register(ISpinnerListener fragment);
    void Unregister(ISpinnerListener fragment);
  }
}
