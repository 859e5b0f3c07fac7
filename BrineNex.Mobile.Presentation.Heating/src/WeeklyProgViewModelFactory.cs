/*
 * Maps a program id to the weekly-program view model for it. The six heating zones, the six
 * cooling zones and hot water get the plain WeeklyProgViewModel, Extra1 and Extra2 get
 * BufferWeeklyProgViewModel, and any other id throws. Both methods use the same mapping and differ
 * only in the boolean passed to the constructor: false from Create, true from
 * CreateScenarioPreview.
 */
using BrineNex.Mobile.Entities;
using System;

namespace BrineNex.Mobile.Presentation.Heating
{
  public class WeeklyProgViewModelFactory
  {
    public static WeeklyProgViewModel Create(eProgId progId)
    {
      switch (progId)
      {
        case eProgId.ChZn1:
        case eProgId.ChZn2:
        case eProgId.ChZn3:
        case eProgId.ChZn4:
        case eProgId.ChZn5:
        case eProgId.ChZn6:
        case eProgId.Dhw:
        case eProgId.CoolZn1:
        case eProgId.CoolZn2:
        case eProgId.CoolZn3:
        case eProgId.CoolZn4:
        case eProgId.CoolZn5:
        case eProgId.CoolZn6:
          return new WeeklyProgViewModel(progId, false);
        case eProgId.Extra1:
        case eProgId.Extra2:
          return new BufferWeeklyProgViewModel(progId, false);
        // Any id not listed above throws ArgumentOutOfRangeException naming the parameter.
        default:
          throw new ArgumentOutOfRangeException("progId");
      }
    }

    public static WeeklyProgViewModel CreateScenarioPreview(eProgId progId)
    {
      switch (progId)
      {
        case eProgId.ChZn1:
        case eProgId.ChZn2:
        case eProgId.ChZn3:
        case eProgId.ChZn4:
        case eProgId.ChZn5:
        case eProgId.ChZn6:
        case eProgId.Dhw:
        case eProgId.CoolZn1:
        case eProgId.CoolZn2:
        case eProgId.CoolZn3:
        case eProgId.CoolZn4:
        case eProgId.CoolZn5:
        case eProgId.CoolZn6:
          return new WeeklyProgViewModel(progId, true);
        case eProgId.Extra1:
        case eProgId.Extra2:
          return new BufferWeeklyProgViewModel(progId, true);
        default:
          throw new ArgumentOutOfRangeException("progId");
      }
    }
  }
}
