/*
 * Selects a spinner entry by value: a probe SpinnerItem with placeholder text is looked up through
 * ArrayAdapter.GetPosition, which matches entries by SpinnerItem's value-only Equals.
 */
using Android.Widget;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    public static class SpinnerWithArrayAdapterHelper
    {
        #region [  Spinner extensions  ]
        public static void SelectedValue<TValue>(this Spinner spinner, TValue val)
        {
            Check.That<PreCondition>().WithId("181211082108").IsNotNull(spinner);

            var item = new SpinnerItem<TValue>(val, "_");
            // The spinner's adapter must be an ArrayAdapter, or this cast throws.
            var pos = ((ArrayAdapter)spinner.Adapter).GetPosition(item);
            spinner.SetSelection(pos);
        }
        #endregion
    }
}
