using System;
using Android.App;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Infrastructure
{
    public static class MessageBoxHelper
    {
        /// <summary>
        /// Reacts to a view model property change and shows the model's pending user message, if
        /// any, in the matching style.
        /// </summary>
        public static void EventuallyShowMessage(this IMessageBox self, Activity activity,
            VwModel model, String propertyName)
        {
            Check.That<PreCondition>().WithId("171023120444").IsNotNull(self)
                .WithId("171023120457").IsNotNull(activity)
                .WithId("171023120506").IsNotNull(model);

            // Verify we are handling a ViewModelWithMessage
            var testedModel = model as VwModelWithMessage;
            // Only models carrying a user message are handled; any other model is silently
            // ignored.
            if (testedModel == null) return;

            // Verify if the property that changed is the user message
            var userMessage = testedModel.UserMessage;
            var userMessageName = userMessage.Name;
            // Other property changes are ignored so the message is shown only when the message
            // property itself changes.
            if (propertyName != userMessageName) return;

            // Verify that the user message has a value
            var userMessageValue = userMessage.Value;
            if (userMessageValue == null) return;

            // If it's a toast just fire it and exit
            if (userMessageValue.IsToast)
            {
                // A toast is fired whatever the icon; the boolean is true only for the yes/no
                // question style.
                self.ShowToast(activity, userMessageValue.Message,
                    userMessageValue.Style == UserMessage.eStyle.AskYesNoQuestion);
                return;
            }

            // Verify presentation style
            if (userMessageValue.Style != UserMessage.eStyle.ShowMessage)
                return;

            // Resolve icon
            var icon = userMessageValue.Icon;
            var title = StringEx.EmptyIfNull(userMessageValue.Title);
            // Only the plain ShowMessage style reaches here; question styles are handled
            // elsewhere.
            switch (icon)
            {
                case UserMessage.eIcon.Info:
                case UserMessage.eIcon.InfoMenu:
                    // Check for empty title
                    if (title.IsNullOrBlank())
                    {
                        // The OK action is passed whether or not a title is given.
                        self.ShowInfo(activity, userMessageValue.Message,
                            userMessageValue.OkAction);
                        break;
                    }
                    self.ShowInfo(activity, userMessageValue.Message,
                        title, userMessageValue.OkAction);
                    break;
                case UserMessage.eIcon.Warning:
                    self.ShowWarning(activity, userMessageValue.Message,
                        userMessageValue.OkAction);
                    break;
                case UserMessage.eIcon.Error:
                    self.ShowError(activity, userMessageValue.Message,
                        userMessageValue.OkAction);
                    break;
                default:
                    // An icon value outside the handled cases throws, so new icon kinds must get a
                    // case here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
