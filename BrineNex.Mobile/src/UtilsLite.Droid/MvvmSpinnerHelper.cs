using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using UtilsLite.Patterns.Mvvm;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Keeps spinners in line with a view model: each spinner shows a prompt and the items of its
    /// list property, with its value property's item selected. Items are told apart by sameItem.
    /// One helper may serve several spinners of the same item type.
    /// </summary>
    public class MvvmSpinnerHelper<T> where T : class
    {
        private readonly int m_itemLayoutId;
        private readonly Func<T, T, bool> m_sameItem;
        private readonly Dictionary<Spinner, Entry> m_entries = new Dictionary<Spinner, Entry>();

        private class Entry
        {
            public string Prompt;
            public ObservableProperty<T> Current;
            public ObservableProperty<IList<T>> List;
            public IList<T> Shown;
        }

        public MvvmSpinnerHelper(int itemLayoutId, Func<T, T, bool> sameItem)
        {
            m_itemLayoutId = itemLayoutId;
            m_sameItem = sameItem;
        }

        /// <summary>
        /// Ties the spinner to its properties the first time, fills it, and runs the loader when
        /// the list is still empty and the loader is enabled.
        /// </summary>
        public void EnsureInitialized(Spinner spinner, Context context, string prompt, IMvvmCommand loader,
            ObservableProperty<T> current, ObservableProperty<IList<T>> list)
        {
            if (m_entries.ContainsKey(spinner)) return;

            m_entries[spinner] = new Entry { Prompt = prompt, Current = current, List = list };
            UpdateSpinner(spinner, context);

            if ((list.Value == null || list.Value.Count == 0) && loader != null && loader.Enabled.Value)
            {
                loader.Execute();
            }
        }

        /// <summary>
        /// Refills the spinner when its list changed and selects the current value (the prompt
        /// when there is none or it is not in the list). Spinners not yet initialized are left as
        /// they are.
        /// </summary>
        public void UpdateSpinner(Spinner spinner, Context context)
        {
            if (!m_entries.TryGetValue(spinner, out var entry)) return;

            var items = entry.List.Value ?? new List<T>();
            if (!ReferenceEquals(entry.Shown, items) || spinner.Adapter == null)
            {
                entry.Shown = items;
                var wrapped = new List<Java.Lang.Object> { new Java.Lang.String(entry.Prompt ?? string.Empty) };
                wrapped.AddRange(items.Select(x => (Java.Lang.Object)new JavaObjectWrapper(x)));
                var adapter = new ArrayAdapter<Java.Lang.Object>(context, m_itemLayoutId, wrapped);
                adapter.SetDropDownViewResource(m_itemLayoutId);
                spinner.Adapter = adapter;
            }

            var current = entry.Current.Value;
            var index = current == null ? -1 : items.ToList().FindIndex(x => m_sameItem(x, current));
            spinner.SetSelection(index + 1);
        }
    }
}
