/*
 * Declares the app's dialog surface: disclaimers, info, warning, error and confirmation dialogs, a
 * wait indicator, toasts, and image or custom-view modals, each shown against a given Android
 * context. Optional callbacks default to null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Infrastructure
{
  public interface IMessageBox
  {
    /// <summary>
    /// The set can be replaced as a whole through the setter as well as changed in place.
    /// </summary>
    HashSet<AlertDialog> OpenedPopups { get; set; }


    void ShowDisclaimer(Context context, string title, string msg, string closeText);

    void ShowDisclaimer(Context context, string title, string msg, string closeText, string neverShowText, Action? onNeverShow = null, Action? onClose = null);

    /// <summary>
    /// Unlike the overload above, this one takes no message, only a title and button texts.
    /// </summary>
    void ShowDisclaimer(Context context, string title, string closeText, string neverShowText, Action? onNeverShow = null, Action? onClose = null);


    void ShowInfo(Context context, string msg, Action? onDismiss = null);

    void ShowInfo(Context context, string msg, string title, Action? onDismiss = null);

    void ShowInfo(Context context, string msg, string title, string okText, Action? onDismiss = null);

    void ShowWarning(Context context, string msg, Action? onDismiss = null);

    void ShowError(Context context, string msg, Action? onDismiss = null);

    /// <summary>
    /// The short form leaves the title and button texts to the implementation; the overload below
    /// sets them explicitly and can stack the buttons vertically.
    /// </summary>
    void ShowConfirm(Context context, string msg, Action onConfirm, Action? onCancel = null);

    void ShowConfirm(
      Context context,
      string msg,
      Action onConfirm,
      Action? onCancel,
      string title,
      string okText,
      string cancelText,
      bool stackButtonsVertically = false);


    /// <summary>
    /// Both ShowWait overloads return an IDisposable that the caller owns. One ties the wait to a
    /// CancellationTokenSource, the other to an IMvvmCommand.
    /// </summary>
    IDisposable ShowWait(Context context, CancellationTokenSource cancellationTokenSource, string? msg = null);

    IDisposable ShowWait(Context context, IMvvmCommand command, string? msg = null);


    void ShowToast(Context context, string msg, bool longDuration = false);


    void ShowInfoWithImage(Context context, string title, int imageId, string body, string buttonText, Action? onButtonClick = null);

    void ShowInfoCustomView(Context context, View view);
    /// <summary>
    /// ShowModal takes an image id and body text, while ShowModalCustom takes a custom view id;
    /// both default hasBack to false.
    /// </summary>
    void ShowModal(Context context, string title, int imageId, string body, bool hasBack = false);
    void ShowModalCustom(Context context, string title, int customViewId, bool hasBack = false);
  }
}
