/*
 * Registers and unregisters listeners for view mode switch changes.
 */
namespace BrineNex.Mobile.Reports
{
  public interface ISwitchObserver
  {
    void Register(ISwitchListener fragment);
    void Unregister(ISwitchListener fragment);
  }
}
