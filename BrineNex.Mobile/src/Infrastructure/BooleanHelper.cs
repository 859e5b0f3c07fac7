/*
 * Turns a bool into a localized on/off label from the app's string resources, with true choosing
 * the on text.
 */
using System;
using Android.App;

namespace BrineNex.Mobile.Infrastructure
{
    public static class BooleanHelper
    {
        public static string ToOnOff(this bool self)
        {
            return Application.Context.Resources.GetString(self ? Resource.String.SpOn_Valuefalse : Resource.String.SpOff_Valuetrue);
        }
    }
}
