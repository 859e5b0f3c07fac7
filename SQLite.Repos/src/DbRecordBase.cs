/*
 * Base stored-row shapes: all carry LastUpdate, and the discriminated variant adds a Discriminator
 * naming the row's concrete entity type.
 */
using System;

namespace SQLite.Repos
{
    public abstract class DbRecordBase
    {
        public DateTime LastUpdate { get; set; }

        protected DbRecordBase()
        {
        }
    }

    public abstract class DbRecordWithDiscriminator : DbRecordBase
    {
        public string Discriminator { get; set; }

        protected DbRecordWithDiscriminator()
        {
        }
    }
}
