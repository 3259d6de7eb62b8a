/*
 * Keeps a process-wide registry of Identity components in three nested lookups: group string to id
 * string to integer index. Register creates the single IdentityManager lazily, along with any
 * missing levels. UnRegister removes one index and then drops the id and group entries once they
 * are empty, so no empty collection stays behind. Every static query returns null until the first
 * Register call creates the instance, and also when a level is missing.
 */
using System.Collections.Generic;
using System.Linq;
using Components;

namespace Managers
{
	public class IdentityIndexCollection :  Dictionary<int, Identity>
	{
		
	}
	
	public class IdentityIdCollection :  Dictionary<string, IdentityIndexCollection>
	{
		/// <summary>
		/// With useRegex, id is a pattern and the first key it matches wins, in Dictionary
		/// enumeration order, which is unspecified. For example, the pattern "^en" against the keys
		/// "enemy" and "entry" may return either one.
		/// </summary>
		public IdentityIndexCollection Get(string id, bool createIfNotExists = false, bool useRegex = false)
		{
			IdentityIndexCollection value = null;

			if (useRegex)
			{
				string key = Keys.FirstOrDefault(i => System.Text.RegularExpressions.Regex.IsMatch(i, id));
				if (!string.IsNullOrEmpty(key))
				{
					value = this[key];
				}
			}
			else
			{
				value = ContainsKey(id) ? this[id] : null;
			}
				
			// Creation happens only for exact keys, since a pattern is not a usable key. A regex
			// miss returns null even when createIfNotExists is true.
			if (value == null && createIfNotExists && !useRegex)
			{
				value = new IdentityIndexCollection();
				this.Add(id, value);
			}
			
			return value;
		}
	}

	public class IdentityGroupCollection : Dictionary<string, IdentityIdCollection>
	{
		/// <summary>
		/// Same lookup rules as IdentityIdCollection.Get, one level up: exact key or first regex
		/// match, creating a missing group only for exact keys.
		/// </summary>
		public IdentityIdCollection Get(string group, bool createIfNotExists = false, bool useRegex = false)
		{
			IdentityIdCollection value = null;

			if (useRegex)
			{
				string key = Keys.FirstOrDefault(i => System.Text.RegularExpressions.Regex.IsMatch(i, group));
				if (!string.IsNullOrEmpty(key))
				{
					value = this[key];
				}
			}
			else
			{
				value = ContainsKey(group) ? this[group] : null;
			}

			if (value == null && createIfNotExists && !useRegex)
			{
				value = new IdentityIdCollection();
				this.Add(group, value);
			}

			return value;
		}
	}
	
	public class IdentityManager
	{
			private IdentityGroupCollection _identities = new IdentityGroupCollection();
			
			private static IdentityManager _instance;

			/// <summary>
			/// Created on first access. Only Register reaches this without an IsInstantiated check,
			/// so registering is what brings the registry into being.
			/// </summary>
			private static IdentityManager Instance
			{
				get
				{
					if (_instance == null)
					{
						_instance = new IdentityManager();
					}

					return _instance;
				}
			}

			private static bool IsInstantiated => _instance != null;	

			public static void Register(Identity identity)
			{
				// Identities with no group or id are ignored, so stored keys are never null or
				// empty.
				if (identity == null || string.IsNullOrEmpty(identity.Group) || string.IsNullOrEmpty(identity.Id))
				{
					return;
				}

				Instance.RegisterInternal(identity);
			}

			public static void UnRegister(Identity identity)
			{
				// Returning early when nothing was ever registered avoids creating the instance
				// just to remove from it.
				if (!IsInstantiated ||  identity == null || string.IsNullOrEmpty(identity.Group) || string.IsNullOrEmpty(identity.Id))
				{
					return;
				}
				
				Instance.UnRegisterInternal(identity);
			}
			
			public static Identity GetIdentity(string group, string id, int index = 0, bool useRegex = false)
			{
				if (!IsInstantiated)
					return null;
				
				return Instance.GetIdentityInternal(group, id, index, useRegex);
			}
			
			public static List<Identity> GetIdentities(string group, string id, bool useRegex = false)
			{
				if (!IsInstantiated)
					return null;
				
				return Instance.GetIdentitiesInternal(group, id, useRegex);
			}
			
