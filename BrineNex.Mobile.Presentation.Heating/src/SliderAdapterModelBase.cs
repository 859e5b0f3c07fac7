/*
 * Declares, without implementing, the bindable state for a heating slider screen: comfort, reduced
 * and manual temperature values, each paired with its own allowed range, plus dirty and loading
 * flags and reload, cancel and save commands. Subclasses must supply every member.
 */
using System;
using UtilsLite.Patterns.Mvvm;
using UtilsLite;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Heating
{
    public abstract class SliderAdapterModelBase : VwModelBase, ILoadableViewModel
    {
        public abstract ObservablePropertyEx<decimal> Comfort { get; protected set; }

        public abstract ObservableProperty<Range<decimal>> ComfortRange { get; protected set; }

        public abstract ObservablePropertyEx<decimal> Reduced { get; protected set; }

        public abstract ObservableProperty<Range<decimal>> ReducedRange { get; protected set; }

        public abstract ObservablePropertyEx<decimal> Manual { get; protected set; }

        public abstract ObservableProperty<Range<decimal>> ManualRange { get; protected set; }

        /// <summary>
        /// One flag covering all three temperature values, not one per value.
        /// </summary>
        public abstract ObservableProperty<bool> IsAnyTemperatureDirty { get; protected set; }

        public abstract ObservableProperty<bool> IsLoading { get; protected set; }

        public abstract IMvvmCommand Reload { get; protected set; }

        public abstract IMvvmCommand Cancel { get; protected set; }

        public abstract IMvvmCommand Save { get; protected set; }

        /// <summary>
        /// Passes false to the base constructor.
        /// </summary>
        protected SliderAdapterModelBase() : base(false)
        {

        }
    }
}
