/*
 * Exposes an object's UI binding list to whoever holds the object.
 */
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration
{
  public interface IUIBindingListHolder
  {
    IUIBindingList UIBindingList { get; }
  }
}
