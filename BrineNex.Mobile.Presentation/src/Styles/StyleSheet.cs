/*
 * Supplies font files and hex colors for the UI. StyleSheetBase fixes some colors as non-virtual
 * properties, gives overridable defaults for others, and leaves fonts plus header, input, login
 * and status-bar colors to each subclass. The three concrete sheets differ only in these returned
 * values. StyleSheet.Current is the single static slot through which a sheet is read once it has
 * been assigned; it is null until then.
 */
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Presentation.Styles
{
    /// <summary>
    /// Non-virtual members return the same value in every subclass; virtual ones are defaults a
    /// subclass may replace.
    /// </summary>
    public abstract class StyleSheetBase : IStyleSheet
    {
        public abstract string FontNameRegular { get; }
        public abstract string FontNameBold { get; }
        public abstract string HeaderBackgroundColor { get; }
        public abstract string TextInputBackgroundColor { get; }
        public abstract string LoginTextColor { get; }
        /// <summary>
        /// Default top bar color for any sheet that does not override it, which among these sheets
        /// is SyvonoStyleSheet.
        /// </summary>
        public virtual string TopBarColor { get { return "#C41230"; } }
        public abstract string StatusBarColor { get; }

        public string AlertDialogTitleColor { get { return "#33b5e5"; } }
        public virtual string SelectedListItemBkColor { get { return "#5D6A7D"; } }
        public virtual string TransparentColor { get { return "#00000000"; } }

        public virtual string BackgroundColorDayButton { get { return "#FFFFFF"; } }
        public virtual string TextColorDayButton { get { return "#000"; } }

        /// <summary>
        /// Copy source and copy target share one value; only the unselected target differs.
        /// </summary>
        public string CopyTargetBkColor { get { return "#CC0000"; } }
        public string CopySourceBkColor { get { return "#CC0000"; } }
        public string UnselectedCopyTargetBkColor { get { return "#ffc844"; } }

        public string TableBkColor { get { return "#829099"; } }
    }

    /// <summary>
    /// Uses the same font files and login text color as SyvonoStyleSheet, but its own top bar and
    /// status bar colors.
    /// </summary>
    public class DalsalorStyleSheet : StyleSheetBase
    {
        public override string FontNameRegular
        {
            get { return "ProximaNova-Regular.ttf"; }
        }
        public override string FontNameBold
        {
            get { return "ProximaNova-Bold.ttf"; }
        }

        public override string HeaderBackgroundColor
        {
            get { throw new System.NotImplementedException(); }
        }
        public override string TextInputBackgroundColor
        {
            get { throw new System.NotImplementedException(); }
        }
        public override string LoginTextColor
        {
            get { return "#FFFFFF"; }
        }

        public override string TopBarColor
        {
            get { return "#003374"; }
        }
        public override string StatusBarColor
        {
            get { return "#192450"; }
        }
    }


    /// <summary>
    /// Uses OpenType font files, unlike the TrueType files of the other two sheets, and shares its
    /// status bar color with SyvonoStyleSheet.
    /// </summary>
    public class VelvoroStyleSheet : StyleSheetBase
    {
        public override string FontNameRegular
        {
            get { return "AvenirNextLTPro-Regular.otf"; }
        }
        public override string FontNameBold
        {
            get { return "AvenirNextLTPro-Bold.otf"; }
        }

        public override string HeaderBackgroundColor
        {
            get { return "#BD3826"; }
        }
        public override string TextInputBackgroundColor
        {
            get { return "#A8ADB1"; }
        }
        public override string LoginTextColor
        {
            get { return "#000000"; }
        }
        public override string TopBarColor
        {
            get { return "#c51230"; }
        }
        public override string StatusBarColor
        {
            get { return "#8C0D22"; }
        }
    }

    public class SyvonoStyleSheet : StyleSheetBase
    {
        public override string FontNameRegular
        {
            get { return "ProximaNova-Regular.ttf"; }
        }
        public override string FontNameBold
        {
            get { return "ProximaNova-Bold.ttf"; }
        }

        public override string HeaderBackgroundColor
        {
            get { throw new System.NotImplementedException(); }
        }
        public override string TextInputBackgroundColor
        {
            get { throw new System.NotImplementedException(); }
        }
        public override string LoginTextColor
        {
            get { return "#FFFFFF"; }
        }
       
        /// <summary>
        /// No TopBarColor override here, so this sheet uses the base class default.
        /// </summary>
        public override string StatusBarColor
        {
            get { return "#8C0D22"; }
        }
    }
    /// <summary>
    /// Global holder for the active sheet; reads and writes go through the static Current property.
    /// </summary>
    public sealed class StyleSheet
    {
        private static IStyleSheet ms_current;
        public static IStyleSheet Current
        {
            get { return ms_current; }
            set
            {
                // A null assignment fails the precondition, so once set, Current cannot be cleared
                // back to null.
                Check.That<PreCondition>().WithId("710201001141").IsNotNull(value);
                ms_current = value;
            }
        }
    }
}
