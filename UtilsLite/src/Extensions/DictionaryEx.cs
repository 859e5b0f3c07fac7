using System.Collections.Generic;
using System.Collections.ObjectModel;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;


namespace UtilsLite.Extensions
{
	public static class DictionaryEx
	{
		#region Methods


		public static IDictionary<TKey, TValue> Clone<TKey, TValue>(
			this IDictionary<TKey, TValue> self)
		{
			Check.That<PreCondition>().WithId( "150218085042" ).IsNotNull(self);

			// This is a shallow copy, so values of a reference type are shared with self. The
			// result uses the default comparer, not the comparer of self.
			var result =
				new Dictionary<TKey, TValue>( self.Count ); // fit (avoids resizing)

			foreach ( var pair in self )
			{
				result.Add( pair.Key, pair.Value );
			}

			return result;
		}

		public static IDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(
			this IDictionary<TKey, TValue> self)
		{
			Check.That<PreCondition>().WithId( "150218085034" ).IsNotNull(self);

			// The view wraps self, so later changes to self are visible through it.
			return new ReadOnlyDictionary<TKey, TValue>( self );
		}

		public static TValue GetValueOrDefault<TKey, TValue>(
			this IDictionary<TKey, TValue> self,
			TKey key,
			TValue defaultValue)
		{
			Check.That<PreCondition>()
				.WithId("150218084909").IsNotNull(self)
				.WithId("150218084919").IsNotNull(key);

			// A missing key returns defaultValue without adding it to self.
			return self.TryGetValue( key, out TValue result )
				? result
				: defaultValue;
		}

		public static TValue GetValueOrDefault<TKey, TValue>(
			this IDictionary<TKey, TValue> self,
			TKey key,
			System.Func<TValue> defaultValueFactory)
		{
			Check.That<PreCondition>()
				.WithId("160927134034").IsNotNull(self)
				.WithId("160927134038").IsNotNull(key)
				.WithId("160927134045").IsNotNull(defaultValueFactory);

			// The factory runs only when the key is missing, and its value is not stored.
			return self.TryGetValue( key, out TValue result )
				? result
				: defaultValueFactory();
		}


		public static TValue GetValueOrAdd<TKey, TValue>(
			this IDictionary<TKey, TValue> self,
			TKey key,
			System.Func<TValue> defaultValueFactory)
		{
			Check.That<PreCondition>()
				.WithId("161115175124").IsNotNull(self)
				.WithId("161115175128").IsNotNull(key)
				.WithId("161115175132").IsNotNull(defaultValueFactory);

			if ( self.TryGetValue( key, out TValue result ) )
			{
				return result;
			}

			// If the factory throws, nothing is added. Calling this from several threads at once
			// on a plain dictionary can make Add throw on a duplicate key.
			result = defaultValueFactory();
			self.Add( key, result );

			return result;
		}

		/// <summary>
		/// 	Gets the value associated with the specified key or executes the value factory, attempts to store that value and 
		/// 	returns the new value.
		/// </summary>
		/// <typeparam name="TKey"> 
		/// 	Generic type parameter.
		/// </typeparam>
		/// <typeparam name="TValue"> 
		/// 	Generic type parameter.
		/// </typeparam>
		/// <param name="self">
		/// 	The map that will contain the key/value.
		/// </param>
		/// <param name="key"> 
		/// 	The key to contain in the map.
		/// </param>
		/// <param name="defaultValueFactory">
		/// 	The factory function to create a default value if the key/value do not exist.
		/// </param> 
		/// <returns>
		/// 	The value of the key.
		/// </returns> 
		/// <remarks>
		/// 	This method has atomicity that is enough for its semantics.
		/// </remarks>
		public static TValue GetValueOrAdd<TKey, TValue>(
			this IConcurrentMap<TKey, TValue> self,
			TKey key,
			System.Func<TValue> defaultValueFactory)
		{
			Check.That<PreCondition>()
				.WithId("180427125215").IsNotNull(self)
				.WithId("180427125219").IsNotNull(key)
				.WithId("180427125223").IsNotNull(defaultValueFactory);

			// Two callers racing on the same key may both run the factory, and only one value is
			// stored. The value returned here is the local one even if TryAdd lost the race, so
			// callers may get different instances.
			var maybeResult = self.Get( key );
			if ( maybeResult.IsDefined )
			{
				return maybeResult.Value;
			}

			var result = defaultValueFactory();
			self.TryAdd( key, result );
			return result;
		}

