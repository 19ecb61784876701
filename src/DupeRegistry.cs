using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registry class that allows duplicate keys.
/// </summary>
public class DupeRegistry<K, V> : IEnumerable<V> {

	// PROPERTIES -------------------------------------------------------------
	private Dictionary<K, List<V>> m_registry;
	/// <summary>
	/// Holds the total number of values across all keys, and every add and remove path must keep it
	/// in step with the lists.
	/// </summary>
	private int m_count;

	// CONSTRUCTORS/DESTRUCTORS -----------------------------------------------
	public DupeRegistry() {
		this.m_registry = new Dictionary<K, List<V>>();
	}

	/// <summary>
	/// Gets the number of stored objects.
	/// </summary>
	/// <value>The count.</value>
	public int Count {
		get {
			return this.m_count;
		}
	}

	/// <summary>
	/// Stores the value in registry and associates it to the given key.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public void Set(K key, V val) {
		// Lists are created on first use and removed once emptied, so a stored key always has at
		// least one value.
		if(!this.m_registry.ContainsKey(key)) {
			this.m_registry.Add(key, new List<V>());
		}

		this.m_registry[key].Add(val);
		this.m_count++;
	}
	
	/// <summary>
	/// Unsets the first occurence of (Key, Value) if exists.
	/// </summary>
	/// <param name="key">Key.</param>
	public void Unset(K key) {
		// Removes the oldest value stored for the key, since Set appends.
		this.Unset(key, 0);
	}

	/// <summary>
	/// Unsets the occurence of (Key, Value) inside non parallel set of values identified by key.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="index">Index.</param>
	public void Unset(K key, int index) {
		if(this.m_registry.ContainsKey(key) && this.m_registry[key].ContainsIndex(index)) {
			this.m_count--;
			this.m_registry[key].RemoveAt(index);
			// Dropping the emptied key keeps Contains, GetKeys and GetCount from reporting keys
			// with no values.
			if(this.m_registry[key].Count == 0) {
				this.m_registry.Remove(key);
			}
		}
	}

	/// <summary>
	/// Removes all values at a key.
	/// </summary>
	/// <param name="key">Key.</param>
	public void UnsetAll(K key) {
		if(this.m_registry.ContainsKey(key)) {
			// The count is reduced before the list is dropped, while its size is still known.
			this.m_count -= this.m_registry[key].Count;
			this.m_registry.Remove(key);
		}
	}
	
	/// <summary>
	/// Clears all the values.
	/// </summary>
	public void Clear() {
		this.m_registry.Clear();
		this.m_count = 0;
	}

	/// <summary>
	/// Clean up.
	/// </summary>
	public void Dispose() {
		// Clear dictionary
		this.Clear();
		// Any later call that touches the registry throws NullReferenceException.
		this.m_registry = null;
	}

	/// <summary>
	/// Checks if the registry currently contains any value for the passed key.
	/// <param name="_key">Key to check</param>
	/// <returns>True if it contains the key, false otherwise.</returns>
	public bool Contains(K key) {
		return this.m_registry.ContainsKey(key);
	}

	/// <summary>
	/// Get the value of the key.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="key">Key.</param>
	public V[] Get(K key) {
		// For a missing key this returns a one-element array holding default(V), not an empty
		// array.
		return this.Get(key, default(V));
	}

	/// <summary>
	/// Gets the value of the key.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultVals">Default values.</param>
	public V[] Get(K key, params V[] defaultVals) {
		// A present key yields a fresh copy, so editing it leaves the registry unchanged. The
		// default array is returned as passed.
		return this.Contains(key) ? this.m_registry[key].ToArray() : defaultVals;
	}

	/// <summary>
	/// Gets the number of values for the key.
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="key">Key.</param>
	public int GetCount(K key) {
		return this.Contains(key) ? this.m_registry[key].Count : 0;
	}

	/// <summary>
	/// Gets all keys in the registry.
	/// </summary>
	/// <returns>The keys.</returns>
	public List<K> GetKeys() {
		List<K> retVal = new List<K>(this.m_registry.Count);
		Dictionary<K, List<V>>.Enumerator it = this.m_registry.GetEnumerator();
		while (it.MoveNext()) {
			retVal.Add(it.Current.Key);
		}
		it.Dispose();
		return retVal;
	}

	/// <summary>
	/// Returns an enumerator.
	/// </summary>
	/// <returns>The enumerator.</returns>
	public IEnumerator<V> GetEnumerator() {
		// Yields values only, grouped by key, with keys in dictionary order and each key's values
		// in insertion order.
		return new DupeRegistryEnumerator(this.m_registry);
	}

	/// <summary>
	/// Returns an enumerator.
	/// </summary>
	/// <returns>The enumerator.</returns>
	IEnumerator IEnumerable.GetEnumerator() {
		return this.GetEnumerator();
	}

	/// <summary>
	/// Repeater registry inner enumerator class.
	/// </summary>
	public class DupeRegistryEnumerator : IEnumerator<V> {

		// PROPERTIES ---------------------------------------------------------
		/// <summary>
		/// Enumerator over the registry (k-v is k-list-v).
		/// </summary>
		private IEnumerator<KeyValuePair<K, List<V>>> m_dictEnumerator;

		/// <summary>
		/// Enumerator over the value in list kv.
		/// </summary>
		private IEnumerator<V> m_listEnumerator;

		// CONSTRUCTORS/DESTRUCTORS -------------------------------------------
		public DupeRegistryEnumerator(Dictionary<K, List<V>> dict) {
			this.m_dictEnumerator = dict.GetEnumerator();
		}

		// From IEnumerator<V>
		object IEnumerator.Current {
			get {
				return this.Current;
			}
		}

		/// <summary>
		/// Gets the current.
		/// </summary>
		/// <value>The current.</value>
		public V Current {
			get {
				// Reading this before the first MoveNext, or after MoveNext returned false, throws
				// NullReferenceException.
				return this.m_listEnumerator.Current;
			}
		}

		/// <summary>
		/// Move to next item.
		/// </summary>
		/// <returns><c>true</c>, if next was moved, <c>false</c> otherwise.</returns>
		public bool MoveNext() {
			// This loops so that a key whose list yields nothing is skipped instead of ending the
			// enumeration early.
			while(true) {
				// If list enumerator is empty or null
				if(this.m_listEnumerator == null) {
					
					// Try to load next key-value (key-list) pair (if no more pairs, return false)
					if(!this.m_dictEnumerator.MoveNext()) {
						return false;
					} else {
						// Store value list enumerator for the found pair
						this.m_listEnumerator = this.m_dictEnumerator.Current.Value.GetEnumerator();
					}
				}
				
				// Try to move to next value coming from the found pair.
				// If no more values from the found pair, set list enumerator to null
				// (current key value pair list is empty)
				if(this.m_listEnumerator.MoveNext()) {
					return true;
				} else {
					this.m_listEnumerator.Dispose();
					this.m_listEnumerator = null;
					// start with another loop
					// remember to check that we may have ran out of members in _dictEnumerator
				}
			}
		}

		/// <summary>
		/// Resets the enumerator.
		/// </summary>
		public void Reset() {
			this.m_dictEnumerator.Reset();
			if(this.m_listEnumerator != null) {
				this.m_listEnumerator.Reset();
				this.m_listEnumerator = null;
			}
		}

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose() {
			// After Dispose the enumerator cannot be used again.
			this.Reset();
			this.m_dictEnumerator = null;
		}
	}
}
