/*
 * Receives a view mode switch and exposes an identifying tag.
 */
using BrineNex.Mobile.Presentation.Heating.Consumptions;

namespace BrineNex.Mobile.Reports
{
  public interface ISwitchListener
  {
    void SetViewMode(eViewMode viewMode);
    string Tag { get; }
  }
}
