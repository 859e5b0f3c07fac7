/*
 * List adapter that maps between positions and double values in both directions.
 */
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
  public interface IListAdapterEx: IListAdapter
  {
    int GetIndexOf(double value);
    double GetValue(int position);
  }
}
