using UtilsLite.Diagnostics;
using System;

namespace BrineNex.Common.Communications.Api3pModels.Infrastructure
{
    /// <summary>
    /// The name under which the model is listed by the API explorer, where class names would clash.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ApiExplorerModelNameAttribute : Attribute
    {
#region fields

        private readonly string m_name;

#endregion

#region ctors

        public ApiExplorerModelNameAttribute(string name)
        {
            Check.That<PreCondition>().WithId("171103132649").IsNotNullOrEmpty(name, trim: true);

            m_name = name.Trim();
        }

#endregion

#region props

        public string Name { get { return m_name; } }

#endregion
    }
}
