/*
 * Keeps one shared instance that maps store product names to the chips each grants. canBuy only
 * reports productInfosHaveBeenFetched.
 */
using System.Collections.Generic;

using UnityEngine;

// -- UNITY SCRIPT -------------------------
// in-game purchases on the Apple Store
public class StoreKitIPHONECustomManager : MonoBehaviour
{
	// -- ITCNET DATA --
	public static StoreKitIPHONECustomManager manager;
	[HideInInspector]
	public bool productInfosHaveBeenFetched ;
	public int nMaxTriesFetchProducts ;
	public float durationBetween2TriesFetchProducts;
	private int nTries ;

	[System.Serializable]
	public class CHIPSLEVEL {
		public string prodName ;
		public int nChips ;
	}
	public List<CHIPSLEVEL> chipsLevels = new List<CHIPSLEVEL> ();
	private Dictionary<string,CHIPSLEVEL> dicoChipsLevels = new Dictionary<string,CHIPSLEVEL>();

	// -- INTRINSICS METHODS -----------------------------
	void Awake ()
	{

		if (! manager) {
			manager = this;
			DontDestroyOnLoad(this.gameObject);
		} else {
			// A later copy destroys itself; the existing manager stays.
			Destroy (gameObject);
		}
	
	}

	// -- GETTERS & SETTERS ------------------------------
	public bool canBuy {
		get {
			return productInfosHaveBeenFetched;
		}
	}

	// -- METHODS ----------------------------------------

	public int GetChipsNumber(string prodName) {
		// The Dictionary indexer throws KeyNotFoundException for a name not in dicoChipsLevels.
		return dicoChipsLevels[prodName].nChips ;
	}
	public string GetProdName(int index) {
		// index is a position in chipsLevels in inspector order; values outside 0 to Count-1
		// throw.
		return chipsLevels[index].prodName ;
	}


}
