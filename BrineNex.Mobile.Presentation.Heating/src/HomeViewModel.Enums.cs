/*
 * Nested enums give the home view model named codes for notifications, program icons and plant
 * operating modes, and a separate class supplies weekly program scenario texts through settable
 * properties.
 */
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;

namespace BrineNex.Mobile.Presentation.Heating
{
    /// <summary>
    /// This class contains the logic of the home view model
    /// </summary>
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        /// <summary>
        /// None is the first member, so it has value 0 and is what a default or unassigned field of
        /// this type holds.
        /// </summary>
        public enum eNotificationType
        {
            None,
            TurnOnProgram,
            Program,
            ProgramSmart,
            Deroga,
            Holiday,
            Error,
            Off,
            Summer,
            ZoneOff,
            FirstOfMonthReport,
            NoRoomSensor,
            RemoteControlActive,
            RemoteControlPending,
            FireplaceActive,
            ReducedControlCapability,
            PreHeating,
            PressurePrediction,
            VirtZoneNoTemp,
        }

        public enum eProgramIconType
        {
            Off,
            On,
            WithDeroga,
            Smart,
            SmartWithDeroga,
            /// <summary>
            /// The explicit numbers continue the implicit ones, since SmartWithDeroga is 4, so the
            /// members run without gaps from 0 to 14.
            /// </summary>
            All = 5,
            AllDisabled = 6,
            AtLeastOne = 7,
            AtLeastOneDisabled = 8,
            Deroga = 9,
            Holiday = 10,
            No = 11,
            NoPrograOrgDelta = 12,
            NoProgram = 13,
            Regular = 14,
        }

        /// <summary>
        /// This enum specifies the operating mode of the plant, indicating the operation currently being performed
        /// </summary>
        public enum eOperMode
        {
            /// <summary>
            /// Winter is value 0, so a default eOperMode reads as Winter rather than Off.
            /// </summary>
            Winter,
			Summer,
			Cooling,
			Heating,
			Off,
            Holiday
        }
    }

    /// <summary>
    /// Each scenario text is a plain auto-property with no logic, so it stays null until assigned.
    /// </summary>
    public class WeeklyProgTextProviderFake : TextProviderBase, IWeeklyProgTextProvider
    {
        public string AlwaysOnScenario { get; set; }

        public string FamilyScenario { get; set; }

        public string MiddayScenario { get; set; }

        public string NoLunchScenario { get; set; }
    }
}
