using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Represents a set of key-value pairs.
/// </summary>
public class Registry<TKey, TVal> : IEnumerable<KeyValuePair<TKey, TVal>>{

	// PROPERTIES -------------------------------------------------------------
	private Dictionary<TKey, TVal> m_registry; // Inner dictionary
	
	// CONSTRUCTORS/DESTRUCTORS -----------------------------------------------
	/// <summary>
	/// Default constructor.
	/// </summary>
	public Registry() {
		// Initialize objects
		this.m_registry = new Dictionary<TKey, TVal>();
	}

	/// <summary>
	/// Constructor with parameters from existing registry.
	/// Key-value pairs will be copied into the new Registry.
	/// </summary>
	/// <param name="pairs">Key-value pairs.</param>
	public Registry(Dictionary<TKey, TVal> pairs) : this() {
		// A null dictionary is skipped, which gives an empty registry.
		this.Set(pairs);
	}

	/// <summary>
	/// Constructor with parameters from existing registry.
	/// Key-value pairs will be copied into the new Registry.
	/// </summary>
	/// <param name="registry">Key-value pairs.</param>
	public Registry(Registry<TKey, TVal> registry) : this() {
		this.Set(registry);
	}

	/// <summary>
	/// Constructor with parameters from existing registries.
	/// Key-value pairs will be copied into the new Registry.
	/// For registries with the same key, pairs from the last registry in the param will be kept.
	/// </summary>
	/// <param name="registries">Key-value pairs.</param>
	public Registry(params Registry<TKey, TVal>[] registries) : this() {
		// Later registries overwrite earlier ones on shared keys, so ({a:1}, {a:2}) gives {a:2}.
		// Null entries are skipped.
		for (int i = 0; i < registries.Length; i++) {
			this.Set(registries[i]);
		}
	}

	/// <summary>
	/// Keys.
	/// </summary>
	public Dictionary<TKey, TVal>.KeyCollection Keys {
		get {
			// This is a live view of the inner keys, so it follows later changes, and adding or
			// removing pairs while iterating it throws. GetKeys returns a snapshot instead.
			return this.m_registry.Keys;
		}
	}
	
	/// <summary>
	/// Clean up.
	/// </summary>
	public void Dispose() {
		// Clear dictionary
		this.m_registry.Clear();
		// After this, every member that touches the inner dictionary throws
		// NullReferenceException.
		this.m_registry = null;
	}
	
	/// <summary>
	/// Retrieve a value, identified by its key, from the registry. If the identified parameter doesn't exist within the registry, a default value will be returned.
	/// <param name="_key">The unique key that identifies the value.</param>
	/// <param name="_defaultVal">The value to return in case the specified key couldn't be found in the registry.</param>
	/// <returns>The registry's value identified by the key, or the default value as specified in case the key wasn't found.</returns>
	public TVal Get(TKey key, TVal defaultVal = default(TVal)) {
		// If key is in dictionary, return value. If not, return the default value
		return this.Contains(key) ? this.m_registry[key] : defaultVal;
	}
	
	/// <summary>
	/// Check if the registry currently holds a value identified by the given key.
	/// <param name="_key">Key used to identify a value in the registry.</param>
	/// <returns>True if the key has been found in the registry, false otherwise.</returns>
	public bool Contains(TKey key) {
		// This is the same check as ContainsKey, and a null key throws from Dictionary.
		return this.m_registry.ContainsKey(key);
	}
	
	/// <summary>
	/// Sets a key-value pair.
	/// </summary>
	/// <param name="_key">Unique key to identify the value.</param>
	/// <param name="_val">The value to be stored.</param>
	public void Set(TKey key, TVal val) {
		// An existing key is overwritten instead of throwing as Dictionary.Add would.
		if (this.Contains(key)) {
			this.m_registry[key] = val;
		} else {
			this.m_registry.Add(key, val);
		}
	}

	/// <summary>
	/// Sets a set of key-value pairs.
	/// </summary>
	/// <param name="pairs">Pairs.</param>
	public void Set(Dictionary<TKey, TVal> pairs) {
		if(pairs != null) {
			Dictionary<TKey, TVal>.Enumerator it = pairs.GetEnumerator();
			while(it.MoveNext()) {
				this.Set(it.Current.Key, it.Current.Value);
			}
			it.Dispose();
		}
	}

	/// <summary>
	/// Sets a set of key-value pairs.
	/// </summary>
	/// <param name="pairs">Pairs.</param>
	public void Set(Registry<TKey, TVal> registry) {
		if(registry != null) {
			IEnumerator<KeyValuePair<TKey, TVal>> it = registry.GetEnumerator();
			while(it.MoveNext()) {
				this.Set(it.Current.Key, it.Current.Value);
			}
			it.Dispose();
		}
	}
	
	/// <summary>
	/// Removes a key-value pair from the registry, if it exists.
	/// <param name="_key">Key used to identify the pair to be removed from the registry.</param>
	public void Unset(TKey key) {
		// A missing key is a no-op.
		if (this.Contains(key)) {
			this.m_registry.Remove(key);
		}
	}

	/// <summary>
	/// Removes a set of key-value pairs from the registry.
	/// </summary>
	/// <param name="pairs">Pairs.</param>
	public void Unset(Registry<TKey, TVal> registry) {
		// Pairs are removed by key only and the values in the argument are ignored, so {a:1, b:2}
		// minus {a:9} leaves {b:2}.
		if (registry != null) {
			IEnumerator<KeyValuePair<TKey, TVal>> it = registry.GetEnumerator();
			while(it.MoveNext()) {
				this.Unset(it.Current.Key);
			}
			it.Dispose();
		}
	}

