/*
 * Stores a NumericVariable in an Intent as separate double extras and reads it back. Each
 * property's key joins the caller's key with the property path, so Min, Max, Value and Step each
 * get their own extra. Reading defaults any missing extra to 0.0.
 */
using Android.Content;
using System;
using System.Linq.Expressions;
using System.Text;
using BrineNex.Mobile.Entities;
using UtilsLite.Diagnostics;
using UtilsLite.Reflection;

namespace BrineNex.Mobile.Infrastructure
{
    public static class IntentHelper
    {
        static string _Combine(string one, string other)
        {
            Check.That<PreCondition>()
                .WithId("161115143555").IsNotNullOrEmpty(one)
                .WithId("161115143612").IsNotNullOrEmpty(other);

            var result = new StringBuilder();
            // Only the first part is trimmed, and a dot is added only if missing: "a " with "b"
            // gives "a.b", and "a." with "b" also gives "a.b".
            result.Append(one.Trim());
            if (!result.ToString().EndsWith("."))
            {
                result.Append(".");
            }
            result.Append(other);

            return result.ToString();
        }

        public static NumericVariable GetNumericVariable(this Intent self, string key)
        {
            Check.That<PreCondition>()
                .WithId("161115143823").IsNotNull(self)
                .WithId("161115143838").IsNotNullOrEmpty(key);

            var result = new NumericVariable();

            // A missing extra yields 0.0, so an intent without this variable gives all four
            // properties as zero.
            result.SetProperty(x => x.Min, path => self.GetDoubleExtra(_Combine(key, path), 0.0));
            result.SetProperty(x => x.Max, path => self.GetDoubleExtra(_Combine(key, path), 0.0));
            result.SetProperty(x => x.Value, path => self.GetDoubleExtra(_Combine(key, path), 0.0));
            result.SetProperty(x => x.Step, path => self.GetDoubleExtra(_Combine(key, path), 0.0));

            return result;
        }

        public static void PutExtra(this Intent self, string key, NumericVariable numericVariable)
        {
            Check.That<PreCondition>()
                .WithId("161115143858").IsNotNull(self)
                .WithId("161115143910").IsNotNull(numericVariable)
                .WithId("161115144100").IsNotNullOrEmpty(key);

            // Writes the same four properties that GetNumericVariable reads, under the same
            // combined keys, so the two round-trip when given the same key.
            numericVariable.RunActionForProperty(x => x.Max, (path, val, ok) => self.PutExtra(_Combine(key, path), val));
            numericVariable.RunActionForProperty(x => x.Min, (path, val, ok) => self.PutExtra(_Combine(key, path), val));
            numericVariable.RunActionForProperty(x => x.Value, (path, val, ok) => self.PutExtra(_Combine(key, path), val));
            numericVariable.RunActionForProperty(x => x.Step, (path, val, ok) => self.PutExtra(_Combine(key, path), val));
        }
    }
}
