/*
 * Property bags with public getters and setters that record a home zone fragment's view center,
 * vertical offset and radius values; the derived class adds a screen-size flag.
 */
namespace BrineNex.Mobile.Presentation.DroidViewStates
{
    public class HomeZoneFragmentState
    {
        public bool RunOnce { get; set; }
        public SerializablePointF SerializableViewCenter { get; set; }
        public float CenterOffsetAxeY { get; set; }
        public double MaxRadAvaible { get; set; }
        public double MaxShadowRadAvaible { get; set; }
        public double HandlerRad { get; set; }
    }

    public class BsbHomeZoneFragmentState : HomeZoneFragmentState
    {
        /// <summary>
        /// Nullable, so null is a third state separate from true and false.
        /// </summary>
        public bool? IsSmallScreen { get; set; }
    }

    public class SerializablePointF
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
    
}