		/// <summary>
		/// 	Returns a dictionary.
		/// </summary>
		/// <typeparam name="TKey"> 
		/// 	Generic type parameter.
		/// </typeparam>
		/// <typeparam name="TValue"> 
		/// 	Generic type parameter.
		/// </typeparam>
		/// <param name="self"> 
		/// 	The dictionary that will be ensured to be an actual System.Collections.Generic.Dictionary
		/// </param>
		/// <returns>
		/// 	The input if it was a System.Collections.Generic.Dictionary; otherwise, the input cloned to a
		/// 	System.Collections.Generic.Dictionary.
		/// </returns> 
		/// <remarks>
		/// 	This method is useful when deserializing dictionaries of the interfaced types
		/// 	which the serializers (such as DataContractingSerializer) do not
		/// 	support deserializing to.
		/// </remarks>
		public static Dictionary<TKey, TValue> AsDictionary<TKey, TValue>(
			this IDictionary<TKey, TValue> self)
		{
			// Null passes through instead of being checked, so the result can be null.
			if ( self == null )
			{
				return null;
			}

			// A Dictionary is returned as is, not copied, so changes made through the result also
			// change self.
			var result = self as Dictionary<TKey, TValue>;
			if ( result != null )
			{
				return result;
			}

			result =
				new Dictionary<TKey, TValue>( self.Count );
			self.Each( x => result.Add( x.Key, x.Value ) );

			return result;
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// 	An IDictionary&lt;TKey,TValue&gt; extension method that attempts to add a value for given key.
		/// </summary>
		/// <typeparam name="TKey">
		/// 	Type of the dictionary key.
		/// </typeparam>
		/// <typeparam name="TValue">
		/// 	Type of the dictionary value.
		/// </typeparam>
		/// <param name="self">
		/// 	The dictionary.
		/// </param>
		/// <param name="key">
		/// 	The key.
		/// </param>
		/// <param name="value">
		/// 	The value.
		/// </param>
		/// <returns>
		/// 	true if it succeeds, false if it fails.
		/// </returns>
		///-------------------------------------------------------------------------------------------------
		public static bool TryAdd<TKey, TValue>( this IDictionary<TKey, TValue> self, TKey key, TValue value )
		{
			Check.That<PreCondition>().WithId("180423114320").IsNotNull(self);

			// An existing key is left untouched. A null key is not checked here and fails in
			// ContainsKey for the usual dictionaries.
			if ( self.ContainsKey( key ) )
			{
				return false;
			}

			self[ key ] = value;
			return true;
		}

		/// <summary>
		/// 	Retrieves self or a new instance, if it was null.
		/// </summary>
		/// 
		/// <typeparam name="TKey">
		/// 	Key type.
		/// </typeparam>
		/// <typeparam name="TValue">
		/// 	Value type param.
		/// </typeparam>
		/// 
		/// <param name="self">
		/// 	Instance. Could be null.
		/// </param>
		/// 
		/// <returns>
		/// 	self or a new instance (dictionary), different from null.
		/// </returns> 
		public static IDictionary<TKey, TValue> EmptyIfNull<TKey, TValue>( this IDictionary<TKey, TValue> self )
		{
			// Each call with null returns a new empty dictionary. Entries added to it are not seen
			// by the caller's null reference.
			return self ?? new Dictionary<TKey, TValue>();
		}
		#endregion
	}
}
