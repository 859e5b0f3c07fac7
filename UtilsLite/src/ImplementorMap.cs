/*
 * Holds implementations of a base type, at most one per name, under a lock. Names are trimmed and
 * lower-cased before use, so " My.Impl" and "my.impl" address the same entry. The typed overloads
 * use the type's FullName as the name. Every method except enumeration takes the shared lock
 * around the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
	namespace Collections
	{
		public class ImplementorMap<TBase> : ISyncCollection, IEnumerable<TBase>
				where TBase: class
		{
			private readonly Dictionary<string, TBase> m_innerMap = new Dictionary<string, TBase>();
			
			private readonly object m_syncRoot = new object();
			
			#region Private methods

			private static string _KeyFromName(string name)
			{
				return name.Trim().ToLower();
			}
			
			#endregion

			public IDictionary<string, TBase> ToDictionary()
			{
				lock (m_syncRoot) {
					// Callers get a copy, so changes to the returned dictionary do not affect the
					// map.
					return m_innerMap.Clone();
				}
			}
			
			public void AddOrReplace(TBase item)
			{
				Check.That<PreCondition>().WithId("710102000234").IsNotNull(item);
				// The key is the item's runtime type, not TBase, so Remove<TImpl> and
				// TryGet<TImpl> find it only when TImpl is that exact type.
				AddOrReplace(item, item.GetType().FullName);
			}
			
			public void AddOrReplace(TBase item, string name)
			{
				Check.That<PreCondition>().WithId("710102000235").IsNotNull(item);
				Check.That<PreCondition>().WithId("710102000236").IsNotNullOrEmpty(name, trim: true);
			
				var key = _KeyFromName(name);
				lock (m_syncRoot) {
					// Indexer assignment replaces an existing entry with an equal key instead of
					// throwing.
					m_innerMap[key] = item;
				}
			}

			public bool Remove<TImpl>() where TImpl: TBase
			{
				return Remove(typeof(TImpl).FullName);
			}

			public bool Remove(string name)
			{
				Check.That<PreCondition>().WithId("710102000237").IsNotNullOrEmpty(name, trim: true);

				var key = _KeyFromName(name);
				lock (m_syncRoot) {
					var ret = m_innerMap.ContainsKey(key);
					if (ret)
						m_innerMap.Remove(key);
					return ret;
				}
			}

			public void RemoveAll(bool dispose)
			{
				lock (m_syncRoot) {
					// Keys are copied to an array first because removing from the dictionary while
					// enumerating its live key collection would invalidate the enumerator.
					foreach (var k in m_innerMap.Keys.ToArray()) {
						var item = m_innerMap[k];
						m_innerMap.Remove(k);
						// Disposal happens while the lock is held, and only for items that
						// implement IDisposable.
						if (dispose) {
							var dis = item as IDisposable;
							if (dis != null)
								dis.Dispose();
						}
					}
				}
			}

			public TImpl TryGet<TImpl>() where TImpl: TBase
			{
				var type = typeof(TImpl);
				return (TImpl)TryGet(type.FullName);
			}
			
			public TBase TryGet(string name)
			{
				Check.That<PreCondition>().WithId("710102000238").IsNotNullOrEmpty(name);

				var key = _KeyFromName(name);
				lock (m_syncRoot) {
					TBase item;
					// When the key is absent, TryGetValue leaves item as null, which is returned.
					m_innerMap.TryGetValue(key, out item);
					return item;
				}
			}

			public void Clear()
			{
				lock (m_syncRoot)
					m_innerMap.Clear();
			}

			public IEnumerator<TBase> GetEnumerator()
			{
				// Enumerates the live value collection without taking the lock.
				return (IEnumerator<TBase>)m_innerMap.Values.GetEnumerator();
			}

			object ISyncCollection.SyncRoot {
				get { return m_syncRoot; }
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}
