/*
 * Keeps a persistent singleton list that maps names to prefabs; GetPrefab returns the first match,
 * or null when no entry has that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabsManager : MonoBehaviour
{
	public static PrefabsManager manager;

	// List of prefabs
	public List<PREFAB> listPrefabs = new List<PREFAB>();

	[System.Serializable]
	public class PREFAB
	{
		public string name;
		public GameObject prefab;
	}

	void Awake()
	{
		// Script is singleton
		if (!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public GameObject GetPrefab(string name)
	{
		PREFAB prefab = listPrefabs.Find(delegate(PREFAB p) {
			return p.name.Equals(name);
		});

		return prefab!=null?prefab.prefab:null;
	}
}
