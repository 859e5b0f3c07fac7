using System.Collections.Generic;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Reports
{
    /// <summary>
    /// Commands from the view are identified by eChartCmdId values.
    /// </summary>
    public interface IChartViewModel : IViewModel<eChartCmdId>
    {
        eSequencePeriod CurrentPeriod { get; }
        IList<string> XLabels { get; }
        /// <summary>
        /// One list of values per sequence kind, presumably aligned index by index with XLabels.
        /// </summary>
        IDictionary<eSequenceKind, IList<decimal>> YValues { get; }
        bool IsEmpty { get; }
        string UnitOfMeasure { get; }
        /// <summary>
        /// Upper bound of the Y axis, presumably shared by every series in YValues.
        /// </summary>
        decimal YMax { get; }

        /// <summary>
        /// Settable so the view can switch between the kinds listed in SupportedChartKinds.
        /// </summary>
        eChartKind ActiveChart { get; set; }
        string LeftLabel { get; }
        string RightLabel { get; }

        IList<eChartKind> SupportedChartKinds { get; }
    }

    public enum eChartCmdId
    {
        /// <summary>
        /// Changes the period the chart covers.
        /// </summary>
        SetCurrentPeriod,
        RotateChart   

    }

    /// <summary>
    /// Concrete view models of IChartViewModel can support one or more
    /// eChartKind. An instance refers to one eChartKind at a time.
    /// </summary>
    public enum eChartKind
    {
        Metering,
        Solar,
        HybridElectric,
        HybridGas
    }

}
