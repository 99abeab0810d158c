using UnityEngine;
using System.Collections.Generic;

// -- UNITY SCRIPT ! -------------------------
// in-game purchases on the Android store

public class StoreKitANDROIDCustomManager : MonoBehaviour
{
	/// <summary>
	/// Billing state: wait until the billing-supported event answers, then ok or nok.
	/// </summary>
	public enum STEP {
		wait,
		ok,
		nok
	}

	[HideInInspector]
	public STEP step = STEP.wait;

	// -- ITCNET DATA --
	public static StoreKitANDROIDCustomManager manager;
	public string key;
	[System.Serializable]
	public class CHIPSLEVEL {
		public string prodName ;
		public int nChips ;
	}
	public List<CHIPSLEVEL> chipsLevels = new List<CHIPSLEVEL> ();
	private Dictionary<string,CHIPSLEVEL> dicoChipsLevels = new Dictionary<string,CHIPSLEVEL>();

	// -- GETTERS & SETTERS --
	public bool canBuy {
		get {
			return step == STEP.ok ;
		}
	}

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

	public int GetChipsNumber(string prodName) {
		// Throws KeyNotFoundException for a product name not listed in chipsLevels.
		return dicoChipsLevels[prodName].nChips ;
	}
	public string GetProdName(int index) {
		return chipsLevels[index].prodName ;
	}

	void Start() 
	{
		// init data
		step = STEP.wait;
		foreach (CHIPSLEVEL cl in chipsLevels) {
			// Duplicate product names throw ArgumentException here.
			dicoChipsLevels.Add(cl.prodName,cl);
		}

		// Handlers are attached before init so that the support answer raised by init is not
		// missed.
		IABAndroidManager.billingSupportedEvent += BillingIsSupportedOrNot;
		IABAndroidManager.purchaseRefundedEvent += PurchaseRefunded;

		
		IABAndroid.init(key);

	}

	void BillingIsSupportedOrNot (bool supported)
	{
		if( supported == true )
		{
			Debug.Log( "Android Billing Is Supported ... " );
			step = STEP.ok;
		}
		else 
		{
			Debug.Log( "Android Billing Is Not Supported" );
			step = STEP.nok;
		}
	}
	
	void PurchaseRefunded (string productID){
		Debug.Log( productID + " has been refunded... " );
	}

	void OnDestroy()
	{
		// be sure to stop the billing service when you are done with it, quit your app, etc.
		IABAndroid.stopBillingService();
		// Unsubscribes so static events no longer hold this destroyed component.
		IABAndroidManager.billingSupportedEvent -= BillingIsSupportedOrNot;
		IABAndroidManager.purchaseRefundedEvent -= PurchaseRefunded;

		CancelInvoke();
	}
}
