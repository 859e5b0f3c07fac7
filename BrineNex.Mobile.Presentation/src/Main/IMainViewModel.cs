using System;

namespace BrineNex.Mobile.Presentation.Main
{

    /// <summary>
    /// Read-only flags for the main screen's status icons; each one says only whether its icon is
    /// shown, and the view decides how it is drawn.
    /// </summary>
    public interface IMainViewModel : IViewModel
    {

       //---------------------- Status Flags ----------------

		/// <summary>
		/// Gets a value indicating whether is icon flame visible.
        /// </summary>
      	bool IsIconFlameVisible { get; }
		/// <summary>
		/// Gets a value indicating whether is icon flame vent visible.
        /// </summary>
        bool IsIconFlameVentVisible { get; }

        /// <summary>
        /// True while a blocking error is reported, so its icon shows.
        /// </summary>
        bool IsIconBlockingErrorVisible { get; }

        bool IsIconResistorVisible { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is icon fan visible .
        /// </summary>
		bool IsIconFanVisible { get; }

    }
}