			public static IdentityGroupCollection GetGroups()
            {
	            if (!IsInstantiated)
		            return null;
	            
	            // Returns the live internal dictionary, not a copy, so changes made through it
	            // change the registry.
	            return Instance._identities;
            }

            public static IdentityIdCollection GetGroup(string group)
            {
	            if (!IsInstantiated || string.IsNullOrEmpty(group))
		            return null;
	            
	            // Exact lookup only. Unlike the Get helpers, this never matches by regex and never
	            // creates.
	            return Instance._identities.ContainsKey(group) ? Instance._identities[group] : null;
            }
            
            public static IEnumerable<string> GetGroupKeys()
            {
	            if (!IsInstantiated)
		            return null;
	            
	            return Instance.GetGroupsKeysInternal();
            }
            
            public static IEnumerable<string> GetIdsKeys(string group)
            {
	            if (!IsInstantiated)
		            return null;
	            
	            return Instance.GetIdsKeysInternal(group);
            }
            
            public static IEnumerable<int> GetIndexesKeys(string group, string id)
            {
	            if (!IsInstantiated)
		            return null;
	            
	            return Instance.GetIndexesKeysInternal(group, id);
            }
            
            private void RegisterInternal(Identity identity)
            {
	            // Both levels are created on demand. If the index is already taken, the identity
	            // registered first stays and the new one is dropped without notice.
	            IdentityIndexCollection indexes = _identities.Get(identity.Group, true).Get(identity.Id, true);
	            if (!indexes.ContainsKey(identity.Index))
		            indexes.Add(identity.Index, identity);
            }
            
            private void UnRegisterInternal(Identity identity)
            {
	            IdentityIdCollection ids = _identities.Get(identity.Group);
	            if (ids == null)
		            return;

	            IdentityIndexCollection indexes = ids.Get(identity.Id);
	            if (indexes == null)
		            return;

	            if (!indexes.ContainsKey(identity.Index))
		            return;
	            
	            indexes.Remove(identity.Index);
	            
	            // Pruning emptied levels keeps the key queries from listing ids or groups with
	            // nothing left. For example, removing index 0, the last entry of id "a" in group
	            // "ui", removes "a", and then removes "ui" if it has no other ids.
	            if (indexes.Count == 0)
		            ids.Remove(identity.Id);
	            
	            if (ids.Count == 0)
		            _identities.Remove(identity.Group);
            }
            
            private Identity GetIdentityInternal(string group, string id, int index = 0, bool useRegex = false)
            {
	            IdentityIdCollection ids = _identities.Get(group, false, useRegex);
	            if (ids == null)
		            return null;

	            IdentityIndexCollection indexes = ids.Get(id, false, useRegex);
	            if (indexes == null)
		            return null;

	            // A missing index returns null rather than throwing. It defaults to 0 for callers
	            // that register one identity per id.
	            if (!indexes.ContainsKey(index))
		            return null;

	            return indexes[index];
            }
            
            private List<Identity> GetIdentitiesInternal(string group, string id, bool useRegex = false)
            {
	            IdentityIdCollection ids = _identities.Get(group, false, useRegex);
	            if (ids == null)
		            return null;

	            IdentityIndexCollection indexes = ids.Get(id, false, useRegex);
	            if (indexes == null)
		            return null;

	            // ToList copies the values into a new list, so later registrations do not change
	            // what the caller holds.
	            return indexes.Values.ToList();
            }
            
            private IEnumerable<string> GetGroupsKeysInternal()
            {
	            return _identities.Keys;
            }
            
            private IEnumerable<string> GetIdsKeysInternal(string group)
            {
	            IdentityIdCollection ids = _identities.Get(group);
	            return ids?.Keys;
            }
            
            private IEnumerable<int> GetIndexesKeysInternal(string group, string id)
            {
	            IdentityIdCollection ids = _identities.Get(group);
	            if (ids == null)
		            return null;

	            IdentityIndexCollection indexes = ids.Get(id);

	            // Returns the live key view, or null when the group or id is absent.
	            return indexes?.Keys;
	            
            }
    }
}
