/*
 * Class attribute holding a short trimmed name, such as "PD" or "RD", that each tagged DTO class
 * carries.
 */
using UtilsLite.Diagnostics;
using System;

namespace BrineNex.Common.Communications.Api3pModels.Infrastructure
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DisambiguateAttribute : Attribute
    {
#region fields

        private readonly string m_name;

#endregion

#region ctors

        public DisambiguateAttribute(string name)
        {
            // The precondition requires a name that is not null or empty even after trimming, so "
            // " is not allowed, and " PD " is stored as "PD".
            Check.That<PreCondition>().WithId("171103132648").IsNotNullOrEmpty(name, trim: true);

            m_name = name.Trim();
        }

#endregion

#region props

        public string Name { get { return m_name; } }

#endregion
    }
}
