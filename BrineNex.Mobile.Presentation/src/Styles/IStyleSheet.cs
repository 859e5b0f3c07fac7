/*
 * Declares read-only string properties naming the fonts and colors of page elements, so pages can
 * read styling through one interface while each implementation supplies the actual values.
 */
namespace BrineNex.Mobile.Presentation.Styles
{
    // abstract colors & fonts used in page
    // concrete implementations provide real definitions:

    public interface IStyleSheet
    {
        /// <summary>
        /// Fonts and colors are plain strings, and the interface sets no format for them.
        /// </summary>
        string FontNameRegular { get; }
        string FontNameBold { get; }
        string SelectedListItemBkColor { get; }
        string TransparentColor { get; }
        string BackgroundColorDayButton { get; }
        string TextColorDayButton { get; }
        /// <summary>
        /// The copy target, copy source and unselected copy target backgrounds are separate values,
        /// so each state can get its own color.
        /// </summary>
        string CopyTargetBkColor { get; }
        string CopySourceBkColor { get; }
        string UnselectedCopyTargetBkColor { get; }
        string TableBkColor { get; }
        string HeaderBackgroundColor { get; }
        string TextInputBackgroundColor { get; }
        string LoginTextColor { get; }
        string TopBarColor { get; }
        string StatusBarColor { get; }
        string AlertDialogTitleColor { get; }
    }
}
