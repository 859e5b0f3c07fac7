/*
 * Supplies the localized message and notification title shown when an operation is attempted under
 * reduced control, read from string resources on each access.
 */
using System;
using Android.App;
using BrineNex.Mobile.Presentation.Heating;

namespace BrineNex.Mobile.Infrastructure
{
    public class PlantSettingsTextProvider : IPlantSettingsTextProvider
    {
        public string MsgAttemptedOperationWithReducedControl => Application.Context.Resources.GetString(Resource.String.MsgAttemptedOperationWithReducedControl);
        public string AttemptedOperationWithReducedControlNotification => Application.Context.Resources.GetString(Resource.String.TitleAttemptedOperationWithReducedControlNotification);
    }
}
