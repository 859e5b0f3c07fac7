using System;
using UtilsLite;

namespace SQLite.Repos
{
    public interface IEntity : IValidatable
    {
        /// <summary>
        /// The piece of data that forms the uniqueness of this record
        /// </summary>
        object PrimaryKey { get; }

        /// <summary>
        /// UTC timestamp of last update
        /// </summary>
        DateTime LastUpdate { get; set; }
    }
}
