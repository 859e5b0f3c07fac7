/*
 * Tab content that its host can activate and deactivate.
 */
namespace BrineNex.Mobile
{
  public interface ITabContent
  {
    void Activate();
    void Deactivate();
  }
}
