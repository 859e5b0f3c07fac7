/*
 * Extension methods that store a NumericVariable in an Android Bundle and read it back. Each of
 * Min, Max, Value and Step becomes a separate double entry. Both directions build the entry key
 * with _Combine from the caller's key and the property path, so a Get only finds what a Put wrote
 * under the same key.
 */
using System;
using Android.OS;
using BrineNex.Mobile.Entities;
using UtilsLite.Diagnostics;
using UtilsLite.Reflection;
using System.Linq.Expressions;
using System.Text;

namespace BrineNex.Mobile.Infrastructure
{
    public static class BundleHelper
    {

        /// <summary>
        /// Joins a prefix and a name with a single dot. Only the prefix is trimmed. For example,
        /// "limits " and "Min" give "limits.Min", and "limits." and "Min" also give "limits.Min".
        /// </summary>
        static string _Combine(string one, string other)
        {
            Check
                .That<PreCondition>()
                .WithId("161115144347")
                .IsNotNullOrEmpty(one, true)
                .WithId("161115144351")
                .IsNotNullOrEmpty(other, true);

            var result = new StringBuilder();
            result.Append(one.Trim());
            if (!result.ToString().EndsWith("."))
                result.Append(".");
            result.Append(other);
            return result.ToString();
        }


        public static NumericVariable GetNumericVariable(this Bundle self, string key)
        {
            Check
                .That<PreCondition>()
                .WithId("161115144337")
                .IsNotNull(self)
                .WithId("161115144340")
                .IsNotNullOrEmpty(key, true);

            var bundle = new NumericVariable();

            // Bundle.GetDouble returns 0.0 for an absent key, so a missing property is read as 0
            // and not reported as an error.
            bundle.SetProperty(x => x.Min, path => self.GetDouble(_Combine(key, path)));
            bundle.SetProperty(x => x.Max, path => self.GetDouble(_Combine(key, path)));
            bundle.SetProperty(x => x.Value, path => self.GetDouble(_Combine(key, path)));
            bundle.SetProperty(x => x.Step, path => self.GetDouble(_Combine(key, path)));

            return bundle;

        }

        public static void PutNumericVariable(this Bundle self, string key, NumericVariable numericVariable)
        {
            Check
                .That<PreCondition>()
                .WithId("161115144328")
                .IsNotNull(self)
                .WithId("161115144330")
                .IsNotNull(numericVariable)
                .WithId("161115144333")
                .IsNotNullOrEmpty(key, true);

            // Write order does not matter, because each property goes to its own combined key.
            numericVariable.RunActionForProperty(
                x => x.Max,
                (path, val, ok) => self.PutDouble(_Combine(key, path), val)
            );
            numericVariable.RunActionForProperty(
                x => x.Min,
                (path, val, ok) => self.PutDouble(_Combine(key, path), val)
            );
            numericVariable.RunActionForProperty(
                x => x.Value,
                (path, val, ok) => self.PutDouble(_Combine(key, path), val)
            );
            numericVariable.RunActionForProperty(
                x => x.Step,
                (path, val, ok) => self.PutDouble(_Combine(key, path), val)
            );

        }
    }


}
