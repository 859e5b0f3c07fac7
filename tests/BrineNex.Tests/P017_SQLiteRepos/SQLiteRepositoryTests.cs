/*
 * Runs the SQLite repository base on a real temp-file database. Note is the entity, NoteRecord the
 * stored row, NoteMapper copies between the two, Clock fixes the update time, and Datastore
 * supplies the connection, transactions and entity events. Each test instance gets its own file,
 * which Dispose deletes. The tests check that data survives reopening the file and that the add
 * event waits for a commit.
 */
using System;
using System.IO;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using Xunit;

namespace BrineNex.Tests.P017_SQLiteRepos
{
    public class SQLiteRepositoryTests : IDisposable
    {
        public class Note : IEntity
        {
            public string Id { get; set; }
            public string Text { get; set; }
            /// <summary>
            /// The key is Id, the same field that NoteRecord marks with [PrimaryKey].
            /// </summary>
            public object PrimaryKey => Id;
            public DateTime LastUpdate { get; set; }
            public void Validate() { }
        }

        /// <summary>
        /// NoteRecord declares no LastUpdate of its own; the mapper reads it from the record, so it
        /// comes from DbRecordBase.
        /// </summary>
        public class NoteRecord : DbRecordBase
        {
            [PrimaryKey] public string Id { get; set; }
            public string Text { get; set; }
        }

        private class NoteMapper : SQLiteObjMapperBase
        {
            public NoteMapper()
            {
                // The entity-to-record map copies only Id and Text, never LastUpdate.
                _Register<Note, NoteRecord>((e, r) => { r.Id = e.Id; r.Text = e.Text; return r; });
                _Register<NoteRecord, Note>((r, e) => { e.Id = r.Id; e.Text = r.Text; e.LastUpdate = r.LastUpdate; return e; });
            }
        }

        private class Clock : IClock
        {
            /// <summary>
            /// The time is fixed at 12:00:05.730. The first test reads it back as 12:00:05, without
            /// the milliseconds.
            /// </summary>
            public DateTime UtcNow => new DateTime(2024, 3, 1, 12, 0, 5, 730, DateTimeKind.Utc);
            public DateTime Now => UtcNow;
        }

        private class NoteRepository : SQLiteRepositoryBase<Note, NoteRecord>
        {
            public NoteRepository(IDatastore db) : base(db, new NoteMapper(), new Clock()) { }
        }

        /// <summary>A datastore on one SQLite file, joined as the app's SqlDatabase joins it.</summary>
        private class Datastore : IDatastore, ISQLiteConnectionProvider, IDatastoreEventsSource, IDisposable
        {
            public Datastore(string path) { Connection = new SQLiteConn(path); }
            public ISQLiteConnection Connection { get; }
            public ITransaction CurrentTransaction { get; private set; }
            public ITransaction BeginTransaction()
            {
                // Each call replaces CurrentTransaction. The Completed handler clears it, so after
                // completion the datastore is no longer in a transaction.
                CurrentTransaction = new SQLiteTransaction(Connection, this);
                CurrentTransaction.Completed += (s, e) => CurrentTransaction = null;
                return CurrentTransaction;
            }
            public event EventHandler<EventArgs<IEntity>> EntityChanged;
            public event EventHandler<EventArgs<IEntity>> EntityAdded;
            public event EventHandler<EventArgs<IEntity>> EntityRemoved;
            public void RaiseEntityChangedEvent(IEntity entity) => EntityChanged?.Invoke(this, new EventArgs<IEntity>(entity));
            public void RaiseEntityAddedEvent(IEntity entity) => EntityAdded?.Invoke(this, new EventArgs<IEntity>(entity));
            public void RaiseEntityRemovedEvent(IEntity entity) => EntityRemoved?.Invoke(this, new EventArgs<IEntity>(entity));
            /// <summary>
            /// Repository lookup is not supported; the tests build NoteRepository themselves.
            /// </summary>
            public IRepository<T> RepositoryFor<T>() where T : class, IEntity, new() => throw new NotSupportedException();
            public TRepos Repository<TRepos>() where TRepos : class, IRepository => throw new NotSupportedException();
            public void Dispose() => Connection.Dispose();
        }

        /// <summary>
        /// The name comes from a new Guid each time, so every test instance writes its own file.
        /// </summary>
        private readonly string m_path = Path.Combine(Path.GetTempPath(), "p017-" + Guid.NewGuid() + ".db");

        /// <summary>
        /// xUnit calls this after each test. The tests close their datastores before it runs.
        /// </summary>
        public void Dispose() => File.Delete(m_path);

        [Fact]
        public void EntityStoredInFileIsReadBackAfterReopening()
        {
            var added = 0;
            using (var db = new Datastore(m_path))
            {
                var repo = new NoteRepository(db);
                // The table has to exist before any write.
                repo.CreateTable();
                db.EntityAdded += (s, e) => added++;
                repo.AddOrUpdate(new Note { Id = "n1", Text = "boiler service" });
                // The same Id a second time is an update, not an add. That is why the count stays
                // 1 and the add handler fires only once.
                repo.AddOrUpdate(new Note { Id = "n1", Text = "boiler serviced" });
            }

            // A second datastore on the same path opens a new connection, which shows the note was
            // stored in the file.
            using (var db = new Datastore(m_path))
            {
                var note = new NoteRepository(db).Get("n1");
                Assert.Equal("boiler serviced", note.Text);
                Assert.Equal(new DateTime(2024, 3, 1, 12, 0, 5), note.LastUpdate);
                Assert.Equal(1, new NoteRepository(db).Count());
            }
            Assert.Equal(1, added);
        }

        [Fact]
        public void TransactionRaisesEventsOnlyOnCommitAndRollsBackWithout()
        {
            using (var db = new Datastore(m_path))
            {
                var repo = new NoteRepository(db);
                repo.CreateTable();
                var added = 0;
                db.EntityAdded += (s, e) => added++;

                // The transaction is disposed without Commit, so the write is rolled back and no
                // event is raised.
                using (db.BeginTransaction())
                {
                    repo.AddOrUpdate(new Note { Id = "lost" });
                }
                Assert.Null(repo.TryGet("lost"));
                Assert.Equal(0, added);

                using (var t = db.BeginTransaction())
                {
                    repo.AddOrUpdate(new Note { Id = "kept" });
                    // Inside the open transaction no add event has been raised yet; it comes only
                    // with the commit.
                    Assert.Equal(0, added);
                    t.Commit();
                }
                Assert.NotNull(repo.TryGet("kept"));
                Assert.Equal(1, added);
            }
        }
    }
}
