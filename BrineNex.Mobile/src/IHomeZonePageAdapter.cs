/*
 * Pager adapter contract over zone fragments: zones are set in bulk, fragments are read by
 * position or all at once, and item creation is raised as an event.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile
{
  public interface IHomeZonePageAdapter
  {
    Fragment GetFragmentAt(int position);
    IEnumerable<(int Position, Fragment Fragment)> GetAllFragments();
    void SetZones(IEnumerable<IZone> zones);

    event EventHandler<HomeZonePagerAdapter.OnItemCreatedEventArgs> OnItemCreated;
  }
}
