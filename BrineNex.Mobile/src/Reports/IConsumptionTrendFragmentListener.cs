/*
 * Callbacks that tell a listener about chart navigation availability and label changes.
 */
namespace BrineNex.Mobile.Reports
{
  public interface IConsumptionTrendFragmentListener
  {
    void OnNextEnabledChanged(bool enabled);
    void OnPreviousEnabledChanged(bool enabled);
    void OnChartLabelChanged(string label);
  }
}
