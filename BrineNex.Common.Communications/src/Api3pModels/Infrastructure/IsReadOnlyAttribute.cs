/*
 * Marker attribute with no state, placed on DTO properties such as measured temperatures.
 */
using System;

namespace BrineNex.Common.Communications.Api3pModels.Infrastructure
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IsReadOnlyAttribute : Attribute
    {

    }
}
