/*
 * Serializable save containers. SaveData groups endless-mode scores, player progress and skill
 * progression. CustomIntegerDictionary and CustomDictionary<T> keep string-keyed values as a plain
 * array of pair objects, a shape Unity's serializer can store, unlike Dictionary. Lookups scan the
 * array in order and stop at the first matching key. Each change builds a new array from a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SaveData {
	public string timeSave;
	public EndlessSave endlessSave;
	public PlayerMetaSave playerMetaSave;
	public SkillProgressionSave skillProgressionSave;

	/// <summary>
	/// Every nested save is created up front, so PlayerMetaData can write playerMetaSave fields on
	/// a fresh SaveData without null checks.
	/// </summary>
	public SaveData(){
		endlessSave = new EndlessSave();
		playerMetaSave = new PlayerMetaSave();
		skillProgressionSave = new SkillProgressionSave();
	}
}


[Serializable]
public class EndlessSave {
	public int HiScore;
	public int HiScoreTime;
}

[Serializable]
public class PlayerMetaSave {
    public CustomIntegerDictionary intro_town;
	/// <summary>
	/// PlayerMetaData reads and writes the saved level index under this exact name.
	/// </summary>
	public int currLevelldx;
	public int currTownIdx;
	public int playerCoins;
    public PlayerMetaSave(){
        intro_town = new CustomIntegerDictionary();
        // Starts with an empty array rather than null, because the dictionary methods loop over
        // customPairs without a null check.
        intro_town.customPairs = new List<CustomIntegerPair>().ToArray();
    }
}

[Serializable]
public class SkillProgressionSave {
    public CustomIntegerDictionary playerPrefPrepend;
    public SkillProgressionSave(){
        playerPrefPrepend = new CustomIntegerDictionary();
        playerPrefPrepend.customPairs = new List<CustomIntegerPair>().ToArray();
    }
}

[Serializable]
public class CustomIntegerDictionary {
	public CustomIntegerPair[] customPairs;
	#region interface
	/// <summary>
	/// Builds a new list on every access, in array order, so editing it does not change the
	/// dictionary.
	/// </summary>
	public List<string> Keys {
		get {
			List<string> keys = new List<string>();
			foreach(CustomIntegerPair pair in customPairs){
				keys.Add(pair.key);
			}
			return keys;
		}
	}

    /// <summary>
    /// Callers always pass a list built from customPairs, and the new array replaces customPairs.
    /// </summary>
    private bool Add(List<CustomIntegerPair> currentList, CustomIntegerPair newPair){
        if(currentList == null){ currentList = new List<CustomIntegerPair>(); }

        currentList.Add(newPair);
        customPairs = currentList.ToArray();
        return true;
    }

    public bool Add(string key, int value){
        // An existing key makes this return false and leaves the stored value as it was.
        if(ContainsKey(key)){
            return false;
        }
        return Add(customPairs.ToList<CustomIntegerPair>(), new CustomIntegerPair {key = key, value = value});
	}
    public bool ContainsKey(string key){
        foreach(CustomIntegerPair pair in customPairs){
            if(pair.key == key){ return true; }
        }
        return false;
    }
	public int Get(string key){
		foreach(CustomIntegerPair pair in customPairs){
			if(pair.key == key){
				return pair.value;
			}
		}
		// -1 is the miss value, so a stored -1 looks the same as a missing key; ContainsKey tells
		// them apart.
		return -1;
	}
	public int Get(string key, int defaultValue){
		foreach(CustomIntegerPair pair in customPairs){
			if(pair.key == key){
				return pair.value;
			}
		}
		// Unlike Get(key), a miss also stores the default. Example: on an empty dictionary
		// Get("a", 5) stores and returns 5, and a later Get("a", 7) returns 5.
		Add(customPairs.ToList<CustomIntegerPair>(), new CustomIntegerPair{key = key, value=defaultValue});
		return defaultValue;
	}
	public bool Delete(string key){
		List<CustomIntegerPair> currentList = customPairs.ToList<CustomIntegerPair>();
		foreach(CustomIntegerPair pair in currentList){
			if(pair.key == key){
				// The loop returns right after Remove, so the list is not enumerated again once it
				// has changed; only the first match is removed.
				currentList.Remove(pair);
				customPairs = currentList.ToArray();
				return true;
			}
		}
		return false;
	}

	public int Set(string key, int value){
		List<CustomIntegerPair> currentList = customPairs.ToList<CustomIntegerPair>();
		foreach(CustomIntegerPair pair in currentList){
			if(pair.key == key){
				// Pairs are class instances, so this edits the same object customPairs already
				// holds; a missing key is appended instead.
				pair.value = value;
				customPairs = currentList.ToArray();
				return value;
			}
		}
		Add(currentList, new CustomIntegerPair{key = key, value = value});
		return value;
	}
	#endregion
}

[Serializable]
public class CustomIntegerPair {
	public string key;
	public int value;
}



/// <summary>
/// The same pair-array dictionary as CustomIntegerDictionary, for any value type. Get(key) returns
/// default(T) on a miss, which is null for reference types and 0 for numbers.
/// </summary>
[Serializable]
public class CustomDictionary<T> {
	public CustomPair<T>[] customPairs;
	#region interface
	public List<string> Keys {
		get {
			List<string> keys = new List<string>();
			foreach(CustomPair<T> pair in customPairs){
				keys.Add(pair.key);
			}
			return keys;
		}
	}

    private bool Add(List<CustomPair<T>> currentList, CustomPair<T> newPair){
		if(currentList == null){ currentList = new List<CustomPair<T>>(); }

        currentList.Add(newPair);
        customPairs = currentList.ToArray();
        return true;
    }

	public bool Add(string key, T value){
        if(ContainsKey(key)){
			return false;
		}
        return Add(customPairs.ToList<CustomPair<T>>(), new CustomPair<T> {key = key, value = value});
	}
    public bool ContainsKey(string key){
        foreach(CustomPair<T> pair in customPairs){
            if(pair.key == key){ return true; }
        }
        return false;
    }
	public T Get(string key){
		foreach(CustomPair<T> pair in customPairs){
			if(pair.key == key){
				return pair.value;
			}
		}
		return default(T);
	}
	public T Get(string key, T defaultValue){
		foreach(CustomPair<T> pair in customPairs){
			if(pair.key == key){
				return pair.value;
			}
		}
		// A miss stores defaultValue, so later lookups of this key return it.
		Add(customPairs.ToList<CustomPair<T>>(), new CustomPair<T>{key = key, value=defaultValue});
		return defaultValue;
	}
	public bool Delete(string key){
		List<CustomPair<T>> currentList = customPairs.ToList<CustomPair<T>>();
		foreach(CustomPair<T> pair in currentList){
			if(pair.key == key){
				currentList.Remove(pair);
				customPairs = currentList.ToArray();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Edits the matching pair object in place, or appends a new pair when the key is not found;
	/// the value passed in is returned either way.
	/// </summary>
	public T Set(string key, T value){
		List<CustomPair<T>> currentList = customPairs.ToList<CustomPair<T>>();
		foreach(CustomPair<T> pair in currentList){
			if(pair.key == key){
				pair.value = value;
				customPairs = currentList.ToArray();
				return value;
			}
		}
		Add(currentList, new CustomPair<T>{key = key, value = value});
		return value;
	}
	#endregion
}

[Serializable]
public class CustomPair <T> {
	public string key;
	public T value;
}
