using BrineNex.Mobile.Entities;
using System;

namespace BrineNex.Mobile.Presentation.Heating
{
  /// <summary>
  /// Maps each weekly-program id to the view model for its program screen; buffer programs get
  /// their own subclass.
  /// </summary>
  public class WeeklyProgViewModelFactory
  {
    /// <summary>
    /// The second constructor argument is false here, unlike CreateScenarioPreview, which passes
    /// true for the same ids.
    /// </summary>
    public static WeeklyProgViewModel Create(eProgId progId)
    {
      switch (progId)
      {
        case eProgId.Zone1RIS:
        case eProgId.Zone2RIS:
        case eProgId.ZoneRipCh:
        case eProgId.ZoneRipR:
        case eProgId.WaterInlet:
        case eProgId.SlpHeatup:
        case eProgId.ChCentral:
        case eProgId.Zone1:
        case eProgId.Zone2:
        case eProgId.Zone3:
        case eProgId.Zone4:
        case eProgId.Zone5:
        case eProgId.Zone6:
          return new WeeklyProgViewModel(progId, false);
        case eProgId.Buffer1:
        case eProgId.Buffer2:
          return new BufferWeeklyProgViewModel(progId, false);
        // Any id not listed above throws, so a new program id must be added here and in
        // CreateScenarioPreview.
        default:
          throw new ArgumentOutOfRangeException("progId");
      }
    }

    /// <summary>
    /// Same mapping as Create, but with the flag set to true; keep both case lists in step.
    /// </summary>
    public static WeeklyProgViewModel CreateScenarioPreview(eProgId progId)
    {
      switch (progId)
      {
        case eProgId.Zone1RIS:
        case eProgId.Zone2RIS:
        case eProgId.ZoneRipCh:
        case eProgId.ZoneRipR:
        case eProgId.WaterInlet:
        case eProgId.SlpHeatup:
        case eProgId.ChCentral:
        case eProgId.Zone1:
        case eProgId.Zone2:
        case eProgId.Zone3:
        case eProgId.Zone4:
        case eProgId.Zone5:
        case eProgId.Zone6:
          return new WeeklyProgViewModel(progId, true);
        case eProgId.Buffer1:
        case eProgId.Buffer2:
          return new BufferWeeklyProgViewModel(progId, true);
        default:
          throw new ArgumentOutOfRangeException("progId");
      }
    }
  }
}
