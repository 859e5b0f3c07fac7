/*
 * Builds a readable text dump of a wizard step model for diagnostics. DumpMe writes a header with
 * a short model name. For each observable property whose value is non-null, and for string
 * properties also not blank, it then writes a dashed separator with the property name, followed by
 * the dumped value.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public static class WizStepModelHelper
    {
        /// <summary>
        /// For a nested type such as "A.B.EnterProductSerialStep+StepModel", "+StepModel" is
        /// removed and the namespace is cut at the last dot, giving "EnterProductSerialStep"; a
        /// name with no dot is returned whole.
        /// </summary>
        private static string _ModelName(VwModel vwModel)
        {
            var ret = vwModel.GetType().FullName;

            ret = ret.Replace("+StepModel", string.Empty);

            var i = ret.LastIndexOf(".", StringComparison.Ordinal);

            if (i > -1)
                ret = ret.Substring(i + 1);

            return ret;
        }

        public static string DumpMe(this WizStepModel self)
        {
            var sb = new StringBuilder();

            sb.Append("Dump of \"{0}\":".FormatMe(_ModelName(self)));
            sb.Append(Environment.NewLine);

            var notNullProperties =
                self.ObservableProperties.Where(x => x.Value != null);

            foreach (var observableProperty in notNullProperties)
            {
                var stringObservableProperty = observableProperty as ObservableProperty<string>;

                if (stringObservableProperty != null)
                {
                    // Blank strings are skipped here on top of the null filter above, so empty
                    // text fields do not clutter the dump.
                    if (ObservablePropertyHelper.IsNullOrBlank(stringObservableProperty))
                        continue;
                }

                // The 40 dashes and the property name share one line, with no space between them.
                sb.Append("-".Repeat(40) + observableProperty.Name.Value);
                sb.Append(Environment.NewLine);
                sb.Append(observableProperty.Value.Dump(5));
            }

            return sb.ToString();
        }
    }
}