	/// <summary>
	/// Clears the registry.
	/// </summary>
	public void Clear() {
		this.m_registry.Clear();
	}
	
	/// <summary>
	/// Retrieve a value, identified by its key, from the registry. If the identified parameter doesn't exist within the registry, a default value will be returned.
	/// <param name="_key">The unique key that identifies the value.</param>
	/// <param name="_defaultVal">The value to return in case the specified key couldn't be found in the registry.</param>
	/// <returns>The registry's value identified by the key, or the default value as specified in case the key wasn't found.</returns>
	public TVal this[TKey key] {
		// The indexer is read-only and never throws for a missing key. It returns default(TVal),
		// so use Contains to tell a stored default from an absent key.
		get {
			return this.Get(key);
		}
	}

	/// <summary>
	/// Number of registered pairs.
	/// </summary>
	public int Count {
		get {
			return this.m_registry.Count;
		}
	}

	/// <summary>
	/// Whether the registry contains the key.
	/// </summary>
	/// <returns><c>true</c> if this instance contains key the specified key; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public bool ContainsKey(TKey key) {
		return this.m_registry.ContainsKey(key);
	}

	/// <summary>
	/// Whether the registry contains the value.
	/// </summary>
	/// <returns><c>true</c> if this instance contains value the specified value; otherwise, <c>false</c>.</returns>
	/// <param name="value">Value.</param>
	public bool ContainsValue(TVal value) {
		return this.m_registry.ContainsValue(value);
	}

	/// <summary>
	/// Gets all keys in the registry.
	/// </summary>
	/// <returns>The keys.</returns>
	public List<TKey> GetKeys() {
		// This is a snapshot copy, so changing the registry later does not change the list.
		List<TKey> retVal = new List<TKey>(this.m_registry.Count);
		Dictionary<TKey, TVal>.Enumerator it = this.m_registry.GetEnumerator();
		while (it.MoveNext()) {
			retVal.Add(it.Current.Key);
		}
		it.Dispose();
		return retVal;
	}

	/// <summary>
	/// Gets all values in the registry.
	/// </summary>
	/// <returns>All values.</returns>
	public List<TVal> GetValues() {
		List<TVal> retVal = new List<TVal>(this.m_registry.Count);
		Dictionary<TKey, TVal>.Enumerator it = this.m_registry.GetEnumerator();
		while (it.MoveNext()) {
			retVal.Add(it.Current.Value);
		}
		it.Dispose();
		return retVal;
	}

	/// <summary>
	/// Joins registries.
	/// For registries with the same key, pairs from the last registry will be kept.
	/// 
	/// Usage:
	/// _registry = r1 + r2;
	/// </summary>
	/// <param name="r1">Registry 1.</param>
	/// <param name="r2">Registry 2.</param>
	public static Registry<TKey, TVal> operator +(Registry<TKey, TVal> r1, Registry<TKey, TVal> r2) {
		// Builds a new registry and leaves both operands unchanged, and null operands count as
		// empty. {a:1} + {a:2, b:3} gives {a:2, b:3}.
		Registry<TKey, TVal> retVal = new Registry<TKey, TVal>();
		retVal.Set(r1);
		retVal.Set(r2);
		return retVal;
	}

	/// <summary>
	/// Gets a registry by subtracting pairs in the second registry from the first.
	/// 
	/// Usage:
	/// _registry = r1 - r2;
	/// </summary>
	/// <param name="r1">Registry 1.</param>
	/// <param name="r2">Registry 2.</param>
	public static Registry<TKey, TVal> operator -(Registry<TKey, TVal> r1, Registry<TKey, TVal> r2) {
		Registry<TKey, TVal> retVal = new Registry<TKey, TVal>();
		retVal.Set(r1);
		retVal.Unset(r2);
		return retVal;
	}

	/// <summary>
	/// Enumerates over the dictionary's key-value pairs.
	/// </summary>
	/// <returns>The enumerator.</returns>
	public IEnumerator<KeyValuePair<TKey, TVal>> GetEnumerator() {
		// This hands out the inner dictionary's enumerator, so adding or removing pairs during
		// enumeration throws InvalidOperationException.
		return this.m_registry.GetEnumerator();
	}

	/// <summary>
	/// Enumerates over the dictionary's key-value pairs.
	/// </summary>
	/// <returns>The enumerator.</returns>
	IEnumerator IEnumerable.GetEnumerator() {
		return this.GetEnumerator();
	}

	/// <summary>
	/// Clones the registry into a new dictionary object.
	/// The values in the new dictionary are references.
	/// </summary>
	/// <returns>The to dictionary.</returns>
	public Dictionary<TKey, TVal> CloneToDictionary() {
		// This is a shallow copy: the dictionary is new, but reference-type values are shared with
		// this registry.
		return new Dictionary<TKey, TVal>(this.m_registry);
	}

	/// <summary>
	/// Clones the registry into a new registry.
	/// The values in the new registry are references.
	/// </summary>
	/// <returns>The to registry.</returns>
	public Registry<TKey, TVal> CloneToRegistry() {
		return new Registry<TKey, TVal>(this.m_registry);
	}
};
