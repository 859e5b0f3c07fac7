/*
 * Typed item-selection callback, contravariant so that handlers of a broader item type also fit.
 */
using System;

namespace BrineNex.Mobile.Infrastructure
{
  public interface IItemSelectedListener<in TItem>
  {
    void OnItemSelected(Object sender, TItem item);
  }
}
