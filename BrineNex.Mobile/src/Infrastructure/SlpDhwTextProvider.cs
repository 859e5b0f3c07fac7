/*
 * Supplies localized messages for checking comfort and reduced temperatures against each other,
 * and notices that temperatures will be shown outside green mode. Each property reads its string
 * from the application resources every time it is accessed.
 */
using System;
using Android.App;
using BrineNex.Mobile.Presentation.Heating;

namespace BrineNex.Mobile.Infrastructure
{
    public class SlpDhwTextProvider : ISlpDhwTextProvider
    {
        public string MsgReducedTempMustBeLowerThanComfortTemp => Application.Context.Resources.GetString(Resource.String.MsgReducedTempMustBeLowerThanComfortTemp);
        public string MsgComfortTempMustBeHigherThanReducedTemp => Application.Context.Resources.GetString(Resource.String.MsgComfortTempMustBeHigherThanReducedTemp);
        public string MsgTempWillBeShownOutsideGreenMode => Application.Context.Resources.GetString(Resource.String.MsgTempWillBeShownOutsideGreenMode);
        public string MsgDoubleTempWillBeShownOutsideGreenMode => Application.Context.Resources.GetString(Resource.String.MsgDoubleTempWillBeShownOutsideGreenMode);
    }
}
