/*
 * Gives activities with a drawer a hook that is called before leaving.
 */
namespace BrineNex.Mobile.Infrastructure
{
  public interface IActivityWithDrawerLifeCycle
  {
    void BeforeLeaving();
  }
}
